/// <summary>
/// 激励视频的回调：显示、完成、关闭、没有广告
/// </summary>
public interface IRewardHandler
{
    /// <summary>
    /// Every callback except RewardVideoNotAvailable receives the RewardType that was asked for.
    /// </summary>
    void RewardVideoClosed(RewardType rewardType);

    void RewardVideoCompleted(RewardType rewardType);

    void RewardVideoNotAvailable();

    void ShowReward(RewardType rewardType);
}
