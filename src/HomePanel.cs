/*
 * Lets the player pick a replacement skin for the furniture held in the static furniture field.
 * OnEnter stores that furniture's sprite and material, swaps in the Light material and builds one
 * option button per image name listed for its defaultItemName. Clicking an option applies it and
 * makes it the current choice. Notarize confirms an unlocked choice and routes a locked one to
 * UnlockFurniture, which pays with gold or diamonds or through a rewarded ad. Unlocks are kept in
 * PlayerPrefs under "Unlock_" plus the sprite name, and the saved skin under "furniture_" plus
 * defaultItemName.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomePanel : BasePanel, IRewardHandler
{
    private Button Back_Button;
    private Button Notarize_Button;
    /// <summary>
    /// Never assigned in this class, so it must be non-null before OnEnter; OnEnter, Cancel,
    /// Notarize and the unlock paths all dereference it.
    /// </summary>
    public static FurnitureData furniture;
    /// <summary>
    /// Sprite shown when the panel opened; Cancel passes it back to SetFurniture.
    /// </summary>
    private Sprite SelectSprite;
    public Transform FurnitureReplace;
    public GameObject FurnitureReplaceView;

    public Material Light;

    /// <summary>
    /// Material the renderer had before Light was applied; Cancel and Notarize both put it back, so
    /// Light only lasts while the panel is open.
    /// </summary>
    private Material material;

    /// <summary>
    /// Currently chosen option, set by a saved-skin match in InitViiew or by a click in
    /// ReplacingFurnitureTime; UnlockFurniture and RewardVideoCompleted read it.
    /// </summary>
    private FurnitureReplace furnitureReplace;

    private Transform Purchase;
    
    /// <summary>
    /// Static flag that this class only clears, in Notarize.
    /// </summary>
    public static bool IsReplace;

    /// <summary>
    /// Image that IsUse returns for the saved skin; OnClicktimage receives it by ref, so a clicked
    /// option can replace it.
    /// </summary>
    public Image UseImage;


    private void Awake()
    {
        Back_Button = transform.Find("Bottom/Back").GetComponent<Button>();
        Notarize_Button = transform.Find("Bottom/Notarize").GetComponent<Button>();
        Purchase = transform.Find("Purchase");

        Back_Button.onClick.AddListener(Cancel);
        Notarize_Button.onClick.AddListener(Notarize);
    }

    public override void OnEnter()
    {
        base.OnEnter();
        SAUtil.WindowScaleShow(transform.GetChild(0), 0.35f);

        // Both values are captured before the Light swap and before any click, so Cancel restores
        // exactly the state the panel opened on.
        SelectSprite = furniture.GetComponent<SpriteRenderer>().sprite;


        material = furniture.GetComponent<SpriteRenderer>().material;


        furniture.GetComponent<SpriteRenderer>().material = Light;


        InitViiew();
    }


    public void InitViiew()
    {
        // With no entry for defaultItemName no options are built and furnitureReplace stays null,
        // so Notarize just confirms the current skin.
        if (HomeManager.Instance.replacementData.ContainsKey(furniture.defaultItemName))
        {
            var imagename = HomeManager.Instance.replacementData[furniture.defaultItemName];
            for (int i = 0; i < imagename.Count; i++)
            {
                // The load path is imagePath and the name joined with nothing in between, so
                // imagePath must carry its own trailing separator.
                var optionButton = Instantiate(FurnitureReplaceView, FurnitureReplace);
                var sprite = Resources.Load(HomeManager.Instance.imagePath + imagename[i], typeof(Sprite)) as Sprite;

                optionButton.GetComponent<FurnitureReplace>().InitSprite(sprite);
                optionButton.GetComponent<Button>().onClick.AddListener(ReplacingFurnitureTime);
                // The saved value is compared with the loaded sprite's name, not with the resource
                // path, so it has to hold the sprite name.
                var savedSkin = PlayerPrefs.GetString("furniture_" + furniture.defaultItemName);

                if (savedSkin == sprite.name)
                {
                    // If more than one option matched, the last one would win both fields.
                    UseImage = optionButton.GetComponent<FurnitureReplace>().IsUse();
                    furnitureReplace = optionButton.GetComponent<FurnitureReplace>();
                }

                // A missing key defaults to "false", so a new skin starts locked; bool.Parse
                // accepts only true or false, in any letter case, and throws a FormatException on
                // other stored text.
                if (!bool.Parse(PlayerPrefs.GetString("Unlock_" + sprite.name, "false")))
                {
                    // Locked options get 200 passed to SetPurchase.
                    optionButton.GetComponent<FurnitureReplace>().SetPurchase(200);
                }


            }
        }
    }

    public void Cancel()
    {
        // The material is restored before SetFurniture, so the sprite goes back under the original
        // material.
        furniture.GetComponent<SpriteRenderer>().material = material;
        furniture.SetFurniture(SelectSprite);

        OnCloseButtonClick();

        CameraMove.Instance.Restore();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    public void Notarize()
    {
        // furnitureReplace is only set by a saved match in InitViiew or by a click; while it is
        // null the furniture still shows its own skin, which is confirmed as it is.
        if (furnitureReplace == null || furnitureReplace.IsUnlock)
        {
            // Ends the Light highlight and passes SetFurniture whatever sprite the renderer shows
            // now.
            furniture.GetComponent<SpriteRenderer>().material = material;
            furniture.SetFurniture(furniture.GetComponent<SpriteRenderer>().sprite);
            OnCloseButtonClick();
            // IsReplace is only reset here and never set by this class.
            if (IsReplace)
            {
                IsReplace = false;
            }
            CameraMove.Instance.Restore();
            SoundController.Instance.PlaySoundEffect(SoundKind.FurnitureReplace);
        }
        else
        {
            // Only reached with a non-null, locked furnitureReplace, which UnlockFurniture relies
            // on.
            UnlockFurniture();
        }
    }

    public void UnlockFurniture()
    {
        // Gold and Diamond pay at once, while AD defers the unlock to RewardVideoCompleted; a
        // Purchase value without a case does nothing.
        switch (furnitureReplace.Purchase)
        {
            case global::Purchase.Gold:
                // Example: with 500 gold and a price of 200, 500 >= 200 passes, SetGold receives
                // -200 and the data is saved before the option is marked unlocked.
                if (HomeManager.Instance.GetGold() >= furnitureReplace.price)
                {
                    HomeManager.Instance.SetGold(-furnitureReplace.price);
                    HomeManager.Instance.SaveHomeData();
                    furnitureReplace.IsUnlock = true;
                    BaseTools.Instance.ShowGeneralTips(transform.parent, "购买成功!!");
                    // IsUnlock is set before the recursive Notarize, so that call takes the
                    // confirm branch and cannot loop back here; the key matches the one InitViiew
                    // reads.
                    PlayerPrefs.SetString("Unlock_" + furniture.GetComponent<SpriteRenderer>().sprite.name, "true");
                    Notarize();
                }
                else
                {
                    Debug.Log("金币不足");
                    // The shortage tip is shown under this panel, and the success tip under its
                    // parent.
                    BaseTools.Instance.ShowGeneralTips(transform, "金币不足!!");
                }
                break;
            case global::Purchase.AD:
                Debug.LogError("解锁家具广告");
                // Nothing is unlocked here; the unlock waits for RewardVideoCompleted.
                ShowReward(RewardType.UnlockFurniture);
                break;
            case global::Purchase.Diamond:


                if (HomeManager.Instance.GetDianmond() >= furnitureReplace.price)
                {
                    HomeManager.Instance.SetDianmond(-furnitureReplace.price);
                    HomeManager.Instance.SaveHomeData();
                    furnitureReplace.IsUnlock = true;
                    BaseTools.Instance.ShowGeneralTips(transform.parent, "购买成功!!");
                    PlayerPrefs.SetString("Unlock_" + furniture.GetComponent<SpriteRenderer>().sprite.name, "true");
                    Notarize();
                }
                else
                {
                    BaseTools.Instance.ShowGeneralTips(transform, "钻石不足!!");
                }

                break;
        }
    }

    /// <summary>
    /// Hides the Purchase child found in Awake.
    /// </summary>
    public void CloesePurchaseText()
    {
        Purchase.gameObject.SetActive(false);
    }

    public void ReplacingFurnitureTime()
    {
        // Relies on the clicked option button being the EventSystem's current selection when its
        // onClick runs.
        GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;

        furnitureReplace = selected.GetComponent<FurnitureReplace>();

        // UseImage goes by ref so the clicked option can change which image marks the skin in use;
        // OnPointClick runs after the new sprite is applied.
        furniture.SetFurniture(selected.GetComponent<FurnitureReplace>().OnClicktimage(ref UseImage),false);
        furniture.OnPointClick();
    }

    public override void OnExit()
    {
        base.OnExit();
        // Clears isPress on the shared furniture before returning to the main menu.
        furniture.isPress = false;
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Removes both handlers, so a video closed without a reward leaves no subscription behind.
    /// </summary>
    public void RewardVideoClosed(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    public virtual void RewardVideoCompleted(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
      
        // Same unlock steps as a paid purchase but without spending currency; other reward types
        // only unsubscribe.
        if (rewardType == RewardType.UnlockFurniture)
        {
            furnitureReplace.IsUnlock = true;
            PlayerPrefs.SetString("Unlock_" + furniture.GetComponent<SpriteRenderer>().sprite.name, "true");
            Notarize();
        }
    }

    public void RewardVideoNotAvailable()
    {
        Debug.Log("广告未准备好 ---- ");
    }



    /// <summary>
    /// The reward type is passed to ADController before the availability check.
    /// </summary>
    public void ShowReward(RewardType rewardType)
    {
        ADController.Instance.SetRewardType(rewardType);
        // Subscribed only when an ad is shown, and once however often this is called.
        if (ADMananger.instance.IsAvailableRewardVideo())
        {
            ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
            ADController.RewardedClosedCallBack -= RewardVideoClosed;
            ADController.RewardedCompletedCallBack += RewardVideoCompleted;
            ADController.RewardedClosedCallBack += RewardVideoClosed;
            ADMananger.instance.ShowRewardVideo(rewardType.ToString());
        }
        else
        {
            // Only logs when no video is available, so the option stays locked.
            RewardVideoNotAvailable();
        }
    }
}
