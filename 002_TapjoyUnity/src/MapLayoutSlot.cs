/*
 * Draws a thumbnail of a structure layout: a race-specific background with a small sprite per
 * structure. Each sprite is placed by projecting its grid position through the main camera into
 * coordinates local to the frame. The first Init shows one of the player's own layouts from cached
 * data; it is selectable and shows a disabled overlay when that layout is not complete. The second
 * Init shows a given structure array; it looks selected and cannot be clicked. Both SetMapInfo
 * variants set the main camera's field of view and position for projecting, then restore position,
 * rotation and field of view. Callback_ClickSlect marks the slot and reports its index through the
 * stored action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MapLayoutSlot : UIDragScrollView
{
    [SerializeField]
    UISprite m_Frame;
    [SerializeField]
    GameObject m_Select;
    [SerializeField]
    GameObject m_Disable;
    [SerializeField]
    GameObject m_LayoutItemTemplate;
    [SerializeField]
    Transform m_MapTransform;

    /// <summary>
    /// True only for the player's own completed layouts; Callback_ClickSlect ignores clicks while
    /// it is false.
    /// </summary>
    bool m_Enable = false;
    /// <summary>
    /// Receives m_Index when the user selects this slot.
    /// </summary>
    Action<int> m_ActionSelect;
    /// <summary>
    /// index가 레이아웃 index
    /// </summary>
    public int m_Index { get; private set; }

    byte m_raceType;

    #region Shortcut
    BuildMgr m_BuildMgr { get { return GameMgr.Build; } }
    IconMgr m_IconMgr { get { return GameMgr.Icon; } }
    #endregion Shortcut

    /// <summary>
    /// Scales screen pixels into frame units. For example, a 300-wide frame on a 1200-wide screen
    /// gives 0.25.
    /// </summary>
    float m_RatioX { get { return (float)m_Frame.width / Screen.width; } }
    float m_RatioY { get { return (float)m_Frame.height / Screen.height; } }

    #region Public
    public void Init(int selectIndex, int index, Action<int> actionSelect)
    {
        m_Index = index;
        m_ActionSelect = actionSelect;

        //배치표 배치상태 확인
        m_Enable = GameMgr.PcOwn.IsCompleteDisposition(m_Index);

        m_raceType = (byte)GameMgr.PcOwn.Race;

        //캐시에 저장된 데이터 불러옴
        if (m_Enable)
        {
            Dictionary<ushort, StructureLayoutObject> layoutDic = GameMgr.PcOwn.GetStructureLayout(m_Index);

            // Without cached data nothing is drawn, not even the background.
            if (layoutDic != null)
                SetMapInfo(layoutDic);
        }
        else
        {
            SetMapBG();
            m_Disable.SetActive(true);
        }

        // Only the slot whose index matches the current selection starts marked.
        SetActiveSelect(selectIndex == m_Index);
    }

    public void Init(byte raceType, StructureInfo[] StructureInfoArray, int arrayCount)
    {
        SetActiveSelect(true);

        m_raceType = raceType;
        // With m_Enable false, clicks are ignored even before the collider is disabled.
        m_Enable = false;

        SetMapBG();
        m_Disable.SetActive(false);

        SetMapInfo(StructureInfoArray, arrayCount);

        BoxCollider col = GetComponent<BoxCollider>();
        if(col != null)
            col.enabled = false;
    }

    /// <summary>
    /// 배경판 sprite설정
    /// </summary>
    void SetMapBG()
    {
        // The name comes from the race enum's name, as "Layout" + name + "Base".
        string spriteName = "Layout" + ((RaceType)m_raceType).ToString() + "Base";
        GameMgr.Icon.SetIcon(m_Frame, IconMgr.Type.Structure, spriteName);
    }

    /// <summary>
    /// 맵 표시
    /// </summary>
    /// <param name="layout"></param>
    void SetMapInfo(Dictionary<ushort, StructureLayoutObject> layout)
    {
        SetMapBG();
        m_Disable.SetActive(false);

        // 카메라 위치 빌드할 때와 같게 설정
        Vector3 cameraPos = GameMgr.ProcGame.m_MainCamera.transform.localPosition;
        Quaternion cameraRot = GameMgr.ProcGame.m_MainCamera.transform.localRotation;
        float cameraFov = GameMgr.ProcGame.m_MainCamera.fieldOfView;
        // These camera values are used for projecting the structures and are undone at the end of
        // the method.
        GameMgr.ProcGame.m_MainCamera.fieldOfView = 25f;
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = new Vector3(110, 150, -110);

        Dictionary<ushort, StructureLayoutObject>.Enumerator enumerator = layout.GetEnumerator();
        while (enumerator.MoveNext())
        {
            KeyValuePair<ushort, StructureLayoutObject> element = enumerator.Current;
            ushort key = element.Key;
            StructureLayoutObject val = element.Value;

            StructureBase structurBase;
            // Layout keys with no matching owned structure are skipped.
            if (!GameMgr.PcOwn.GetStructure(key, out structurBase))
                continue;


            TableObjectData objData = structurBase.m_Table;
            TableShapeData shapeData = structurBase.m_TableShapeData;

            // The layout key becomes the marker's object name.
            MakeMapLayout(key, val._PosX, val._PosZ, objData, shapeData);

        }

        //카메라 원래 위치로
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = cameraPos;
        GameMgr.ProcGame.m_MainCamera.transform.localRotation = cameraRot;
        GameMgr.ProcGame.m_MainCamera.fieldOfView = cameraFov;
    }

    /// <summary>
    /// 친선전/정복전에 정보 받아서 배치할 때 사용.
    /// </summary>
    /// <param name="structureInfoArray"></param>
    void SetMapInfo(StructureInfo[] structureInfoArray, int arrayCount)
    {
        // 카메라 위치 빌드할 때와 같게 설정
        Vector3 cameraPos = GameMgr.ProcGame.m_MainCamera.transform.localPosition;
        Quaternion cameraRot = GameMgr.ProcGame.m_MainCamera.transform.localRotation;
        float cameraFov = GameMgr.ProcGame.m_MainCamera.fieldOfView;
        GameMgr.ProcGame.m_MainCamera.fieldOfView = 25f;
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = new Vector3(110, 150, -110);

        // Only the first arrayCount entries are read, so arrayCount must not exceed the array
        // length.
        for(int i = 0; i < arrayCount; ++i)
        {
            if (structureInfoArray[i] == null)
                continue;

            uint objTid = structureInfoArray[i]._TID;
            // The level stat row id is the TID plus the level. For example, TID 1000 at level 3
            // gives 1003.
            uint objLvTid = structureInfoArray[i]._TID + structureInfoArray[i]._Lv;

            TableObjectData objData = GameMgr.TableObject.Get(objTid);
            TableObjectLvStatData objLvData = GameMgr.TableObjectLvStat.Get(objLvTid);

            if (objData == null || objLvData == null)
                continue;

            // 건물만 표기
            StructureKind structureKind = (StructureKind)objData.Kind;
            // Droid, non-combat, core and mastery kinds are left out of the thumbnail.
            if (structureKind == StructureKind.DROID ||
                structureKind == StructureKind.NONCOMBAT ||
                structureKind == StructureKind.CORE ||
                structureKind == StructureKind.MASTERY)
                continue;

            uint shapeTid = objLvData.ShapeTID;

            TableShapeData shapeData = GameMgr.TableShape.Get(shapeTid);

            if (shapeData == null)
                continue;

            // The array position becomes the marker's object name.
            MakeMapLayout(i, structureInfoArray[i]._IdxX, structureInfoArray[i]._IdxZ, objData, shapeData);
        }

        //카메라 원래 위치로
        GameMgr.ProcGame.m_MainCamera.transform.localPosition = cameraPos;
        GameMgr.ProcGame.m_MainCamera.transform.localRotation = cameraRot;
        GameMgr.ProcGame.m_MainCamera.fieldOfView = cameraFov;
    }

    /// <summary>
    /// 맵 표시를 만들어줌
    /// </summary>
    /// <param name="index">맵표시 식별자</param>
    /// <param name="x">배치 x</param>
    /// <param name="z">배치 z</param>
    /// <param name="oData"></param>
    /// <param name="sData"></param>
    void MakeMapLayout(int index, byte x, byte z, TableObjectData oData, TableShapeData sData)
    {
        byte posX = x;
        byte posZ = z;

        // The grid cell and the structure's footprint size give the world position to project.
        Vector3 worldPos = m_BuildMgr.ConvertGridToCoord(posX, posZ, oData.GridX, oData.GridZ);

        // 아이소 좌표계를 Screen 좌표계로 변환
        Vector3 screenPos = GameMgr.ProcGame.m_MainCamera.WorldToScreenPoint(worldPos);
        // Screen coordinates are scaled into frame units, then shifted by half the frame so that
        // the centre is the origin. For example, x 600 at ratio 0.25 in a 300-wide frame gives 150
        // - 150 = 0.
        screenPos.x = screenPos.x * m_RatioX - m_Frame.width * 0.5f;
        screenPos.y = screenPos.y * m_RatioY - m_Frame.height * 0.5f;
        screenPos.z = 0;

        GameObject obj = UnityEngine.Object.Instantiate(m_LayoutItemTemplate) as GameObject;
        // 다르게 할 경우 sprite behind가 depth를 구해오기 늦음

        if (obj != null)
        {
            obj.name = index.ToString();
            obj.SetActive(true);
            obj.transform.parent = m_MapTransform;
            obj.transform.localPosition = screenPos;
            obj.transform.localRotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
        }

        UISprite sprite = obj.GetComponent<UISprite>();
        if (sprite != null)
        {
            // Each grid cell becomes 6 units, so a 3 by 2 footprint gives an 18 by 12 sprite.
            sprite.width = 6 * oData.GridX;
            sprite.height = 6 * oData.GridZ;

            string spriteName = sData.Body;

            m_IconMgr.SetIcon(sprite, IconMgr.Type.Structure, spriteName);
        }
    }

    #endregion Public

    public void SetActiveSelect(bool bActive)
    {
        m_Select.SetActive(bActive);

    }

    public void Callback_ClickSlect()
    {
        // Disabled or already selected slots do not re-fire the selection action.
        if (!m_Enable)
            return;

        if (m_Select.activeSelf)
            return;

        SetActiveSelect(true);

        if (m_ActionSelect != null)
            m_ActionSelect(m_Index);

    }
    /// <summary>
    /// 맵표시 창 초기화
    /// </summary>
    public void ClearMap()
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same while this
        // loop runs.
        for (int i = 0; i < m_MapTransform.childCount; ++i)
        {
            Transform trans = m_MapTransform.GetChild(i);

            if (trans != null)
            {
                UnityEngine.Object.Destroy(trans.gameObject);
            }
        }
    }

}
