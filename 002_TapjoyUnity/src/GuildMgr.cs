/*
 * Keeps the client-side guild state and turns server replies into cached data and UI refreshes.
 * Receive methods replace or patch lists, dictionaries and counters, then refresh the matching UI
 * window when it is found, while Send methods and a few setters push local changes back through
 * the network layer. Update runs a one-second tick that counts down the guild army storage, the
 * drop visuals, the guild buff, and the war and raid remaining times. When a guild unit arrives, a
 * coroutine shows a race-specific portal or dropship and then spawns the unit, and the tick
 * removes the visuals about ten seconds later. Leaving the guild chains the army, war and raid
 * clear methods so those three caches are reset together.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

public class GuildMgr : MonoBehaviour
{
	// Army
	public List<ushort>			m_GuildArmyIDList = new List<ushort>();

	/// <summary>
	/// Arrival visuals, at most one per race at a time; null means none is shown, and
	/// CoDropGuildArmy also counts the non-null ones to place the next visual beside them.
	/// </summary>
	private EffectMgr.EffectLoad			m_UndeadPortalEffect;			
	private ResourceMgr.LoadedObjectCreature	m_HumanDropship;
	private ResourceMgr.LoadedObjectCreature	m_ElfDropship;
	
	/// <summary>
	/// Next offset for spawned unit IDs (44000 + count); it only grows until ClearGuildArmy resets
	/// it to zero.
	/// </summary>
	private ushort							m_GuildUnitCount = 0;
	/// <summary>
	/// Seconds left before the arrival visuals are removed; set to 10 by each drop and lowered by 1
	/// on every tick of Update.
	/// </summary>
	private float							m_fGuildArmyDropDirectTime = 0.0f;

	// 길드원정대
	public bool m_bSendGuildRaidRecord = false;
	public bool m_bSendGuildRaidHistory = false;
	public GuildRaidRecord m_GuildRaidRecord = new GuildRaidRecord();
	public List<GuildRaidHistory> m_GuildRaidHistoryList = new List<GuildRaidHistory>();
	public Dictionary<ulong, GuildRaidBattleInfo> m_GuildRaidBattleHistoryDic = new Dictionary<ulong, GuildRaidBattleInfo>();
	public Dictionary<GuildRaidStatsType, List<GuildRaidMemberStats>> m_MemberStatsDic = new Dictionary<GuildRaidStatsType, List<GuildRaidMemberStats>>();
	public ulong[] m_GuildRaidRewardMoney = new ulong[(byte)GuildRaidResourceType.Max];
	public ulong[] m_GuildRaidRewardRune = new ulong[(byte)GuildRaidRuneType.Max];
	public uint m_GuildRaidRewardCash = 0;
	public GuildRaidReward m_GuildRaidRewardInfo = null;
	public List<GuildRaidMarking> m_GuildRaidMarkingList = new List<GuildRaidMarking>();
	public bool m_GuildRaidMarkable = false;
	public bool m_GuildRaidMarkChanged = false;
	public byte m_GuildRaidMarkingIndexSelected = 0;

	// 길드전
	public GuildWarStateType GuildWarState { get; set; }
	public uint GuildWarRemainTime { get; set; }
	public ulong GuildWarKey { get; set; }
	public byte GuildWarMemberCnt { get; set; }
	public sbyte ApplyUnitRcv { get; set; }
	public sbyte ApplyUnitRcvMax { get; set; }
	public GuildWarResult CurGuildWarResult { get; set; }
	public GuildInfo GuildWarEnemyGuildInfo { get; set; }
	public byte GuildWarMemberCntPerGuild { get; set; }
	public int GuildWarScore { get; set; }
	public uint GuildWarRanking { get; set; }
	public int GuildWarWin { get; set; }
	public float GuildWarParticipateRateAvg { get; set; }
	public float GuildWarDestroyRateAvg { get; set; }
	public Dictionary<long, GuildWarMember> m_GuildWarMembers = new Dictionary<long, GuildWarMember>();
	public List<long> m_GuildWarOurMembers = new List<long>();
	public List<long> m_GuildWarEnemyMembers = new List<long>();
	public List<GuildWarHistory> m_GuildWarHistoryList = new List<GuildWarHistory>();
	public Dictionary<ulong, GuildWarBattleHistoryInfo> m_GuildWarBattleHistoryMap = new Dictionary<ulong, GuildWarBattleHistoryInfo>();
	public ulong[] m_GuildWarRewardMoney = new ulong[(byte)GuildWarResourceType.Max];
	public uint m_uGuildWarRewardCash = 0;
	public bool m_bSendGuildWarHistory = false;
	public bool m_bSendGuildWarBattleHistory = false;

	/// <summary>
	/// Byte values that match the _State field of the raid bases received from the server.
	/// </summary>
	private enum RaidBaseState : byte
	{
		Idle = 0,
		Attack = 1,
		Clear = 2,
	}

	/// <summary>
	/// Called once per one-second tick from Update, so a value of 10 set by CoDropGuildArmy reaches
	/// zero after ten ticks and then removes the visuals. A new drop during the countdown puts it
	/// back to 10, so the visuals stay until ten seconds after the last drop.
	/// </summary>
	public void UpdateGuildArmyDropShip()
	{
		
		if( m_fGuildArmyDropDirectTime > 0.0f )
		{
			m_fGuildArmyDropDirectTime--;
			if( m_fGuildArmyDropDirectTime <= 0.0f )
			{
				m_fGuildArmyDropDirectTime = 0.0f;
				RemoveGuildArmyDropship();
			}
		}		
	}

	// ============================================================================= View ==========================================================================
	public void ArmyTransportExecute(GuildTowerUnit unit)
	{
		// Drops are only shown in the player's own normal mode; in any other mode the unit is
		// still stored but nothing is spawned.
		if( !GameMgr.ProcGame.IsMode( ProcGame.Step.NormalMode ) )
		{
			return;
		}

		StartCoroutine(CoDropGuildArmy(unit));
	}

	/// <summary>
	/// Removes the visuals first, which also stops any drop coroutine still running, so no unit is
	/// spawned after the ID list has been emptied.
	/// </summary>
	public void ClearGuildArmy()
	{
		RemoveGuildArmyDropship();

		for( int i=0; i<m_GuildArmyIDList.Count; i++)
		{
			GameMgr.PcOwn.DeleteCreature(m_GuildArmyIDList[i]);	
		}
		m_GuildArmyIDList.Clear();


		// Resetting the counter lets the next spawned unit reuse ID 44000.
		m_GuildUnitCount = 0;
	}

	/// <summary>
	/// StopAllCoroutines ends every coroutine on this component, including a CoDropGuildArmy that
	/// is waiting on a load or a delay, so its unit is never created.
	/// </summary>
	public void RemoveGuildArmyDropship()
	{
		StopAllCoroutines();
		
		if (m_HumanDropship != null)
		{
			GameMgr.PcOwn.DeleteCreature(m_HumanDropship.m_CreatureInfo._ID);
			m_HumanDropship=null;
		}
		if (m_ElfDropship != null)
		{
			GameMgr.PcOwn.DeleteCreature(m_ElfDropship.m_CreatureInfo._ID);
			m_ElfDropship=null;
		}
		if( m_UndeadPortalEffect!=null)
		{
			m_UndeadPortalEffect.RecycleEffect();
			m_UndeadPortalEffect=null;
		}
	}	

	/// <summary>
	/// Arms the removal countdown before anything is loaded, so the visuals created below are
	/// cleaned up even if this coroutine ends early.
	/// </summary>
	public IEnumerator CoDropGuildArmy(GuildTowerUnit unit)
	{
		m_fGuildArmyDropDirectTime = 10.0f;

		TableObjectData TblObject = GameMgr.TableObject.Get(unit._Tid);
		// An unknown unit table ID ends the drop with no visual and no unit.
		if (TblObject == null) 
		{
			yield break;
		}

		RaceType race = (RaceType)TblObject.Race;
		float raceOffset = 0.0f;
		// Each visual already present moves the new one 4 units along x; for example, with a human
		// dropship present an elf unit's dropship goes to x = 4, and with both dropships present
		// an undead portal goes to x = 8.
		if( null!=m_UndeadPortalEffect)		raceOffset += 4f;						
		if( null != m_HumanDropship )		raceOffset += 4f;
		if( null != m_ElfDropship)			raceOffset += 4f;
		
		Vector3 pos = Vector3.zero;
		// The drop point sits on the z axis at the negated y centre of the left drop area
		// collider; units spawn here, while the visuals sit 5 units further back on z plus the
		// race offset.
		pos.z= -GameMgr.Terrain.m_DropAreaLeftCollider.center.y;

		Vector3 raceOffsetPos = pos + new Vector3(raceOffset,0f,-5f);

		// Each race gets at most one visual; if it already exists the unit is spawned at once with
		// no 1.5 second wait.
		if( race == RaceType.Undeat )
		{
			if(m_UndeadPortalEffect==null)
			{
				m_UndeadPortalEffect = GameMgr.Effect.LoadEffect( EffectMgr.Type.Common, 
															"FX_U_Potal",
															raceOffsetPos,
															1.0f,
															9999.0f,
															null);

				TableSoundCreatureData TSD = GameMgr.TableSoundCreature.Get(210300);
				if (TSD != null && TSD.Fire.Count > 0)
					GameMgr.Sound.PlaySound2D( SoundMgr.Type.Creature, TSD.Fire[0], 1.0f );

				// Gives the portal time to play before the unit appears.
				yield return new WaitForSeconds(1.5f);
			}
		}
		else if(race == RaceType.Human)
		{
			if(m_HumanDropship == null)
			{
				CreatureInfo creatureData = new CreatureInfo();
				// Need to use temp ID because it will not registered in the PcMgr
				// - If you use the ID directly you must busy loading because we just see the result from server
				creatureData._ID = 43000;
				creatureData._TID = GlobalValue.s_DropshipTID[(int)race];
				creatureData._MasterID = GameMgr.PcOwn.PcNo;
				m_HumanDropship = GameMgr.PcOwn.CreateCreature(creatureData, null);
				
				// CreateCreature loads asynchronously; the coroutine polls each frame until the
				// load flag is set and then checks whether the load succeeded.
				while( m_HumanDropship.m_bLoad == false )
					yield return null;
				
				if( m_HumanDropship.m_bOK == false )
				{
					LogMgr.Error( "GuildMgr::CoDropGuildArmy", "Load Fail" );
					// On a failed load the unit is not spawned and the failed dropship stays
					// referenced until RemoveGuildArmyDropship clears it.
					yield break;
				}
				
				m_HumanDropship.m_ObjectBase.InitBattleModeSettings( raceOffsetPos, 255, false );
				m_HumanDropship.m_ObjectBase.PlayObjectSound( "Fire" );

				// The shadow fades in over the same 1.5 seconds that the coroutine waits before
				// the unit appears.
				m_HumanDropship.m_ObjectBase.SetShadowAlphaEaseIn( 1.5f );

				yield return new WaitForSeconds(1.5f);
			}
		}
		else if(race == RaceType.Elf)
		{
			if(m_ElfDropship == null)
			{
				CreatureInfo creatureData = new CreatureInfo();
				// Need to use temp ID because it will not registered in the PcMgr
				// - If you use the ID directly you must busy loading because we just see the result from server
				creatureData._ID = 43000;
				creatureData._TID = GlobalValue.s_DropshipTID[(int)race];
				creatureData._MasterID = GameMgr.PcOwn.PcNo;
				m_ElfDropship = GameMgr.PcOwn.CreateCreature(creatureData, null);
				
				// Same polling as the human dropship: wait for the load, then stop without a unit
				// if it failed.
				while( m_ElfDropship.m_bLoad == false )
					yield return null;
				
				if( m_ElfDropship.m_bOK == false )
				{
					LogMgr.Error( "GuildMgr::CoDropGuildArmy", "Load Fail" );
					yield break;
				}
				
				m_ElfDropship.m_ObjectBase.InitBattleModeSettings( raceOffsetPos, 255, false );
				m_ElfDropship.m_ObjectBase.PlayObjectSound( "Fire" );

				m_ElfDropship.m_ObjectBase.SetShadowAlphaEaseIn( 1.5f );

				yield return new WaitForSeconds(1.5f);
			}
		}

		// The unit uses the unshifted drop point, so it appears in front of the visuals rather
		// than beside them.
		CreatureInfo guildArmy = new CreatureInfo();
		// IDs start at 44000 and rise with each unit; the third unit since the last clear gets
		// 44002.
		guildArmy._ID = (ushort)(44000+m_GuildUnitCount);					
		guildArmy._Lv		= unit._Lv;
		guildArmy._TID 		= unit._Tid;				
		guildArmy._MasterID = GameMgr.PcOwn.PcNo;
		guildArmy._ParentID = 0;
		guildArmy._PosX 	= pos.x;
		guildArmy._PosY 	= pos.y;
		guildArmy._PosZ 	= pos.z;
		m_GuildUnitCount++;
		
		// The unit is registered through the OnCreatedGuildTowerUnit callback once its object
		// exists.
		GameMgr.PcOwn.CreateCreature( guildArmy, this.OnCreatedGuildTowerUnit );
	}

	/// <summary>
	/// Sends the new unit straight into the Move state and records its ID for ClearGuildArmy.
	/// </summary>
	void OnCreatedGuildTowerUnit(GameObject go)
	{
		CreatureAttacker attacker = go.GetComponent<CreatureAttacker>();
		attacker.m_FSMSystem.PerformTransition((int)CreatureState.Move);
		m_GuildArmyIDList.Add(attacker.m_CreatureInfo._ID);
	}

	/// <summary>
	/// Sums the stored unit counts of all camps and finds the lowest creature cost among camps that
	/// hold units. It returns true only when needUnitCapacity is at least that lowest cost and the
	/// total is above zero. Example: camps holding 5 units at cost 3 and 0 units at cost 1 give
	/// capacity 5 and minimum 3, so a need of 2 returns false and a need of 3 returns true. With no
	/// filled camp the minimum stays uint.MaxValue, so any need below that returns false.
	/// </summary>
	public bool CanUnitSupport( uint needUnitCapacity )
	{

		uint MyCampCapacity = 0;
		uint MinCreatureCost = uint.MaxValue;
		
		List<StructureBase> STs = GameMgr.PcOwn.GetStructuresByKind( (int)StructureKind.Camp );
		for( int i=0; i<STs.Count; i++ )
		{
			StructureCamp camp = (StructureCamp)STs[i];
			
			StorageInfo Si = GameMgr.PcOwn.GetStructureStorage( camp.m_StructureInfo._ID );
			// Camps without storage info add nothing to the capacity and take no part in the
			// minimum cost.
			if( null==Si ) continue;
			
			uint unitCount = Si.m_Storage._Cnt;
			MyCampCapacity += unitCount;
			
			if( unitCount > 0 )
			{
				if( Si.m_CreatureCost < MinCreatureCost ) MinCreatureCost = Si.m_CreatureCost;
			}
		}
		

		if( needUnitCapacity < MinCreatureCost )
		{
			return false;
		}

		if( 0==MyCampCapacity )
			return false;

		return true;
	}

	// 길드원정대 ---------------
	// 클라이언트 저장용
	public GuildRaidState CurGuildRaidState { get; set; }
	public uint GuildRaidRemainTime { get; set; }
	public GuildRaidStatsType CurGuildRaidStatsType { get; set; }
	public GuildRaidField GuildRaidFieldInfo { get; set; }

	/// <summary>
	/// Zero until RecvGuildRaidFieldInfo has built both dictionaries, because ClearAllGuildRaidInfo
	/// sets them to null.
	/// </summary>
	public int GuildRaidFieldBaseCount
	{
		get { return ((GuildRaidHQDic == null || GuildRaidCampDic == null) ? 0 : (GuildRaidHQDic.Count + GuildRaidCampDic.Count)); }
	}
	/// <summary>
	/// Both dictionaries are keyed by base table ID and hold the same GuildRaidBase objects as
	/// GuildRaidFieldInfo._Base, so state changes made through the array also show here.
	/// </summary>
	public Dictionary<uint, GuildRaidBase> GuildRaidHQDic { get; private set; }
	public Dictionary<uint, GuildRaidBase> GuildRaidCampDic { get; private set; }
	public bool GuildRaidHQAllClear { get; private set; }
	public bool GuildRaidCampAllClear { get; private set; }

	private void StartGuildRaid()
	{		
		ClearAllGuildRaidInfo(true);
	}

	/// <summary>
	/// With all = false the raid state, battle history, stats type and reward data are kept, while
	/// the remaining time, record, history list, member stats, markings and field data are always
	/// dropped. RecvGuildRaidState uses the partial form when a raid ends so the rewards can still
	/// be requested and shown.
	/// </summary>
	public void ClearAllGuildRaidInfo(bool all)
	{
		if (all)
			CurGuildRaidState = GuildRaidState.None;
		GuildRaidRemainTime = 0;

		m_bSendGuildRaidRecord = false;
		// The record becomes null rather than empty; readers must wait for RecvGuildRaidRecord to
		// set it again.
		m_GuildRaidRecord = null;

		m_bSendGuildRaidHistory = false;
		m_GuildRaidHistoryList.Clear();

		if (all)
		m_GuildRaidBattleHistoryDic.Clear();

		if (all)
			CurGuildRaidStatsType = GuildRaidStatsType.None;
		m_MemberStatsDic.Clear();

		if (all)
		{
			for (int i = 0; i < (int)GuildRaidResourceType.Max; ++i)
				m_GuildRaidRewardMoney[i] = 0;

			for (int i = 0; i < (int)GuildRaidRuneType.Max; ++i)
				m_GuildRaidRewardRune[i] = 0;
		}
		
		if (all)
			m_GuildRaidRewardCash = 0;
		
		if (all)
			m_GuildRaidRewardInfo = null;

		m_GuildRaidMarkable = false;
		m_GuildRaidMarkChanged = false;
		m_GuildRaidMarkingIndexSelected = 0;

		m_GuildRaidMarkingList.Clear();

		GuildRaidFieldInfo = null;
		GuildRaidHQDic = null;
		GuildRaidCampDic = null;
		GuildRaidHQAllClear = false;
		GuildRaidCampAllClear = false;
		
		// The main UI is refreshed so its raid display matches the cleared state.
		MainUI MainUI = GameMgr.UI.Get("UIMain") as MainUI;
		if( MainUI )
		{						
			MainUI.RefreshGuildRaidInfo();		
		}		
	}
	public GuildRaidMember GetGuildRaidMember(long pcNo)
	{
		return null;
	}

	/// <summary>
	/// Index 0 hides the flag and turns off the HUD update; indexes 1 to 7 show it with the given
	/// colour and number; a higher index shows the flag but leaves its colour and label unchanged.
	/// The same object ID is looked up both as a structure and as a boss creature, and each match
	/// is updated.
	/// </summary>
	public void SetMarking(ushort objectId, int index, Color color)
	{
		bool active = !(index == 0);

		StructureBase stBase;
		if (GameMgr.PcOther.GetStructure(objectId, out stBase))
		{
			stBase.m_bNeedHUDUpdate = active;
			UtilGameObject.SetActive(stBase.m_StructureHUD.m_StructureFlagObject, active);
			if (0 < index && index < 8)
			{
				stBase.m_StructureHUD.m_StructureFlagMark.color = color;
				stBase.m_StructureHUD.m_StructureFlagLabel.text = index.ToString();
			}
		}

		CreatureBase creatureBase;
		if (GameMgr.PcOther.GetCreature(objectId, out creatureBase))
		{
			CreatureBoss boss = creatureBase as CreatureBoss;
			if (null != boss)
			{
				boss.m_bNeedHUDUpdate = active;
				UtilGameObject.SetActive(boss.m_StructureFlagObject, active);
				if (0 < index && index < 8)
				{
					boss.m_StructureFlagMark.color = color;
					boss.m_StructureFlagLabel.text = index.ToString();
				}
			}
		}
	}

	/// <summary>
	/// Hides every flag on screen but leaves the marking list and the changed flag as they are.
	/// </summary>
	public void DeactiveGuildRaidAllMarking()
	{
		for (int i = 0; i < m_GuildRaidMarkingList.Count; ++i)
		{
			SetMarking(GameMgr.Guild.m_GuildRaidMarkingList[i]._StructureNo, 0, Color.white);
		}
	}

	/// <summary>
	/// An unmarked structure is a no-op; otherwise the flag is hidden, the entry removed and the
	/// list marked for sending by SendGuildRaidMarkingSetPkt.
	/// </summary>
	public void RemoveGuildRaidMarking(ushort structureNo)
	{
		GuildRaidMarking marking = m_GuildRaidMarkingList.Find(l => l._StructureNo == structureNo);
		if (marking == null)
			return;

		SetMarking(structureNo, 0, Color.white);

		m_GuildRaidMarkingList.Remove(marking);
		m_GuildRaidMarkChanged = true;
	}

	/// <summary>
	/// Adds or updates the structure's marking with the index currently chosen in the UI, marks the
	/// list for sending, and redraws the marks on the battle screen.
	/// </summary>
	public void ChangeGuildRaidMarking(ushort structureNo)
	{
		GuildRaidMarking marking = m_GuildRaidMarkingList.Find(l => l._StructureNo == structureNo);
		if (marking != null)
		{
			marking._Marking = m_GuildRaidMarkingIndexSelected;
		}
		else
		{
			GuildRaidMarking newmarking = new GuildRaidMarking();
			newmarking._Marking = m_GuildRaidMarkingIndexSelected;
			newmarking._StructureNo = structureNo;
			m_GuildRaidMarkingList.Add(newmarking);
		}

		m_GuildRaidMarkChanged = true;

		BattleUI BattleUIRef = GameMgr.UI.Get("UIBattle") as BattleUI;
		if (null != BattleUIRef)
		{
			BattleUIRef.RefreshGuildRaidMarks();
		}
	}

	/// <summary>
	/// Updates the local copy first so the UI shows the new memo at once, then sends it to the
	/// server; an empty author falls back to the player's own name.
	/// </summary>
	public void SetMemo(uint baseTID, string memo, string author = "")
	{
		if (GuildRaidFieldInfo == null || GuildRaidFieldInfo._Base == null)
			return;

		GuildRaidBase raidBase = Array.Find(GuildRaidFieldInfo._Base, e => e._Tid == baseTID);
		if (raidBase == null)
			return;

		// Only the name and message are set here; the update time stays as it was until the server
		// sends a fresh memo.
		raidBase._Memo._LastModifyPcNm = string.IsNullOrEmpty(author) ? GameMgr.PcOwn.PcName : author;
		raidBase._Memo._Msg = memo;

		GameMgr.Network.SendGuildRaidMemoModify(ServerType.Log, baseTID, memo);
	}

	/// <summary>
	/// Fills the memo widgets for one base; when the base has neither author nor message, the
	/// author label is hidden and the localised default note is shown instead.
	/// </summary>
	public void GetMemo(uint baseTID, UIInput input, UILabel author, UILabel memo)
	{
		if (GuildRaidFieldInfo == null || GuildRaidFieldInfo._Base == null)
			return;

		GuildRaidBase raidBase = Array.Find(GuildRaidFieldInfo._Base, e => e._Tid == baseTID);
		if (raidBase == null)
			return;

		if (string.IsNullOrEmpty(raidBase._Memo._LastModifyPcNm) && string.IsNullOrEmpty(raidBase._Memo._Msg))
		{
			UtilGameObject.SetActive(author, false);
			input.defaultText = memo.text = UIMgr.GetString("&(UI_GUILDRAID_GUILDNOTE_DEFAULT)");
			input.defaultColor = NGUIMath.HexToColor(0xdfbe8bff);
			// The input value is cleared in both branches so the text only shows as the
			// placeholder until the player types.
			input.value = string.Empty;
		}
		else
		{
			UtilGameObject.SetActive(author, true);
			author.text = UIMgr.GetString("MSG_BATTLE_GUILDRAID_MEMOTIME", raidBase._Memo._LastModifyPcNm, UIMgr.GetString("MSG_COMMON_TIMEEND", UIMgr.MakeTimeString(raidBase._Memo._UpdateTime)));
			input.defaultText = raidBase._Memo._Msg;
			input.defaultColor = Color.white;
			input.value = string.Empty;
			memo.text = raidBase._Memo._Msg;
		}
	}

	/// <summary>
	/// A group counts as all clear when none of its bases is in any state other than Clear, so an
	/// empty dictionary also counts as all clear. Both dictionaries must exist, so this runs only
	/// after the full field info has been received.
	/// </summary>
	private void CheckRaidClear()
	{
		GuildRaidHQAllClear = 0 == GuildRaidHQDic.Count(x => x.Value._State != (byte)RaidBaseState.Clear);
		GuildRaidCampAllClear = 0 == GuildRaidCampDic.Count(x => x.Value._State != (byte)RaidBaseState.Clear);
	}

	/// <summary>
	/// Replaces the whole raid field and rebuilds the HQ and Camp lookups from its bases, then
	/// recomputes the clear flags.
	/// </summary>
	public void RecvGuildRaidFieldInfo(GuildRaidField info)
	{
		GameMgr.UI.CloseWaitIndicator();

		GuildRaidFieldInfo = info;

		GuildRaidCampAllClear = true;
		GuildRaidHQDic = new Dictionary<uint, GuildRaidBase>();
		GuildRaidCampDic = new Dictionary<uint, GuildRaidBase>();
		for (int i = 0; i < GuildRaidFieldInfo._Base.Length; ++i)
		{
			// Entries with table ID 0 are skipped and never reach the dictionaries.
			if (GuildRaidFieldInfo._Base[i]._Tid == 0)
				continue;

			TableGuildRaidBaseData tblBase = GameMgr.TableGuildRaidBase.Get(GuildRaidFieldInfo._Base[i]._Tid);
			// Bases whose table type is neither HQ nor Camp stay in the field array but are not
			// counted; a repeated table ID would make Dictionary.Add throw.
			if (tblBase.Type == (int)GuildRaidType.HQ)
			{
				GuildRaidHQDic.Add(GuildRaidFieldInfo._Base[i]._Tid, GuildRaidFieldInfo._Base[i]);
			}
			else if (tblBase.Type == (int)GuildRaidType.Camp)
			{
				GuildRaidCampDic.Add(GuildRaidFieldInfo._Base[i]._Tid, GuildRaidFieldInfo._Base[i]);
			}
		}

		CheckRaidClear();
	}

	/// <summary>
	/// Patches a single base from a live update; it does nothing until the full field info has
	/// arrived.
	/// </summary>
	public void RecvGuildRaidFieldInfo(uint tid, byte state, string pcName, ushort remainCnt)
	{
		if (GuildRaidFieldInfo == null)
			return;

		for (int i = 0; i < GuildRaidFieldInfo._Base.Length; ++i)
		{
			if (GuildRaidFieldInfo._Base[i]._Tid != tid)
				continue;

			// The incoming state is mapped to the stored state: Idle or Attack is stored as
			// Attack, while any other state becomes Clear when no structures remain and Idle
			// otherwise. For example, state 2 with 3 structures left is stored as Idle, and state
			// 2 with 0 left as Clear.
			if (state == (byte)RaidBaseState.Idle || state == (byte)RaidBaseState.Attack)
			{
				GuildRaidFieldInfo._Base[i]._State = (byte)RaidBaseState.Attack;
			}
			else if (remainCnt == 0)
			{
				GuildRaidFieldInfo._Base[i]._State = (byte)RaidBaseState.Clear;
			}
			else
			{
				GuildRaidFieldInfo._Base[i]._State = (byte)RaidBaseState.Idle;
			}
			GuildRaidFieldInfo._Base[i]._AtkPcNm = pcName;
			GuildRaidFieldInfo._Base[i]._RemainStructureCnt = remainCnt;
			// Table IDs are taken as unique in the field, so only the first match is updated.
			break;
		}

		// The dictionaries share the patched objects, so the clear flags can be recomputed without
		// rebuilding them.
		CheckRaidClear();

		// 길드원정대 UI 열려있다면 갱신
		BattleGuildRaidUI battleGuildRaidUIRef = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
		if (null != battleGuildRaidUIRef && battleGuildRaidUIRef.IsOpen())
		{
			battleGuildRaidUIRef.RefreshRaidFieldInfo(tid);
		}
	}

	/// <summary>
	/// The remaining time is always taken, but UI refreshes and state actions run only when the
	/// state actually changes, so a repeated state does not show its notice twice.
	/// </summary>
	public void RecvGuildRaidState(GuildRaidState state, uint remainTimeSec, uint guildRaidTId)
	{
		GuildRaidRemainTime = remainTimeSec;
		
		if (CurGuildRaidState != state)
		{
			CurGuildRaidState = state;

			MainUI MainUIRef = GameMgr.UI.Get("UIMain") as MainUI;
			if (null != MainUIRef)
			{
				MainUIRef.RefreshGuildRaidInfo();
			}

			BattleGuildRaidUI battleGuildRaidUIRef = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
			if (null != battleGuildRaidUIRef && battleGuildRaidUIRef.IsOpen())
			{
				battleGuildRaidUIRef.RefreshRaidFieldInfo();
			}

			switch (CurGuildRaidState)
			{
				case GuildRaidState.None:
					// Partial clear keeps the reward data, and the reward info request that
					// follows fills it for the raid that just ended.
					ClearAllGuildRaidInfo(false);

					GameMgr.Network.SendGuildRaidRewardInfo(ServerType.Log);
					break;
				case GuildRaidState.Ready:
					TableGuildRaidData tblGuildRaid = GameMgr.TableGuildRaid.Get(guildRaidTId);
					if (tblGuildRaid != null)
						GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDRAID_START", UIMgr.GetString(tblGuildRaid.Name)));
					break;
			}		
		}
	}

	/// <summary>
	/// The memo reply carries no base ID, so it is stored on the base whose ID the raid UI's stage
	/// popup currently holds; without that UI the memo is not stored on any base, though the battle
	/// screen still refreshes its memo.
	/// </summary>
	public void RecvGuildRaidMemoInfo(GuildRaidMemo guildRaidMemo)
	{
		if (GuildRaidFieldInfo == null)
			return;

		BattleGuildRaidUI guildRaidUI = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
		if (null != guildRaidUI)
		{
			GuildRaidBase tblBase = Array.Find(GuildRaidFieldInfo._Base, e => e._Tid == guildRaidUI.RaidStagePopupTID);
			if (tblBase != null)
				tblBase._Memo = guildRaidMemo;

			if (guildRaidUI.IsOpen())
				guildRaidUI.RefreshMemo();
		}

		BattleUI battleUI = GameMgr.UI.Get("UIBattle") as BattleUI;
		if (null != battleUI && battleUI.IsOpen())
			battleUI.RefreshGuildRaidMemo();
	}

	/// <summary>
	/// The modify reply carries no memo, so when the raid UI is open the memo is requested again,
	/// and RecvGuildRaidMemoInfo applies it.
	/// </summary>
	public void RecvGuildRaidMemoModify()
	{
		BattleGuildRaidUI guildRaidUI = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
		if (null != guildRaidUI)
		{
			if (guildRaidUI.IsOpen())
				GameMgr.Network.SendGuildRaidMemoInfo(ServerType.Log, guildRaidUI.RaidStagePopupTID);
		}
	}

	/// <summary>
	/// Replaces the history list and sets the received flag, which ClearAllGuildRaidInfo resets.
	/// </summary>
	public void RecvGuildRaidHistory(GuildRaidHistory[] guildRaidHistories)
	{
		m_GuildRaidHistoryList.Clear();

		for (int i = 0; i < guildRaidHistories.Length; ++i)
		{
			m_GuildRaidHistoryList.Add(guildRaidHistories[i]);
		}

		m_bSendGuildRaidHistory = true;


		GuildUI guildUIRef = GameMgr.UI.Get("UIGuild") as GuildUI;
		if (null != guildUIRef)
		{
			guildUIRef.RefreshGuildRaidList();
		}
	}

	public void RecvGuildRaidRecord(GuildRaidRecord record)
	{
		m_GuildRaidRecord = record;

		m_bSendGuildRaidRecord = true;

		GuildUI guildUIRef = GameMgr.UI.Get("UIGuild") as GuildUI;
		if (null != guildUIRef)
		{
			guildUIRef.RefreshGuildRaidRecord();
		}
	}

	/// <summary>
	/// A struct, so the dictionary holds a copy; changing a value means storing a new one under the
	/// same key, as RecvGuildRaidBattleHistory does.
	/// </summary>
	public struct GuildRaidBattleInfo
	{
		public uint m_TId;
		public int m_Point;
		public int m_PointMax;
		public List<GuildRaidBattleHistory> m_Histories;
	}

	/// <summary>
	/// Stores the battle history for one raid key, replacing any earlier entry, then opens the
	/// history UI for that key and closes the wait indicator.
	/// </summary>
	public void RecvGuildRaidBattleHistory(ulong raidKey, uint tid, int point, int pointMax, GuildRaidBattleHistory[] guildRaidHistories)
	{
		GuildRaidBattleInfo info;
		info = new GuildRaidBattleInfo();
		info.m_TId = tid;
		info.m_Point = point;
		info.m_PointMax = pointMax;
		info.m_Histories = new List<GuildRaidBattleHistory>();

		for (int i = 0; i < guildRaidHistories.Length; ++i)
		{
			info.m_Histories.Add(guildRaidHistories[i]);
		}

		if (m_GuildRaidBattleHistoryDic.ContainsKey(raidKey))
		{
			m_GuildRaidBattleHistoryDic[raidKey] = info;
		}
		else
		{
			m_GuildRaidBattleHistoryDic.Add(raidKey, info);
		}

		GuildRaidBattleHistoryUI guildRaidBattleHistoryUIRef = GameMgr.UI.Get("UIGuildRaidBattleHistory") as GuildRaidBattleHistoryUI;
		if (null != guildRaidBattleHistoryUIRef)
		{
			guildRaidBattleHistoryUIRef.Open(raidKey);
		}

		GameMgr.UI.CloseWaitIndicator();
	}

	/// <summary>
	/// Caches member stats per stats type; an empty array caches nothing, so the next request for
	/// that type goes to the server again. Dictionary.Add needs the key to be absent, which
	/// SendGuildRaidStatsPkt ensures by removing it on refresh and by not sending when it is
	/// cached.
	/// </summary>
	public void RecvGuildRaidStats(GuildRaidStatsType guildRaidStatsType, GuildRaidMemberStats[] memberStats)
	{
		CurGuildRaidStatsType = guildRaidStatsType;

		if (memberStats.GetLength(0) > 0)
		{
			List<GuildRaidMemberStats> list = new List<GuildRaidMemberStats>();
			for (int i = 0; i < memberStats.GetLength(0); ++i)
			{
				list.Add(memberStats[i]);
			}

			m_MemberStatsDic.Add(guildRaidStatsType, list);
		}

		GuildRaidStatisticsUI guildRaidStatisticsUIRef = GameMgr.UI.Get("UIGuildRaidStatistics") as GuildRaidStatisticsUI;
		if (null != guildRaidStatisticsUIRef)
		{
			guildRaidStatisticsUIRef.Open();
		}
	}

	/// <summary>
	/// Stores the reward info and creates the reward only when at least one point or resource
	/// amount is non-zero.
	/// </summary>
	public void RecvGuildRaidRewardInfo(GuildRaidReward rewardInfo)
	{
		m_GuildRaidRewardInfo = rewardInfo;

		// 최초에 받을 수 있는 모든 보상 계산
		bool hasReward = false;

		if (m_GuildRaidRewardInfo._MyPoint != 0)
		{
			hasReward = true;
		}

		if (m_GuildRaidRewardInfo._MVPPoint != 0)
		{
			hasReward = true;
		}

		// The resource scan is skipped when a point value has already shown a reward; it stops at
		// the first non-zero value of any kind.
		if (!hasReward)
		{
			for (int i = 0; i < (int)GuildRaidResourceType.Max; ++i)
			{
				if (m_GuildRaidRewardInfo._Resources[i]._Value != 0)
				{
					hasReward = true;
					break;
				}

				if (m_GuildRaidRewardInfo._Resources[i]._MVPValue != 0)
				{
					hasReward = true;
					break;
				}
				
				if (m_GuildRaidRewardInfo._Resources[i]._ContributionValue != 0)
				{
					hasReward = true;
					break;
				}
			}
		}

		if (hasReward)
		{
			GameMgr.PcOwn.CreateGuildRaidReward();
		}
	}

	/// <summary>
	/// Replaces the marking list with the server's copy; the changed flag is left untouched.
	/// </summary>
	public void RecvGuildRaidMarkingGet(GuildRaidMarking[] guildRaidMarkings)
	{
		m_GuildRaidMarkingList.Clear();

		for (int i = 0; i < (int)guildRaidMarkings.GetLength(0); ++i)
		{
			m_GuildRaidMarkingList.Add(guildRaidMarkings[i]);
		}

		BattleUI BattleUIRef = GameMgr.UI.Get("UIBattle") as BattleUI;
		if (null != BattleUIRef)
		{
			BattleUIRef.RefreshGuildRaidMarks();
		}
	}

	/// <summary>
	/// Without refresh, a cached stats type is shown at once with no network call. With refresh,
	/// the cached entry is dropped so the reply can be added again. Example: asking for a cached
	/// type with refresh = false opens the statistics UI, while refresh = true sends a request and
	/// shows the wait indicator.
	/// </summary>
	public void SendGuildRaidStatsPkt(GuildRaidStatsType guildRaidStatsType, bool refresh = false)
	{
		if (refresh)
		{
			m_MemberStatsDic.Remove(guildRaidStatsType);
		}
		else if (m_MemberStatsDic.ContainsKey(guildRaidStatsType))
		{
			CurGuildRaidStatsType = guildRaidStatsType;

			GuildRaidStatisticsUI guildRaidStatisticsUIRef = GameMgr.UI.Get("UIGuildRaidStatistics") as GuildRaidStatisticsUI;
			if (null != guildRaidStatisticsUIRef)
			{
				guildRaidStatisticsUIRef.Open();
			}

			return;
		}

		GameMgr.Network.SendGuildRaidStats(ServerType.Log, guildRaidStatsType);

		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
	}

	/// <summary>
	/// Nothing is sent unless a local edit set the changed flag; the full list goes out with the
	/// current battle target ID.
	/// </summary>
	public void SendGuildRaidMarkingSetPkt()
	{
		if (!m_GuildRaidMarkChanged)
			return;
		GameMgr.Network.SendGuildRaidMarkingSet(ServerType.Log, (uint)GameMgr.ProcGame.m_uBattleTargetID, m_GuildRaidMarkingList.ToArray());

	}

	// ---------------
	
	#region 
	// ============================================================================= View ==========================================================================
	
	public void ClearAllGuildWarInfo()
	{
		GuildWarState = GuildWarStateType.None;
		GuildWarRemainTime = 0;
		GuildWarKey = 0;
		GuildWarMemberCnt = 0;
		ApplyUnitRcv = 0;
		ApplyUnitRcvMax = 0;
		GuildWarMemberCntPerGuild = 0;
		GuildWarScore = 0;
		GuildWarRanking = 0;
		GuildWarWin = 0;
		GuildWarParticipateRateAvg = 0.0f;
		GuildWarDestroyRateAvg = 0.0f;
		for (int i = 0; i < (int)GuildWarResourceType.Max; ++i)
			m_GuildWarRewardMoney[i] = 0;
		m_uGuildWarRewardCash = 0;
		

		m_bSendGuildWarHistory = false;
		m_bSendGuildWarBattleHistory = false;
		
		m_GuildWarHistoryList.Clear();
		m_GuildWarBattleHistoryMap.Clear();

		ClearGuildWarMemeber();

		MainUI MainUIRef = GameMgr.UI.Get("UIMain") as MainUI;
		if( MainUIRef )
		{						
			MainUIRef.SetGuildWarState(GuildWarState);
		}
	}
	
	/// <summary>
	/// The dictionary and both side lists are cleared together so the ID lists never point to
	/// removed members.
	/// </summary>
	public void ClearGuildWarMemeber()
	{
		m_GuildWarMembers.Clear();
		m_GuildWarOurMembers.Clear();
		m_GuildWarEnemyMembers.Clear();
	}
	
	/// <summary>
	/// Members with PcNo -1 or a PcNo already present are ignored, so each PcNo is stored once and
	/// sits in exactly one of the two side lists.
	/// </summary>
	public void AddGuildWarMemeber(GuildWarMember guildWarMember, bool our)
	{
		// 값이 없으면 추가 불가능
		if (guildWarMember._PcNo == -1)
			return;
		
		// 이미 있으면
		if (m_GuildWarMembers.ContainsKey(guildWarMember._PcNo))
			return;
		
		// 추가
		m_GuildWarMembers.Add(guildWarMember._PcNo, guildWarMember);
		
		if (our)
			m_GuildWarOurMembers.Add(guildWarMember._PcNo);
		else
			m_GuildWarEnemyMembers.Add(guildWarMember._PcNo);
	}
	
	/// <summary>
	/// Linear search over our side's PcNo list.
	/// </summary>
	public bool IsGuildWarOurGuild(long pcNo)
	{
		return m_GuildWarOurMembers.Exists(n => n == pcNo);
	}
	
	/// <summary>
	/// TryGetValue leaves ret null for an unknown PcNo, so callers get null for non-members.
	/// </summary>
	public GuildWarMember GetGuildWarMember(long pcNo)
	{
		GuildWarMember ret;
		m_GuildWarMembers.TryGetValue(pcNo, out ret);
		
		if (ret != null)
			return ret;
		
		return null;
	}
	
	/// <summary>
	/// The first switch updates data for the state that was received; the second picks the notice
	/// and window refresh, after the state is changed as described below. The previous state and
	/// key are saved before they are overwritten because that step needs both.
	/// </summary>
	public void RecvGuildWarState(GuildWarStateType eState, uint uGuildWarRemainTime, ulong warKey, byte bMemberCnt)
	{
		GuildWarStateType eBefore = GuildWarState;
	
		GuildWarState = eState;
		GuildWarRemainTime = uGuildWarRemainTime;
		ulong uBeforeKey = GuildWarKey;
		GuildWarKey = warKey;
		GuildWarMemberCnt = bMemberCnt;
		
		switch (eState)
		{
		case GuildWarStateType.Ready:
			GuildWarRequestUI guildWarRequestUI = GameMgr.UI.Get("UIGuildWarRequest") as GuildWarRequestUI;
			if (null != guildWarRequestUI && guildWarRequestUI.IsOpen())
			{
				guildWarRequestUI.RecvGuildWarMatch();
			}
			break;
		case GuildWarStateType.Battle:
			break;
		case GuildWarStateType.None:
		case GuildWarStateType.Result:
			// Leaving a war clears the history-received flag so the history is requested again.
			m_bSendGuildWarHistory = false;
			break;
		}
		
		// BATTLE -> RESULT연결 방어코드
		GuildWarStateType eNotice = eState;
		// A jump straight from Battle to None is shown as Result, so the player still gets the
		// result notice and window refresh.
		if (eBefore == GuildWarStateType.Battle && eNotice == GuildWarStateType.None)
			eNotice = GuildWarStateType.Result;
		
		switch (eNotice)
		{
		case GuildWarStateType.Ready:
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDWAR_TOREADY"));
			break;
		case GuildWarStateType.Battle:
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDWAR_TOBATTLE"));
			
			BattleGuildWarUI battleGuildWarReadyUIRef1 = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
			if (null != battleGuildWarReadyUIRef1 && battleGuildWarReadyUIRef1.IsOpen())
			{
				battleGuildWarReadyUIRef1.RefreshAll();
			}
			break;
		case GuildWarStateType.Result:
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDWAR_TORESULT"));
			
			BattleGuildWarUI battleGuildWarReadyUIRef2 = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
			if (null != battleGuildWarReadyUIRef2 && battleGuildWarReadyUIRef2.IsOpen())
			{
				// The result window is pointed at the key of the war that just ended, the value
				// saved before this update.
				battleGuildWarReadyUIRef2.GuildWarKey = uBeforeKey;
				battleGuildWarReadyUIRef2.RefreshAll();
			}
			break;
		}
		
		MainUI MainUIRef = GameMgr.UI.Get("UIMain") as MainUI;
		if( MainUIRef )
		{						
			// The main UI gets the real state, not the adjusted notice state.
			MainUIRef.SetGuildWarState(eState);
		}
		
	}
	
	/// <summary>
	/// Lowers a member's remaining attack count by one; unknown members are ignored.
	/// </summary>
	public void DiscountAttackCnt(long pcNo)
	{
		GuildWarMember info = GetGuildWarMember(pcNo);
		if (info == null)
			return;
		
		--info._AttackRemainCnt;
	}
	
	/// <summary>
	/// Keeps the highest destroy rate seen: with 40 stored, 35 is ignored and 60 replaces it.
	/// </summary>
	public void SetDestroyPercent(long pcNo, float destroyPercent)
	{
		GuildWarMember info = GetGuildWarMember(pcNo);
		if (info == null)
			return;
		
		if (info._DestroyRate > destroyPercent)
			return;
		
		info._DestroyRate = destroyPercent;
	}
	
	/// <summary>
	/// Replaces the war history, refreshes the list if the guild UI is open, and sets the received
	/// flag.
	/// </summary>
	public void SetGuildWarHistory(GuildWarHistory[] arrHistory)
	{
		m_GuildWarHistoryList.Clear();
		
		for (int i = 0; i < arrHistory.Length; ++i)
		{
			m_GuildWarHistoryList.Add(arrHistory[i]);
		}
		
		GuildUI guildUIRef = GameMgr.UI.Get("UIGuild") as GuildUI;
		if (null != guildUIRef && guildUIRef.IsOpen())
		{
			guildUIRef.RefreshGuildWarList();
		}
		
		GameMgr.Guild.m_bSendGuildWarHistory = true;
	}
	
	/// <summary>
	/// Battle history is stored under the war key shown in the war UI, so when that UI cannot be
	/// found the data is dropped. An existing entry's list is refilled in place, so references to
	/// that list stay valid.
	/// </summary>
	public void SetGuildWarBattleHistory(GuildWarBattleHistory[] arrHistory)
	{
		BattleGuildWarUI BattleGuildWarUIRef = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
		if (null == BattleGuildWarUIRef)
			return;
		
		GuildWarBattleHistoryInfo info = null;
		if (m_GuildWarBattleHistoryMap.TryGetValue(BattleGuildWarUIRef.GuildWarKey, out info))
		{
			info.m_HistoryList.Clear();
			for (int i = 0; i < arrHistory.Length; ++i)
			{
				info.m_HistoryList.Add(arrHistory[i]);
			}
		}
		else
		{
			info = new GuildWarBattleHistoryInfo();
			info.m_HistoryList = new List<GuildWarBattleHistory>();
			for (int i = 0; i < arrHistory.Length; ++i)
			{
				info.m_HistoryList.Add(arrHistory[i]);
			}
			m_GuildWarBattleHistoryMap.Add(BattleGuildWarUIRef.GuildWarKey, info);
		}

		BattleGuildWarUIRef.RecvGuildWarBattleHistory(true);
	}

	public class GuildWarBattleHistoryInfo
	{
		public List<GuildWarBattleHistory> m_HistoryList;
	}

	#endregion
	
	#region 
	// 길드 ---------------
	public SortedDictionary<string, ushort> Countries { get; private set; }
	public List<GuildInfoEx> SearchedGuilds {get; private set;}
	public List<GuildMemberInfo> ShowingGuildMembers {get; private set;}
	public List<GuildMemberInfo> JoinMembers {get; private set;}
	public List<GuildHistoryInfo> Histories {get; private set;}
	/// <summary>
	/// Reads zero when no guild info object exists.
	/// </summary>
	public int Medal { get { return (MyGuildInfoEx != null ? MyGuildInfoEx._Medal : 0 ); } }

	/// <summary>
	/// Set by RecvShowingGuildMemberList from member logout times.
	/// </summary>
	public bool OverWeekMaster{ get; private set; }
	public bool OverWeekElders{ get; private set; }

	public bool RefreshHistory { get; set; }

	public delegate void CallbackChangeGuildName(uint id, string name);
	/// <summary>
	/// Optional listener told after RecvGuildUpdateName has updated the cached data.
	/// </summary>
	public CallbackChangeGuildName m_ChangeGuildName;

	public enum ContentType
	{
		GuildWar,
		GuildRaid,
		Max,
	}

		

	public GuildInfoEx MyGuildInfoEx { get; private set; }
	public List<GuildInfoEx> GuildRanking { get; private set; }
	public List<BattleHistoryInfo> GuildSharedBattles { get; private set; }
	public bool RefreshSharedList {get; set;}

	/// <summary>
	/// Your own grade; drives IsGuildMaster, IsGuildElder and part of IsGuildMember.
	/// </summary>
	private GuildMemberGrade		m_MyGrade = GuildMemberGrade.NotGuildMember;
	#endregion	
	
	#region
	// 길드 시설
	// for View
	private GuildArmyStorage	m_GuildArmy = null;
	/// <summary>
	/// Carries the fraction of a second between frames for the one-second tick in Update.
	/// </summary>
	private float	m_fTimer = 0;
	
	/// <summary>
	/// Number of unit removal requests still waiting for a reply.
	/// </summary>
	int m_SendCountForDecreasing = 0;

	public List<GuildTowerUnit>	GuildArmyList		{ get { return m_GuildArmy.GuildTowerUnitList;			} }
	public Dictionary<int, int>	DecreaseArmyInfo	{ get { return m_GuildArmy.DecreaseInfo;				} }
	public int		ReqArmyRemainTime				{ get { return (m_GuildArmy == null) ? 0 : m_GuildArmy.RemainTime;		} }
	public int		ArmyCoolTime					{ get { return (m_GuildArmy == null) ? 0 : m_GuildArmy.CoolTime;			} }
	public int		UsingSlotCount					{ get { return (m_GuildArmy == null) ? 0 : m_GuildArmy.UsingSlotCount;	} }
	public uint		MaxSlotCount					{ get { return (m_GuildArmy == null) ? 0 : m_GuildArmy.MaxSlotCount;	} }
	
	#endregion
	
	#region
	// 길드 버프
	public TableGuildBuffData			TblBuff			{ get { return GameMgr.PcOwn.m_GuildBuff.Tbl;			} }
	
	public bool							IsHavingBuff	{ get { return GameMgr.PcOwn.m_GuildBuff.IsHavingBuff;	} }
	public System.DateTime				BuffEndTime		{ get { return GameMgr.PcOwn.m_GuildBuff.EndTime;		} }
	public uint							BuffLength		{ get { return GameMgr.PcOwn.m_GuildBuff.GetBuffLength();} }
	public string						BuffIconName	{ get { return GameMgr.PcOwn.m_GuildBuff.BuffIconName;	} }
	
	#endregion

	public bool HaveBattleFriendly { get; set; }

	#region 길드 타워
	/// <summary>
	/// Creates the guild info and army storage objects the rest of the class reads, and clears all
	/// raid data.
	/// </summary>
	void Start()
	{
		MyGuildInfoEx = new GuildInfoEx();
		m_GuildArmy = new GuildArmyStorage();
		
		RefreshSharedList = true;

		OverWeekMaster = false;
		OverWeekElders = false;

		StartGuildRaid();
	}
	
	/// <summary>
	/// Uses unscaled time so the countdowns keep going while the game's time scale is changed.
	/// </summary>
	void Update()
	{
		// 1초 타이머
		m_fTimer += Time.unscaledDeltaTime;

		if( m_fTimer >= 1.0f ) 
		{
			// Subtracting 1 keeps the remainder: 0.6 then 0.5 gives 1.1, one tick, and 0.1 carried
			// over. At most one tick runs per frame, and any extra time carries into later frames.
			m_fTimer -= 1.0f;

			if( null != m_GuildArmy )
				m_GuildArmy.UpdateTimer();
			
			UpdateGuildArmyDropShip();
			
			ProcGame procGame = GameMgr.ProcGame;
			// Without a game or player manager the rest of the tick is skipped, so the war and
			// raid times do not count down on that tick.
			if(null==procGame) return;
			
			PcMgr pcMgr = procGame._PcMgr;
			if(null==pcMgr) return;
			
			
			PcOwnMgr pcOwnMgr = pcMgr._PcOwnMgr;
			if(null != pcOwnMgr)
			{
				GameMgr.PcOwn.m_GuildBuff.UpdateTimer();
			}

			// 길드전 남은 시간
			if (GuildWarRemainTime > 0)
			{
				--GuildWarRemainTime;
			}
			else
			{
				GuildWarRemainTime = 0;
			}

			// 길드원정대 남은 시간
			if (GuildRaidRemainTime > 0)
			{
				--GuildRaidRemainTime;
			}
			else
			{
				GuildRaidRemainTime = 0;
			}
		}
	}
	
	public void InitValue()
	{	
		m_GuildArmy.CalcSlotCount();
	}

	/// <summary>
	/// Sigil emblems show the sigil in the emblem's RGB colour with full alpha over the chosen
	/// background and border. Flag emblems hide the sigil, use the nation flag as background and
	/// border icon 0. Any other type leaves the sprites unchanged.
	/// </summary>
	public void SetGuildEmblem(GuildEmblem emblem, UISprite border, UISprite bg, UISprite sigil)
	{
		switch ((GuildEmblemType)emblem._EmblemType)
		{
		case GuildEmblemType.Sigil:
			UtilGameObject.SetActive(sigil, true);
			GameMgr.Icon.SetIcon(sigil, IconGuildEmblemKind.Sigil, emblem._Sigil);
			sigil.color = new Color32(emblem._SigilColorR, emblem._SigilColorG, emblem._SigilColorB, 255);

			GameMgr.Icon.SetIcon(bg, IconGuildEmblemKind.Background, emblem._BackGround);
			GameMgr.Icon.SetIcon(border, IconGuildEmblemKind.Border, emblem._Border);
			break;
		case GuildEmblemType.Flag:
			UtilGameObject.SetActive(sigil, false);
			GameMgr.Icon.SetIcon(bg, IconGuildEmblemKind.NationFlag, emblem._Flag);
			GameMgr.Icon.SetIcon(border, IconGuildEmblemKind.Border, 0);
			break;
		}
	}

	/// <summary>
	/// The array must hold exactly one sprite per GuildRank slot, indexed by Border, Background and
	/// Sigil; any other length does nothing.
	/// </summary>
	public void SetGuildEmblem(GuildEmblem emblemData, UISprite[] emblemSprite)
	{
		if (emblemSprite.Length != (int)GuildRank.Max)
			return;

		SetGuildEmblem(emblemData, emblemSprite[(int)GuildRank.Border], emblemSprite[(int)GuildRank.Background], emblemSprite[(int)GuildRank.Sigil]);
	}

	public void DecreaseUnit(int index)
	{
		m_GuildArmy.DecreaseUnit(index);
	}
	
	public void ClearDecreaseArmyInfo()
	{
		m_GuildArmy.DecreaseInfo.Clear();
	}
	
	/// <summary>
	/// Each removal request raises the pending count, so RecvGuildArmyDecrease can wait for the
	/// last reply.
	/// </summary>
	public void SendDecreaseArmyInfo(uint unitTid, byte lv, int cnt)
	{
		++m_SendCountForDecreasing;
		GameMgr.Network.SendStructureGuildUnitRemove((int)ServerType.Log, unitTid, lv, cnt);
	}
	
	public bool IsGuildMaster()
	{
		if(m_MyGrade == GuildMemberGrade.Master)
			return true;
		
		return false;
	}
	
	public bool IsGuildElder()
	{
		if(m_MyGrade == GuildMemberGrade.Elder)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Masters and elders count as members by grade; other players count when their guild info
	/// holds a non-zero guild number.
	/// </summary>
	public bool IsGuildMember()
	{
		if(IsGuildMaster() || IsGuildElder())
			return true;
		if(MyGuildInfoEx != null && MyGuildInfoEx._GuildNo != 0)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Linear search of the shown member list, which must already have been received.
	/// </summary>
	public GuildMemberInfo GetGuildMemberInfo(long PcNo)
	{
		for(int i=0; i<ShowingGuildMembers.Count; i++)
		{
			if(ShowingGuildMembers[i]._PcNo == PcNo)
				return ShowingGuildMembers[i];
		}
		return null;
	}
	
	public bool IsMyGuild(GuildInfo info)
	{
		return IsMyGuild(info._GuildNo);
	}
	
	/// <summary>
	/// A guild number matches only while you are a member, so after leaving every guild reads as
	/// not yours.
	/// </summary>
	public bool IsMyGuild(uint guildNo)
	{
		if(IsGuildMember() == false) return false;
		if(guildNo != MyGuildInfoEx._GuildNo) return false;
		
		return true;
	}
	
	public bool IsHavingGuildTower()
	{
		return GameMgr.PcOwn.IsHavingStructure((int)StructureKind.GuildTower);
	}
	
	public void SendNeedGuildPackets()
	{
		GameMgr.Network.SendChatGuildList((int)ServerType.Log);
		GameMgr.Network.SendGuildNotice((int)ServerType.Log);
		GameMgr.Network.SendGuildWarState((int)ServerType.Log);//길드전 상태 요청
		GameMgr.Network.SendGuildRaidState((ServerType)ServerType.Log);//길드원정대 상태 요청
	}
	
	public void SetGuildGrade(byte grade)
	{
		m_MyGrade = (GuildMemberGrade)grade;
	}
	
	/// <summary>
	/// Null clears the existing object and a value is copied into it, so the object reference
	/// itself stays the same.
	/// </summary>
	public void SetGuildInfoEx(GuildInfoEx info)
	{
		if(info == null)
		{
			MyGuildInfoEx.Clear();
		}
		else
		{
			MyGuildInfoEx.CopyMember(info);
		}
		
		GameMgr.ProcGame.m_MainUI.RefreshGuildName();
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Sort order is points descending, then name ascending, with null entries last; points 80 "C",
	/// 50 "B", 50 "A" sort to C, A, B.
	/// </summary>
	public void RecvSearchGuildList(GuildInfoEx[] aGuildInfo)
	{
		SearchedGuilds = new List<GuildInfoEx>(aGuildInfo);
		SearchedGuilds.Sort((a,b) => {
			
			if( null == a )
				return ( null == b ? 0 : 1 );
			
			if( null == b )
				return -1;
			
			int result = b._Point.CompareTo(a._Point);
			if (result == 0)
				result = a._GuildNm.CompareTo(b._GuildNm);
			return result;
		});
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;
		
		if (UI.IsOpen())
		{
			UI.RefreshSearchGuildResult();
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Removes the member, sets the member count from the list size, and when you are the one
	/// removed runs the full guild-leave cleanup and closes the guild UI.
	/// </summary>
	public void RecvKickout(long pcNo)
	{
		if(null == ShowingGuildMembers)
			return;
		
		ShowingGuildMembers.RemoveAll(x => x._PcNo == pcNo);
		
		
		MyGuildInfoEx._MemberCnt = (byte)ShowingGuildMembers.Count;
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;
		if(GameMgr.PcOwn.PcNo == pcNo)
		{
			RecvGuildOut();
			if( null != UI)
				UI.Close();
		}
		
		if (UI.IsOpen())
			UI.RefreshMemberList();
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Updates only an entry already in the list; a PcNo not in the list is not added. Your own
	/// grade is taken from the update as well.
	/// </summary>
	public void RecvGuildMember(GuildMemberInfo info)
	{
		if(null == ShowingGuildMembers)
		{
			ShowingGuildMembers = new List<GuildMemberInfo>();
		}
		
		for(int i=0; i<ShowingGuildMembers.Count; i++)
		{
			if(info._PcNo != ShowingGuildMembers[i]._PcNo) continue;
			
			ShowingGuildMembers[i].CopyMember(info);
			
			break;
		}
		
		if(GameMgr.PcOwn.IsMe(info._PcNo))
		{
			m_MyGrade = (GuildMemberGrade)info._Grade;
		}
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;
		
		if (UI.IsOpen())
		{
			UI.RefreshCommandBtn();
			UI.RefreshMemberList();
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}	
	
	/// <summary>
	/// Sort order is level descending, then trophies descending, then name ascending, with null
	/// entries last.
	/// </summary>
	public void RecvShowingGuildMemberList(GuildMemberInfo[] aGuildMember)
	{
		ShowingGuildMembers = new List<GuildMemberInfo>(aGuildMember);
		ShowingGuildMembers.Sort((a,b) => {
			
			if( null == a )
				return ( null == b ? 0 : 1 );
			
			if( null == b )
				return -1;
			
			int result = b._Lv.CompareTo(a._Lv);
			if (result == 0)
			{
				result = b._Trophy.CompareTo(a._Trophy);
				if (result == 0)
					return a._Name.CompareTo(b._Name);
				else
					return result;
			}
			else
				return result;
		});

		// Members awaiting approval are skipped. OverWeekMaster turns true when the master has
		// been logged out longer than 604800 seconds (seven days) and is not set back to false
		// here. OverWeekElders is true when no other member logged out within that time; for
		// example, a master and two members each away for ten days give true for both flags.
		bool haveNormal = false;
		for (int i = 0; i < ShowingGuildMembers.Count; ++i)
		{
			if (ShowingGuildMembers[i]._Grade == (byte)GuildMemberGrade.WaitingApprove)
				continue;

			System.TimeSpan ts = System.DateTime.UtcNow - TimeUtil.FileTimeToDateTimeUtc(ShowingGuildMembers[i]._LogoutTime);

			if (ShowingGuildMembers[i]._Grade == (byte)GuildMemberGrade.Master)
			{
				if (ts.TotalSeconds > 604800d)
					OverWeekMaster = true;
			}
			else if (ts.TotalSeconds <= 604800d)
				haveNormal = true;
		}
		OverWeekElders = !haveNormal;

		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;

		if (UI.IsOpen())
		{
			UI.RefreshMemberList();
		}

		GuildWarRequestUI guildWarRequestUIRef = GameMgr.UI.Get("UIGuildWarRequest") as GuildWarRequestUI;
		if (guildWarRequestUIRef.IsOpen())
		{
			guildWarRequestUIRef.RecvGuildWarMember();
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Replaces the join request list; the shared refresh only closes the wait indicator.
	/// </summary>
	public void RecvJoinMembers(GuildMemberInfo[] aJoinMember)
	{
		JoinMembers = new List<GuildMemberInfo>(aJoinMember);

		RefreshGuildUI();
	}
	
	/// <summary>
	/// Removes the answered request by PcNo, or just closes the wait indicator when no list has
	/// been received.
	/// </summary>
	public void RecvJoinQResponse(long pcNo)
	{
		if(null == JoinMembers)
		{
			GameMgr.UI.CloseWaitIndicator();
			return;
		}
		
		GuildMemberInfo info = JoinMembers.Find(n => n._PcNo == pcNo);
		if (info != null) JoinMembers.Remove(info);
		
		RefreshGuildUI();
	}

	private void RefreshGuildUI()
	{
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Sorted oldest first by timestamp, with null entries last, so new entries from RecvHistory
	/// can be appended at the end.
	/// </summary>
	public void RecvHistoryAll(GuildHistoryInfo[] aHistory)
	{
		Histories = new List<GuildHistoryInfo>(aHistory);

		Histories.Sort((a,b) => {
			
			if( null == a )
				return ( null == b ? 0 : 1 );
			
			if( null == b )
				return -1;
			
			long at = TimeUtil.FileTimeToLong(a._Time);
			long bt = TimeUtil.FileTimeToLong(b._Time);
			
			return at.CompareTo(bt);
		});
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;
		
		if (UI.IsOpen())
		{
			UI.RefreshHistoryList();
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}

	public void RecvHistory(GuildHistoryInfo info)
	{
		// Single entries are ignored until a full list has loaded, so they never start a partial
		// list.
		if (null == Histories || Histories.Count == 0)
			return;
		
		Histories.Add(info);

		// Caps the list at 100 by dropping the oldest entries from the front.
		while (Histories.Count > 100)
			Histories.RemoveAt(0);
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;

		if (null != UI && UI.IsOpen() && UI.CurrentPage == GuildUI.Page.History)
		{
			UI.RefreshHistoryList();
		}
		else
		{
			// When the history page is not visible, the flag tells the guild UI to redraw the list
			// later.
			RefreshHistory = true;
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}
	
	public void RecvGuildRanking(GuildInfoEx[] aRanking)
	{
		GuildRanking = new List<GuildInfoEx>(aRanking);
	
		BattleRankingUI BR = GameMgr.UI.Get("UIBattleRanking") as BattleRankingUI;
		if(null != BR)
		{
			BR.SetSubUIData((int)BattleRankingUI.RankingType.GuildRanking);
		}
		
		GameMgr.UI.CloseWaitIndicator();
	}
	
	/// <summary>
	/// Clears the guild info, grade and member, request and history lists, resets guild chat, then
	/// clears the army, war and raid data and closes the war and raid windows.
	/// </summary>
	public void RecvGuildOut()
	{
		SetGuildInfoEx(null);
		m_MyGrade = GuildMemberGrade.NotGuildMember;
		
		if (null != ShowingGuildMembers)
			ShowingGuildMembers.Clear();		
		if (null != JoinMembers)
			JoinMembers.Clear();		
		if (null != Histories)
			Histories.Clear();
		
		ChatUI chatUIRef = GameMgr.UI.Get("UIChat") as ChatUI;
		if(null != chatUIRef)
		{
			chatUIRef.ReturnToBelong();
			chatUIRef.ResetGuildChat();			
		}
		
		ClearGuildArmy();
		ClearAllGuildWarInfo();
		ClearAllGuildRaidInfo(true);
		
		BattleGuildWarUI BattleGuildWarUIRef = GameMgr.UI.Get("UIBattleGuildWar") as BattleGuildWarUI;
		if (null != BattleGuildWarUIRef)
		{
			BattleGuildWarUIRef.Close();
		}

		BattleGuildRaidUI BattleGuildRaidUIRef = GameMgr.UI.Get("UIBattleGuildRaid") as BattleGuildRaidUI;
		if (null != BattleGuildRaidUIRef && BattleGuildRaidUIRef.IsOpen())
		{
			BattleGuildRaidUIRef.Close();
		}
	}
	
	public void RecvGuildTowerRemainCoolTime(int remainTime)
	{
		m_GuildArmy.SetRemainTime(remainTime);
	}
	
	/// <summary>
	/// Stores the unit, starts its arrival visuals and shows a notice with the unit's name from the
	/// object table.
	/// </summary>
	public void RecvGuildTowerUnit(GuildTowerUnit info)
	{
		m_GuildArmy.AddGuildUnit(info);

		ArmyTransportExecute(info);

		TableObjectData objectTbl = GameMgr.TableObject.Get(info._Tid);
		GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_GUILDARMY_IN", UIMgr.GetString(objectTbl.Name)));
	}

	public void RecvGuildTowerUnitAll(GuildTowerUnit[] infos)
	{
		m_GuildArmy.SetGuildUnit(infos);
	}
	
	/// <summary>
	/// Only the reply to the last pending removal request closes the request UI and applies the
	/// change. After three sends, the first two replies lower the count to 2 and 1 and return, and
	/// the third reaches 0 and continues.
	/// </summary>
	public void RecvGuildArmyDecrease()
	{
		if (--m_SendCountForDecreasing > 0)
			return;
		
		GameMgr.UI.Close("UIGuildRequestArmy");
		
		m_GuildArmy.RecvDecreaseUnit();
		
		GameMgr.UI.CloseWaitIndicator();
	}
	
	public void RecvGuildMedal(int medal)
	{
		// The difference is taken before the new value is stored, so the indicator shows the
		// change; 120 to 150 reports +30, and a drop reports a negative amount.
		long gap = medal - MyGuildInfoEx._Medal;
		GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.Medal, gap, IMoneyGetUseReasonString.Server);
		MyGuildInfoEx._Medal = medal;
	}

	public void RecvGuildPoint(int point)
	{
		MyGuildInfoEx._Point = point;
	}

	public void RecvGuildLv(byte lv, byte maxMember)
	{
		MyGuildInfoEx._Lv = lv;
		MyGuildInfoEx._MemberMaxCnt = maxMember;
	}

	public void RecvGuildMedalGift(System.Runtime.InteropServices.ComTypes.FILETIME time)
	{
		MyGuildInfoEx._MedalGiftTime = time;

		GuildUI guildUIRef = GameMgr.UI.Get("UIGuild") as GuildUI;
		if (null != guildUIRef)
		{
			guildUIRef.RefreshLastGiftTime();
		}
	}
	
	public void RecvGuildBuffInfo(uint tid, uint remainTime, bool boughtNow)
	{				
		GameMgr.UI.CloseWaitIndicator();
		
		GameMgr.PcOwn.m_GuildBuff.Init(tid, remainTime, boughtNow);
	}

	/// <summary>
	/// Replaces the shared battle list and clears the flag that Start sets, so the list is not
	/// requested again until that flag is set.
	/// </summary>
	public void RecvSharedBattleList(BattleHistoryInfo[] aHistory)
	{
		GuildSharedBattles = new List<BattleHistoryInfo>(aHistory);
		
		GuildUI UI = GameMgr.UI.Get("UIGuild") as GuildUI;
		if( UI.IsOpen())
		{
			UI.RefreshSharedBattleList();
		}
		
		RefreshSharedList = false;
		GameMgr.UI.CloseWaitIndicator();
	}

	/// <summary>
	/// Renames your own guild info when the number matches, shows a confirmation box if it is your
	/// guild, then updates the cached lists and tells any listener.
	/// </summary>
	public void RecvGuildUpdateName(uint guildNo, string name)
	{
		if (MyGuildInfoEx._GuildNo == guildNo)
		{
			MyGuildInfoEx._GuildNm = name;
		}

		if (IsMyGuild(guildNo))
		{
			MessageBox.Param param = new MessageBox.Param(
				UIMgr.GetString("&(UI_GUILD_CHAGENAME)"),
				UIMgr.GetString("&(UI_GUILD_CHANGENAME_END)"),
				null,
				MessageBox.MsgBoxStyle.Default,
				false
				);
			GameMgr.Message.MessageBoxUI(param, false);
		}

		ChangeGuildName(guildNo, name);

		if (null != m_ChangeGuildName)
			m_ChangeGuildName(guildNo, name);
	}

	/// <summary>
	/// Returns an empty string when the content may be opened, otherwise the string key of the
	/// first failed check. For guild war the checks run in this order: content switch, guild tower,
	/// membership, and for non-officers a war in Ready or Battle.
	/// </summary>
	public string CheckPlayableGuildContentAndNotice(ContentType contentType)
	{
		string strErr = string.Empty;

		switch (contentType)
		{
			case ContentType.GuildWar:
			{
				int switchVar = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildWarKind.Activate);
				if (switchVar == 0)
				{
					strErr = "MSG_CONTENTS_SWITCH_TEXT_UPDATE";
					break;
				}
				if (!IsHavingGuildTower())
				{
					strErr = "MSG_GUILDWAR_NO_GUILDTOWER";
					break;
				}
				if (!IsGuildMember())
				{
					strErr = "&(UI_GUILDWAR_NOGUILD)";
					break;
				}
				if (!IsGuildMaster() && !IsGuildElder() && GuildWarState != GuildWarStateType.Ready && GuildWarState != GuildWarStateType.Battle)
				{
					strErr = "&(UI_GUILDWAR_NOWAR)";
					break;
				}
				break;
			}
			case ContentType.GuildRaid:
			{
				// Raid checks only apply while no raid is running; once a raid has any other
				// state, every player gets an empty string.
				if (CurGuildRaidState == GuildRaidState.None)
				{
					int switchVar = (int)GameMgr.GameOption.GetContentsOption((int)ContentsOptionGuildRaidKind.Activate);
					if (switchVar == 0)
					{
						strErr = "MSG_CONTENTS_SWITCH_TEXT_UPDATE";
						break;
					}
					if (!IsHavingGuildTower())
					{
						strErr = "MSG_GUILDWAR_NO_GUILDTOWER";
						break;
					}
					if (!IsGuildMember())
					{
						strErr = "&(UI_GUILDRAID_NOGUILD)";
						break;
					}
					// Only masters and elders may start a raid.
					if (!IsGuildMaster() && !IsGuildElder())
					{
						strErr = "&(UI_GUILDRAID_NOSTART)";
						break;
					}
				}

				break;
			}
			default:
				break;
		}		
		return strErr;
	}

	/// <summary>
	/// Writes the new name into every cached list that holds it: war members, war battle histories
	/// on both the attack and defence side, guild members, join requests, guild history and shared
	/// battles.
	/// </summary>
	public void ChangeGuildMemberName(long pcNo, string name)
	{		
		if (null != m_GuildWarMembers)
		{
			Dictionary<long, GuildWarMember>.Enumerator it = m_GuildWarMembers.GetEnumerator();
			while (it.MoveNext())
			{
				if (it.Current.Value._PcNo == pcNo)
				{
					it.Current.Value._PcName = name;
				}
			}
		}

		if (null != m_GuildWarBattleHistoryMap)
		{
			Dictionary<ulong, GuildWarBattleHistoryInfo>.Enumerator it = m_GuildWarBattleHistoryMap.GetEnumerator();
			while (it.MoveNext())
			{
				for (int i = 0; i < it.Current.Value.m_HistoryList.Count; ++i)
				{
					if (it.Current.Value.m_HistoryList[i]._AtkPcNo == pcNo)
					{
						it.Current.Value.m_HistoryList[i]._AtkPcName = name;
					}

					if (it.Current.Value.m_HistoryList[i]._DefPcNo == pcNo)
					{
						it.Current.Value.m_HistoryList[i]._DefPcName = name;
					}
				}
			}
		}

		if (null != ShowingGuildMembers)
		{
			for (int i = 0; i < ShowingGuildMembers.Count; ++i)
			{
				if (ShowingGuildMembers[i]._PcNo == pcNo)
				{
					ShowingGuildMembers[i]._Name = name;
				}
			}
		}

		if (null != JoinMembers)
		{
			for (int i = 0; i < JoinMembers.Count; ++i)
			{
				if (JoinMembers[i]._PcNo == pcNo)
				{
					JoinMembers[i]._Name = name;
				}
			}
		}
		
		if (null != Histories)
		{
			for (int i = 0; i < Histories.Count; ++i)
			{
				if (Histories[i]._PcNo == pcNo)
				{
					Histories[i]._PcNm = name;
				}
			}
		}
		
		if (null != GuildSharedBattles)
		{
			for (int i = 0; i < GuildSharedBattles.Count; ++i)
			{
				// Shared battles are matched on their _No field.
				if (GuildSharedBattles[i]._No == pcNo)
				{
					GuildSharedBattles[i]._Nm = name;
				}
			}
		}
	}

	/// <summary>
	/// Writes the new guild name into both sides of the war history, the enemy guild info and the
	/// search results.
	/// </summary>
	public void ChangeGuildName(uint guildNo, string name)
	{
		if (null != GuildWarEnemyGuildInfo)
		{
			for (int i = 0; i < m_GuildWarHistoryList.Count; ++i)
			{
				if (m_GuildWarHistoryList[i]._LGuild._GuildNo == guildNo)
				{
					m_GuildWarHistoryList[i]._LGuild._GuildNm = name;
				}

				if (m_GuildWarHistoryList[i]._RGuild._GuildNo == guildNo)
				{
					m_GuildWarHistoryList[i]._RGuild._GuildNm = name;
				}
			}
		}

		if (null != GuildWarEnemyGuildInfo)
		{
			if (GuildWarEnemyGuildInfo._GuildNo == guildNo)
			{
				GuildWarEnemyGuildInfo._GuildNm = name;
			}
		}

		if (null != SearchedGuilds)
		{
			for (int i = 0; i < SearchedGuilds.Count; ++i)
			{
				if (SearchedGuilds[i]._GuildNo == guildNo)
				{
					SearchedGuilds[i]._GuildNm = name;
				}
			}
		}
	}
	#endregion
}
