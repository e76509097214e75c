/*
 * Runs a training camp that stores trained units and shows them standing at attach points. The
 * units' object IDs run consecutively after a drop-ship ID. PostInit assigns that ID one frame
 * after LoadComplete, so GetCreatureID and every storage method read it only after that.
 * UpdateStorageCreatures shows or creates units up to the stored count and hides leftovers.
 * GetStorageMaxCount bounds the clear, battle and full-check loops. Boosting a running training
 * job opens a cash prompt, and its callback zeroes the job's remaining time.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StructureCamp : StructureBase
{
	/// <summary>
	/// Base ID for stored units; slot i uses m_DropShipID + i + 1.
	/// </summary>
	public UInt16           m_DropShipID;

    //=========================================================================================
    public StructureCamp()
    {
    }

    //=========================================================================================
    public override bool    LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        m_eSelectMenuType   = SelectMenuType.ThreeBtn;
        m_eActionType       = ActionType.Train;

        // Only the owner's camps in game mode, and not UI preview objects, are positioned and
        // wired to storage.
        if (m_Own && GameMgr.IsGameMode() && m_b3DUIObject==false)
        {
            Vector3 pos;
            Quaternion rot;

            // Moves the camp to the assemble-troops point for this structure ID and its X index
            // plus one.
            GameMgr.Terrain.GetAssembleTroops(GameMgr.PcOwn.GetAssembleTroopsPos(info._ID, m_StructureInfo._IdxX + 1), 
                out pos, out rot);

            m_Transform.localPosition = pos;

            // Temporary build IDs get no storage, registration or drop ship.
            if (!GameMgr.Build.IsTempID(m_StructureInfo._ID))
            {
                // Creates an empty storage record on first load so later storage calls find one.
                StorageInfo kInfo   = GameMgr.PcOwn.GetStructureStorage(m_StructureInfo._ID);
                if (kInfo == null)
                {
                    StructureStorage kStorage = new StructureStorage();
                    kInfo = GameMgr.PcOwn.AddStructureStorage(m_StructureInfo._ID, kStorage, false);
                }

                // Camps still under construction are not registered as training camps.
                if (IsConstructing() == false)
                {
                    GameMgr.PcOwn.RegisterStructureCamp(m_StructureInfo._ID);
                }

                if (isActiveAndEnabled)
                {
                    // Coroutines need an active component, so an inactive camp keeps m_DropShipID
                    // at its default.
                    StartCoroutine(PostInit(kInfo.m_GroupIndex, m_Table.AddObjectTID));
                }
            }
        }
        return true;
    }

    //=========================================================================================
    System.Collections.IEnumerator PostInit(byte groupIdx, uint tid)
    {
        // Waits one frame before touching the drop ship.
        yield return null;

        // CYCLOP-race owners only receive a generated ID; other races get a battle drop ship
        // created.
        if (GameMgr.PcOwn.Race != RaceType.CYCLOP)
        {
            m_DropShipID = GameMgr.PcOwn.CreateBattleDropShip(groupIdx, tid);
        }
        else
        {
            m_DropShipID = GameMgr.PcOwn.GenerateDropShipID(groupIdx, false);
        }
    }

    //=========================================================================================
    public override void OnDestroy()
    {
        base.OnDestroy();
    }

	public override void OnEnable()
	{
		base.OnEnable();

        CreatureBase creature;
		// Enabling the camp hides the drop-ship creature if one exists for m_DropShipID.
		if (GameMgr.PcOwn.GetCreature(m_DropShipID, out creature))
		{
			creature.SetActive(false);
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

    //=========================================================================================
    protected override void InitSelectMenuEvent()
    {
        base.InitSelectMenuEvent();

        // Binds ActionBtn to DoAction and the boost panel's CancelBtn to DoCancel by method name.
        UIMgr.RegisterBtnEvent(this,
            "DoAction",
            m_StructureHUD.m_refStructureSelect_Normal,
            "ActionBtn",
            true);

        UIMgr.RegisterBtnEvent(this,
            "DoCancel",
            m_StructureHUD.m_refSelect_Boost_TwoBtn,
            "CancelBtn",
            true);
    }

    protected override void InitAdditionalObjectAttachFn()
    {
        // Only owned camps get the upgradeable-mark attach function.
        if( m_Own )
        m_fnCoAttach[(int)AdditionalObjectType.UpgradeableMark] = AttachAdditionalObjectUpgradableMark;
    }

    //=========================================================================================
    public override void DoAction()
    {
        base.DoAction();

        bool isJobDone = true;
        // With no job recorded, training is treated as done. Otherwise the job's IsDone decides.
        if (GameMgr.PcOwn.IsStructureJobInfo(m_StructureInfo._ID))
        {
            JobInfo jobInfo;
            GameMgr.PcOwn.GetStructureJobInfo(m_StructureInfo._ID, out jobInfo);

            isJobDone = jobInfo.IsDone();
        }
        
        // The unit list opens only when training is not in progress. During the STAGE_1 tutorial,
        // opening it also advances the unit-training step.
        if (isJobDone)
        {
            GameMgr.UI.Open("UICreatureList", m_StructureInfo._ID);

            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.STAGE_1)
                == true)
            {
                GameMgr.Tutorial.SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.DoTraining);
            }
        }
    }

    //=========================================================================================
    public override void DoBoost()
    {
        base.DoBoost();

        JobInfo jobInfo;
        // Boost applies only while the camp is Working and a job exists for it.
        if (m_eStatus == StructureStatus.Working && GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo))
        {
            TableObjectData structureTable = GameMgr.TableObject.Get(jobInfo.m_StructureJob._Tid);
            if (structureTable == null)
                return;

            int lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.CHARACTER, jobInfo.m_StructureJob._Tid);
            // The level-stat row key is the unit TID plus its upgrade level, e.g. TID 1000 at
            // level 3 reads row 1003.
            TableObjectLvStatData tableLvStat = GameMgr.TableObjectLvStat.Get((uint)(jobInfo.m_StructureJob._Tid + lv));

            uint cashCost = 0;
            uint needHour = 0;

            // Total time is per-unit BuildTime times the job's unit count. The remaining seconds
            // are converted into cash cost and hours.
            GameMgr.Money.GetNeedCashAmountTime(jobInfo.m_StructureJob._RemainSec, tableLvStat.BuildTime * jobInfo.m_StructureJob._Cnt, out cashCost, out needHour, 
                1);

            string content = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_TRAIN",
                UIMgr.MakeCommaNum(needHour),
                UIMgr.GetString(structureTable.Name));

            // The cost and hours travel with the dialog and return in the Btn parameter to
            // MsgCB_ConfirmBoostConstruction.
            MessageBox.Param msgParam = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST",
                content,
                cashCost,
                needHour,
                MsgCB_ConfirmBoostConstruction);

            GameMgr.Message.MessageBoxUI(msgParam);
        }
    }
	   
    //=========================================================================================
    void OnLoadCompleteCampUnit(GameObject gameObject)
    {
        // Newly loaded stored units get their collider disabled, matching the reuse path in
        // UpdateStorageCreatures.
        CreatureBase creature = gameObject.GetComponent<CreatureBase>();
        if (creature.m_Collider)
	    {
	    	creature.m_Collider.enabled = false;
		}
    }

    //=========================================================================================
    public void UpdateStorageCreatures(StorageInfo kInfo)
    {
        uint storageCount = kInfo.m_Storage._Cnt;
        // Attach points come from a child named after the stored count, e.g. 3 units use
        // Root/Attach_3 with children 1, 2 and 3. If that node is missing, nothing changes,
        // including m_LoadCnt.
        Transform attach = m_Transform.Find(string.Format("Root/Attach_{0}", storageCount.ToString()));
        if (!attach)
            return;

        //현재 저장량만큼 유닛 생성
        for (uint i = 0; i < storageCount; i++)
        {
            Vector3 pos = attach.Find((i + 1).ToString()).position;

            ushort creatureID = GetCreatureID(i);

            CreatureBase creature;
            // An existing unit is reset to visible, full HP, no collider, zero navmesh offset,
            // fixed 90° yaw and Idle.
            if (GameMgr.PcOwn.GetCreature(creatureID, out creature))
            {
                creature.SetActive(true);
                creature.SetAlpha(1.0f);

                creature.m_nHP = creature.m_StatPoint.GetMaxHP();

                creature.m_fShowHPTime = 0;
                creature.m_Collider.enabled = false;
                if (creature.m_CompNavMesh)
                    creature.m_CompNavMesh.NavMeshBaseOffset(0.0f);
                creature.SetPos(pos);
                creature.m_Transform.localRotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);

                if (creature.m_FSMSystem.CurrentStateID != CreatureState.Idle)
                    creature.m_FSMSystem.PerformTransition(CreatureState.Idle);
            }
            else
            {
                // A missing unit is created asynchronously at the attach point with the storage
                // TID and the owner's upgrade level.
                CreatureInfo info = new CreatureInfo();
                info._ID = creatureID;
                info._TID = kInfo.m_Storage._Tid;
                info._ParentID = m_Info._ID;
                info._Lv = (byte)GameMgr.PcOwn.GetUpgradeLv(UpgradeType.CHARACTER, kInfo.m_Storage._Tid);
                info._PosX = pos.x;
                info._PosY = pos.y;
                info._PosZ = pos.z;
                info._MasterID = GameMgr.PcOwn.PcNo;

                GameMgr.PcOwn.CreateCreature(info, OnLoadCompleteCampUnit);
            }
        }

        // Extras are hidden up to the larger of capacity divided by unit cost or the last load
        // count, so units from a larger earlier load are hidden too. A zero unit cost gives no
        // capacity-based count, as in GetStorageMaxCount.
        uint maxCount = (kInfo.m_CreatureCost == 0) ? 0 : m_TableLvStat.Capacity / kInfo.m_CreatureCost;
        //최대 저장량이 현재 저장량보다 작을 경우 처리
        if (kInfo.m_LoadCnt > maxCount)
            maxCount = kInfo.m_LoadCnt;

        // Hides slots from the stored count up to the bound, e.g. storage 2 and bound 6 hides IDs
        // for slots 2 to 5.
        for (uint i = storageCount; i < maxCount; i++)
        {
            ushort creatureID = GetCreatureID(i);
            CreatureBase creature;

            if (GameMgr.PcOwn.GetCreature(creatureID, out creature))
            {
                creature.SetActive(false);
            }           
        }
        
        // Recording this count makes the next call hide units from this load even if capacity has
        // since dropped.
        kInfo.m_LoadCnt = storageCount;
    }

    //=========================================================================================
    public void ClearStorageUnits()
    {
        // Deletes by computed ID for every slot up to the bound, whether or not a unit exists
        // there.
        uint maxCount = GetStorageMaxCount();
        for (uint i = 0; i < maxCount; i++)
        {
            GameMgr.PcOwn.DeleteCreature(GetCreatureID(i));
        }
    }

    //=========================================================================================
    public uint GetStorageMaxCount()
    {
        StorageInfo info = GameMgr.PcOwn.GetStructureStorage(m_StructureInfo._ID);
        if (info == null)
            return 0;
        // Returns zero for a missing storage or a zero unit cost, so callers' loops run zero
        // times.
        if (info.m_CreatureCost == 0)
            return 0;
        // Integer division; e.g. capacity 20 and cost 3 give 6. A last load count of 8 raises the
        // result to 8.
        uint maxCount = m_TableLvStat.Capacity / info.m_CreatureCost;
        return (info.m_LoadCnt > maxCount) ? info.m_LoadCnt : maxCount;
    }

    //=========================================================================================
    public ushort GetCreatureID(uint idx)
    {
        // The sum is truncated to 16 bits, e.g. m_DropShipID 100 and idx 2 give 103.
        return (ushort)(m_DropShipID + idx + 1);
    }

	//=========================================================================================
	public bool	IsFullCreateCreature()
	{
		uint maxCount = GetStorageMaxCount();
		// Zero slots counts as not full. Otherwise every slot's unit must exist.
		if (maxCount == 0)
			return false;
		for (uint i = 0; i < maxCount; i++)
		{
			ushort creatureID = GetCreatureID(i);
			CreatureBase creature;

			if (!GameMgr.PcOwn.GetCreature(creatureID, out creature))
			{
				return false;
			}
		}
		return true;
	}

    //=========================================================================================
    public void InitUnitBattle(bool bBattle)
    {
		// Entering battle hides stored units and re-enables their colliders. Leaving clears the
		// battle flag and load count.
		if (bBattle)
		{
			uint maxCount = GetStorageMaxCount();
			for (uint i = 0; i < maxCount; i++)
			{
				ushort creatureID = GetCreatureID(i);
				CreatureBase creature;

				if (GameMgr.PcOwn.GetCreature(creatureID, out creature))
				{
					creature.SetActive(false);
					creature.m_Collider.enabled = true;
				}
			}
		}
		else
		{
			var kInfo = GameMgr.PcOwn.GetStructureStorage(m_StructureInfo._ID);
			if (kInfo != null)
			{
				kInfo.m_BattleStart = false;
				kInfo.m_LoadCnt = 0;
			}
		}
    }

    //=========================================================================================
    void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        uint cashCost = 0;
        uint needHour = 0;

        if (_param != null)
        {
            object[] arrType = null;
            // Index 0 carries the cash cost and index 1 the hours, as passed by DoBoost.
            if (_param.TryGetValue(MessageMgr.ParamType.Btn, out arrType))
            {
                if (arrType[0] != null)
                    cashCost = Convert.ToUInt32(arrType[0]);
                if (arrType[1] != null)
                    needHour = Convert.ToUInt32(arrType[1]);
            }
        }

        // needHour is the value given to the cash check.
        if (GameMgr.Money.IsHavingEnoughCash(needHour))
        {
            JobInfo jobInfo;
            if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out jobInfo))
            {
                // Zeroing the remaining time and updating with CashUseFlag.Use finishes the job
                // with cash.
                jobInfo.m_StructureJob._RemainSec = 0;
                SetStructureJobUpdateTime(jobInfo.m_StructureJob, CashUseFlag.Use);
            }
        }
        else
        {
            // 캐쉬샵 이동
            GameMgr.ProcGame.OpenCashshopUI(true);
        }
    }
}
