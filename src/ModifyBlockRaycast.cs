using UnityEngine;

/// <summary>
/// 触摸模块
/// </summary>
public class ModifyBlockRaycast : MonoBehaviour, ICanvasRaycastFilter
{

    /// <summary>
    /// 触摸平面
    /// </summary>
    public RectTransform highLightArea;

    /// <summary>
    /// 判断是否可以点击
    /// </summary>
    /// <param name="sp">当前屏幕位置</param>
    /// <param name="eventCamera">点击事件的相机</param>
    /// <returns></returns>
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Returning false inside highLightArea lets touches through to the control under the hole;
        // everywhere else this graphic blocks them. The test uses GuidanceManager.Instance.Camera,
        // not eventCamera, so ChangeCamera must have run first.
        if (RectTransformUtility.RectangleContainsScreenPoint(highLightArea, sp, GuidanceManager.Instance.Camera))
        {
            return false;
        }
        else return true;
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
