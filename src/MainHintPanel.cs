/*
 * Hint popup: Back closes it and pushes the main menu, while Play sets IsPlay before closing so
 * that OnExit pushes the loading panel. OnExit destroys the object either way.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainHintPanel : BasePanel
{
    private Button Back_button;
    private Button Play_button;
    private bool IsPlay;

    private void Awake()
    {
        Back_button = transform.Find("TipsUi/Back").GetComponent<Button>();
        Play_button = transform.Find("TipsUi/tips_Text/Play").GetComponent<Button>();

        Back_button.onClick.AddListener(Back);
        Play_button.onClick.AddListener(Playe);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f);
    }

    public void Back()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public void Playe()
    {
        // Set before closing so that OnExit, which reads it, can tell Play from Back.
        IsPlay = true;
        OnCloseButtonClick();
    }

    public override void OnExit()
    {
        base.OnExit();
        if (IsPlay)
        {
            UIManager.Instance.PushPanel(UIPanelType.Loading);
        }
        Destroy(this.gameObject);
    }
}
