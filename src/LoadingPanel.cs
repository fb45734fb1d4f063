/*
 * Shows a bar that grows by the fixed timestep on each physics step, filling in about one second
 * of game time, and then closes itself. On exit, NextScene 0 loads scene 1 and starts game music,
 * and any other value loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoadingPanel : BasePanel
{
    public Image Slider;
    public static int NextScene;
    private void Awake()
    {
        
    }
    public override void OnEnter()
    {
        base.OnEnter();
        SoundController.Instance.CloseMusic();
    }

    void FixedUpdate()
    {
        Slider.fillAmount += Time.deltaTime;
        if (Slider.fillAmount >= 0.99f)
        {
            Slider.fillAmount = 1;
            OnCloseButtonClick();

        }
    }

    public override void OnExit()
    {
        base.OnExit();
        if (NextScene == 0)
        {
            SceneManager.LoadSceneAsync(1);
            SoundController.Instance.PlayMusic(SoundKind.GameBackgroundMusic);
        }
        else
        {
            SceneManager.LoadSceneAsync(0); 
        }
    }
}
