/*
 * For the default button type, each press plays the click sound and shrinks the object under the
 * pointer to 85% on X and Y in 0.05 s, and release scales it back to 1 in 0.05 s. A press within
 * 0.35 s of the first recorded press skips the shrink and clears both stored times, and the other
 * button types act as a plain Button.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public enum buttonType
{
    otherDefault,
    findFailItem,
    findSucItem
}

public class AnimationButton:Button
{
    /// <summary>
    /// 记录第一次点击的时间
    /// </summary>
    private DateTime m_FirstTime;
    /// <summary>
    /// 记录第二次点击的时间
    /// </summary>
    private DateTime m_SecondTime;
    public buttonType ButtonType = buttonType.otherDefault;
    /// <summary>
    /// 作用目标
    /// </summary>
    private Transform target;
    /// <summary>
    /// 重置点击倒数时间
    /// </summary>
    private void ResetTime()
    {
        m_FirstTime = new DateTime(); m_SecondTime = new DateTime();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (ButtonType == buttonType.otherDefault)
        {
            SoundController.Instance.PlaySoundEffect(SoundKind.ClickEffect);
            if (m_FirstTime.Equals(new DateTime()))
            {
                m_FirstTime = DateTime.Now;
            }
            else
            {
                m_SecondTime = DateTime.Now;
            }
            // Worked case: a press at 0 s stores m_FirstTime and leaves m_SecondTime empty, so the
            // shrink runs; a press at 0.2 s gives a 0.2 s span and resets both times without
            // shrinking; a press at 0.5 s would shrink instead, and since m_FirstTime is kept,
            // later presses are all measured from that first press.
            TimeSpan secondSpan = m_SecondTime - m_FirstTime;
            if (secondSpan.TotalSeconds > 0.35f || m_SecondTime.Equals(new DateTime()))
            {
                target = eventData.pointerCurrentRaycast.gameObject.transform;
                Sequence sequence = DOTween.Sequence();
                sequence.Append(target.DOScaleX(0.85f, 0.05f));
                sequence.Join(target.DOScaleY(0.85f, 0.05f));
            }
            else
            {
                ResetTime();
            }
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (ButtonType == buttonType.otherDefault)
        {
            Sequence sequence2 = DOTween.Sequence();
            // Scales back the transform stored by the last press that shrank, which can differ
            // from the one under the pointer now.
            sequence2.Append(target.DOScaleX(1f, 0.05f));
            sequence2.Join(target.DOScaleY(1f, 0.05f));
        }
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
    }
}
