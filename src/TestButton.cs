/*
 * A button that plays a shine animation and then requests a FreeCoin rewarded video through
 * BaseReward; both overrides only call the base.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TestButton : BaseReward
{

    public override void RewardVideoCompleted(RewardType rewardType)
    {
        base.RewardVideoCompleted(rewardType);
    }

    public void Click()
    {
        BaseStaticAnim.ButtonShiny(transform, () =>
        {
            ShowReward(RewardType.FreeCoin);
        });

    }

    public override void refreshUI()
    {
        base.refreshUI();
    }

}
