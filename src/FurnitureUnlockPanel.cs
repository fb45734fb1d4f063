/*
 * Shows the furniture held in the static furniture field, together with the task's experience
 * reward, gold reward and name looked up through CreateHomeScence. OnEnter shows the Unlock UI
 * when the home star count covers the task's star cost, and the Play UI otherwise. Unlock spends
 * the stars, grants gold and experience, unlocks and records the furniture, then swaps to the Home
 * panel in replace mode. Play and Back close the panel and push the loading or main-menu panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FurnitureUnlockPanel : BasePanel
{
    public Transform MoveGrade;
    public Transform MoveGold;
    Image Furniture_image;
    Button FurnitureUnlockPanel_Back;
    Button Unlock_button;
    Button Play_button;
    Text Award_exp;
    Text Award_gold;
    Text FurnitureName;

    TaskItemData TaskItem;

    public GameObject Unlock_ui;
    public GameObject Play_ui;

    /// <summary>
    /// Static and read at once by OnEnter, so it must be set before the panel is pushed.
    /// </summary>
    public static FurnitureData furniture;

    private void Awake()
    {
        Furniture_image = transform.Find("FurnitureUnlockUi/Top/BG/limit/Furniture").GetComponent<Image>();
        FurnitureUnlockPanel_Back = transform.Find("FurnitureUnlockUi/Back").GetComponent<Button>();
        Unlock_button = transform.Find("FurnitureUnlockUi/Bottom/Unlock").GetComponent<Button>();
        Play_button = transform.Find("FurnitureUnlockUi/Bottom/PlayUI/Play").GetComponent<Button>();
        Award_exp = transform.Find("FurnitureUnlockUi/Bottom/Taskaward/Awardexp/Text").GetComponent<Text>();
        Award_gold = transform.Find("FurnitureUnlockUi/Bottom/Taskaward/Awardgold/Text").GetComponent<Text>();
        FurnitureName = transform.Find("FurnitureUnlockUi/Top/FurnitureName").GetComponent<Text>();

        Play_button.onClick.AddListener(Play);
        FurnitureUnlockPanel_Back.onClick.AddListener(Back);
        Unlock_button.onClick.AddListener(Unlock);
    }


    public void Unlock()
    {
        // Disabling the button component stops a second click from spending stars again.
        Unlock_button.enabled = false;
        // The animation starts from MoveGold and MoveGrade, with null in the middle argument.
        UIManager.Instance.panelDict[UIPanelType.MainMenu].GetComponent<MainMenuPanel>().AwardAimation(MoveGold, null, MoveGrade);
        
        // The cost is passed negated, and OnEnter offers this button only when Star is at least
        // the cost.
        HomeManager.Instance.SetStar(-TaskItem.ConsumeStarNum);
        HomeManager.Instance.SetGold(TaskItem.Gold);
        HomeManager.Instance.SetExp(TaskItem.Experience);
        furniture.UnlockFurniture();
        // The task name is used as the PlayerPrefs key, with the value "true" recording
        // completion.
        PlayerPrefs.SetString(TaskItem.TaskName, "true");
        furniture.CloseStar();

        // HomePanel reads these statics, so they are set before Home is pushed.
        HomePanel.furniture = furniture;
        HomePanel.IsReplace = true;
        // This panel is popped first so Home goes on top of the stack in its place.
        UIManager.Instance.PopPanel();
        UIManager.Instance.PushPanel(UIPanelType.Home);
    }

    public void Play()
    {
        OnCloseButtonClick();
        LoadingPanel.NextScene = 0;
        UIManager.Instance.PushPanel(UIPanelType.Loading);
    }

    public void Back()
    {
        OnCloseButtonClick();
        CameraMove.Instance.Restore();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public override void OnEnter()
    {
        var sprite = furniture.GetComponent<SpriteRenderer>().sprite;
        Furniture_image.sprite = sprite;
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f);
        TaskItem = CreateHomeScence.Instance.FurniturenameToTask(furniture.defaultItemName);
        Award_exp.text = $"经验+{TaskItem.Experience.ToString()}";
        Award_gold.text = $"金币+{TaskItem.Gold.ToString()}";
        FurnitureName.text = $"{TaskItem.Furniture}";
        
        // A count equal to the cost is enough: 3 stars against a cost of 3 shows Unlock.
        if (HomeManager.Instance.rabbitHome.Star >= TaskItem.ConsumeStarNum)
        {
            Unlock_ui.SetActive(true);
        }
        else
        {
            Play_ui.SetActive(true);
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        Destroy(gameObject);
    }
}
