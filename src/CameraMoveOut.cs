/*
 * Moves an orthographic camera after Target every LateUpdate. The desired position is the target
 * plus a horizontal look-ahead, an up/down look modifier, the starting z distance and a user-set
 * CameraOffset. That position is clamped to the scene bounds shrunk by half the view, eased toward
 * with SmoothDamp, and shaken by a decaying random offset. Zoom eases orthographicSize toward
 * MinimumZoom unless PixelPerfect is set. Initialization reads SceneBounds.Instance and Target, so
 * both must exist by Start.
 */
using UnityEngine;

/// <summary>
/// 摄像机控制，负责让相机跟随并进行正确的视角切换。
/// </summary>
public class CameraMoveOut : MonoBehaviour
{
    [Space(10)]
    [Header("Distances")]
    [Tooltip("相机应该离多远")]
    public float HorizontalLookDistance = 3f;
    [Tooltip("触发向前看的最小距离")]
    public float LookAheadTrigger = 0.1f;
    [Tooltip("向上/向下看时相机应该从播放器移动多高（或低）")]
    public float ManualUpDownLookDistance = 3f;

    [Space(10)]
    [Header("Movement Speed")]
    [Tooltip("相机返回播放器的速度有多快")]
    public float ResetSpeed = 0.5f;
    [Tooltip("相机移动的速度有多快")]
    public float CameraSpeed = 0.3f;

    [Space(10)]
    [Header("Camera Zoom")]
    [Range(1, 20), Tooltip("相机变焦最小值")]
    public float MinimumZoom = 5f;
    [Range(1, 20), Tooltip("相机变焦最大值")]
    public float MaximumZoom = 10f;
    [Tooltip("相机变焦速度")]
    public float ZoomSpeed = 0.4f;

    [Tooltip("zooms speedX")]
    public float SpeedX = 0.4f;

    [Space(10)]
    [Header("完美像素")]
    [Tooltip("true：初始化时调整相机的正交大小以匹配所需的大小和PPU")]
    public bool PixelPerfect;
    [Tooltip("垂直分辨率")]
    public int ReferenceVerticalResolution = 768;
    [Tooltip("参考 PPU 值（sprite上设置的值）")]
    public float ReferencePixelsPerUnit = 32f;

    /// <summary>
    /// Added to the followed position each frame; CameraMove shifts it and clamps it so the camera
    /// centre stays within the bound limits.
    /// </summary>
    [Tooltip("垂直相机偏移")]
    public Vector3 CameraOffset;
    [Space(10)]
    [Header("相机特效")]
    [Tooltip("false：所有电影效果在初始化时被移除")]
    public bool EnableEffectsOnMobile;
    [Space(10)]
    [Header("聚焦对象")]
    [Tooltip("此相机的当前聚焦目标")]
    public Transform Target;
    
    /// <summary>
    /// A zero size turns off all clamping, both here and in GetLevelBounds and CameraMove.
    /// </summary>
    public Bounds _sceneBounds;
    /// <summary>
    /// _xMin to _yMax are the limits for the camera centre, not for the scene edges; GetLevelBounds
    /// recomputes them from the current view size.
    /// </summary>
    private float _xMin;
    private float _xMax;
    private float _yMin;
    private float _yMax;

    /// <summary>
    /// The camera's starting z distance from the target, re-added every frame so following never
    /// changes depth.
    /// </summary>
    private float _offsetZ;
    private Vector3 _lastTargetPosition;
    /// <summary>
    /// SmoothDamp's velocity for the position, kept between frames so the easing stays continuous.
    /// </summary>
    private Vector3 _currentVelocity;
    private Vector3 _lookDirectionModifier = new Vector3(0f, 0f, 0f);
    private Vector3 _lookAheadPos;
    private float _shakeIntensity;
    private float _shakeDecay;
    private float _shakeDuration;
    private float _currentZoom;
    // SmoothDamp's zoom velocity, kept between frames.
    private float _zoomVelocity;
    private Camera _camera;

    void Start()
    {
       

        Initialization();
    }

    /// <summary>
    /// 抓取并存储对自己的引用，将正确的播放器设置为当前目标，并进行初始正交放大。
    /// </summary>
    public void Initialization()
    {
        _sceneBounds = SceneBounds.Instance._sceneBounds;
        _camera = this.gameObject.GetComponent<Camera>();
        // Starts at the zoom target so the first Zoom call does not ease in from zero.
        _currentZoom = MinimumZoom;
        _lastTargetPosition = Target.position;
        _offsetZ = (this.transform.position - Target.position).z;
        // Detaching keeps the world position but stops any parent from moving the camera on top of
        // FollowPlayer.
        transform.parent = null;

        if (PixelPerfect)
        {
            MakeCameraPixelPerfect();
            // Runs after the size is set so the limits fit the pixel-perfect view; in this mode,
            // Zoom leaves orthographicSize unchanged afterwards.
            GetLevelBounds();
        }
        else
        {
            Zoom();
        }
    }

    /// <summary>
    /// 在最后一帧执行了所有移动计算
    /// </summary>
    void LateUpdate()
    {

        // The limits are computed before Zoom, so they use the orthographic size left by the
        // previous frame.
        GetLevelBounds();

        if (!PixelPerfect)
        {
            Zoom();
        }

        FollowPlayer();
    }

    /// <summary>
    /// 开启摄像机震动
    /// Triggers a shake.
    /// </summary>
    /// <param name="shakeParameters">Shake parameters.</param>
    public void Shake(Vector3 shakeParameters)
    {
        // The vector is packed as x for intensity, y for duration and z for the decay per second.
        _shakeIntensity = shakeParameters.x;
        _shakeDuration = shakeParameters.y;
        _shakeDecay = shakeParameters.z;
    }

    /// <summary>
    /// 向上看
    /// </summary>
    public void LookUp()
    {
        _lookDirectionModifier = Vector3.up * ManualUpDownLookDistance;
    }

    /// <summary>
    /// 向下看
    /// </summary>
    public void LookDown()
    {
        _lookDirectionModifier = -Vector3.up * ManualUpDownLookDistance;
    }

    /// <summary>
    /// 重置上下
    /// </summary>
    public void ResetLookUpDown()
    {
        _lookDirectionModifier = Vector3.zero;
    }

    /// <summary>
    ///  最终调整相机设置以使其成为完美的像素相机
    /// </summary>
    void MakeCameraPixelPerfect()
    {
        float t = Screen.height / ReferencePixelsPerUnit * 0.5f;
        float u = ReferenceVerticalResolution / ReferencePixelsPerUnit * 0.5f;
       
        // Example: a 1536-pixel screen at 32 PPU gives t = 24 and u = 12, so the ratio is 2 and
        // the size becomes 12. A 1000-pixel screen gives a ratio of 1, and the size stays at
        // 15.625.
        float PixelRatio = Mathf.Max(1, Mathf.Round(t / u));
        t /= PixelRatio;        

        QualitySettings.antiAliasing = 0;
        _camera.orthographicSize = t;
    }

   
    /// <summary>
    /// 每帧调用一次，处理光标到cameraPosition的计算。
    /// </summary>
    void FollowPlayer()
    {
        // 向前看
        float deltaTargetPosition = (Target.position - _lastTargetPosition).x;

        // A move of more than LookAheadTrigger in one frame snaps the look-ahead to
        // ±HorizontalLookDistance, e.g. +3 units when moving right. Otherwise, it slides back to
        // zero at ResetSpeed units per second.
        if (Mathf.Abs(deltaTargetPosition) > LookAheadTrigger)
        {
            _lookAheadPos = HorizontalLookDistance * Vector3.right * Mathf.Sign(deltaTargetPosition);
        }
        else
        {
            _lookAheadPos = Vector3.MoveTowards(_lookAheadPos, Vector3.zero, Time.deltaTime * ResetSpeed);
        }

        // 设置相机
        Vector3 aheadTargetPosition = Target.position + _lookAheadPos + Vector3.forward * _offsetZ + _lookDirectionModifier + CameraOffset;
        //限制相机位置
        
        if (_sceneBounds.size != Vector3.zero)
        {
            aheadTargetPosition.x = Mathf.Clamp(aheadTargetPosition.x, _xMin, _xMax);
            aheadTargetPosition.y = Mathf.Clamp(aheadTargetPosition.y, _yMin, _yMax);
        }

        // CameraSpeed is SmoothDamp's smooth time, roughly how many seconds the camera takes to
        // reach the target, not a speed in units.
        Vector3 newCameraPosition = Vector3.SmoothDamp(transform.position, aheadTargetPosition, ref _currentVelocity, CameraSpeed);

        //震动
        Vector3 shake = Vector3.zero;
        if (_shakeDuration > 0)
        {
            // The amplitude scales with the remaining duration, so the shake fades out. With
            // parameters (0.5, 1, 2), it starts at 0.5 and ends after 0.5 s.
            shake = Random.insideUnitSphere * _shakeIntensity * _shakeDuration;
            _shakeDuration -= _shakeDecay * Time.deltaTime;
        }
        newCameraPosition += shake;

        transform.position = newCameraPosition;

        _lastTargetPosition = Target.position;
    }

    /// <summary>
    /// 调整相机的变焦量
    /// </summary>
    void Zoom()
    {
        if (PixelPerfect)
            return;

        //调整命中相机变焦

        //计算摄像机的理想变焦值
        MinimumZoom = Mathf.Clamp(MinimumZoom, 5, MaximumZoom);

        //最后，根据所有这些，我们计算放大
        _currentZoom = Mathf.SmoothDamp(_currentZoom, MinimumZoom, ref _zoomVelocity, ZoomSpeed);

        _camera.orthographicSize = _currentZoom;
    }


    /// <summary>
    /// /通过检查应该传递的盒子碰撞器边界来确定当前关卡的边界对象
    /// </summary>
    void GetLevelBounds()
    {
        if (_sceneBounds.size == Vector3.zero)
        {
            return;
        }

        float cameraHeight = _camera.orthographicSize * 2;
        float cameraWidth = cameraHeight * _camera.aspect;
        // Example: size 5 and aspect 16/9 give a view of 10 by 17.78. Bounds from x -20 to 20 then
        // allow a centre x from -11.11 to 11.11.
        _xMin = _sceneBounds.min.x + cameraWidth / 2;
        _xMax = _sceneBounds.max.x - cameraWidth / 2;
        _yMin = _sceneBounds.min.y + cameraHeight / 2;
        _yMax = _sceneBounds.max.y - cameraHeight / 2;

        // When the scene is no wider than the view, both limits collapse to the centre, which pins
        // the camera there on that axis.
        if (_sceneBounds.max.x - _sceneBounds.min.x <= cameraWidth)
        {
            _xMin = _sceneBounds.center.x;
            _xMax = _sceneBounds.center.x;
        }

        if (_sceneBounds.max.y - _sceneBounds.min.y <= cameraHeight)
        {
            _yMin = _sceneBounds.center.y;
            _yMax = _sceneBounds.center.y;
        }
    }

    /// <summary>
    /// 触发震动
    /// </summary>
    public void OnCameraShakeEvent(float duration, float amplitude, float frequency, float amplitudeX, float amplitudeY, float amplitudeZ, bool infinite, int channel, bool useUnscaledTime)
    {
        // The arguments are repacked into Shake's layout: amplitude becomes intensity, duration
        // stays duration, and frequency becomes the decay rate.
        Vector3 shakeParameters = new Vector3(amplitude, duration, frequency);
        Shake(shakeParameters);
    }

    //跳转到目标位置
    public void TeleportCameraToTarget()
    {
        // Uses the same formula as FollowPlayer but applies it at once, with no clamping or
        // smoothing.
        this.transform.position = Target.position + _lookAheadPos + Vector3.forward * _offsetZ + _lookDirectionModifier + CameraOffset;
    }




    public void CameraMove(Vector3 vector3 )                                //相机移动
    {
        // Subtracting the drag delta moves the view the opposite way to the finger or mouse
        // motion.
        CameraOffset -= vector3;
        //限制相机位置

        if (_sceneBounds.size != Vector3.zero)
        {
            // The limits are camera-centre positions, so the offset from the target is clamped to
            // them less the target's position.
            CameraOffset.x= Mathf.Clamp(CameraOffset.x, _xMin - Target.position.x, _xMax - Target.position.x);
            CameraOffset.y = Mathf.Clamp(CameraOffset.y, _yMin - Target.position.y, _yMax - Target.position.y);
        }


    }










}
