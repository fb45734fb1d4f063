/*
 * Drives one furniture slot in the home scene. It restores the slot's saved skin from PlayerPrefs,
 * draws it with a copy child behind it and a star badge child, and reacts to pointer hooks. A tap
 * plays a jelly bounce. A hold on an unlocked, clickable slot starts MainAnimationPlay's replace
 * animation and, once that sets isUpgradeAnim, lifts the item and hands it to HomePanel.
 * SetFurniture saves each applied skin so InitData restores it later; InitData needs HomeManager
 * to have parsed FurnitureList first.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class FurnitureData : MonoBehaviour
{
    //装饰物的ID
    public string defaultItemName;
    [HideInInspector]
    public string currentItemName;
    public int itemLayerID;
    public Vector3 itemPos;
    public FurnitureItemData furnitureItem;

    public bool IsUnlock;
    [Header("Press Item")]
    private float pressDurationTime = 1;

    public string Task_name;
    private float initPos;
    [HideInInspector]
    public Vector3 defaultPos;
    [HideInInspector]
    public Vector3 changePos;

    private bool isDown;

    public bool isPress;
    private bool isdownAnim;

    private float downTime = 0;

    public PolygonCollider2D boardA;

    private Vector2 generatePosition = new Vector2();
    private Bounds boundsA;
    private bool isInsideBoundA;

    private bool ismove;

    /// <summary>
    /// 实例化初始化数据 
    /// </summary>
    /// <param name="_furnitureItem">装饰物数据</param>
    public void InitData(FurnitureItemData _furnitureItem)
    {
        furnitureItem = _furnitureItem;
        defaultItemName = furnitureItem.skinName;
        itemLayerID = furnitureItem.orderLayer;
        this.GetComponent<SpriteRenderer>().sortingOrder = furnitureItem.orderLayer;
        // The child copy is drawn one sorting step below the item, so it sits behind the item when
        // it is shown during a hold.
        transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = furnitureItem.orderLayer - 1;
        // The saved skin is stored under "furniture_" plus the slot's config name; with nothing
        // saved the config skin is used, e.g. slot sofa with no save reads back sofa.
        currentItemName = PlayerPrefs.GetString("furniture_"+ defaultItemName,furnitureItem.skinName) ;
        // A saved name that is not in FurnitureList gives null, and the slot's own entry and skin
        // are used instead.
        furnitureItem = HomeManager.Instance.GetFurnitureByName(currentItemName);
        if (furnitureItem == null)
        {
            furnitureItem = _furnitureItem;
            currentItemName = furnitureItem.skinName;
        }
        // CanClick always comes from the slot's own config entry, so a swapped-in skin cannot
        // change whether the slot reacts to taps and holds.
        furnitureItem.CanClick = _furnitureItem.CanClick;

        // With playAnimation false the skin is applied in place, without the drop animation, but
        // it is still written back to PlayerPrefs.
        Sprite sprite = (Sprite)Resources.Load(HomeManager.Instance.imagePath + currentItemName, typeof(Sprite));
        SetFurniture(sprite,false);
        itemPos = furnitureItem.localPostion;
        this.transform.localPosition = itemPos;
        // Added after the sprite is set, so the generated outline follows the restored skin.
        this.gameObject.AddComponent<PolygonCollider2D>().autoTiling = true;
        // Only the key's presence counts, not its value; UnlockFurniture writes it.
        if (PlayerPrefs.HasKey("IsUnlock"+ defaultItemName))
        {
            IsUnlock = true;
        }
        // initPos is the resting local y that the jelly bounce returns to.
        initPos = this.transform.localPosition.y;

        //判断二楼地板是否解锁
        FloorUnlock();
    }

    /// <summary>
    /// 设置当前的板件
    /// </summary>
    /// <param name="_sprite">需要设置的贴图</param>
    /// <param name="playAnimation">是否播放动画</param>
    public void SetFurniture(Sprite _sprite,bool playAnimation = true)
    {
        // With no sprite already on the renderer nothing is applied or saved, so the prefab must
        // carry a sprite.
        if (this.transform.GetComponent<SpriteRenderer>().sprite != null)
        {
            this.transform.GetComponent<SpriteRenderer>().sprite = _sprite;
            this.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = _sprite;
            // Saved under the slot's config name, which InitData reads back.
            PlayerPrefs.SetString("furniture_" + defaultItemName, _sprite.name);
            PlayerPrefs.Save();
            if (playAnimation)
            {
                FurnitureItemData skinItem = HomeManager.Instance.GetFurnitureByName(_sprite.name);
                if (skinItem == null)
                {
                    Debug.LogError("Get Furniture By Name error !");
                }
                else
                {
                    // Drops the item to the config y of the new skin, which becomes its rest height,
                    // then hides the copy child shown during the hold.
                    BaseStaticAnim.FurnitureDown(this.transform, skinItem.localPostion.y, null);
                    this.transform.GetChild(0).gameObject.SetActive(false);
                    initPos = skinItem.localPostion.y;
                }                
            }
        }
    }

    /// <summary>
    /// 二楼地板是否解锁
    /// </summary>
    public void FloorUnlock()
    {
        // Only objects whose GameObject name contains 2lou_ are tinted; all others keep their
        // colour.
        if (this.transform.gameObject.name.Contains("2lou_"))
        {
            // The stored string goes through bool.Parse, so it must be True or False in any letter
            // case, or a FormatException is thrown.
            if (!bool.Parse(PlayerPrefs.GetString("2lou", "false")))
            {
                // Locked second-floor pieces are darkened to about 36% brightness (92 of 255).
                this.transform.GetComponent<SpriteRenderer>().color = new Color32(92, 92, 92, 255);
            }
            else
            {
                this.transform.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 255);
            }
        }
    }

    /// <summary>
    /// 装饰物改变完成后 星星可进行交互出现
    /// </summary>
    /// <param name="delay">延时出现</param>
    /// <param name="Starnum">升级装饰物需要消耗的星星数量</param>
    public void StarShow(float delay,int Starnum)
    {
        transform.GetChild(1).gameObject.SetActive(true);
        // Child 1 is the star badge; e.g. Starnum 3 shows X3.
        transform.GetChild(1).GetComponentInChildren<TextMeshPro>().text = "X"+Starnum.ToString();
        // Existing tweens are killed first so repeated calls do not stack extra endless loops.
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().DOKill();
        // Loops of -1 with Yoyo repeat forever, so the fade and the scale pulse run until their
        // tweens are killed.
        transform.GetChild(1).GetChild(0).GetComponent<SpriteRenderer>().DOColor(new Color(1,1,1,0.8f), 1.2f).SetDelay(0.6f).SetLoops(-1, LoopType.Yoyo);
        transform.GetChild(1).DOKill();
        transform.GetChild(1).DOScale(Vector3.one * 0.95f, 1f).SetDelay(delay).SetLoops(-1, LoopType.Yoyo);
    }    

    /// <summary>
    /// 关闭当前装饰物的可交互星星
    /// </summary>
    public void CloseStar()
    {
        transform.GetChild(1).gameObject.SetActive(false);
        // Each close rebuilds the task list through CreateHomeScence.
        CreateHomeScence.Instance.InitTaskList();
    }

    /// <summary>
    /// 解锁星星 
    /// </summary>
    public void UnlockStar()
    {

        // The static field is set before the panel is pushed, so FurnitureUnlockPanel can read
        // which slot opened it.
        FurnitureUnlockPanel.furniture = this;
        UIManager.Instance.PopPanel();
        // The unlock panel opens only after the camera has moved to this item.
        CameraMove.Instance.VoluntarilyMove(this.transform.position, delegate 
        {
            UIManager.Instance.PushPanel(UIPanelType.FurnitureUnlock);        
        });

        Debug.Log(defaultItemName);
    }

    /// <summary>
    /// 解锁当前装饰物
    /// </summary>    
    public void UnlockFurniture()
    {
        PlayerPrefs.SetString("IsUnlock" + defaultItemName, "true");
        // A slot missing from replacementData throws KeyNotFoundException; the first listed name
        // is the skin applied on unlock.
        List<string> replacementNames = HomeManager.Instance.replacementData[defaultItemName];
        // Loaded from the fixed RabbitHome/ folder, not from imagePath.
        Sprite sprite = (Sprite)Resources.Load("RabbitHome/" + replacementNames[0], typeof(Sprite));
        PlayerPrefs.SetString("Unlock_"+sprite.name, "true");
        SetFurniture(sprite,true);
        IsUnlock = true;
    }

    public void OnPointClick()
    {
        float distance = Vector3.Distance(changePos, defaultPos);
        // These three floor skins never bounce.
        if (furnitureItem.skinName == "1loudiban1" || furnitureItem.skinName == "2loudiban1" || furnitureItem.skinName == "3loudiban1")
        {
            return;
        }
        // A distance is never negative, so the bounce plays only when changePos and defaultPos are
        // equal.
        if (distance <= 0&& furnitureItem.CanClick)
        {
            BaseStaticAnim.FurnitureJelly(this.transform, initPos, null);
        }        
    }
    public void OnPointDown()
    {
        Debug.Log("OnPointDown ---- ");
        isDown = true;
        downTime = 0;
    }
    public void OnPointUp()
    {
        Debug.Log("OnPointUp ---- ");
        // Releasing stops the replace animation and clears the hold flags, so the next press
        // counts from zero; isPress is left as it is.
        MainAnimationPlay.Instance.StopAnimation();
        isDown = false;
        isdownAnim = false;
        ismove = false;
    }
    private void Update()
    {        
        // The hold timer runs only while the item is pressed, unlocked and clickable and is not
        // already in edit.
        if (isDown&&IsUnlock&&furnitureItem.CanClick&&!isPress)
        {
            downTime += Time.deltaTime;
            // The replace animation starts once per press, after just over 0.1 s.
            if (downTime>0.1&&!isdownAnim)
            {
                isdownAnim = true;
                MainAnimationPlay.Instance.ReplaceAnimation();
            }
            // isUpgradeAnim is set by MainAnimationPlay and cleared below, so one raised flag
            // moves one held item into edit.
            if (MainAnimationPlay.Instance.isUpgradeAnim)
            {
                isPress = true;
                CameraMove.Instance.VoluntarilyMove(this.transform.position, delegate 
                {
                    UIManager.Instance.PushPanel(UIPanelType.Home);
                });
                
                // Lifts the item 0.2 world units and makes that the new rest height; e.g. local y
                // 1.0 under an unscaled, unrotated parent becomes 1.2.
                this.transform.position = this.transform.position + new Vector3(0,0.2f, 0);
                initPos = transform.localPosition.y;
                // The current panel is popped now; the Home panel is pushed only after the camera
                // move, by which time HomePanel.furniture is set.
                UIManager.Instance.PopPanel();
                HomePanel.furniture = this;                
                MainAnimationPlay.Instance.isUpgradeAnim = false;
                this.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
    }
}
