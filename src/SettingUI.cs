using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// Settings drop-down: the setting button fills a radial background and slides the option buttons
/// out below it, restoring their state from SoundController.
/// </summary>
public class SettingUI : MonoBehaviour
{
    public Transform parent;
    public Button settingButton;
    public Transform[] moveObj;
    private bool show;

    private bool musicBtnToggle;

    private bool soundBtnToggle;

    private bool vibrateBtnToggle;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < moveObj.Length; i++)
        {
            // Every option starts stacked on the setting button and fully transparent, so the
            // first show animates them out from that point.
            moveObj[i].localPosition = settingButton.transform.localPosition;
            // Color takes 0..1 channels, so 255 clamps to white here; only the zero alpha matters.
            moveObj[i].GetComponent<Image>().color = new Color(255, 255, 255, 0);
        }
        
        parent.GetComponent<Image>().fillAmount = 0;

        // The toggles are seeded from SoundController and the prefs, so the first click flips the
        // current state rather than a default.
        musicBtnToggle = SoundController.Instance.IsMusic;
        soundBtnToggle = SoundController.Instance.IsSoundEffect;
        // Vibrate has no controller, so its toggle is seeded from the saved value (off if none).
        vibrateBtnToggle = PlayerPrefs.GetInt(PlayerPrefsKeys.Vibrate_on, 0) > 0;
    }

    #region 按钮点击事件
    public float offset = 170;
    public float DefaultPosX = -44.1f;
    public void ClickOntSettingBtn()
    {
        // The open or close runs only after the button's press animation finishes, so a fast
        // double click toggles twice in sequence.
        BaseStaticAnim.ButtonShiny(settingButton.transform, () =>
        {
            if (show == false)
            {
                ShowSettingPanel();
            }
            else
            {
                HideSettingPanel();
            }
        });
    }
   
    #endregion
    //显示设置面板  
    private void ShowSettingPanel()
    {
        show = true;
        gameObject.SetActive(show);
        settingButton.GetComponent<Image>().fillAmount = 0;
        // Kills tweens still running on the parent transform, the fill tween among them, before the
        // fill tween is started.
        parent.DOKill();
        DOTween.To(() => parent.GetComponent<Image>().fillAmount, y => parent.GetComponent<Image>().fillAmount = y, 1, 0.15f).SetTarget(parent);
        for (int i = 0; i < moveObj.Length; i++)
        {
            // Only music (0) and sound (1) have an icon refresh; refreshBtnUI ignores any other
            // index.
            if (i < 2)
            {
                refreshBtnUI(i);
            }
            // Each option lands 80 units below the previous one: option 0 at button y - 80, option
            // 1 at y - 160, option 2 at y - 240.
            moveObj[i].DOLocalMoveY(settingButton.GetComponent<RectTransform>().anchoredPosition.y - 80 * (i + 1), 0.15f).SetEase(Ease.Linear);
             moveObj[i].GetComponent<Image>().DOColor(new Color(1, 1, 1, 1), 0.15f);

        }
        
        
    }

    /// <summary>
    /// 隐藏设置面板
    /// </summary>
    public void HideSettingPanel()
    {
        show = false;
        settingButton.GetComponent<Image>().fillAmount =1;
        parent.DOKill();

        Debug.Log("name: " + parent.name);
        for (int i = 0; i < moveObj.Length; i++)
        {
            moveObj[i].DOLocalMoveY(settingButton.GetComponent<RectTransform>().anchoredPosition.y, 0.15f).SetEase(Ease.Linear);
            moveObj[i].GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.15f);
            
            
        }

        // The fill shrinks while the options slide back; the object stays active until realHide is
        // called.
        DOTween.To(() => parent.GetComponent<Image>().fillAmount, y => parent.GetComponent<Image>().fillAmount = y, 0, 0.15f).SetTarget(parent);
    }

    public void realHide()
    {
        gameObject.SetActive(false);
    }




    // 退出游戏
    public void ExitPanel()
    {
        LoadingPanel.NextScene = 1;
        UIManager.Instance.PushPanel(UIPanelType.Loading);
    }

    #region 按钮点击事件
    // 音乐开关
    public void OnMusicButton()
    {
        musicBtnToggle = !musicBtnToggle;
        // Stored as SoundController reads it: 1 means music on, 0 means off.
        int switchMusic = musicBtnToggle ? 1 : 0;
        PlayerPrefs.SetInt(PlayerPrefsKeys.Music_on, switchMusic);
        PlayerPrefs.Save();

        // The controller is updated before the icon refresh because refreshBtnUI reads IsMusic,
        // not the local toggle.
        SoundController.Instance.MusicSwich(musicBtnToggle);
        if (switchMusic == 0)
        {
            Debug.Log("背景音乐暂停");
        }
        else
        {
            Debug.Log("播放背景音乐");
        }
        refreshBtnUI(0);
    }

    // 语音开关
    public void OnVoiceButton()
    {
        soundBtnToggle = !soundBtnToggle;
        SoundController.Instance.SoundEffectSwich(soundBtnToggle);

        // Same encoding as music: 1 saved when effects are on.
        int switchSound = soundBtnToggle ? 1 : 0;
        PlayerPrefs.SetInt(PlayerPrefsKeys.Sound_on, switchSound);
        PlayerPrefs.Save();
        if (switchSound > 0)
        {
            Debug.Log("播放按钮音乐");
        }
        refreshBtnUI(1);
    }

    public void OnVibrateButton()
    {
        vibrateBtnToggle = !vibrateBtnToggle;

        // Vibrate is stored with the same 1 = on encoding but has no icon; refreshBtnUI(2) changes
        // nothing.
        int switchVibrate = vibrateBtnToggle ? 1 : 0;
        PlayerPrefs.SetInt(PlayerPrefsKeys.Vibrate_on, switchVibrate);
        PlayerPrefs.Save();

        if (switchVibrate > 0)
        {
            Debug.Log("震动");
        }
        refreshBtnUI(2);
    }
    #endregion
    private void refreshBtnUI(int index) {
        bool isOff = false;
        if (index == 0)
        {
            // When the setting is off the button fill is cleared and child 0 is shown as the off
            // marker.
            isOff = !SoundController.Instance.IsMusic;
            moveObj[index].GetComponent<Image>().fillAmount = isOff ? 0 : 1;
            moveObj[index].GetChild(0).gameObject.SetActive(isOff);
        }
        else if (index == 1) 
        {
            isOff = !SoundController.Instance.IsSoundEffect;
            moveObj[index].GetComponent<Image>().fillAmount = isOff ? 0 : 1;
			moveObj[index].GetChild(0).gameObject.SetActive(isOff);
		}
    }
}
