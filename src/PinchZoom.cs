using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Two-finger zoom and pan of this RectTransform, clamped between MinScale and MaxScale.
/// </summary>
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
    private Vector2 _startMouse,pp3,pp4;
    private float _touchLength;
    Vector2 aPos1;
    Vector2 aPos2;

    private float _x, _y;
    private float _pressTime;
    private int _priorInputCount = 0;

    RectTransform _t;
    void Start()
    {
        _t = (RectTransform)transform;
        Canvas can = GetComponentInParent<Canvas>();
        Application.targetFrameRate = 60;
        Debug.Log(can.worldCamera.name);
    }
    void Update()
    {
        JudgeScale();
        CheckMovingForMobile();
    }
    private void JudgeScale()
    {
        // Near normal scale counts as unzoomed for FingerTouch, which then snaps back after a
        // drag.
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
            _start1 = ScreenToAnchorPosition(pos1, _t);
            _start2 = ScreenToAnchorPosition(pos2, _t);
            // A new pinch gesture records base scale and finger spacing; later frames scale
            // relative to these.
            if (_priorInputCount != 2)
            {
                _touchScale = _t.localScale;
                _touchPos = _t.anchoredPosition;
                _touchLength = Vector2.Distance(pos1, pos2);
            }
            Vector2 midPoint = new Vector2((_start1.x + _start2.x) / 2, (_start1.y + _start2.y) / 2);

            // 计算两根手指的距离
            float touchLength = Vector2.Distance(pos1, pos2) * _touchScale.x / _touchLength;
            touchLength = Mathf.Clamp(touchLength, MinScale, MaxScale);
            _t.localScale = new Vector3(touchLength, touchLength, 1);
            
            //移动物体的位置
            Vector2 pp1 = ScreenToAnchorPosition(Input.GetTouch(0).position, _t);
            Vector2 pp2 = ScreenToAnchorPosition(Input.GetTouch( 1).position, _t);
            Vector2 newMiddlePos = new Vector2((pp1.x + pp2.x) / 2, (pp1.y + pp2.y) / 2);
            // Keeps the point between the fingers fixed while scale changes.
            _t.anchoredPosition += (newMiddlePos - midPoint) * touchLength;

            // On continued gestures, also pans by how far the finger midpoint moved in parent
            // space since last frame.
            if (_priorInputCount == 2)
            {
                Vector2 pp5 = ScreenToAnchorPosition(pos1, _t.parent.transform as RectTransform);
                Vector2 pp6 = ScreenToAnchorPosition(pos2, _t.parent.transform as RectTransform);
                Vector2 newMiddlePos2 = new Vector2((pp5.x + pp6.x) / 2, (pp5.y + pp6.y) / 2);
                Vector2 middlePos2 = new Vector2((pp3.x + pp4.x) / 2, (pp3.y + pp4.y) / 2);

                _t.anchoredPosition += newMiddlePos2 - middlePos2; 
            }

            pp3 = ScreenToAnchorPosition(pos1, _t.parent.transform as RectTransform);
            pp4 = ScreenToAnchorPosition(pos2, _t.parent.transform as RectTransform);
        }
        // Recorded every frame, so lifting one finger makes the next pinch a new gesture.
        _priorInputCount = Input.touchCount;
    }
    Vector2 ScreenToAnchorPosition(Vector2 pos, RectTransform rT)
    {
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rT, pos, Camera.main, out Vector2 a);
        return a;
    }

}
