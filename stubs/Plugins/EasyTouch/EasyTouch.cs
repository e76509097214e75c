// Stand-in for the EasyTouch plug-in (EasyTouch, Gesture, ECamera): holds its settings and camera lists; with no touch input it raises no gesture events.
using System.Collections.Generic;
using UnityEngine;

/// <summary>What a touch event reports.</summary>
public class Gesture
{
    public int touchCount;
    public Vector2 deltaPosition;
    public float deltaPinch;
    public float actionTime;
}

/// <summary>A camera EasyTouch picks through.</summary>
public class ECamera
{
    public Camera camera;
    public bool guiCamera;

    public ECamera(Camera cam, bool gui)
    {
        camera = cam;
        guiCamera = gui;
    }
}

public class EasyTouch : MonoBehaviour
{
    public delegate void TouchStartHandler(Gesture gesture);
    public delegate void TouchDownHandler(Gesture gesture);
    public delegate void TouchUpHandler(Gesture gesture);
    public delegate void PinchInHandler(Gesture gesture);
    public delegate void PinchOutHandler(Gesture gesture);
    public delegate void PinchEndHandler(Gesture gesture);
    public delegate void TouchStart2FingersHandler(Gesture gesture);
    public delegate void TouchUp2FingersHandler(Gesture gesture);
    public delegate void OverUIElementHandler(Gesture gesture);

    // There is no touch input here, so these are never raised.
#pragma warning disable CS0067
    public static event TouchStartHandler On_TouchStart;
    public static event TouchDownHandler On_TouchDown;
    public static event TouchUpHandler On_TouchUp;
    public static event PinchInHandler On_PinchIn;
    public static event PinchOutHandler On_PinchOut;
    public static event PinchEndHandler On_PinchEnd;
    public static event TouchStart2FingersHandler On_TouchStart2Fingers;
    public static event TouchUp2FingersHandler On_TouchUp2Fingers;
    public static event OverUIElementHandler On_OverUIElement;
#pragma warning restore CS0067

    public bool enableRemote = false;
    public bool autoSelect = false;
    public bool allowUIDetection = true;
    public bool enableUIMode = true;
    public bool enabledNGuiMode = false;
    public LayerMask nGUILayers;
    public List<Camera> nGUICameras = new List<Camera>();
    public List<ECamera> touchCameras = new List<ECamera>();
}
