/*
 * Base class for on-screen debug panels. Each instance takes a window ID from a shared static
 * counter at Start and runs a coroutine that calls the subclass's Sample every _frequency seconds
 * and caches its Color. OnGUI draws only while DisplayOnGUI is set: a draggable IMGUI window
 * showing the subclass's Value text, tinted by the cached colour when _updateColor is on.
 */
using System.Collections;
using UnityEngine;

public abstract class DebugInfoDisplay : MonoBehaviour
{
    #region Serialized fields

    /// <summary>
    /// Window position and size; OnGUI overwrites it each frame with GUI.Window's result, so a
    /// dragged window keeps its new place.
    /// </summary>
    [SerializeField]
    private Rect _startRect = new Rect(20, 20, 150, 100);

    //Update the color of the text displayed on the screen.
    [SerializeField]
    private bool _updateColor = true;

    [SerializeField]
    private bool _allowDrag = true;

    [SerializeField]
    private float _frequency = 1f;

    #endregion Serialized fields

    #region Public Attributes

    public bool DisplayOnGUI
    {
        get
        {
            return _displayOnGUI;
        }

        set
        {
            _displayOnGUI = value;
        }
    }
    [SerializeField]
    private bool _displayOnGUI = false;

    #endregion Public Attributes

    #region Private attributes

    //被计算到的颜色
    private Color _color = Color.white;

    //当前界面的样式
    private GUIStyle _style; 

    //窗口的ID
    private int _windowId;    
    
    /// <summary>
    /// Shared by every subclass, so each panel instance gets its own window ID.
    /// </summary>
    private static int _count;

    /// <summary>
    /// Static totals that subclasses fill in GetAllObjects.
    /// </summary>
    public static int tris;

    public static int verts; 

    #endregion Private attributes

    #region Abstracts

    //最终要显示的数据 -- infomation
    //会在fps和内存两个脚本重新赋值 不同的值
    protected abstract string Value { get; }

    protected abstract void Sample(); 

    protected abstract void GetAllObjects();
    #endregion

    protected void Start()
    {
        // Post-increment: the first instance gets ID 0, the next 1.
        _windowId = _count++;
        StartCoroutine(SampleLoop());
    }

    //按频率定时采样
    IEnumerator SampleLoop()
    {
        for (; ; )
        {
            //1：FPS -- 获取，计算当前fps数值
            Sample();

            //2：存储计算结果
            _color = Color;
            // Sample runs before the first wait, so the first value appears at once and then every
            // _frequency seconds.
            yield return new WaitForSeconds(_frequency);
        }
    }

    protected virtual Color Color
    {
        get { return Color.green; }
    }

    protected void OnGUI()
    {
        //开关来决定是否显示debug面板
        if (!DisplayOnGUI)
            return;

        // The style is built on the first drawn frame and reused after that.
        if (_style == null)
        {
            _style = new GUIStyle
            {
                normal =
                {
                    textColor = Color.white
                },
                //文本居中对齐
                alignment = TextAnchor.MiddleCenter
            };

            _style.fontSize = 30;

            DisplayOnGUI = true;
        }

        // With _updateColor off the window stays white whatever colour Sample chose.
        GUI.color = _updateColor ? _color : Color.white;

        _startRect = GUI.Window(_windowId, _startRect, DoMyWindow, "");

        
        GUIStyle fontStyle  = new GUIStyle();  

        fontStyle.normal.background = null;    //设置背景填充

        fontStyle.normal.textColor= new Color(1f, 0.5f, 0f);   //设置字体颜色

        fontStyle.fontSize = 20;       //字体大小
    }


    /// <summary>
    /// 绘制窗口内容：显示当前数据
    /// </summary>
    private void DoMyWindow(int windowID)
    {
        //第一个参数是一个矩形 第二个参数是当前界面要显示的信息 第三个参数确定 文本样式
        GUI.Label(new Rect(0, 0, _startRect.width, _startRect.height), Value, _style);
        // The whole window is the drag area while dragging is allowed.
        if (_allowDrag)
        {
            // The drag rect covers the full screen size, so any point in the window starts a drag.
            GUI.DragWindow(new Rect(0, 0, Screen.width, Screen.height));
        }
    }
}
