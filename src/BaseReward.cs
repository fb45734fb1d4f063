using UnityEngine;

/// <summary>
/// Subscribes for one ad, and either outcome removes both handlers.
/// </summary>
public class BaseReward : MonoBehaviour, IRewardHandler
{
    public void RewardVideoClosed(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    /// <summary>
    /// Overrides that give rewards should call base so both handlers are removed.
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

    public void ShowReward(RewardType rewardType)
    {
        ADController.Instance.SetRewardType(rewardType);
        // Adds before checking availability; when no ad is available the handlers stay subscribed
        // until a later ad ends.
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

    public virtual void refreshUI()
    {
    }
}
