/*
 * Zooms and pans a UI element with a two-finger pinch. When a pinch starts it records the
 * element's scale, position and finger distance, then each frame sets scale in proportion to the
 * current finger distance, clamped between MinScale and MaxScale. It shifts the element so the
 * point between the fingers stays under them, and from the second frame on also follows the
 * midpoint's movement to pan. It also tells FingerTouch each frame whether the element is near
 * normal size.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PinchZoom : MonoBehaviour
{
    public float MaxScale = 6f;
    private float MinScale = 1f;
    public bool Isopen = false;
    private bool _isMousePressed;
    private Vector2 _midPoint = new Vector2(0, 0);
    private Vector2 _start1, _start2, _startMid;
    private Vector2 _touchScale;
    private Vector2 _touchPos;
    private Vector2 _startMouse,lastPos1,lastPos2;
    private float _touchLength;
    Vector2 aPos1;
    Vector2 aPos2;

    private float _x, _y;
    private float _pressTime;
    /// <summary>
    /// Touch count from the previous frame, used to tell the first frame of a pinch from later
    /// ones.
    /// </summary>
    private int _priorInputCount = 0;

    RectTransform _rect;
    void Start()
    {
        _rect = (RectTransform)transform;
        Canvas canvas = GetComponentInParent<Canvas>();
        Application.targetFrameRate = 60;
        Debug.Log(canvas.worldCamera.name);
    }
    void Update()
    {
        JudgeScale();
        CheckMovingForMobile();
    }
    private void JudgeScale()
    {
        // Near normal size means a scale of 1.1 or less; FingerTouch uses this for its snap-back.
        GetComponent<FingerTouch>().isScale = transform.localScale.x <= 1.1f;
    }
    private void CheckMovingForMobile()
    {
        if (Isopen)
            return;
        if (Input.touchCount == 2)
        {
            Vector2 pos1 = Input.GetTouch(0).position;
            Vector2 pos2 = Input.GetTouch(1).position;
            _start1 = ScreenToAnchorPosition(pos1, _rect);
            _start2 = ScreenToAnchorPosition(pos2, _rect);
            // Baseline captured only on the first two-finger frame, so scale is always relative to
            // the pinch's start.
            if (_priorInputCount != 2)
            {
                _touchScale = _rect.localScale;
                _touchPos = _rect.anchoredPosition;
                _touchLength = Vector2.Distance(pos1, pos2);
            }
            Vector2 midPoint = new Vector2((_start1.x + _start2.x) / 2, (_start1.y + _start2.y) / 2);

            // 计算两根手指的距离
            float scale = Vector2.Distance(pos1, pos2) * _touchScale.x / _touchLength;
            scale = Mathf.Clamp(scale, MinScale, MaxScale);
            _rect.localScale = new Vector3(scale, scale, 1);
            
            //移动物体的位置
            Vector2 scaledPos1 = ScreenToAnchorPosition(Input.GetTouch(0).position, _rect);
            Vector2 scaledPos2 = ScreenToAnchorPosition(Input.GetTouch( 1).position, _rect);
            Vector2 newMiddlePos = new Vector2((scaledPos1.x + scaledPos2.x) / 2, (scaledPos1.y + scaledPos2.y) / 2);
            // After rescaling, the same touches map to different local points; adding the shift
            // times scale moves the element so the pinch centre stays put.
            _rect.anchoredPosition += (newMiddlePos - midPoint) * scale;

            // On later frames, the midpoint's movement in parent space since last frame is added
            // as a pan.
            if (_priorInputCount == 2)
            {
                Vector2 parentPos1 = ScreenToAnchorPosition(pos1, _rect.parent.transform as RectTransform);
                Vector2 parentPos2 = ScreenToAnchorPosition(pos2, _rect.parent.transform as RectTransform);
                Vector2 newMiddlePos2 = new Vector2((parentPos1.x + parentPos2.x) / 2, (parentPos1.y + parentPos2.y) / 2);
                Vector2 middlePos2 = new Vector2((lastPos1.x + lastPos2.x) / 2, (lastPos1.y + lastPos2.y) / 2);

                _rect.anchoredPosition += newMiddlePos2 - middlePos2; 
            }

            // Stored in parent space to match the comparison above on the next frame.
            lastPos1 = ScreenToAnchorPosition(pos1, _rect.parent.transform as RectTransform);
            lastPos2 = ScreenToAnchorPosition(pos2, _rect.parent.transform as RectTransform);
        }
        // Updated every frame, so lifting a finger and touching again recaptures the baseline.
        _priorInputCount = Input.touchCount;
    }
    /// <summary>
    /// Uses Camera.main, not the canvas camera logged in Start.
    /// </summary>
    Vector2 ScreenToAnchorPosition(Vector2 pos, RectTransform rT)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rT, pos, Camera.main, out Vector2 localPoint);
        return localPoint;
    }

}
