/*
 * Lets the player drag this UI element across its canvas and return it to its starting anchored
 * position once it is back at normal size. The drag handlers convert the pointer position into
 * canvas-local coordinates and move the element by the pointer's offset since the drag began. A
 * sibling PinchZoom rewrites isScale every frame from the current scale, and that flag decides
 * whether ending a drag snaps the element home. Isopen switches off all dragging.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
public class FingerTouch : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public bool Isopen = false;
    /// <summary>
    /// Anchored position captured when a drag begins; each OnDrag offsets from it rather than
    /// accumulating per-frame deltas.
    /// </summary>
    private Vector3 pos;
    private Vector2 mousePos;
    /// <summary>
    /// Anchored position recorded in Start, used as the home position by OnEndDrag and
    /// OriginalSize.
    /// </summary>
    private Vector2 defaultPos;

    private RectTransform canvasRec;
    public bool isScale = false;

    void Start()
    {
        canvasRec = transform.GetComponentInParent<Canvas>().transform as RectTransform;
        
        defaultPos = GetComponent<RectTransform>().anchoredPosition;
        Debug.Log("defaultPos: " + defaultPos.x + " ; " + defaultPos.y);
    }
   
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Isopen)
            return;
        Debug.Log("开始拖拽");

        // Example: start pos (100,0) and pointer at (10,10) in canvas space; dragging the pointer
        // to (40,-20) puts the element at (130,-30).
        pos = GetComponent<RectTransform>().anchoredPosition;
        Camera UICamera = eventData.pressEventCamera;
        //计算鼠标按下时的坐标
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRec, eventData.position, UICamera, out mousePos);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (Isopen)
            return;
        Vector2 m_mousePosition = new Vector2();// 当鼠标位置发生改变的时候坐标
        Camera UICamera = eventData.pressEventCamera;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRec, eventData.position, UICamera, out m_mousePosition);
        //计算物体的位置 pos图片坐标 +（鼠标现在位置坐标pos- 鼠标属性的坐标pos2）
        Vector3 mov = new Vector3(m_mousePosition.x - mousePos.x, m_mousePosition.y - mousePos.y);
        this.transform.GetComponent<RectTransform>().anchoredPosition = pos + mov;
    }
    
    public void OnEndDrag(PointerEventData eventData)
    {
        if (Isopen)
            return;
        Debug.Log("拖拽结束");
        // Only at near-normal scale (isScale) does releasing snap the scale to one and tween back
        // home in 0.15 s; a zoomed element stays where it was dropped.
        if (isScale)
        {
            transform.localScale = Vector3.one;
            transform.GetComponent<RectTransform>().DOAnchorPos(defaultPos, .15f);
        }
    }

    /// <summary>
    /// Resets scale at once, then either moves home over 0.75 s and calls Complete when
    /// SAUtil.MovePos finishes, or calls Complete immediately if already at normal scale.
    /// </summary>
    public void OriginalSize(UnityAction Complete)
    {
        transform.localScale = Vector3.one;
        if (!isScale)
        {
            SAUtil.MovePos(transform.GetComponent<RectTransform>(), transform.GetComponent<RectTransform>().anchoredPosition, defaultPos, .75f, Complete);
        }
        else
        {
            if (Complete != null)
                Complete();
        }
        // Set after the branch, so the choice above uses the previous value.
        isScale = true;
    }

}
