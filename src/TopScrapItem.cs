/*
 * One entry in the top row of items to find. InitItem loads the item's sprite for the current
 * level, from the level asset bundle when one is loaded and from Resources otherwise, then sizes
 * the image to it. Unlock is read by TopUIController to decide when every item has been found.
 */
using UnityEngine;
using UnityEngine.UI;


public class TopScrapItem : MonoBehaviour
{
    public LevelItemData ItemData;
    public Image itemImage;
    public bool Unlock = false;

    

	public void InitItem(LevelItemData _itemData)
	{
        ItemData = _itemData;
        Sprite sprite = null;
        if (LoadLevelData.instance.levelBundle != null)
        {
            string assetName = "Assets/Resources/Levels/Level" + LoadLevelData.instance.currentLevel.ToString();
            // The bundle lookup uses the full project path with the ".png" extension, while the
            // Resources path below is relative and has no extension.
            sprite = LoadLevelData.instance.levelBundle.LoadAsset<Sprite>(assetName + "/" + ItemData.Name + ".png");
        }
        else {
            sprite = Resources.Load("Levels/Level" + LoadLevelData.instance.currentLevel.ToString() + "/" + ItemData.Name, typeof(Sprite)) as Sprite;
        }
        // If neither source has it, sprite stays null and the image is cleared.
        itemImage.sprite = sprite;
        // Resizes the image to the loaded sprite's pixel size.
        itemImage.SetNativeSize();
	}

    public void FindComplete()
    {
        // A yellow tint marks the entry as found.
        transform.GetComponent<Image>().color = Color.yellow;

    }

    public void ClickButton()
    {
        if (GuidanceManager.Instance.IsShowGuidance)
        {
           GuidanceManager.Instance.GameScenesGuidance();
        }
    }
}
