/*
 * Level-up screen driven by the home data. OnEnter reads rabbitHome, fills the experience bar and
 * label, and computes the next level's rewards. Upgrade, when experience reaches the maximum,
 * carries the surplus over, raises the level, sets the new maximum, grants the rewards and unlocks
 * any listed furniture. It then saves, recomputes the rewards and plays the gold and diamond
 * animation. Otherwise it shows a tip.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GradePanel : BasePanel
{
    /// <summary>
    /// 兔子之家数据
    /// </summary>
    RabbitHomeData rabbit;

    /// <summary>
    /// 等级经验条
    /// </summary>
    Image GradeSlider_Filled;
    Text GradeSlider_Text;

    /// <summary>
    /// 等级数字
    /// </summary>
    Text Grade_Text;

    /// <summary>
    /// 等级ui返回按钮
    /// </summary>
    Button GradePanel_Back;

    /// <summary>
    /// 领取奖励按钮
    /// </summary>
    Button Grade_Upgrade;

    public Text AwardGold_text;
    public Text AwardDiamond_text;
    public Image Award_Furniture;
    int Goldaward;
    int Diamondaward;
    /// <summary>
    /// Name of the furniture the next level grants; UpgradeAward sets it to the empty string when
    /// the next grade has no entry.
    /// </summary>
    string furniture;

    public Transform MoveGold;
    public Transform MoveDiamond;

    private void Awake()
    {
        GradeSlider_Filled = transform.Find("GradeUi/Bottom/GradeSlider/slider/Filled").GetComponent<Image>();
        GradeSlider_Text = transform.Find("GradeUi/Bottom/GradeSlider/slider/Text").GetComponent<Text>();
        Grade_Text = transform.Find("GradeUi/Bottom/GradeSlider/Bg/Text").GetComponent<Text>();

        Grade_Upgrade = transform.Find("GradeUi/Bottom/Upgrade").GetComponent<Button>();
        GradePanel_Back = transform.Find("GradeUi/Back").GetComponent<Button>();

        GradePanel_Back.onClick.AddListener(Back);
        Grade_Upgrade.onClick.AddListener(Upgrade);
    }

    public override void OnEnter()
    {
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f);
        rabbit = HomeManager.Instance.rabbitHome;
        InitGradeSlider();
        UpgradeAward();
    }


    public void Back()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    /// <summary>
    /// 初始化等级经验条 
    /// </summary>
    public void InitGradeSlider()
    {
        Grade_Text.text = rabbit.Grade.ToString();

        // Multiplying by 1f forces float division when the fields are integers, so 4 of 6 fills
        // 0.667 rather than 0.
        GradeSlider_Filled.fillAmount = rabbit.Experience / (rabbit.MaxExperience * 1f);
        GradeSlider_Text.text = rabbit.Experience.ToString() + "/" + rabbit.MaxExperience.ToString();
    }

    /// <summary>
    /// 升级
    /// </summary>
    public void Upgrade()
    {
        // The surplus carries over: 7 experience against a maximum of 6 leaves 1.
        if (rabbit.Experience >= rabbit.MaxExperience)
        {
            rabbit.Experience -= rabbit.MaxExperience;
            rabbit.Grade++;
            // The new maximum uses the raised grade, so reaching grade 3 sets it to 9.
            rabbit.MaxExperience = 3 * (rabbit.Grade);
            // Goldaward and Diamondaward still hold the values UpgradeAward computed before the
            // grade was raised.
            rabbit.Gold += Goldaward;
            rabbit.Diamond += Diamondaward;
            if (furniture != "")
            {
                PlayerPrefs.SetString("Unlock_" + furniture, "true");
            }
            // The bar is refreshed and the data saved before UpgradeAward recomputes the rewards
            // for the new grade.
            InitGradeSlider();
            HomeManager.Instance.SaveHomeData();
            UpgradeAward();
            UIManager.Instance.panelDict[UIPanelType.MainMenu].GetComponent<MainMenuPanel>().AwardAimation(MoveGold, MoveDiamond);
        }
        else
        {
            BaseTools.Instance.ShowGeneralTips(this.transform, "经验不足");
        }
    }

    /// <summary>
    /// 升级奖励
    /// </summary>
    public void UpgradeAward()
    {
        // Grade 1 gives 1000 gold and grade 3 gives 2000.
        Goldaward = 1000 + (rabbit.Grade - 1) * 500;
        Diamondaward = 5;
        // GradeAward is keyed by the level about to be reached, which is Grade + 1.
        if (HomeManager.Instance.GradeAward.ContainsKey(rabbit.Grade + 1))
        {
            furniture = HomeManager.Instance.GradeAward[rabbit.Grade + 1];
            Award_Furniture.enabled = true;
            // Resources.Load returns null when no sprite exists at the path prefix plus name.
            Award_Furniture.sprite = Resources.Load(HomeManager.Instance.imagePath + furniture, typeof(Sprite)) as Sprite;
            // The furniture reward group is the image's grandparent, and it is shown only when
            // there is a furniture reward.
            Award_Furniture.transform.parent.parent.gameObject.SetActive(true);
        }
        else
        {
            furniture = "";
            Award_Furniture.enabled = false;
            Award_Furniture.transform.parent.parent.gameObject.SetActive(false);
        }

        AwardGold_text.text = Goldaward.ToString();
        AwardDiamond_text.text = Diamondaward.ToString();
    }
    public override void OnExit()
    {
        base.OnExit();
        Destroy(gameObject);
    }
}
