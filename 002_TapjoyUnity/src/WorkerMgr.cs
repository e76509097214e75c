using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class WorkerUnitInfo
{
	public uint							m_WorkerNo;
	public ResourceMgr.LoadedObjectCreature	m_WorkerLoad;
}

public class WorkTime
{
	public uint		RemainTime;
	public byte		WorkerCnt;
}

public class ToDo
{
	public ToDoKind			Kind;
	public ushort			TargetID		= 65535;
	public ObjectBase		ObjectBase;
	public bool				HasWork;
}

public class WorkerMgr : MonoBehaviour
{
	/// <summary>
	/// Worker records keyed by worker number; entries in this dictionary are replaced by
	/// UpdateWorkerInfo and SwapWorkerInfo, and the whole dictionary is rebuilt by SetWorkerInfo.
	/// </summary>
	public Dictionary<uint, WorkerObj>				m_DicWorkerInfo		= new Dictionary<uint, WorkerObj>();
	/// <summary>
	/// Spawned creatures keyed by creature ID. One record owns several units (one per hall capacity
	/// slot), and they are linked back to it through m_WorkerNo.
	/// </summary>
	public Dictionary<ushort, WorkerUnitInfo>		m_DicOwnWorkerUnit	= new Dictionary<ushort, WorkerUnitInfo>();
	public Dictionary<ushort, WorkerUnitInfo>		m_DicOtherWorkerUnit	= new Dictionary<ushort, WorkerUnitInfo>();

	/// <summary>
	/// Hall capacity, used as the number of units spawned per worker record; 0 when no hall exists,
	/// so no units are spawned.
	/// </summary>
	public int									m_HallWorkerCount = 0;
	/// <summary>
	/// Set once by UpdateTimer when a cash worker's time runs out, so the run-away pass happens
	/// only once; cleared when a worker is added.
	/// </summary>
	public bool									m_WalkOutWorker = false;

	/// <summary>
	/// Ensures LoadCompleteRemainWork runs only once per load; reset together with the counter on
	/// rebuild and destroy.
	/// </summary>
	public bool									m_LoadCompleteToDo	= false;
	public int									m_LoadCompleteCount	= 0;

	ObjectBase									m_Selected;
    public void OnDestroy()
    {
		m_DicWorkerInfo.Clear();
        m_DicOwnWorkerUnit.Clear();
        m_DicOtherWorkerUnit.Clear();
		m_LoadCompleteToDo	= false;
        m_LoadCompleteCount = 0;
        StopAllCoroutines();
    }


    #region Definition
    #endregion

	#region Behaviour Functions
	#endregion

	#region Public Functions
	/// <summary>
	/// Clears all records and both unit dictionaries before refilling. The records must be filled
	/// before LoadWorkerUnit(true) runs, because it takes its loop count from
	/// m_DicWorkerInfo.Count. Duplicate _WorkerNo values make Dictionary.Add throw.
	/// </summary>
	public void SetWorkerInfo(WorkerObj[] arrInfo)
	{
        m_DicWorkerInfo.Clear();

        m_DicOwnWorkerUnit.Clear();
        m_DicOtherWorkerUnit.Clear();
		m_LoadCompleteToDo	= false;
        m_LoadCompleteCount = 0;

        for (int a = 0; a < arrInfo.Length; ++a)
		{
			m_DicWorkerInfo.Add(arrInfo[a]._WorkerNo, arrInfo[a]);
		}

		if (GameMgr.ProcGame)
			GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();

		LoadWorkerUnit(true);

        GameMgr.PcOwn.StructureUpgradeableCheck();
    }

    /// <summary>
    /// Upserts the record first, so the switch below sees the new state; for Waitdone/Nowaitdone,
    /// WorkDone is called with the structure number just stored.
    /// </summary>
    public void UpdateWorkerInfo(WorkerObjUpdateReason reason, WorkerObj workerinfo)
	{
		if (m_DicWorkerInfo.ContainsKey(workerinfo._WorkerNo))
			m_DicWorkerInfo[workerinfo._WorkerNo] = workerinfo;
		else
			m_DicWorkerInfo.Add(workerinfo._WorkerNo, workerinfo);

        if (GameMgr.ProcGame)
			GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();

        GameMgr.PcOwn.UpdateMovableTargetList();

        switch (reason)
        {
        case WorkerObjUpdateReason.Add:
            // Spawns missing units at the hall gate over time, and re-arms the UpdateTimer
            // run-away pass by clearing m_WalkOutWorker.
            StartCoroutine(AddWorkerUnit());
            m_WalkOutWorker = false;
            GameMgr.Indicator.SendIndicator(IndicatorType.BaseManager, 0, IndicatorMgr.s_ParamString[0] + GameMgr.PcOwn.PcLv);
            break;
        case WorkerObjUpdateReason.BuyCash:
            break;
        case WorkerObjUpdateReason.Build:
		case WorkerObjUpdateReason.Buildstart:
			StructureBase select_struct; //(nowait: 인원수까지 채워서 바로 지어짐/ 에러체크, wait:앞에 다른애가 지워져서 일곤다음 지을애가 바뀔수도 있음)
            //에러는 내지만 일단 업뎃
			if (GameMgr.PcOwn.GetStructure(workerinfo._StructureNo, out select_struct))
				CreateWorkToDo(ToDoKind.Build, select_struct, workerinfo._WorkerNo, false);
			break;
		case WorkerObjUpdateReason.Waitdone:
		case WorkerObjUpdateReason.Nowaitdone:
            WorkDone(m_DicWorkerInfo[workerinfo._WorkerNo]._StructureNo, workerinfo._WorkerNo);
			break;
        }

        GameMgr.PcOwn.StructureUpgradeableCheck();
    }

    //worker order exchange
    public void SwapWorkerInfo(WorkerObj toWorekr, WorkerObj fromWorekr)
    {
        // Both workers must already be known; otherwise nothing changes.
        if (!m_DicWorkerInfo.ContainsKey(toWorekr._WorkerNo) || !m_DicWorkerInfo.ContainsKey(fromWorekr._WorkerNo))
        {
            LogMgr.Warning("WorkerMgr::SwapWorkerInfo", "Worker Not Find");
            return;
        }

        // Ends the from-worker's current job using its stored structure number before that entry
        // is overwritten.
        WorkDone(m_DicWorkerInfo[fromWorekr._WorkerNo]._StructureNo, fromWorekr._WorkerNo);

        m_DicWorkerInfo[toWorekr._WorkerNo] = toWorekr;
        m_DicWorkerInfo[fromWorekr._WorkerNo] = fromWorekr;

        StructureBase select_struct;
        if (GameMgr.PcOwn.GetStructure(toWorekr._StructureNo, out select_struct))
            CreateWorkToDo(ToDoKind.Build, select_struct, toWorekr._WorkerNo, false);

        GameMgr.PcOwn.StructureUpgradeableCheck();
    }

    public WorkerObj GetWorkerInfo(WorkerProperty eProperty)
	{
		// eProperty value 0 selects the worker whose _bDefaultWorker is 1; any other value selects
		// _bDefaultWorker 0. The first match in enumeration order is returned.
		int iType = ((byte)eProperty == 0) ? 1 : 0;

		foreach (KeyValuePair<uint, WorkerObj> obj in m_DicWorkerInfo)
		{
			if (obj.Value._bDefaultWorker == iType)
				return obj.Value;
		}

		return null;
	}

	public WorkerObj GetWorkerInfo(ushort structureNo)
	{
		// Returns the first worker whose _StructureNo equals structureNo, or null if none matches.
		foreach (KeyValuePair<uint, WorkerObj> obj in m_DicWorkerInfo) //몇번째
		{
			if (obj.Value._StructureNo == structureNo)
				return obj.Value;
		}

		return null;
	}

    /// <summary>
    /// Searches in two passes: first cash workers (_bDefaultWorker 0) with at least needTime
    /// seconds left, then non-cash workers regardless of time. Unless BitMask.IsSet reports flag 8
    /// in cashFlag, workers whose _StructureNo is not 65535 are skipped. Example: needTime 300,
    /// with an idle cash worker at 200 seconds and an idle free worker, returns the free worker's
    /// number. Returns 0 when neither pass finds one.
    /// </summary>
    public uint GetDoWorkerNo(uint needTime, byte cashFlag = 0)
    {
        // 남은 워크타임이 충분한 유료일꾼이 있으면 그 번호를 리턴
        // 그러한 일꾼이 없다면, 무료일꾼 리턴
        // 그러한 일꾼마저 없다면 0 리턴

        //[1차 유료일꾼]
        foreach (KeyValuePair<uint, WorkerObj> iter in m_DicWorkerInfo)
        {
            if (iter.Value._bDefaultWorker != 0) continue;		//무료일꾼은 2차 확인
            if (iter.Value._RemainSec < needTime) continue;		//워크타임 원하는시간 이상 아님 패스
            if (!BitMask.IsSet(cashFlag, 8))
            { if (iter.Value._StructureNo != 65535) continue; }	//건설중이면 패스
            return iter.Key;
        }

        //[2차 무료일꾼]
        foreach (KeyValuePair<uint, WorkerObj> iter in m_DicWorkerInfo)
        {
            if (iter.Value._bDefaultWorker == 0) continue;		//유료일꾼은 패스
            if (!BitMask.IsSet(cashFlag, 8))
            { if (iter.Value._StructureNo != 65535) continue; }       //건설중이면 패스
            return iter.Key;
        }

        return 0;
    }


	public bool IsCheckCashWorkerTime(uint needTime)
	{
		//일꾼의 수가 1명이라면 유료일꾼은 없으므로 뺀다.
		if (m_DicWorkerInfo.Count == 1) return true;

		// With cashFlag 0, busy workers are never picked.
		uint no = GetDoWorkerNo(needTime, 0);

		//워크타임이 0이라는 것은 사용 가능한 일꾼이 없을때
		//-> 작업중이지만 반복으로 일감이 있으면 알려줘야 한다.
		if (no == 0)
		{
			// No worker was picked. Returns true only when no idle worker exists at all. If some
			// idle worker exists, it can only be a cash worker short on time, so the result is
			// false.
			if(GetAvailableWorkerCount( 0 ) == 0 )
				return true;

			return false;
		}

		foreach (KeyValuePair<uint, WorkerObj> iter in m_DicWorkerInfo)
		{
			// Only a picked cash worker can fail here, and only if its remaining seconds are below
			// needTime; a picked free worker leaves the result true.
			if (iter.Value._bDefaultWorker == 1) continue;
			if (no != iter.Key) continue;
			if (iter.Value._RemainSec < needTime) return false;
		}

		return true;
	}

	/// <summary>
	/// 일꾼타입에 따른 일꾼번호 반환
	/// </summary>
	public uint GetWorkerNo(WorkerProperty eProperty)
	{
		// Uses the same property-to-flag mapping as GetWorkerInfo(WorkerProperty), returning the
		// key, or 0 if nothing matches.
		int iType = ((byte)eProperty == 0) ? 1 : 0;

		foreach (KeyValuePair<uint, WorkerObj> iter in m_DicWorkerInfo)
		{
			if (iter.Value._bDefaultWorker == iType)
				return iter.Key;
		}

		return 0;
	}

	/// <summary>
	/// With needTime 0, counts idle workers. Otherwise it counts idle free workers plus idle cash
	/// workers with strictly more than needTime seconds left. Example: needTime 60 with an idle
	/// cash worker at 60 seconds and an idle free worker gives 1.
	/// </summary>
	public int GetAvailableWorkerCount(uint needTime) //여분일꾼 구하기( 대기: 0, 수당: 워크타임 )
	{
		//대기
		if (needTime == 0)
			//현재 건설중인 구조물이 없다.
			return m_DicWorkerInfo.Count(x => x.Value._StructureNo == 65535);

        //수당
		int workerCount = 0;
		foreach (KeyValuePair<uint, WorkerObj> iter in m_DicWorkerInfo)
		{
			//건설중이다.
			if (iter.Value._StructureNo != 65535)
				continue;
			
            //유료 일꾼인 경우
            if(iter.Value._bDefaultWorker != 1) {
                if (iter.Value._RemainSec > needTime) {
                    ++workerCount;
                }

            } else ++workerCount;
		}

		return workerCount;
	}

	public bool CanWork(byte reqWoker, uint needTime, out int leftWorker)	//1.해당 일감에 필요한 일꾼수, 2.필요 시간, 3.일이 모자랐을때의 모자라는 수 (특정 건물을 지어도 되는지?)
	{
		// Example: reqWoker 3 with 1 available gives leftWorker 2 and false; with 4 available the
		// value is -1, which is reset to 0 and gives true.
		leftWorker = reqWoker - GetAvailableWorkerCount(needTime);
		if (leftWorker > 0)
			return false;	//부족해

		leftWorker = 0;
		return true;		//충분해
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Own bases spawn units for every record; other players' bases spawn one set. Per record slot
	/// i, j runs over hall capacity. IDs are 40000+j for own units and 41000+j for others, plus 100
	/// for cash, and the race TID is raised by 1000 for cash. Example: own cash worker with
	/// capacity 3 gives IDs 40100 to 40102. IDs already present are skipped, so a repeat call only
	/// adds what is missing.
	/// </summary>
	public void LoadWorkerUnit(bool bOwn)
	{
		int iWorkerCount = 1;
		PcBaseMgr pcMgr = null;
		Dictionary<ushort, WorkerUnitInfo> dicWorkerUnit = null;

		if (bOwn)
		{
			pcMgr = GameMgr.PcOwn;
			dicWorkerUnit = m_DicOwnWorkerUnit;
			iWorkerCount = m_DicWorkerInfo.Count;
		}
		else
		{
			pcMgr = GameMgr.PcOther;
			dicWorkerUnit = m_DicOtherWorkerUnit;
			iWorkerCount = 1;
		}

		pcMgr.UpdateMovableTargetList();

		StructureHall hallStructure = pcMgr.GetHallStructure();
		m_HallWorkerCount = hallStructure ? (int)hallStructure.m_TableLvStat.Capacity : 0;

        for (int i = 0; i < iWorkerCount; ++i)
		{
			bool isCash = false;
			byte byRace = (byte)pcMgr.Race;
			uint workerNo = 41000;

            if (bOwn)
            {
				//일단, 1번 무료일꾼, 2번 유료일꾼으로 온다.
				WorkerObj obj = GetWorkerInfo(i==0? WorkerProperty.Default : WorkerProperty.Cash);
				if (obj == null)
					continue;
				
				workerNo = obj._WorkerNo;
				isCash = obj._bDefaultWorker == 0;
			}

			for (int j = 0; j < m_HallWorkerCount; ++j)
			{
				ushort workerID = (ushort)((bOwn ? 40000 : 41000) + (j));
				uint workerTID = GlobalValue.s_WorkerTID[byRace];

				if (isCash)
				{
					workerID += 100;
					workerTID += 1000;
				}

				if (dicWorkerUnit.ContainsKey(workerID))
					continue;

				CreatureInfo crtInfo = new CreatureInfo();

				List<StructureInfo> structList = new List<StructureInfo>(pcMgr.m_arrStructureInfo);
				// Each unit starts on a randomly chosen eligible structure's grid position.
				var replacePos = FindReplaceTarget(pcMgr, structList);

				crtInfo._ID = workerID;
				crtInfo._TID = workerTID;
				crtInfo._PosX = replacePos.x;
				crtInfo._PosY = replacePos.y;
				crtInfo._PosZ = replacePos.z;
				crtInfo._MasterID = pcMgr.PcNo;

				WorkerUnitInfo unitInfo = new WorkerUnitInfo();
				unitInfo.m_WorkerNo = workerNo;
				// The load finishes asynchronously and reports back through OnLoadCompleteWorker.
				unitInfo.m_WorkerLoad = pcMgr.CreateCreature(crtInfo, OnLoadCompleteWorker);
				dicWorkerUnit.Add(workerID, unitInfo);
			}
		}

        if (bOwn)
        {
            //남아도는 일꾼 비표시 시킴
            int shoudGet = iWorkerCount * m_HallWorkerCount;
            int leftWorker = dicWorkerUnit.Count - shoudGet;
            for (int j = 0; j < leftWorker; ++j)
            {
                ushort workerID = (ushort)((ushort)(40100) + (j));

                if (dicWorkerUnit.ContainsKey(workerID)) continue;
                    
                pcMgr.DeleteCreature(workerID);
            }
        }


        if (bOwn&& GameMgr.ProcGame)
        {
            GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();
        }
    }

    /// <summary>
    /// Coroutine that spawns missing own units at the hall gate with a 0.5 second pause between
    /// spawns, numbering them 40000 + step*100 + i. It uses the s_S_WorkerTID table rather than
    /// s_WorkerTID. It stops early when no hall exists.
    /// </summary>
    public IEnumerator AddWorkerUnit()
	{
		StructureHall hallStructure = GameMgr.PcOwn.GetHallStructure();
		if (null == hallStructure)
			yield break;

		m_HallWorkerCount = (int)hallStructure.m_TableLvStat.Capacity;
		for (int step = 0; step < m_DicWorkerInfo.Count; ++step)
		{
			WorkerObj workerInfo = GetWorkerInfo(step==0? WorkerProperty.Default : WorkerProperty.Cash);
			if (workerInfo == null)
				continue;

			byte byRace = (byte)GameMgr.PcOwn.Race;
			uint workerTID = GlobalValue.s_S_WorkerTID[byRace];
			uint workerNo = workerInfo._WorkerNo;

			for (int i = 0; i < m_HallWorkerCount; ++i)
			{
				ushort workerID = (ushort)((ushort)(40000) + (step * 100) + (i));
				if (m_DicOwnWorkerUnit.ContainsKey(workerID))
					continue;

				CreatureInfo crtInfo = new CreatureInfo();

				crtInfo._ID = workerID;
				crtInfo._TID = workerTID;
				crtInfo._PosX = hallStructure.m_GatePos.x;
				crtInfo._PosY = hallStructure.m_GatePos.y;
				crtInfo._PosZ = hallStructure.m_GatePos.z;
				crtInfo._MasterID = GameMgr.PcOwn.PcNo;

				WorkerUnitInfo unitInfo = new WorkerUnitInfo();
				unitInfo.m_WorkerNo = workerNo;
				unitInfo.m_WorkerLoad = GameMgr.PcOwn.CreateCreature(crtInfo, OnLoadCompleteWorker);
				m_DicOwnWorkerUnit.Add(workerID, unitInfo);

				yield return new WaitForSeconds(0.5f);
			}
		}
		if (GameMgr.ProcGame)
			GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();
	}

	void OnLoadCompleteWorker(GameObject gameObj)
	{
		// The counter is shared by own and other units; it is compared with the size of the
		// dictionary matching the loaded object's m_Own. When they are equal, pending builds are
		// resumed once.
		++m_LoadCompleteCount;

		var objBase = gameObj.GetComponent<ObjectBase>();
		if (null != objBase)
		{
			int workerCount = objBase.m_Own? m_DicOwnWorkerUnit.Count : m_DicOtherWorkerUnit.Count;
			if (!m_LoadCompleteToDo && m_LoadCompleteCount == workerCount)
			{
				m_LoadCompleteToDo = true;
				LoadCompleteRemainWork();
            }
		}
	}

	/// <summary>
	/// For each loaded structure still having build seconds left, finds the worker whose
	/// _StructureNo matches the structure ID and gives it a Build job. Passing true places its
	/// units at a random edge of the structure instead of making them walk there.
	/// </summary>
	public void LoadCompleteRemainWork()
	{
		foreach (KeyValuePair<ushort, ResourceMgr.LoadedObjectStructure> obj in GameMgr.PcOwn.DicStructure)
		{
			var meta = obj.Value;
			if (!meta.m_bLoad)
				continue;

			uint remainSec = meta.m_StructureInfo._BuildRemainSec;
			if (remainSec == 0)
				continue;

			WorkerObj workerInfo = GetWorkerInfo(meta.m_StructureInfo._ID);
			if (workerInfo != null)
				CreateWorkToDo(ToDoKind.Build, meta.m_ObjectBase, workerInfo._WorkerNo, true);
		}
	}

	/// <summary>
	/// Each call takes one second off every cash worker's _RemainSec. When one reaches 0 while
	/// idle, every cash unit (IDs 40100 upward) is flagged m_bRunAway, once until m_WalkOutWorker
	/// is cleared.
	/// </summary>
	public void UpdateTimer()
	{
		foreach (KeyValuePair<uint, WorkerObj> obj in m_DicWorkerInfo)
		{
            WorkerObj worker = obj.Value;

            if (worker._bDefaultWorker == 0)
            {

                if (worker._RemainSec > 0)
                {
                    worker._RemainSec -= 1;
                }
                else if (worker._RemainSec <= 0)
                {
                    
                    if (worker._StructureNo != 65535) continue;

                    if (!m_WalkOutWorker)
                    {
                        m_WalkOutWorker = true;

                        for (int i = 0; i < m_HallWorkerCount; ++i)
                        {
                            CreatureBase creature = null;
                            
                            ushort workerID = 40000;
                            // Hired units are spawned with IDs 40100+i, so the same IDs are used here.
                            workerID = (ushort)(workerID + 100 + i);

                            if (GameMgr.PcOwn.GetCreature(workerID, out creature))
                            {
                                CreatureWorker crtWorker = creature as CreatureWorker;
                                crtWorker.m_bRunAway = true;
                            }
                        }

                        if (GameMgr.ProcGame)
                            GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();

                        // Leaves the loop after the first expired idle worker, since the run-away
                        // pass covers all cash units.
                        break;
                    }
                }
            }
		}
	}

	/// <summary>
	/// 할일을 만들어준다.
	/// 목재/돌 운반이 필요하면 첫 일꾼은 목재, 다음 일꾼은 돌을 운반한다.
	/// </summary>
	public bool CreateWorkToDo(ToDoKind kind, ObjectBase objectBase, uint workerNo, bool startTargetPos = false) //Objectbase : 이건물 짓지뭐
	{
		// Returns false before any work is assigned if no own units exist or the target is null.
		if (m_DicOwnWorkerUnit.Count == 0)
			return false;

		if (null == objectBase )
		{
			LogMgr.Warning("WorkerMgr::CreateWorkToDo", "[WORKER] TargetObject is null!!");
			return false;
		}

		//건설인 경우
		uint sub = 1;
		if (kind == ToDoKind.Gather) //누구를 캐는지
			sub = 0; //채집인 경우 0

		// Selects the level-stat row from TID plus level plus 1 for builds, or plus 0 for
		// gathering. Example: TID 1000 at Lv 2 gives 1003 for Build and 1002 for Gather. A missing
		// row or a ReqWorker of 0 or less returns false.
		uint tableID = objectBase.m_Info._TID + objectBase.m_Info._Lv + sub;
		TableObjectLvStatData lvStatData = GameMgr.TableObjectLvStat.Get(tableID);
		if (null == lvStatData || 0 >= lvStatData.ReqWorker)
        {
            return false;
        }

        // 일감 받을 때 마다 업그레이드 가능 여부를 검사한다.
        GameMgr.PcOwn.StructureUpgradeableCheck();

        if (GameMgr.ProcGame)
			GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();

		// For structures flagged QuickCash, no job is given; the worker's previous job is ended
		// instead and the call returns false. The upgrade check and UI refresh above have already
		// run by then.
		if ( objectBase.IsStructure() && BitMask.IsSet( (int)(objectBase.m_Table.Option), (int)(EFunctionItemFlag.QuickCash)) )
		{
			//킬수 없는 건물을 건축 요청
			//지난 일을 취소한다.
			if (m_DicWorkerInfo.ContainsKey(workerNo))
				WorkDone(m_DicWorkerInfo[workerNo]._StructureNo, workerNo);

			return false;
		}

		StructureBase lastInstalledStructure = objectBase as StructureBase;

		//수레 문제
		bool carryWood = false;
		// Wood hauling needs capacity of at least 2, a wood cost in ReqMoney[1], and another wood
		// resource structure besides the target. Stone works the same way with capacity 3 and
		// ReqMoney[2].
		if (m_HallWorkerCount >= 2 && 0 < lvStatData.ReqMoney[1])
		{
			List<StructureBase> notUsedWoods = null;
			// 목재 소비시) 이 건물 말고 다른 목재 구조물이 있으면 운반
			if (GameMgr.PcOwn.GetStructuresByKindProperty((byte)eFunction.RESOURCE, (uint)EResourceProperty.WOOD, false, out notUsedWoods))
			{
				notUsedWoods.Remove(lastInstalledStructure);
				carryWood = notUsedWoods.Count > 0 ? true : false;
			}
		}

		bool carryStone = false;
        if (m_HallWorkerCount >= 3 && 0 < lvStatData.ReqMoney[2])
        {
            List<StructureBase> notUsedStones = null;
            // 돌 소비시) 이 건물 말고 다른 돌 구조물이 있으면 운반
            if (GameMgr.PcOwn.GetStructuresByKindProperty((byte)eFunction.RESOURCE, (uint)EResourceProperty.STONE, false, out notUsedStones))
            {
                notUsedStones.Remove(lastInstalledStructure); // 리스트에서 해당 건물을 지운다.
                carryStone = notUsedStones.Count > 0 ? true : false; // 지운 이후 개수가 0개보다 큰지 확인하여 운반
            }
        }

        // 지을 건물, 일하고 있는 일꾼, 할 일 넣어주기
        foreach (KeyValuePair<ushort, WorkerUnitInfo> iter in m_DicOwnWorkerUnit)
        {
            var obj = iter.Value;
            // Skips units that are unloaded, lack a transform, are inactive, or belong to another
            // worker.
            if (!obj.m_WorkerLoad.m_bLoad) continue;
            if (obj.m_WorkerLoad.m_ObjectBase == null || obj.m_WorkerLoad.m_ObjectBase.m_Transform == null
                || !obj.m_WorkerLoad.m_GameObject.activeInHierarchy) continue;
            if (obj.m_WorkerNo != workerNo) continue;

            ToDo td = new ToDo();
            td.Kind = kind;
            td.TargetID = objectBase.m_Info._ID;
            td.ObjectBase = objectBase;
            td.HasWork = true;

            // The first matching unit reached hauls wood and the next hauls stone; each flag is
            // cleared once used, so any remaining units get the requested kind.
            if (carryWood)
            {
                td.Kind = ToDoKind.CarryWood;
                carryWood = false;
            }
            else if (carryStone)
            {
                td.Kind = ToDoKind.CarryStone;
                carryStone = false;
            }

            CreatureWorker worker = obj.m_WorkerLoad.m_ObjectBase as CreatureWorker;
            worker.WorkStart(td);
            if (startTargetPos) worker.SetPos(objectBase.GetRandEdgePos(false));
        }
        return true;
    }

    /// <summary>
    /// Calls WorkEnd on every loaded, active unit whose m_WorkerNo equals workerNo; structureNo
    /// plays no part in the selection. It then rechecks upgrades and refreshes the UI.
    /// </summary>
    public void WorkDone(ushort structureNo, uint workerNo = 0)
	{
		foreach (KeyValuePair<ushort, WorkerUnitInfo> iter in m_DicOwnWorkerUnit)
		{
			var obj = iter.Value;

			if (!obj.m_WorkerLoad.m_bLoad)
				continue;

			if (obj.m_WorkerLoad.m_ObjectBase == null ||
				obj.m_WorkerLoad.m_ObjectBase.m_Transform == null || 
				!obj.m_WorkerLoad.m_GameObject.activeInHierarchy)
				continue;

			if (obj.m_WorkerNo != workerNo)
				continue;

			CreatureWorker worker = obj.m_WorkerLoad.m_ObjectBase as CreatureWorker;

			worker.WorkEnd();
		}

        // 일감을 끝낼때 마다 업그레이드 가능여부를 검사한다.
        GameMgr.PcOwn.StructureUpgradeableCheck();

		if (GameMgr.ProcGame)
			GameMgr.ProcGame.m_MainUI.RefreshUsableWorkerCount();
	}
	#endregion

	#region Private Functions
	/// <summary>
	/// Drops structures with no table row or with any of the HardWall, QuickCash, VertiWall,
	/// HoriWall or FirstObj option flags. It picks one of the remaining structures at random
	/// (Random.Range excludes the upper bound) and returns its grid position as world coordinates.
	/// It returns Vector3.zero when none qualify.
	/// </summary>
	private Vector3 FindReplaceTarget( PcBaseMgr pcBaseMgr, List<StructureInfo> structureList)
	{
		List<StructureInfo> list = new List<StructureInfo>();
		for (int i = 0; i < structureList.Count; ++i)
		{
			TableObjectData data = GameMgr.TableObject.Get(structureList[i]._TID);
			if (data == null)
				continue;

			if (BitMask.IsSet((int)data.Option, (int)(EFunctionItemFlag.HardWall)))  //이중문  0x1   bits:0
				continue;
			if (BitMask.IsSet((int)data.Option, (int)(EFunctionItemFlag.QuickCash))) //모달창으로 이유려줌  0x2  bits:1
				continue;
			if (BitMask.IsSet((int)data.Option, (int)(EFunctionItemFlag.VertiWall))) //세로울타리(울타리는 ?~6)  0x4  bits:2
				continue;
			if (BitMask.IsSet((int)data.Option, (int)(EFunctionItemFlag.HoriWall))) //가로울타리(울타리는 7~12) 0x8  bits:3
				continue;
			if (BitMask.IsSet((int)data.Option, (int)(EFunctionItemFlag.FirstObj))) //중문   0x20  bits:5
				continue;

			list.Add(structureList[i]);
		}

		if (list.Count == 0)
		{
			LogMgr.Warning("WorkerMgr::FindReplaceTarget", "Invalid Replace Target Position!!!");
			return Vector3.zero;
		}

		int index = Random.Range(0, list.Count);
        TableObjectData dateData = GameMgr.TableObject.Get(list[index]._TID);
        if (dateData == null)
			return Vector3.zero;

        return GameMgr.Build.ConvertGridToCoord(list[index]._IdxX, list[index]._IdxZ, dateData.GridX, dateData.GridZ);
	}

    private void Unselected()
	{
		if (m_Selected)
			m_Selected.m_bSelected = false;
	}

	/// <summary>
	/// Clears the previous object's selected flag first. A null argument only clears it and keeps
	/// the old reference in m_Selected.
	/// </summary>
	public void OnSelected(ObjectBase selected)
	{
		Unselected();
		if (selected != null)
		{
			m_Selected = selected;
			m_Selected.m_bSelected = true;
		}
	}

	/// <summary>
	/// Only loaded workers that currently have work are notified that a structure was moved.
	/// </summary>
	public void OnStructureMoveCompleted(ushort objectID)
	{
		foreach (KeyValuePair<ushort, WorkerUnitInfo> iter in m_DicOwnWorkerUnit)
		{
			var obj = iter.Value;

			if (!obj.m_WorkerLoad.m_bLoad)
				continue;

			if (obj.m_WorkerLoad.m_ObjectBase == null)
				continue;

			CreatureWorker worker = obj.m_WorkerLoad.m_ObjectBase as CreatureWorker;

			if (null != worker && worker.HasWork())
				worker.OnStructureMoveCompleted(objectID);
		}
	}

	/// <summary>
	/// Toggles every loaded own unit; units of other players are not affected.
	/// </summary>
	public void SetActiveWorkers(bool active)
	{
		foreach (KeyValuePair<ushort, WorkerUnitInfo> iter in m_DicOwnWorkerUnit)
		{
			var obj = iter.Value;

			if (!obj.m_WorkerLoad.m_bLoad)
				continue;

			if (obj.m_WorkerLoad.m_ObjectBase == null)
				continue;

			obj.m_WorkerLoad.m_ObjectBase.SetActive(active);
		}
	}
	#endregion
}
