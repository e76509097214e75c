/*
 * Runs the opposing player's base during a battle. Load builds its structures from map data,
 * spawning creature-type entries as creatures where possible. SetBattleInfos stores the battle
 * target, reward and trophy values. The defence-hero queries then search that target's heroes by
 * structure number or table id. Setting the guild army also recomputes its unit count and cost
 * total.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class PcOtherMgr : PcBaseMgr
{
	public List<BattleEvent> m_BattleEventList = new List<BattleEvent>();

	private CreatureBoss m_CreatureBoss;

	public BattleTarget m_BattleTarget;

	public RewardInfo m_BattleRewardInfo;
	public int m_nVictoryTrophy;
	public int m_nDefeatTrophy;
	
	void OnCreateBossLoadComplate(GameObject gameObject)
	{
		m_CreatureBoss = gameObject.GetComponent<CreatureBoss>();
        // A yaw of 180 degrees turns the boss around before it is registered with the battle.
        m_CreatureBoss.m_Transform.localRotation = Quaternion.Euler(0, 180, 0);

		GameMgr.Battle.AddBattleCreature(m_CreatureBoss, new BattleCreature());
	}

	void CreateBoss(uint tid, byte lv)
	{
		CreatureInfo info = new CreatureInfo();
		// Every boss created here gets the same fixed _ID. _MasterID ties it to this base's player
		// number.
		info._ID = 30000;
		info._TID = tid;
		info._MasterID = m_PcBaseInfo._PcNo;
		info._Lv = lv;
		CreateCreature(info, OnCreateBossLoadComplate);
	}

	private List<GuildTowerUnit> m_BattleTargetGuildArmy;
	public List<GuildTowerUnit> BattleTargetGuildArmy
	{
		set
		{
			m_BattleTargetGuildArmy = value;
			// Count and capacity are recomputed on every assignment. For example, units with _Cnt
			// 3 and 2 and Cost 5 and 10 give count 5 and capacity 35. Units with no table entry
			// add to the count but not to the capacity.
			GuildArmyUnitCount = m_BattleTargetGuildArmy.Sum(n => n._Cnt);
			GuildArmyUnitCapacity = 0;
			for (int i = 0; i < m_BattleTargetGuildArmy.Count; i++)
			{
				TableObjectData data = GameMgr.TableObject.Get(m_BattleTargetGuildArmy[i]._Tid);
				if (data != null)
					GuildArmyUnitCapacity += data.Cost * m_BattleTargetGuildArmy[i]._Cnt;
			}
		}
		get{ return m_BattleTargetGuildArmy; }
	}

	public int GuildArmyUnitCount
	{
		private set;
		get;
	}
	public int GuildArmyUnitCapacity
	{
		private set;
		get;
	}

	public override void Load(TableMapData mapData)
	{
		m_TableMapData = mapData;

		if (GameMgr.ProcGame != null)
		{
			GameMgr.ProcGame.SetCameraPropertiesFromMapData(mapData);
		}

		// 구조물 정보 처리
		if (m_arrStructureInfo != null)
		{
			BattleType battleType = GameMgr.ProcGame.m_eBattleType;

			int nSize = m_arrStructureInfo.Length;
			// The maximum counts every structure entry, including those later skipped for missing
			// table data.
			GameMgr.Loading.SetLoadingMaxCount(nSize);
			for (int i = 0; i < nSize; ++i)
			{
				StructureInfo info = m_arrStructureInfo[i];
				TableObjectData tableData = GameMgr.Table.GetObjectData(info);

                if (tableData == null)
                {
                    LogMgr.Error("PcOtherMgr::Load", "Empty Structure : " + info._TID);
                    continue;
                }

				// Creature-type entries fall through to CreateStructure when
				// CreateCreatureByStructureInfo returns false.
				if (tableData.Type == (byte)ObjectType.Creature && CreateCreatureByStructureInfo(info, tableData))

					continue;

                CreateStructure(info, null);
			}
		}
	}

	public override void Destroy()
	{
		base.Destroy();
	}

	public override void Clear()
	{
		base.Clear();
		// Other-side worker units are cleared together with the base state.
		if (GameMgr.Worker)
		{
			GameMgr.Worker.m_DicOtherWorkerUnit.Clear();
		}
	}

	public override void Update()
	{
		base.Update();
	}

	public void SetBattleInfos(BattleTarget kTarget, RewardInfo kRewardInfo, int nVictoryTrophy, int nDefeatTrophy)
	{
		this.m_BattleTarget = kTarget;
		this.m_BattleRewardInfo = kRewardInfo;
		this.m_nVictoryTrophy = nVictoryTrophy;
		this.m_nDefeatTrophy = nDefeatTrophy;
	}

	public HeroInfo GetDefenceHero(ushort usStructureNo)
	{
		if (m_BattleTarget == null)
			return null;

		// Only the first three defence hero slots are searched, and shorter arrays are handled by
		// skipping missing indices.
		for (int i = 0; i < 3; ++i)
		{
			if(i >= this.m_BattleTarget._DefenceHero.Length)
				continue;

			if(this.m_BattleTarget._DefenceHero[i]._DefenceStructureNo == usStructureNo)
				return this.m_BattleTarget._DefenceHero[i];
		}

		return null;
	}
	public bool IsDefenceHero(uint uTID)
	{
        if (m_BattleTarget == null)
            return false;

		for (int i = 0; i < 3; ++i)
		{
			if (i >= this.m_BattleTarget._DefenceHero.Length)
				continue;

			if (this.m_BattleTarget._DefenceHero[i]._TID == uTID
				&& this.m_BattleTarget._DefenceHero[i]._DefenceStructureNo != 65535)
				return true;
		}

		return false;
	}
}

/// <summary>
/// Holds reward collection timing in elapsed, maximum and minimum values, along with existence and
/// state flags.
/// </summary>
public struct BattleReward
{
	public uint CollectElapsedTime { get; set; }
	public uint CollectElapsedTimeMax { get; set; }
	public uint CollectableTimeMinimum { get; set; }

	public bool IsExist { get; set; }
	public bool Collectible { get; set; }
	public bool IsCreated { get; set; }
}
