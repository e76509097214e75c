/*
 * Drives a perspective camera over a map panel: dragging pans it, pinching changes its field of
 * view, and a released drag keeps gliding for a moment. UIMapCamera owns one CameraMove,
 * CameraSlide and TouchInfo. ActiveCamera must be called with a UIType before input works: it
 * swaps the game's input handlers for the EasyTouch ones here and computes pan limits, and
 * DeactiveCamera undoes both. Each Update in the game proc ages the two-finger state, eases the
 * FOV toward its target and advances any slide. Each FOV change recomputes pan limits from the
 * visible frustum and clamps the camera to them.
 */
using UnityEngine;

/// <summary>
/// Moves the camera's local position and clamps it to a box; a zero min or max corner means no
/// limit is applied.
/// </summary>
public class CameraMove
{
    private Camera      m_Camera = null;
    private Vector3 m_MinPos = Vector3.zero;
    private Vector3 m_MaxPos = Vector3.zero;

    public Camera GetCamera() { return m_Camera;  }

    public void Init(Camera camera)
    {
        m_Camera = camera;
    }
    public void SetRistric(Vector3 minPos,Vector3 maxPos)
    {
        m_MinPos = minPos;
        m_MaxPos = maxPos;
    }


    /// <summary>
    /// Adds move to the local position, then clamps it; this does nothing when no camera is set or
    /// while a tutorial plays.
    /// </summary>
    public void Move(Vector3 move)
    {
        if (null == m_Camera) { return; }

        //튜토리얼 조작 제한
        if (GameMgr.Tutorial.IsPlayTutorial())
        {
            return;
        }

        Vector3 Position = m_Camera.transform.localPosition;
        Position += move;
        m_Camera.transform.localPosition = Position;

        Restric();
    }

    /// <summary>
    /// Puts the camera at move's x and y and keeps its z, then clamps; unlike Move, the tutorial
    /// does not block the move itself, only the clamp.
    /// </summary>
    public void MoveEventPos(Vector3 move)
    {
        Vector3 Position = m_Camera.transform.localPosition;
        Position.x = move.x;
        Position.y = move.y;
        m_Camera.transform.localPosition = Position;

        Restric();
    }

    public void Restric()
    {
        //튜토리얼 조작 제한
        if (GameMgr.Tutorial.IsPlayTutorial())
        {
            return;
        }

        // 제한 없으면
        if ( Vector3.zero == m_MinPos ) { return; }
        if ( Vector3.zero == m_MaxPos ) { return; }

        // Axes are clamped independently; CalculateCameraRange gives min and max the camera's own
        // z, so z stays where it is.
        Vector3 Position = m_Camera.transform.localPosition;
        Position.x = Mathf.Clamp( Position.x, m_MinPos.x, m_MaxPos.x );
        Position.y = Mathf.Clamp( Position.y, m_MinPos.y, m_MaxPos.y );
        Position.z = Mathf.Clamp( Position.z, m_MinPos.z, m_MaxPos.z );
        m_Camera.transform.localPosition = Position;
    }

}

/// <summary>
/// Glides the camera after a drag, each frame stepping by an amount that shrinks linearly from the
/// last drag step to zero over GameSetting.CameraSlideTime.
/// </summary>
class CameraSlide
{
    private bool m_CameraSlide;
    private float m_CameraSlideTime;
    private Vector3 m_CameraSlideDistance;

    public void StartSlide(Vector3 delta)
    {
        m_CameraSlide = true;
        m_CameraSlideTime = 0.0f;
        m_CameraSlideDistance = delta;
    }
    public void EndSlide()
    {
        m_CameraSlide = false;
        m_CameraSlideTime = 0.0f;
        m_CameraSlideDistance = Vector3.zero;
    }
    public void SlideCamera(CameraMove cameraMove)
    {
        if (!m_CameraSlide)
        {
            return;
        }

        // The check runs before time is added, so the last frame can push the ratio past 1;
        // Vector3.Lerp clamps it, giving a zero step.
        if (m_CameraSlideTime >= GameMgr.GameSetting.CameraSlideTime)
        {
            EndSlide();
            return;
        }
        m_CameraSlideTime += Time.unscaledDeltaTime;
        // The step is negated like drags in OnTouchDown; e.g. delta (10,0) with a 0.5 s slide
        // moves by -(5,0) at 0.25 s. Unscaled time keeps the slide going when Time.timeScale is 0.
        cameraMove.Move(-Vector3.Lerp(m_CameraSlideDistance, Vector3.zero, (m_CameraSlideTime / GameMgr.GameSetting.CameraSlideTime)));
    }
}
/// <summary>
/// Tracks one touch sequence to tell a tap from a drag and to decide whether a release starts a
/// slide.
/// </summary>
class TouchInfo
{
    private Vector2 m_TouchDirection = Vector2.zero;
    private float m_TouchUp2FingersAfterTime;
    private bool m_TouchUp2Fingers;
    private bool m_bFingerMoved;
    private bool m_TouchingStart2Finger;
    public float StopDurationOnTouching { get ; set;}
    public bool CameraLock { get; set; }

    public Vector2 GetTouchDirection() { return m_TouchDirection; }

    /// <summary>
    /// Slides only after movement (a pinch also sets the moved flag), with the camera unlocked, no
    /// recent two-finger release, one touch, and the finger not held still for TapCriticalTime or
    /// longer.
    /// </summary>
    public bool IsSlidableCamera(Gesture gesture)
    {
        return (m_bFingerMoved 
            && !this.CameraLock
            && !m_TouchUp2Fingers && gesture.touchCount == 1
            && StopDurationOnTouching < GameMgr.GameSetting.TapCriticalTime);
    }
    public void TouchStart2Fingers(Gesture gesture)
    {
        m_TouchingStart2Finger = true;
    }
    public void TouchUp2Fingers(Gesture gesture)
    {
        m_TouchUp2Fingers = true;
        m_TouchingStart2Finger = false;
    }
    public void PitchIn(Gesture gesture)
    {
        m_bFingerMoved = true;
    }
    public void PitchOut(Gesture gesture)
    {
        m_bFingerMoved = true;
    }
    public void TouchStart(Gesture gesture)
    {
        // Only a one-finger start clears the moved flag, so adding a second finger does not reset
        // a drag.
        if (gesture.touchCount == 1)
        {
            m_bFingerMoved = false;
        }
        this.StopDurationOnTouching = 0f;
        m_TouchDirection = Vector2.zero;
    }
    public bool TouchDown(Gesture gesture)
    {
        m_TouchDirection += gesture.deltaPosition;
        // Accumulated drag in squared pixels divided by screen width, times 100; while both time
        // and this value are under the tap thresholds the touch counts as a tap, the method
        // returns true and the caller does not pan.
        float vec = m_TouchDirection.sqrMagnitude / Screen.width * 100;
        if (GameMgr.GameSetting.TapCriticalTime > gesture.actionTime &&
            GameMgr.GameSetting.TapCriticalLength > vec)
        {
            return true;
        }
        // Past the tap window the direction becomes the latest frame's delta, so a slide starts
        // from the last drag step; frames without movement add to the still time instead.
        if (gesture.deltaPosition.sqrMagnitude != 0f)
        {
            m_TouchDirection = gesture.deltaPosition;
        }
        else
        {
            this.StopDurationOnTouching += Time.smoothDeltaTime;
        }

        m_bFingerMoved = true;
        return false;
    }
    /// <summary>
    /// Clears the two-finger release flag once more than TapCriticalTime has passed, so a
    /// one-finger release soon after a pinch cannot start a slide.
    /// </summary>
    public void Update()
    {
        if (m_TouchUp2Fingers)
        {
            if (m_TouchUp2FingersAfterTime > GameMgr.GameSetting.TapCriticalTime)
            {
                m_TouchUp2FingersAfterTime = 0f;
                m_TouchUp2Fingers = false;
            }
            else
            {
                m_TouchUp2FingersAfterTime += Time.smoothDeltaTime;
            }
        }
    }
}



public class UIMapCamera : MonoBehaviour
{
    private const float WheelDuration = 0.1f;
    private Camera m_Camera = null;

    // for UIType
    public enum UIType
    {
        Occupation,
        GuildWar,

        Max,
    }

    private UIType m_UIType = UIType.Max;
    private CameraMove m_CameraMove = new CameraMove();
    private CameraSlide m_CameraSlide = new CameraSlide();
    private TouchInfo m_TouchInfo = new TouchInfo();

    /// <summary>
    /// Value1 is where the FOV easing starts and Value2 its target; the two are equal when no zoom
    /// is in progress. m_RangeCameraFOV holds the allowed FOV per UIType.
    /// </summary>
    private Range m_RangeCameraFOVDelta = new Range();
    private Range[] m_RangeCameraFOV = new Range[(int)UIType.Max];
    private Range m_RangeTime = new Range();
    private Vector2[] m_UISize = new Vector2[(int)UIType.Max];

    public float m_PinchFactor = 0.1f;

    /// <summary>
    /// Starts at the end of the easing window, so no easing runs before the first zoom.
    /// </summary>
    private float m_fTime = 0.5f;

    /// <summary>
    /// Every per-type range and the easing start at 100 to 100, so zoom stays at 100 until
    /// SetRangeCameraFOV widens a range.
    /// </summary>
    public void Awake()
    {
        m_Camera = this.gameObject.GetComponent<Camera>();
        m_CameraMove.Init(this.gameObject.GetComponent<Camera>());

        m_RangeTime.Init(0.0f, WheelDuration);
        m_fTime = m_RangeTime.Value2;

        for ( int i = 0 ; i < (int)UIType.Max ; i++ )
        { 
            m_RangeCameraFOV[i] = new Range();
            m_RangeCameraFOV[i].Init(100.0f, 100.0f);
        }
        m_RangeCameraFOVDelta.Init(100.0f, 100.0f);
    }

    public void Update()
    {
        //인게임 아닌경우 처리안함.
        if (!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
        {
            return;
        }


        m_TouchInfo.Update();

        // FOV easing runs before the slide, so the slide is clamped to limits from this frame's
        // FOV.
        UpdateRatio();
        m_CameraSlide.SlideCamera(m_CameraMove);
    }

    public void ActiveCamera(UIType uiType)
    {
        // Set before CalculateCameraRange, which reads this type's panel size.
        m_UIType = uiType;

        UtilGameObject.SetActive(m_CameraMove.GetCamera().gameObject, true);

        // 입력을 막고
        GameMgr.ProcGame.UnRegisterInputEvent();
        RegisterTouchEvent();
        CalculateCameraRange();
    }
    public void DeactiveCamera()
    {
        m_UIType = UIType.Max;

        UnRegisterTouchEvent();
        GameMgr.ProcGame.RegisterInputEvent();

        UtilGameObject.SetActive(m_CameraMove.GetCamera().gameObject, false);
    }

    /// <summary>
    /// Paired with UnRegisterTouchEvent, which removes exactly these handlers.
    /// </summary>
    void RegisterTouchEvent()
    {
        EasyTouch.On_TouchStart2Fingers += OnStartTwo;
        EasyTouch.On_TouchUp2Fingers += OnEndTwo;

        EasyTouch.On_OverUIElement += OnOverUIElement;

        EasyTouch.On_PinchIn += OnPinchIn;
        EasyTouch.On_PinchOut += OnPinchOut;
        EasyTouch.On_PinchEnd += OnPinchEnd;

        EasyTouch.On_TouchStart += On_TouchStart;

        EasyTouch.On_TouchDown += OnTouchDown;
        EasyTouch.On_TouchUp += OnTouchUp;
    }
    void UnRegisterTouchEvent()
    {
        EasyTouch.On_TouchStart2Fingers -= OnStartTwo;
        EasyTouch.On_TouchUp2Fingers -= OnEndTwo;


        EasyTouch.On_OverUIElement -= OnOverUIElement;

        EasyTouch.On_PinchIn -= OnPinchIn;
        EasyTouch.On_PinchOut -= OnPinchOut;
        EasyTouch.On_PinchEnd -= OnPinchEnd;

        EasyTouch.On_TouchStart -= On_TouchStart;
        EasyTouch.On_TouchDown -= OnTouchDown;
        EasyTouch.On_TouchUp -= OnTouchUp;
    }

    public void OnStartTwo(Gesture gesture)
    {
        m_TouchInfo.TouchStart2Fingers(gesture);
    }
    public void OnEndTwo(Gesture gesture)
    {
        m_TouchInfo.TouchUp2Fingers(gesture);
    }
    public void OnOverUIElement(Gesture gesture)
    {
    }

    public void OnPinchEnd(Gesture gesture)
    {
    }
    public void OnPinchIn(Gesture gesture)
    {
        m_TouchInfo.PitchIn(gesture);
        // Pinch in and pinch out use opposite signs of deltaPinch times m_PinchFactor, so they
        // move the FOV in opposite directions; e.g. deltaPinch 20 with factor 0.1 gives a change
        // of 2.
        float delta = gesture.deltaPinch * m_PinchFactor;
        if (!Mathf.Approximately(delta, 0.0f))
        {
            SetNextRatio(delta);
        }
    }
    public void OnPinchOut(Gesture gesture)
    {
        m_TouchInfo.PitchOut(gesture);

        float delta = (-gesture.deltaPinch) * m_PinchFactor;
        if (!Mathf.Approximately(delta, 0.0f))
        {
            SetNextRatio(delta);
        }
    }

    public void On_TouchStart(Gesture gesture)
    {
        m_TouchInfo.TouchStart(gesture);
        // A new touch stops any running slide at once.
        m_CameraSlide.EndSlide();
    }

    public void OnTouchDown(Gesture gesture)
    {
        if (m_TouchInfo.TouchDown(gesture))
        {
            return;
        }
        if (!m_TouchInfo.CameraLock)
        {
            if (gesture.deltaPosition != Vector2.zero)
            {
                // Pans opposite to the finger and divides by touchCount; e.g. a (10,4) step with
                // two fingers pans by (-5,-2).
                m_CameraMove.Move(-(gesture.deltaPosition / gesture.touchCount));
            }
        }
    }
    public void OnTouchUp(Gesture gesture)
    {
        if (m_TouchInfo.IsSlidableCamera(gesture))
        {
            // The slide starts at 30% of the last drag step; the still time is reset so it does
            // not carry into the next touch.
            m_CameraSlide.StartSlide(m_TouchInfo.GetTouchDirection() * 0.3f);
            m_TouchInfo.StopDurationOnTouching = 0.0f;
        }
    }

    // 카메라 ratio Range
    public void SetRangeCameraFOV(UIType uiType, float min, float max)
    {
        if (uiType >= UIType.Max)
        {
            return;
        }

        // Passing zero leaves that bound as it is, so a caller can change just one.
        if (!Mathf.Approximately(min, 0.0f))
        {
            m_RangeCameraFOV[(int)uiType].Value1 = min;
        }
        if (!Mathf.Approximately(max, 0.0f))
        {
            m_RangeCameraFOV[(int)uiType].Value2 = max;
        }

        // 맥스값이 작아졌을 때.
        float clampCameraRation = m_RangeCameraFOV[(int)uiType].Clamp(m_RangeCameraFOVDelta.Value2);

        // 보정값과 다른 경우. 강제 적용 시킴
        if (clampCameraRation != m_RangeCameraFOVDelta.Value2)
        {
            // If the current target falls outside the new range it takes the clamped value, and
            // ApplyFOV(1) then marks the easing finished by copying the target into the start.
            m_RangeCameraFOVDelta.Value2 = clampCameraRation;

            ApplyFOV(1.0f);
        }
    }

    public void SetRangeCameraFOVDelta(float min, float max)
    {
        m_RangeCameraFOVDelta.Init(min, max);
    }

    public void MoveCameraPos(Vector3 cameraPos)
    {
        m_CameraMove.MoveEventPos(cameraPos);
    }

    // The part of the map the camera shows: its view's corners in world space.
    public void GetViewableRect(out Rect rect)
    {
        Vector3 min = m_Camera.ViewportToWorldPoint(Vector3.zero);
        Vector3 max = m_Camera.ViewportToWorldPoint(Vector3.one);
        rect = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
    }

    // 확대/축소 입력은 이걸로
    public void SetNextRatio(float delta)
    {
        //튜토리얼 조작 제한
        if (GameMgr.Tutorial.IsPlayTutorial())
        {
            return;
        }

        // 보간 중인데 또 입력이 들어왔음.
        if (!Mathf.Approximately(m_RangeCameraFOVDelta.Value1, m_RangeCameraFOVDelta.Value2))
        {
            // 지금 상태로 보간 시작
            m_RangeCameraFOVDelta.Value1 = m_RangeCameraFOVDelta.Value2;
        }

        // Restarts the clock, so each pinch eases toward the new target over 0.1 s; e.g. target 60
        // with delta 2 becomes 62 if this type's range allows it. Indexing by m_UIType requires
        // ActiveCamera to have set it, since Max would be past the array.
        m_fTime = 0.0f;
        m_RangeCameraFOVDelta.Value2 = m_RangeCameraFOV[(int)m_UIType].Clamp(m_RangeCameraFOVDelta.Value2 + delta);
    }

    private void UpdateRatio()
    {
        // 보간 중이지 않다.
        if (Mathf.Approximately(m_RangeCameraFOVDelta.Value1, m_RangeCameraFOVDelta.Value2))
        {   //보간이아니면서  지정한 값이 아니라면 지정값으로 보정
            if (!Mathf.Approximately(m_RangeCameraFOVDelta.Value2, m_CameraMove.GetCamera().fieldOfView))
            {
                ApplyFOV(1.0f);
            }
        }
        else
        {
            m_fTime += Time.smoothDeltaTime;

            // m_RangeTime.InversLerp turns elapsed time into the fraction passed to ApplyFOV,
            // which ends the easing only when it gets exactly 1.
            ApplyFOV( m_RangeTime.InversLerp(m_fTime) );
        }
    }

    private void ApplyFOV(float t)
    {
        if (null == m_CameraMove.GetCamera())
        {
            return;
        }

        // 화각 조절
        m_CameraMove.GetCamera().fieldOfView = m_RangeCameraFOVDelta.Lerp(t);


        // 맵 갱신
        CalculateCameraRange();

        // 혹시 모르니 위치 보정 한번.
        m_CameraMove.Restric();

        // 도착했음
        if (t == 1.0f)
        {
            m_RangeCameraFOVDelta.Value1 = m_RangeCameraFOVDelta.Value2;
        }
    }

    // 맵 보이는 범위 계산
    public void CalculateCameraRange()
    {
        // 현재 FOV 값으로 화면에 보여지는 영역 계산
        float frustumH = 2.0f * Mathf.Abs(m_CameraMove.GetCamera().transform.localPosition.z) * Mathf.Tan(m_CameraMove.GetCamera().fieldOfView * 0.5f * Mathf.Deg2Rad);
        // frustumH is 2·|z|·tan(FOV/2), the visible height at distance |z|; e.g. |z| 1000 and FOV
        // 60 give about 1155, and with aspect 16/9 the width is about 2053.
        float frustumW = frustumH * m_CameraMove.GetCamera().aspect;

        // 종횡비를 보정
        frustumH = frustumW / m_CameraMove.GetCamera().aspect;

        // Used only while m_UIType is Max; otherwise the size given to SetSize replaces them.
        float edgeW = 2048.0f;
        float edgeH = 2048.0f;

        // UIMapCamera의 종횡비와 UIRoot의 종횡비는 다를 수 있다.(일단 UIScaleSearch로는 동일비율은 나올 수 없다.)
        // 기본적으로 구한 비율값으로 바꾸되 아래와 같은 근거로 결정
        //    규칙 1. 종횡비를 보정하지 않는다.
        //    규칙 2. 이미지 깨짐처리를 용인한다.
        //    규칙 3. 빈공간이 없도록 하되, 이미지는 잉여영역에서 끊기도록 한다.

        if (m_UIType != UIType.Max)
        {
            edgeW = m_UISize[(int)m_UIType].x;
            edgeH = m_UISize[(int)m_UIType].y;

            if (edgeW < frustumW)
            {
                LogMgr.Warning("Warning", "fov({0}) make frustumWidth({1}) but edgeW({2}) more small", 
                    m_CameraMove.GetCamera().fieldOfView, frustumW, edgeW);

                // A panel smaller than the view is widened to the view, which leaves no room to
                // pan on that axis.
                edgeW = frustumW;
            }
            if (edgeH < frustumH)
            {
                LogMgr.Warning("Warning", "fov({0}) make frustumHeight({1}) but edgeH({2}) more small", 
                    m_CameraMove.GetCamera().fieldOfView, frustumH, edgeH);

                edgeH = frustumH;
            }
        }

        // Half the spare size on each side; e.g. panel width 2048 and view width 1500 allow ±274.
        float permitW = (edgeW - frustumW) * 0.5f;
        float permitH = (edgeH - frustumH) * 0.5f;

        float fZ = m_CameraMove.GetCamera().transform.localPosition.z;

        // The box is centred on local (0,0), so panning stays within ±permit of it on x and y
        // while z is pinned to the current z.
        m_CameraMove.SetRistric(new Vector3(-permitW, -permitH, fZ)
            , new Vector3(permitW, permitH, fZ));
    }

    /// <summary>
    /// Read by CalculateCameraRange, so set it before ActiveCamera; an unset size is zero, which is
    /// widened to the view and allows no panning.
    /// </summary>
    public void SetSize(UIType uiType, Vector2 size)
    {
        m_UISize[(int)uiType] = size;
    }
}
