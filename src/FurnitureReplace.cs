/*
 * One furniture slot in a replacement list. It switches among three backgrounds by index: 0 for
 * idle, 1 for in use and 2 for purchasable. It shows the furniture image, and SetPurchase shows a
 * gold, diamond or ad badge from the HomeManager purchase table. AdOnClick starts an
 * UnlockFurniture rewarded video; completion marks the slot unlocked and stores an Unlock_ key
 * named after the sprite in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class FurnitureReplace : MonoBehaviour, IRewardHandler
{

    public Sprite FurnitureSprite;
    /// <summary>
    /// Indexed 0 idle, 1 in use, 2 purchasable; at least three entries are needed.
    /// </summary>
    public Sprite[] FurnitureBg;

    public int price;

    public Purchase Purchase;

    public bool IsUnlock;


    public void InitSprite(Sprite sprite)
    {
        FurnitureSprite = sprite;
        transform.GetChild(0).GetComponent<Image>().sprite = sprite;
        IsUnlock = true;
    }

    /// <summary>
    /// Marks this slot in use and returns its Image, so the caller can later pass it to
    /// OnClicktimage as the previous selection.
    /// </summary>
    public Image IsUse()
    {
        GetComponent<Image>().sprite =  FurnitureBg[1];
        transform.Find("Bottom/InUse").gameObject.SetActive(true);
        return GetComponent<Image>();
    }

    /// <summary>
    /// The previous in-use image is reset to background 0, and use is then reassigned by ref to
    /// this slot's Image, so the caller's variable tracks the new selection; the returned sprite is
    /// the one to apply.
    /// </summary>
    public Sprite OnClicktimage(ref Image use)
    {
        use.sprite = FurnitureBg[0];
        GetComponent<Image>().sprite = FurnitureBg[1];
        use = GetComponent<Image>();
        return FurnitureSprite;
    }

    public void SetPurchase(int num)
    {
        IsUnlock = false;
        GetComponent<Image>().sprite = FurnitureBg[2];
        transform.GetChild(0).GetComponent<Image>().color = new Color(255, 2555, 255, 0.5f);

        // The purchase table is keyed by sprite name, and an entry's num replaces the argument; a
        // name with no entry shows the Grade badge instead.
        if (HomeManager.Instance.PurchaseItem.ContainsKey(FurnitureSprite.name))
        {
            FurniturePurchaseItem item = HomeManager.Instance.PurchaseItem[FurnitureSprite.name];
            num = HomeManager.Instance.PurchaseItem[FurnitureSprite.name].num;
            Purchase = item.purchase;
            switch (item.purchase)
            {
                case Purchase.Gold:
                    transform.Find("Bottom/GoldPurchase").gameObject.SetActive(true);
                    price = num;
                    transform.Find("Bottom/GoldPurchase/Text").GetComponent<Text>().text = $"X{num.ToString()}";
                    break;
                // The AD case sets no price, so price keeps its earlier value.
                case Purchase.AD:
                    transform.Find("Bottom/ADPurchase").gameObject.SetActive(true);
                    break;
                case Purchase.Diamond:
                    transform.Find("Bottom/DiamondPurchase").gameObject.SetActive(true);
                    price = num;
                    transform.Find("Bottom/DiamondPurchase/Text").GetComponent<Text>().text = $"X{num.ToString()}";
                    break;
            }
        }
        else
        {
            transform.Find("Bottom/Grade").gameObject.SetActive(true);
        }
    }

    public void AdOnClick()
    {
        ShowReward(RewardType.UnlockFurniture);
    }

    #region  广告回调


    /// <summary>
    /// 关闭广告回调
    /// </summary>
    /// <param name="rewardType"></param>
    public void RewardVideoClosed(RewardType rewardType)
    {
        // Removes one subscription of each handler, matching the pair ShowReward adds.
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    /// <summary>
    /// 奖励回调
    /// </summary>
    public virtual void RewardVideoCompleted(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;

        // The callback is shared by all ads, so other reward types leave the slot unchanged.
        if (rewardType == RewardType.UnlockFurniture)
        {
            IsUnlock = true;
            // Uses the same Unlock_ plus name key format that GradePanel writes for level rewards.
            PlayerPrefs.SetString("Unlock_" + FurnitureSprite.name, "true");
        }
    }
    public void RewardVideoNotAvailable()
    {
        Debug.Log($"广告未准备好 ---- ");
    }
    #endregion
    public void ShowReward(RewardType rewardType)
    {

        ADController.Instance.SetRewardType(rewardType);
        // The handlers are added before availability is checked, so they stay subscribed when
        // RewardVideoNotAvailable runs.
        ADController.RewardedCompletedCallBack += RewardVideoCompleted;
        ADController.RewardedClosedCallBack += RewardVideoClosed;


        if (ADMananger.instance.IsAvailableRewardVideo())
        {
            ADMananger.instance.ShowRewardVideo(rewardType.ToString());
        }
        else
        {
            RewardVideoNotAvailable();
        }
    }
}
