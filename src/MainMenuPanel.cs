/*
 * Main menu. Awake wires the top-bar and Play buttons, and each handler calls OnCloseButtonClick
 * before pushing its target panel. OnEnter refreshes the currency texts and experience bar from
 * HomeManager and turns camera movement on, which OnExit turns off again. AwardAimation flies
 * copies of Starpic from reward positions to the gold, diamond or grade icon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MainMenuPanel : BasePanel
{
    /// <summary>
    /// Targets that AwardAimation flies stars to.
    /// </summary>
    public Transform Gold;
    public Transform Diamond;
    public GameObject Starpic;
    private Button Grade_Button;
    private Button Task_Button;
    private Button Set_Button;
    private Button Play_Button;
    private Button Hint_Button;
    private Button Shoping_Button;
    private Button Gift_Button;
    /// <summary>
    /// The diamond count sits under the Goldencarrots button and the gold count under carrot.
    /// </summary>
    private Text Dianmond_text;
    private Text Gold_text;
    public GameObject GradeParticle;

    void Awake()
    {
        Grade_Button = transform.Find("TopUI/GradeAndStar/Grade").GetComponent<Button>();
        Task_Button = transform.Find("TopUI/GradeAndStar/Task").GetComponent<Button>();
        Set_Button = transform.Find("TopUI/Set").GetComponent<Button>();
        Play_Button = transform.Find("Play").GetComponent<Button>();
        Gift_Button = transform.Find("TopUI/GradeAndStar/Gift").GetComponent<Button>();
        Hint_Button = transform.Find("TopUI/carrot").GetComponent<Button>();
        Shoping_Button = transform.Find("TopUI/Goldencarrots").GetComponent<Button>();
        Dianmond_text = transform.Find("TopUI/Goldencarrots/num").GetComponent<Text>();
        Gold_text = transform.Find("TopUI/carrot/num").GetComponent<Text>();
        Grade_Button.onClick.AddListener(GradePanel);
        Task_Button.onClick.AddListener(TaskPanel);
        Set_Button.onClick.AddListener(SetPanel);
        Play_Button.onClick.AddListener(PlayPanel);
        // The Hint, Shoping and Gift buttons all open the Gift panel.
        Hint_Button.onClick.AddListener(GiftPanelClick);
        Shoping_Button.onClick.AddListener(GiftPanelClick);
        Gift_Button.onClick.AddListener(GiftPanelClick);
      
    }
    public override void OnEnter()
    {
        base.OnEnter();
        SoundController.Instance.InitSound();
        // OnExit makes the same MoveX call with the two positions swapped.
        SAUtil.MoveX(Play_Button.GetComponent<RectTransform>(), 150, -180, 0.35f);
        InitUi();
    }

    public void InitUi()
    {
        Dianmond_text.text = HomeManager.Instance.GetDianmond().ToString();
        Gold_text.text = HomeManager.Instance.GetGold().ToString();

        // Multiplying by 1f forces float division so the ratio isn't truncated; for example, 30
        // experience of 120 gives 0.25, a quarter-filled bar.
        var values = HomeManager.Instance.rabbitHome.Experience / (HomeManager.Instance.rabbitHome.MaxExperience * 1f);

        Grade_Button.transform.GetChild(0).GetComponent<Image>().fillAmount = values;

        Grade_Button.GetComponentInChildren<Text>().text = HomeManager.Instance.rabbitHome.Grade.ToString();

        // Camera movement is enabled only while this menu is up; OnExit sets it back to false.
        CameraMove.IsMove = true;

        // Uses >= so experience at or past the maximum shows the particle.
        if (values >= 1f)
        {
            GradeParticle.SetActive(true);
        }
        else
        {
            GradeParticle.SetActive(false);
        }
    }

    public void GiftPanelClick()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.Gift);
    }

    public void GradePanel()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.Grade);
    }

    public void TaskPanel()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.Task);
    }

    public void SetPanel()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.Seting);
    }

    public void PlayPanel()
    {
        OnCloseButtonClick();
        // NextScene 0 makes LoadingPanel load scene 1 with game music on exit.
        LoadingPanel.NextScene = 0;
        UIManager.Instance.PushPanel(UIPanelType.Loading);
        GuidanceManager.Instance.CloseGuidanceUI();
    }

    public void MainHintPanel()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainHint);
    }

    public void ShopingPanel()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.Shop);
    }


    /// <summary>
    /// Each argument is optional; a null start skips that star.
    /// </summary>
    public void AwardAimation(Transform startgold, Transform startDimond, Transform StartGrade = null)
    {

        if (startgold != null)
        {
            // Each star is a fresh copy under the panel's parent, given the start position twice,
            // and destroyed in the tween's completion callback.
            GameObject item = Instantiate(Starpic, this.transform.parent);

            SAUtil.doBezierMoveFlyStar(item.transform, startgold.position, startgold.position, Gold.position, 1.2f, 2, Ease.OutCubic, () =>
            {
                Destroy(item);
            });

        }

        if (startDimond != null)
        {
            GameObject item = Instantiate(Starpic, this.transform.parent);
            SAUtil.doBezierMoveFlyStar(item.transform, startDimond.position, startDimond.position, Diamond.position, 1.2f, 2, Ease.OutCubic, () =>
            {
                Destroy(item);
            });
        }

        if (StartGrade != null)
        {
            GameObject item = Instantiate(Starpic, this.transform.parent);
            SAUtil.doBezierMoveFlyStar(item.transform, StartGrade.position, StartGrade.position, Grade_Button.transform.position, 1.2f, 2, Ease.OutCubic, () =>
            {
                Destroy(item);
            });
        }
    }

    public override void OnExit()
    {
        base.OnExit();
        CameraMove.IsMove = false;
        // The particle is hidden on exit and re-evaluated by InitUi on the next enter.
        GradeParticle.SetActive(false);
        SAUtil.MoveX(Play_Button.GetComponent<RectTransform>(), -180, 150, 0.35f);
    }
}
