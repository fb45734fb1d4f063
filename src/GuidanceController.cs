using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 指引相关的UI控制器
/// </summary>
public class GuidanceController : MonoBehaviour
{
    public RectTransform Aperture;            //光圈
    public RectTransform[] Click;               //提示点击产生的UI
    public RectTransform Finger;               //手指
    public Text GuidanceText;                    //指引的文本
    private bool focusLocal;                   //是否开始
    private UnityEngine.Events.UnityAction completeAction;
    private float scaleParam = 1;            //缩放参数
    void Update()
    {
        if (focusLocal)
        {
            // At 60 fps, the lerp shrinks the scale from 5 to within 0.02 of 1.5 in about 29
            // frames, roughly half a second.
            scaleParam = Mathf.Lerp(scaleParam, 1.5f, Time.deltaTime * 10);
            // This stop test assumes the scale approaches from above. A start at or below 1.52
            // would stop on the first frame.
            if (scaleParam <= 1.52f)
            {
                focusLocal = false;
                scaleParam = 1.5f;
            }
            Aperture.localScale =Vector3.one * scaleParam;
        }
    }

    /// <summary>
    /// 聚焦指定目标
    /// </summary>
    /// <param name="target"></param>
    /// <param name="content"></param>
    public void ApertureGuidance(RectTransform target, string content)
    {
        // An empty text hides Dialogue; the next call with text shows it again.
        transform.Find("Dialogue").gameObject.SetActive(content != "");
        scaleParam = 5f;
        Aperture.localScale = Vector3.one * 5f;
        focusLocal = true;
        gameObject.SetActive(true);
        GuidanceText.text = content;
        ReplaceUipos(ref Aperture, target);
        Finger.position = target.position;
        // Killing first prevents repeated calls from stacking infinite scale tweens on the finger.
        Finger.transform.DOKill(false);
        // The scale is reset so each restart loops from 0.9, not from where the killed tween
        // stopped.
        Finger.transform.localScale = Vector3.one *0.9f;
        Finger.transform.DOScale(Vector3.one * 1.3f, 1.2f).SetDelay(0.6f).SetLoops(-1);//手指动画
        //遍历提示点击的UI动画
        for (int i = 0; i < Click.Length; i++)
        {
            ReplaceUipos(ref Click[i],target);
            Click[i].transform.DOKill(false);
            Click[i].GetComponent<Image>().DOKill(false);

            // Scale and colour are reset, so the loops restart from the start of their fade.
            Click[i].transform.localScale = Vector3.one * 0.9f;
            Click[i].GetComponent<Image>().color = Color.white;
            // With 1.2 s loops and 0.6·i s delays, rings start at 0, 0.6 and 1.2 s, keeping
            // neighbours half a cycle apart. Target scale is relative to the target's own
            // localScale.
            Click[i].transform.DOScale(target.transform.localScale * 1.3f, 1.2f).SetDelay(0.6f*i).SetLoops(-1);//不同的UI延迟时间不同
            Click[i].GetComponent<Image>().DOColor(new Color(1, 1, 1, 0.1f), 1.2f).SetDelay(0.6f*i).SetLoops(-1);
        }
       
    }
    /// <summary>
    /// 构造UI
    /// </summary>
    /// <param name="ui"></param>
    /// <param name="rect"></param>
    public void ReplaceUipos(ref RectTransform ui, RectTransform rect)
    {
        // Pivot is copied before position so that the world position lands on the target's pivot
        // point. Anchors are not copied.
        ui.localScale=rect.localScale;
        ui.sizeDelta=rect.sizeDelta;
        ui.pivot=rect.pivot;
        ui.position = rect.position;
    }
}
