/*
 * Target selection and root setup for a two-sided battle: one side is the local player's and the
 * other the opponent's. Awake builds an empty object tree for the local side's visuals, Update
 * forwards each frame to whichever side managers exist, and the CreatePcOwn/CreatePcOther calls
 * build those managers from arrays or from a packet. The many Find methods scan the creature map
 * in GameMgr.Battle and the structure dictionaries of either side, filter by side, skill flags and
 * distance on the flat XZ plane, and return the nearest, weakest, random or all matching objects.
 * FindCreatureRadius and FindStructureRadius also record each hit's squared distance in
 * m_fTargetLength, which FindDeBuffObject then sorts by.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PcMgr : MonoBehaviour
{
	/// <summary>
	/// Top-level parent created in Awake; the five roots below are all attached directly under it.
	/// </summary>
	public GameObject		m_PcOwnRoot;

	public GameObject		m_PcOwnCreatureRoot;
	public GameObject		m_PcOwnStructureRoot;
	public GameObject		m_PcOwnWorkerRoot;
	/// <summary>
	/// Named "Gather" like m_PcOwnStructureGatherRoot, and both sit side by side under m_PcOwnRoot,
	/// so a lookup by name cannot tell them apart.
	/// </summary>
	public GameObject		m_PcOwnCreatureGatherRoot;
	public GameObject		m_PcOwnStructureGatherRoot;

	/// <summary>
	/// Local side's manager; set by CreatePcOwn, driven by Update, and released and nulled by Clear
	/// or OnDestroy.
	/// </summary>
	public PcOwnMgr			_PcOwnMgr		= null;
	/// <summary>
	/// Opponent side's manager; FindAttackStructure returns null while it is unset.
	/// </summary>
	public PcOtherMgr		_PcOtherMgr		= null;

	/// <summary>
	/// Runs from Awake, so the roots exist before any other script's Start can use them; it
	/// overwrites any roots assigned in the Inspector.
	/// </summary>
	private void InitResourceRoot()
	{
		m_PcOwnRoot				= new GameObject("PcOwnRoot");

		m_PcOwnCreatureRoot		= new GameObject("Creature");
		m_PcOwnWorkerRoot		= new GameObject("Worker");
		m_PcOwnCreatureGatherRoot = new GameObject("Gather");

		// A new GameObject is created at the scene's top level, so each root must be parented by
		// hand to keep the tree under m_PcOwnRoot.
		m_PcOwnCreatureRoot.transform.parent		= m_PcOwnRoot.transform;
		m_PcOwnWorkerRoot.transform.parent			= m_PcOwnRoot.transform;
		m_PcOwnCreatureGatherRoot.transform.parent	= m_PcOwnRoot.transform;

		m_PcOwnStructureRoot	= new GameObject("Structure");
		m_PcOwnStructureGatherRoot	= new GameObject("Gather");

		m_PcOwnStructureRoot.transform.parent		= m_PcOwnRoot.transform;
		m_PcOwnStructureGatherRoot.transform.parent	= m_PcOwnRoot.transform;
	}

	public void SetShowPcOwnCreatureRoot(bool bShow)
	{
		// The camera lock is the inverse of visibility and is set even when the creature root has
		// already been destroyed.
		GameMgr.ProcGame.m_bCameraLock = !bShow;

		if(m_PcOwnCreatureRoot)
		{
			m_PcOwnCreatureRoot.SetActive(bShow);
		}
	}

	public void SetActiveResourceRoot(bool active)
	{
		// Unity's bool conversion is false for destroyed objects too, and comparing activeSelf
		// first skips SetActive calls that would change nothing.
		if (m_PcOwnCreatureRoot && m_PcOwnCreatureRoot.activeSelf != active) {
			m_PcOwnCreatureRoot.SetActive(active);
		}
		
		if (m_PcOwnWorkerRoot && m_PcOwnWorkerRoot.activeSelf != active) {
			m_PcOwnWorkerRoot.SetActive(active);
		}
		
		if (m_PcOwnCreatureGatherRoot && m_PcOwnCreatureGatherRoot.activeSelf != active) {
			m_PcOwnCreatureGatherRoot.SetActive(active);
		}

		if (m_PcOwnStructureRoot && m_PcOwnStructureRoot.activeSelf != active) {
			m_PcOwnStructureRoot.SetActive(active);
		}

		if (m_PcOwnStructureGatherRoot && m_PcOwnStructureGatherRoot.activeSelf != active) {
			m_PcOwnStructureGatherRoot.SetActive(active);
		}
	}
	
	/// <summary>
	/// Keeps the running nearest candidate: curTarget and miniDistSqr are carried between calls by
	/// ref, so the caller must seed miniDistSqr with float.MaxValue and curTarget with null.
	/// </summary>
	static private void NearestTarget(ObjectBase target, Vector3 vBasePos, ref ObjectBase curTarget, ref float miniDistSqr)
	{
		Vector3 vPos = target.m_Transform.localPosition;
		// Only the target is flattened here; vBasePos must already have y set to 0 or height would
		// enter the distance.
		vPos.y = 0f;

		float dist = (vPos - vBasePos).sqrMagnitude;
		// The comparison is strict, so a candidate at exactly the current best distance does not
		// replace it and the earlier one wins ties.
		if (miniDistSqr <= dist)
			return;

		curTarget = target;
		miniDistSqr = dist;
	}

	/// <summary>
	/// Runs the creature and structure searches with the same filters and returns whichever result
	/// lies closer to kPos on the XZ plane, or the only one found, or null.
	/// </summary>
	public ObjectBase FindAttackObject(bool bUserOwn, ObjectBase kObjectBase, Vector3 kPos, float fSight = 0f, float fMinRadius = 0f)
	{
		kPos.y = 0.0f;
		ObjectBase kAttackCreature = FindAttackCreature(bUserOwn, kObjectBase, kPos, fSight, fMinRadius);
		ObjectBase kAttackStructure = FindAttackStructure(bUserOwn, kObjectBase, kPos, fSight, fMinRadius);

		if(null != kAttackCreature && null != kAttackStructure)
		{
			Vector3 vRange = kAttackCreature.transform.localPosition;
			vRange.y = 0.0f;
			float fDegree = (vRange - kPos).sqrMagnitude;

			vRange = kAttackStructure.transform.localPosition;
			vRange.y = 0.0f;
			float fDegree1 = (vRange - kPos).sqrMagnitude;

			// Ties go to the creature: squared distances 9 and 9 return the creature, while 16
			// against 9 returns the structure.
			return (fDegree > fDegree1) ? kAttackStructure : kAttackCreature;
		}
		else
		{
			return (null != kAttackCreature) ? kAttackCreature : kAttackStructure;
		}
	}

	/// <summary>
	/// Returns the nearest creature not on side bUserOwn that passes every filter, or null. fSight
	/// and fMinRadius of 0 switch off the outer and inner distance limits.
	/// </summary>
	public ObjectBase FindAttackCreature(bool bUserOwn, ObjectBase kObjectBase, Vector3 kPos, float fSight = 0f, float fMinRadius = 0f, Dictionary<ushort, bool> CheckIDMap = null)
	{
		kPos.y = 0.0f;
		ObjectBase kCreature = null;
		float fDegree = float.MaxValue;
		float fCurrDistance = 0.0f;
		
		float fSightSqr = (fSight*fSight);

		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		// The loop runs Count times and advances the enumerator by hand; nothing called inside may
		// add or remove map entries, or MoveNext throws InvalidOperationException.
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}

			// bUserOwn names the side to skip, so passing the searching object's own side yields
			// enemies.
			if(pCreatureBase.m_Own == bUserOwn)
			{
				continue;
			}

			if (pCreatureBase.m_CreatureInfo._ID == kObjectBase.m_Info._ID) 
			{
				continue;
			}

			// The candidate's move type must be set in the searching object's skill attack mask,
			// or this skill cannot reach it.
			if (!BitMask.IsSet((int)pCreatureBase.m_Table.MoveType, (int)kObjectBase.m_TableSkill.MoveAttackType))
			{
				continue;
			}

			if(!pCreatureBase.IsEnableFindTarget())
			{
				continue;
			}

			Vector3 vRange = pCreatureBase.m_Transform.localPosition;
			vRange.y = 0.0f;
			fCurrDistance = (vRange - kPos).sqrMagnitude;
			
			// With fSight 5 the limit is 25; a creature at squared distance 30 is skipped, one at
			// exactly 25 is kept.
			if (fSightSqr > 0.0f && fSightSqr < fCurrDistance) 
			{
				continue;
			}
			
			if (fMinRadius > 0.0f && (fMinRadius*fMinRadius) > fCurrDistance) 
			{
				continue;
			}

			// The searching object's own minimum range is applied strictly on top of fMinRadius:
			// with min range 2 a creature must lie beyond squared distance 4.
			float fObjectMinRange = kObjectBase.m_StatPoint.GetMinRange();
			if (fDegree > fCurrDistance && fObjectMinRange * fObjectMinRange < fCurrDistance) 
			{
				// A creature listed in CheckIDMap is passed over only when a candidate is already
				// held, so the first closer creature found is kept even if listed.
				if( null != kCreature && CheckIDMap != null && CheckIDMap.ContainsKey(pCreatureBase.m_CreatureInfo._ID) )
				{
					continue;
				}

				kCreature = pCreatureBase;
				fDegree = fCurrDistance;
			}
		}

		return kCreature;
	}

	/// <summary>
	/// Nearest structure for the given side; same shape as FindAttackCreature but reads the
	/// structure dictionaries and adds structure-only exclusions.
	/// </summary>
	public ObjectBase FindAttackStructure(bool bUserOwn, ObjectBase kObjectBase, Vector3 kPos, float fSight = 0f, float fMinRadius = 0f)
	{
		kPos.y = 0.0f;
		
		if(null == _PcOtherMgr)
		{
			return null;
		}

		ObjectBase kStructure = null;
		float fDegree = float.MaxValue;
		float fCurrDistance = 0.0f;
		
		float fSightSqr = (fSight*fSight);
		
		// bUserOwn true scans the opponent's structures, false the local side's; the m_Own check
		// below then drops any structure on side bUserOwn.
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = (bUserOwn) ? _PcOtherMgr.DicStructure : _PcOwnMgr.DicStructure;
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for(int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();

			// Entries still loading or whose GameObject is inactive anywhere up its hierarchy are
			// not targetable.
			if (!_Enum.Current.Value.m_bLoad)
			{
				continue;
			}

			if(false == _Enum.Current.Value.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			if (_Enum.Current.Value.m_StructureInfo._ID == kObjectBase.m_Info._ID) 
			{
				continue;
			}

			if (_Enum.Current.Value.m_ObjectBase == null || _Enum.Current.Value.m_ObjectBase.m_Transform == null) 
			{
				continue;
			}

			if(_Enum.Current.Value.m_ObjectBase.m_Own == bUserOwn)
			{
				continue;
			}

			if(!_Enum.Current.Value.m_ObjectBase.IsEnableFindTarget())
			{
				continue;
			}

			if(_Enum.Current.Value.m_ObjectBase.IsNoneTargetingStructure())
			{
				continue;
			}

			if(_Enum.Current.Value.m_ObjectBase.IsHideOnBattleStructure())
			{
				continue;
			}
			
			if(!BitMask.IsSet((int)_Enum.Current.Value.m_ObjectBase.m_Table.MoveType, (int)kObjectBase.m_TableSkill.MoveAttackType))
			{
				continue;
			}
			
			Vector3 vRange = _Enum.Current.Value.m_ObjectBase.m_Transform.localPosition;
			// Only kPos is flattened here, so the structure's own y stays in this squared
			// distance.
			fCurrDistance = (vRange - kPos).sqrMagnitude;
			
			if (fSightSqr > 0.0f && fSightSqr < fCurrDistance) 
			{
				continue;
			}
			
			if (fMinRadius > 0.0f && (fMinRadius*fMinRadius) > fCurrDistance) 
			{
				continue;
			}
			
			// Unlike the creature search, no minimum range of the searching object applies; only
			// sight and fMinRadius limit the pick.
			if (fDegree > fCurrDistance) 
			{
				kStructure = _Enum.Current.Value.m_ObjectBase;
				fDegree = fCurrDistance;
			}
		}
		
		return kStructure;
	}


	/// <summary>
	/// Picks one enemy creature or structure within fRadius of vFindPos uniformly at random, or
	/// null when there are none.
	/// </summary>
	public ObjectBase FindRandAttackObject(ObjectBase kObjectBase, Vector3 vFindPos, float fRadius)
	{
		// While possessed, an object fights for the other side, so its side is flipped before the
		// enemy side is taken as !bOwn.
		bool bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;

		List<ObjectBase> kCreatureList = FindCreatureRadius(!bOwn, vFindPos, fRadius);
		List<ObjectBase> kStructureList = FindStructureRadius(!bOwn, vFindPos, fRadius);

		if (kCreatureList.Count <= 0 && kStructureList.Count <= 0)
			return null;

		int nCount = kCreatureList.Count + kStructureList.Count;
		// Integer Random.Range excludes its upper bound. With 2 creatures and 3 structures nIndex
		// is 0 to 4; 3 maps to structure index 3 - 2 = 1.
		int nIndex = UnityEngine.Random.Range(0, nCount);
		
		if(nIndex < kCreatureList.Count)
		{
			return kCreatureList[nIndex];
		}
		
		return kStructureList[nIndex - kCreatureList.Count];
	}

	/// <summary>
	/// Draws bMaxCount picks with replacement, so the same object can appear several times and the
	/// list always has bMaxCount entries when any candidate exists.
	/// </summary>
	public List<ObjectBase> FindRandAttackObjectList(ObjectBase kObjectBase, Vector3 vFindPos, float fRadius, byte bMaxCount)
	{
		List<ObjectBase> AttackList = new List<ObjectBase>();
		
		// A count of zero returns an empty list before any search is made.
		if(bMaxCount == 0)
		{
			return AttackList;
		}
		
		bool bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;
		
		List<ObjectBase> kCreatureList = FindCreatureRadius(!bOwn, vFindPos, fRadius);
		List<ObjectBase> kStructureList = FindStructureRadius(!bOwn, vFindPos, fRadius);

		if (kCreatureList.Count <= 0 && kStructureList.Count <= 0) 
		{
			// No candidates returns null here, not an empty list as the zero-count case does.
			return null;
		}
		
		for (int i = 0; i < bMaxCount; i++)
		{
			int nCount = kCreatureList.Count + kStructureList.Count;
			int nIndex = UnityEngine.Random.Range(0, nCount);
			
			if(nIndex < kCreatureList.Count)
			{
				AttackList.Add(kCreatureList[nIndex]);
			}
			else
			{
				AttackList.Add(kStructureList[nIndex - kCreatureList.Count]);
			}
		}
		
		return AttackList;
	}

	/// <summary>
	/// Returns up to bMaxCount creatures on the searching object's side within fRadius, lowest HP
	/// ratio first. A null kObjectBase searches side true.
	/// </summary>
	public List<ObjectBase> FindLowHpCreatureList(ObjectBase kObjectBase, Vector3 kPos, float fRadius, byte bMaxCount = 0, List<UInt32> AffectTIDList = null)
	{
		bool bOwn = true;
		if(null != kObjectBase)
		{
			bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;
		}
		
		List<ObjectBase> TargetList = new List<ObjectBase>();
		
		// Searches bOwn, not !bOwn, so this finds allies for healing-style effects.
		List<ObjectBase> CreatureList = FindCreatureRadius(bOwn, kPos, fRadius);
		if(CreatureList.Count > 0)
		{
			CreatureList.Sort(
				delegate(ObjectBase o1, ObjectBase o2)
				{
					return o1.m_fHpPer.CompareTo(o2.m_fHpPer);
				});
			
			// A count of 0 is raised to 1: bMaxCount 0 with 5 creatures returns 1, bMaxCount 3
			// with 2 creatures returns 2.
			int nMaxCount = Mathf.Min(Mathf.Max((int)bMaxCount, 1), CreatureList.Count);
			for(int i = 0; i < nMaxCount; i++)
			{
				TargetList.Add(CreatureList[i]);
			}
		}
		
		return TargetList;
	}

	/// <summary>
	/// Lowest-HP ally of kObjectBase within fRange, excluding itself, or null. Only creatures below
	/// full HP can win because fLowHp starts at 1 and the comparison is strict.
	/// </summary>
	public ObjectBase FindLowHpCreature(ObjectBase kObjectBase, float fRange, float fMinHpPer = 1f, List<UInt32> AffectTIDList = null)
	{
		ObjectBase kCreature = null;
		float fLowHp = 1f;
		float fRangeSqr = fRange*fRange;
		float fCurrDistance = 0.0f;

		Vector3 vThisPos = kObjectBase.m_Transform.localPosition;
		vThisPos.y = 0.0f;

		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}

			// Uses the raw m_Own without the possession flip that the list searches apply.
			if (pCreatureBase.m_Own != kObjectBase.m_Own) 
			{
				continue;
			}

			if (pCreatureBase.m_CreatureInfo._ID == kObjectBase.m_Info._ID) 
			{
				continue;
			}

			// fMinHpPer is an upper bound: with 0.5 a creature at 0.6 is skipped and one at 0.5 is
			// kept.
			if(fMinHpPer < pCreatureBase.m_fHpPer)
			{
				continue;
			}

			// The TID filter is active only when the list is non-empty and its first entry is
			// non-zero; a list starting with 0 disables it entirely.
			if(null != AffectTIDList && AffectTIDList.Count > 0 && AffectTIDList[0] != 0)
			{
				bool bFind = false;
				for(int j = 0; j < AffectTIDList.Count; ++j)
				{
					if(pCreatureBase.m_Table.TID == AffectTIDList[j])
					{
						bFind = true;
						break;
					}
				}
				
				if(false == bFind)
				{
					continue;
				}
			}

			Vector3 vRange = pCreatureBase.m_Transform.localPosition;
			vRange.y = 0.0f;
			fCurrDistance = (vRange - vThisPos).sqrMagnitude;

			if (fRangeSqr < fCurrDistance) 
			{
				continue;
			}

			// With HP ratios 0.8, 0.3 and 1.0 in range, 0.8 is taken first and then replaced by
			// 0.3; 1.0 never qualifies.
			if (fLowHp > pCreatureBase.m_fHpPer) 
			{
				kCreature = pCreatureBase;
				fLowHp = pCreatureBase.m_fHpPer;
			}
		}

		return kCreature;
	}

	/// <summary>
	/// Chooses an ally to heal: the current go-target if it is hurt, otherwise the nearest hurt
	/// ally, otherwise the nearest ally at full HP excluding AI type 2.
	/// </summary>
	public ObjectBase FindHealCreature(ObjectBase kObjectBase)
	{
		// The go-target is returned without any side, distance or self check.
		if (kObjectBase.IsCheckGoTarget() && kObjectBase.m_GoTarget.m_fHpPer < 1f)
		{
			return kObjectBase.m_GoTarget;
		}
		
		ObjectBase kCreature = null;
		List<CreatureBase> kTarget = new List<CreatureBase>();
		List<CreatureBase> kDeBuffTarget = new List<CreatureBase>();

		Vector3 vStartPosition = kObjectBase.m_Transform.localPosition;
		vStartPosition.y = 0.0f;

		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}

			if (pCreatureBase.m_Own != kObjectBase.m_Own) 
			{
				continue;
			}
			if (pCreatureBase.m_CreatureInfo._ID == kObjectBase.m_Info._ID) 
			{
				continue;
			}

			// Mathf.Approximately keeps float noise such as 0.9999999 in the full-HP group instead
			// of counting it as damaged.
			if (Mathf.Approximately(pCreatureBase.m_fHpPer, 1f))
			{
				kTarget.Add(pCreatureBase);
			}
			else
			{
				kDeBuffTarget.Add(pCreatureBase);
			}
		}

		float fCurrDistance = float.MaxValue;
		// Full-HP allies are considered only when no ally is damaged, so a damaged ally always
		// wins regardless of distance.
		if (kDeBuffTarget.Count == 0)
		{
			for (int j = 0; j < kTarget.Count; j++)
			{
				CreatureBase pCreatureBase = kTarget[j];
				if (pCreatureBase.m_TableObjectAI.Type == 2)
					continue;
				// kCreature and fCurrDistance carry the best so far through NearestTarget;
				// fCurrDistance starts at float.MaxValue so the first candidate is always taken.
				NearestTarget(pCreatureBase, vStartPosition, ref kCreature, ref fCurrDistance);
			}
		}
		else
		{
			for (int j = 0; j < kDeBuffTarget.Count; j++)
			{
				CreatureBase pCreatureBase = kDeBuffTarget[j];
				NearestTarget(pCreatureBase, vStartPosition, ref kCreature, ref fCurrDistance);
			}
		}

		return kCreature;
	}

	/// <summary>
	/// Lowest-HP structure on side bOwn within fSight of kObjectBase, excluding itself, dead and
	/// possessed structures. Only structures below full HP can be returned.
	/// </summary>
	public ObjectBase FindHealStructure(bool bOwn, ObjectBase kObjectBase, float fSight)
	{
		ObjectBase kStructure = null;
		float fLowHp = 1f;
		float fSightSqr = (fSight*fSight);
		float fCurrDistance = 0.0f;

		Vector3 vStartPosition = kObjectBase.m_Transform.localPosition;
		vStartPosition.y = 0.0f;
		
		// Reads the side managers through GameMgr, not the _PcOwnMgr/_PcOtherMgr fields of this
		// instance.
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = (bOwn) ? GameMgr.PcOwn.DicStructure : GameMgr.PcOther.DicStructure;
		if(null == _Dic)
		{
			return null;
		}
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			ObjectBase kTargetObject = _Enum.Current.Value.m_ObjectBase;
			
			if (null == kTargetObject) 
			{
				continue;
			}

			if(false == (kTargetObject.gameObject.activeInHierarchy))
			{
				continue;
			}

			if (kTargetObject.IsDie()) 
			{
				continue;
			}

			if (kTargetObject.m_Info._ID == kObjectBase.m_Info._ID) 
			{
				continue;
			}

			if (kTargetObject.m_eBuffState == ObjectBase.ObjectBuffState.Possession) 
			{
				continue;
			}
			
			Vector3 vRange = kTargetObject.m_Transform.localPosition;
			vRange.y = 0.0f;
			fCurrDistance = (vRange - vStartPosition).sqrMagnitude;
			
			// No zero-means-unlimited rule here: fSight 0 admits only a structure at the same flat
			// position.
			if (fSightSqr < fCurrDistance) 
			{
				continue;
			}
			
			if (fLowHp > kTargetObject.m_fHpPer) 
			{
				kStructure = kTargetObject;
				fLowHp = kTargetObject.m_fHpPer;
			}
		}
		
		return kStructure;
	}

	/// <summary>
	/// Best buff target: the in-range ally not yet carrying uSkillTID with the lowest HP ratio, or
	/// null.
	/// </summary>
	public ObjectBase FindBuffCreature(ObjectBase kObjectBase, UInt32 uSkillTID, float fSight = 0f)
	{
		// Passes the raw position; FindBuffCreatureList flattens it.
		List<ObjectBase> kCreatureList = FindBuffCreatureList(kObjectBase, uSkillTID, kObjectBase.m_Transform.localPosition, fSight);
		
		kCreatureList.Sort(
			delegate(ObjectBase o1, ObjectBase o2)
			{
				return o1.m_fHpPer.CompareTo(o2.m_fHpPer);
			});
		
		return (kCreatureList.Count > 0) ? kCreatureList[0] : null;
	}

	/// <summary>
	/// Collects allies of kObjectBase within fRange that are alive, not itself, not AI type 3 and
	/// not already affected by uSkillTID, in map order. bMaxCount 0 means no cap.
	/// </summary>
	public List<ObjectBase> FindBuffCreatureList(ObjectBase kObjectBase, UInt32 uSkillTID, Vector3 kPos, float fRange, byte bMaxCount = 0)
	{
		bool bOwn = true;
		if(null != kObjectBase)
		{
			bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;
		}
		
		
		List<ObjectBase> TargetList = new List<ObjectBase>();
		
		float fRangeSqr = (fRange*fRange);
		float fCurrDistance = 0.0f;
		byte bTargetCount = 0;
		
		kPos.y = 0.0f;
	
		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			// The cap is checked before advancing, so with bMaxCount 2 the loop stops as soon as
			// the second target is added.
			if (bMaxCount > 0 && bTargetCount >= bMaxCount)
			{
				break;
			}	
			
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}
			
			if (pCreatureBase.IsDie() || pCreatureBase.m_Own != bOwn) 
			{
				continue;
			}
			
			if(null != kObjectBase)
			{
				if (pCreatureBase.m_CreatureInfo._ID == kObjectBase.m_Info._ID) 
				{
					continue;
				}
			}

			if(pCreatureBase.m_TableObjectAI.Type == 3)
			{
				continue;
			}
			
			if(pCreatureBase.IsAffectBuffSkill(uSkillTID))
			{
				continue;
			}
			
			Vector3 vRange = pCreatureBase.m_Transform.localPosition;
			vRange.y = 0.0f;
			fCurrDistance = (vRange - kPos).sqrMagnitude;
				
			if (fRangeSqr < fCurrDistance) 
			{
				continue;
			}			
			
			TargetList.Add(pCreatureBase);
			bTargetCount++;
		}
		
		return TargetList;
	}

	/// <summary>
	/// Chooses an enemy for a debuff bullet: the nearest one without uBuffTID that this object has
	/// not already aimed at, falling back to the first enemy found.
	/// </summary>
	public ObjectBase FindDeBuffObject(ObjectBase kObjectBase, UInt32 uBuffTID, Vector3 vFindPos, float fRadius)
	{
		bool bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;
		
		// The object's minimum range becomes the inner radius, so enemies too close are never
		// candidates. These calls also set each hit's m_fTargetLength, which the sort below needs.
		List<ObjectBase> kCreatureList = FindCreatureRadius(!bOwn, vFindPos, fRadius, kObjectBase.m_StatPoint.GetMinRange());
		List<ObjectBase> kStructureList = FindStructureRadius(!bOwn, vFindPos, fRadius, kObjectBase.m_StatPoint.GetMinRange());

		if (kCreatureList.Count <= 0 && kStructureList.Count <= 0) 
		{
			return null;
		}
		
		List<ObjectBase> TargetList = new List<ObjectBase>();
		
		for (int i=0; i<kCreatureList.Count; ++i)
		{
			if(false == kCreatureList[i].IsAffectBuffSkill(uBuffTID))
			{
				TargetList.Add(kCreatureList[i]);
			}
		}
		
		for (int i=0; i<kStructureList.Count; ++i)
		{
			if(false == kStructureList[i].IsAffectBuffSkill(uBuffTID))
			{
				TargetList.Add(kStructureList[i]);
			}
		}
		
		ObjectBase pTargetObject = null;
		if(TargetList.Count > 0)
		{
			// Sorts by the squared distances written by the radius searches in this same call,
			// giving nearest first across creatures and structures together.
			TargetList.Sort(
				delegate(ObjectBase o1, ObjectBase o2)
				{
					return o1.m_fTargetLength.CompareTo(o2.m_fTargetLength);
				}
			);
			
			for (int i=0; i<TargetList.Count; ++i)
			{
				if (kObjectBase.m_Info._ID == TargetList[i].m_Info._ID)
				{
					continue;
				}
				
				// m_BulletAttackObjectMap holds objects already chosen by earlier calls, so
				// repeated calls spread bullets across different targets.
				if (kObjectBase.m_BulletAttackObjectMap.ContainsKey(TargetList[i].m_Info._ID))
				{
					continue;
				}
				
				pTargetObject = TargetList[i];
				break;
			}
		}

		if (null == pTargetObject) 
		{
			// Reached when every candidate already carries the buff or was already aimed at; the
			// first creature is preferred, and it may still have the buff.
			pTargetObject = (kCreatureList.Count > 0) ? kCreatureList[0] : kStructureList[0];
		}
		
		if (null != pTargetObject && null != kObjectBase.m_TableBullet)
		{
			// Only objects with a bullet table record the choice, so other objects can pick the
			// same target again next call.
			if (false == kObjectBase.m_BulletAttackObjectMap.ContainsKey(pTargetObject.m_Info._ID))
			{
				kObjectBase.m_BulletAttackObjectMap.Add(pTargetObject.m_Info._ID, true);
			}
		}
		
		
		return pTargetObject;
	}

	/// <summary>
	/// Lowest-HP ally within radius that can take the protection buff, or null. Only allies
	/// strictly below full HP can win.
	/// </summary>
	public ObjectBase FindProtectionCreature(ObjectBase objectBase, float radius, UInt32 buffTId, float minHpPer = 1f)
	{
		ObjectBase creature = null;
		float lowHp = 1f;
		
		float radiusSqr = (radius*radius);
		float currDistance = 0f;
		
		Vector3 thisPos = objectBase.m_Transform.localPosition;
		thisPos.y = 0.0f;
		
		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}
			
			if (pCreatureBase.m_Own != objectBase.m_Own) 
			{
				continue;
			}
			
			if (pCreatureBase.m_CreatureInfo._ID == objectBase.m_Info._ID) 
			{
				continue;
			}
			
			// AI type 2 allies at exactly full HP are excluded; the same allies below full HP
			// still qualify.
			if (pCreatureBase.m_TableObjectAI.Type == 2 && pCreatureBase.m_fHpPer == 1f) 
			{
				continue;
			}
			
			// Skips allies already protected and those with m_bReserveProtection set.
			if (pCreatureBase.IsAffectBuffSkill(buffTId) || pCreatureBase.m_bReserveProtection) 
			{
				continue;
			}
			
			if (minHpPer < pCreatureBase.m_fHpPer) 
			{
				continue;
			}
			
			Vector3 range = pCreatureBase.m_Transform.localPosition;
			range.y = 0.0f;
			currDistance = (range - thisPos).sqrMagnitude;
			
			// radius 0 disables selection entirely. The distance limit is inclusive: radius 3
			// admits squared distance 9.
			if (radiusSqr > 0f && radiusSqr >= currDistance && lowHp > pCreatureBase.m_fHpPer) 
			{
				creature = pCreatureBase;
				lowHp = pCreatureBase.m_fHpPer;
			}
		}
		
		return creature;
	}

	/// <summary>
	/// Area search whose sides and object kinds come from the skill's affect flags: flag 1 searches
	/// the opposite side, flag 2 the same side, flag 3 structures, flag 4 creatures.
	/// </summary>
	public List<ObjectBase> FindObjectRadius(ObjectBase kObjectBase, Vector3 vFindPos, float fRadius, float fMinRadius	, TableSkillData kSkillData, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> AttackList = new List<ObjectBase>();
		
		bool bOwn = true;
		if(null != kObjectBase)
		{
			bOwn = (kObjectBase.m_eBuffState == ObjectBase.ObjectBuffState.Possession) ? !kObjectBase.m_Own : kObjectBase.m_Own;
		}

		// With flags 1, 3 and 4 set, enemy structures are added first, then enemy creatures;
		// nMaxCount caps each search separately, not the combined list.
		if(kSkillData.AffectType.Get(1))
		{
			if(kSkillData.AffectType.Get(3))
			{
				List<ObjectBase> StructureList = FindStructureRadius(!bOwn, vFindPos, fRadius, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < StructureList.Count; ++i)
				{
					AttackList.Add(StructureList[i]);
				}
			}
			
			if(kSkillData.AffectType.Get(4))
			{
				List<ObjectBase> CreatureList = FindCreatureRadius(!bOwn, vFindPos, fRadius, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < CreatureList.Count; ++i)
				{
					AttackList.Add(CreatureList[i]);
				}
			}
		}
		
		// Flags 1 and 2 together search both sides, so one call can return enemies and allies.
		if(kSkillData.AffectType.Get(2))
		{
			if(kSkillData.AffectType.Get(3))
			{
				List<ObjectBase> StructureList = FindStructureRadius(bOwn, vFindPos, fRadius, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < StructureList.Count; ++i)
				{
					AttackList.Add(StructureList[i]);
				}
			}
			
			if(kSkillData.AffectType.Get(4))
			{
				List<ObjectBase> CreatureList = FindCreatureRadius(bOwn, vFindPos, fRadius, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < CreatureList.Count; ++i)
				{
					AttackList.Add(CreatureList[i]);
				}
			}
		}
		
		return AttackList;
	}

	/// <summary>
	/// All creatures on side bOwn within fRadius of vFindPos that pass the skill filters, in map
	/// order, with nMaxCount 0 meaning no cap.
	/// </summary>
	public List<ObjectBase> FindCreatureRadius(bool bOwn, Vector3 vFindPos, float fRadius, float fMinRadius = 0f, TableSkillData kSkillData = null, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> TargetList = new List<ObjectBase>();
		int nTargetCount = 0;
		float fRadiusSqr = (fRadius * fRadius);

		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}

			if (pCreatureBase.m_Own != bOwn) 
			{
				continue;
			}
			
			// Creatures in the Storm buff state are excluded.
			if(pCreatureBase.m_eBuffState == ObjectBase.ObjectBuffState.Storm)
			{
				continue;
			}

			
			if(null != kSkillData)
			{
				if (!IsCheckSkillAffectType(true, pCreatureBase.m_Table.Kind, kSkillData))
				{
					continue;
				}

				if(!IsCheckSkillAffectTID(pCreatureBase.m_Table.TID, kSkillData))
				{
					continue;
				}

				if(!BitMask.IsSet((int)pCreatureBase.m_Table.MoveType, (int)kSkillData.MoveAttackType))
				{
					continue;
				}
			}

			Vector3 vRange = pCreatureBase.m_Transform.localPosition;
			float fCurrDistance = 0f;
			bool bIsLineSeg = false;
			// For creatures with a non-zero GridX the distance is taken to the edge of their
			// rectangle along the line from vFindPos to their centre, so large creatures are hit
			// at their border.
			if (0 < pCreatureBase.m_Table.GridX){

					bool bisDistLineSeg = false;
					Vector2 kIntersectionPoint = new Vector2();
					if( MathUtil.FindRect_LineSegPos(new Vector2(vFindPos.x, vFindPos.z), new Vector2(pCreatureBase.m_Transform.localPosition.x, pCreatureBase.m_Transform.localPosition.z) ,  pCreatureBase.GetRectanglePos() ,ref kIntersectionPoint) )
					{
						vRange.x = kIntersectionPoint.x;
						vRange.z = kIntersectionPoint.y;
					} 
					else
					{
						// When no intersection is reported, the creature is treated as within
						// radius regardless of distance, and its centre is used for the distance.
						bisDistLineSeg = true;
					}
					
					Vector3 vDirLine = vRange - vFindPos; 
					vDirLine.y = 0.0f;
					fCurrDistance =  vDirLine.sqrMagnitude;
					
					if(bisDistLineSeg || fRadiusSqr > fCurrDistance)
					{
						bIsLineSeg = true;
					}
					else
					{
						bIsLineSeg = false;
					}
			}
			else
			{
				// Small creatures use plain centre distance: radius 3 hits at squared distance 8.9
				// but not at exactly 9, as the test is strict.
				Vector3 vDir = vFindPos - pCreatureBase.m_Transform.localPosition;
				vDir.y = 0.0f;
				fCurrDistance = vDir.sqrMagnitude;
				
				if (fRadiusSqr > fCurrDistance)
				{
					bIsLineSeg = true;
				}
				else 
				{
					bIsLineSeg = false;
				}
			}
			
			if(bIsLineSeg)
			{
				// The inner-radius and once-damage checks apply only after the creature has passed
				// the radius test.
				if (fMinRadius > 0f && (fMinRadius*fMinRadius) > fCurrDistance) 
				{
					continue;
				}

				if(null != OnceDamageMap && OnceDamageMap.ContainsKey(pCreatureBase.m_CreatureInfo._ID))
				{
					continue;
				}
				
				TargetList.Add(pCreatureBase);
				// Written on the creature itself and read later by FindDeBuffObject's sort; it is
				// overwritten by the next search that hits this creature.
				pCreatureBase.m_fTargetLength = fCurrDistance;
				
				nTargetCount++;
				
				if (nMaxCount > 0 && nTargetCount >= nMaxCount)
				{ 
					break;
				}
			}
		}

		return TargetList;
	}

	/// <summary>
	/// Structure counterpart of FindCreatureRadius; every structure uses the rectangle-edge
	/// distance since no size check is made.
	/// </summary>
	public List<ObjectBase> FindStructureRadius(bool bOwn, Vector3 vFindPos, float fRadius, float fMinRadius = 0f, TableSkillData kSkillData = null, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> TargetList = new List<ObjectBase>();
		int nTargetCount = 0;
		
		float fRadiusSqr = (fRadius * fRadius);
		
		// Returns null here rather than an empty list when the side's dictionary is absent.
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = (bOwn) ? GameMgr.PcOwn.DicStructure : GameMgr.PcOther.DicStructure;
		if(null == _Dic)
		{
			return null;
		}
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			ResourceMgr.LoadedObjectStructure pInfoStructure = _Enum.Current.Value;
			
			if(false == pInfoStructure.m_bLoad)
			{
				continue;
			}
			
			if(false == pInfoStructure.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			StructureBase kObject = pInfoStructure.m_ObjectBase;
			
			if (null == kObject || null == kObject.m_Transform) 
			{
				continue;
			}

			if (kObject.IsDie()) 
			{
				continue;
			}

			if(null != kSkillData)
			{
				if (!IsCheckSkillAffectType(false, kObject.m_Table.Kind, kSkillData))
				{
					continue;
				}

				if(!IsCheckSkillAffectTID(kObject.m_Table.TID, kSkillData))
				{
					continue;
				}

				if(!BitMask.IsSet((int)kObject.m_Table.MoveType, (int)kSkillData.MoveAttackType))
				{
					continue;
				}
			}

			// Structures that are unbeatable or hidden in battle never appear in area results.
			if(kObject.IsUnbeatableStructure())
			{
				continue;
			}
			
			if(kObject.IsHideOnBattleStructure())
			{
				continue;
			}
			
			Vector3 vRange = pInfoStructure.m_GameObject.transform.localPosition;

			bool bIsLineSeg = false;
			
			bool bisDistLineSeg = false;
			Vector2 kIntersectionPoint = new Vector2();
			if( MathUtil.FindRect_LineSegPos(new Vector2(vFindPos.x, vFindPos.z), new Vector2(pInfoStructure.m_ObjectBase.m_Transform.localPosition.x, pInfoStructure.m_ObjectBase.m_Transform.localPosition.z) ,  pInfoStructure.m_ObjectBase.GetRectanglePos() ,ref kIntersectionPoint) )
			{
				vRange.x = kIntersectionPoint.x;
				vRange.z = kIntersectionPoint.y;
			}
			else
			{
				bisDistLineSeg = true;
			}
				
			Vector3 vDirLine = vRange - vFindPos; 
			vDirLine.y = 0.0f;
			float fCurrDistance =  vDirLine.sqrMagnitude;
				
				
			// As with large creatures, failing to find an intersection counts the structure as
			// within radius.
			if(bisDistLineSeg || fRadiusSqr > fCurrDistance)
			{
				bIsLineSeg = true;
			}
			else
			{
				bIsLineSeg = false;
			}
			
			if(bIsLineSeg)
			{
				if (fMinRadius > 0.0f && (fMinRadius*fMinRadius) > fCurrDistance) 
				{
					continue;
				}

				if(null != OnceDamageMap && OnceDamageMap.ContainsKey(kObject.m_StructureInfo._ID))
				{
					continue;
				}
				
				TargetList.Add(kObject);
				// Sets the same m_fTargetLength field that the creature search sets, so
				// FindDeBuffObject can sort both kinds together.
				kObject.m_fTargetLength = fCurrDistance;
				
				nTargetCount++;
							
				if (nMaxCount > 0 && nTargetCount >= nMaxCount)
				{
					break;
				}
			}
		}
		return TargetList;
	}

	/// <summary>
	/// Cone version of FindObjectRadius with the same affect-flag rules, but the side comes from
	/// the raw m_Own, so possession does not flip it here.
	/// </summary>
	public List<ObjectBase> FindObjectCone(ObjectBase kObjectBase, Vector3 vFindPos, float fRadius, int nAngle, float fMinRadius, TableSkillData kSkillData, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> AttackList = new List<ObjectBase>();
		
		bool bOwn = kObjectBase.m_Own;

		if(kSkillData.AffectType.Get(1))
		{
			if(kSkillData.AffectType.Get(3))
			{
				List<ObjectBase> StructureList = FindStructureCone(!bOwn, kObjectBase, vFindPos, fRadius, nAngle, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < StructureList.Count; ++i)
				{
					AttackList.Add(StructureList[i]);
				}
			}
			
			if(kSkillData.AffectType.Get(4))
			{
				List<ObjectBase> CreatureList = FindCreatureCone(!bOwn, kObjectBase, vFindPos, fRadius, nAngle, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < CreatureList.Count; ++i)
				{
					AttackList.Add(CreatureList[i]);
				}
			}
		}
		
		if(kSkillData.AffectType.Get(2))
		{
			if(kSkillData.AffectType.Get(3))
			{
				List<ObjectBase> StructureList = FindStructureCone(bOwn, kObjectBase, vFindPos, fRadius, nAngle, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < StructureList.Count; ++i)
				{
					AttackList.Add(StructureList[i]);
				}
			}
			
			if(kSkillData.AffectType.Get(4))
			{
				List<ObjectBase> CreatureList = FindCreatureCone(bOwn, kObjectBase, vFindPos, fRadius, nAngle, fMinRadius, kSkillData, nMaxCount, OnceDamageMap);
				for(int i = 0; i < CreatureList.Count; ++i)
				{
					AttackList.Add(CreatureList[i]);
				}
			}
		}
		
		return AttackList;
	}

	/// <summary>
	/// Structures on side bOwn within fRadius and inside a cone of nAngle degrees centred on
	/// kObjectBase's direction, apex at vFindPos.
	/// </summary>
	public List<ObjectBase> FindStructureCone(bool bOwn, ObjectBase kObjectBase, Vector3 vFindPos, float fRadius, int nAngle, float fMinRadius = 0f, TableSkillData kSkillData = null, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> TargetList = new List<ObjectBase>();
		
		vFindPos.y = 0.0f;
		
		int nTargetCount = 0;
		float fRadiusSqr = (fRadius * fRadius);
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = (bOwn) ? GameMgr.PcOwn.DicStructure : GameMgr.PcOther.DicStructure;
		if(null == _Dic)
		{
			return null;
		}
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			ResourceMgr.LoadedObjectStructure pInfoStructure = _Enum.Current.Value;
			
			if(false == pInfoStructure.m_bLoad)
			{
				continue;
			}
			
			if(false == pInfoStructure.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			StructureBase kObject = pInfoStructure.m_ObjectBase;
			
			if (null == kObject || null == kObject.m_Transform) 
			{
				continue;
			}
			
			if (kObject.IsDie()) 
			{
				continue;
			}
			
			if (null != kSkillData)
			{
				if (!IsCheckSkillAffectType(false, kObject.m_Table.Kind, kSkillData))
				{
					continue;
				}

				if(!IsCheckSkillAffectTID(kObject.m_Table.TID, kSkillData))
				{
					continue;
				}

				if(!BitMask.IsSet((int)kObject.m_Table.MoveType, (int)kSkillData.MoveAttackType))
				{
					continue;
				}
			}

			if(kObject.IsUnbeatableStructure())
			{
				continue;
			}
			
			if(kObject.IsHideOnBattleStructure())
			{
				continue;
			}
			
			Vector3 vRange = kObject.m_Transform.localPosition;
			
			Vector2 kIntersectionPoint = new Vector2();
			// With no intersection the structure's centre is used and no automatic hit is given,
			// unlike FindStructureRadius.
			if(MathUtil.FindRect_LineSegPos(new Vector2(vFindPos.x, vFindPos.z), new Vector2(kObject.m_Transform.localPosition.x, kObject.m_Transform.localPosition.z) ,  kObject.GetRectanglePos() ,ref kIntersectionPoint) )
			{
				vRange.x = kIntersectionPoint.x;
				vRange.z = kIntersectionPoint.y;
			}

			Vector3 vDir = vRange - vFindPos;
			vDir.y = 0.0f;
			float fCurrDistance = vDir.sqrMagnitude;
			
			if (fCurrDistance > fRadiusSqr) 
			{
				continue;
			}
			
			// The half angle indexes TriFunction tables by whole degrees: nAngle 90 gives 45, and
			// the second edge below uses 360 - 45 = 315.
			int nStartAngle = (ushort)(nAngle * 0.5f);
			// Non-creature objects use the reverse of their m_vDirection as the cone axis.
			Vector3 vAngleStart = (kObjectBase.IsCreature())? kObjectBase.m_vDirection * fRadius : -kObjectBase.m_vDirection * fRadius;
			
			Vector3 vRotated1 = Vector3.zero;
			// Standard 2D rotation of the axis in the XZ plane, giving the cone's first edge; the
			// second edge is rotated the other way.
			vRotated1.x = (vAngleStart.x * TriFunction.Cos[nStartAngle]) - (vAngleStart.z * TriFunction.Sin[nStartAngle]);
			vRotated1.z = (vAngleStart.x * TriFunction.Sin[nStartAngle]) + (vAngleStart.z * TriFunction.Cos[nStartAngle]);
			
			Vector3 vRotated2 = Vector3.zero;
			nStartAngle = 360 - (ushort)(nAngle * 0.5f);
			vRotated2.x = (vAngleStart.x * TriFunction.Cos[nStartAngle]) - (vAngleStart.z * TriFunction.Sin[nStartAngle]);
			vRotated2.z = (vAngleStart.x * TriFunction.Sin[nStartAngle]) + (vAngleStart.z * TriFunction.Cos[nStartAngle]);			
					
			// For flat vectors the cross product's y is a.z*b.x - a.x*b.z, and its sign tells
			// which side of an edge vDir lies; negative against one edge and positive against the
			// other means it lies between them.
			if(Vector3.Cross(vDir, vRotated1).y < 0.0f) 
			{
				if (Vector3.Cross(vDir, vRotated2).y > 0.0f) 
				{
					if (fMinRadius > 0.0f && (fMinRadius*fMinRadius) > fCurrDistance) 
					{
						continue;
					}
					
					TargetList.Add(kObject);
					nTargetCount++;
						
					if (nMaxCount > 0 && nTargetCount >= nMaxCount) 
					{
						break;
					}
				}
			}
		}
		
		return TargetList;
	}

	/// <summary>
	/// Creature counterpart of FindStructureCone using centre distance only.
	/// </summary>
	public List<ObjectBase> FindCreatureCone(bool bOwn, ObjectBase kObjectBase, Vector3 vFindPos, float fRadius, int nAngle, float fMinRadius = 0f, TableSkillData kSkillData = null, int nMaxCount = 0, Dictionary<ushort, bool> OnceDamageMap = null)
	{
		List<ObjectBase> TargetList = new List<ObjectBase>();

		vFindPos.y = 0.0f;

		int nTargetCount = 0;
		float fRadiusSqr = (fRadius * fRadius);
		
		Dictionary<ushort, BattleCreature> _Dic = GameMgr.Battle.m_BattleCreatureMap;
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = _Dic.GetEnumerator();
		for (int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}

			if (pCreatureBase.m_Own != bOwn) 
			{
				continue;
			}
			
			if (null != kSkillData)
			{
				if (!IsCheckSkillAffectType(true, pCreatureBase.m_Table.Kind, kSkillData))
				{
					continue;
				}

				if(!IsCheckSkillAffectTID(pCreatureBase.m_Table.TID, kSkillData))
				{
					continue;
				}

				if(!BitMask.IsSet((int)pCreatureBase.m_Table.MoveType, (int)kSkillData.MoveAttackType))
				{
					continue;
				}
			}

			// vRange here is already the offset from vFindPos, not a position, so it feeds both
			// the distance and the cone test directly.
			Vector3 vRange =  pCreatureBase.m_Transform.localPosition - vFindPos;
			vRange.y = 0.0f;
			
			float fCurrDistance = vRange.sqrMagnitude;
			
			if (fCurrDistance > fRadiusSqr)
			{
				continue;
			}
			
			int nStartAngle = (ushort)(nAngle * 0.5f);
			Vector3 vAngleStart = (kObjectBase.IsCreature())? kObjectBase.m_vDirection * fRadius : -kObjectBase.m_vDirection * fRadius;
			
			Vector3 vRotated1 = Vector3.zero;
			vRotated1.x = (vAngleStart.x * TriFunction.Cos[nStartAngle]) - (vAngleStart.z * TriFunction.Sin[nStartAngle]);
			vRotated1.z = (vAngleStart.x * TriFunction.Sin[nStartAngle]) + (vAngleStart.z * TriFunction.Cos[nStartAngle]);
			
			Vector3 vRotated2 = Vector3.zero;
			nStartAngle = 360 -  (ushort)(nAngle * 0.5f);
			vRotated2.x = (vAngleStart.x * TriFunction.Cos[nStartAngle]) - (vAngleStart.z * TriFunction.Sin[nStartAngle]);
			vRotated2.z = (vAngleStart.x * TriFunction.Sin[nStartAngle]) + (vAngleStart.z * TriFunction.Cos[nStartAngle]);			
			
			
			if(Vector3.Cross(vRange, vRotated1).y < 0.0f) 
			{
				if (Vector3.Cross(vRange, vRotated2).y > 0.0f) 
				{
					if (fMinRadius > 0.0f && (fMinRadius*fMinRadius) > fCurrDistance) 
					{
						continue;
					}
					
					TargetList.Add(pCreatureBase);
					nTargetCount++;
					
					if (nMaxCount > 0 && nTargetCount >= nMaxCount) 
					{
						break;
					}
				}
			}
		}
		
		return TargetList;
	}

	/// <summary>
	/// Defence structures on the side opposing kObjectBase whose maximum range reaches it, or null
	/// if that side's manager does not exist.
	/// </summary>
	public List<ObjectBase> FindDeffenceStructureRange(ObjectBase kObjectBase)
	{
		List<ObjectBase> FindStructureList = new List<ObjectBase>();
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic;
		
		if (kObjectBase.m_Own)
		{
			_Dic = (GameMgr.PcOther != null) ? GameMgr.PcOther.DicStructure : null;
		}
		else
		{
			_Dic = (GameMgr.PcOwn != null) ? GameMgr.PcOwn.DicStructure : null;
		}

		if(null == _Dic)
		{
			return null;
		}

		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for(int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			
			ResourceMgr.LoadedObjectStructure pInfoStructure = _Enum.Current.Value;
			if(false == pInfoStructure.m_bLoad)
			{
				continue;
			}
			
			if(false == pInfoStructure.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			StructureBase kObject = pInfoStructure.m_ObjectBase;

			if (null == kObject || null == kObject.m_Transform) 
			{
				continue;
			}

			if (!kObject.IsDefenceStructure()) 
			{
				continue;
			}
			
			if (kObject.IsDie()) 
			{
				continue;
			}
			
			if(kObject.IsHideOnBattleStructure())
			{
				continue;
			}

			// The direction is the reverse of the other searches: kObjectBase's move type is
			// checked against the structure's attack mask.
			if(!BitMask.IsSet((int)kObjectBase.m_Table.MoveType, (int)kObject.m_TableSkill.MoveAttackType))
			{
				continue;
			}
			
			// Squared so it compares with sqrMagnitude: max range 10 admits squared distance below
			// 100.
			float fDistance = kObject.m_StatPoint.GetMaxRange() * kObject.m_StatPoint.GetMaxRange();
			
			Vector3 vDir = kObjectBase.m_Transform.localPosition - kObject.m_Transform.localPosition;
			vDir.y = 0.0f;
			
			if (fDistance > vDir.sqrMagnitude) 
			{
				FindStructureList.Add(kObject);
			}
		}
		
		return FindStructureList;
	}

	/// <summary>
	/// A skill affects an object only if both its kind flag and its TID list allow it; the TID
	/// check is skipped once the kind check fails.
	/// </summary>
	public bool IsEnableSkillAffect(ObjectBase kObjectBase, TableSkillData kSkillData)
	{
		bool bIsAffect = false;
		
		bIsAffect = IsCheckSkillAffectType(kObjectBase.IsCreature(), kObjectBase.m_Table.Kind, kSkillData);

		if(bIsAffect)
		{
			bIsAffect = IsCheckSkillAffectTID(kObjectBase.m_Table.TID, kSkillData);
		}
		
		return bIsAffect;
	}

	/// <summary>
	/// Maps object kind to a required affect flag: creature kind 2 needs flag 9, other creatures
	/// flag 8; structure kinds 1 and 8 need flag 6, kind 14 flag 7, all others flag 5.
	/// </summary>
	public bool IsCheckSkillAffectType(bool bCreature, byte bKind, TableSkillData kSkillData)
	{
		bool bIsAffect = true;
		
		if (bCreature) 
		{
			switch(bKind)
			{
			case 2:
				{
					if (!kSkillData.AffectType.Get(9)) 
					{
						bIsAffect = false;
					}
				}
				break;
			default:
				{
					if (!kSkillData.AffectType.Get(8)) 
					{
						bIsAffect = false;
					}
				}
				break;
			}
		}
		else 
		{
			switch(bKind)
			{
			case 1:
			case 8:
				{
					if (!kSkillData.AffectType.Get(6)) 
					{
						bIsAffect = false;
					}
				}
				break;
			case 14:
				{
					if (!kSkillData.AffectType.Get(7)) 
					{
						bIsAffect = false;
					}
				}
				break;
			default:
				{
					if (!kSkillData.AffectType.Get(5)) 
					{
						bIsAffect = false;
					}
				}
				break;
			}
		}
		
		return bIsAffect;
	}

	/// <summary>
	/// An empty AffectTID list allows every object, and entries of 0 are ignored.
	/// </summary>
	public bool IsCheckSkillAffectTID(UInt32 uObjectTID, TableSkillData kSkillData)
	{
		if(kSkillData.AffectTID.Count <= 0)
		{
			return true;
		}
		
		bool bReturn = true;
		
		for(int i = 0; i < kSkillData.AffectTID.Count; ++i)
		{
			if(kSkillData.AffectTID[i] == 0)
			{
				continue;
			}

			if(uObjectTID == kSkillData.AffectTID[i])
			{
				return true;
			}
			
			// Any non-zero entry that does not match turns the default to false: [5, 0] with TID 7
			// gives false, [0, 0] gives true, [5, 7] with TID 7 gives true.
			bReturn = false;
		}
		
		return bReturn;
	}

	/// <summary>
	/// Grows the caller's bounds by the collider of every targetable enemy and returns the centre;
	/// bound is changed in place, and its starting extent counts towards the centre.
	/// </summary>
	public Vector3 FindPopulatedAreaCenter(ref Bounds bound, ObjectBase user)
	{
		Dictionary<ushort, BattleCreature>.Enumerator _Enum = GameMgr.Battle.m_BattleCreatureMap.GetEnumerator();
		while(_Enum.MoveNext())
		{
			CreatureBase pCreatureBase = _Enum.Current.Value.m_CreatureBase;
			if(null == pCreatureBase || null == pCreatureBase.m_Transform)
			{
				continue;
			}
			
			if (pCreatureBase.m_Own == user.m_Own)
			{
				continue;
			}
			
			if (pCreatureBase.m_Info._ID == user.m_Info._ID) 
			{
				continue;
			}
			
			if (!BitMask.IsSet((int)pCreatureBase.m_Table.MoveType, (int)user.m_TableSkill.MoveAttackType))
			{
				continue;
			}
			
			if(!pCreatureBase.IsEnableFindTarget())
			{
				continue;
			}
			
			// Requires m_Collider on each creature that passes the filters.
			bound.Encapsulate(pCreatureBase.m_Collider.bounds);
		}

		return bound.center;
	}

	/// <summary>
	/// Random point around kPos inside arc slice nIndex of width nArcDegree degrees: nArcDegree 60
	/// and nIndex 2 give a whole-degree angle from 120 to 179.
	/// </summary>
	public Vector3 FindRandPosArcCount(Vector3 kPos, float fRangeRadius, float fMinRangeRadius, int nArcDegree, int nIndex)
	{
		float fStartDegree = (nArcDegree * nIndex);
		
		float fRandSetDegree = (fStartDegree +  UnityEngine.Random.Range(0, nArcDegree)) * Mathf.Deg2Rad;
		
		// A negative radius places the point on the opposite side of kPos, so two opposite slices
		// are effectively covered.
		float fFindRadius = UnityEngine.Random.Range((-fRangeRadius), fRangeRadius);
		if(Mathf.Abs(fFindRadius) < fMinRangeRadius)
		{
			// Multiplying by min/value always yields exactly fMinRangeRadius: -0.5 with minimum 2
			// becomes -0.5 * (2 / -0.5) = 2, so short picks land on the positive side.
			fFindRadius *= (fMinRangeRadius/fFindRadius);
		}
		
		kPos.x = kPos.x + (Mathf.Cos(fRandSetDegree) * fFindRadius);
		kPos.z = kPos.z + (Mathf.Sin(fRandSetDegree) * fFindRadius);
		
		return kPos;
	}
	
	/// <summary>
	/// Opponent structures of AI type 100 whose current attack target is kObjectBase, by reference
	/// equality.
	/// </summary>
	public List<ObjectBase> FindAttackContinueBullet(ObjectBase kObjectBase)
	{
		List<ObjectBase> kBulletTarget = new List<ObjectBase>();
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = GameMgr.PcOther.DicStructure;
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for(int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			ResourceMgr.LoadedObjectStructure pInfoStructure = _Enum.Current.Value;
			
			if(false == pInfoStructure.m_bLoad)
			{
				continue;
			}
			
			if(false == pInfoStructure.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			StructureBase kObject = pInfoStructure.m_ObjectBase;
			
			if (null == kObject || null == kObject.m_Transform) 
			{
				continue;
			}

			if (kObject.m_TableObjectAI.Type != 100) 
			{
				continue;
			}
			
			if (kObject.m_AttackGoTarget != kObjectBase)
			{
				continue;
			}
			
			kBulletTarget.Add(kObject);
		}
		
		return kBulletTarget;
	}

	/// <summary>
	/// True as soon as any loaded, active opponent structure other than kObjectBase carries
	/// uSkillTID.
	/// </summary>
	public bool	IsEnableUnbeatableTarget(ObjectBase kObjectBase, UInt32 uSkillTID)
	{
		List<ObjectBase> kBulletTarget = new List<ObjectBase>();
		
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure> _Dic = GameMgr.PcOther.DicStructure;
		Dictionary<ushort, ResourceMgr.LoadedObjectStructure>.Enumerator _Enum = _Dic.GetEnumerator();
		for(int i=0; i<_Dic.Count; i++)
		{
			_Enum.MoveNext();
			ResourceMgr.LoadedObjectStructure pInfoStructure = _Enum.Current.Value;
			
			if(false == pInfoStructure.m_bLoad)
			{
				continue;
			}
			
			if(false == pInfoStructure.m_GameObject.activeInHierarchy)
			{
				continue;
			}

			StructureBase kObject = pInfoStructure.m_ObjectBase;
			
			if (null == kObject || null == kObject.m_Transform || kObject == kObjectBase) 
			{
				continue;
			}
			
			if(kObject.IsAffectBuffSkill(uSkillTID))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Builds the root tree before any other call can use the root fields.
	/// </summary>
	void Awake()
	{
		InitResourceRoot();
	}
	
	/// <summary>
	/// Uses each manager's Destroy, whereas Clear uses its Clear; both null the field so later
	/// frames skip it.
	/// </summary>
	void OnDestroy() 
	{
		if (_PcOtherMgr != null) 
		{
			_PcOtherMgr.Destroy();
			_PcOtherMgr = null;
		}
		
		if (_PcOwnMgr != null) 
		{
			_PcOwnMgr.Destroy();
			_PcOwnMgr = null;
		}
	}
	
	/// <summary>
	/// The local side updates before the opponent side every frame.
	/// </summary>
	void Update() 
	{
	    if (_PcOwnMgr != null) 
		{
			_PcOwnMgr.Update();
		}
		
	    if (_PcOtherMgr != null) 
		{
			_PcOtherMgr.Update();
		}
	}
	
	/// <summary>
	/// Opponent side is cleared before the local side; after this both Update and
	/// FindAttackStructure treat the sides as absent.
	/// </summary>
	public void Clear()
	{
		if (_PcOtherMgr != null) 
		{
			_PcOtherMgr.Clear();
			_PcOtherMgr = null;
		}
		
		if (_PcOwnMgr != null) 
		{
			_PcOwnMgr.Clear();
			_PcOwnMgr = null;
		}
	}
	
	/// <summary>
	/// Builds the local side from ready arrays and always reports success.
	/// </summary>
	public bool CreatePcOwn(PcBaseInfo pcBaseInfo, CreatureInfo[] arrCreatureInfo, StructureInfo[] arrStructureInfo)
	{
		_PcOwnMgr = new PcOwnMgr();
	   
		_PcOwnMgr.Init(pcBaseInfo, arrCreatureInfo, arrStructureInfo);
		return true;
	}
	
	/// <summary>
	/// Builds the local side from a packet. Every read below must stay in the exact order and size
	/// of the packet's fields, since each call consumes bytes from one shared reader.
	/// </summary>
	public bool CreatePcOwn(PcBaseInfo pcBaseInfo, PacketReader packet)
	{
		_PcOwnMgr = new PcOwnMgr();

		UpgradeInfo gbResearch = ReceiveGame.ReadUpgradeInfo(packet);
		
		GuildInfoEx GuildData = ReceiveGame.ReadGuildInfoEx(packet);

		byte kGuildGrade = packet._Reader.ReadByte ();

		HeroInfo HeroBattleDefence = ReceiveGame.ReadHeroInfo(packet);
		
		HeroInfo[] arrHeroInfo = new HeroInfo[3];
		for (byte i = 0; i < 3; i++) 
		{
			arrHeroInfo[i] = ReceiveGame.ReadHeroInfo (packet);
		}

		// Exactly 12 reward flags are read; each slot starts as not yet created.
		for (byte i=0; i<12; i++) 
		{
			_PcOwnMgr.m_BattleReward[i].IsExist = packet._Reader.ReadBoolean();
			_PcOwnMgr.m_BattleReward[i].IsCreated = false;
		}

		UInt32 dwCollectActiveTime = packet._Reader.ReadUInt32();

		_PcOwnMgr.m_AttendanceCnt	= packet._Reader.ReadUInt32();
		_PcOwnMgr.m_IsCheckedAttendance = packet._Reader.ReadBoolean();

		EventInfo[] arrRewardList = new EventInfo[10];
		for (int i = 0; i < 10; i++)
		{
			arrRewardList[i] = ReceiveGame.ReadEventInfo(packet);
		}
		// Event rewards go to the global event manager, not to the local side manager.
		GameMgr.Event.Init(arrRewardList);
		
		ushort wRecvCnt = packet._Reader.ReadUInt16();
		
		List<StructureInfo> AliveAncientTowerInfo = new List<StructureInfo>();
		List<StructureInfo> DestroyedAncientTowerInfo = new List<StructureInfo>();
		List<StructureInfo> InvisibleStructureList = new List<StructureInfo>();

		int nAliveAncientTowerIndex = 0;
		// Each structure goes to the destroyed list or the alive list; one with state flag 16 is
		// also added to the invisible list and, because IsDestroyedAncientTower returns false for
		// it, to the alive list too.
		for (int i=0; i<wRecvCnt; i++) 
		{
			StructureInfo info = ReceiveGame.ReadStructureInfo(packet);

			if (info._StateFlag.Equals((byte)(16))) 
			{
				InvisibleStructureList.Add(info);
			}

			if (IsDestroyedAncientTower(info)) 
			{
				DestroyedAncientTowerInfo.Add(info);
			}
			else
			{
				AliveAncientTowerInfo.Add(info);
				// nAliveAncientTowerIndex always equals the alive list's size before this add, so
				// it addresses the entry just appended.
				AliveAncientTowerInfo[nAliveAncientTowerIndex]._MasterID = pcBaseInfo._PcNo;
				
				// Jobs and storage are registered on the manager before Init, only when their TID
				// is non-zero.
				if(AliveAncientTowerInfo[nAliveAncientTowerIndex]._Job._Tid != 0)
				{
					_PcOwnMgr.AddStructureJob(AliveAncientTowerInfo[nAliveAncientTowerIndex]._ID, AliveAncientTowerInfo[nAliveAncientTowerIndex]._Job);
				}
				
				if(AliveAncientTowerInfo[nAliveAncientTowerIndex]._Storage._Tid != 0)
				{
					_PcOwnMgr.AddStructureStorage(AliveAncientTowerInfo[nAliveAncientTowerIndex]._ID, AliveAncientTowerInfo[nAliveAncientTowerIndex]._Storage, false);
				}
				nAliveAncientTowerIndex++;
			}
		}
		
		// Creatures are passed as null; only alive structures reach Init, and destroyed and
		// invisible ones are set on the manager after it.
		_PcOwnMgr.Init(pcBaseInfo, null, AliveAncientTowerInfo.ToArray());
		_PcOwnMgr.SetDestroyedStructures(DestroyedAncientTowerInfo);
		_PcOwnMgr.SetInvisibleStructureList(InvisibleStructureList);
		
	   // The collect time read earlier is stored only on reward slot 1.
	   _PcOwnMgr.m_BattleReward[1].CollectElapsedTime = dwCollectActiveTime;
		
		_PcOwnMgr.m_UpgradeInfo = gbResearch;
		
		// Global structure buffs come from entry 2 of the upgrade info.
		_PcOwnMgr.m_GlobalBuffMgr.InitGlobalBuffStructure(gbResearch._Info[2]);
		
		_PcOwnMgr.UpdateHeroInfo(HeroBattleDefence, false);
		for (byte i = 0; i < 3; i++) 
		{
			_PcOwnMgr.UpdateHeroInfo(arrHeroInfo[i], false);
		}
		
		GameMgr.Guild.SetGuildGrade(kGuildGrade);
		
		GameMgr.Guild.SetGuildInfoEx(GuildData);
		
		// Network requests are sent only after the manager and guild data are in place.
		GameMgr.Network.SendStructureGuildUnitInfoAll(2, pcBaseInfo._PcNo);	
		
		GameMgr.Network.SendStructureGuildBuffInfo(2);
		
		GameMgr.Network.SendBattleDefenceEvent(2);
		
		
		GameMgr.Notification.Load();
		
		return true;
	}

	/// <summary>
	/// Replaces any existing opponent side, clearing it with a warning. If Init fails, false is
	/// returned and the new manager stays assigned; buffs are applied only on success.
	/// </summary>
	public bool CreatePcOther(PcBaseInfo pcBaseInfo, CreatureInfo[] arrCreatureInfo, StructureInfo[] arrStructureInfo, BattleBuff pcBuff = null)
	{
		if (null != _PcOtherMgr)
		{
			_PcOtherMgr.Clear();
			_PcOtherMgr = null;
			LogMgr.Warning( "PcMgr:CreatePcOther", "null != _PcOtherMgr");
		}
		
		_PcOtherMgr = new PcOtherMgr();
		
		if (false == _PcOtherMgr.Init(pcBaseInfo, arrCreatureInfo, arrStructureInfo))
		{
			return false;
		}
		
		if(null != pcBuff)
		{
			_PcOtherMgr.m_GlobalBuffMgr.InitGlobalBuffStructure(pcBuff._GlobalBuff);
			_PcOtherMgr.m_GuildBuff.Init(pcBuff._GuildBuffTid);
			_PcOtherMgr.m_PcBuffMgr.InitPcBuff(pcBuff._PcBuffInfo);
		}
		
		return true;
	}
	
	/// <summary>
	/// Coroutine form that must run through StartCoroutine: after Init it waits for the target
	/// map's terrain to load before applying global buffs, and stops early if Init fails.
	/// </summary>
	public IEnumerator CoCreatePcOther(PcBaseInfo pcBaseInfo, CreatureInfo[] arrCreatureInfo, StructureInfo[] arrStructureInfo, UpgradeBase gbStructure = null)
	{
		_PcOtherMgr = new PcOtherMgr();
		if (false == _PcOtherMgr.Init(pcBaseInfo, arrCreatureInfo, arrStructureInfo))
		{
			yield break;
		}
		
		yield return StartCoroutine(GameMgr.Terrain.Load(GameMgr.TableMap.Get(GameMgr.ProcGame.m_uTargetMapTID) ));
		// Polls each frame after the load coroutine ends until m_LoadedMap is set.
		while (!GameMgr.Terrain.m_LoadedMap) 
		{
			yield return null;
		}
		
		_PcOtherMgr.m_GlobalBuffMgr.InitGlobalBuffStructure(gbStructure);
	}
	
	/// <summary>
	/// A structure counts as destroyed only if it has a parent, no remaining delete time and no
	/// state flag 16; any of those conditions makes it alive.
	/// </summary>
	private bool IsDestroyedAncientTower(StructureInfo info)
	{
		if (info._ParentID == 65535 || info._ParentTid == 0) 
		{
			return false;
		}
		
		if (info._DeletedRemainSec > 0) 
		{
			return false;
		}

		if (info._StateFlag.Equals((byte)(16))) 
		{
			return false;
		}

		return true;
	}
}
