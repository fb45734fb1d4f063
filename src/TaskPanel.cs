/*
 * Panel with a task tab and an achievement tab: Awake finds its controls, OnEnter scales the
 * window in and shows the rabbit home's star count, and each tab click restyles both buttons and
 * replaces the list under TaskUi/Right with a new prefab instance. Back closes the panel and
 * pushes the main menu, and OnExit destroys the whole panel object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 描述:兔子任务
/// </summary>
public class TaskPanel : BasePanel
{
    private Button Back_Button;

    private Button Task_Button;

    private Button Achievement_Button;

    private Text Star_Text;

    private Transform Content;

    private Transform TaskProgress;

    public GameObject TaskContentPrefab;

    public GameObject AchievmentContentPrefab;

    public Sprite[] buttonSprite;

    /// <summary>
    /// Looks up children by path under this panel; moving or renaming TaskUi/Back, TaskUi/Right,
    /// TaskUi/Top/StarBg/Text, TaskUi/Task or TaskUi/Achievement in the prefab breaks these lookups.
    /// </summary>
    private void Awake()
    {
        Back_Button = transform.Find("TaskUi/Back").GetComponent<Button>();
        Content = transform.Find("TaskUi/Right");
        Star_Text = transform.Find("TaskUi/Top/StarBg/Text").GetComponent<Text>();
        Task_Button = transform.Find("TaskUi/Task").GetComponent<Button>();
        Achievement_Button = transform.Find("TaskUi/Achievement").GetComponent<Button>();
        Back_Button.onClick.AddListener(Back);
    }

    public void Back() {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public override void OnEnter()
    {
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f, null);
        Star_Text.text = HomeManager.Instance.rabbitHome.Star.ToString();
    }

    /// <summary>
    /// 点击任务按钮按钮
    /// </summary>
    public void ClickTask() {
        // Destroy is deferred to the end of the frame and only child 0 is removed, so Content is
        // expected to hold at most one list; the old and new lists coexist until then.
        if (Content.childCount>0) {
            Destroy(Content.GetChild(0).gameObject);
        }
        // Each tab button needs at least two children, the second being the marker shown on the
        // selected tab, and buttonSprite needs two entries: index 0 for the selected tab, 1 for
        // the other.
        Task_Button.transform.GetChild(1).gameObject.SetActive(true);
        Achievement_Button.transform.GetChild(1).gameObject.SetActive(false);
        Task_Button.GetComponent<Image>().sprite = buttonSprite[0];
        Achievement_Button.GetComponent<Image>().sprite = buttonSprite[1];
        // The selected tab's label turns bluish gray, (0.4, 0.4, 0.7), and the other tab's label
        // turns white.
        Task_Button.GetComponentInChildren<Text>().color = new Color(0.4f, 0.4f, 0.7f);
        Achievement_Button.GetComponentInChildren<Text>().color = Color.white;
        GameObject go = Instantiate(TaskContentPrefab, Content);
        go.GetComponent<TaskAndAchieventList>().InitTaskList();
    }

    /// <summary>
    /// 点击成就按钮
    /// </summary>
    public void ClickAchievement() {
        if (Content.childCount > 0)
        {
            Destroy(Content.GetChild(0).gameObject);
        }
        Task_Button.transform.GetChild(1).gameObject.SetActive(false);
        Achievement_Button.transform.GetChild(1).gameObject.SetActive(true);
        Task_Button.GetComponent<Image>().sprite = buttonSprite[1];
        Achievement_Button.GetComponent<Image>().sprite = buttonSprite[0];
        Task_Button.GetComponentInChildren<Text>().color = Color.white;
        Achievement_Button.GetComponentInChildren<Text>().color = new Color(0.4f, 0.4f, 0.7f); ;
        GameObject go = Instantiate(AchievmentContentPrefab, Content);
        go.GetComponent<TaskAndAchieventList>().InitAchievement();
    }
    public override void OnExit()
    {
        base.OnExit();
        // The panel object is destroyed rather than kept after exiting, and the list under Content
        // goes with it.
        Destroy(gameObject);
    }
}
