/*
 * Shows a popup for one of the player's structures in one of two modes. Info lists the structure's
 * current stats, with any buff bonus shown as an increase. Upgrade lists current stats with
 * next-level gains, the buff-adjusted resource cost, the build time and the cash alternative, plus
 * the unlocks for the next hall level when the structure is the town hall. Open stores the
 * structure ID and calls SetUIMode, which clears the previous mode's grids, fetches the structure
 * again, fills the chosen frame and starts a coroutine that loads a 3D preview. Stat rows and
 * unlock icons come from lists of instantiated frames indexed by grid child count, and Clear parks
 * them back under hidden pool objects. Upgrade buttons either send the request directly or go
 * through message boxes whose callbacks send it with a cash flag; a send with flag 3 keeps the
 * popup open and rebuilds Upgrade mode once the structure's level changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Init, Open, Close, InitData, m_bInit and m_Transform come from WrapUIBase; this class overrides
/// the lifecycle methods and calls the base versions first.
/// </summary>
public class StructureUpgradeUI : WrapUIBase
{
    /// <summary>
    /// Number of money kinds, used to size the cost array, the money frames and the cost labels.
    /// Every ReqMoney and MoneyCapacity array from the level tables is read at indexes 0 to 2, so
    /// those arrays need at least three entries.
    /// </summary>
    private const int MONEY_TYPE_COUNT = 3;

    /// <summary>
    /// Template for stat rows. Awake deactivates it, so every clone made later starts inactive
    /// until StatFrameInfo.Init activates it.
    /// </summary>
    [SerializeField]
    private GameObject m_kStatFrame = null;

    /// <summary>
    /// Inactive parent that holds stat rows while they are in no grid. New rows are created under
    /// it and ClearGridInfo returns used rows to it, which hides them without deactivating each
    /// one.
    /// </summary>
    [SerializeField]
    private GameObject m_kStatFramePool = null;

    /// <summary>
    /// Wraps one instantiated stat row. It caches the row's name label, icon and value labels, and
    /// formats a base value and an optional increase according to the stat kind.
    /// </summary>
    private class StatFrameInfo
    {
        GameObject m_kRoot = null;

        UILabel m_kStatName = null;
        UISprite m_kStatIcon = null;
        UILabel m_kStatPoint = null;
        UILabel m_kAddedPoint = null;
        UILabel m_kStatPointAdded = null;

        /// <summary>
        /// Returns null when no root is assigned. The constructor and the pool code use it
        /// directly, so a row must always be built from a real GameObject.
        /// </summary>
        public Transform tr
        {
            get
            {
                return (null == m_kRoot) ? null : m_kRoot.transform;
            }
        }

        /// <summary>
        /// Reparents the clone under the given pool and resets its scale and position, then finds
        /// its children by fixed paths. The prefab must contain StatNameLabel, StatIcon and
        /// StatPointLabel/AddMark/Add, otherwise the GetComponent call on a missing child throws.
        /// </summary>
        public StatFrameInfo(GameObject root, Transform parent)
        {
            m_kRoot = root;

            tr.parent = parent;
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;

            m_kStatName = tr.Find("StatNameLabel").GetComponent<UILabel>();
            m_kStatIcon = tr.Find("StatIcon").GetComponent<UISprite>();
            m_kStatPoint = tr.Find("StatPointLabel").GetComponent<UILabel>();
            // AddMark is a child of StatPointLabel and holds the Add label, so hiding AddMark in
            // Init also hides the increase text.
            m_kAddedPoint = tr.Find("StatPointLabel/AddMark").GetComponent<UILabel>();
            m_kStatPointAdded = m_kAddedPoint.transform.Find("Add").GetComponent<UILabel>();

            // Both increase labels are tinted with the positive color once here. Init never
            // changes their color, so an increase always shows in that color, even when it is
            // negative.
            m_kAddedPoint.color = GlobalValue.LABEL_POSITIVE;
            m_kStatPointAdded.color = GlobalValue.LABEL_POSITIVE;
        }

        /// <summary>
        /// Picks a format for the base value from an if-chain whose order matters: Attack_Type
        /// first, then Vault or any bPercent call, then time kinds, DPS kinds, hero capacity,
        /// retention time, and finally plain comma formatting. For example, AS with fStat 1.5
        /// becomes MakeCommaNum(1.5, 2) followed by the localized seconds suffix.
        /// </summary>
        public void Init(IconStatKind eStatKind, float fStat, float fStatAdded = 0f, bool bPercent = false)
        {
            m_kStatName.text = UIMgr.GetStatTitleString(eStatKind);

            GameMgr.Icon.SetIcon(m_kStatIcon, eStatKind);

            string szStat = string.Empty;
            // For this kind the float holds a category code. The byte cast drops any fraction
            // before the name lookup.
            if (eStatKind == IconStatKind.Attack_Type)
            {
                szStat = UIMgr.GetAttackTypeString((byte)fStat);
            }
            else if (eStatKind == IconStatKind.Vault || bPercent)
            {
                // Because bPercent is tested here, a percent call for any kind except Attack_Type
                // uses the ratio string, even kinds that the later branches would otherwise
                // format.
                szStat = UIMgr.GetString("MSGV_COMMON_RATIO", fStat.ToString());
            }
            else if (eStatKind == IconStatKind.AffectTime ||
                     eStatKind == IconStatKind.ParalysisTime ||
                     eStatKind == IconStatKind.AS)
            {
                // Time-like kinds are shown with two decimal places plus the seconds string.
                szStat = UIMgr.MakeCommaNum(fStat, 2) + UIMgr.GetString("&(Common_Second)");
            }
            else if (eStatKind == IconStatKind.DPS || eStatKind == IconStatKind.HealDPS)
            {
                szStat = UIMgr.GetDPSString(fStat);
            }
            else if (eStatKind == IconStatKind.HeroCapacity)
            {
                szStat = UIMgr.GetString("MSGV_STAT_HUMANASSEMBLETROOPSHERO", fStat.ToString());
            }
            else if(eStatKind == IconStatKind.AncientTowerRetentionTime)
            {
                // The span between "now plus fStat seconds" and now is formatted by
                // MakeTimeString, which turns a count of seconds into a time string.
                szStat = UIMgr.MakeTimeString(System.DateTime.UtcNow.AddSeconds(fStat) - System.DateTime.UtcNow, 2, false, false);
            }
            else
            {
                // An exact zero is written as the literal "0" instead of going through
                // MakeCommaNum.
                szStat = fStat == 0 ? "0" : UIMgr.MakeCommaNum(fStat);
            }
            m_kStatPoint.text = szStat;

            // An increase of exactly zero hides the AddMark object. Any other value, negative
            // included, is formatted and shown.
            if (fStatAdded == 0f)
                m_kAddedPoint.gameObject.SetActive(false);
            else
            {
                string szStatAdded = string.Empty;
                // The increase uses a shorter chain than the base value. AS, Attack_Type,
                // HeroCapacity and retention time have no case here and fall through to plain
                // comma formatting, and percent increases go through MakeCommaNum instead of
                // ToString.
                if (eStatKind == IconStatKind.Vault || bPercent)
                {
                    szStatAdded = UIMgr.GetString("MSGV_COMMON_RATIO", UIMgr.MakeCommaNum(fStatAdded));
                }
                else if (eStatKind == IconStatKind.AffectTime || eStatKind == IconStatKind.ParalysisTime)
                {
                    szStatAdded = UIMgr.MakeCommaNum(fStatAdded, 2) + UIMgr.GetString("&(Common_Second)");
                }
                else if (eStatKind == IconStatKind.DPS || eStatKind == IconStatKind.HealDPS)
                {
                    szStatAdded = UIMgr.GetDPSString(fStatAdded);
                }
                else
                {
                    szStatAdded = UIMgr.MakeCommaNum(fStatAdded);
                }
                m_kStatPointAdded.text = szStatAdded;

                m_kAddedPoint.gameObject.SetActive(true);
            }

            // Pooled clones start inactive because the template was inactive, so each Init
            // activates the row it fills.
            m_kRoot.SetActive(true);
        }

        /// <summary>
        /// IconResourceKind.Max is the callers' "no resource" default. Only rows given a real
        /// resource kind replace the stat icon set in Init, which is why GetStatFrame calls this
        /// after Init.
        /// </summary>
        public void SetResourceIcon(IconResourceKind eKind, int nIndex = 0)
        {
            if (eKind != IconResourceKind.Max)
                GameMgr.Icon.SetIcon(m_kStatIcon, eKind, nIndex);
        }
    }

    [SerializeField]
    private UILabel m_kDescLabel = null;
    /// <summary>
    /// Buff note for Info mode. AttachInfoStat turns it on at the first row that has a buff bonus
    /// and moves it under the later rows.
    /// </summary>
    [SerializeField]
    private GameObject m_kBuffTextObject = null;
    [SerializeField]
    private UIGrid m_kInfoStatGrid = null;
    /// <summary>
    /// Holds the cost, time and cash-button widgets. SetUpgradeCost shows it and SetUpgradeCaution
    /// hides it; m_kUnUpgradeableLabel is always toggled the opposite way.
    /// </summary>
    [SerializeField]
    private GameObject m_kUpgradeable = null;
    [SerializeField]
    private UILabel m_kUnUpgradeableLabel = null;
    [SerializeField]
    private GameObject m_kCashPosition = null;
    /// <summary>
    /// One fixed frame per money type, never instantiated. AttachMoney and DetachMoney move each
    /// frame between m_kMoneyGrid and the hidden m_kMoneyPool.
    /// </summary>
    [SerializeField]
    private GameObject[] m_kMoneyFrames = new GameObject[MONEY_TYPE_COUNT];
    [SerializeField]
    private GameObject m_kMoneyPool = null;
    [SerializeField]
    private UIGrid m_kMoneyGrid = null;
    /// <summary>
    /// Indexed by money type. SetUpgradeCost rewrites the text and color of every label on each
    /// pass, even for money types whose frame is detached.
    /// </summary>
    [SerializeField]
    private UILabel[] m_kUpgradeMoneyLabel = new UILabel[MONEY_TYPE_COUNT];
    [SerializeField]
    private UILabel m_kUpgradeTimeLabel = null;
    [SerializeField]
    private UIGrid m_kUpgradeStatGrid = null;

    [SerializeField]
    private UIGrid m_kUnlockGrid = null;
    [SerializeField]
    private GameObject m_kUnlockFrame = null;
    [SerializeField]
    private GameObject m_kUnlockObjectPool = null;
    [SerializeField]
    private GameObject m_kUnlockObjectFrame = null;

    private GameObject m_ScreenArea = null;

    /// <summary>
    /// Wraps one icon in the unlock grid. Name and Tooltip keep localization keys that
    /// Callback_UnlockItemClicked passes to UIMgr.GetString when the icon is tapped.
    /// </summary>
    private class UnlockFrameInfo
    {
        GameObject m_kRoot = null;
        UISprite m_kIcon = null;
        UILabel m_kUnlockCountLabel = null;

        public Transform tr
        {
            get
            {
                return (null == m_kRoot) ? null : m_kRoot.transform;
            }
        }
        public string Name
        {
            get; set;
        }
        public string Tooltip
        {
            get; set;
        }
        /// <summary>
        /// Same pattern as StatFrameInfo: the clone is parked under the given parent, and the
        /// prefab must have Icon and Count children.
        /// </summary>
        public UnlockFrameInfo(GameObject root, Transform parent)
        {
            m_kRoot = root;
            tr.parent = parent;
            tr.localScale = Vector3.one;
            tr.localPosition = Vector3.zero;

            m_kIcon = tr.Find("Icon").GetComponent<UISprite>();
            m_kUnlockCountLabel = tr.Find("Count").GetComponent<UILabel>();
        }

        /// <summary>
        /// Object-table rows with Type 0 are shown as "new" with a creature icon and no count. Any
        /// other type is shown with nAddedCount and a structure icon.
        /// </summary>
        public void Init(TableObjectData tbl, int nAddedCount)
        {
            if (tbl.Type == 0)
            {
                m_kUnlockCountLabel.text = UIMgr.GetString("MSGV_STRUCTUREUPGRADEUI_NEW");
                GameMgr.Icon.SetIcon(m_kIcon, IconMgr.Type.Creature, tbl.Icon);
            }
            else
            {
                m_kUnlockCountLabel.text = UIMgr.GetString("MSGV_STRUCTUREUPGRADEUI_NEW_COUNT", nAddedCount);
                GameMgr.Icon.SetIcon(m_kIcon, IconMgr.Type.Structure, tbl.Icon);
            }
            Name = tbl.Name;
            Tooltip = tbl.SimpleTooltip;

            m_kRoot.SetActive(true);
        }

        /// <summary>
        /// Entry for the occupation unlocks, using a fixed common icon and fixed title and
        /// description keys. nAddedCount is how many occupation rows open at the next hall level.
        /// </summary>
        public void Init(int nAddedCount)
        {
            m_kUnlockCountLabel.text = UIMgr.GetString("MSGV_STRUCTUREUPGRADEUI_NEW_COUNT", nAddedCount);
            GameMgr.Icon.SetIcon(m_kIcon, IconMgr.Type.Common, "OccupationUnlock");
            Name = UIMgr.GetString("MSG_BATTLE_OC_TOOLTIP_TITLE");
            Tooltip = UIMgr.GetString("MSG_BATTLE_OC_TOOLTIP_DESC");
            m_kRoot.SetActive(true);
        }
    }
    /// <summary>
    /// The index in this list matches the position in m_kUnlockGrid, because frames are taken at
    /// index = current child count and the grid is emptied before each fill.
    /// </summary>
    private List<UnlockFrameInfo> m_listUnlockPool = new List<UnlockFrameInfo>();
    /// <summary>
    /// Filled by InitData with the player's-race object rows of Type 1 whose CompleteData is
    /// non-zero, keyed by object-table key. SetUnlockData reads it to find per-hall-level count
    /// increases.
    /// </summary>
    private Dictionary<uint, TableObjectData> m_UnlockStructureDic = new Dictionary<uint, TableObjectData>();
    private Dictionary<uint, TableObjectData> m_UnlockCreatureDic = new Dictionary<uint, TableObjectData>();
    /// <summary>
    /// Rewritten on every pass of the SetUpgradeCost loop, so it holds the buff result of the last
    /// money type. Callback_CashUpgradeClick passes it to the cash message box.
    /// </summary>
    private Color m_CostBuffLabelColor = GlobalValue.LABEL_WHITE;

    public enum StructureUpgradeUIMode { Upgrade, Info }
    /// <summary>
    /// Clear reads this field to decide which grids to empty. SetUIMode calls Clear while the field
    /// still holds the previous mode and assigns the new mode afterwards.
    /// </summary>
    public StructureUpgradeUIMode m_eUIMode = StructureUpgradeUIMode.Info;

    /// <summary>
    /// Set by Open. SetUIMode fetches m_kStructure again by this ID each time, so a replaced
    /// structure object after an upgrade is picked up.
    /// </summary>
    private ushort m_uID = 0;
    private StructureBase m_kStructure;
    private string m_StructureName;
    [SerializeField]
    private Transform m_ViewTransfrom = null;
    [SerializeField]
    private UILabel m_kTitleLabel = null;
    [SerializeField]
    private GameObject m_kUpgradeFrame = null;
    [SerializeField]
    private GameObject m_kInfoFrame = null;
    [SerializeField]
    private UISprite m_ViewBGSprite = null;

    private List<StatFrameInfo> m_listStatPool = new List<StatFrameInfo>();
    /// <summary>
    /// Loaded 3D preview. It is removed in Clear and again at the start of LoadObject3DUI, so at
    /// most one is kept.
    /// </summary>
    private ResourceMgr.LoadedObjectStructure m_Structure3DUI;

    /// <summary>
    /// Fills Info mode. The title uses the current level, the stat rows come from SetInfoStat, and
    /// the description comes from the structure table's tooltip key.
    /// </summary>
    private void ShowInfo()
    {
        // Hidden before any rows are added, so only AttachInfoStat can turn it back on for this
        // fill.
        m_kBuffTextObject.SetActive(false);

        m_kTitleLabel.text = UIMgr.MakeLvName(m_kStructure.m_StructureInfo._Lv, m_StructureName);

        TableObjectLvStatData tbl = m_kStructure.m_TableLvStat;
        // Without current-level stats the popup closes and no rows are built.
        if (tbl == null)
        {
            Close();
            return;
        }

        SetInfoStat();
        m_kDescLabel.text = UIMgr.GetString(m_kStructure.m_Table.Tooltip);
    }

    /// <summary>
    /// Adds one Info row whose increase is the total buff bonus on fStat. A stat of zero adds no
    /// row at all. Only four stat kinds map to buff sources; every other kind gets a bonus of 0,
    /// which hides the increase label.
    /// </summary>
    private void AttachInfoStat(IconStatKind eKind, float fStat, bool bPercent = false, IconResourceKind eResourceKind = IconResourceKind.Max, int nIndex = 0)
    {
        if (fStat == 0)
            return;

        //스탯별로 해당 버프 타입 설정
        GlobalBuffType eGlobalBuff = GlobalBuffType.Max;
        // byte.MaxValue and the Max enum values mark "no buff of this category". The branches
        // below pick the global, guild and player buff types and sub-indexes for each supported
        // stat.
        byte uGlobalBuffType1 = byte.MaxValue;
        GuildbuffType eGuildBuffType = GuildbuffType.Max;
        PcBuffType ePcBuffType = PcBuffType.Max;
        byte uPcBuffType1 = byte.MaxValue;
        byte uPcBuffType2 = 0;
        
        if (eKind == IconStatKind.Produce_Output_Per_Hour) 
        { 
            // For production output, the money index selects both the global buff sub-type and the
            // second player-buff sub-type, so each currency's output gets its own bonus.
            eGlobalBuff = GlobalBuffType.StructureMoney; uGlobalBuffType1 = (byte)nIndex;
            eGuildBuffType = GuildbuffType.ProductionMoney;
            ePcBuffType = PcBuffType.Creation_Gold;
            uPcBuffType1 = 0; uPcBuffType2 = (byte)nIndex;
        }
        else if (eKind == IconStatKind.HP) 
        {
            eGlobalBuff = GlobalBuffType.CreatureHP; uGlobalBuffType1 = 0;
            eGuildBuffType = GuildbuffType.CreatureHP;
            ePcBuffType = PcBuffType.Creature_HP;
            uPcBuffType1 = 1; 
        }
        else if (eKind == IconStatKind.DPS) 
        { 
            // DPS reuses the CreatureHP global and guild categories, telling them apart from HP
            // only by the global sub-index 1 and the player sub-index 0.
            eGlobalBuff = GlobalBuffType.CreatureHP; uGlobalBuffType1 = 1;
            eGuildBuffType = GuildbuffType.CreatureHP;
            ePcBuffType = PcBuffType.Creature_HP;
            uPcBuffType1 = 0; 
        }
        else if (eKind == IconStatKind.SkillMana) 
        { 
            eGlobalBuff = GlobalBuffType.SkillMP; uGlobalBuffType1 = 2;
            ePcBuffType = PcBuffType.Skill_MP;
            uPcBuffType1 = 2; 
        }

        //해당스탯 저장
        bool bIsBuff = false;
        float accumulatedAdded = 0;
        // The global bonus is fStat times the accumulated value. For example, fStat 1000 with an
        // accumulated value of 0.1 gives 100.
        if (eGlobalBuff != GlobalBuffType.Max)
        {
            float accumulated = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(eGlobalBuff, uGlobalBuffType1);

            accumulatedAdded = fStat * accumulated;
        }

        //만약 길드버프 있으면 그값도 계산
        if (eGuildBuffType != GuildbuffType.Max)
        {
            // The guild bonus is added on top of the global one. Continuing the example, 0.05 adds
            // 50 for a total of 150 before player buffs.
            float accumulated = GameMgr.PcOwn.m_GuildBuff.GetAccumulatedPercent(eGuildBuffType);

            accumulatedAdded += fStat * accumulated;
        }

        //만약 선행 효과있으면 그값도 계산
        if (ePcBuffType != PcBuffType.Max)
        {
            // The player-buff manager adds its part into accumulatedAdded through the ref
            // argument, with fStat passed as a decimal.
            GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(ePcBuffType, uPcBuffType1, uPcBuffType2, (decimal)fStat, ref accumulatedAdded);
        }

        // Only a positive total counts as a buff. A zero or negative total leaves the buff note as
        // it is.
        bIsBuff = accumulatedAdded > 0f;


        //스탯 생성
        int nGridChild = m_kInfoStatGrid.transform.childCount;
        // The pool index is the grid's current child count, so after a Clear the rows reuse pool
        // entries 0, 1, 2 and so on in order.
        var trNewStat = GetStatFrame(nGridChild, eKind, fStat, accumulatedAdded, bPercent, eResourceKind, nIndex);
        m_kInfoStatGrid.AddChild(trNewStat);


        //버프 텍스트 처리
        if (!m_kBuffTextObject.activeSelf)
        {
            // Once the note is active it stays active for the rest of this fill; a later row
            // without a buff cannot turn it off.
            m_kBuffTextObject.SetActive(bIsBuff);
        }

        // While the note is active it is moved after every row, so it ends up placed from the last
        // row added, not the first row that had a buff.
        if (m_kBuffTextObject.activeSelf)
        {
            var posY_grid = m_kInfoStatGrid.transform.localPosition.y;
            var posY_buff = trNewStat.localPosition.y;

            var pos_buff = m_kBuffTextObject.transform.localPosition;
            // Grid y plus the row's local y minus 50. For example, a grid at y 100 and a row at y
            // -60 put the note at y -10.
            pos_buff.y = posY_grid + (posY_buff - 50f);

            m_kBuffTextObject.transform.localPosition = pos_buff;
        }
    }

    /// <summary>
    /// Builds the Info rows from the current level's stat table. An HP row comes first unless the
    /// structure is unbeatable or an Armory, and the structure kind then selects the rest.
    /// </summary>
    private void SetInfoStat()
    {
        TableObjectLvStatData tblLv = m_kStructure.m_TableLvStat;

        // The unbeatable flag is read from the table's Option bit mask.
        if ((BitMask.IsSet(m_kStructure.m_Table.Option, (int)STRUCTURE_OPTION.OPTION_UNBEATABLE) == false) &&
            m_kStructure.m_Table.Kind != (byte)StructureKind.Armory)
        {
            AttachInfoStat(IconStatKind.HP, tblLv.HP);
        }

        // Kinds with no case here, and OffenceCreature with its empty case, add no rows beyond HP.
        switch(m_kStructure.m_Table.Kind)
        {
            case (byte)StructureKind.TownHall:
                {
                    for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
                    {
                        // One capacity row per money type, each with the Gold icon at that index.
                        // Capacities of zero are skipped inside AttachInfoStat.
                        AttachInfoStat(IconStatKind.Store_Capacity, tblLv.MoneyCapacity[it], false, IconResourceKind.Gold, it);
                    }
                }
                break;
            case (byte)StructureKind.Worker:
                {
                    AttachInfoStat(IconStatKind.Builder, tblLv.Capacity);
                    if (m_kStructure.m_Table.Race == (byte)RaceType.Elf)
                    {
                        // Uses Atk, or SAtk when Atk is zero. Heal DPS is attack times AS divided
                        // by 120; for example, 30 × 60 / 120 = 15.
                        int nAttackValue = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                        AttachInfoStat(IconStatKind.HealDPS, (float)nAttackValue * tblLv.AS / 120.0f);
                    }
                    else if (m_kStructure.m_Table.Race == (byte)RaceType.Dark)
                    {
                        // Skill values are looked up at the skill TID plus the current level, so
                        // each skill's per-level rows are keyed consecutively after its TID.
                        var skillTable = GameMgr.TableSkill.Get(m_kStructure.m_TableObjectAI.SkillTID[0]);//유닛마다 자폭 스킬 당 하나만 사용
                        var skillValue = GameMgr.TableSkillValue.Get(skillTable.TID + m_kStructure.m_Info._Lv);

                        int nAttackValue = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                        AttachInfoStat(IconStatKind.SuicideDamage, skillValue.Value, true);
                    }
                }
                break;
            case (byte)StructureKind.AdvancedMoney:
                {
                    // The money type comes from the StructureProduce subclass. An AdvancedMoney
                    // structure of any other class makes the as-cast null and this line throws.
                    int it = (int)(m_kStructure as StructureProduce).m_eMoneyType;

                    AttachInfoStat(IconStatKind.Produce_Capacity, tblLv.MoneyCapacity[it], false, IconResourceKind.Gold, it);
                    AttachInfoStat(IconStatKind.Produce_Output_Per_Hour, (float)tblLv.Output, false, IconResourceKind.Gold, it);
                }
                break;
            case (byte)StructureKind.Store:
                {
                    for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
                    {
                        AttachInfoStat(IconStatKind.Store_Capacity, tblLv.MoneyCapacity[it], false, IconResourceKind.Gold, it);
                    }

                    // The vault row is only considered for a positive capacity, and it is
                    // formatted as a ratio by StatFrameInfo.Init.
                    if (tblLv.Capacity > (uint)0)
                    {
                        AttachInfoStat(IconStatKind.Vault, tblLv.Capacity);
                    }
                }
                break;
            case (byte)StructureKind.Housing:
                {
                    AttachInfoStat(IconStatKind.Capacity, (float)tblLv.Capacity);
                }
                break;
            case (byte)StructureKind.OffenceCreature:
                {
                }
                break;
            case (byte)StructureKind.Defence:
                {
                    // Example: attack 40 and AS 60 give dps 40 × 60 / 120 = 20 and an attack-speed
                    // value of 120 / 60 = 2.
                    int atkVal = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                    float dps = (float)atkVal * tblLv.AS / 120.0f;
                    float atkSpeed = 120f / tblLv.AS;

                    // Some structure TIDs override the default DPS and AS pair, with fixed factors
                    // or extra skill rows.
                    switch (m_kStructure.m_Table.TID)
                    {
                        case 80700:
                            AttachInfoStat(IconStatKind.DPS, dps);
                            AttachInfoStat(IconStatKind.AS, atkSpeed);

                            {
                                var skillTable = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//슬로우 인덱스 0
                                var skillValue = GameMgr.TableSkillValue.Get(skillTable.TID + m_kStructure.m_Info._Lv);
                                AttachInfoStat(IconStatKind.AffectTime, skillValue.AffectTime);
                            }
                            break;
                        case 180100:
                            {
                                // These TIDs show attack × 10 as DPS and a fixed AS of 0.1,
                                // without using the table's AS.
                                float affectValue = 10f;

                                AttachInfoStat(IconStatKind.DPS, atkVal * affectValue);
                                AttachInfoStat(IconStatKind.AS, 0.1f);
                            }
                            break;
                        case 180500:
                            // DPS is multiplied by the bullet count from the structure's bullet
                            // table.
                            AttachInfoStat(IconStatKind.DPS, dps * m_kStructure.m_TableBullet.BulletCount);
                            AttachInfoStat(IconStatKind.AS, atkSpeed);
                            break;
                        case 180700:
                            AttachInfoStat(IconStatKind.DPS, dps);
                            AttachInfoStat(IconStatKind.AS, atkSpeed);
                            {
                                var skillTable = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//기절 스킬 인덱스 0
                                var skillValue = GameMgr.TableSkillValue.Get(skillTable.TID + m_kStructure.m_Info._Lv);
                                AttachInfoStat(IconStatKind.ParalysisTime, skillValue.AffectTime);
                            }
                            break;
                        case 280300:
                            {
                                float affectValue = 10f;

                                AttachInfoStat(IconStatKind.DPS, atkVal * affectValue);
                                AttachInfoStat(IconStatKind.AS, 0.1f);
                            }
                            break;
                        case 280500:
                            AttachInfoStat(IconStatKind.DPS, dps * 3);//3발 사격
                            AttachInfoStat(IconStatKind.AS, atkSpeed);
                            break;
                        case 280700:
                            AttachInfoStat(IconStatKind.DPS, dps);
                            AttachInfoStat(IconStatKind.AS, atkSpeed);
                            {
                                var skillTable = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//기절 스킬 인덱스 0
                                var skillValue = GameMgr.TableSkillValue.Get(skillTable.TID + m_kStructure.m_Info._Lv);
                                AttachInfoStat(IconStatKind.AffectTime, skillValue.AffectTime);

                                // Mathf.Abs shows the size of the debuff, so a negative table
                                // value appears as a positive percentage.
                                AttachInfoStat(IconStatKind.AS_DeBuff, Mathf.Abs(skillValue.Value), true);

                                skillTable = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[1]);//스킬 인덱스 1
                                skillValue = GameMgr.TableSkillValue.Get(skillTable.TID + m_kStructure.m_Info._Lv);
                                AttachInfoStat(IconStatKind.Speed_DeBuff, Mathf.Abs(skillValue.Value), true);
                            }
                            break;

                        default:
                            AttachInfoStat(IconStatKind.DPS, dps);
                            AttachInfoStat(IconStatKind.AS, atkSpeed);
                            break;
                    }
                }
                break;
            case (byte)StructureKind.HeroParkinglot:
                {
                    AttachInfoStat(IconStatKind.SkillMana, (float)tblLv.Capacity);
                }
                break;
            case (byte)StructureKind.HeroHoming:
                {
                    // Always shows a capacity of 1, formatted through the hero-capacity message.
                    AttachInfoStat(IconStatKind.HeroCapacity, 1);
                }
                break;

            case (byte)StructureKind.Armory:
                {
                    // Armory rows depend on race. Human shows attack; Elf shows the main skill's
                    // duration and slow plus the added skills; every other race shows an
                    // attack-percent row plus flat attack rows.
                    if (m_kStructure.m_Table.Race == (byte)RaceType.Human)//풀업기
                    {
                        int nAttackValue = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                        AttachInfoStat(IconStatKind.Attack, nAttackValue);
                    }
                    else if (m_kStructure.m_Table.Race == (byte)RaceType.Elf)//슬로우주술진
                    {
                        // These read the structure's own skill value row, not a lookup by TID plus
                        // level.
                        AttachInfoStat(IconStatKind.AffectTime, m_kStructure.m_TableSkillValue.AffectTime);
                        AttachInfoStat(IconStatKind.Speed_DeBuff, Mathf.Abs(m_kStructure.m_TableSkillValue.Value), true);

                        // For added skills, the value row is looked up at the added-skill TID plus
                        // level. A missing row is skipped, and index 0 is shown as a duration
                        // while later indexes are shown as percentage slows.
                        for (int it = 0; it < m_kStructure.m_TableSkill.AddSkillTID.Count; it++)
                        {
                            var tblSkillValue = GameMgr.TableSkillValue.Get(m_kStructure.m_TableSkill.AddSkillTID[it] + m_kStructure.m_Info._Lv);
                            
                            if (tblSkillValue != null)
                                AttachInfoStat((it == 0 ? IconStatKind.AffectTime : IconStatKind.Speed_DeBuff), Mathf.Abs(tblSkillValue.Value), it == 0 ? false : true);
                        }
                    }

                    else//공격력 버프
                    {
                        // Shown as a percent row. Each added skill that has a value row then adds
                        // a flat Attack row.
                        AttachInfoStat(IconStatKind.Attack_Per, m_kStructure.m_TableSkillValue.Value, true);

                        for (int it = 0; it < m_kStructure.m_TableSkill.AddSkillTID.Count; it++)
                        {
                            var tblSkillValue = GameMgr.TableSkillValue.Get(m_kStructure.m_TableSkill.AddSkillTID[it] + m_kStructure.m_Info._Lv);

                            if (tblSkillValue != null)
                                AttachInfoStat(IconStatKind.Attack, tblSkillValue.Value);
                        }
                    }
                }
                break;
            case (byte)StructureKind.Hero:
                {
                    AttachInfoStat(IconStatKind.Guild_Capacity, tblLv.Capacity);
                }
                break;

            case (byte)StructureKind.AncientMoney:
                {
                    AttachInfoStat(IconStatKind.AncientTowerCapacity, tblLv.Capacity);
                }
                break;
            case (byte)StructureKind.AncientTower:
                {
                    int atkVal = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                    float atkSpeed = 120f / tblLv.AS;

                    AttachInfoStat(IconStatKind.Attack, atkVal);
                    AttachInfoStat(IconStatKind.AS, atkSpeed);

                    // An actual StructureAncientTower shows its live remaining seconds. Otherwise
                    // the table's Output is used as the retention time.
                    StructureAncientTower kStructureA = m_kStructure as StructureAncientTower;
                    if (kStructureA != null)
                    {
                        AttachInfoStat(IconStatKind.AncientTowerRetentionTime, kStructureA.m_StructureInfo._DeletedRemainSec);
                    }
                    else
                    {
                        AttachInfoStat(IconStatKind.AncientTowerRetentionTime, tblLv.Output);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Returns true only when the popup is in Info mode showing an ancient tower whose ID and TID
    /// both equal the given info's.
    /// </summary>
    public bool IsMatchAncientTowerInfo(StructureInfo info)
    {
        if(!m_eUIMode.Equals(StructureUpgradeUIMode.Info))
        {
            return false;
        }

        StructureAncientTower kStructure = m_kStructure as StructureAncientTower;
        if(kStructure == null)
        {
            return false;
        }

        StructureInfo kTargetInfo = kStructure.m_StructureInfo;
        if(!kTargetInfo._ID.Equals(info._ID))
        {
            return false;
        }

        if(!kTargetInfo._TID.Equals(info._TID))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Fills the cost panel. For each money type it shows or hides the frame, applies the town-hall
    /// condition buff to the required amount, colors the label red when the player cannot afford
    /// it, and keeps the buffed amount for the cash estimate.
    /// </summary>
    private void SetUpgradeCost()
    {
        bool bBuff = false;
        Color _textColor = GlobalValue.LABEL_WHITE;
        ulong[] kLastMoney = new ulong[MONEY_TYPE_COUNT];

        for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
        {
            // A zero requirement sends the frame back to the pool, so the grid only lays out the
            // currencies that are actually needed.
            if (m_kStructure.m_TableNextLvStat.ReqMoney[it] == 0)
                DetachMoney(it);
            else
                AttachMoney(it);

            var estimatedUpgradeCost = m_kStructure.m_TableNextLvStat.ReqMoney[it];
            // The required amount is adjusted through ref. The returned flag decides whether the
            // cost is shown in the positive color.
            bBuff = GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.Condition_TownHall, 0, 0, ref estimatedUpgradeCost);

            // Affordable amounts are white, or the positive color when buffed. Anything else the
            // money manager reports makes the label red.
            if (MoneyMgr.FailedReasonFlag.NoProblem == GameMgr.Money.IsHavingEnoughMoney(estimatedUpgradeCost, it))
                _textColor = bBuff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
            else
                _textColor = GlobalValue.LABEL_RED;

            m_CostBuffLabelColor = bBuff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;

            // The buffed amounts, not the raw table values, feed the cash estimate below.
            kLastMoney[it] = estimatedUpgradeCost;
            m_kUpgradeMoneyLabel[it].text = UIMgr.MakeCommaNum(estimatedUpgradeCost);
            m_kUpgradeMoneyLabel[it].color = _textColor;
        }

        // The opposite toggle of SetUpgradeCaution.
        m_kUnUpgradeableLabel.gameObject.SetActive(false);
        m_kUpgradeable.SetActive(true);

        int _time = (int)m_kStructure.m_TableNextLvStat.BuildTime;
        _textColor = GlobalValue.LABEL_WHITE;
        m_kUpgradeTimeLabel.text = UIMgr.SecToTimeText(_time);
        m_kUpgradeTimeLabel.color = _textColor;

        uint nCashMoney = 0;
        uint nCash = 0;

        // The cash estimate combines the table's cash requirement, the buffed money amounts, the
        // next level's build time (passed as both time arguments) and its worker requirement.
        MoneyMgr.ResourceParam _param = new MoneyMgr.ResourceParam
        {
            Cash = m_kStructure.m_TableNextLvStat.ReqCash,
            Money = new MoneyMgr.MoneyParam(kLastMoney),
            Time = new MoneyMgr.TimeParam((uint)_time, (uint)_time),
            Worker = new MoneyMgr.WorkerParam(m_kStructure.m_TableNextLvStat.ReqWorker, (uint)_time)
        };
        GameMgr.Money.GetNeedCashAmount(_param, out nCashMoney, out nCash);

        // bBuff still holds the last money type's result here, and that decides the cash label
        // color.
        _textColor = (bBuff) ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
        UIMgr.SetCashLabel(m_kCashPosition, nCashMoney, nCash, _textColor);
    }

    /// <summary>
    /// Shows the blocking reason with a fixed priority: max level, then hall level, then player
    /// level. Any other reason leaves the label text as it was.
    /// </summary>
    private void SetUpgradeCaution()
    {
        m_kUnUpgradeableLabel.gameObject.SetActive(true);
        m_kUpgradeable.SetActive(false);

        // The reasons are flags in m_eUpgradeFalseReason, which IsUpgradeable refreshes in
        // ShowUpgrade.
        if (BitMask.IsSet(m_kStructure.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.AlreadyMaxLevel))
        {
            m_kUnUpgradeableLabel.text = UIMgr.GetString("MSG_UPGRADE_MAXLEVEL");
        }
        else if (BitMask.IsSet(m_kStructure.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughHallLevel))
        {
            RaceType eRace = (RaceType)m_kStructure.m_Table.Race;

            //TownHall
            string strStructureName = UIMgr.GetString(string.Format("&(OBJTBL_NAME_STRUCTURE_{0}TOWNHALL)", eRace.ToString().ToUpper()));

            // The town-hall name key is built from the race enum name in upper case; for example,
            // RaceType.Elf gives "&(OBJTBL_NAME_STRUCTURE_ELFTOWNHALL)". The required hall level
            // comes from the next level's LimitLevel.
            m_kUnUpgradeableLabel.text = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_LEVEL_LIMIT", m_kStructure.m_TableNextLvStat.LimitLevel, strStructureName);
        }
        else if (BitMask.IsSet(m_kStructure.m_eUpgradeFalseReason, StructureBase.UpgradeFalseReason.NotEnoughPcLevel))
        {
            // Searches for the first player level whose hall cap exceeds the current hall level.
            ushort nHallLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall);

            // Scans from the current player level up to 98. For example, with hall level 5 and
            // rows 10, 11 and 12 having HallLvMax 5, 5 and 6, the loop stops at row 12 and shows
            // that row's TID.
            for (byte uLv = GameMgr.PcOwn.PcLv; uLv < 99; uLv++)
            {
                var tblPcData = GameMgr.Table.GetPcLvUpData(uLv);
                // A missing level row ends the method and leaves the label text unchanged.
                if (tblPcData == null)
                    return;

                if (tblPcData.HallLvMax > nHallLv)
                {
                    ushort pcLvLimit = tblPcData.TID;
                    m_kUnUpgradeableLabel.text = UIMgr.GetString("MSGV_STRUCTUREUPGRADEUI_NOT_ENOUGH_PCLEVEL", pcLvLimit);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills Upgrade mode. The title shows the next level, the cost or caution panel is chosen, and
    /// the stat rows with their increases are always built.
    /// </summary>
    private void ShowUpgrade()
    {
        m_kTitleLabel.text = UIMgr.GetString("MSGV_STRUCTUREUPGRADEUI_TITLE_UPGRADE", m_StructureName, m_kStructure.m_StructureInfo._Lv + 1);

        TableObjectLvStatData tbl = m_kStructure.m_TableLvStat;
        if (tbl == null)
        {
            Close();
            return;
        }

        // Called for its side effect of refreshing m_eUpgradeFalseReason; the returned bool is not
        // needed here.
        m_kStructure.IsUpgradeable();
        StructureBase.UpgradeFalseReason eFlag = m_kStructure.m_eUpgradeFalseReason;
        // Money and worker shortages are removed from a copy of the flags, so they still show the
        // cost panel, where red labels and the cash option deal with them. Only the other reasons
        // switch to the caution text.
        BitMask.Unset(ref eFlag, StructureBase.UpgradeFalseReason.NotEnoughMoney);
        BitMask.Unset(ref eFlag, StructureBase.UpgradeFalseReason.NotEnoughWorker);

        // Success is the value left when no blocking flag remains.
        if (eFlag == StructureBase.UpgradeFalseReason.Success)
        {
            SetUpgradeCost();
        }
        else
        {
            SetUpgradeCaution();
        }

        SetUpgradeStat();
    }

    /// <summary>
    /// Adds one Upgrade row. It is skipped when both the base value and the increase are zero,
    /// except for Attack_Type rows.
    /// </summary>
    private void AttachUpgradeStat(IconStatKind eKind, float fStat, float fStatAdded, bool bPercent = false, IconResourceKind eResourceKind = IconResourceKind.Max, int nIndex = 0)
    {
        // A row with a zero base but a non-zero increase is still shown.
        if (fStat == 0 && fStatAdded == 0 && eKind != IconStatKind.Attack_Type)
            return;

        int nGridChild = m_kUpgradeStatGrid.transform.childCount;
        m_kUpgradeStatGrid.AddChild(GetStatFrame(nGridChild, eKind, fStat, fStatAdded, bPercent, eResourceKind, nIndex));
    }

    /// <summary>
    /// Builds the Upgrade rows. Each increase is the next level's value minus the current one, or
    /// zero at the user's max level. Town halls show their unlocks instead of stat rows, and an Exp
    /// row comes last.
    /// </summary>
    private void SetUpgradeStat()
    {
        TableObjectLvStatData tblLv = m_kStructure.m_TableLvStat;
        TableObjectLvStatData tblNextLv = m_kStructure.m_TableNextLvStat;
        // At the user's max level every increase is forced to zero, so the rows show only current
        // values.
        bool bAddNextValue = !(m_kStructure.IsUserMaxLv());

        // Unlike Info mode, Armory structures are not excluded from the HP row here.
        if ((BitMask.IsSet(m_kStructure.m_Table.Option, (int)STRUCTURE_OPTION.OPTION_UNBEATABLE) == false))
        {
            AttachUpgradeStat(IconStatKind.HP, tblLv.HP, bAddNextValue ? tblNextLv.HP - tblLv.HP : 0);
        }

        switch (m_kStructure.m_Table.Kind)
        {
            case (byte)StructureKind.TownHall:
                {
                    // The unlock grid is only used for town halls. Clear hides m_kUnlockFrame
                    // again when leaving Upgrade mode.
                    SetUnlockData();
                }
                break;
            case (byte)StructureKind.Worker:
                {
                    if (m_kStructure.m_Table.Race == (byte)RaceType.Elf)
                    {
                        int nAttackValue = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                        float fHealDPS = (float)nAttackValue * tblLv.AS / 120.0f;
                        nAttackValue = (tblNextLv.Atk == 0) ? tblNextLv.SAtk : tblNextLv.Atk;
                        float fHealDPSNext = (float)nAttackValue * tblNextLv.AS / 120.0f;
                        AttachUpgradeStat(IconStatKind.HealDPS, fHealDPS, fHealDPSNext - fHealDPS);
                    }
                    else if (m_kStructure.m_Table.Race == (byte)RaceType.Dark)
                    {
                        var tblSkill = GameMgr.TableSkill.Get(m_kStructure.m_TableObjectAI.SkillTID[0]);//유닛마다 자폭 스킬 당 하나만 사용
                        var tblSkillVal = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv);
                        var tblSkillValueNext = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv + 1);

                        AttachUpgradeStat(IconStatKind.SuicideDamage, tblSkillVal.Value, bAddNextValue ? tblSkillValueNext.Value - tblSkillVal.Value : 0f, true);
                    }
                }
                break;
            case (byte)StructureKind.AdvancedMoney:
                {
                    int it = (int)(m_kStructure as StructureProduce).m_eMoneyType;

                    // The difference between next and current capacity for this money type is cast
                    // to int before it is passed as the increase.
                    int value = (bAddNextValue) ? (int)(tblNextLv.MoneyCapacity[it] - tblLv.MoneyCapacity[it]) : 0;
                    AttachUpgradeStat(IconStatKind.Produce_Capacity, tblLv.MoneyCapacity[it], value, false, IconResourceKind.Gold, it);

                    value = (int)((bAddNextValue) ? tblNextLv.Output - tblLv.Output : 0);
                    AttachUpgradeStat(IconStatKind.Produce_Output_Per_Hour, (float)tblLv.Output, value, false, IconResourceKind.Gold, it);
                }
                break;
            case (byte)StructureKind.Store:
                {
                    int addedValue = 0;
                    for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
                    {
                        addedValue = (bAddNextValue) ? (int)(tblNextLv.MoneyCapacity[it] - tblLv.MoneyCapacity[it]) : 0;
                        AttachUpgradeStat(IconStatKind.Store_Capacity, tblLv.MoneyCapacity[it], addedValue, false, IconResourceKind.Gold, it);
                    }

                    // The vault row needs both a next level and a positive next-level capacity.
                    if (bAddNextValue && tblNextLv.Capacity > (uint)0)
                    {
                        addedValue = (int)(tblNextLv.Capacity - tblLv.Capacity);
                        AttachUpgradeStat(IconStatKind.Vault, tblLv.Capacity, addedValue);
                    }
                }
                break;
            case (byte)StructureKind.Housing:
                {
                    int value = (int)((bAddNextValue) ? tblNextLv.Capacity - tblLv.Capacity : 0);
                    AttachUpgradeStat(IconStatKind.Capacity, (float)tblLv.Capacity, value);
                }
                break;
            case (byte)StructureKind.OffenceCreature:
                {
                }
                break;
            case (byte)StructureKind.Defence:
                {
                    int atkVal = (tblLv.Atk == 0) ? tblLv.SAtk : tblLv.Atk;
                    int atkValNext = (tblNextLv.Atk == 0) ? tblNextLv.SAtk : tblNextLv.Atk;
                    float dps = (float)atkVal * tblLv.AS / 120.0f;
                    // Example: attack 40 to 50 at AS 60 both levels gives dps 20 and dpsAdded 25 −
                    // 20 = 5.
                    float dpsAdded = (bAddNextValue) ? ((float)atkValNext * tblNextLv.AS / 120.0f) - dps : 0;

                    switch (m_kStructure.m_Table.TID)
                    {
                        case 80700:
                            AttachUpgradeStat(IconStatKind.DPS, dps, dpsAdded);
                            {
                                var tblSkill = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//슬로우 인덱스 0
                                var tblSkillVal = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv);
                                var tblSkillValueNext = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv + 1);

                                // dpsAdded is reused to hold the skill's duration increase, and
                                // the row only appears when that increase is positive.
                                dpsAdded = (bAddNextValue) ? tblSkillValueNext.AffectTime - tblSkillVal.AffectTime : 0;
                                if (dpsAdded > 0)
                                    AttachUpgradeStat(IconStatKind.AffectTime, tblSkillVal.AffectTime, dpsAdded);
                            }
                            break;
                        case 180100:
                            {
                                float affectValue = 10f;

                                var attackValNext = atkValNext;
                                float pureDps = atkVal;
                                // Raw attack difference, then both values multiplied by 10. For
                                // example, attack 40 to 50 gives 400 with an increase of 100.
                                float pureDpsAdded = (bAddNextValue) ? attackValNext - pureDps : 0;

                                pureDps *= affectValue;
                                pureDpsAdded *= affectValue;
                                AttachUpgradeStat(IconStatKind.DPS, pureDps, pureDpsAdded);
                            }
                            break;
                        case 180500:
                            AttachUpgradeStat(IconStatKind.DPS, dps * m_kStructure.m_TableBullet.BulletCount, dpsAdded * m_kStructure.m_TableBullet.BulletCount);
                            break;
                        case 180700:
                            AttachUpgradeStat(IconStatKind.DPS, dps, dpsAdded);
                            {
                                var tblSkill = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//기절 스킬 인덱스 0
                                var tblSkillVal = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv);
                                var tblSkillValueNext = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv + 1);

                                dpsAdded = (bAddNextValue) ? tblSkillValueNext.AffectTime - tblSkillVal.AffectTime : 0;
                                if(dpsAdded > 0)
                                    AttachUpgradeStat(IconStatKind.ParalysisTime, tblSkillVal.AffectTime, dpsAdded);
                            }
                            break;
                        case 280300:
                            {
                                float affectValue = 10f;

                                var attackValNext = atkValNext;
                                float pureDps = atkVal;
                                float pureDpsAdded = (bAddNextValue) ? attackValNext - pureDps : 0;

                                pureDps *= affectValue;
                                pureDpsAdded *= affectValue;
                                AttachUpgradeStat(IconStatKind.DPS, pureDps, pureDpsAdded);

                                {
                                    // Extra row for this TID: the current skill value × 10, with
                                    // the next level's row looked up at the skill TID plus level
                                    // plus one. It is shown only when the increase is positive.
                                    var AddedValue = m_kStructure.m_TableSkillValue.Value * affectValue;
                                    var tblSkillValueNext = GameMgr.TableSkillValue.Get(m_kStructure.m_TableSkill.TID + m_kStructure.m_Info._Lv + 1);
                                    var AddedValueNext = (bAddNextValue) ? (tblSkillValueNext.Value - m_kStructure.m_TableSkillValue.Value) * affectValue : 0;

                                    if(AddedValueNext > 0)
                                        AttachUpgradeStat(IconStatKind.AddDamageBySec, AddedValue, AddedValueNext);
                                }
                            }
                            break;
                        case 280500:
                            AttachUpgradeStat(IconStatKind.DPS, dps * 3, dpsAdded * 3);//3발 사격
                            break;
                        case 280700:
                            AttachUpgradeStat(IconStatKind.DPS, dps, dpsAdded);
                            {
                                var tblSkill = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[0]);//스킬 인덱스 0
                                var tblSkillVal = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv);
                                var tblSkillValueNext = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv + 1);

                                AttachUpgradeStat(IconStatKind.AffectTime, tblSkillVal.AffectTime, bAddNextValue ? tblSkillValueNext.AffectTime - tblSkillVal.AffectTime : 0);


                                dpsAdded = (bAddNextValue) ? tblSkillValueNext.Value - tblSkillVal.Value : 0;
                                if (dpsAdded > 0)
                                    AttachUpgradeStat(IconStatKind.AS_DeBuff, Mathf.Abs(tblSkillVal.Value), Mathf.Abs(dpsAdded), true);
                            }
                            {
                                var tblSkill = GameMgr.TableSkill.Get(m_kStructure.m_TableSkill.AddSkillTID[1]);//스킬 인덱스 1
                                var tblSkillVal = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv);
                                var tblSkillValueNext = GameMgr.TableSkillValue.Get(tblSkill.TID + m_kStructure.m_Info._Lv + 1);

                                dpsAdded = (bAddNextValue) ? tblSkillValueNext.Value - tblSkillVal.Value : 0;
                                if (dpsAdded > 0)
                                    AttachUpgradeStat(IconStatKind.Speed_DeBuff, Mathf.Abs(tblSkillVal.Value), Mathf.Abs(dpsAdded), true);
                            }
                            break;

                        default:
                            AttachUpgradeStat(IconStatKind.DPS, dps, dpsAdded);
                            break;
                    }
                }
                break;
            case (byte)StructureKind.HeroParkinglot:
                {
                    int value = (int)((bAddNextValue) ? tblNextLv.Capacity - tblLv.Capacity : 0);
                    AttachUpgradeStat(IconStatKind.SkillMana, (float)tblLv.Capacity, value);
                }
                break;
            case (byte)StructureKind.Hero:
                {
                    int value = (int)((bAddNextValue) ? tblNextLv.Capacity - tblLv.Capacity : 0);
                    AttachUpgradeStat(IconStatKind.Guild_Capacity, (float)tblLv.Capacity, value);
                }
                break;
            case (byte)StructureKind.AncientMoney:
                {
                    int value = (int)((bAddNextValue) ? tblNextLv.Capacity - tblLv.Capacity : 0);
                    AttachUpgradeStat(IconStatKind.AncientTowerCapacity, (float)tblLv.Capacity, value);
                }
                break;
        }

        // The next level's Exp is shown as a plain value with no increase, after every other row.
        if (bAddNextValue)
        {
            AttachUpgradeStat(IconStatKind.Exp, (float)tblNextLv.Exp, 0);
        }
    }

    /// <summary>
    /// Resets the frame's transform and puts it back into the money grid.
    /// </summary>
    private void AttachMoney(int moneyType)
    {
        m_kMoneyFrames[moneyType].transform.localPosition = Vector3.zero;
        m_kMoneyFrames[moneyType].transform.localScale = Vector3.one;
        m_kMoneyGrid.AddChild(m_kMoneyFrames[moneyType].transform);
    }

    /// <summary>
    /// Removes the frame from the grid and parks it under the hidden money pool with its transform
    /// reset, the reverse of AttachMoney.
    /// </summary>
    private void DetachMoney(int moneyType)
    {
        m_kMoneyGrid.RemoveChild(m_kMoneyFrames[moneyType].transform);
        m_kMoneyFrames[moneyType].transform.parent = m_kMoneyPool.transform;
        m_kMoneyFrames[moneyType].transform.localScale = Vector3.one;
        m_kMoneyFrames[moneyType].transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Occupation entry. The list grows by one clone, placed under the hidden pool, when the index
    /// goes past its end; the caller's AddChild then moves the frame into the grid.
    /// </summary>
    private Transform GetUnlockFrame(int nPoolIndex, int nAddedCount)
    {
        // Indexes are requested as the grid's child count, so the list grows at most one entry per
        // call.
        if (m_listUnlockPool.Count <= nPoolIndex)
            m_listUnlockPool.Add(new UnlockFrameInfo(Instantiate(m_kUnlockObjectFrame) as GameObject, m_kUnlockObjectPool.transform));

        m_listUnlockPool[nPoolIndex].tr.localPosition = Vector3.zero;
        m_listUnlockPool[nPoolIndex].tr.localScale = Vector3.one;
        m_listUnlockPool[nPoolIndex].Init(nAddedCount);

        return m_listUnlockPool[nPoolIndex].tr;
    }

    private Transform GetUnlockFrame(int nPoolIndex, TableObjectData tbl, int nAddedCount)
    {
        if (m_listUnlockPool.Count <= nPoolIndex)
            m_listUnlockPool.Add(new UnlockFrameInfo(Instantiate(m_kUnlockObjectFrame) as GameObject, m_kUnlockObjectPool.transform));

        m_listUnlockPool[nPoolIndex].tr.localPosition = Vector3.zero;
        m_listUnlockPool[nPoolIndex].tr.localScale = Vector3.one;
        m_listUnlockPool[nPoolIndex].Init(tbl, nAddedCount);

        return m_listUnlockPool[nPoolIndex].tr;
    }

    /// <summary>
    /// Fills the unlock grid for the next hall level in a fixed order: occupation entry first, then
    /// structure count increases, then newly opened creatures. Callback_UnlockItemClicked relies on
    /// this order matching the pool indexes.
    /// </summary>
    private void SetUnlockData()
    {
        m_kUnlockFrame.SetActive(true);
        int nHallLv = GameMgr.PcOwn.GetStructureLevel(StructureKind.TownHall);

        // Counts the occupation table rows whose OpenHallLv is the current hall level plus one.
        int addedAmount = GameMgr.TableBattleOccupation._dicData
            .Count(d => d.Value.OpenHallLv == nHallLv + 1);

        // The occupation entry is only added when at least one row opens.
        if (0 < addedAmount)
            m_kUnlockGrid.AddChild(GetUnlockFrame(m_kUnlockGrid.transform.childCount, addedAmount));

        foreach (var stTBLobject in m_UnlockStructureDic)
        {
            TableObjectData tbl = stTBLobject.Value;
            if (tbl.UnlockCount.Count == 0)
                continue;

            // UnlockCount needs an entry at index nHallLv, so lists shorter than nHallLv + 1 are
            // skipped.
            if (tbl.UnlockCount.Count < nHallLv + 1)
                continue;

            // The count increase is entry nHallLv minus entry nHallLv − 1. For example, with
            // nHallLv 3 and counts [1, 1, 2, 3], the result is 3 − 2 = 1, shown as one new
            // structure.
            int changeValue = tbl.UnlockCount[nHallLv] - tbl.UnlockCount[nHallLv - 1];
            if (changeValue <= 0)
                continue;

            m_kUnlockGrid.AddChild(GetUnlockFrame(m_kUnlockGrid.transform.childCount, tbl, changeValue));
        }

        // Creatures appear only when their OpenLv equals the next hall level, with a count of 0,
        // which their Init ignores.
        foreach (var stTBLobject in m_UnlockCreatureDic)
        {
            TableObjectData tbl = stTBLobject.Value;
            // Creatures that open at any other level are skipped.
            if (tbl.OpenLv != nHallLv + 1)
                continue;

            m_kUnlockGrid.AddChild(GetUnlockFrame(m_kUnlockGrid.transform.childCount, tbl, 0));
        }
    }

    #region UIEvent

    /// <summary>
    /// Cash upgrade path. It buffs a copy of the money cost, shows the storage-limit box if the
    /// money check reports MoneyLimit, otherwise computes the cash price and either asks for
    /// confirmation, handled by MsgCB_CashUpgradeFull, or opens the cash shop.
    /// </summary>
    public void Callback_CashUpgradeClick()
    {
        TableObjectLvStatData tbl = m_kStructure.m_TableNextLvStat;
        ulong[] kLastMoney = new ulong[MONEY_TYPE_COUNT];
        // ReqMoney is copied into a three-slot array, so it must have at most three entries for
        // CopyTo to succeed. The buff then adjusts each slot in place.
        tbl.ReqMoney.CopyTo(kLastMoney, 0);
        for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
        {
            GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.Condition_TownHall, 0, 0, ref kLastMoney[it]);
        }

        uint nCashMoney = 0;
        uint nCash = 0;

        MoneyMgr.ResourceParam _param = new MoneyMgr.ResourceParam
        {
            Cash = tbl.ReqCash,
            Money = new MoneyMgr.MoneyParam(kLastMoney),
            Time = new MoneyMgr.TimeParam(tbl.BuildTime, tbl.BuildTime),
            Worker = new MoneyMgr.WorkerParam(tbl.ReqWorker, tbl.BuildTime)
        };
        // Only the money part of the request is checked here; time and worker costs go into the
        // cash price below.
        var reason = GameMgr.Money.IsHavingEnoughMoney(_param.Money);

        // Buy NG!! 한도 초과 시.
        if (BitMask.IsSet(reason, MoneyMgr.FailedReasonFlag.MoneyLimit))
        {// 업그레이드 한도 초과 상태입니다. 더 이상 업그레이드 할 곳이 없습니다.
            // Shown when the cost is over the player's storage limit; no upgrade is sent.
            var param = new MessageBox.Param(
                "MSG_BOX_TITLE_NEEDMOREBANK",
                "MSG_BOX_CONTENTS_NEEDMOREBANK"
                );
            GameMgr.Message.MessageBoxUI(param);
        }
        else
        {
            // Fills nCashMoney and nCash from the same parameters that SetUpgradeCost uses.
            GameMgr.Money.GetNeedCashAmount(_param, out nCashMoney, out nCash);

            if (GameMgr.Money.IsHavingEnoughCash(nCash))
            {// 질적개선 비용 NNNN캐쉬가 차감된다.
                // The confirmation text shows the cash amount and the structure name, and uses the
                // buff color saved by SetUpgradeCost.
                string strMessage = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_UPGRADE", UIMgr.MakeCommaNum(nCash), m_StructureName);
                var param = new MessageBox.CashParam(
                   "MSG_BOX_TITLE_BOOST",
                   strMessage,
                   nCashMoney,
                   nCash,
                   MsgCB_CashUpgradeFull,
                   m_CostBuffLabelColor
                   );
                GameMgr.Message.MessageBoxUI(param);
            }
            else
            {
                // When the player cannot pay, the cash shop opens and this popup closes.
                GameMgr.ProcGame.OpenCashshopUI(true);
                Close();
            }
        }
    }

    /// <summary>
    /// Normal upgrade button. After the guards it either sends the upgrade directly or goes through
    /// CheckForPurchase, which picks a message box that offers cash for what is missing.
    /// </summary>
    public void Callback_UpgradeClick()
    {
        if (null == m_kStructure)
            return;

        // Nothing happens at the user's max level or when no next-level row exists.
        if ((m_kStructure.IsUserMaxLv()) || (m_kStructure.m_TableNextLvStat == null))
            return;

        // Fails when the worker check rejects the build time. A notice is shown, the shop opens
        // and the popup closes.
        if (GameMgr.Worker.IsCheckCashWorkerTime(m_kStructure.m_TableNextLvStat.BuildTime) == false)
        {
            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_SERVER_NOTENOUGHTTIMEFORWORKER"));
            GameMgr.ProcGame.OpenCashshopUI(false);
            Close();
            return;
        }

        // IsUpgradeable also refreshes the stored failure flags as a side effect.
        if (m_kStructure.IsUpgradeable())
        {
            // 업그레이드 가능하면, 업그레이드 하기.
            SendStructureUpgrade();
            // These lines run after SendStructureUpgrade has already closed the popup with flag 0.
            // They mark the kept structure reference as upgrading with the full build time and
            // state flag 1.
            m_kStructure.UpdateStatus(StructureBase.StructureStatus.Upgrading);
            m_kStructure.m_StructureInfo._BuildRemainSec = m_kStructure.m_TableNextLvStat.BuildTime;
            m_kStructure.m_StructureInfo._StateFlag = 1;
        }
        else
        {
            // Buffs a copy of the money cost for the purchase check, the same way
            // Callback_CashUpgradeClick does.
            ulong[] kLastMoney = new ulong[MONEY_TYPE_COUNT];
            m_kStructure.m_TableNextLvStat.ReqMoney.CopyTo(kLastMoney, 0);
            for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
            {
                GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.Condition_TownHall, 0, 0, ref kLastMoney[it]);
            }

            MoneyMgr.ResourceParam _param = new MoneyMgr.ResourceParam
            {
                Cash = m_kStructure.m_TableNextLvStat.ReqCash,
                Money = new MoneyMgr.MoneyParam(kLastMoney),
                Worker = new MoneyMgr.WorkerParam(m_kStructure.m_TableNextLvStat.ReqWorker, m_kStructure.m_TableNextLvStat.BuildTime)
            };
            MessageBox.Param param;
            // CheckForPurchase returns the failure flags and fills param with the matching message
            // box.
            var _flag = GameMgr.Money.CheckForPurchase(_param, out param);

            // Over the storage limit, the prepared box is shown as it is.
            if (GameMgr.Money.IsExceedingOfLimit(_flag))
            {// 보관한도 초과
                GameMgr.Message.MessageBoxUI(param);
            }
            else
            {// 캐쉬로 업그레이드
                // A cash shortage closes the popup and opens the shop.
                if (BitMask.IsSet((int)_flag, (int)MoneyMgr.FailedReasonFlag.Cash))
                {
                    Close();
                    GameMgr.ProcGame.OpenCashshopUI(true);
                }
                else if (_flag == MoneyMgr.FailedReasonFlag.Worker)
                {
                    // When the only failure is the worker, the box is rebuilt with
                    // MsgCB_CashUpgradeCashOK as its confirm callback.
                    var paramCash = param as MessageBox.CashParam;

                    var msgParam = new MessageBox.CashParam(
                       paramCash.Title,
                       paramCash.Message,
                       paramCash.CashAmount,
                       paramCash.CashAmountDiscount,
                       MsgCB_CashUpgradeCashOK
                       );
                    GameMgr.Message.MessageBoxUI(msgParam);
                }
                else
                {
                    var paramCash = param as MessageBox.CashParam;
                    // Any other failure adds a confirm button to the prepared box. Its object[2]
                    // carries the full and discounted cash amounts that MsgCB_CashUpgradeCashOK
                    // reads back from the Btn entry.
                    param += new MessageBox.ButtonInfo(
                        MsgCB_CashUpgradeCashOK,
                        string.Empty,
                        new object[2] { paramCash.CashAmount, paramCash.CashAmountDiscount }
                        );
                    GameMgr.Message.MessageBoxUI(param);
                }
            }
        }
    }

    /// <summary>
    /// Confirm callback for buying missing resources with cash. It reads [full, discounted] from
    /// the Btn entry, checks that the player has the full amount, and sends with the money
    /// manager's CashFlag; otherwise the shop opens and the popup closes.
    /// </summary>
    public void MsgCB_CashUpgradeCashOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint _iRequireCash = 0;
        uint _iRequireDiscountCash = 0;

        if (null != _param)
        {
            object[] arg;
            // A null dictionary or a missing Btn entry leaves both amounts at 0.
            if (_param.TryGetValue(MessageMgr.ParamType.Btn, out arg))
            {
                if (arg[0] != null)
                    _iRequireCash = System.Convert.ToUInt32(arg[0]);
                if (arg[1] != null)
                    _iRequireDiscountCash = System.Convert.ToUInt32(arg[1]);
            }
        }

        // Only the full amount in arg[0] is checked here.
        if (GameMgr.Money.IsHavingEnoughCash(_iRequireCash))
        {
            SendStructureUpgrade((byte)GameMgr.Money.CashFlag);
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true);
            Close();
        }
    }

    /// <summary>
    /// Confirm callback for the full cash upgrade. It checks that the player has the discounted
    /// amount in arg[1] and sends with flag 3.
    /// </summary>
    public void MsgCB_CashUpgradeFull(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint _iRequireCash = 0;
        uint _iRequireDiscountCash = 0;

        if (null != _param)
        {
            object[] arg;
            if (_param.TryGetValue(MessageMgr.ParamType.Btn, out arg))
            {
                if (arg[0] != null)
                    _iRequireCash = System.Convert.ToUInt32(arg[0]);
                if (arg[1] != null)
                    _iRequireDiscountCash = System.Convert.ToUInt32(arg[1]);
            }
        }

        // A missing argument leaves the amount at 0 before this check.
        if (GameMgr.Money.IsHavingEnoughCash(_iRequireDiscountCash))
        {
            SendStructureUpgrade(3);
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true);
            Close();
        }
    }

    /// <summary>
    /// Sends the upgrade request. Flag 0 is a normal upgrade, other values come from the cash
    /// callbacks, and flag 3 keeps the popup open to show the new level.
    /// </summary>
    private void SendStructureUpgrade(byte uCashFlag = 0)
    {
        // Produce structures collect their stored resources before the upgrade request goes out.
        if (m_kStructure.IsProduceStructure())
        {
            // 자원 저장!!!!!!!.
            StructureProduce kStructureProduce = m_kStructure as StructureProduce;
            kStructureProduce.Collect();
        }

        // A wait indicator opens before the network send.
        GameMgr.UI.OpenWaitIndicator();
        GameMgr.Network.SendStructureUpgrade(
            (byte)ServerType.Game,
            m_kStructure.m_StructureInfo._ID,
            uCashFlag);

        m_kStructure.PlayObjectSound("Create");

        // With flag 3 no money indicator is sent and the popup is not closed here; the coroutine
        // refreshes it once the level changes.
        if (uCashFlag == 3)
        {   // cash use
            if (m_Transform.gameObject.activeInHierarchy)
            {
                // Unity cannot start a coroutine on an inactive object, so the refresh is skipped
                // when the popup is not active in the hierarchy.
                StartCoroutine(coRefreshNewLvObject(m_kStructure.m_Info._ID, m_kStructure.m_Info._Lv));
            }
        }
        else
        {
            // 업그레이드 하면서, 소모된 자원 인디케이터
            for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
            {
                if (m_kStructure.m_TableNextLvStat.ReqMoney[it] == 0)
                    continue;

                // For flag 0 the indicator subtracts the table's unbuffed requirement. For any
                // other flag it subtracts the player's whole current amount of that money.
                long decrease = (uCashFlag == 0) ?
                    (long)m_kStructure.m_TableNextLvStat.ReqMoney[it] : (long)GameMgr.PcOwn.CurrentMoney[it];
                // Money index 0, 1 or 2 maps to IMoneyGetUseKind.Gold plus that index.
                GameMgr.Indicator.SendMoneyIndicator((IMoneyGetUseKind)(it + (int)IMoneyGetUseKind.Gold), -decrease, IMoneyGetUseReasonString.StructureUpgrade);
            }

            // Every flag except 3 closes the popup after sending.
            Close();
        }
    }

    /// <summary>
    /// Polls once per frame until the structure with this ID is found with a level different from
    /// prevLv. The loop keeps running while the structure is missing.
    /// </summary>
    private IEnumerator coRefreshNewLvObject(ushort structureID, ushort prevLv)
    {
        bool bComplete = false;
        StructureBase kNewStructure = null;

        while (!bComplete)
        {
            // A successful lookup with an unchanged level yields and checks again on the next
            // frame.
            if (GameMgr.PcOwn.GetStructure(structureID, out kNewStructure) == true)
            {
                if (kNewStructure.m_Info._Lv == prevLv)
                {
                    yield return null;
                    continue;
                }

                bComplete = true;
            }

            yield return null;
        }

        // Closes when the new level equals the table's MaxLv; otherwise rebuilds Upgrade mode for
        // the next step.
        if (kNewStructure != null && kNewStructure.m_Info._Lv == kNewStructure.m_Table.MaxLv)
            Close();
        else
            SetUIMode(StructureUpgradeUIMode.Upgrade);
    }

    #endregion UIEvent

    #region Override

    /// <summary>
    /// One-time setup: registers the UI name, hides every pool and template, shows the cash button
    /// according to the game setting, and sets each money frame's icon.
    /// </summary>
    void Awake()
    {
        Init("UIStructureUpgrade", false);

        // The money pool, unlock pool and stat pool are deactivated so that anything parked under
        // them is hidden.
        m_kMoneyPool.SetActive(false);

        m_kUnlockObjectPool.SetActive(false);
        m_kUnlockObjectFrame.SetActive(false);
        m_kUnlockFrame.SetActive(false);

        Transform trCash = m_kUpgradeable.transform.Find("CashButton");
        // The CashButton child of m_kUpgradeable must exist, since trCash is used without a null
        // check.
        UtilGameObject.SetActive(trCash.gameObject, GameMgr.Proc.m_UseCashBtn);

        m_kBuffTextObject.SetActive(false);
        m_kStatFrame.SetActive(false);
        m_kStatFramePool.SetActive(false);

        // Money frame i gets the Gold resource icon at index i, matching the money-type order used
        // everywhere else.
        for (int it = 0; it < MONEY_TYPE_COUNT; ++it)
        {
            var sprIcon = m_kMoneyFrames[it].transform.Find("Icon").GetComponent<UISprite>();
            GameMgr.Icon.SetIcon(sprIcon, IconResourceKind.Gold, it);
        }

    }

    /// <summary>
    /// Splits the object table into creature and structure dictionaries for the player's race,
    /// keeping only rows whose CompleteData is non-zero.
    /// </summary>
    public override void InitData()
    {
        base.InitData();

        var enumerator = GameMgr.TableObject.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var pair = enumerator.Current;
            // Race is compared as int against the player's race.
            if (pair.Value.Race != (int)GameMgr.PcOwn.Race)
                continue;
            if (pair.Value.CompleteData == 0)
                continue;

            // Type 0 rows go to the creature dictionary and Type 1 rows to the structure
            // dictionary; any other type is ignored.
            if (pair.Value.Type == 0)
            {
                m_UnlockCreatureDic.Add(pair.Key, pair.Value);
            }
            else if (pair.Value.Type == 1)
            {
                m_UnlockStructureDic.Add(pair.Key, pair.Value);
            }
        }
    }

    /// <summary>
    /// Switches mode or rebuilds the current one. It empties the previous mode's grids, fetches the
    /// structure again, shows the matching frame and fills it, then loads the 3D preview.
    /// </summary>
    public void SetUIMode(StructureUpgradeUIMode eUIMode)
    {
        // Runs before m_eUIMode is updated, so the grids of the mode being left are the ones
        // emptied.
        Clear();

        // A structure that no longer exists closes the popup.
        if (!GameMgr.PcOwn.GetStructure(m_uID, out m_kStructure))
        {
            Close();
            return;
        }

        m_eUIMode = eUIMode;
        m_StructureName = UIMgr.GetString(m_kStructure.m_Table.Name);

        // Exactly one of the two frames is active, matching the mode.
        m_kUpgradeFrame.SetActive(m_eUIMode == StructureUpgradeUIMode.Upgrade);
        m_kInfoFrame.SetActive(m_eUIMode == StructureUpgradeUIMode.Info);

        switch (m_eUIMode)
        {
            case StructureUpgradeUIMode.Info:
                ShowInfo();
                break;
            case StructureUpgradeUIMode.Upgrade:
                ShowUpgrade();
                break;
        }

        // The preview loads for both modes; LoadObject3DUI removes any earlier preview first.
        StartCoroutine(LoadObject3DUI());
    }

    /// <summary>
    /// param[0] is the structure ID and must be a boxed ushort, because the unboxing cast throws
    /// for any other type. The optional param[1] must be a boxed StructureUpgradeUIMode.
    /// </summary>
    public override bool Open(params object[] param)
    {
        // No ID means the popup does not open.
        if (param.Length < 1)
            return false;

        // The ID is checked before base.Open, so an unknown structure never opens the popup.
        m_uID = (ushort)param[0];
        if (!GameMgr.PcOwn.GetStructure(m_uID, out m_kStructure))
            return false;

        StructureUpgradeUIMode eUIMode = (param.Length >= 2) ? (StructureUpgradeUIMode)param[1] : StructureUpgradeUIMode.Info; // 첫 UI는, Upgrade or Info

        // SetUIMode only runs after the base class has accepted the open.
        if (!base.Open())
            return false;

        SetUIMode(eUIMode);

        return true;
    }

    /// <summary>
    /// Closes the popup: restores the object selection, clears grids and the preview if
    /// initialised, and hides the 3D UI camera.
    /// </summary>
    public override bool Close()
    {
        if (!base.Close())
            return false;

        // Restores the last object selection after the popup closes.
        GameMgr.ObjectSelector.LastSelect();

        // m_bInit comes from the base class; grids are only cleared once the UI has been
        // initialised.
        if (m_bInit)
            Clear();

        GameMgr.ProcGame.Set3DUICameraShow(false);
        return true;
    }

    /// <summary>
    /// Empties only the current mode's grids, then removes the 3D preview.
    /// </summary>
    void Clear()
    {
        // In Upgrade mode the stat, money and unlock grids are all emptied, and the unlock frame
        // is hidden.
        if (m_eUIMode == StructureUpgradeUIMode.Upgrade)
        {
            ClearGridInfo(m_kUpgradeStatGrid, m_kStatFramePool);

            ClearGridInfo(m_kMoneyGrid, m_kMoneyPool);

            ClearGridInfo(m_kUnlockGrid, m_kUnlockObjectPool);
            m_kUnlockFrame.SetActive(false);
        }
        else
        {
            ClearGridInfo(m_kInfoStatGrid, m_kStatFramePool);
        }

        // The preview is released and the field nulled, so LoadObject3DUI and later Clear calls do
        // not remove it twice.
        if (m_Structure3DUI != null)
        {
            GameMgr.Resource.Remove(m_Structure3DUI, false);
            m_Structure3DUI = null;
        }
    }

    /// <summary>
    /// Moves every grid child back under its pool. The pool object is inactive, so the children
    /// disappear without being deactivated one by one.
    /// </summary>
    void ClearGridInfo(UIGrid grid, GameObject pool)
    {
        List<Transform> child = grid.GetChildList();
        for (int it = 0; it < child.Count; ++it)
        {
            grid.RemoveChild(child[it]);
            // Reparenting after RemoveChild leaves the rows ready to be reused by index on the
            // next fill.
            child[it].parent = pool.transform;
        }
    }

    /// <summary>
    /// Fetches or creates the stat row at nPoolIndex and fills it. Info and Upgrade share this
    /// list; that works because Clear empties the previous mode's grid before the other one fills
    /// from index 0.
    /// </summary>
    private Transform GetStatFrame(int nPoolIndex, IconStatKind eKind, float fStat, float fStatAdded, bool bPercent = false, IconResourceKind eResourceKind = IconResourceKind.Max, int nIndex = 0)
    {
        // Grows by one clone, parked under the stat pool, when the index is past the end.
        if (m_listStatPool.Count <= nPoolIndex)
            m_listStatPool.Add(new StatFrameInfo(Instantiate(m_kStatFrame) as GameObject, m_kStatFramePool.transform));

        m_listStatPool[nPoolIndex].tr.localPosition = Vector3.zero;
        m_listStatPool[nPoolIndex].tr.localScale = Vector3.one;
        m_listStatPool[nPoolIndex].Init(eKind, fStat, fStatAdded, bPercent);
        m_listStatPool[nPoolIndex].SetResourceIcon(eResourceKind, nIndex);

        return m_listStatPool[nPoolIndex].tr;
    }

    /// <summary>
    /// Loads a 3D model of the structure into the preview view. Info mode and max level use the
    /// current level's shape; otherwise the next level's shape is shown.
    /// </summary>
    private IEnumerator LoadObject3DUI()
    {
        if (m_Structure3DUI != null)
        {
            GameMgr.Resource.Remove(m_Structure3DUI, false);
            m_Structure3DUI = null;
        }

        // Puts the 3D UI camera into structure mode before the model loads.
        GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Structure);

        // Builds a separate StructureInfo for the preview with a fixed ID, copying the type,
        // position and level from the real structure.
        StructureInfo info = new StructureInfo();
        info._ID = 55001;
        info._TID = m_kStructure.m_StructureInfo._TID;
        info._IdxX = m_kStructure.m_StructureInfo._IdxX;
        info._IdxZ = m_kStructure.m_StructureInfo._IdxZ;
        info._Lv = m_kStructure.m_StructureInfo._Lv;
        info._MasterID = GameMgr.PcOwn.PcNo;

        // A missing shape row ends the coroutine with no preview.
        TableShapeData tblShape =
            GameMgr.TableShape.Get((m_eUIMode == StructureUpgradeUIMode.Info || m_kStructure.IsUserMaxLv()) ?
            m_kStructure.m_TableLvStat.ShapeTID : m_kStructure.m_TableNextLvStat.ShapeTID);

        if (tblShape == null)
            yield break;

        m_Structure3DUI = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Structure, tblShape.Body, tblShape.AssetBundle, info) as ResourceMgr.LoadedObjectStructure;

        // Waits one frame at a time until the resource manager reports the model loaded.
        while (!m_Structure3DUI.m_bLoad)
            yield return null;

        // Adjusts the view transform's position, limited to X, before the model is attached to it.
        UtilGameUI.GetViewTransfromPosition(m_ViewTransfrom, UtilGameUI.PosType.XOnly);
        m_Structure3DUI.m_GameObject.transform.parent = m_ViewTransfrom;

        Vector3 position = Vector3.zero;
        // Raises the model by the shape's UIHeight above the view origin.
        position.y += tblShape.UIHeight;
        m_Structure3DUI.m_GameObject.transform.localPosition = position;
        m_Structure3DUI.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Structure_Rot);

        byte race = m_Structure3DUI.m_ObjectBase.m_Table.Race;
        // Picks the background sprite by the race prefix from GlobalValue.
        string iconName = string.Format("Structure_BG_{0}", GlobalValue.s_Prefix_Race[race]);
        GameMgr.Icon.SetIcon(m_ViewBGSprite, IconMgr.Type.Structure, iconName);

        // Applies the shape's UIScale uniformly, corrected for the screen ratio.
        float fUIScale = m_Structure3DUI.m_ObjectBase.m_TableShapeData.UIScale;
        Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);
        m_Structure3DUI.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);

        // 무조건 리셋 하자.
        m_Structure3DUI.m_ObjectBase.ResetRotate();

		// Each loaded effect gets a ParticleScaler, added if absent, scaled to the model's X scale
		// on the 3D UI layer.
		if( null != m_Structure3DUI.m_ObjectBase.m_StructureEffect )
		{
			for( int it = 0; it < m_Structure3DUI.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList.Count; ++it )
			{
				EffectMgr.EffectLoad kEffectLoad = m_Structure3DUI.m_ObjectBase.m_StructureEffect.m_SetEffectLoadList[it];

				ParticleScaler kParticleScaler = UtilGameObject.GetComponentForce< ParticleScaler >( kEffectLoad.m_GameObject );
				kParticleScaler.SetEffectScale( m_Structure3DUI.m_GameObject.transform.localScale.x, InputMgr.s_Layer3DUI );
			}
		}

		// The Product and Model child changes below run one frame after the scaling step.
		yield return null;

        // A child named Product, when present, is hidden in the preview.
        Transform trProduct = m_Structure3DUI.m_GameObject.transform.Find("Product");
        if (trProduct)
        {
            trProduct.gameObject.SetActive(false);
        }

        // A child named Model is shown and moved, with its children, onto the 3D_UI layer.
        Transform trModel = m_Structure3DUI.m_GameObject.transform.Find("Model");
        if (trModel)
        {
            trModel.gameObject.SetActive(true);
            UtilGameObject.SetLayer(trModel.gameObject, "3D_UI");
        }

        // Rotation is reset a second time after the one-frame wait.
        m_Structure3DUI.m_ObjectBase.ResetRotate();

        // Hero parking lots get the terrain's skill-tower rotation, applied as an angle about its
        // axis.
        if (m_Structure3DUI.m_ObjectBase.m_Table.Kind == (byte)StructureKind.HeroParkinglot)
        {
            float fAngle = 0f;
            Vector3 vAxis = Vector3.zero;

            GameMgr.Terrain.m_qSkillTowerRot.ToAngleAxis(out fAngle, out vAxis);
            m_Structure3DUI.m_ObjectBase.m_Transform.Rotate(vAxis, fAngle);
        }
    }

    #region Etc

    public void Callback_Close()
    {
        Close();
    }


    /// <summary>
    /// Shows a fixed notice and does nothing else.
    /// </summary>
    public void Callback_Working()
    {
        GameMgr.Message.NoticeMessageUI("현재 지원하지 않는 기능입니다.");
    }

    #endregion

    /// <summary>
    /// Tooltip panel for unlock icons, opened by Callback_UnlockItemClicked and closed on the next
    /// UI camera click.
    /// </summary>
    [SerializeField]
    private GameObject m_kUnlockItemTooltip = null;
    /// <summary>
    /// Hides the tooltip and unsubscribes itself, so it handles exactly one click after the tooltip
    /// opens.
    /// </summary>
    public void Callback_UICameraOnClick(GameObject go)
    {
        m_kUnlockItemTooltip.SetActive(false);
        UICamera.onClick -= this.Callback_UICameraOnClick;
    }

    /// <summary>
    /// Shows the tooltip for a tapped unlock icon. The icon's position in the grid is used as the
    /// index into m_listUnlockPool, which matches because SetUnlockData takes pool entries at index
    /// = child count.
    /// </summary>
    public void Callback_UnlockItemClicked(GameObject item)
    {
        // The handler is only subscribed when the tooltip is hidden, so repeated taps do not add
        // it more than once.
        if (!m_kUnlockItemTooltip.activeSelf)
        {
            UICamera.onClick += this.Callback_UICameraOnClick;
            m_kUnlockItemTooltip.SetActive(true);
        }
        int i = 0;
        // Searches the grid children for the tapped transform and stops at its index.
        for (List<Transform> list = m_kUnlockGrid.GetChildList(); i < list.Count; i++)
        {
            if (item.transform == list[i])
            {
                break;
            }
        }
        // The tooltip needs BG/Name and BG/Desc children. The stored Name and Tooltip keys are
        // localized here, not when they are stored.
        UILabel component = m_kUnlockItemTooltip.transform.Find("BG/Name").GetComponent<UILabel>();
        component.text = UIMgr.GetString(m_listUnlockPool[i].Name);
        UILabel component2 = m_kUnlockItemTooltip.transform.Find("BG/Desc").GetComponent<UILabel>();
        component2.text = UIMgr.GetString(m_listUnlockPool[i].Tooltip);
    }

    #endregion Override
}
