using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Panel stack of the UI. A plain singleton, so it works from any Awake; each panel is made from its
/// prefab under the scene's Canvas the first time it is pushed, and again once it has been destroyed.
/// </summary>
public class UIManager
{
    private static UIManager _instance;

    public static UIManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UIManager();
            }
            return _instance;
        }
    }

    private Transform canvasTransform;

    /// <summary>
    /// Key面板类型  Value预制体路径
    /// </summary>
    private Dictionary<UIPanelType, string> panelPathDict;

    public Dictionary<UIPanelType, BasePanel> panelDict = new Dictionary<UIPanelType, BasePanel>();

    public Stack<BasePanel> panelStack = new Stack<BasePanel>();

    private UIManager()
    {
        string json = Resources.Load<TextAsset>("Config/UIPanelType").text;
        panelPathDict = JsonConvert.DeserializeObject<Dictionary<UIPanelType, string>>(json);
    }

    private Transform CanvasTransform
    {
        get
        {
            // A scene load destroys the Canvas, so the new scene's one is found again.
            if (canvasTransform == null)
            {
                canvasTransform = GameObject.Find("Canvas").transform;
            }
            return canvasTransform;
        }
    }

    /// <summary>
    /// 暂停栈顶面板，显示新面板
    /// </summary>
    public void PushPanel(UIPanelType panelType)
    {
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnPause();
        }
        BasePanel panel = GetPanel(panelType);
        panelStack.Push(panel);
        panel.OnEnter();
    }

    /// <summary>
    /// 关闭栈顶面板，恢复下面的面板
    /// </summary>
    public void PopPanel()
    {
        if (panelStack.Count <= 0)
        {
            return;
        }
        panelStack.Pop().OnExit();
        if (panelStack.Count > 0)
        {
            panelStack.Peek().OnResume();
        }
    }

    private BasePanel GetPanel(UIPanelType panelType)
    {
        BasePanel panel = panelDict.TryGet(panelType);
        // Most panels destroy themselves on exit and a scene load destroys the rest, so a destroyed
        // panel is made again.
        if (panel == null)
        {
            GameObject prefab = Resources.Load<GameObject>(panelPathDict[panelType]);
            panel = Object.Instantiate(prefab, CanvasTransform, false).GetComponent<BasePanel>();
            panelDict[panelType] = panel;
        }
        return panel;
    }
}
