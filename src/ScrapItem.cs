/*
 * Sets up one clickable item on the level map and handles clicks on it. InitData loads the item's
 * sprite from the level bundle or from Resources, sizes and places it from the level data, and
 * marks the backdrop as the miss target. Clicking a not-yet-found item plays its find animation
 * and flies it into its slot in the top bar; clicking the backdrop shows the failure marker.
 * Clicks are ignored while GameViewController.IsClick is set after a miss.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using sysalix.Common;
/// <summary>
/// 关卡按钮
/// </summary>
public class ScrapItem : MonoBehaviour
{
    public bool isCompleted;
    public LevelItemData levelItem;
    public string scrapName;
    public void InitData(LevelItemData _levelItem)
    {
        levelItem = _levelItem;
        scrapName = levelItem.Name;
        // Registered once per InitData call; OnDestroy removes it.
        transform.GetComponent<Button>().onClick.AddListener(OnClickEvent);
        Sprite sprite = null;
        if (LoadLevelData.instance.levelBundle != null)
        {
            string localLevelUrl = "Assets/Resources/Levels/Level" + LoadLevelData.instance.currentLevel.ToString();
            //碎片图从localLevelUrl资源包中读取
            sprite = LoadLevelData.instance.levelBundle.LoadAsset<Sprite>(localLevelUrl + "/" + scrapName + ".png");
        }
        else
        {
            //如果无法获取AssetBundle 则从本地读取
            sprite = Resources.Load("Levels/Level" + LoadLevelData.instance.currentLevel.ToString() + "/" + scrapName, typeof(Sprite)) as Sprite;
        }
        transform.GetComponent<Image>().sprite = sprite;
        transform.GetComponent<Image>().SetNativeSize();
        // Positions come straight from the level JSON's x and y, relative to the parent.
        transform.localPosition = new Vector3(_levelItem.pos_x, _levelItem.pos_y, 0);//中心物体位置
        // The backdrop gets no press transition and its second child hidden, so clicking it gives
        // no button feedback.
        if (transform.name == "backdrop")
        {
            transform.GetComponent<Button>().transition = Selectable.Transition.None;
            transform.GetChild(1).gameObject.SetActive(false);
        }
        if (transform.name == "backdrop")
        {
            transform.GetComponent<AnimationButton>().ButtonType = buttonType.findFailItem;
        }
        else
        {
            transform.GetComponent<AnimationButton>().ButtonType = buttonType.findSucItem;
        }
        RefreshUI();
    }
    private void OnClickEvent()
    {
        if (GameViewController.Instance.IsClick)
            return;
        // A found item does nothing on later clicks, but the guide step below still runs for it.
        if (transform.name != "backdrop")
        {
            if (!isCompleted)
            {
                FindSelfAnim();

                GameViewController.Instance.LevelClickCoupleback(true);

                SoundController.Instance.PlaySoundEffect(SoundKind.findOut);
                // Set even if FindSelfAnim found no top slot and skipped its animation.
                isCompleted = true;
            }
        }
        else
        {
            GameViewController.Instance.LevelClickCoupleback(false);
            SoundController.Instance.PlaySoundEffect(SoundKind.findFailed);
        }
        // While the guide is active, each non-backdrop click advances it.
        if (GuidanceManager.Instance.IsShowGuidance && transform.name != "backdrop")
        {
            GuidanceManager.Instance.GameScenesGuidance();
        }
        RefreshUI();
    }

    //找到自己，并飞向头部UI。
    private void FindSelfAnim()
    {
        GameObject topScrapObj = TopUIController.instance.GetTopScrapObj(levelItem);
        if (topScrapObj != null)
        {
            topScrapObj.GetComponent<TopScrapItem>().Unlock = true;
            BaseStaticAnim.LookingThings(transform,
            () =>
            {
                // Random.Range with ints excludes the upper bound, giving 0 to 98, so a diamond
                // drops in 49 of 99 cases.
                if (Random.Range(0, 99) >= 50)
                {
                    TopUIController.instance.GameGetDiamond(transform.position);
                }

                TopUIController.instance.ChangeListViewIndex(levelItem,
                () =>
                {
                    transform.DOMove(topScrapObj.GetComponent<TopScrapItem>().itemImage.transform.position, 0.75f).OnComplete(() =>
                    {
                        TopUIController.instance.OpenGameimage();
                        transform.gameObject.SetActive(false);
                        topScrapObj.GetComponent<TopScrapItem>().FindComplete();
                        TopUIController.instance.SuccessFindOne();
                    });
                });
            });
        }
    }
    private void RefreshUI()
    {
    }
    private void OnDestroy()
    {
        // Clears every onClick listener, including any added elsewhere.
        transform.GetComponent<Button>().onClick.RemoveAllListeners();
    }
}
