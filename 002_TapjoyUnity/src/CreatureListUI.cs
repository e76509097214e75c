/*
 * Drives a production building's troop window: it lists the units the player can train, shows the
 * unit already stored in the building, shows one unit's stats with a 3D model, and places training
 * orders. InitData builds a sorted list of unit table rows, and Open looks up the building and its
 * storage, picks the starting frame and records in m_CurStorageCost what the stored troops are
 * worth. SetCreatureUIState switches between the create list, the stored-unit frame and the info
 * frame, and the back callbacks step back through m_ePreveState. An order checks funds with the
 * money manager, then sets the building's needed count and sends a job update over the network, or
 * opens a purchase prompt whose callback orders with cash instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// 생산건물의 병력 선택창(생산/선택/정보)
public class CreatureListUI : WrapUIBase
{
    public const int                    LINE_SLOT_COUNT     = 5;

    /// <summary>
    /// The create list has two forms: Open picks CreatureCreate_First when the storage holds no
    /// unit, and that form hides the back button, while CreatureCreate is reached from another
    /// frame and shows it.
    /// </summary>
    public enum CreatureUIState
    {
        CreatureCreate_First,
        CreatureCreate,
        CreatureSelect,
        CreatureInfo,
    };

    /// <summary>
    /// Current frame, set only through SetCreatureUIState; Callback_Back reads it to choose between
    /// the base back handling and stepping back inside the window.
    /// </summary>
    public CreatureUIState              m_eState;
    /// <summary>
    /// Frame that the back button returns to. Callback_InfoClick and Callback_ChageCreatureClick
    /// set it before changing state, and Callback_BackButtonClik reads it and may rewrite it;
    /// SetCreatureUIState itself never touches it.
    /// </summary>
    public CreatureUIState              m_ePreveState;

    private GameObject                  m_ScreenArea        = null;
    private GameObject                  m_CreateFrame       = null;
    private UIGrid                      m_Grid              = null;
    /// <summary>
    /// Inactive template row; UpdateCreatureList clones it once per listed unit into m_Grid.
    /// </summary>
    private GameObject                  m_CreatureSlotItem  = null;

    private UIScrollView                m_CreateScrollView  = null;

    private GameObject                  m_SelectFrame       = null;
    private GameObject                  m_SelectCreatureSlot = null;
    private UISprite                    m_SelectCreatureIcon = null;
    private UILabel                     m_SelectCreatureCount = null;

    private GameObject                  m_EmptyFrame        = null;
    private UISprite                    m_EmptyGoldIcon     = null;
    private UILabel                     m_EmptyGoldLabel    = null;
    private UISprite                    m_EmptyTimeIcon     = null;
    private UILabel                     m_EmptyTimeLabel    = null;
    private GameObject                  m_EmptyCreatureSlot = null;
    private UISprite                    m_EmptyCreatureIcon = null;
    private UILabel                     m_EmptyCreatureCount = null;

    private GameObject                  m_InfoFrameRear     = null;
    private UIGrid                      m_InfoStatGrid      = null;
    private UILabel                     m_ToolTipText       = null;
    private UILabel                     m_TitleText         = null;
    private GameObject                  m_BackButton        = null;

    private GameObject                  m_StatSlot          = null;
    private GameObject                  m_BuffTextObject    = null;
    private UISprite                    m_ViewBGSprite      = null;
    private Transform                   m_ViewTransfrom     = null;
    /// <summary>
    /// 3D model shown beside the frames. Each path that replaces or drops it (LoadViewUnit,
    /// UpdateCreatureList, Close) first hands it to GameMgr.Resource.Remove and then nulls the
    /// field, so the previous model is released before its reference is lost.
    /// </summary>
    private ResourceMgr.LoadedObjectCreature    m_ViewUnit  = null;

    /// <summary>
    /// Storage record of the opened building, fetched in Open; a _Tid of 0 sends Open to the
    /// first-time create list, and _Cnt is the number of stored units.
    /// </summary>
    private StorageInfo                 m_SelectStorage     = null;
    private StructureBase               m_SelectStructure   = null;
    /// <summary>
    /// Unit chosen for ordering: set from the storage in UpdateSelectFrame or from a clicked row in
    /// Callback_CreatureListClick, and read later by Callback_AddCreatureClick and the
    /// cash-purchase callback.
    /// </summary>
    private uint                        m_SelectCreatureTID;

    /// <summary>
    /// Unit table rows gathered by InitData and kept in OpenLv order; UpdateCreatureList filters
    /// them by race each time the list is drawn.
    /// </summary>
    private List<TableObjectData>       m_CreatureTableList     = new List<TableObjectData>();
    /// <summary>
    /// Per money type, what the currently stored troops cost at the player's upgrade level; indexed
    /// by MoneyType cast to byte.
    /// </summary>
    private ulong[]                     m_CurStorageCost        = new ulong[(byte)MoneyType.Max];

    /// <summary>
    /// Every lookup here is by hierarchy path. Transform.Find returns null for a missing path, so
    /// the chained .gameObject or GetComponent call then throws NullReferenceException; renaming a
    /// node in the prefab needs the matching path changed here.
    /// </summary>
    void Awake () 
    {
        Init("UICreatureList", false);

        m_ScreenArea = m_Transform.Find("UIRear/ScreenArea").gameObject;

        m_CreateFrame = m_ScreenArea.transform.Find("CreateFrame").gameObject;
        m_Grid = m_CreateFrame.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();

        m_CreatureSlotItem = m_CreateFrame.transform.Find("Scroll View/CreatureSlot").gameObject;
        // Hiding the template means each Instantiate clone also starts inactive, and only rows
        // that finish setup in UpdateCreatureList are switched on.
        m_CreatureSlotItem.SetActive(false);

        m_CreateScrollView = m_CreateFrame.transform.Find("Scroll View").GetComponent<UIScrollView>();

        m_SelectFrame = m_ScreenArea.transform.Find("SelectFrame").gameObject;
        m_SelectCreatureSlot = m_SelectFrame.transform.Find("CreatureSlot").gameObject;
        m_SelectCreatureIcon = m_SelectCreatureSlot.transform.Find("Icon").GetComponent<UISprite>();
        m_SelectCreatureCount = m_SelectCreatureSlot.transform.Find("CountText").GetComponent<UILabel>();

        m_EmptyFrame = m_SelectFrame.transform.Find("EmptyFrame").gameObject;
        m_EmptyGoldIcon = m_EmptyFrame.transform.Find("GoldIcon").GetComponent<UISprite>();
        m_EmptyGoldLabel = m_EmptyFrame.transform.Find("GoldText").GetComponent<UILabel>();
        m_EmptyTimeIcon = m_EmptyFrame.transform.Find("TimeIcon").GetComponent<UISprite>();
        m_EmptyTimeLabel = m_EmptyFrame.transform.Find("TimeText").GetComponent<UILabel>();
        m_EmptyCreatureSlot = m_EmptyFrame.transform.Find("CreatureSlot").gameObject;
        m_EmptyCreatureIcon = m_EmptyCreatureSlot.transform.Find("Icon").GetComponent<UISprite>();
        m_EmptyCreatureCount = m_EmptyCreatureSlot.transform.Find("CountText").GetComponent<UILabel>();

        // The select frame starts hidden; once Open runs, SetCreatureUIState decides which frame
        // is visible.
        m_SelectFrame.SetActive(false);

        m_InfoFrameRear = m_ScreenArea.transform.Find("InfoFrame").gameObject;
        m_InfoStatGrid = m_InfoFrameRear.transform.Find("Stat/Grid").GetComponent<UIGrid>();
        m_BuffTextObject = m_InfoFrameRear.transform.Find("BuffText").gameObject;
        // Buff text starts hidden; UpdateInfoFrame shows it only when an attack buff applies.
        m_BuffTextObject.SetActive(false);
        m_ToolTipText = m_InfoFrameRear.transform.Find("Tooltip/Text").GetComponent<UILabel>();
        m_InfoFrameRear.SetActive(false);

        m_TitleText = m_ScreenArea.transform.Find("Title/Text").GetComponent<UILabel>();
        m_BackButton = m_ScreenArea.transform.Find("Title/BackButton").gameObject;

        m_StatSlot = m_ScreenArea.transform.Find("StatFrame").gameObject;
        // Template stat row passed to UIMgr.AddStatSlot when the info frame is filled; the
        // template itself stays hidden.
        m_StatSlot.SetActive(false);

        m_ViewTransfrom     = m_ScreenArea.transform.Find("ViewTransform");
        m_ViewBGSprite      = m_ScreenArea.transform.Find("CreatureBG").GetComponent<UISprite>();
    }

    /// <summary>
    /// Collects the trainable unit rows from the object table: a row is kept only when CompleteData
    /// is non-zero, Type is Creature, Kind is Unit and Property is 0. Rows are appended to
    /// m_CreatureTableList, which this method does not clear.
    /// </summary>
    public override void InitData()
    {
        base.InitData();

        // 테이블에서 Creature 가져오기
        Dictionary<uint, TableObjectData> dicTable = GameMgr.TableObject._dicData;
        // The enumerator is advanced by hand exactly Count times, which visits each entry once,
        // the same as a foreach over the dictionary.
        Dictionary<uint, TableObjectData>.Enumerator iter = dicTable.GetEnumerator();
        for (int i = 0; i < dicTable.Count; ++i)
        {
            iter.MoveNext();
            if( iter.Current.Value.CompleteData == 0)       continue;

            if (iter.Current.Value.Type == (byte)ObjectType.Creature)
            {
                if (iter.Current.Value.Kind == (byte)CreatureKind.Unit)
                {
                    if (iter.Current.Value.Property == 0)
                    {
                        m_CreatureTableList.Add(iter.Current.Value);
                    }
                }
            }
        }

        // 가져온 데이터를 OpenLv순으로 정렬
        m_CreatureTableList.Sort(
            delegate(TableObjectData o1, TableObjectData o2)
            {
                // Ascending OpenLv, so units that unlock earlier are listed first; List.Sort is
                // not stable, so rows with equal OpenLv keep no fixed relative order.
                return o1.OpenLv.CompareTo(o2.OpenLv);
            }
        );
    }

    /// <summary>
    /// Expects exactly one argument, the building ID. It returns false without opening when the
    /// count is wrong or the player owns no building with that ID; after base.Open it can still
    /// return false, as when the stored unit has no level row.
    /// </summary>
    public override bool Open(params object[] param)
    {
        if (param.Length != 1)  return false;
        
        // Unboxing requires the argument to be a boxed ushort; a boxed int here throws
        // InvalidCastException.
        ushort iStructureID = (ushort)param[0];

        // 건설물이 없으면 리턴
        GameMgr.PcOwn.GetStructure(iStructureID, out m_SelectStructure);
        if (m_SelectStructure == null)
        {
            return false;
        }        

        // Checked only after the structure lookup, so a bad ID leaves the window unopened.
        if (!base.Open(param))  return false;

        m_BackButton.SetActive(false);
        // 선택된 창고 정보
        m_SelectStorage = GameMgr.PcOwn.GetStructureStorage(iStructureID);
        // The cost array is reset on every open, before the state below draws the create list, so
        // a previous structure's stored value never carries over. It stays all zero when the
        // storage is empty.
        m_CurStorageCost = new ulong[(byte)MoneyType.Max];
        // When _Tid is 0, this returns false after the create list has already been drawn, and
        // the window has already passed base.Open.
        SetCreatureUIState(m_SelectStorage.m_Storage._Tid == 0 ? CreatureUIState.CreatureCreate_First : CreatureUIState.CreatureSelect);

        if (m_SelectStorage.m_Storage._Tid == 0)
        {
            return false;
        }
        else
        {
            // Level rows are keyed by unit TID plus upgrade level. Each money cost is the per-unit
            // price times the stored count: 8 units at a gold price of 25 make
            // m_CurStorageCost[Gold] 200. These costs are filled after the state is set, which
            // here is CreatureSelect, so they are ready when the create list is drawn later from
            // Callback_ChageCreatureClick.
            byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, m_SelectStorage.m_Storage._Tid);
            TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_SelectStorage.m_Storage._Tid + iLv);
            if (tblObjectLv == null)
            {
                return false;
            }

            for (byte eMoney = 0; eMoney < (byte)MoneyType.Max; ++eMoney)
            {
                m_CurStorageCost[eMoney] = tblObjectLv.ReqMoney[eMoney] * m_SelectStorage.m_Storage._Cnt;
            }
        }

        return true;
    }

    /// <summary>
    /// Runs its steps only once base.Close succeeds. It restores the last map selection, releases
    /// the 3D model, re-enables the create scroll view that GetCreatureUIObject turns off, and
    /// hides the 3D UI camera.
    /// </summary>
    public override bool Close()
    {
        if (!base.Close()) return false;

        GameMgr.ObjectSelector.LastSelect();
        
        if ( m_ViewUnit != null )
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }

        if (m_CreateScrollView) m_CreateScrollView.enabled = true;

        GameMgr.ProcGame.Set3DUICameraShow(false, true);

        return true;
    }

    /// <summary>
    /// Records the new state and shows exactly one of the three frames. The create states rebuild
    /// the list and the select state reloads the stored-unit frame here, but the info state only
    /// swaps frames, so its caller fills it with UpdateInfoFrame afterwards.
    /// </summary>
    public void SetCreatureUIState(CreatureUIState eState)
    {
        m_eState = eState;

        switch (m_eState)
        {
        case CreatureUIState.CreatureCreate_First:
        case CreatureUIState.CreatureCreate:
            {
                m_CreateFrame.SetActive(true);
                m_SelectFrame.SetActive(false);
                m_InfoFrameRear.SetActive(false);
                // The back button shows only for CreatureCreate, which is entered from another
                // frame.
                m_BackButton.SetActive(m_eState == CreatureUIState.CreatureCreate);
                // The model background is hidden because UpdateCreatureList releases the model;
                // LoadViewUnit turns the background back on.
                m_ViewBGSprite.gameObject.SetActive(false);
                UpdateCreatureList();
            }
            break;

        case CreatureUIState.CreatureSelect:
            {
                m_SelectFrame.SetActive(true);
                m_CreateFrame.SetActive(false);
                m_InfoFrameRear.SetActive(false);
                m_BackButton.SetActive(false);
                UpdateSelectFrame();
            }
            break;

        case CreatureUIState.CreatureInfo:
            {
                m_InfoFrameRear.SetActive(true);
                m_SelectFrame.SetActive(false);
                m_CreateFrame.SetActive(false);
                m_BackButton.SetActive(true);
            }
            break;
        }
    }

    // Show 3D Model
    public IEnumerator LoadViewUnit(uint uTID, ushort uLv = 1)
    {
        // Coroutine that loads the unit's model for level uLv and places it in the view. The old
        // model is released first; a missing level or shape row then ends the coroutine with no
        // model. It waits one frame at a time until the loader sets m_bLoad, and stops if
        // m_ViewUnit is cleared meanwhile, for example by Close.
        GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);

        if( m_ViewUnit != null )
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }

        // A temporary CreatureInfo carries the TID and the player as owner into the loader; _ID is
        // set to a fixed value.
        CreatureInfo creature = new CreatureInfo();
        creature._ID = 55000;
        creature._TID = uTID;
        creature._MasterID = GameMgr.PcOwn.PcNo;

        // Same key rule as elsewhere: TID plus level, so uLv 1 selects the unit's first level row.
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + uLv);
        if (tblObjectLv == null) yield break;
        TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
        if (tblShape == null) yield break;
       
        m_ViewUnit = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, creature) as ResourceMgr.LoadedObjectCreature;
        while (m_ViewUnit != null && !m_ViewUnit.m_bLoad) yield return null;

        // 재료가 로드 되지 않았으므로 리턴
        if (m_ViewUnit == null) yield break;

        UtilGameObject.SetLayer(m_ViewUnit.m_GameObject, "3D_UI");

        Texture kMatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
        UtilGameObject.SetMatCapCharacterShader(m_ViewUnit.m_GameObject, kMatCap);

        m_ViewBGSprite.gameObject.SetActive(true);

        // The race byte indexes GlobalValue.s_Prefix_Race to build the background sprite name,
        // Creature_BG_ followed by that prefix.
        byte iRace = m_ViewUnit.m_ObjectBase.m_Table.Race;
        string iconName = string.Format("Creature_BG_{0}", GlobalValue.s_Prefix_Race[iRace]);
        GameMgr.Icon.SetIcon(m_ViewBGSprite, IconMgr.Type.Creature, iconName);

        CompNavMesh compNavMesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();
        if (compNavMesh != null)
        {
            compNavMesh.NavMeshStart(false);
        }

        // The model is parented to the view transform, lifted by the shape's UIHeight and turned
        // to the fixed UI rotation; with a base y of 10 and UIHeight 5 it sits at local y 15.
        UtilGameUI.GetViewTransfromPosition(m_ViewTransfrom, UtilGameUI.PosType.XY);
        m_ViewUnit.m_GameObject.transform.parent = m_ViewTransfrom;
        Vector3 pos = GlobalValue.s_UI_Creature_Pos;
        pos.y = pos.y + tblShape.UIHeight;
        m_ViewUnit.m_GameObject.transform.localPosition = pos;
        m_ViewUnit.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);

        // The shape's UIScale is applied on all three axes, then adjusted for the screen ratio by
        // the performance manager.
        float fUIScale = m_ViewUnit.m_ObjectBase.m_TableShapeData.UIScale;
        Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);        
        m_ViewUnit.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);
    }

    /// <summary>
    /// Fills the stored-unit frame from m_SelectStorage: model, icon and count of the stored unit,
    /// plus an empty-slot panel priced for filling the building up. It returns at once when the
    /// stored TID has no object row.
    /// </summary>
    public void UpdateSelectFrame()
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(m_SelectStorage.m_Storage._Tid);
        if (tblObject == null) return;

        // The coroutine only starts here; the model appears in later frames, while the labels
        // below are set now.
        StartCoroutine(LoadViewUnit(m_SelectStorage.m_Storage._Tid, 1));

        m_SelectCreatureTID = m_SelectStorage.m_Storage._Tid;

        GameMgr.Icon.SetIcon(m_SelectCreatureIcon, IconMgr.Type.Creature, tblObject.Icon);
        m_SelectCreatureCount.text = m_SelectStorage.m_Storage._Cnt.ToString();

        // Integer division gives how many units fit: capacity 40 and a unit cost of 4 give 10.
        // With 7 stored, 3 slots are empty; with 10 or more stored the result is floored at 0 and
        // the empty panel hides.
        uint uCreateCount = m_SelectStructure.m_TableLvStat.Capacity / m_SelectStorage.m_CreatureCost;
        uint uEmptyCount = uCreateCount > m_SelectStorage.m_Storage._Cnt ? uCreateCount - m_SelectStorage.m_Storage._Cnt : 0;
        if (uEmptyCount == 0) 
        {
            m_EmptyFrame.SetActive(false);
        }
        else
        {
            m_EmptyFrame.SetActive(true);

            byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, m_SelectStorage.m_Storage._Tid);
            TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_SelectStorage.m_Storage._Tid + iLv);
            // A missing level row returns before the title and tooltip below are set.
            if (tblObjectLv == null) return;
            GameMgr.Icon.SetIcon(m_EmptyCreatureIcon, IconMgr.Type.Creature, tblObject.Icon);
            m_EmptyCreatureCount.text = uEmptyCount.ToString();

            // Time is per-unit build time times empty slots: 30 seconds and 3 slots give 90.
            m_EmptyTimeLabel.text = UIMgr.SecToTimeText(tblObjectLv.BuildTime * uEmptyCount);            

            // The ArmyCost buff adjusts the single-unit gold price before it is multiplied, so a
            // price of 20 lowered to 18 with 3 empty slots shows 54. bBuff tells
            // SetLabelColorByMoney whether a buff applied.
            ulong iTotalGold = tblObjectLv.ReqMoney[(byte)MoneyType.Gold];
            bool bBuff = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.ArmyCost, (byte)1, (byte)CalcType.Minus, ref iTotalGold);

            ulong iTotalPureGold = iTotalGold * uEmptyCount;

            m_EmptyGoldLabel.text = UIMgr.MakeCommaNum(iTotalPureGold);
            PcBuffMgr.SetLabelColorByMoney(ref m_EmptyGoldLabel, bBuff, iTotalPureGold, MoneyType.Gold);
            GameMgr.Icon.SetIcon(m_EmptyGoldIcon, IconResourceKind.Gold);
            GameMgr.Icon.SetIcon(m_EmptyTimeIcon, IconResourceKind.AffectTime);
        }

        m_TitleText.text = UIMgr.GetString("&(UI_CREATURELISTUI_TITLE)");
        m_ToolTipText.text = UIMgr.GetString(tblObject.Tooltip);
    }

    /// <summary>
    /// Rebuilds the create list. The model is released and old rows destroyed, then each row of
    /// m_CreatureTableList for the player's race that has a level row gets a cloned slot. A slot is
    /// shown locked by town hall level, shown as already full, or enabled with count, time and
    /// gold; only enabled slots accept clicks.
    /// </summary>
    public void UpdateCreatureList()
    {
        if (m_ViewUnit != null)
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }

        // 그리드에 추가된 정보가 존재하면 삭제 한다.
        if (m_Grid.transform.childCount != 0)
        {
            // DestroyImmediate removes the old rows at once rather than at the end of the frame,
            // so Reposition below sees only the new ones.
            List<Transform> childList = m_Grid.GetChildList();

            for (int i = 0; i < childList.Count; ++i)
            {
                GameObject.DestroyImmediate(childList[i].gameObject);
            }
            childList.Clear();
        }

        // 생산할 수 있는 병력 정보만 등록 한다.
        for (int i = 0; i < m_CreatureTableList.Count; ++i)
        {
            TableObjectData tblObject = m_CreatureTableList[i];
            if (tblObject == null)             continue;
            // Only units of the player's own race are listed.
            if (tblObject.Race != (byte)GameMgr.PcOwn.Race) continue;

            byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, tblObject.TID);
            TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(tblObject.TID + iLv);
            if (tblObjectLv == null) continue;

            GameObject kAddSlot = GameObject.Instantiate(m_CreatureSlotItem) as GameObject;
            kAddSlot.name       = "Scroll Item " + i;
            // Setting transform.parent keeps world values, so local position and scale are reset
            // to seat the clone in the grid.
            kAddSlot.transform.parent        = m_Grid.transform;
            kAddSlot.transform.localPosition = Vector3.zero;
            kAddSlot.transform.localScale    = Vector3.one;

            UISprite icon = kAddSlot.transform.Find("Icon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(icon, IconMgr.Type.Creature, tblObject.Icon);
            // The TID is stored on both the info button and the slot root, so a handler on either
            // object can read the unit; GetCreatureUIObject reads the root.
            kAddSlot.transform.Find("InfoButton").GetComponent<UI_Data>().m_UInt32 = tblObject.TID;

            UI_Data ui_data = kAddSlot.GetComponent<UI_Data>();
            ui_data.m_UInt32 = tblObject.TID;
            // m_Bool marks the slot clickable; it stays false unless the enabled branch below sets
            // it, and Callback_CreatureListClick ignores slots where it is false.
            ui_data.m_Bool = false;

            // A cost of 0 would divide by zero below; the row is reported and skipped, and its
            // clone stays inactive in the grid because SetActive(true) at the end is not reached.
            if (tblObject.Cost == 0)
            {
                GameMgr.Message.SimpleMsgBox("오류", "Object TID " + tblObject.TID + "의 Cost를 설정하세요");
                continue;
            }

            // Capacity / Cost drops the remainder: capacity 30 and cost 4 give 7 units.
            uint uCreateCount = m_SelectStructure.m_TableLvStat.Capacity / tblObject.Cost;
            // Locked while the town hall level is below the unit's OpenLv; the text names the
            // required level and the race's town hall, whose string key is built from the race
            // name in upper case.
            if (GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) < tblObject.OpenLv)
            {
                RaceType raceType = (RaceType)tblObject.Race;
                string tagName = string.Format("&(OBJTBL_NAME_STRUCTURE_{0}TOWNHALL)", raceType.ToString().ToUpper());
                string szTownHallName = UIMgr.GetString(tagName);

                icon.GrayScale();
                kAddSlot.transform.Find("Enable").gameObject.SetActive(false);
                kAddSlot.transform.Find("Disable").gameObject.SetActive(true);
                kAddSlot.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", tblObject.OpenLv, szTownHallName);
            }
            else if (m_SelectStorage != null && m_SelectStorage.m_Storage._Tid == tblObject.TID && uCreateCount == m_SelectStorage.m_Storage._Cnt)
            {
                // Disabled when this unit is already stored and the stored count equals what fits,
                // so there is nothing to refill.
                icon.GrayScale();
                kAddSlot.transform.Find("Enable").gameObject.SetActive(false);
                kAddSlot.transform.Find("Disable").gameObject.SetActive(true);
                kAddSlot.transform.Find("Disable/DescText").GetComponent<UILabel>().text = UIMgr.GetString("MSG_CREATURE_SAME");
            }
            else
            {
                kAddSlot.transform.Find("Enable").gameObject.SetActive(true);
                kAddSlot.transform.Find("Disable").gameObject.SetActive(false);
                icon.GrayScale(false);

                kAddSlot.transform.Find("Enable/CountText").GetComponent<UILabel>().text = uCreateCount.ToString();

                UILabel count = kAddSlot.transform.Find("Enable/TimeText").GetComponent<UILabel>();
                // Time for a full fill: build time times the units that fit, cast to int for the
                // time text.
                int iTotalTime = (int)(tblObjectLv.BuildTime * uCreateCount);                

                Color colorCost = GlobalValue.LABEL_WHITE;

                count.text = UIMgr.SecToTimeText(iTotalTime);
                count.color = colorCost;
                // Gold for a full fill, adjusted by the ArmyCost buff, then reduced by the stored
                // troops' gold and floored at 0: a 400 total with 150 stored shows 250, a 140
                // total shows 0. The credit is taken whatever unit is stored.
                ulong iTotalGold = tblObjectLv.ReqMoney[(byte)MoneyType.Gold] * uCreateCount;
                bool bBuff = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.ArmyCost, (byte)1, (byte)CalcType.Minus, ref iTotalGold);

                iTotalGold = iTotalGold > m_CurStorageCost[(byte)MoneyType.Gold] ? iTotalGold - m_CurStorageCost[(byte)MoneyType.Gold] : 0;

                UILabel kGoldCount = kAddSlot.transform.Find("Enable/GoldText").GetComponent<UILabel>();
                kGoldCount.text = UIMgr.MakeCommaNum(iTotalGold);
                PcBuffMgr.SetLabelColorByMoney(ref kGoldCount, bBuff, iTotalGold, MoneyType.Gold);

                UISprite kGoldIcon = kAddSlot.transform.Find("Enable/GoldIcon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(kGoldIcon, IconResourceKind.Gold);


                UISprite kTimeIcon = kAddSlot.transform.Find("Enable/TimeIcon").GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(kTimeIcon, IconResourceKind.AffectTime);

                kAddSlot.GetComponent<UI_Data>().m_Bool = true;
            }
            kAddSlot.transform.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(tblObject.Name);
            kAddSlot.SetActive(true);
        }

        // Reposition, panel refresh and scroll reset run after all rows exist, so the list starts
        // at its top with the new layout.
        m_Grid.Reposition();

        m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
        m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        m_TitleText.text = UIMgr.GetString("&(UI_CREATURELISTUI_TITLE)");
    }


    /// <summary>
    /// Fills the info frame for one unit at the player's upgrade level. The model load starts and
    /// the buff text hides first; a missing object or level row returns with the old stat rows left
    /// in place. Otherwise the stat rows are rebuilt, attack rows are chosen by TID, and the buff
    /// text is shown and moved below the grid only when an attack buff applied.
    /// </summary>
    public void UpdateInfoFrame(uint uTID)
    {
        StartCoroutine(LoadViewUnit(uTID, 1));

        m_BuffTextObject.SetActive(false);

        TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
        if (tblObject == null) return;

        byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, uTID);
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + iLv);
        if (tblObjectLv == null) return;

        if (m_InfoStatGrid.transform.childCount != 0)
        {
            List<Transform> childList = m_InfoStatGrid.GetChildList();

            for (int i = 0; i < childList.Count; ++i)
            {
                GameObject.DestroyImmediate(childList[i].gameObject);
            }
            childList.Clear();
        }

        // fValue is passed by ref through the three HP buff sources; bBuff is set if any of them
        // applies, and fValue is then shown beside the base HP.
        float fValue = 0;
        bool bBuff = false;
        string szBuffValue = string.Empty;

        if (tblObject.Type == (byte)ObjectType.Creature)
        {
            bBuff |= UIMgr.GetGlobalBuffValue(GlobalBuffType.AttackPower, GlobalBuffOffenceKind.Offence, tblObjectLv.HP, ref fValue);
            bBuff |= UIMgr.GetGuildBuffValue(GuildbuffType.PCHpAddPercent, tblObjectLv.HP, ref fValue);
            bBuff |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.PcAddHP, (byte)1, (byte)BuildingType.Basic, (decimal)tblObjectLv.HP, ref fValue);
            szBuffValue = bBuff ? UIMgr.MakeCommaNum(fValue) : string.Empty;

            // The IconStatKind.Empty row adds a blank line between the training stats and the
            // speed and range rows.
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.HP, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tblObjectLv.HP), szBuffValue);
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.Capacity, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tblObject.Cost));
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.TrainingGold, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tblObjectLv.ReqMoney[(int)MoneyType.Gold]));
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.TrainingTime, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(tblObjectLv.BuildTime));
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.Empty, m_InfoStatGrid.transform, string.Empty);
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.Speed, m_InfoStatGrid.transform, UIMgr.GetMoveSpeedString(tblObjectLv.Speed));
            UIMgr.AddStatSlot(m_StatSlot, IconStatKind.Range, m_InfoStatGrid.transform, UIMgr.GetRangeString(tblObjectLv.MaxRange));
        }

        // Reset before the attack buffs, so bBuff from here on reflects only them. DPS is Atk
        // times AS over 120: Atk 30 with AS 60 gives 15.
        fValue = 0;
        bBuff = false;
        float fDPS = tblObjectLv.Atk * (tblObjectLv.AS / 120f);

        bBuff |= UIMgr.GetGlobalBuffValue(GlobalBuffType.AttackPower, GlobalBuffOffenceKind.Defence, fDPS, ref fValue);
        bBuff |= UIMgr.GetGuildBuffValue(GuildbuffType.PCHpAddPercent, fDPS, ref fValue, true);
        bBuff |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.PcAddHP, (byte)CalcType.Plus, (byte)BasicKind.Attack, (decimal)fDPS, ref fValue);
        string szDPS = UIMgr.GetDPSString(fDPS);
        szBuffValue = bBuff ? UIMgr.MakeCommaNum(fValue) : string.Empty;

        // Every branch adds an attack row and an attack-speed row of 120 / AS (AS 60 shows 2.00,
        // with two decimals); the listed TIDs change the attack label or add a skill-based row.
        switch (uTID)
        {
            case 20200:           //  힐러일 경우, DPS대신, HealDPS로 노출
            case 120200:
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.HealDPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));
                }
                break;

            case 120400:            // 전차
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));

                    // Skill value rows are keyed by skill TID plus upgrade level, like level rows.
                    TableSkillValueData skillValue = GameMgr.TableSkillValue.Get(tblObject.SkillTID[1] + iLv);
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.ProtectionHP, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue.Value), string.Empty, true);
                }
                break;

            case 220200:        // 골렘
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);

                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));

                    TableSkillValueData skillValue_Count = GameMgr.TableSkillValue.Get(tblObject.SkillTID[0] + iLv);                    
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.SummonCount, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue_Count.MaxCount));

                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.SummonLevel, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue_Count.Value));
                }
                break;

            case 220300:        // 성기사
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));

                    TableSkillValueData skillValue = GameMgr.TableSkillValue.Get(tblObject.SkillTID[1] + iLv);
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.BloodSucking, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue.Value), string.Empty, true);
                }
                break;

            case 220400:        // 정기사
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));

                    TableSkillValueData skillValue = GameMgr.TableSkillValue.Get(tblObject.SkillTID[0] + iLv);
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.SoulAddDamage, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue.Value));
                }
                break;

            case 220500:        // 벌마스터
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));

                    // The shown count comes two steps away: the unit's attack skill, that skill's
                    // first added skill, then the added skill's value row at the upgrade level.
                    TableSkillData skillData            = GameMgr.TableSkill.Get(tblObject.AttackSkillTID);
                    TableSkillData skillData_extra      = GameMgr.TableSkill.Get(skillData.AddSkillTID[0]);
                    TableSkillValueData skillValue      = GameMgr.TableSkillValue.Get(skillData_extra.TID + iLv);
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.BugSummonCount, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(skillValue.Value));
                }
                break;

            default:
                {
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.DPS, m_InfoStatGrid.transform, UIMgr.GetDPSString(fDPS), szBuffValue);
                    float fAS = 120f / tblObjectLv.AS;
                    UIMgr.AddStatSlot(m_StatSlot, IconStatKind.AS, m_InfoStatGrid.transform, UIMgr.MakeCommaNum(fAS, 2));
                }
                break;
        }
        // The buff text follows only the attack buffs, since bBuff was reset before them; an HP
        // buff shows only in the HP row.
        m_BuffTextObject.SetActive(bBuff);

        m_InfoStatGrid.Reposition();

        m_TitleText.text = UIMgr.MakeLvName(iLv, tblObject.Name);
        m_ToolTipText.text = UIMgr.GetString(tblObject.Tooltip);

        // Places the buff text under the stat grid: its y is the grid's local y plus the last
        // row's local y plus 20. With the grid at -100 and the last row at -180, it lands at -260.
        if (m_BuffTextObject.activeSelf)
        {
            float fParentY = m_InfoStatGrid.transform.localPosition.y;
            List<Transform> childList = m_InfoStatGrid.GetChildList();

            int iCount = childList.Count - 1;
            float fLastY       = childList[iCount].localPosition.y;
            Vector3 vOffset    = m_BuffTextObject.transform.localPosition;
            vOffset.y          = fParentY + (fLastY + 20);
            m_BuffTextObject.transform.localPosition = vOffset;
        }
    }

    /// <summary>
    /// Returns the list slot whose root UI_Data holds uTID, or null if none matches. Scrolling is
    /// turned off first and stays off; Close turns it back on.
    /// </summary>
    public GameObject GetCreatureUIObject(uint uTID)
    {
        m_CreateScrollView.enabled = false;

        for (int i = 0; i < m_Grid.GetChildList().Count; ++i)
        {
            Transform wrapTransform = m_Grid.GetChild(i);
            UI_Data ui_data = wrapTransform.GetComponent<UI_Data>();
            if ((null == ui_data)) continue;
            if (uTID == ui_data.m_UInt32) return wrapTransform.gameObject;
        }
        return null;
    }

    public void Callback_Close()
    {
        Close();
    }

    /// <summary>
    /// From the select frame or the first-time list, back goes to the base class; from the info
    /// frame or a CreatureCreate list it steps back inside the window.
    /// </summary>
    public override void Callback_Back()
    {
        if (m_eState != CreatureUIState.CreatureSelect && m_eState != CreatureUIState.CreatureCreate_First)
        {
            Callback_BackButtonClik();
            return;
        }
        base.Callback_Back();
    }

    /// <summary>
    /// Returns to the frame in m_ePreveState. Going back to CreatureCreate also sets m_ePreveState
    /// to CreatureSelect, so from the info frame one back gives the list and a second gives the
    /// stored-unit frame. Any other saved value leaves the state unchanged.
    /// </summary>
    public void Callback_BackButtonClik()
    {
        if (m_ePreveState == CreatureUIState.CreatureSelect)
        {
            if (m_SelectStorage != null)
            {
                SetCreatureUIState(CreatureUIState.CreatureSelect);
            }
        }
        else if (m_ePreveState == CreatureUIState.CreatureCreate)
        {
            m_ePreveState = CreatureUIState.CreatureSelect;
            SetCreatureUIState(CreatureUIState.CreatureCreate);            
        }
    }

    /// <summary>
    /// Orders a full load of the clicked unit. After the click, level and space checks, the cost is
    /// computed with the stored troops credited when switching units; with enough money the stored
    /// units are cleared, the order is sent and the window closes. A money limit shows a notice and
    /// stays open; other shortfalls open a cash-purchase prompt.
    /// </summary>
    public void Callback_CreatureListClick(GameObject kGameObject)
    {
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null || !kData.m_Bool)  return;

        TableObjectData tblObject = GameMgr.TableObject.Get(kData.m_UInt32);
        if (tblObject == null) return;

        // Saved before the checks below so the cash-purchase callback knows which unit was
        // clicked.
        m_SelectCreatureTID = kData.m_UInt32;
        byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, tblObject.TID);

        // 해당 유닛을 생성하기 위해서 필요한 본진 높이를 체크
        TableObjectLvStatData tblObjectLv_New = GameMgr.TableObjectLvStat.Get(tblObject.TID + 1);
        // The town hall requirement is read from the unit's first level row, TID + 1, whatever the
        // player's upgrade level.
        if (tblObjectLv_New == null) return;
        if (GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall) < tblObjectLv_New.LimitLevel) return;

        // When the clicked unit is already stored only the missing units are ordered: 10 fit and 7
        // stored give 3, and a result of 0 gives the no-space notice. A different unit orders the
        // full 10.
        uint uCreateCount = m_SelectStructure.m_TableLvStat.Capacity / tblObject.Cost;
        if (m_SelectStorage != null && m_SelectStorage.m_Storage._Tid == kData.m_UInt32)
        {
            uCreateCount = uCreateCount > m_SelectStorage.m_Storage._Cnt ? uCreateCount - m_SelectStorage.m_Storage._Cnt : 0;
        }
        if (uCreateCount <= 0)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_ASSEMBLETROOPS_NEEDSIZE") );
            return;
        }

        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(tblObject.TID + iLv);
        if (tblObjectLv == null) return;

        // 현재 저장된 유닛 비용만큼 제외
        ulong[] iTotalCost          = new ulong[(byte)MoneyType.Max];
        ulong[] iMoneys             = new ulong[(byte)MoneyType.Max];

        for (int i = 0; i < (byte)MoneyType.Max; ++i)
        {
            iMoneys[i] = tblObjectLv.ReqMoney[i] * uCreateCount;
            iTotalCost[i] = m_SelectStorage.m_Storage._Tid != kData.m_UInt32 && m_CurStorageCost[i] > iMoneys[i] ? m_CurStorageCost[i] - iMoneys[i] : 0;
            // The value of the troops already stored is credited against the new order, and the
            // result is floored at zero so it can never wrap. For example, new cost 300 and stored
            // 500 give 0 to pay, while new cost 800 and stored 500 give 300. Only a switch to another
            // unit is credited: a refill of the same unit already orders only the missing units.
            if (m_SelectStorage.m_Storage._Tid != kData.m_UInt32)
                iMoneys[i] = iMoneys[i] > m_CurStorageCost[i] ? iMoneys[i] - m_CurStorageCost[i] : 0;
        }

        // iTotalCost holds, per money type, how much the stored troops are worth beyond the new
        // order, and goes to the building's money icon effect before funds are checked; it is 0
        // for a refill of the same unit.
        m_SelectStructure.ShowMoneyIconEffect(iTotalCost, 1);

        // The check uses iMoneys, the amount left to pay after the credit.
        MoneyMgr.FailedReasonFlag flag = GameMgr.Money.IsHavingEnoughMoney(iMoneys);

        if (flag == MoneyMgr.FailedReasonFlag.NoFlag)
        {
            // 현재 보유중인 병력 정보 제거
            if (m_SelectStorage != null && m_SelectStorage.m_Storage._Tid != kData.m_UInt32)
            {
                // The camp is found by the storage's building ID; its units and the storage record
                // are emptied so the new order replaces them.
                StructureCamp kCamp = GameMgr.PcOwn.GetStructure<StructureCamp>(m_SelectStorage.m_StructureID);
                if (kCamp != null)
                {
                    kCamp.ClearStorageUnits();
                    m_SelectStorage.Clear();
                }
            }

            // m_NeedCreatures is set to the ordered count and the sent build count reset to 0
            // before the job update goes out.
            m_SelectStructure.m_NeedCreatures = uCreateCount;
            m_SelectStructure.m_uSendCreatureBuildCount = 0;
            GameMgr.Network.SendStructureJobUpdate((byte)2, m_SelectStructure.m_StructureInfo._ID, (byte)1, (byte)1, kData.m_UInt32, uCreateCount, 0, 0);
            GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)BaseManagerEvent.UnitTraining, GlobalValue.s_RaceName[(int)tblObject.Race] + "_" + tblObject.Desc, IndicatorMgr.s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv.ToString());

            // One spend indicator per money type with a non-zero cost. The kind is Gold plus the
            // index, so MoneyType order has to match IMoneyGetUseKind from Gold on, and the amount
            // is sent negative.
            for (int i = 0; i < (byte)MoneyType.Max; ++i)
            {
                if (iMoneys[i] == 0ul) continue;
                long iValue                 = (long)iMoneys[i];
                GameMgr.Indicator.SendMoneyIndicator((IMoneyGetUseKind)((byte)IMoneyGetUseKind.Gold + i), -iValue, IMoneyGetUseReasonString.UnitTrain);
            }

            // During the troop tutorial the step advances according to m_bUseCashTrain.
            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.Troop))
            {
                if(GameMgr.Tutorial.m_bUseCashTrain)
                    GameMgr.Tutorial.SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.EventTraining);
                else
                    GameMgr.Tutorial.SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.TrainingEnd);
            }

            Close();
        }
        else if (BitMask.IsSet(flag, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {
            // A money limit leaves the window open with a notice and places no order.
            MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK");
            GameMgr.Message.MessageBoxUI(param);
            return;
        }
        else
        {
            // Any other shortfall offers to buy gold; the window stays open and
            // MsgCB_CreatureListClickBuyResource finishes the order.
            MessageBox.Param param = new MessageBox.CashParam("MSG_MSGBOX_BUY_RESOURCE", "MSG_BOX_CONTENTS_BUY_RESOURCE", IconResourceKind.Gold,
                MsgCB_CreatureListClickBuyResource);
            GameMgr.Message.MessageBoxUI(param);
        }
    }

    /// <summary>
    /// Places the order paid with cash after the purchase prompt. Btn parameters give the amount at
    /// index 0 and the price at index 1; when absent, the price stays 0. With enough cash it
    /// recomputes the count for m_SelectCreatureTID, clears the storage if the unit differs, and
    /// sends the job with the SUCCESS and RAPID codes added into one byte; otherwise it opens the
    /// cash shop. The window closes either way.
    /// </summary>
    public void MsgCB_CreatureListClickBuyResource(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint uMoney = 0;
        uint uPrice = 0;

        object[] objParam = null;
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out objParam))
        {
            if (objParam[0] != null)
            {
                uMoney = Convert.ToUInt32(objParam[0]);
            }

            if (objParam[1] != null)
            {
                uPrice = Convert.ToUInt32(objParam[1]);
            }
        }

        if (GameMgr.Money.IsHavingEnoughCash(uPrice))
        {
            TableObjectData tblObject = GameMgr.TableObject.Get(m_SelectCreatureTID);
            if (tblObject == null) return;

            // Same count rule as the click handler: a refill of the stored unit orders only the
            // missing units.
            uint uCreateCount = m_SelectStructure.m_TableLvStat.Capacity / tblObject.Cost;
            if (m_SelectStorage != null)
            {
                if (m_SelectStorage.m_Storage._Tid == m_SelectCreatureTID)
                {
                    uCreateCount = uCreateCount > m_SelectStorage.m_Storage._Cnt ? uCreateCount - m_SelectStorage.m_Storage._Cnt : 0;
                }
                else
                {
                    // 현재 보유중인 정보 제거
                    StructureCamp kCamp = GameMgr.PcOwn.GetStructure<StructureCamp>(m_SelectStorage.m_StructureID);
                    if (kCamp != null)
                    {
                        kCamp.ClearStorageUnits();
                        m_SelectStorage.Clear();
                    }
                }
            }
            m_SelectStructure.m_NeedCreatures = uCreateCount;
            m_SelectStructure.m_uSendCreatureBuildCount = 0;
            GameMgr.Network.SendStructureJobUpdate((byte)2, m_SelectStructure.m_StructureInfo._ID, (byte)1, (byte)1, m_SelectCreatureTID, uCreateCount, (byte)((byte)ResultStatusCode.SUCCESS + (byte)IncreaseResultStatusCode.RAPID), 0);

            GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)BaseManagerEvent.UnitTraining, GlobalValue.s_RaceName[(int)tblObject.Race] + "_" + tblObject.Desc, IndicatorMgr.s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv.ToString());
        }
        else
        {
            // 보유 캐시금액 부족시 결제 화면
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
        Close();
    }

    /// <summary>
    /// Ignored while any tutorial plays. Saves CreatureCreate as the return frame, switches to the
    /// info frame, then fills it for the slot's TID.
    /// </summary>
    public void Callback_InfoClick(GameObject kGameObject)
    {
        if (GameMgr.Tutorial.IsPlayTutorial())  return;

        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null) return;
        m_ePreveState = CreatureUIState.CreatureCreate;
        SetCreatureUIState(CreatureUIState.CreatureInfo);
        UpdateInfoFrame(kData.m_UInt32);
    }

    /// <summary>
    /// Opens the create list from the stored-unit frame, with back leading to the stored-unit frame
    /// again.
    /// </summary>
    public void Callback_ChageCreatureClick()
    {
        m_ePreveState = CreatureUIState.CreatureSelect;
        SetCreatureUIState(CreatureUIState.CreatureCreate);
    }

    /// <summary>
    /// Refills the stored unit. The count is what fits by the storage's own m_CreatureCost minus
    /// what is stored, and nothing happens when that is 0. Costs are the level price times the
    /// count with no buff or credit: 3 missing at 25 gold is 75.
    /// </summary>
    public void Callback_AddCreatureClick()
    {
        uint uCreateCount = m_SelectStructure.m_TableLvStat.Capacity / m_SelectStorage.m_CreatureCost;
        uCreateCount = uCreateCount > m_SelectStorage.m_Storage._Cnt ? uCreateCount - m_SelectStorage.m_Storage._Cnt : 0;
        if (uCreateCount <= 0) return;

        byte iLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.TroopUpgrade, m_SelectCreatureTID);
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_SelectCreatureTID + iLv);
        if (tblObjectLv == null) return;

        ulong[] iTotalCost = new ulong[(byte)MoneyType.Max];

        for (int i = 0; i < (byte)MoneyType.Max; ++i)
        {
            iTotalCost[i] = tblObjectLv.ReqMoney[i] * uCreateCount;
        }

        MoneyMgr.FailedReasonFlag flag = GameMgr.Money.IsHavingEnoughMoney(iTotalCost);

        // On success the job goes to the storage's building ID with the stored TID. The window
        // closes after this branch and after the cash prompt, but the money-limit branch returns
        // and leaves it open.
        if (flag == MoneyMgr.FailedReasonFlag.NoFlag)
        {
            m_SelectStructure.m_NeedCreatures = uCreateCount;
            m_SelectStructure.m_uSendCreatureBuildCount = 0;
            GameMgr.Network.SendStructureJobUpdate((byte)2, m_SelectStorage.m_StructureID, (byte)1, (byte)1, m_SelectStorage.m_Storage._Tid, uCreateCount, (byte)ResultStatusCode.SUCCESS, 0);

            TableObjectData tblObject = GameMgr.TableObject.Get(m_SelectCreatureTID);
            if(tblObject != null)
                GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, (byte)BaseManagerEvent.UnitTraining, GlobalValue.s_RaceName[(int)tblObject.Race] + "_" + tblObject.Desc, IndicatorMgr.s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv.ToString());
        }
        else if (BitMask.IsSet(flag, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {
            MessageBox.Param param = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK");
            GameMgr.Message.MessageBoxUI(param);
            return;
        }
        else
        {
            MessageBox.Param param = new MessageBox.CashParam("MSG_MSGBOX_BUY_RESOURCE", "MSG_BOX_CONTENTS_BUY_RESOURCE", IconResourceKind.Gold,
                MsgCB_CreatureListClickBuyResource);
            GameMgr.Message.MessageBoxUI(param);
        }

        Close();
    }
}
