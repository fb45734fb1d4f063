using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
/// <summary>
/// 鼠标  手势 控制相机移动
/// </summary>
public class CameraMove : MonoBehaviour
{
    public static CameraMove Instance = null;
    
    Vector3 StarPos;                  //起始位置      
    Vector3 SlidePos;                 //滑动位置      
    Vector3 voluntarilyPos;
    bool isVoluntarily;
    public static bool IsMove;//是否可以移动
    private float last;                   //用于缩放算法
    private float current = 0;                //用于缩放算法 
    private float min;                    //限制缩放最小值
    private float max;                   //限制最大值
    private float CameraSize;
    private Vector3 Camerapos;
    
    UnityAction Complete = null;
    private void Awake()
    {
        
        if (Instance == null)
        {
            Instance = this;
        }
        // Sets 100 screen pixels per world unit. For example, a 1080-pixel-high screen gives an
        // orthographic size of 5.4.
        GetComponent<Camera>().orthographicSize = Screen.height / 200f;
        // Every move and zoom goes through CameraMoveOut, so that component must exist on the same
        // object.
        GetComponent<CameraMoveOut>().enabled = true;
    }
    // Update is called once per frame
    void Update()
    {

        if (IsMove)
        {
            TouchMove();

        }
    }

    public  void InputMove()                                        //鼠标点击移动
    {
        if (Input.GetMouseButtonDown(0))
        {
            StarPos = Input.mousePosition;

        }
        else if (Input.GetMouseButton(0))
        {
            SlidePos = Input.mousePosition;
            // Scales pixels to world units (100 px → 1 unit). The start point is reset each frame,
            // so only the per-frame delta is applied.
            var delta = (SlidePos-StarPos)*0.01f;

            GetComponent<CameraMoveOut>().CameraMove(new Vector3 (delta.x, delta.y, 0));
            StarPos = Input.mousePosition;

        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            Debug.Log(Input.GetAxis("Mouse ScrollWheel"));
            float Axis = Input.GetAxis("Mouse ScrollWheel");
            // Scrolling up lowers MinimumZoom, which zooms in. CameraMoveOut.Zoom clamps the
            // value.
            GetComponent<CameraMoveOut>().MinimumZoom -= Axis;

        }
    }

    public void TouchMove()
    {
        if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved)             //手势移动
        {

                // CameraMove subtracts this delta, so the view is dragged opposite to the finger
                // and the content follows it.
                SlidePos = Input.GetTouch(0).deltaPosition * 0.01f;
                GetComponent<CameraMoveOut>().CameraMove(new Vector3(SlidePos.x, SlidePos.y, 0));

        }
        else if (Input.touchCount == 2)
        {
            var t1 = Input.touches[0].position;
            var t2 = Input.touches[1].position;
           var distance =  Vector2.Distance(t1, t2);           
            // -1 marks the first frame of a pinch. Seeding last with the current distance makes
            // that frame's zoom change zero.
            if (-1 == last )
            {
                last = distance;

            }
            float val = distance - last;
            val *= 0.01f;
            // Spreading the fingers increases the distance and lowers MinimumZoom, which zooms in.
            // For example, 50 px of spread gives 0.5 units.
            GetComponent<CameraMoveOut>().MinimumZoom -= val;
            last = distance;

        }
        else
        {

            // Any touch count other than two ends the pinch, so the next pinch starts without a
            // jump.
            last = -1;
        }

        
    }

    public void VoluntarilyMove( Vector3 t , UnityAction complete = null)                      //相机跳转到角色位置
    {
        Complete = complete;
        // The orthographic size before the first move is stored so Restore can zoom back out to
        // it; a second move before Restore keeps it.
        if (!isVoluntarily)
        {
            CameraSize = GetComponent<Camera>().orthographicSize;
            Camerapos = transform.position;
        }
        isVoluntarily = true;
        GetComponent<CameraMoveOut>().MinimumZoom = 5;                        //放大
         GetComponent<CameraMoveOut>().CameraOffset = new Vector3(t.x, t.y, transform.position.z);
        // The completion callback fires after a fixed 0.25 s, independent of whether the smoothed
        // move has finished; a new move replaces a pending one and its callback.
        CancelInvoke("MoveComplete");
        Invoke("MoveComplete", 0.25f);
      
    }


    public void  Restore()
    {
        isVoluntarily = false;
        GetComponent<CameraMoveOut>().MinimumZoom = CameraSize;
    }

    public void MoveComplete()
    {
        if (Complete != null) { Complete(); }
    }


}
