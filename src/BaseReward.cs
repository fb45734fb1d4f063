/*
 * Shows rewarded videos through ADController and ADMananger, and listens to ADController's reward
 * events only while a shown video is pending.
 */
using UnityEngine;

public class BaseReward : MonoBehaviour, IRewardHandler
{
    /// <summary>
    /// Either outcome removes both handlers; removing a handler while the event is running leaves
    /// that run's invocation list unchanged.
    /// </summary>
    public void RewardVideoClosed(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    /// <summary>
    /// If an override does not call this base, the handlers stay subscribed until the next
    /// ShowReward removes and re-adds them.
    /// </summary>
    public virtual void RewardVideoCompleted(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    public void RewardVideoNotAvailable()
    {
        Debug.Log("广告未准备好 ---- ");
    }

    /// <summary>
    /// The type is recorded even when no video is available.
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
            RewardVideoNotAvailable();
        }
    }

    public virtual void refreshUI()
    {
    }
}
