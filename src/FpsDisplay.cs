/*
 * Measures frame rate for the debug panel. Update adds timeScale/deltaTime each frame; each Sample
 * divides that sum by the frame count, folds a valid result into a running average, picks a colour
 * from the sample and resets the counters. The displayed text is a fixed string set in Sample, not
 * the computed rate.
 */
using UnityEngine;

/// <summary>
/// text is render in the top left corner.
/// </summary>
[AddComponentMenu("Utilities/FpsDisplay")]
public class FpsDisplay : DebugInfoDisplay
{
    //FPS用来计算当前FPS
    private float _avgFps;

    //_sum数列除以_totalCount=平均值
    private float _sum;

    //帧数据数量 刷新一次加一
    private float _totalCount;

    //累计的FPS值
    private float _accum;

    //FPS用来计算当前FPS -- 帧
    private int _frames;

    [SerializeField]
    private int _nbDecimal = 1;

    //current Color of text
    private Color _currentColor = Color.green;

    protected override Color Color
    {
        get
        {
            return _currentColor;
        }
    }

    //最终输出的文本
    private string _fpsFormatted;

    protected override string Value
    {
        get
        {
            return _fpsFormatted;
        }
    }

    protected override void GetAllObjects()
    {
		verts = 0;
		tris = 0;
		// Scans every loaded GameObject that Unity returns, adding each mesh's counts to the
		// static totals after zeroing them.
		Object[] objs = FindObjectsOfType(typeof(GameObject)) as GameObject[];
		foreach(GameObject obj in objs )
		{
			GetAllVertsAndTris(obj);
		}
    }

	void GetAllVertsAndTris(GameObject obj)
	{
		MeshFilter mf = obj.GetComponent(typeof(MeshFilter)) as MeshFilter;
		if(mf && mf.sharedMesh)
		{
			Debug.Log(obj.name);
			// The triangle index array holds three indices per triangle, e.g. 36 indices give 12
			// triangles.
			tris += mf.sharedMesh.triangles.Length/3;
			verts += mf.sharedMesh.vertexCount;
		}
	}

    protected override void Sample()
    {
        //帧数据进度
        float fps = _accum / _frames;
        Mathf.Clamp(_nbDecimal, 0, 10);

        _fpsFormatted = "示例工作室-2022.3.11-测试专用";
        //两个条件 1：fps不是数字类型 2：无限fps ：两种条件为true的时候就是非法fps要隔离设置为0
        float fps_isLegal = float.IsNaN(fps) ?  0 : (float.IsInfinity(fps))? 0:fps;

        //_sum + _avgFps表示上一次的FPS累加计算我们就叫A 如果A超过最大Float值，那么重新赋值0 ：防止FPS这块溢出了
        if (_sum + _avgFps >= float.MaxValue)
        {
            // Restarts the average when the sum nears float's limit, counting as if one sample had
            // been taken.
            _sum = 0;
            _totalCount = 1;
        }


            if (fps_isLegal > 0)
            {
                _totalCount++;
                _sum += fps_isLegal;

                float currentFPS = _sum / _totalCount;
                if (currentFPS > 0)
                {
                    _avgFps = currentFPS;
                }
            }
        
        //FPS的颜色
        _currentColor = _accum / _frames >= 30 ? Color.green : (_accum / _frames > 10 ? Color.yellow : Color.red);

        //FPS重置
        _accum = 0;
        _frames = 0;
    }

    // Update is called once per frame
    //此为计算游戏端fps的逻辑
    protected void Update()
    {
        //先判断传进来的两个数据时间之和是否溢出了float类型
        if (Time.timeScale / Time.deltaTime + _accum >= float.MaxValue)
            return;

        // Adds the instantaneous rate, e.g. deltaTime 0.02 at timeScale 1 adds 50.
        _accum += Time.timeScale / Time.deltaTime;
        _frames++;
    }
}
