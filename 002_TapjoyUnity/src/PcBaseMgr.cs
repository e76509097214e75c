/*
 * Holds one player's base: profile values read through properties over a PcBaseInfo, plus two
 * dictionaries keyed by ushort id that hold the creature and structure loads handed out by the
 * resource manager. Init stores the info arrays. Load then walks the structure array and, for each
 * entry, either registers it with the gather manager, skips it, or creates it; walls are deferred
 * and created last in grid-X order. Nearly every lookup scans a map and skips entries whose
 * m_bLoad is false. CreateCreature/CreateStructure add to the maps, while
 * DeleteCreature/DeleteStructure/RemoveAll return loads to GameMgr.Resource and drop them. Tower
 * units are tracked separately, one per parent structure id. The constructor subscribes to GameMgr
 * money events, which subclasses handle by overriding the virtual hooks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class PcBaseMgr
{
    public GlobalBuffMgr m_GlobalBuffMgr = new GlobalBuffMgr();
    public GuildBuffStorage m_GuildBuff = new GuildBuffStorage();
    public PcBuffMgr m_PcBuffMgr = new PcBuffMgr();

	// common
	protected PcBaseInfo m_PcBaseInfo;

    //일단.바이너리로 맵을 가지고있자..
    public TableMapData m_TableMapData;

    /// <summary>
    /// Structure and creature infos as passed to Init; Load reads only the structure array.
    /// </summary>
    public StructureInfo[] m_arrStructureInfo;
    public CreatureInfo[] m_arrCreatureInfo;


    //--------------------------------
    protected float m_fLastTime = 0.0f;

    // 몬스터
    protected Dictionary<ushort, ResourceMgr.LoadedObjectCreature> m_CreatureMap = new Dictionary<ushort, ResourceMgr.LoadedObjectCreature>();

    // 건물
    protected Dictionary<ushort, ResourceMgr.LoadedObjectStructure> m_StructureMap = new Dictionary<ushort, ResourceMgr.LoadedObjectStructure>();

    protected float m_fRefreshTimer = 1.0f;
	
    // 술집에서 사용하는 순서
    // KEY = UNIQUE_ID, VALUE = ListPos
    protected Dictionary<ushort, int> m_AssembleTroopsPosMap = new Dictionary<ushort, int>();

    // 성벽에서 공격과 방어를 담당하는 유닛
    protected int m_TowerUnitIdx = 0;

    /// <summary>
    /// One tower creature per parent structure id. OnCreatedTowerUnit fills it, GetTowerUnit and
    /// CreateTowerUnit read it, and RemoveAllCreature empties it.
    /// </summary>
    protected Dictionary<ushort, CreatureBase> m_TowerUnitList = new Dictionary<ushort, CreatureBase>();

    /// <summary>
    /// Rebuilt from scratch by UpdateMovableTargetList and sampled by GetMovableRandomTarget, so it
    /// is only as fresh as the last rebuild.
    /// </summary>
    public List<StructureBase> m_MovableStructures = new List<StructureBase>();

    // 랏을 때 처음에 만들어지는 건물이냐?
    protected byte m_StartHallLevel = 0;
    /// <summary>
    /// The constructor needs Singleton&lt;GameMgr&gt;.Instance to exist already. It hooks the
    /// virtual OnChangeMoney/OnChangeBattleStone handlers so that subclasses react to currency
    /// changes raised by GameMgr.
    /// </summary>
    protected PcBaseMgr()
    {
        Singleton<GameMgr>.Instance.OnChangeMoney += OnChangeMoney;
        Singleton<GameMgr>.Instance.OnChangeBattleStone += OnChangeBattleStone;
    }

	/// <summary>
	/// These accessors dereference m_PcBaseInfo without a null check, so they need Init to have run
	/// first; only Race below guards against a null info.
	/// </summary>
	public string PcName { get { return m_PcBaseInfo._Name; } set {m_PcBaseInfo._Name = value;} }
	public long PcNo { get {return m_PcBaseInfo._PcNo;} }
	public byte PcLv { get {return m_PcBaseInfo._LV;} set {m_PcBaseInfo._LV = value;} }
	public byte Rank { get {return m_PcBaseInfo._Rank;} set {m_PcBaseInfo._Rank = value;} }
    public int Exp { get { return m_PcBaseInfo._Exp; } set { m_PcBaseInfo._Exp = value; } }

	
	public uint PcCash { get { return m_PcBaseInfo._Cash; } set {m_PcBaseInfo._Cash = value;} }
    public uint AccountCash { get { return Singleton<GameMgr>.Instance.m_AccountCash; } }
    /// <summary>
    /// Sum of the account-wide cash held by GameMgr and this character's own cash, e.g. 100 account
    /// + 50 character = 150.
    /// </summary>
    public uint CurrentCash { get { return Singleton<GameMgr>.Instance.m_AccountCash + PcCash; } }
    
	/// <summary>
	/// The array properties hand out the stored array reference itself, so writing to an element
	/// changes the PcBaseInfo directly.
	/// </summary>
	public ulong[] CurrentMoney { get {return m_PcBaseInfo._Money;} set {m_PcBaseInfo._Money = value;} }
	public ulong[] MaxMoney { get {return m_PcBaseInfo._MoneyMax;} set {m_PcBaseInfo._MoneyMax = value;} }
	public uint[] CurrentRune { get {return m_PcBaseInfo._Rune;} set {m_PcBaseInfo._Rune = value;} }
	public uint[] CurrentBattleStone { get {return m_PcBaseInfo._BattleStone;} set {m_PcBaseInfo._BattleStone = value;} }
	public int[] CurrentTrophy { get {return m_PcBaseInfo._Trophy;} set { m_PcBaseInfo._Trophy = value; } }
	public uint[] CurrentAncientItem { get { return m_PcBaseInfo._AncientItem; } set { m_PcBaseInfo._AncientItem = value; } }
	public uint AttackHeroTID { get {return m_PcBaseInfo._AttackHeroTID;} set {m_PcBaseInfo._AttackHeroTID = value;} }
	public uint MainHeroTID { get {return m_PcBaseInfo._MainHeroTID;} set {m_PcBaseInfo._MainHeroTID = value;} }
	
	/// <summary>
	/// A null info maps to RaceType.None; otherwise the raw _Race value is cast to the enum.
	/// </summary>
	public RaceType Race { get {return m_PcBaseInfo == null ? RaceType.None : (RaceType)m_PcBaseInfo._Race;} }

	//--------------------------------
	// 몬스터
	//--------------------------------
	public Dictionary<ushort, ResourceMgr.LoadedObjectCreature> DicCreature { get { return m_CreatureMap; } }

	/// <summary>
	/// Returns the map entry whether or not it has finished loading; callers must check m_bLoad
	/// themselves.
	/// </summary>
	public bool GetCreature(ushort id, out ResourceMgr.LoadedObjectCreature load)
	{
		if (m_CreatureMap.TryGetValue(id, out load))
			return true;

		return false;
	}

	/// <summary>
	/// Succeeds only for an entry that exists and has m_bLoad set; otherwise load is null and the
	/// result is false.
	/// </summary>
	public bool GetCreature(ushort id, out CreatureBase load)
	{
		ResourceMgr.LoadedObjectCreature obj;
		if (m_CreatureMap.TryGetValue(id, out obj) && obj.m_bLoad)
		{
			load = obj.m_ObjectBase as CreatureBase;
			return true;
		}

		load = null;
		return false;
	}

	/// <summary>
	/// Returns null both when the id is missing or unloaded and when the creature is not of type T.
	/// </summary>
	public T GetCreature<T>(ushort id) where T : CreatureBase
	{
		CreatureBase obj;
		if (!GetCreature(id, out obj))
			return null;

		return obj as T;
	}

    /// <summary>
    /// Advances the enumerator exactly Count times. It collects loaded, living creatures whose
    /// _ParentID matches, keeps their original ids as keys, and returns an empty dictionary when
    /// none match.
    /// </summary>
    public Dictionary<ushort, CreatureBase> GetCreatureByParentID(ushort parentID)
    {
        Dictionary<ushort, CreatureBase> ret = new Dictionary<ushort, CreatureBase>();

        var enumerator = m_CreatureMap.GetEnumerator();
        for (int i = 0; i < m_CreatureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;
            // 죽은 객체는 카운팅에서 제외한다
            if(enumerator.Current.Value.m_ObjectBase.IsDie())           
            {
                continue;
            }
            if (enumerator.Current.Value.m_CreatureInfo._ParentID == parentID)
            {
                ret.Add(enumerator.Current.Key, enumerator.Current.Value.m_ObjectBase);                
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the first loaded, living creature with this TID in dictionary enumeration order, so
    /// when several match, which one is returned is not tied to id order; returns null when none
    /// match.
    /// </summary>
    public CreatureBase GetCreatureByTID(uint uTID)
    {
        var enumerator = m_CreatureMap.GetEnumerator();
        for (int i = 0; i < m_CreatureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            // 죽은 객체는 카운팅에서 제외한다
            if (enumerator.Current.Value.m_ObjectBase.IsDie())
            {
                continue;
            }

            if (enumerator.Current.Value.m_CreatureInfo._TID == uTID)
            {
                return enumerator.Current.Value.m_ObjectBase;
            }
        }

        return null;
    }
    //--------------------------------
    // 건물
    //--------------------------------

    public Dictionary<ushort, ResourceMgr.LoadedObjectStructure> DicStructure { get { return m_StructureMap; } }

    /// <summary>
    /// Copies the incoming fields onto the info of the loaded structure via CopyMember. A missing
    /// or not-yet-loaded id makes this a no-op.
    /// </summary>
    public void SetStructureInfo(StructureInfo info)
    {
        ResourceMgr.LoadedObjectStructure obj;
        if (m_StructureMap.TryGetValue(info._ID, out obj))
        {
            if (obj.m_bLoad)
                obj.m_ObjectBase.m_StructureInfo.CopyMember(info);
        }
    }

    public bool GetStructure(ushort id, out StructureBase load)
	{
		ResourceMgr.LoadedObjectStructure obj;
		if (m_StructureMap.TryGetValue(id, out obj) && obj.m_bLoad)
		{
			load = obj.m_ObjectBase;
			return true;
		}

		load = null;
		return false;
	}

	public T GetStructure<T>(ushort id) where T : StructureBase
	{
		StructureBase obj;
		if (!GetStructure(id, out obj))
			return null;

		return obj as T;
	}

    /// <summary>
    /// Matches on the table TID of loaded structures, unlike GetStructureCountByTID, which reads
    /// the info TID.
    /// </summary>
    public List<StructureBase> GetStructuresByTID(uint uTID)
    {
        List<StructureBase> reVal = new List<StructureBase>();
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
			enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.TID == uTID)
            {
                reVal.Add(enumerator.Current.Value.m_ObjectBase);
            }
        }

        return reVal;
    }

    /// <summary>
    /// With bSortByID the result is ordered by ascending m_Info._ID, e.g. ids 7, 3, 5 become 3, 5,
    /// 7; otherwise it keeps dictionary enumeration order.
    /// </summary>
    public List<StructureBase> GetStructuresByKind(byte uKind, bool bSortByID = false)
    {
        List<StructureBase> reVal = new List<StructureBase>();
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == uKind)
            {
                reVal.Add(enumerator.Current.Value.m_ObjectBase);
            }
        }
        if (bSortByID)
        {
            reVal.Sort(delegate(StructureBase o1, StructureBase o2)
            {
                return o1.m_Info._ID.CompareTo(o2.m_Info._ID);
            });
        }

        return reVal;
    }

    /// <summary>
    /// A structure is kept only if all of these hold: it is not a temp id, it is loaded, it has a
    /// transform, it is active in the hierarchy, it matches both kind and property, and, when
    /// checkBuildRemain is set, it has no build time left.
    /// </summary>
    public bool GetStructuresByKindProperty(byte uKind, uint uProperty, bool checkBuildRemain, out List<StructureBase> structures)
    {
        structures = new List<StructureBase>();
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();

            // Temp Object는 제외하기
            if (GameMgr.Build.IsTempID(enumerator.Current.Value.m_StructureInfo._ID))
            {
                continue;
            }

            if (false == enumerator.Current.Value.m_bLoad)
                continue;

			if(null == enumerator.Current.Value.m_ObjectBase.m_Transform)
				continue;

			if(!enumerator.Current.Value.m_ObjectBase.gameObject.activeInHierarchy)
				continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind != uKind)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Property != uProperty)
                continue;

            if (checkBuildRemain)
            {
                if (enumerator.Current.Value.m_StructureInfo._BuildRemainSec != 0)
                    continue;
            }

            structures.Add(enumerator.Current.Value.m_ObjectBase);
        }
        
        // structures is always assigned above, so the result amounts to "at least one match".
        return (structures != null && structures.Count > 0) ? true : false;
    }

    /// <summary>
    /// This id-returning variant filters only on load state, kind and property; temp ids, inactive
    /// objects and unfinished builds are included.
    /// </summary>
    public bool GetStructuresByKindProperty(byte uKind, uint uProperty, out List<ushort> structures)
    {
        structures = new List<ushort>();

        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();

            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind != uKind)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Property != uProperty)
                continue;
            

            structures.Add(enumerator.Current.Value.m_StructureInfo._ID);
        }

        return (structures != null && structures.Count > 0) ? true : false;
    }

    /// <summary>
    /// Counts every entry by its info TID, including entries that have not finished loading.
    /// </summary>
    public uint GetStructureCountByTID(uint uTID)
    {
        return (uint)m_StructureMap.Count(n => n.Value.m_StructureInfo._TID == uTID);
    }

    /// <summary>
    /// The byte counter wraps past 255 under C#'s default unchecked arithmetic.
    /// </summary>
    public byte GetStructureCountByKindProperty(byte uKind, uint uProperty)
    {
        byte bCountSum = 0;

        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind != uKind)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Property == uProperty)
            {                                
                bCountSum++;
            }
        }
        
        return bCountSum;
    }

    /// <summary>
    /// Only the defensive kinds listed in the switch are counted. A dead one adds to both totals,
    /// e.g. three towers with one destroyed give deadCnt 1, allCnt 3; every other kind falls to
    /// default and is skipped.
    /// </summary>
    public void GetDeadTowerCount(out int deadCnt, out int allCnt)
    {
        deadCnt = 0;
        allCnt = 0;

        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            switch ((StructureKind)enumerator.Current.Value.m_ObjectBase.m_Table.Kind)
            {
                // 방어 시설만 충족
                case StructureKind.Cannone:
                case StructureKind.Tower:
                case StructureKind.ELECTRIC_TOWER:
                case StructureKind.ARROW_TOWER:
                case StructureKind.MISSILE_LAUNCHER:
                case StructureKind.GUARDIAN_TOWER:
                case StructureKind.SMALL_CANNON:
                case StructureKind.MAGIC_TOWER:
                case StructureKind.FLAME_THROWER:
                    if (true == enumerator.Current.Value.m_ObjectBase.IsDie())
                    {
                        deadCnt++;
                    }

                    allCnt++;

                    break;

                default:
                    continue;
            }
        }
    }

    /// <summary>
    /// uint.MaxValue acts as a wildcard for property, so IsHavingStructure(kind) matches any
    /// property. Structures for which IsBuilding() is true never count.
    /// </summary>
    public bool IsHavingStructure(byte uKind, uint uProperty = uint.MaxValue)
    {
        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;
            if (enumerator.Current.Value.m_ObjectBase.IsBuilding())
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind != uKind)
                continue;

            if (uProperty == uint.MaxValue || enumerator.Current.Value.m_ObjectBase.m_Table.Property == uProperty)
                return true;
        }


        return false;
    }

    /// <summary>
    /// Entries with id 65534 are not counted; DeleteStructure also treats this id apart by not
    /// clearing its grid square.
    /// </summary>
    public byte GetStructureCountByKind(byte uKind)
    {
        byte bCountSum = 0;

        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_StructureInfo._ID == 65534)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == uKind)
            {
                bCountSum++;
            }
        }

        return bCountSum;
    }

    /// <summary>
    /// Returns the highest _Lv among loaded structures of the kind, e.g. levels 2, 5, 3 give 5, and
    /// 0 when there are none.
    /// </summary>
    public ushort GetStructureLevel(StructureKind eKind)
    {
        ushort outMaxLV = 0;
        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind != (int)eKind)
                continue;

            outMaxLV = System.Math.Max(outMaxLV, enumerator.Current.Value.m_StructureInfo._Lv);
        }

        return outMaxLV;
    }

    //StructureHall 얻어오기 (함수는 상황에 맞게 수정)
    public StructureHall GetHallStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.HALL)
            {
                return enumerator.Current.Value.m_ObjectBase as StructureHall;
            }
        }

        return null;
    }

    //StructureGuild 얻어오기 (함수는 상황에 맞게 수정)
    public StructureGuild GetGuildStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.GUILD)
            {
                return enumerator.Current.Value.m_ObjectBase as StructureGuild;
            }
        }

        return null;
    }

    //StructureHero 얻어오기 (함수는 상황에 맞게 수정)
    public StructureHero GetHeroStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.HERO)
            {
                return (StructureHero)enumerator.Current.Value.m_ObjectBase;
            }

        }

        return null;
    }

    //StructureHeroCamp 얻어오기 (함수는 상황에 맞게 수정)
    public StructureHeroCamp GetHeroCampStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.HERO_CAMP)
            {
                return (StructureHeroCamp)enumerator.Current.Value.m_ObjectBase;
            }

        }

        return null;
    }

    public StructureGlobalBuff GetGBStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.GLOBAL_BUFF)
            {
                return enumerator.Current.Value.m_ObjectBase as StructureGlobalBuff;
            }

        }

        return null;
    }

    //StructureBarrack 얻어오기 (함수는 상황에 맞게 수정)
    public StructureBarrack GetBarrackStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.BARRACK)
            {
                return enumerator.Current.Value.m_ObjectBase as StructureBarrack;
            }
        }

        return null;
    }

    //StructureRaceSkill 얻어오기 (함수는 상황에 맞게 수정)
    public StructureRaceSkill GetRaceSkillStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
			enumerator.MoveNext();
			if (false == enumerator.Current.Value.m_bLoad)
				continue;
            
            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind == (byte)StructureKind.RACE_SKILL)
			{
                return enumerator.Current.Value.m_ObjectBase as StructureRaceSkill;
			}
        }

        return null;
    }

    public StructureAncientTowerLab GetAncientTowerLabStructure()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (enumerator.Current.Value.m_ObjectBase.m_Table.Kind.Equals((byte)StructureKind.ANCIENT_TOWER_LAB))
            {
                return enumerator.Current.Value.m_ObjectBase as StructureAncientTowerLab;
            }
        }

        return null;
    }

    //--------------------------------
    // 공통
    //--------------------------------
    public bool GetObjectBase(ushort id, out ObjectBase obj)
    {
        ResourceMgr.LoadedObjectStructure objStructure = null;
        if (m_StructureMap.TryGetValue(id, out objStructure) && objStructure.m_bLoad)
        {
            obj = objStructure.m_ObjectBase;
            return true;
        }

        ResourceMgr.LoadedObjectCreature objCreature = null;
        if (m_CreatureMap.TryGetValue(id, out objCreature) && objCreature.m_bLoad)
        {
            obj = objCreature.m_ObjectBase;
            return true;
        }

        obj = null;
        return false;
    }

    /// <summary>
    /// Sums Capacity only for structures whose table data has Type 1 and Kind 1. The level-stat row
    /// is looked up by TID + Lv, e.g. TID 1000 at level 3 reads row 1003. Entries are not filtered
    /// by m_bLoad.
    /// </summary>
    public int GetTotalWorkerCount()
    {
        int ret = 0;

        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            StructureInfo structureInfo = enumerator.Current.Value.m_StructureInfo;
            TableObjectData objectData = GameMgr.TableObject.Get(structureInfo._TID);
            if (objectData == null)
            {
                continue;
            }

            if (objectData.Type != 1 || objectData.Kind != 1)
            {
                continue;
            }

            TableObjectLvStatData objLvStat = GameMgr.TableObjectLvStat.Get(structureInfo._TID + structureInfo._Lv);
            if (objLvStat != null)
            {
                ret += (int)objLvStat.Capacity;
            }
        }

        return ret;
    }

	/// <summary>
	/// Toggles every structure that has a GameObject. Only on activation is the structure effect
	/// set up again through LoadSetEffect.
	/// </summary>
	public void SetActiveStructureAll(bool bActive)
	{
		var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
			enumerator.MoveNext();
			if(null != enumerator.Current.Value.m_GameObject)
			{
                enumerator.Current.Value.m_GameObject.SetActive(bActive);

                if (bActive == true)
                {
                    StructureEffect structureEffect = enumerator.Current.Value.m_ObjectBase.m_StructureEffect;   
                    if (structureEffect != null)
                    {
                        structureEffect.LoadSetEffect(enumerator.Current.Value.m_ObjectBase, EffectMgr.Type.Structure);
                    }
					
                }
			}
        }
	}

	//--------------------------------
	// 공통
	//--------------------------------
    // 술집에서 사용하는 순서
	public int GetAssembleTroopsPos(ushort id, int index = -1)
	{
		if(m_AssembleTroopsPosMap.ContainsKey(id))
		{
			return m_AssembleTroopsPosMap[id];
		}

		if(GameMgr.Build.IsTempID(id))
		{
			return m_AssembleTroopsPosMap.Count + 1;
		}
		
		m_AssembleTroopsPosMap.Add(id, index == -1 ? m_AssembleTroopsPosMap.Count + 1 : index);
		
		return m_AssembleTroopsPosMap[id];
	}

    // 성벽안에서 공격과 방어를 담당하는 유닛
    public CreatureBase GetTowerUnit(ushort parentID)
    {
        if(false == m_TowerUnitList.ContainsKey(parentID))
        {
            return null;
        }

        return m_TowerUnitList[parentID];
    }

    //--------------------------------
    // 타겟 Target
    //--------------------------------
    public StructureBase GetMovableRandomTarget()
    {
        int nMovableCount = m_MovableStructures.Count;
        if (nMovableCount == 0)
        {
            return null;
        }

        // 무작위 타겟 설정
        int randNum = UnityEngine.Random.Range(0, nMovableCount);

        return m_MovableStructures[randNum];
    }

    //--------------------------------
    // 리소스 매니저에게서 객체 생성 요청
    //--------------------------------
    public ResourceMgr.LoadedObjectCreature CreateCreature(CreatureInfo info, ResourceMgr.LoadedBase.OnLoadCompleted notifyLoadCompleted = null)
    {
        ResourceMgr.LoadedObjectCreature load = GameMgr.Object.CreateCreature(info, notifyLoadCompleted);

        if (null != load)
        {
            if (false == m_CreatureMap.ContainsKey(info._ID))
            {
                // Take
                m_CreatureMap.Add(info._ID, load);
            }
            else
            {
                LogMgr.Warning("PcBaseMgr.CreateCreature", string.Format("id({0}) is duplicated", info._ID));
                m_CreatureMap[info._ID] = load;
            }
        }

        return load;
    }


    /// <summary>
    /// Hands the load back to GameMgr.Resource before dropping the key, and returns false when the
    /// id is unknown.
    /// </summary>
    public bool DeleteCreature(ushort id)
    {
        ResourceMgr.LoadedObjectCreature load = null;
        if (m_CreatureMap.TryGetValue(id, out load))
        {
            GameMgr.Resource.Remove(load);

            m_CreatureMap.Remove(id);
            return true;
        }

        return false;
    }

    // 재활용 시키자!
    public bool RecycleCreature(ushort id)
    {
        ResourceMgr.LoadedObjectCreature load = null;
        if (m_CreatureMap.TryGetValue(id, out load))
        {
            if (load.m_GameObject != null)
            {
                CreatureBase creatureBase = load.m_GameObject.GetComponent<CreatureBase>();
                GameObject.Destroy(creatureBase);
            }

            load.Delete();

            return true;
        }

        return false;
    }

    // 성장형
    public virtual ResourceMgr.LoadedObjectStructure CreateStructure(StructureInfo kInfo, ResourceMgr.LoadedBase.OnLoadCompleted notifyLoadCompleted = null)
    {
        ResourceMgr.LoadedObjectStructure load = GameMgr.Object.CreateStructure(kInfo, notifyLoadCompleted);

        if (null == load)
        {
            return null;
        }

        if (m_StructureMap.ContainsKey(kInfo._ID))
        {
            LogMgr.Message("PcBaseMgr::CreateStructure", "Duplicated key : " + kInfo._ID);

            return m_StructureMap[kInfo._ID];
        }
        else
        {
            // Take         
            m_StructureMap.Add(kInfo._ID, load);
        }        

        return load;
    }

    // return to resource mgr
    public virtual bool DeleteStructure(ushort id, bool bUpgradeStructure = false)
    {
        ResourceMgr.LoadedObjectStructure load = null;
        if (m_StructureMap.TryGetValue(id, out load))
        {
			load.m_ObjectBase.UnSelect();

			if(load.m_ObjectBase.IsFixedGridStructure() == false && id != 65534)
			{
				GameMgr.Build.SetGridSquare(load.m_StructureInfo._IdxX,
					load.m_StructureInfo._IdxZ,
					load.m_ObjectBase.m_Table.GridX,
					load.m_ObjectBase.m_Table.GridZ,
					-1
				);
			}

            if(null != load.m_GameObject)
            {
                GameMgr.Resource.Remove(load, bUpgradeStructure);
            }

            m_StructureMap.Remove(id);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Structures are removed before creatures.
    /// </summary>
    public void RemoveAll()
    {
		RemoveAllStructure();
		RemoveAllCreature();
	}

    // 건물 + 적 + 아군
    private void RemoveAllStructure()
    {
		// Any current selection is cleared before its object can be released.
		if(GameMgr.ObjectSelector != null && false == GameMgr.ObjectSelector.IsNull)
		{
            GameMgr.ObjectSelector.Unselect();
		}

        var enumerator = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator.MoveNext();

            // Entries already flagged m_bDelete, or whose GameObject tests false under Unity's
            // null/destroyed check, are skipped so that they are not released twice.
            if(enumerator.Current.Value.m_bDelete)
            {
                continue;
            }

            if (false == enumerator.Current.Value.m_GameObject)
            {
                continue;
            }

            GameMgr.Resource.Remove(enumerator.Current.Value);
        }

        // The map is cleared only after the loop, since removing keys while enumerating a
        // Dictionary throws.
        m_StructureMap.Clear();
    }

	private void RemoveAllCreature()
	{
        var enumerator = m_CreatureMap.GetEnumerator();
        for (int i = 0; i < m_CreatureMap.Count; ++i)
        {
            enumerator.MoveNext();

            if (enumerator.Current.Value.m_bDelete)
            {
                continue;
            }
            if (false == enumerator.Current.Value.m_GameObject)
            {
                continue;
            }

            GameMgr.Resource.Remove(enumerator.Current.Value);
        }

        m_CreatureMap.Clear();
		// Tower units go with the creatures, and the index restarts so new tower unit ids begin
		// again at the base offset.
		m_TowerUnitList.Clear();
		m_TowerUnitIdx = 0;
	}
    
    /// <summary>
    /// Load-complete callback for CreateTowerUnit. It turns off the creature's NavMesh component,
    /// registers the creature under its parent id (replacing any earlier one), and leaves it active
    /// only while the parent structure is alive.
    /// </summary>
    public void OnCreatedTowerUnit(GameObject gameObject)
    {        
        CreatureBase creature = gameObject.GetComponent<CreatureBase>();
        if (null != creature.m_CompNavMesh)
        {
            creature.m_CompNavMesh.NavMeshEnable(false);
        }

        if (false == m_TowerUnitList.ContainsKey(creature.m_CreatureInfo._ParentID))
        {
            m_TowerUnitList.Add(creature.m_CreatureInfo._ParentID, creature);
        }
        else
        {
            m_TowerUnitList[creature.m_CreatureInfo._ParentID] = creature;
        }

        StructureBase structureBase;

        if (true == GetStructure(creature.m_CreatureInfo._ParentID, out structureBase))
        {
            creature.SetActive(!structureBase.IsDie());
        }        
    }

    // 성벽에서 유닛을 만듬 (StructureBaseTroops)
    public ushort CreateTowerUnit(ushort parentID, uint tid, Vector3 vPos)
    {
        if (true == m_TowerUnitList.ContainsKey(parentID))
        {
            var obj = m_TowerUnitList[parentID];
            obj.SetActive(true);

            return obj.m_Info._ID;
        }        

        CreatureInfo info = new CreatureInfo();
        info._ID = (ushort)(
            (this is PcOwnMgr ? 12000 : 13000)
            + m_TowerUnitIdx);
        info._TID = tid;
        info._Lv = 1;
        info._ParentID = parentID;
        info._MasterID = m_PcBaseInfo._PcNo;
        info._PosX = vPos.x;
        info._PosY = vPos.y;
        info._PosZ = vPos.z;        
        CreateCreature(info, OnCreatedTowerUnit);
        ++m_TowerUnitIdx;

        return info._ID;
    }


    //--------------------------------
    // structure info에 속성에 따라 처리 (건물에서 몬스터 공장, 자원 수집기)
    //--------------------------------
    public bool CreateCreatureByStructureInfo(StructureInfo info, TableObjectData objectData)
    {
        if (objectData.Type != 0)
            return false;

        // 몬스터 공장
        switch((CreatureKind)objectData.Kind)
        {
            case CreatureKind.WORKER:
            case CreatureKind.SOLDIER:
                {
			        CreatureInfo kCreatureInfo = new CreatureInfo();

                    kCreatureInfo._ID     = info._ID;
                    kCreatureInfo._TID       = info._TID;
                    kCreatureInfo._Lv        = info._Lv;

                    Vector3 vPos = Vector3.zero;
					Quaternion qua;
					GameMgr.Terrain.GetRespawnPos(0, out vPos, out qua);
                    kCreatureInfo._PosX = vPos.x;
                    kCreatureInfo._PosY = vPos.y;
                    kCreatureInfo._PosZ = vPos.z;
                    kCreatureInfo._MasterID = m_PcBaseInfo._PcNo;

                    CreateCreature(kCreatureInfo);
                    
			        // uLeftTime is the elapsed build time, BuildTime minus the remaining seconds,
			        // e.g. 600 - 200 = 400. A completed entry with no time left is set to the full
			        // BuildTime below.
			        TableObjectLvStatData kLvStat = GameMgr.Table.GetObjectLvStatData(info);
                    uint uLeftTime = 0;
                    if(info._BuildRemainSec != 0)
                    {
                        uLeftTime = kLvStat.BuildTime - info._BuildRemainSec;
                    }

			        byte bState = 0;
			        if(info._StateFlag == GameDefine.STATE_COMPLETED)
			        {
				        bState = 1;//GatherMgr.GATHER_STATE_ALWAYS;
			        }

			        GatherInfo kGatherInfo = new GatherInfo();

			        if(info._StateFlag == GameDefine.STATE_COMPLETED && info._BuildRemainSec == 0)
			        {
				        uLeftTime = kLvStat.BuildTime;
                    }

                    kGatherInfo.m_Info = kCreatureInfo;
                    kGatherInfo.m_Type = ObjectType.NONE;
                    kGatherInfo.m_GatherType = GatherType.Creature;
                    kGatherInfo.m_StateFlag = bState;
                    kGatherInfo.m_GatherLeftTime = uLeftTime;
                    kGatherInfo.m_GatherTime = kLvStat.BuildTime;
			        GameMgr.Gather.AddGatherInfo(0, kGatherInfo);

                    return true;
                }
            // The boss uses its own id as parent and is placed by converting the structure's grid
            // cell and footprint to world coordinates.
            case CreatureKind.BOSS:
                {
                    CreatureInfo kCreatureInfo = new CreatureInfo();

                    kCreatureInfo._Lv = info._Lv;
                    kCreatureInfo._TID = info._TID;
                    kCreatureInfo._ID = info._ID;
                    kCreatureInfo._MasterID = info._MasterID;
                    kCreatureInfo._ParentID = info._ID;

                    var pos = GameMgr.Build.ConvertGridToCoord(info._IdxX, info._IdxZ, objectData.GridX, objectData.GridZ);
                    kCreatureInfo._PosX = pos.x;
                    kCreatureInfo._PosY = pos.y;
                    kCreatureInfo._PosZ = pos.z;

                    CreateCreature(kCreatureInfo, OnLoadCompleteBoss);

                    return true;
                }
            default:
                return false;
        }
    }

    /// <summary>
    /// Load-complete callback for bosses. It puts the creature in battle group 10 and turns it 180
    /// degrees about Y; a GameObject without a CreatureBase is ignored.
    /// </summary>
    public void OnLoadCompleteBoss(GameObject gameObject)
    {        
        CreatureBase creature = gameObject.GetComponent<CreatureBase>();

        if (null == creature)
            return;

        BattleCreature bc = new BattleCreature();                
        bc.m_GroupIndex = 10;
        gameObject.transform.localRotation = Quaternion.Euler(0, 180.0f, 0);
        GameMgr.Battle.AddBattleCreature(creature, bc);
    }

    //--------------------------------
    // 자식 객체 부모에서 공통 처리
    //--------------------------------

    public virtual bool Init(PcBaseInfo pcBaseInfo, CreatureInfo[] arrCreatureInfo, StructureInfo[] arrStructureInfo)
    {
        m_PcBaseInfo = pcBaseInfo;
        m_arrCreatureInfo = arrCreatureInfo;
        m_arrStructureInfo = arrStructureInfo;

        return true;
    }

    /// <summary>
    /// Destroy and Clear both end in RemoveAll, so either one releases every structure and creature
    /// load.
    /// </summary>
    public virtual void Destroy()
    {
        Clear();
    }

    public virtual void Clear()
    {
		// Object
		RemoveAll();
	}

    public virtual void Update()
    {
    }

    /// <summary>
    /// Needs Init to have supplied m_arrStructureInfo. For each entry: missing table data is logged
    /// and skipped, entries consumed by OptainGatherInfo are skipped, and state flag 16 is skipped.
    /// For the owner's base, a completed pending level is applied. Walls are deferred, everything
    /// else is created at once, and the hall's level is recorded after any increment.
    /// </summary>
    public virtual void Load(TableMapData mapData)
    {
        m_TableMapData = mapData;
        if(GameMgr.ProcGame != null)
        {
            GameMgr.ProcGame.SetCameraPropertiesFromMapData(mapData);
        }
        bool isOwn = this is PcOwnMgr;

        if (m_arrStructureInfo != null)
        {
            List<StructureInfo> wall = new List<StructureInfo>();

            int nStructureCount = m_arrStructureInfo.Length;
            GameMgr.Loading.SetLoadingMaxCount(nStructureCount);
            for (int i = 0; i < nStructureCount; ++i)
            {
                StructureInfo info = m_arrStructureInfo[i];                

                TableObjectData objectData = GameMgr.Table.GetObjectData(info);
                if (objectData == null)
                {
                    LogMgr.Error("PcBaseMgr::Load", "Empty Structure : {0}", info._TID);
                    continue;
                }

                if (OptainGatherInfo(info, objectData))
                {
                    continue;
                }

				// SERVER_ERROR DB에 값이 이상하게 들어가 있을때 무시하여 뻗지 않도록함
				if(info._StateFlag.Equals((byte)16))
				{
					continue;
				}
                                                
				// Applies only to the owner's base: when BitMask.IsSet reports flag 1 and no build
				// seconds remain, the stored level is raised by one before the structure is
				// created.
				if(isOwn && true == BitMask.IsSet(info._StateFlag, 1) && info._BuildRemainSec == 0)
				{
					info._Lv += 1;
				}

                if (objectData.Kind == (byte)StructureKind.WALL)
                {
                    wall.Add(info);
                }
                else
                {
                    CreateStructure(info);
                }

                if (objectData.Kind == (byte)StructureKind.HALL)
                {
                    m_StartHallLevel = info._Lv;
                }
            }

            // Walls are created after all other structures, in ascending _IdxX, e.g. 4, 1, 3
            // become 1, 3, 4; List.Sort is not stable, so walls with equal X have no fixed order.
            wall.Sort(delegate (StructureInfo a, StructureInfo b)
            {
                return a._IdxX.CompareTo(b._IdxX);
            });

            for(int i = 0; i < wall.Count; ++i)
            {
                CreateStructure(wall[i]);
            }
        }
    }


    /// <summary>
    /// Re-initialises buffs on every loaded structure except gather structures.
    /// </summary>
    public void RefreshBuffInfo()
    {
        var enumerator = m_StructureMap.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (false == enumerator.Current.Value.m_bLoad)
                continue;

            if (true == enumerator.Current.Value.m_ObjectBase.IsGatherStructure())
                continue;

            enumerator.Current.Value.m_ObjectBase.InitBuffInfo();
        }
    }

	/// <summary>
	/// Type 0 returns the result of the creature path, so handled creature kinds are skipped by
	/// Load. Type 1 Kind 12 registers a gather entry of type 1 but still returns false, so Load
	/// goes on to create the structure itself. A missing level-stat row also returns false.
	/// </summary>
	public bool OptainGatherInfo(StructureInfo info, TableObjectData objectData)
	{
		if(objectData.Type == 0)
		{
			return CreateCreatureByStructureInfo(info, objectData);
		}
		else if(objectData.Type == 1 && objectData.Kind == 12) // Resource Storage
		{
			TableObjectLvStatData kLvStat = GameMgr.Table.GetObjectLvStatData(info);
            
            if(kLvStat == null)
            {
                return false;
            }

			uint uLeftTime = 0;
			if(info._BuildRemainSec != 0)
			{
				uLeftTime = kLvStat.BuildTime - info._BuildRemainSec;
			}

			byte bState = 0;

			// State flag 4 marks the storage as gathering with state 1 and a full BuildTime.
			if(info._StateFlag == 4)
			{
				bState = 1;//GatherMgr.GATHER_STATE_ALWAYS;
				uLeftTime = kLvStat.BuildTime;
			}

			GatherInfo kGatherInfo = new GatherInfo();

			kGatherInfo.m_Info = info;
			kGatherInfo.m_Type = ObjectType.STRUCTURE;
			kGatherInfo.m_GatherType = GatherType.Structure;
			kGatherInfo.m_StateFlag = bState;
			kGatherInfo.m_GatherLeftTime = uLeftTime;
			kGatherInfo.m_GatherTime = kLvStat.BuildTime;
			GameMgr.Gather.AddGatherInfo(1, kGatherInfo);
		}

		return false;
	}

    /// <summary>
    /// Rebuilds the list from loaded structures that have finished building, leaving out the kinds
    /// listed below.
    /// </summary>
    public void UpdateMovableTargetList()
    {
        m_MovableStructures.Clear();

        var enumerator = m_StructureMap.GetEnumerator();

        while (enumerator.MoveNext())
        {
            var objBase = enumerator.Current.Value;
            if (null == objBase)
            {
                continue;
            }

            if (false == objBase.m_bLoad)
                continue;

            // 건설중인것은 세지 않음
            if (objBase.m_StructureInfo._BuildRemainSec != 0)
                continue;

            StructureKind nStructureKind = (StructureKind)objBase.m_ObjectBase.m_Table.Kind;
            if (nStructureKind == StructureKind.HOUSE || 
                nStructureKind == StructureKind.WALL || 
                nStructureKind == StructureKind.REVIVE_MACHINE || 
                nStructureKind == StructureKind.TRAP || 
                nStructureKind == StructureKind.FLAG || 
                nStructureKind == StructureKind.CAMOUFLAGE)
            {
                continue;
            }

            m_MovableStructures.Add(objBase.m_ObjectBase);
        }
    }

    //--------------------------------
    // Edge detect를 위한 옵젝별 초기화 함수
    //--------------------------------
    public void ResetObjectEdgeInfo()
    {
        var enumerator = m_CreatureMap.GetEnumerator();
        for (int i = 0; i < m_CreatureMap.Count; ++i)
        {
            enumerator.MoveNext();

            if (enumerator.Current.Value.m_bDelete)
            {
                continue;
            }
            if (false == enumerator.Current.Value.m_GameObject)
            {
                continue;
            }

            enumerator.Current.Value.m_ObjectBase.ResetEnableEdgeInfo();
        }

        var enumerator2 = m_StructureMap.GetEnumerator();
        for (int i = 0; i < m_StructureMap.Count; ++i)
        {
            enumerator2.MoveNext();

            if (enumerator2.Current.Value.m_bDelete)
            {
                continue;
            }
            if (false == enumerator2.Current.Value.m_GameObject)
            {
                continue;
            }

            enumerator2.Current.Value.m_ObjectBase.ResetEnableEdgeInfo();
        }
    }
    //--------------------------------
    // 이벤트
    //--------------------------------
    protected virtual void OnChangeMoney()
    {
    }

    /// <summary>
    /// Empty here; raised by GameMgr's battle-stone event, for subclasses to override.
    /// </summary>
    protected virtual void OnChangeBattleStone()
    {
    }
}
