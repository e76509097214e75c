/*
 * Drives a hero camp screen built on the game's UI base class, with two views that swap: a
 * scrollable grid of hero slots and a detail frame that previews the chosen hero in 3D. Open takes
 * the current attack hero as the selection, fills the grid with LoadHeroList and then shows revive
 * details with UpdateSelectHero. Clicking a slot changes the shared m_HeroInfo selection, and the
 * info and back buttons switch between the two views. Slot objects carry the hero's TID in their
 * UI_Data component, and most refresh loops match heroes through it. Select, revive and
 * cash-revive actions send network requests, some after a message-box confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroCampUI : WrapUIBase
{
    [SerializeField] private GameObject m_ScreenArea;             //화면 배경

    [SerializeField] private GameObject m_HeroSelectFrame;      //영웅 리스트
    [SerializeField] private UIScrollView m_HeroSelectScrollView;//스크롤 창
    [SerializeField] private UIGrid m_Grid;     //그리드 창
    [SerializeField] private GameObject m_HeroSlotItem; //영웅 슬롯
    [SerializeField] private GameObject m_EmptyLabel;   //빈슬롯
    [SerializeField] private GameObject m_HeroEnable;   //선택됨
    public GameObject m_HeroSelectButton;//영웅선택버튼
    [SerializeField] private GameObject m_HeroDisable;  //선택불가능

    [SerializeField] private GameObject m_HeroReviveBtn;  //영웅 부활시키기 버튼
    [SerializeField] private GameObject m_HeroCashBtn;  //캐쉬 버튼
    [SerializeField] private GameObject m_CashPosition; //캐쉬 위치
    [SerializeField] private UILabel m_HeroReviveTime;  //부활시킬 때 필요한 시간
    [SerializeField] private UISprite m_HeroReviveTimeIcon;  //부활시킬 때 필요한 시간 아이콘
    [SerializeField] private UIGrid m_MoneyGrid;    //부활시 요구자원 표시를 위한 그리드
    [SerializeField] private GameObject m_MoneySlotItem;    //부활시 요구자원 표시를 위한 슬롯

    [SerializeField] private GameObject m_InfoFrameRear;  //영웅정보뒤판
    [SerializeField] private GameObject m_InfoSkillFrame;  //스킬정보 부모
    [SerializeField] private GameObject[] m_InfoSkill = new GameObject[3];  //스킬정보 자식
    [SerializeField] private UILabel[] m_InfoSkillLv = new UILabel[3];        //스킬레벨
    [SerializeField] private UIGrid m_InfoGrid; //생산시스템 그리드
    [SerializeField] private GameObject m_InfoStatFrame;  //생산시스템 최초 슬롯
    [SerializeField] private UILabel m_HeroTooltip; //영웅정보 풍선도움말

    [SerializeField] private GameObject m_Tooltip;  //툴팁
    [SerializeField] private UILabel m_TooltipName;  //이름
    [SerializeField] private UILabel m_ToolTipText; //내용
    /// <summary>
    /// Set up in Awake from the tooltip object. While a skill icon is held the tween stays
    /// disabled; on release it fades the tooltip out and then hides it.
    /// </summary>
    private TweenAlpha m_TooltipTween = null; //알파 트윈
    [SerializeField] UISprite m_TooltipBG;  //배경

    [SerializeField] private UILabel m_TitleText;  //타이틀
    [SerializeField] private GameObject m_BackButton;  //돌아가기
    [SerializeField] private GameObject m_BG_Black;  //밝기 조정용
    [SerializeField] private GameObject m_BuffTextObject;   //버프 설명이 붙는 넉넉한 텍스트
    [SerializeField] private UISprite m_ViewBGSprite;  //뷰 배경
    [SerializeField] private Transform m_ViewTransfrom;  //뷰 위치
    /// <summary>
    /// The loaded 3D preview of the selected hero. LoadViewUnit fills it and RemoveViewUnit frees
    /// it, so only one preview exists at a time.
    /// </summary>
    private ResourceMgr.LoadedObjectCreature m_ViewUnit = null;   //뷰 캐릭터
    /// <summary>
    /// The currently selected hero, shared by nearly every method. Open sets it to the attack hero,
    /// list and info clicks replace it from the hero map, and UpdateSelectHero swaps it for the
    /// map's current entry, so it can become null.
    /// </summary>
    private HeroInfo m_HeroInfo = null; //영웅 정보
    /// <summary>
    /// Filled by InitData with complete hero creature rows, keyed by table ID.
    /// </summary>
    private Dictionary<uint, TableObjectData> m_HeroTableList = new Dictionary<uint, TableObjectData>();
    /// <summary>
    /// Set by InitData and cleared by the first Update after it, so the grid re-layout there runs
    /// once per InitData.
    /// </summary>
    private bool m_bFristOpen = false;

    void Awake()
    {
        // Hides the slot, money-slot and stat-slot templates, which are only cloned. It also hides
        // the tooltip, info frame, dim background and buff text, so the screen starts in list
        // mode.
        Init("UIHeroCamp", false);
        m_HeroSlotItem.SetActive(false);
        UtilGameObject.SetActive(m_HeroCashBtn.gameObject, GameMgr.Proc.m_UseCashBtn);
        m_MoneySlotItem.SetActive(false);
        m_InfoStatFrame.SetActive(false);
        // GetComponentForce hands back the TweenAlpha on the tooltip object, and InitData
        // configures it.
        m_TooltipTween = UtilGameObject.GetComponentForce<TweenAlpha>(m_Tooltip);
        m_Tooltip.SetActive(false);
        m_InfoFrameRear.SetActive(false);
        m_BG_Black.SetActive(false);
        m_BuffTextObject.SetActive(false);
    }

    public override void InitData()
    {
        base.InitData();

        //영웅만 뽑아내기
        Dictionary<uint, TableObjectData> kTableList = GameMgr.TableObject._dicData;
        // The enumerator is stepped by hand once per entry, so each dictionary entry is visited
        // exactly once.
        var iter = kTableList.GetEnumerator();
        for (int i = 0; i < kTableList.Count; i++)
        {
            iter.MoveNext();
            // Rows with CompleteData of 0 are skipped. Of the rest, only Creature rows of the Hero
            // kind are kept.
            if (iter.Current.Value.CompleteData == 0)
                continue;
            if (iter.Current.Value.Type == (byte)ObjectType.Creature &&
                iter.Current.Value.Kind == (int)CreatureKind.Hero)
                m_HeroTableList[iter.Current.Key] = iter.Current.Value;
        }

        //Tooltip Tween 설정
        m_TooltipTween.duration = 0.5f;
        // After a release, the tooltip stays fully visible for 5 seconds and then fades from alpha
        // 1 to 0 over 0.5 seconds.
        m_TooltipTween.delay = 5f;
        m_TooltipTween.from = 1;
        m_TooltipTween.to = 0;
        // Adds HideTooltip only when no finish handler exists yet, so running InitData again does
        // not stack duplicate handlers.
        if (m_TooltipTween.onFinished.Count == 0)
        {
            m_TooltipTween.AddOnFinished(HideTooltip);
        }

        m_bFristOpen = true;
    }

    public override bool Open(params object[] param)
    {
        // Stops here if the base class refuses to open, and then none of the selection or list
        // setup runs.
        if (base.Open(param) == false)
            return false;

        //튜토리얼 중이면 애니메이션 하지 않게
        if (GameMgr.Tutorial.IsPlayTutorial() == true)
        {
            // Turns off smooth grid animation during a tutorial so slots snap into place. Close
            // turns it back on.
            m_Grid.animateSmoothly = false;
        }

        //현재 선택된 영웅 정보 받아와서 대입
        m_HeroInfo = GameMgr.PcOwn.m_AtkHeroInfo;
        // The list must exist before UpdateSelectHero, because UpdateSelectHero marks the selected
        // slot by scanning the grid's children.
        LoadHeroList();  //List생성부
        UpdateSelectHero();  //정보 갱신

        return true;
    }

    public override bool Close()
    {
        if (base.Close() == false)
            return false;

        // Hands selection back to the object selector before the preview and tooltip are torn
        // down.
        GameMgr.ObjectSelector.LastSelect();

        m_Grid.animateSmoothly = true;
        RemoveViewUnit();
        HideTooltip();
        // Re-enables the scroll view, which GetHeroUIObject disables.
        if (m_HeroSelectScrollView)
            m_HeroSelectScrollView.enabled = true;

        GameMgr.ProcGame.Set3DUICameraShow(false, true);

        return true;
    }

    public void Callback_Close()
    {
        Close();
    }

    public override void Callback_Back()
    {
        // When the info frame is showing, back returns to the hero list instead of closing the
        // whole screen.
        if (m_InfoFrameRear.activeInHierarchy)
        {
            Callback_BackButtonClik();
        }
        else
        {
            base.Callback_Back();
        }
    }

    /// <summary>
    /// Coroutine that builds the 3D preview. It removes the old unit first, then looks up the
    /// object, level-stat and shape rows, and quits quietly if any lookup fails. The level-stat key
    /// is TID plus level; for example, TID 1000 at level 3 reads row 1003.
    /// </summary>
    public IEnumerator LoadViewUnit(uint uTID, ushort uLv = 1)
    {
        GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);

        RemoveViewUnit();

        CreatureInfo kCreatureInfo = new CreatureInfo();
        kCreatureInfo._ID = 55000;
        kCreatureInfo._TID = uTID;
        kCreatureInfo._MasterID = GameMgr.PcOwn.PcNo;

        TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
        if (tblObject == null || tblObject.CompleteData == 0)
            yield break;

        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + uLv);
        if (tblObjectLv == null)
            yield break;

        TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
        if (tblShape == null)
            yield break;

        // Loading is asynchronous. The loop yields each frame until m_bLoad turns true, and it
        // also stops if RemoveViewUnit clears m_ViewUnit meanwhile, in which case the coroutine
        // ends at the next check.
        m_ViewUnit = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, kCreatureInfo) as ResourceMgr.LoadedObjectCreature;
        while (m_ViewUnit != null && m_ViewUnit.m_bLoad == false)
            yield return null;

        if (m_ViewUnit == null)
            yield break;

        GameMgr.Icon.SetIcon(m_ViewBGSprite, IconMgr.Type.Creature, "Creature_BG_Hero");

        //붓질 텍스쳐 로드 및 변경
        Texture MatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
        UtilGameObject.SetMatCapCharacterShader(m_ViewUnit.m_GameObject, MatCap);

        var navmesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();
        if (navmesh != null)
        {
            // The navmesh component, when present, is started with false before the unit is placed
            // under the view transform.
            navmesh.NavMeshStart(false);
        }

        UtilGameUI.GetViewTransfromPosition(m_ViewTransfrom, UtilGameUI.PosType.XY);
        m_ViewUnit.m_GameObject.transform.parent = m_ViewTransfrom;

        Vector3 vecPos = GlobalValue.s_UI_Creature_Pos;
        // The shape's UIHeight raises the shared preview position so taller bodies sit correctly.
        // For example, with a base y of 0 and UIHeight 0.5, the unit's local y becomes 0.5.
        vecPos.y += tblShape.UIHeight;
        m_ViewUnit.m_GameObject.transform.localPosition = vecPos;
        m_ViewUnit.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);
        float fUIScale = m_ViewUnit.m_ObjectBase.m_TableShapeData.UIScale;
        Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
        // The shape's UIScale is applied to all three axes and then adjusted for the screen ratio.
        // The loop below scales each attached effect by the same unadjusted x value.
        m_ViewUnit.m_GameObject.transform.localScale = GameMgr.Unity._PerformanceMgr.CalcScreenRatioVector(vScaleVec);

        for (int i = 0; i < m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList.Count; i++)
        {
            var eff = m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList[i];
            var particleScaler = UtilGameObject.GetComponentForce<ParticleScaler>(eff.m_GameObject);
            particleScaler.SetEffectScale(vScaleVec.x, InputMgr.s_Layer3DUI, 1.0f);
        }

        // Waits one frame before moving the unit to the 3D_UI layer. The layer is set only if the
        // unit still exists and is active, so a unit removed or hidden during that frame is left
        // alone.
        yield return null;

        if (m_ViewUnit != null && m_ViewUnit.m_GameObject &&
            m_ViewUnit.m_GameObject.activeInHierarchy)
            UtilGameObject.SetLayer(m_ViewUnit.m_GameObject, "3D_UI", true);
    }
    public void RemoveViewUnit()
    {
        if (m_ViewUnit != null)
        {
            GameMgr.Resource.Remove(m_ViewUnit);
            m_ViewUnit = null;
        }
    }

    //Not User Func
    public void LoadHeroList()
    {
        //List갱신
        m_HeroSelectFrame.SetActive(true);
        m_InfoFrameRear.SetActive(false);
        m_BackButton.SetActive(false);

        RemoveViewUnit();

        //클리어
        if (m_Grid.transform.childCount != 0)
        {
            List<Transform> kList = m_Grid.GetChildList();
            for (int i = 0; i < kList.Count; i++)
            {
                // DestroyImmediate removes the old slots at once, so the child count and later
                // GetChildList calls see only the new slots.
                DestroyImmediate(kList[i].gameObject);
            }
            kList.Clear();
        }
        int i32Index = 0;
        HeroInfo kAtkInfo = GameMgr.PcOwn.m_AtkHeroInfo;
        HeroInfo[] kDefInfo = GameMgr.PcOwn.GetDefenceHeroArray();
        var kInfoList = GameMgr.PcOwn.m_HeroMap.Values.ToList();
        // Sorts in descending order of level; for example, heroes at levels 5, 12 and 8 are listed
        // as 12, 8, 5.
        kInfoList.Sort((o1, o2) => { return o2._Lv.CompareTo(o1._Lv); });

        if (kAtkInfo != null)
        {
            TableObjectData tblObject = GameMgr.TableObject.Get(kAtkInfo._TID);
            // A missing table row for the attack hero ends the whole rebuild, leaving the grid
            // empty.
            if (tblObject == null)
                return;

            GameObject kItem = Instantiate(m_HeroSlotItem);
            kItem.name = string.Format("Scroll Item {0}", i32Index++);
            kItem.transform.parent = m_Grid.transform;
            kItem.transform.localPosition = Vector3.zero;
            kItem.transform.localScale = Vector3.one;
            HeroSlot(kItem.transform, kAtkInfo, tblObject);
            kItem.SetActive(true);
        }

        for (int i = 0; i < kInfoList.Count; i++)
        {
            HeroInfo kInfo = kInfoList[i];
            // A hero in the middle group is skipped if its level is 0 or below, if it is the
            // attack hero, if it has a request in flight, if it is a defence hero (those are
            // appended later), or if its table row is missing or incomplete.
            if (kInfo._Lv <= 0)
                continue;

            if (kAtkInfo != null && kAtkInfo._TID == kInfo._TID)
                continue;

            if (GameMgr.PcOwn.IsHeroRequestProcessing(kInfo._TID) == true)
                continue;

            if (kDefInfo != null)
            {
                bool bSet = false;
                for (int j = 0; j < kDefInfo.Length; j++)
                {
                    if (kDefInfo[j]._TID == kInfo._TID)
                    {
                        bSet = true;
                        break;
                    }
                }
                if (bSet)
                    continue;
            }

            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            if (tblObject == null || tblObject.CompleteData == 0)
                continue;

            GameObject kItem = Instantiate(m_HeroSlotItem);
            kItem.name = string.Format("Scroll Item {0}", i32Index++);
            kItem.transform.parent = m_Grid.transform;
            kItem.transform.localPosition = Vector3.zero;
            kItem.transform.localScale = Vector3.one;
            HeroSlot(kItem.transform, kInfo, tblObject);
            kItem.SetActive(true);
        }


        // Defence heroes go at the end and need only an existing table row, with no CompleteData
        // check.
        if (kDefInfo != null)
        {
            for (int i = 0; i < kDefInfo.Length; i++)
            {
                TableObjectData tblObject = GameMgr.TableObject.Get(kDefInfo[i]._TID);
                if (tblObject == null)
                    continue;

                GameObject kItem = Instantiate(m_HeroSlotItem);
                kItem.name = string.Format("Scroll Item {0}", i32Index++);
                kItem.transform.parent = m_Grid.transform;
                kItem.transform.localPosition = Vector3.zero;
                kItem.transform.localScale = Vector3.one;
                HeroSlot(kItem.transform, kDefInfo[i], tblObject);
                kItem.SetActive(true);
            }
        }

        // With no slots, the empty label shows and the select button is both disabled and drawn
        // disabled. Otherwise both are restored.
        if (m_Grid.GetChildList().Count == 0)
        {
            m_EmptyLabel.SetActive(true);
            m_HeroSelectButton.GetComponent<UIButton>().enabled = false;
            m_HeroSelectButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            m_EmptyLabel.SetActive(false);
            m_HeroSelectButton.GetComponent<UIButton>().enabled = true;
            m_HeroSelectButton.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
        }

        // Reposition lays out the new children. The panel refresh and scroll reset then bring the
        // view back to the start of the list.
        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
        m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        m_TitleText.text = UIMgr.GetString("&(UI_HEROCAMP_SELECTHERO)");

        UpdateRevival();
    }
    /// <summary>
    /// Returns to list mode and refreshes the existing slots in place instead of rebuilding them.
    /// Slots whose hero is no longer in the hero map are left as they are.
    /// </summary>
    public void UpdateHeroList()
    {
        //List갱신
        m_HeroSelectFrame.SetActive(true);
        m_InfoFrameRear.SetActive(false);
        m_BackButton.SetActive(false);

        RemoveViewUnit();

        //클리어 말고 갱신으로
        int i32Index = 0;
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            // Each slot's hero comes from the TID that HeroSlot stored in its UI_Data.
            Transform kChild = m_Grid.GetChild(i);

            uint uTID = kChild.GetComponent<UI_Data>().m_UInt32;

            HeroInfo kInfo = GameMgr.PcOwn.GetHeroInfo(uTID);
            if (kInfo == null)
                continue;

            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            // A missing table row stops the refresh for every remaining slot, not just this one,
            // and also skips the reposition and title below.
            if (tblObject == null)
                return;

            bool bAtkHero = (null != GameMgr.PcOwn.m_AtkHeroInfo) ? (GameMgr.PcOwn.m_AtkHeroInfo._TID == uTID) : false;
            // The attack hero's slot is renamed "AttackHero" and does not use up an index, so the
            // other slots are numbered 0, 1, 2 and so on.
            kChild.name = bAtkHero ? "AttackHero" : string.Format("Scroll Item {0}", i32Index++);

            // State 1 shows the Revive child and state 2 shows the ReviveWork child. Any other
            // state hides both, matching HeroSlot.
            if (kInfo._State == 1)
            {
                kChild.transform.Find("Revive").gameObject.SetActive(true);
                kChild.transform.Find("ReviveWork").gameObject.SetActive(false);
            }
            else if (kInfo._State == 2)
            {
                kChild.transform.Find("Revive").gameObject.SetActive(false);
                kChild.transform.Find("ReviveWork").gameObject.SetActive(true);
            }
            else
            {
                kChild.transform.Find("Revive").gameObject.SetActive(false);
                kChild.transform.Find("ReviveWork").gameObject.SetActive(false);
            }

            kChild.transform.Find("LevelText").GetComponent<UILabel>().text = kInfo._Lv >= tblObject.MaxLv ?
                UIMgr.GetString("&(UI_HERO_MAXLEVEL)") : UIMgr.GetString("MSGV_COMMON_LV", kInfo._Lv);
            UISprite kSprite = kChild.transform.Find("HeroImg").GetComponent<UISprite>();
            kSprite.GrayScale(kInfo._IsDead);

            // Compares against m_HeroInfo, so the Select highlight follows the current selection.
            kChild.transform.Find("Select").gameObject.SetActive(m_HeroInfo._TID == uTID);
            kChild.transform.Find("AttackHeroMark").gameObject.SetActive(bAtkHero);
        }

        m_Grid.Reposition();
        m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
        m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

        m_TitleText.text = UIMgr.GetString("&(UI_HEROCAMP_SELECTHERO)");
    }
    /// <summary>
    /// Refreshes the side panel for m_HeroInfo. A null or vanished hero shows the enabled frame. A
    /// live hero shows the enabled frame, and a dead one shows the disabled frame with revive time,
    /// cash price and per-resource costs.
    /// </summary>
    public void UpdateSelectHero()
    {
        if (m_HeroInfo == null)
        {
            m_HeroEnable.SetActive(true);
            m_HeroDisable.SetActive(false);
        }
        else
        {
            // Replaces the held reference with the hero map's current entry for the same TID,
            // picking up fresh state after server updates. If the hero is gone, m_HeroInfo becomes
            // null.
            GameMgr.PcOwn.m_HeroMap.TryGetValue(m_HeroInfo._TID, out m_HeroInfo);
            if (m_HeroInfo == null)
            {
                m_HeroEnable.SetActive(true);
                m_HeroDisable.SetActive(false);
                return;
            }

            for (int i = 0; i < m_Grid.transform.childCount; i++)
            {
                Transform kChild = m_Grid.GetChild(i);

                uint uTID = kChild.GetComponent<UI_Data>().m_UInt32;

                kChild.transform.Find("Select").gameObject.SetActive(m_HeroInfo._TID == uTID);
            }

            m_HeroEnable.SetActive(!m_HeroInfo._IsDead);
            m_HeroDisable.SetActive(m_HeroInfo._IsDead);

            if (m_HeroInfo._IsDead)
            {
                if (GameMgr.Proc.m_UseCashBtn)
                {
                    // The cash button appears only for state 2, and only when the cash-button
                    // feature is on. The revive button appears only for state 1.
                    m_HeroCashBtn.SetActive(2 == m_HeroInfo._State);
                }
                else
                {
                    m_HeroCashBtn.SetActive(false);
                }

                m_HeroReviveBtn.SetActive(1 == m_HeroInfo._State);

                TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
                if (tblObject == null)
                    return;
                TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
                if (tblObjectLv == null)
                    return;

                // The revive time shown is the level row's BuildTime, which is also passed with
                // the hero's RevivalTime to work out the cash price and remaining time.
                int i32Sec = (int)tblObjectLv.BuildTime;
                m_HeroReviveTime.text = UIMgr.SecToTimeText(i32Sec);
                m_HeroReviveTime.color = GlobalValue.LABEL_WHITE;
                GameMgr.Icon.SetIcon(m_HeroReviveTimeIcon, IconResourceKind.AffectTime, 0);

                uint cash;
                uint remainTime;

                GameMgr.Money.GetNeedCashAmountTime(m_HeroInfo._RevivalTime, tblObjectLv.BuildTime, out cash, out remainTime);

                UIMgr.SetCashLabel(m_CashPosition, cash, remainTime, GlobalValue.LABEL_WHITE);

                // Old money slots are destroyed at once so that only this hero's costs remain
                // before the new ones are added.
                if (m_MoneyGrid.transform.childCount != 0)
                {
                    List<Transform> kList = m_MoneyGrid.GetChildList();
                    for (int i = 0; i < kList.Count; i++)
                    {
                        DestroyImmediate(kList[i].gameObject);
                    }
                    kList.Clear();
                }
                // Checks the three money types by index, and a slot is made only when its base
                // cost is above 0. The index picks the icon and the money type used to color the
                // label.
                for (int i = 0; i < 3; i++)
                {
                    if (tblObjectLv.ReqMoney[i] > 0)
                    {
                        GameObject kMoney = Instantiate(m_MoneySlotItem);
                        kMoney.name = string.Format("Money Item {0}", i);
                        kMoney.transform.parent = m_MoneyGrid.transform;
                        kMoney.transform.localPosition = Vector3.zero;
                        kMoney.transform.localScale = Vector3.one;

                        UISprite kCost = kMoney.transform.Find("Icon").GetComponent<UISprite>();
                        GameMgr.Icon.SetIcon(kCost, IconResourceKind.Gold, i);

                        ulong uAmount = tblObjectLv.ReqMoney[i];
                        // The buff may change uAmount in place. bChange reports whether it did,
                        // and that flag drives the label coloring.
                        bool bChange = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BuildingTime, (byte)1, (byte)2, ref uAmount);

                        UILabel kCostLabel = kMoney.transform.Find("Text").GetComponent<UILabel>();
                        kCostLabel.text = UIMgr.MakeCommaNum(uAmount);
                        PcBuffMgr.SetLabelColorByMoney(ref kCostLabel, bChange, uAmount, (MoneyType)(byte)i);

                        kMoney.SetActive(true);
                    }
                }

                m_MoneyGrid.Reposition();
            }
        }
    }

    /// <summary>
    /// Updates the progress gauge, icon and time text on every slot whose hero is in state 2.
    /// Heroes not found or in another state are skipped.
    /// </summary>
    public void UpdateRevival()
    {
        for (int i = 0; i < m_Grid.transform.childCount; i++)
        {
            Transform kChild = m_Grid.GetChild(i);

            uint uTID = kChild.GetComponent<UI_Data>().m_UInt32;

            HeroInfo kInfo = GameMgr.PcOwn.GetHeroInfo(uTID);
            if (kInfo == null || kInfo._State != 2)
                continue;

            TableObjectData tblObject = GameMgr.TableObject.Get(kInfo._TID);
            // A missing table row ends the whole pass, so the slots after it keep their old gauge
            // values.
            if (tblObject == null)
                return;
            TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(kInfo._TID + kInfo._Lv);
            if (tblObjectLv == null)
                return;

            UISprite kSprite = kChild.transform.Find("ReviveWork/Gauge").GetComponent<UISprite>();
            // Fill is RevivalTime divided by BuildTime; for example, 300 out of 1200 fills the
            // gauge to 0.25.
            kSprite.fillAmount = (float)kInfo._RevivalTime / (float)tblObjectLv.BuildTime;

            kSprite = kChild.transform.Find("ReviveWork/Icon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(kSprite, IconMgr.Type.Creature, tblObject.Icon);

            UILabel kLabel = kChild.transform.Find("ReviveWork/TimeText").GetComponent<UILabel>();
            kLabel.text = UIMgr.SecToTimeText((int)kInfo._RevivalTime);
        }
    }

    /// <summary>
    /// Switches to the info view for m_HeroInfo. It starts the 3D preview, fills up to three skill
    /// icons, rebuilds the stat slots (HP, speed, range, DPS, attack interval) and places the buff
    /// note below the last stat when a buff applies.
    /// </summary>
    public void UpdateInfoFrame()
    {
        //Info Frame갱신
        m_HeroSelectFrame.SetActive(false);
        m_InfoFrameRear.SetActive(true);
        m_BackButton.SetActive(true);

        // The preview coroutine starts before the table lookups, so the 3D unit still loads even
        // if a row check below returns early.
        StartCoroutine(LoadViewUnit(m_HeroInfo._TID));
        m_BuffTextObject.SetActive(false);

        TableObjectData kTableObjData = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (kTableObjData == null)
            return;
        TableObjectLvStatData kTableObjLvData = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
        if (kTableObjLvData == null)
            return;

        for (int i = 0; i < 3; ++i)
        {
            // Slots past the hero's skill count are hidden. A shown slot whose skill row is
            // missing stays active with its old contents.
            if (i >= kTableObjData.SkillTID.Count)
            {
                m_InfoSkill[i].SetActive(false);
            }
            else
            {
                m_InfoSkill[i].SetActive(true);

                TableSkillData kSkillData = GameMgr.TableSkill.Get(kTableObjData.SkillTID[i]);
                if (kSkillData == null)
                    continue;

                UISprite skillIcon = m_InfoSkill[i].transform.GetComponent<UISprite>();
                GameMgr.Icon.SetIcon(skillIcon, IconMgr.Type.Creature, kSkillData.Icon);
                m_InfoSkillLv[i].text = UIMgr.GetString("MSGV_COMMON_LV", m_HeroInfo._SkillLvs[i]);
                // Stores the slot index and skill TID so Callback_SkillIconPress can pass them to
                // ShowTooltip.
                m_InfoSkill[i].GetComponent<UI_Data>().m_Int32 = i;
                m_InfoSkill[i].GetComponent<UI_Data>().m_UInt32 = kSkillData.TID;
            }
        }

        //스탯 어빌 창 1차 생성부
        if (m_InfoGrid.transform.childCount != 0)
        {
            List<Transform> kList = m_InfoGrid.GetChildList();
            for (int i = 0; i < kList.Count; i++)
            {
                DestroyImmediate(kList[i].gameObject);
            }
            kList.Clear();
        }

        // Global, guild and personal buffs are each checked against base HP. They may add into
        // extraStatHp, and the OR keeps bBuffColor true if any of them applied. The extra text is
        // shown only in that case.
        float extraStatHp = 0;
        bool bBuffColor = false;
        bBuffColor |= UIMgr.GetGlobalBuffValue(GlobalBuffType.DEFENC_STAT, GlobalBuffOffenceKind.Hp, kTableObjLvData.HP, ref extraStatHp);
        bBuffColor |= UIMgr.GetGuildBuffValue(GuildbuffType.DEFLEN_STAT, kTableObjLvData.HP, ref extraStatHp);
        bBuffColor |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CREATURE_STATUS, (byte)1, (byte)0, (decimal)kTableObjLvData.HP, ref extraStatHp);
        string extraStatHpString = bBuffColor ? UIMgr.MakeCommaNum(extraStatHp) : string.Empty;
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.HP, m_InfoGrid.transform, UIMgr.GetStatString(kTableObjLvData.HP), extraStatHpString, false, false);
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Speed, m_InfoGrid.transform, UIMgr.GetMoveSpeedString(kTableObjLvData.Speed), string.Empty, false, false);
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Range, m_InfoGrid.transform, UIMgr.GetRangeString(kTableObjLvData.MaxRange), string.Empty, false, false);

        float extraStatDps = 0;
        bBuffColor = false;
        // DPS is attack times AS divided by 120; for example, Atk 50 with AS 60 gives 50 × 0.5 =
        // 25.
        float dps = kTableObjLvData.Atk * (kTableObjLvData.AS / 120f);
        bBuffColor |= UIMgr.GetGlobalBuffValue(GlobalBuffType.DEFENC_STAT, GlobalBuffOffenceKind.Dps, dps, ref extraStatDps);
        bBuffColor |= UIMgr.GetGuildBuffValue(GuildbuffType.DEFLEN_STAT, dps, ref extraStatDps, true);
        bBuffColor |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.CREATURE_STATUS, (byte)0, (byte)0, (decimal)dps, ref extraStatDps);
        string statAttackDps = UIMgr.GetDPSString(dps);
        extraStatHpString = bBuffColor ? UIMgr.GetStatString(extraStatDps) : string.Empty;
        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.DPS, m_InfoGrid.transform, statAttackDps, extraStatHpString, false, false);

        float statAttacInterval = 0;
        // The attack interval is 120 divided by AS; for example, AS 60 gives 2.
        statAttacInterval = 120f / kTableObjLvData.AS;

        UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.AS, m_InfoGrid.transform, UIMgr.GetStatString(statAttacInterval), string.Empty, false, false);

        TableSkillData kAttackSkillData = GameMgr.TableSkill.Get(kTableObjData.AttackSkillTID);
        if (kAttackSkillData != null)
        {
            // The grid is repositioned only when the attack skill row exists.
            m_InfoGrid.Reposition();
        }

        // Reflects only the DPS buff checks, because bBuffColor was reset before them, so an
        // HP-only buff does not show the note.
        m_BuffTextObject.SetActive(bBuffColor);

        m_TitleText.text = UIMgr.GetString("MSGV_COMMON_LVNAME", m_HeroInfo._Lv, UIMgr.GetString(kTableObjData.Name));

        m_HeroTooltip.text = UIMgr.GetString(kTableObjData.Tooltip);

        if (m_BuffTextObject.activeSelf)
        {
            float uiTableHeight = m_InfoGrid.transform.localPosition.y;
            var list = m_InfoGrid.GetChildList();
            int LastIndex = list.Count - 1;
            float lasTableHeight = list[LastIndex].localPosition.y;

            Vector3 localPos = m_BuffTextObject.transform.localPosition;
            // Places the note 30 units below the last stat slot, relative to the grid; for
            // example, a grid y of -100 and a last-slot y of -240 give -370.
            localPos.y = uiTableHeight + (lasTableHeight - 30f);
            m_BuffTextObject.transform.localPosition = localPos;
        }
    }

    /// <summary>
    /// Builds the skill tooltip from value rows keyed by skill TID plus skill level. It collects
    /// the main skill, its added skills, and its child skill with that child's added skills, in
    /// that order, and hands the list to the tooltip string builder.
    /// </summary>
    private void ShowTooltip(uint uTID, int nIndex)
    {
        TableSkillData kSkillData = GameMgr.TableSkill.Get(uTID);
        if (kSkillData == null)
            return;

        // With a hero, the key is TID plus the level at slot nIndex. Without one, the main skill
        // uses the bare TID, while added and child skills below use TID plus 1.
        uint uSkillValULv = (m_HeroInfo != null) ? uTID + m_HeroInfo._SkillLvs[nIndex] : uTID;
        TableSkillValueData kSkillValU = GameMgr.TableSkillValue.Get(uSkillValULv);
        // Without a main value row, no tooltip is shown. Missing added-skill rows are just
        // skipped.
        if (kSkillValU == null)
            return;

        List<TableSkillValueData> listTableSkillValue = new List<TableSkillValueData>();
        listTableSkillValue.Add(kSkillValU);

        //파라메타 참조
        for (int i = 0; i < kSkillData.AddSkillTID.Count; i++)
        {
            uint uAddSkillValTIDLv = m_HeroInfo != null ?
                kSkillData.AddSkillTID[i] + m_HeroInfo._SkillLvs[nIndex] : kSkillData.AddSkillTID[i] + 1;
            kSkillValU = GameMgr.TableSkillValue.Get(uAddSkillValTIDLv);
            if (kSkillValU == null)
                continue;

            listTableSkillValue.Add(kSkillValU);
        }

        //Child있을 경우 처리
        if (kSkillData.ChildSkillTID != 0)
        {
            var kChildSkillData = GameMgr.TableSkill.Get(kSkillData.ChildSkillTID);
            if (kChildSkillData != null)
            {
                uint uChildSkillValTIDLv = m_HeroInfo != null ?
                    kSkillData.ChildSkillTID + m_HeroInfo._SkillLvs[nIndex] : kSkillData.ChildSkillTID + 1;
                kSkillValU = GameMgr.TableSkillValue.Get(uChildSkillValTIDLv);
                if (kSkillValU != null)
                {
                    listTableSkillValue.Add(kSkillValU);
                }

                //파라메타 참조
                for (int i = 0; i < kChildSkillData.AddSkillTID.Count; i++)
                {
                    uint uChildAddSkillValTIDLv = m_HeroInfo != null ?
                        kChildSkillData.AddSkillTID[i] + m_HeroInfo._SkillLvs[nIndex] : kChildSkillData.AddSkillTID[i] + 1;
                    kSkillValU = GameMgr.TableSkillValue.Get(uChildAddSkillValTIDLv);
                    if (kSkillValU == null)
                        continue;

                    listTableSkillValue.Add(kSkillValU);
                }
            }
        }

        m_Tooltip.SetActive(true);
        // The background is hidden while the text is set and then shown again at full alpha, so
        // its size is read after the new text applies.
        m_TooltipBG.gameObject.SetActive(false);

        m_TooltipName.text = UIMgr.GetString(kSkillData.Name);
        m_ToolTipText.text = UIMgr.GetSkillTooltipString(listTableSkillValue, kSkillData.Tooltip);

        m_TooltipBG.alpha = 1.0f;
        m_TooltipBG.gameObject.SetActive(true);

        // A background narrower than 400 is widened to 400. Otherwise its left and right anchors
        // are set 30 units outside the content.
        if (m_TooltipBG.width < 400)
        {
            m_TooltipBG.width = 400;
        }
        else
        {
            m_TooltipBG.leftAnchor.absolute = -30;
            m_TooltipBG.rightAnchor.absolute = 30;
        }

        // Stops any running fade so the tooltip stays up while the icon is pressed.
        // Callback_SkillIconRelease restarts the fade.
        m_TooltipTween.enabled = false;
    }
    void HideTooltip()
    {
        if (m_Tooltip)
            m_Tooltip.SetActive(false);
    }

    /// <summary>
    /// Fills one cloned slot from hero state and its table row. It sets the attack and defence
    /// marks, revive children, name, level or max-level text, portrait and race border, and stores
    /// the TID in UI_Data, which the refresh loops and lookups read back.
    /// </summary>
    private void HeroSlot(Transform kScrollItem, HeroInfo kInfo, TableObjectData tblObject)
    {
        HeroInfo kAtkInfo = GameMgr.PcOwn.m_AtkHeroInfo;

        bool bAtk = (null != kAtkInfo) ? (kAtkInfo._TID == kInfo._TID) : false;
        kScrollItem.Find("AttackHeroMark").gameObject.SetActive(bAtk);
        // The defence mark shows for any structure number other than 65535.
        kScrollItem.Find("DefenceHeroMark").gameObject.SetActive(kInfo._DefenceStructureNo != 65535);
        kScrollItem.transform.Find("Select").gameObject.SetActive(false);

        if (kInfo._State == 1)
        {
            kScrollItem.transform.Find("Revive").gameObject.SetActive(true);
            kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(false);
        }
        else if (kInfo._State == 2)
        {
            kScrollItem.transform.Find("Revive").gameObject.SetActive(false);
            kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(true);
        }
        else
        {
            kScrollItem.transform.Find("Revive").gameObject.SetActive(false);
            kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(false);
        }
        kScrollItem.transform.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(tblObject.Name);
        kScrollItem.transform.Find("LevelText").GetComponent<UILabel>().text = kInfo._Lv >= tblObject.MaxLv ?
            UIMgr.GetString("&(UI_HERO_MAXLEVEL)") : UIMgr.GetString("MSGV_COMMON_LV", kInfo._Lv);

        UISprite kSprite = kScrollItem.transform.Find("HeroImg").GetComponent<UISprite>();
        // The hero icon name is the table icon with "_Full" appended. Dead heroes are drawn in
        // grayscale.
        GameMgr.Icon.SetIcon(kSprite, IconMgr.Type.Hero, tblObject.Icon + "_Full");
        kSprite.GrayScale(kInfo._IsDead);

        kSprite = kScrollItem.transform.Find("HeroImg/Border").GetComponent<UISprite>();
        kSprite.spriteName = "RaceBorder_" + GlobalValue.s_Prefix_Race[(int)tblObject.Race];

        kScrollItem.GetComponent<UI_Data>().m_UInt32 = tblObject.TID;
    }

    /// <summary>
    /// Returns the slot whose UI_Data TID matches, or null. It disables scroll-view dragging as a
    /// side effect, which Close undoes.
    /// </summary>
    public GameObject GetHeroUIObject(uint uTID)
    {
        m_HeroSelectScrollView.enabled = false;

        for (int i = 0; i < m_Grid.GetChildList().Count; i++)
        {
            Transform kChild = m_Grid.GetChild(i);

            UI_Data kUI_Data = kChild.GetComponent<UI_Data>();

            if (null == kUI_Data)
                continue;

            if (uTID == kUI_Data.m_UInt32)
                return kChild.gameObject;
        }

        return null;
    }

    public void Callback_HeroSelectClick()
    {
        if (m_HeroInfo == null)
            return;

        // If the chosen hero is a defence hero, a confirmation box appears first, and only its OK
        // button continues through Callback_HeroSelectOK.
        HeroInfo[] kDefInfo = GameMgr.PcOwn.GetDefenceHeroArray();
        if (kDefInfo != null)
        {
            for (int i = 0; i < kDefInfo.Length; ++i)
            {
                if (kDefInfo[i]._TID == m_HeroInfo._TID)
                {
                    //문구 간단한거 내준다
                    MessageBox.Param kParam = new MessageBox.Param(UIMgr.GetString("&(UI_HEROCAMP_SELECTHERO)"),
                        UIMgr.GetString("MSG_BOX_CONTENTS_HEROSET_POPUP",
                        UIMgr.GetString("&(UI_DEFENCEHERO)"), UIMgr.GetString("&(UI_ATTACKHERO)")));
                    kParam += new MessageBox.ButtonInfo(Callback_HeroSelectOK, string.Empty);
                    kParam += new MessageBox.ButtonInfo(null, string.Empty);
                    GameMgr.Message.MessageBoxUI(kParam);
                    return;
                }
            }
        }

        // Choosing the hero that is already the attack hero just closes the screen, so no request
        // is sent.
        if (GameMgr.PcOwn.AttackHeroTID == m_HeroInfo._TID)
            this.Close();
        else
            SendHeroAttackSet();
    }
    public void Callback_HeroSelectOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        if (GameMgr.PcOwn.AttackHeroTID == m_HeroInfo._TID)
            this.Close();
        else
            SendHeroAttackSet();
    }
    private void SendHeroAttackSet()
    {
        // Shows a wait indicator before sending the attack-hero request.
        GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
        GameMgr.Network.SendHeroAttackSet(2, m_HeroInfo._TID);

        GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.DefendTowerSetting, 0.1f);
    }
    /// <summary>
    /// Applies the building-time buff to each of the three revive costs and then checks funds.
    /// Enough money sends a gold revive. A MoneyLimit flag shows a storage warning. Anything else
    /// offers to pay with cash through MsgCB_HeroReviveClickOK.
    /// </summary>
    public void Callback_HeroReviveClick()
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (tblObject == null)
            return;
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
        if (tblObjectLv == null)
            return;

        ulong[] kCosts = new ulong[3];
        bool bRet;
        for (int i = 0; i < 3; ++i)
        {
            ulong costs = tblObjectLv.ReqMoney[i];
            bRet = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.BuildingTime, (byte)1, (byte)2, ref costs);
            kCosts[i] = costs;
        }

        var result = GameMgr.Money.IsHavingEnoughMoney(kCosts);

        if (result == MoneyMgr.FailedReasonFlag.Successed)
        {
            GameMgr.Network.SendHeroRevivalStart(2, m_HeroInfo._TID, (byte)MoneyType.GOLD);
        }
        else if (BitMask.IsSet(result, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {
            MessageBox.Param kParam = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK");
            GameMgr.Message.MessageBoxUI(kParam);
        }
        else
        {
            MessageBox.Param kParam = new MessageBox.CashParam(
                "MSG_MSGBOX_BUY_RESOURCE",
                UIMgr.GetString("MSGV_BOX_CONTENTS_HEROREVIVE", UIMgr.GetString(tblObject.Name)),
                IconResourceKind.Gold,
                MsgCB_HeroReviveClickOK);
            GameMgr.Message.MessageBoxUI(kParam);
        }
    }
    /// <summary>
    /// Confirmation callback for the cash offer in Callback_HeroReviveClick; sends the revive start
    /// for the selected hero paying with cash.
    /// </summary>
    public void MsgCB_HeroReviveClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        //Cash 사용
        GameMgr.Network.SendHeroRevivalStart(2, m_HeroInfo._TID, (byte)MoneyType.CASH);
    }
    /// <summary>
    /// Computes the cash price and remaining time from RevivalTime and BuildTime, as
    /// UpdateSelectHero does, and asks for confirmation with both values in the box.
    /// </summary>
    public void Callback_HeroReviveCashClick()
    {
        TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
        if (tblObject == null)
            return;
        TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
        if (tblObjectLv == null)
            return;

        uint cash;
        uint remainTime;
        GameMgr.Money.GetNeedCashAmountTime(m_HeroInfo._RevivalTime, tblObjectLv.BuildTime, out cash, out remainTime);

        MessageBox.Param kParam = new MessageBox.CashParam(
            "MSG_BOX_TITLE_BOOST",
            UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_REVIVE", UIMgr.MakeCommaNum(remainTime), UIMgr.GetString(tblObject.Name)),
            cash,
            remainTime,
            MsgCB_HeroReviveCashClickOK);
        GameMgr.Message.MessageBoxUI(kParam);

    }
    public void MsgCB_HeroReviveCashClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        //캐쉬 확인 창인데 캐쉬가 없는 경우에 관하여...
        uint cash = 0;
        uint remainTime = 0;
        object[] kBtnParam = null;
        // Reads the button parameters at slots 0 and 1 when present. Each value stays 0 if the
        // parameter or its slot is missing.
        if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out kBtnParam))
        {
            if (kBtnParam[0] != null)
                cash = Convert.ToUInt32(kBtnParam[0]);
            if (kBtnParam[1] != null)
                remainTime = Convert.ToUInt32(kBtnParam[1]);
        }

        // If the check passes, the revive-end request is sent with true. Otherwise the cash shop
        // opens.
        if (GameMgr.Money.IsHavingEnoughCash(remainTime))
        {
            GameMgr.Network.SendHeroRevivalEnd(2, m_HeroInfo._TID, true);
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true, true);
        }
    }

    public void Callback_HeroListClick(uint uTID)
    {
        // Clicking the hero that is already selected does nothing.
        if (m_HeroInfo != null && uTID == m_HeroInfo._TID)
            return;

        TableObjectData kTableObjData = GameMgr.TableObject.Get(uTID);
        if (kTableObjData == null)
            return;

        // TryGetValue sets m_HeroInfo to null when the TID is not in the hero map, and
        // UpdateSelectHero then shows the empty state.
        GameMgr.PcOwn.m_HeroMap.TryGetValue(uTID, out m_HeroInfo);

        UpdateSelectHero();

        //튜토리얼 처리
        if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.TUTORIAL_ATTACKHERO) == true)
        {
            GameMgr.Tutorial.SetAttackHeroSetStep(TutorialMgr.AttackHeroSetStep.DoAttackHeroSet);
        }
    }
    public void Callback_HeroInfoClick(uint uTID)
    {
        //튜토리얼 처리
        if (GameMgr.Tutorial.IsPlayTutorial())
            return;

        TableObjectData kTableObjData = GameMgr.TableObject.Get(uTID);
        if (kTableObjData == null)
            return;

        m_HeroSelectFrame.SetActive(false);
        m_InfoFrameRear.SetActive(true);

        GameMgr.PcOwn.m_HeroMap.TryGetValue(uTID, out m_HeroInfo);

        UpdateInfoFrame();
    }
    public void Callback_BackButtonClik()
    {
        UpdateHeroList();

        HideTooltip();
    }

    /// <summary>
    /// Reads the skill TID and slot index stored by UpdateInfoFrame. Objects without UI_Data are
    /// ignored.
    /// </summary>
    public void Callback_SkillIconPress(GameObject kGameObject)
    {
        UI_Data kData = kGameObject.GetComponent<UI_Data>();
        if (kData == null)
            return;

        ShowTooltip(kData.m_UInt32, kData.m_Int32);
    }
    public void Callback_SkillIconRelease()
    {
        // Restarts the fade from the beginning so each release gives the full 5-second delay
        // before hiding.
        m_TooltipTween.ResetToBeginning();
        m_TooltipTween.enabled = true;
    }

    public void Update()
    {
        // Runs once after InitData. It zeroes every slot's local position and lays the grid out
        // again to fix slightly misplaced slots.
        if (m_bFristOpen == true)
        {
            //약간 틀어진 grid 재정렬용
            for (int i = 0; i < m_Grid.GetChildList().Count; i++)
            {
                Transform kChild = m_Grid.GetChild(i);

                kChild.localPosition = Vector3.zero;
            }
            m_Grid.Reposition();

            m_bFristOpen = false;
        }
    }
}
