/*
 * Shop popup that only offers Back: it scales its first child in on enter, Back pops the current
 * panel through UIManager and pushes the main menu, and OnExit destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopingPanel : BasePanel
{
    private Button Back_button;

    private void Awake()
    {
        Back_button = transform.Find("ShopingUi/Back").GetComponent<Button>();
        Back_button.onClick.AddListener(Back);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f);
    }

    public void Back()
    {
        UIManager.Instance.PopPanel();

        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public override void OnExit()
    {
        base.OnExit();

        Destroy(this.gameObject);
    }
}
