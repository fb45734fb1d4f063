/*
 * Settings popup with music and sound-effect switches and a CN/EN choice. Each switch method flips
 * its flag, redraws the switch, saves the flag as 0 or 1 in PlayerPrefs and passes it to
 * SoundController. OnEnter copies both flags from SoundController, and InitMusic pre-inverts them
 * so the switch methods flip them back, reusing the same code to draw the stored state.
 */
using UnityEngine;
using UnityEngine.UI;
public class SetingPanel : BasePanel
{
    /// <summary>
    /// Index 1 goes with the "OFF" label and index 0 with "ON"; the icon arrays are indexed by the
    /// 0/1 flag, so each array needs at least two entries.
    /// </summary>
    public Sprite[] SwichSprite;

    public Sprite[] MusicSprite;

    public Sprite[] SoundEffectSprite;

    private Button Back_Button;
    private Button Music_Button;
    private Button SoundEffect_Button;
    private Button Language_CN;
    private Button Language_EN;

    /// <summary>
    /// Local mirrors of SoundController's flags, loaded on enter and flipped by each toggle.
    /// </summary>
    bool IsMusic;
    bool IsSoundEffect;
    private void Awake()
    {
        Back_Button = transform.Find("SetingUi/Back").GetComponent<Button>();
        Music_Button = transform.Find("SetingUi/TopUi/Music/MusicSwitchButton").GetComponentInChildren<Button>();
        SoundEffect_Button = transform.Find("SetingUi/TopUi/SoundEffect/MusicSwitchButton").GetComponentInChildren<Button>();
        Language_CN = transform.Find("SetingUi/Bottom/language/CNText/CNbutton").GetComponentInChildren<Button>();
        Language_EN = transform.Find("SetingUi/Bottom/language/ENText/ENbutton").GetComponentInChildren<Button>();
        Back_Button.onClick.AddListener(Back);
        Music_Button.onClick.AddListener(MusicSwitch);

        SoundEffect_Button.onClick.AddListener(SoundEffectSwich);

        Language_CN.onClick.AddListener(LanguageCNButton);

        Language_EN.onClick.AddListener(LanguageENButton);
    }


    public void MusicSwitch()
    {
        IsMusic = !IsMusic;

        Text SwitchText = Music_Button.transform.GetComponentInChildren<Text>();

        // The branches mirror each other; the label's sibling order combined with padding and
        // spacing puts it on one side of the switch or the other.
        if (IsMusic)
        {
            SwitchText.transform.SetAsFirstSibling();
            Music_Button.GetComponent<GridLayoutGroup>().padding.left = 50;
            Music_Button.GetComponent<GridLayoutGroup>().spacing = new Vector2(0, 0);

            SwitchText.text = "OFF";

            Music_Button.GetComponent<Image>().sprite = SwichSprite[1];
        }
        else
        {
            SwitchText.transform.SetAsLastSibling();
            Music_Button.GetComponent<GridLayoutGroup>().padding.left = 0;
            Music_Button.GetComponent<GridLayoutGroup>().spacing = new Vector2(35, 0);

            SwitchText.text = "ON";

            Music_Button.GetComponent<Image>().sprite = SwichSprite[0];
        }

        // Example: IsMusic true saves 1 and shows MusicSprite[1]; false saves 0 and shows
        // MusicSprite[0].
        int music_on = IsMusic == true ? 1 : 0;

        PlayerPrefs.SetInt(PlayerPrefsKeys.Music_on, music_on);

        // Save writes the preference at once instead of waiting for the application to quit.
        PlayerPrefs.Save();

        Music_Button.transform.Find("Image").GetComponent<Image>().sprite = MusicSprite[music_on];

        SoundController.Instance.MusicSwich(IsMusic);
    }

    public void Back()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public void SoundEffectSwich()
    {
        IsSoundEffect = !IsSoundEffect;

        Text SwitchText = SoundEffect_Button.transform.GetComponentInChildren<Text>();

        // Same layout rules as the music switch, applied to the sound-effect switch.
        if (IsSoundEffect == true)
        {
            SwitchText.transform.SetAsFirstSibling();
            SoundEffect_Button.GetComponent<GridLayoutGroup>().padding.left = 50;
            SoundEffect_Button.GetComponent<GridLayoutGroup>().spacing = new Vector2(0, 0);

            SwitchText.text = "OFF";

            SoundEffect_Button.GetComponent<Image>().sprite = SwichSprite[1];
        }
        else
        {
            SwitchText.transform.SetAsLastSibling();
            SoundEffect_Button.GetComponent<GridLayoutGroup>().padding.left = 0;
            SoundEffect_Button.GetComponent<GridLayoutGroup>().spacing = new Vector2(35, 0);

            SwitchText.text = "ON";

            SoundEffect_Button.GetComponent<Image>().sprite = SwichSprite[0];
        }

        int soundEffect_on = IsSoundEffect == true ? 1 : 0;

        PlayerPrefs.SetInt(PlayerPrefsKeys.Sound_on, soundEffect_on);

        PlayerPrefs.Save();

        SoundEffect_Button.transform.Find("Image").GetComponent<Image>().sprite = SoundEffectSprite[soundEffect_on];

        // SoundController is told last, after the saved value and the icon are updated.
        SoundController.Instance.SoundEffectSwich(IsSoundEffect);
    }

    /// <summary>
    /// Each language button shows its own first child and hides the other's; nothing is saved or
    /// passed on.
    /// </summary>
    public void LanguageCNButton()
    {
        Language_CN.transform.GetChild(0).gameObject.SetActive(true);
        Language_EN.transform.GetChild(0).gameObject.SetActive(false);
    }

    public void LanguageENButton()
    {
        Language_CN.transform.GetChild(0).gameObject.SetActive(false);
        Language_EN.transform.GetChild(0).gameObject.SetActive(true);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f);
        // Read before InitMusic, which depends on these starting values.
        IsMusic = SoundController.Instance.IsMusic;
        IsSoundEffect = SoundController.Instance.IsSoundEffect;
        InitMusic();
    }

    public void InitMusic()
    {
        // Example: stored music on gives true, flipped here to false, and MusicSwitch flips it
        // back to true, drawing the "OFF" label and saving 1 again.
        IsMusic = !IsMusic;
        IsSoundEffect = !IsSoundEffect;
        MusicSwitch();
        SoundEffectSwich();
    }
    
    public override void OnExit()
    {
        base.OnExit();
        Destroy(this.gameObject);
    }
}
