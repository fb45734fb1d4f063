/*
 * Network error popup: Back and Confirm both call OnCloseButtonClick, and OnExit pushes the main
 * menu and destroys the panel object.
 */
using UnityEngine;
using UnityEngine.UI;
public class NetworkErrorPanel : BasePanel
{
    Button Back_button;
    Button Confirm_button;
    private void Awake()
    {
        Back_button = transform.Find("NetworkUi/Back").GetComponent<Button>();
        Confirm_button = transform.Find("NetworkUi/tips_Text/Confirm").GetComponent<Button>();
        Back_button.onClick.AddListener(OnCloseButtonClick);
        Confirm_button.onClick.AddListener(Confirm);
    }
    public override void OnEnter()
    {
        base.OnEnter();
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f);

    }
    public void Confirm()
    {
        OnCloseButtonClick();
    }

    public override void OnExit()
    {
        base.OnExit();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
        Destroy(this.gameObject);
    }
}
