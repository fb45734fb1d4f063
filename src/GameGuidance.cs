/*
 * Points the first two guidance targets at the top bar's first scrap slot and its prop button,
 * then starts the in-game guide.
 */
using UnityEngine;
using DG.Tweening;
using sysalix.Common;
public class GameGuidance : YaSingleMono<GameGuidance>
{
    public RectTransform[] guidance;
    
    public void InitGameGuide()
    {
        if (GuidanceManager.Instance != null)
        {
            // Needs guidance to hold at least two entries and TopUIController to be populated;
            // GameViewController calls this only after topController.InitData.
            guidance[0] = TopUIController.instance.topScrapListObj[0].GetComponent<RectTransform>();
            guidance[1] = TopUIController.instance.PropButton.GetComponent<RectTransform>();
            GuidanceManager.Instance.GameGuide();
        }

    }
}
