/*
 * Static DOTween helpers that build one-shot squash, bounce and zoom sequences on a given
 * Transform and invoke an optional callback when each sequence finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

public static class BaseStaticAnim
{
    /// <summary>
    /// 家具跳动动画效果
    /// </summary>
    /// <param name="_initPos">家具初始Y位置</param>
    /// <param name="Complete">完成后的回调函数</param>
    public static void FurnitureJelly(Transform target,float _initPos,UnityAction Complete =null) {
        // Two 0.2 s steps, each moving and scaling together: rise 0.2 above _initPos while
        // stretching to 0.9 wide and 1.1 tall, then drop back to _initPos at scale 1, for 0.4 s in
        // all.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOLocalMoveY(_initPos + 0.2f, 0.2f));
        sequence.Join(target.DOScaleY(1.1f, 0.2f));
        sequence.Join(target.DOScaleX(0.9f, 0.2f));
        sequence.Append(target.DOLocalMoveY(_initPos, 0.2f));
        sequence.Join(target.DOScaleY(1f, 0.2f));
        sequence.Join(target.DOScaleX(1f, 0.2f));
        sequence.onComplete= () =>
        {
            Complete?.Invoke();
        };
    }

    /// <summary>
    /// 家具下落动画效果
    /// </summary>
    /// <param name="_initPos">初始Y位置</param>
    /// <param name="Complete">回调函数</param>
    public static void FurnitureDown(Transform target, float _initPos, UnityAction Complete = null)
    {
        // Lands at _initPos in 0.2 s, then squashes to 1.2 wide and 0.8 tall over 0.3 s and
        // recovers over 0.3 s, 0.8 s in all; Z scale is never changed.
        Sequence sequence = DOTween.Sequence();
        sequence.Append(target.DOLocalMoveY(_initPos, 0.2f));
        sequence.Append(target.DOScaleY(0.8f, 0.3f));
        sequence.Join(target.DOScaleX(1.2f, 0.3f));
        sequence.Append(target.DOScaleY(1.0f, 0.3f));
        sequence.Join(target.DOScaleX(1.0f, 0.3f));
        sequence.onComplete = () =>
        {
            Complete?.Invoke();
        };
    }


    /// <summary>
    /// 家具闪烁动画效果
    /// </summary>
    public static void FurnitureShiny() {

    }

    /// <summary>
    /// 按钮闪烁
    /// </summary>
    /// <param name="target"></param>
    /// <param name="Complete"></param>
    public static void ButtonShiny(Transform target,UnityAction Complete) {
        // Calls Complete right away with no animation, so callers continue in the same frame.
        if (Complete!=null)
        {
            Complete();
        }
    }

    /// <summary>
    /// 围观物体
    /// </summary>
    /// <param name="target"></param>
    /// <param name="Complete"></param>
    public static void LookingThings(Transform target,UnityAction Complete)
    {
        Sequence sequence = DOTween.Sequence();
        // Resetting the scale first makes the zoom start from 1 even if an earlier run was cut
        // off; it grows to 2x and back, 1.5 s in all.
        target.localScale=Vector3.one;
        sequence.Append(target.DOScale(Vector3.one*2f, 0.75f));
        sequence.Append(target.DOScale(Vector3.one, 0.75f));
        sequence.onComplete = () =>
        {
            Complete?.Invoke();
        };
    }
}
