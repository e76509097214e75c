/*
 * Computes a gate point from the tower's collider and, while it is selected, shows a time limit in
 * the HUD label: either a countdown to m_DestroyTime, built from the remaining seconds, or a total
 * taken from the level-stat table. IsTableTime chooses between them; LoadComplete sets it when no
 * remaining seconds are given, and Update recomputes it from isStartTimeLimit every frame while
 * selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StructureAncientTower : StructureBase 
{
	public Vector3			m_GatePos = Vector3.zero;		//성문 위치
	public DateTime			m_DestroyTime
	{
		get;
		private set;
	}
	bool					IsTableTime;
	/// <summary>
	/// Shared fallback total of 0 seconds when no matching table row is found.
	/// </summary>
	static int				m_sDefTimeSec = 0;

	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		if (!base.LoadComplete(info, table, bNew))
			return false;

		m_eSelectMenuType = SelectMenuType.TwoBtn;

		if (m_Collider) // 성문위치 계산
		{
			Bounds bounds = m_Collider.bounds;
			Vector3 min = bounds.min;
			Vector3 max = new Vector3(bounds.max.x, min.y, min.z);
			// Midpoint of the bounds' bottom edge on the min-Z face: min (0,0,0) and max (4,2,4)
			// give (2,0,0).
			m_GatePos = (min + max) * 0.5f;
		}

		if (m_StructureInfo._DeletedRemainSec > 0) // 처음에 만들어 질때는 지워진 시간이 입력안되어 있기떄문에 0보다 큰 경우에만 설정한다.
		{
			// Remaining seconds become an absolute UTC deadline at load time.
			m_DestroyTime = DateTime.UtcNow.AddSeconds(m_StructureInfo._DeletedRemainSec);
		}
		else
		{
			IsTableTime = true; // 시간이 없으면 Table 사용
		}
			
		UpdateStatus(StructureStatus.Normal, false);
		return true;
	}

	protected override void InitSelectMenuEvent()
	{
		base.InitSelectMenuEvent();

		UIMgr.RegisterBtnEvent(this, "DoDelete", m_StructureHUD.m_refStructureSelect_Normal, "CancelBtn", true);
	}

	protected override void RefreshHUDStatus()
	{
		UpdateUpgradeBtn();
		if (m_StructureHUD != null && m_bSelected) // 갱신 처리
		{
			int nLv = 0;
			int nTotalTimeSec = m_sDefTimeSec;	

			if (IsTableTime) // Table 사용
			{
				TableObjectLvStatData tblLvStat = null;

				List<StructureInfo> lstInvisibleStructure = GameMgr.PcOwn.m_InvisibleStructureList;
				for (int ii = 0; ii < lstInvisibleStructure.Count; ii++)
				{
					if (lstInvisibleStructure[ii]._TID.Equals(m_StructureInfo._TID) == false)
						continue;

					// The key is TID plus the listed level; if several entries match, the last one
					// with a row wins and its Output becomes the total seconds shown.
					tblLvStat = GameMgr.TableObjectLvStat.Get(m_StructureInfo._TID + lstInvisibleStructure[ii]._Lv);
					if (tblLvStat == null)
						continue;

					nLv = lstInvisibleStructure[ii]._Lv;
					nTotalTimeSec = (int)tblLvStat.Output;
				}
			}

			// Uses the tower's own level, or the level found above when its own is 0.
			m_StructureHUD.m_refStructureSelect_NameLabel.text = UIMgr.MakeLvName(m_Info._Lv == 0 ? nLv : m_Info._Lv, UIMgr.GetString(m_Table.Name));
			if (IsTableTime) // Table 사용
				m_StructureHUD.m_refStructureSelect_LevelLabel.text = UIMgr.GetString("MSG_ANCIENT_LIMITTIME") + UIMgr.MakeTimeString(nTotalTimeSec, 2, false, false);

			SetHUDOption();
		}
	}

	public override void Update()
	{
		base.Update();

		if (false == m_bSelected)
			return;

		// Rechecked every frame while selected, so the label can switch between table time and
		// countdown.
		IsTableTime = !isStartTimeLimit();

		if (IsTableTime) // Table 사용
			return;

		// MinValue means no deadline was set at load, so it is set here the first time the
		// countdown needs it.
		if (m_DestroyTime == DateTime.MinValue)
		{
			m_DestroyTime = DateTime.UtcNow.AddSeconds(m_StructureInfo._DeletedRemainSec);
		}

		TimeSpan span = m_DestroyTime - DateTime.UtcNow;
		m_StructureHUD.m_refStructureSelect_LevelLabel.text = UIMgr.GetString("MSG_ANCIENT_LIMITTIME") + UIMgr.MakeTimeString(span, 2, false, false);
	}

	/// <summary>
	/// True selects the live countdown and false the table time; the checks run in order and the
	/// first match decides.
	/// </summary>
	bool isStartTimeLimit()
	{
		// 건물을 짓기전에는 Table 사용
		if (GameMgr.ProcGame.m_StepCurr.Equals(ProcGame.Step.BuildMode))
			return false; 

		// 정상적으로 건설된 것이라고 판단
		if (m_StructureInfo._IdxX != 0 || m_StructureInfo._IdxZ != 0)
			return true;

		// 이전에 타워가 파괴된 기록이 없으면 Table 사용
		if (m_StructureInfo._DeletedRemainSec == 0)
			return false; 

		List<StructureInfo> lstInvisibleStructure = GameMgr.PcOwn.m_InvisibleStructureList;
		for (int ii = 0; ii < lstInvisibleStructure.Count; ii++)
		{
			if (lstInvisibleStructure[ii]._ID.Equals(m_StructureInfo._ID) == false)
				continue;

			if (lstInvisibleStructure[ii]._TID.Equals(m_StructureInfo._TID) == false)
				continue;

			return false; // 건설중(파괴된 이력이 있는 보이지 않는 구조물.		새벽까지 기다려야 한다.)
		}

		StructureBase kStructure = null;
		if (false == GameMgr.PcOwn.GetStructure(m_StructureInfo._ID, out kStructure))
			return false; // 없어진 상태(새벽까지 기다려야 한다.)

		return true; // 정상적으로 건설된 것이라고 판단.
	}
}
