/*
 * Confirmation popup. Back closes it. Exit starts loading scene index 0 in single mode and then
 * closes it. Closing destroys the panel object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ExitPanel : BasePanel
{
    Button Back_Button;
    Button Exit_Button;

    private void Awake()
    {
        // Paths are relative to the panel root, so if a child is renamed, Find returns null and
        // GetComponent throws.
        Back_Button = transform.Find("ExitUI/Back_Button").GetComponent<Button>();
        Exit_Button = transform.Find("ExitUI/Exit_Button").GetComponent<Button>();

        Back_Button.onClick.AddListener(OnCloseButtonClick);
        Exit_Button.onClick.AddListener(Exit);
    }

    public override void OnEnter()
    {
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f);
    }

    public void Exit()
    {
        SceneManager.LoadSceneAsync(0, LoadSceneMode.Single);
        OnCloseButtonClick();
    }

    public override void OnExit()
    {
        base.OnExit();
        Destroy(gameObject);
    }
}
