/*
 * Plays three short UI effects: a looping Spine upgrade animation at the pointer, a looping Spine
 * replace animation over a world position, and an Animator effect at the pointer that closes
 * itself after one second. The replace animation opens the main menu when a loop ends.
 * StopAnimation hides the Animator effect and the last Spine object used. isUpgradeAnim becomes
 * true after an upgrade loop ends or after an Animator close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class MainAnimationPlay : YaSingleMono<MainAnimationPlay>
{
    public Camera MainCamera;
    public Transform UpgradeAnim;
    public Transform ReplaceAnim;
    private Animator animator;
    private SkeletonGraphic SpineAnim;
    public bool isUpgradeAnim;

    void Start()
    {
        // The upgrade skeleton data is loaded from Resources and assigned here, so
        // SetMousePosition needs Start to have run first.
        var skeletonDataAsset = Resources.Load("SpineAnimtion/LongPress/LongPress_SkeletonData", typeof(SkeletonDataAsset)) as SkeletonDataAsset;
        UpgradeAnim.GetComponent<SkeletonGraphic>().skeletonDataAsset = skeletonDataAsset;
        animator = transform.GetChild(0).GetComponent<Animator>();
    }
    public void SetMousePosition()
    {
        SpineAnim = UpgradeAnim.GetComponent<SkeletonGraphic>();
        SpineAnim.gameObject.SetActive(true);
        // The pointer is measured from the screen centre: on a 1080x1920 screen, a click at (540,
        // 960) gives (0, 0).
        float x = Input.mousePosition.x - (Screen.width / 2f);
        float y = Input.mousePosition.y - (Screen.height / 2f);
        float h =  SpineAnim.GetComponent<RectTransform>().sizeDelta.y;
        // The effect is raised by half its height, so with a height of 200 the (0, 0) example ends
        // at (0, 100).
        Vector2 vector = new Vector2(x, y + (h / 2));
        SpineAnim.transform.localPosition = vector;
        // The handler is removed before it is added, so repeated calls keep one subscription.
        // Because the animation loops, Complete fires at the end of each loop until it is hidden.
        SpineAnim.AnimationState.Complete -= OnUpgradeAnimationComplete;
        SpineAnim.AnimationState.Complete += OnUpgradeAnimationComplete;
        SpineAnim.AnimationState.SetAnimation(0, "animation", true);

    }
    public void ReplaceFu(Vector3 vector)
    {
        SpineAnim = ReplaceAnim.GetComponent<SkeletonGraphic>();
        SpineAnim.gameObject.SetActive(true);
        // The world point is turned into screen pixels, then shifted by fixed offsets to give the
        // anchored position.
        Vector2 Place = MainCamera.WorldToScreenPoint(vector);
        SpineAnim.GetComponent<RectTransform>().anchoredPosition = new Vector2(Place.x - 540, Place.y - 1060);
        SpineAnim.AnimationState.Complete -= OnReplaceAnimationComplete;
        SpineAnim.AnimationState.Complete += OnReplaceAnimationComplete;
        SpineAnim.AnimationState.SetAnimation(0, "animation", true);
    }
    public void ReplaceAnimation()
    {
        animator.gameObject.SetActive(true);
        float x = Input.mousePosition.x - (Screen.width / 2f);
        float y = Input.mousePosition.y - (Screen.height / 2f);
        float h = animator.GetComponent<RectTransform>().sizeDelta.y;
        Vector2 vector = new Vector2(x, y + (h / 2));
        animator.transform.localPosition = vector;
        // The effect hides after one second unless StopAnimation cancels this call first.
        Invoke(nameof(CloseReplaceAnim), 1);
    }
    public void CloseReplaceAnim()
    {
        // Once isUpgradeAnim is true, this close does nothing, so the Animator stays visible until
        // StopAnimation runs.
        if (!isUpgradeAnim)
        {
            animator.gameObject.SetActive(false);
            isUpgradeAnim = true;
        }
    }
    public void StopAnimation()
    {
        CancelInvoke(nameof(CloseReplaceAnim));
        animator.gameObject.SetActive(false);
        // Hiding the looping Spine animation stops its Complete events.
        if (SpineAnim != null)
            SpineAnim.gameObject.SetActive(false);
    }
    private void OnUpgradeAnimationComplete(TrackEntry trackEntry)
    {
        // 判断是否是你期望的动画播放完毕
        if (trackEntry.Animation.Name == "animation")
        {
            isUpgradeAnim = true;
            StopAnimation();
        }
    }
    private void OnReplaceAnimationComplete(TrackEntry trackEntry)
    {
        // 判断是否是你期望的动画播放完毕
        if (trackEntry.Animation.Name == "animation")
        {
            // Ending a replace loop opens the MainMenu panel before the effects are hidden.
            UIManager.Instance.PushPanel(UIPanelType.MainMenu);
            StopAnimation();
        }
    }
    IEnumerator AnimFinished()
    {
        // Waits for the length of one run of the "animation" clip in the current Spine data.
        yield return new WaitForSeconds(SpineAnim.skeletonDataAsset.GetAnimationStateData().SkeletonData.FindAnimation("animation").Duration);

        SpineAnim.gameObject.SetActive(false);
        SpineAnim.AnimationState.SetAnimation(0, "", false);
    }
}
