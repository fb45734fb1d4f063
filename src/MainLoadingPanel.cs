/*
 * Startup loading bar that fills by the fixed timestep each physics step and closes itself once
 * above 0.99. On exit it pushes the main menu, starts the main music, runs the main guide and
 * destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
public class MainLoadingPanel : BasePanel
{
    private Image Slider;
    void Awake()
    {
        Slider = transform.Find("Bottom/slider/Image").GetComponent<Image>();
    }
    void FixedUpdate()
    {
        Slider.fillAmount += Time.deltaTime;
        if (Slider.fillAmount > 0.99f)
        {
            Slider.fillAmount = 1;
            OnCloseButtonClick();
        }
    }
    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
        SoundController.Instance.PlayMusic(SoundKind.MainBackgroundMusic);
        GuidanceManager.Instance.MainGuide();
        Destroy(this.gameObject);
    }
}
