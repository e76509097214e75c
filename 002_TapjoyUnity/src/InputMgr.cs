/*
 * Turns pointer, screen-centre or world positions into physics raycasts against named layers and
 * picks one hit. It also configures the EasyTouch component with the UI layer mask and with lists
 * of UI and game cameras. Init resolves layer numbers and masks into static fields first and only
 * then calls InitTouch, which copies the UI mask into EasyTouch. Every public raycast overload
 * builds a ray from the main camera and passes it to one private routine. That routine filters
 * hits by tag, by selection or by distance and stores the winner in m_RaycastHit.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputMgr
{
    /// <summary>
    /// Layer indices looked up by name in Init; each mask below is a single bit shifted by such an
    /// index.
    /// </summary>
    public static int s_LayerCreature;
    public static int s_LayerStructure;
    public static int s_LayerEffect;
    public static int s_LayerFrontEffect;
    public static int s_LayerUI;
    public static int s_Layer3DUI;
    public static int s_LayerFrontUI;

    public static int s_LayerMaskCreature;      //생물체 레이어 마스크
    public static int s_LayerMaskStructure;     //구조체 레이어 마스크
    public static int s_LayerMaskTerrain;       //지형 레이어 마스크
    public static int s_LayerMaskPick;          //드래그시 배치위치 마스 마스
    public static int s_LayerMaskUI;            //UI 레이어 마스크

    public GameObject m_EasyTouch;
    public EasyTouch m_EasyTouchComp;

    public RaycastHit m_RaycastHit;
    private Camera m_MainCamera = null;

    /// <summary>
    /// Both branches hand back Camera.main, so every raycast overload uses whatever camera is main
    /// at the moment of the call.
    /// </summary>
    private Camera MainCamera
    {
        get
        {
            if (null == m_MainCamera)
            {
                return Camera.main;
            }
            m_MainCamera = Camera.main;
            return m_MainCamera;
        }
    }

    public bool Init()
    {
        s_LayerCreature         = LayerMask.NameToLayer("Creature");
        s_LayerStructure        = LayerMask.NameToLayer("Structure");
        s_LayerEffect           = LayerMask.NameToLayer("Effect");
        s_LayerFrontEffect      = LayerMask.NameToLayer("Front_Effect");
        s_LayerUI               = LayerMask.NameToLayer("UI");
        s_Layer3DUI             = LayerMask.NameToLayer("3D_UI");
        s_LayerFrontUI          = LayerMask.NameToLayer("Front_UI");

        s_LayerMaskCreature     = 1 << s_LayerCreature;
        s_LayerMaskStructure    = 1 << s_LayerStructure;
        s_LayerMaskTerrain      = 1 << LayerMask.NameToLayer("Terrain");
        // Combines the terrain, structure and creature bits so one cast can hit any of the three.
        s_LayerMaskPick         = s_LayerMaskTerrain | s_LayerMaskStructure | s_LayerMaskCreature;
        // Covers both the UI and Front_UI layers; EasyTouch and the game-camera filter further
        // down both read this mask.
        s_LayerMaskUI           = (1 << s_LayerUI) | (1 << s_LayerFrontUI);

        // Must follow the mask setup above, because InitTouch copies s_LayerMaskUI into EasyTouch.
        InitTouch();

        return true;
    }

    public void Destroy()
    {
        // Removes the EasyTouch object at once, including one that InitTouch marked to survive
        // scene loads.
        Object.DestroyImmediate(m_EasyTouch);
    }

    public void Clear()
    {

    }

    public void Update()
    {

    }

    /// <summary>
    /// Casts from the current mouse or touch position; with move set, only the object currently
    /// selected can be chosen.
    /// </summary>
    public bool GetRaycast(int nLayerMask, bool move = false)
    {
        Ray ray = MainCamera.ScreenPointToRay(Input.mousePosition);
        return GetRaycast(ray, nLayerMask, null, move);
    }

    public bool GetRaycastCenter( int nLayerMask )
    {
        // Ray through the screen centre, e.g. (540, 960) on a 1080x1920 screen.
        Ray ray = MainCamera.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f));
        return GetRaycast(ray, nLayerMask, null);
    }

    /// <summary>
    /// Wraps the single tag in a one-element list for the shared routine.
    /// </summary>
    public bool GetRaycast(int nLayerMask, string strTag)
    {
        List<string> TagList = new List<string>();
        TagList.Add(strTag);
        Ray ray = MainCamera.ScreenPointToRay(Input.mousePosition);
        return GetRaycast(ray, nLayerMask, TagList );
    }

    public bool GetRaycastByPos(Vector3 kPos, int nLayerMask, List<string> TagList)
    {
        // Projects the world point to screen space and casts back through it. The hits therefore
        // include anything along the camera's line of sight to kPos, not only objects at kPos.
        kPos = MainCamera.WorldToScreenPoint(kPos);
        Ray ray = MainCamera.ScreenPointToRay(kPos);
        return GetRaycast(ray, nLayerMask, TagList);
    }

    /// <summary>
    /// Collects every hit on nLayerMask, stores at most one in m_RaycastHit and returns whether one
    /// was chosen. The terrain point under the same ray is the reference position; if the ray
    /// misses terrain, that point stays at the world origin. When TagList is non-empty, hits whose
    /// tag is not in it are skipped.
    /// </summary>
    bool GetRaycast(Ray ray, int nLayerMask, List<string> TagList, bool move = false)
    {
        bool Result = false;
        float minDistance = float.MaxValue;

        RaycastHit[] hits = Physics.RaycastAll(ray, float.MaxValue, nLayerMask);
        RaycastHit hitData;

        Vector3 pos = Vector3.zero;
        if (Physics.Raycast(ray, out hitData, float.MaxValue, s_LayerMaskTerrain))
        {
            pos = hitData.point;
        }

        Vector3 dis = Vector3.zero;
        bool globalBuff = false;
        for (int i = 0; i < hits.Length; i++)
        {
            if (TagList != null && TagList.Count > 0)
            {
                bool TF = false;
                for (int j = 0; j < TagList.Count; j++)
                {
                    if (hits[i].transform.CompareTag(TagList[j]))
                    {
                        TF = true;
                        break;
                    }
                }

                if (!TF)
                    continue;
            }

            // Move mode ignores distance: it accepts a hit only when it is the object held by
            // GameMgr.ObjectSelector, and stops at the first such hit.
            if (move)
            {
                //SelectedObject하고 한바퀴 돌자, 안 돌자.
                if (GameMgr.ObjectSelector.SelectedObject
                    && hits[i].transform.gameObject.Equals(GameMgr.ObjectSelector.SelectedObject.gameObject))
                {
                    m_RaycastHit = hits[i];
                    Result = true;
                    break;
                }
            }
            else
            {
                // Distance uses the world position of the hit object.
                dis = hits[i].transform.position - pos;

                // After a hit tagged Tag_StructureMine is seen, later hits without that tag are
                // skipped; hits handled before it stay eligible.
                if (hits[i].transform.CompareTag( "Tag_StructureMine" ))
                {
                    globalBuff = true;
                }
                else if(globalBuff)
                {
                    continue;
                }


                // Keeps the hit whose object is nearest the terrain point, compared by squared
                // length; because of >=, a later equal distance replaces an earlier one. Example:
                // objects 2 and 3 units away give 4 and 9, so the first one wins.
                if (minDistance >= dis.sqrMagnitude)
                {
                    minDistance = dis.sqrMagnitude;
                    m_RaycastHit = hits[i];
                    Result = true;
                }
            }
        }

        return Result;
    }

	/// <summary>
	/// EasyTouch 초기화
	/// </summary>
	public void	InitTouch()
	{
        // Reuses an EasyTouch object already in the scene; a newly created one is kept across
        // scene loads.
        m_EasyTouch = GameObject.Find("EasyTouch");

        if (null == m_EasyTouch)
        {
            m_EasyTouch = new GameObject("EasyTouch");
            Object.DontDestroyOnLoad(m_EasyTouch);
        }

        m_EasyTouchComp = UtilGameObject.GetComponentForce<EasyTouch>(m_EasyTouch);

        // EasyTouch 셋팅
        m_EasyTouchComp.enableRemote = false;
        m_EasyTouchComp.autoSelect = false;
        m_EasyTouchComp.allowUIDetection = false;
        m_EasyTouchComp.enableUIMode = false;
        m_EasyTouchComp.enabledNGuiMode = true;
        // Limits EasyTouch's NGUI detection to the UI and Front_UI layers computed in Init; before
        // Init has run, this static mask is still 0.
        m_EasyTouchComp.nGUILayers = s_LayerMaskUI;
        m_EasyTouchComp.enableRemote = false;
	}

    /// <summary>
    /// UI ECamera 연동 리스트 변경
    /// </summary>
    public void RegisterUICameraToEasyTouch(Camera[] _camera)
    {
        // EasyTouch Check
        if (null == m_EasyTouchComp)
            return;

        // Clears the list first, so each call replaces the registered UI cameras instead of
        // appending to them.
        UnRegisterUICameraFromEasyTouch();

        // Camera 연동
        for (int i = 0; i < _camera.Length; i++)
            m_EasyTouchComp.nGUICameras.Add(_camera[i]);
    }

    /// <summary>
    /// UI ECamera 연동 리스트 삭제
    /// </summary>
    public void UnRegisterUICameraFromEasyTouch()
    {
        // Camera 연동 해제
        m_EasyTouchComp.nGUICameras.Clear();
    }

    /// <summary>
    /// 인게임 카메라 하나를 Touch 연동, 단, 존재하는 UI Camera는 제외
    /// </summary>
    private void RegisterGameCameraToEasyTouch(Camera _camera)
    {
        // EasyTouch, Camera Check
        if (null == m_EasyTouchComp || null == _camera)
            return;

        // UI Camera는 제외
        if ((_camera.cullingMask & s_LayerMaskUI) != 0)
            return;

        // Touch에 Camera 추가
        ECamera touchCam = new ECamera(_camera, false);
        // Reached only for non-null cameras that render neither UI nor Front_UI. Example: a
        // cullingMask with just Terrain and Creature passes, while one that includes UI was
        // already skipped.
        m_EasyTouchComp.touchCameras.Add(touchCam);
    }

    /// <summary>
    /// 인게임 카메라들을 Touch 연동, 단, 존재하는 UI Camera는 제외
    /// </summary>
    public void RegisterGameCameraToEasyTouch(Camera[] _camera)
    {
        // EasyTouch Check
        if (null == m_EasyTouchComp)
            return;

        // 기존꺼 지우고
        m_EasyTouchComp.touchCameras.Clear();

        // Camera 연동
        for (int i = 0; i < _camera.Length; i++)
            RegisterGameCameraToEasyTouch(_camera[i]);
    }

    /// <summary>
    /// 인게임 카메라 연동 리스트 삭제
    /// </summary>
    public void UnRegisterGameCameraFromEasyTouch()
    {
        // 기존꺼 지워버림
        m_EasyTouchComp.touchCameras.Clear();
    }
};
