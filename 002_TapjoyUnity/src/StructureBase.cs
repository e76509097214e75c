using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;

/// <summary>
/// Extends ObjectBase; the attach, HUD, select-menu and Do* members are virtual, and the status in
/// m_eStatus gates most of the behaviour in this class.
/// </summary>
public class StructureBase : ObjectBase
{
	// Define
	public enum StructureStatus
	{
		Normal,
		Building,
		Upgrading,
		Working,
		Destroyed,
		//
		Max,
	}

	/// <summary>
	/// Values index m_AdditionalObjects and m_fnCoAttach, both sized by Max, so a new type has to
	/// be added before Max.
	/// </summary>
	public enum AdditionalObjectType
	{
		GroundTile,
		Working,
		Destroyed,
		UpgradeableMark,
		//
		Max,
	}

	/// <summary>
	/// Bit flags combined in m_eUpgradeFalseReason by IsUpgradeable; Success is 0, meaning no bit
	/// is set, so any single reason blocks an upgrade.
	/// </summary>
	public enum UpgradeFalseReason
	{
		Success			= 0x00,
		NotEnoughMoney	= 0x01,
		NotEnoughWorker	= 0x02,
		NotEnoughPcLevel = 0x04,
		NotEnoughHallLevel = 0x08,
		Working			= 0x10,
		AlreadyMaxLevel	= 0x20,
		NotSupportUpgrade = 0x40,
		NewStructure = 0x80,
	}

	/// <summary>
	/// Chooses which shared select-menu object InitSelectMenu uses; each value maps to the ProcGame
	/// select UI with that many buttons.
	/// </summary>
	public enum SelectMenuType
	{
		OneBtn,
		TwoBtn,
		ThreeBtn,
		FourBtn,
		//
		Max,
	}

	/// <summary>
	/// Order matters: InitSelectMenu compares these numerically, and values below BasicAction
	/// (None, Money, Train) choose the two-button boost panel.
	/// </summary>
	public enum ActionType
	{
		None	 	= 0,
		Money,
		Train,
		BasicAction,
		HeroSelect,
		Guild,
		AncientTowerLab,
	}

	// Struct Base
	protected delegate void CoAttach(bool bShow, bool bForce);

	// Variable
	public const float SHAKE_TIME = 0.2f;
	/// <summary>
	/// SetShake multiplies its inputs by SHAKE_DIST for the offset range and by SHAKE_TIME for the
	/// jitter phase, and UpdateShake picks a new random offset every SHAKE_TICK_TIME seconds;
	/// SetRevival also uses SHAKE_TICK_TIME as a 0.01 factor.
	/// </summary>
	public const float SHAKE_DIST = 0.05f;
	public const float SHAKE_TICK_TIME = 0.01f;
	
	/// <summary>
	/// m_ShakeTime counts down the jitter phase, m_ShakeEndTime the settle phase that follows it,
	/// and m_ShakeTickTime the wait before the next random offset.
	/// </summary>
	private float m_ShakeDistX = 0.0f;
	private float m_ShakeDistZ = 0.0f;
	private float m_ShakeTime = 0.0f;
	private float m_ShakeEndTime = 0.0f;
	private float m_ShakeTickTime = 0.0f;

	/// <summary>
	/// Action kinds for the first and second action buttons of the select menu; ShowSelectMenu
	/// passes both to InitSelectMenu, and LoadComplete resets the first to None.
	/// </summary>
	public ActionType 				m_eActionType = ActionType.None;
	public ActionType 				m_eActionType2 = ActionType.None;
	/// <summary>
	/// Filled by GetStructureJobInfo in DoCancel and read later by GetJobTargetName and
	/// MsgCB_ConfirmCancelJob, so the cancel callback acts on the job found when the box was
	/// opened.
	/// </summary>
	public JobInfo					m_JobInfo = null;
	public StructureExecStateHUD	m_ExecHUD = null;
	protected bool					m_bUpgradableHUD = false;

	/// <summary>
	/// True while RecoveryStructure is running, so OnEnable can finish the status change if the
	/// object was disabled part way through.
	/// </summary>
	private bool					m_bRecoveryDirect = false;
	/// <summary>
	/// Persistent bit set rebuilt in place by IsUpgradeable; UpdateUpgradeBtn reads its
	/// AlreadyMaxLevel bit.
	/// </summary>
	public UpgradeFalseReason		m_eUpgradeFalseReason = UpgradeFalseReason.Success;

	public StructureInfo			m_StructureInfo = null;
	public TableSoundStructureData	m_TableSoundStructureData = null;
	/// <summary>
	/// Set when a unit, skill, hero or tower job reaches zero seconds and cleared while such a job
	/// is still running.
	/// </summary>
	public bool						m_bSendCreatureBuildComplete = false;
	public bool						m_bSendGlobalBuffUpgradeComplete = false;
	/// <summary>
	/// Job count last reported by ProcessUnitTrainJob; a finish packet is sent only when the job's
	/// _Cnt differs from this value.
	/// </summary>
	public uint						m_uSendCreatureBuildCount = 0;

	/// <summary>
	/// Remaining and full duration of the current job in seconds, set by the Process*Job handlers
	/// for the working bar.
	/// </summary>
	public uint						m_uWorkingTime = 0;
	public uint 					m_uWorkingBaseTime = 0;

	/// <summary>
	/// Set in LoadComplete for mines and ancient towers; IsUpgradeable turns it into the
	/// NotSupportUpgrade bit.
	/// </summary>
	public bool						m_bNotSupportUpgradeMenu = false;

	/// <summary>
	/// Cached result of the last RefreshUpgradeableMark call.
	/// </summary>
	public bool						m_bIsUpgradeable = false;   
	/// <summary>
	/// Visibility flags read every frame by UpdateHUD and IsUpdateHUDPos; changing a flag is enough
	/// to change what the HUD shows.
	/// </summary>
	public bool						m_bShowStructureBuildConfirmMenu = false; 
	public bool						m_bShowStructureActionBtn = false;
	public bool						m_bShowSelect_Name = false;
	/// <summary>
	/// Two option rows of the select HUD; SetHUDOption fills row 0 for other players' structures
	/// and UnSelect clears both.
	/// </summary>
	public bool[]					m_bShowSelect_Option = new bool[2];
	public bool						m_bShowSelect_Boost = false;
	public bool						m_bShowSelect_Normal = false;
	public bool						m_bShowBuildBar = false;
	public bool						m_bShowWorkingBar = false;
	public StructureHUD				m_StructureHUD = null;

	// Additional objects
	public GameObject[]				m_AdditionalObjects = new GameObject[(int)AdditionalObjectType.Max];
	/// <summary>
	/// Per-type creator callbacks filled by InitAdditionalObjectAttachFn; a null slot means that
	/// object type is never created for this structure.
	/// </summary>
	protected CoAttach[]			m_fnCoAttach = new CoAttach[(int)AdditionalObjectType.Max];

	// Effect
	public GameObject				m_StructureProp = null;
	public GameObject				m_StructureGrid = null;
	public MeshRenderer				m_GridRenderer = null;
	public GameObject				m_ModelObject = null;
	/// <summary>
	/// Added only for non-walkable structures in InitCollisionInfo; carving is then switched on and
	/// off by recovery, destruction and the trigger callbacks.
	/// </summary>
	public NavMeshObstacle			m_NavObstacle = null;
	/// <summary>
	/// Looping smoke shown at or below half HP; created and recycled only through ShowBrokenEffect.
	/// </summary>
	public EffectMgr.EffectLoad		m_BrokenEffect = null;
	/// <summary>
	/// Unit count used for training time when nonzero; ProcessUnitTrainJob resets it to 0 when a
	/// job has made no progress yet.
	/// </summary>
	public uint						m_NeedCreatures = 0;

	// Collider
	public Vector3					m_ColliderSize = new Vector3();
	/// <summary>
	/// Normal and selected trigger sizes, both computed in InitCollisionInfo and swapped by
	/// ChangeColliderSize.
	/// </summary>
	public Vector3					m_SelectedColliderSize = new Vector3();
	
	// Shake
	private Vector3					m_ShakePos = Vector3.zero;
	/// <summary>
	/// Sum of every offset added to the model during the jitter phase; used to bias new offsets
	/// back toward the start and to move the model back in the settle phase.
	/// </summary>
	private Vector3					m_ShakeDeltaPos = Vector3.zero;

	// Trnasform
	private Vector3					m_OriginScale = new Vector3();
	/// <summary>
	/// Transform recorded in LoadComplete before any mirroring, so the unmirrored pose can be
	/// restored on a later load.
	/// </summary>
	private Quaternion				m_OriginRot = new Quaternion();

	// Event
	public SelectMenuType m_eSelectMenuType = SelectMenuType.TwoBtn;
	/// <summary>
	/// True means no build-end packet is pending; SetBuildTime clears it when a timer starts and
	/// SendBuildEndPacket sets it after sending, so the packet goes out once.
	/// </summary>
	public bool				m_bSendBuildComplete = true;
	/// <summary>
	/// Starts at Max, which matches no real state, so the first UpdateStatus call from
	/// OnLoadComplete always runs.
	/// </summary>
	public StructureStatus	m_eStatus = StructureStatus.Max;

	// StructureEventHelper
	public EventStructure			m_EventStructure = null;

	// StructureEffect
	public StructureEffect			m_StructureEffect = null;
	
	// Scaling
	protected Scaling				m_Scaling = null;

	// Distribution
	bool[]							m_Dispoistion = new bool[3];

	// Function
	public StructureBase()
	{

	}

	/// <summary>
	/// Fills m_fnCoAttach. 3D UI objects get no entries, so SetShowAdditionalObject does nothing
	/// for them; the upgrade mark is registered only for the owner, and the ruin only when the
	/// table option Attach_Destroy_Obj is not set.
	/// </summary>
	protected virtual void InitAdditionalObjectAttachFn()
	{
		if (m_b3DUIObject) return;

		if (m_Own)
		{
			m_fnCoAttach[(int)AdditionalObjectType.UpgradeableMark] = AttachAdditionalObjectUpgradableMark;
		}

		if (!BitMask.IsSet((int)m_Table.Option, (int)TableObjectOption.Attach_Destroy_Obj))
		{
			m_fnCoAttach[(int)AdditionalObjectType.Destroyed] = AttachAdditionalObjectDestroyed;
		}

		m_fnCoAttach[(int)AdditionalObjectType.GroundTile] = AttachAdditionalObjectGroundTile;
		m_fnCoAttach[(int)AdditionalObjectType.Working] = AttachAdditionalObjectWorking;
	}

	/// <summary>
	/// A missing object is created only when asked to show, and the creator then chooses its own
	/// visibility from m_eStatus, bForce and similar checks, so bShow may be overridden; once
	/// created, the object is only toggled. Inactive structures and types without a creator are
	/// ignored.
	/// </summary>
	public void SetShowAdditionalObject(AdditionalObjectType eType, bool bShow, bool bForce = false)
	{
		int nIdx = (int)eType;

		if (!isActiveAndEnabled) return;

		if (null == m_fnCoAttach[nIdx]) return;

		if (null == m_AdditionalObjects[nIdx])
		{
			if (bShow) m_fnCoAttach[nIdx](bShow, bForce);
		}
		else if (m_AdditionalObjects[nIdx].activeSelf != bShow)
		{
			UtilGameObject.SetActive(m_AdditionalObjects[nIdx], bShow);
		}
	}

	protected virtual void AttachAdditionalObjectGroundTile(bool bShow, bool bForce)
	{
		// Mines use the Ground_1 tile and every other kind Ground_2; the tile scale is a quarter
		// of the grid width, so GridX 4 gives 1.0 and GridX 2 gives 0.5.
		string strObjName = MakeObjectNameByRaceType(m_Table.Kind == (byte)StructureKind.MINE ? "Ground_1" : "Ground_2");
		float fScale = 0.25f * (float)(m_Table.GridX);

		m_AdditionalObjects[(int)AdditionalObjectType.GroundTile] = GameMgr.Object.GetAdditionalObject(strObjName, null, true, false);
		m_AdditionalObjects[(int)AdditionalObjectType.GroundTile].transform.localScale = new Vector3(fScale, 1.0f, fScale);
		m_AdditionalObjects[(int)AdditionalObjectType.GroundTile].transform.localPosition = base.transform.localPosition;
		m_AdditionalObjects[(int)AdditionalObjectType.GroundTile].transform.parent = base.transform;
		// Hidden while the structure is dead even when bShow is true; the tile is tinted with the
		// terrain's structure color.
		UtilGameObject.SetActive(m_AdditionalObjects[(int)AdditionalObjectType.GroundTile], bShow && !IsDie());

		UtilGameObject.SetMeshColor(m_AdditionalObjects[(int)AdditionalObjectType.GroundTile], GameMgr.Terrain.m_StructureColor);
	}

	protected virtual void AttachAdditionalObjectWorking(bool bShow, bool bForce)
	{
		float fScale = 0f;
		string strObjName = MakeObjectNameByRaceType("Build");

		// Grids up to three cells wide use the _3 scaffold scaled by GridX/3, wider ones the _4
		// scaffold scaled by GridX/4: GridX 3 gives 1.0 and GridX 5 gives 1.25.
		if (m_Table.GridX <= 3)
		{
			strObjName += "_3";
			fScale = 0.333333f * (float)(m_Table.GridX);
		}
		else
		{
			strObjName += "_4";
			fScale = 0.25f * (float)(m_Table.GridX);
		}

		// Divided by the structure's own x scale because the scaffold becomes its child; with a
		// structure scale of 2 the 1.0 above becomes 0.5.
		fScale *= 1.0f / m_Transform.localScale.x;
		
		m_AdditionalObjects[(int)AdditionalObjectType.Working] = GameMgr.Object.GetAdditionalObject(strObjName, null, true, false);
		m_AdditionalObjects[(int)AdditionalObjectType.Working].transform.localScale = new Vector3(fScale, fScale, fScale);
		m_AdditionalObjects[(int)AdditionalObjectType.Working].transform.localPosition = new Vector3(m_Transform.localPosition.x, m_Transform.localPosition.y, m_Transform.localPosition.z);
		m_AdditionalObjects[(int)AdditionalObjectType.Working].transform.parent = base.transform;

		// The passed bShow is replaced: the scaffold shows only while building or upgrading, or
		// when forced, as RecoveryStructure does.
		bShow = (StructureStatus.Building == m_eStatus || StructureStatus.Upgrading == m_eStatus) || bForce;
		UtilGameObject.SetActive(m_AdditionalObjects[(int)AdditionalObjectType.Working], bShow);

		// Effect Sorting Layer, Scale Set
		float fEffectScaleFactor = 0.25f * (float)(m_Table.GridX);
		// Particle scale uses GridX/4 whichever scaffold was chosen, and the particles go on the
		// effect layer.
		ParticleScaler pscaler = UtilGameObject.GetComponentForce<ParticleScaler>(m_AdditionalObjects[(int)AdditionalObjectType.Working]);

		pscaler.SetEffectScale(fEffectScaleFactor, InputMgr.s_LayerEffect, 0.0f);

		// Scale is assigned again after parenting and particle scaling so the scaffold ends with
		// exactly fScale as its local scale.
		m_AdditionalObjects[(int)AdditionalObjectType.Working].transform.localScale = new Vector3(fScale, fScale, fScale);
	}

	protected virtual void AttachAdditionalObjectDestroyed(bool bShow, bool bForce)
	{
		float	fScale = 0.0f;
		// Random.Range with int arguments excludes the upper bound, so one of four variants,
		// Destroy_1 to Destroy_4, is picked each time the ruin is created.
		string	strObjName = MakeObjectNameByRaceType("Destroy_" + UnityEngine.Random.Range(1, 5).ToString());

		fScale = 0.25f * (float)(m_Table.GridX);

		m_AdditionalObjects[(int)AdditionalObjectType.Destroyed] = GameMgr.Object.GetAdditionalObject(strObjName, null, true, false);
		m_AdditionalObjects[(int)AdditionalObjectType.Destroyed].transform.localScale = new Vector3(fScale, fScale, fScale);
		// Takes x and z from the structure but keeps the prefab's own y.
		m_AdditionalObjects[(int)AdditionalObjectType.Destroyed].transform.localPosition = new Vector3(base.transform.localPosition.x, m_AdditionalObjects[(int)AdditionalObjectType.Destroyed].transform.localPosition.y, base.transform.localPosition.z);
		m_AdditionalObjects[(int)AdditionalObjectType.Destroyed].transform.parent = base.transform;

		// Shown only when the status is Destroyed or when forced.
		bShow = StructureStatus.Destroyed == m_eStatus || bForce;
		UtilGameObject.SetActive(m_AdditionalObjects[(int)AdditionalObjectType.Destroyed], bShow);
	}

	protected virtual void AttachAdditionalObjectUpgradableMark(bool bShow, bool bForce)
	{
		// Never created for other players' structures or during a tutorial.
		if (!m_Own || GameMgr.Tutorial.IsPlayTutorial()) return;

		// Half the scaled grid width, so the mark sits at a corner of the footprint.
		float fOffset = m_fScaledGridX * 0.5f;

		// Own Structure Only
		m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark] = GameMgr.Object.GetAdditionalObject("Upgrade", null, true, false);
		m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].name = AdditionalObjectType.UpgradeableMark.ToString();
		m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].transform.parent = base.transform;

		// Ancient towers place the mark per race at a raised height; every other kind uses the
		// ground-level corner at (+offset, 0, -offset).
		if ((int)StructureKind.ANCIENT_TOWER == m_Table.Kind)
		{
			switch ((RaceType)m_Table.Race)
			{
			case RaceType.Human:
				{
					m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].transform.localPosition = new Vector3(-fOffset, 3.0f, fOffset);
					break;
				}
			case RaceType.Dra:
				{
					m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].transform.localPosition = new Vector3(-fOffset, 3.0f, -fOffset);
					break;
				}
			case RaceType.Ancient:
				{
					m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].transform.localPosition = new Vector3(-fOffset, 1.2f, fOffset);
					break;
				}
			}
		}
		else
		{
			m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark].transform.localPosition = new Vector3(fOffset, 0.0f, -fOffset);
		}

		// Visibility follows IsUpgradeable unless forced; the call also refreshes
		// m_eUpgradeFalseReason.
		bShow = IsUpgradeable() || bForce;
		UtilGameObject.SetActive(m_AdditionalObjects[(int)AdditionalObjectType.UpgradeableMark], bShow);
	}

	/// <summary>
	/// Adds the race prefix only for the Dra and Ancient races, so "Build" becomes
	/// "&lt;prefix&gt;_Build"; other races get the name unchanged.
	/// </summary>
	protected string MakeObjectNameByRaceType(string objName)
	{
		if (m_Table.Race == (byte)RaceType.Dra || m_Table.Race == (byte)RaceType.Ancient)
		{
			objName = string.Format("{0}_{1}", GlobalValue.s_Prefix_Race[(int)m_Table.Race], objName);
		}

		return objName;
	}

	// Shake
	public void SetShake(float fValueX = 0.5f, float fValueZ = 0.5f, float fDuration = 0.1f)
	{
		// Ignored when both strengths are zero or negative. With the defaults 0.5, 0.5 and 0.1 the
		// offset range is 0.025 on each axis, the jitter phase lasts 0.2 × 0.5 = 0.1 s and the
		// settle phase another 0.1 s; each call restarts with no accumulated offset.
		if (0.0f >= fValueX && 0.0f >= fValueZ)
			return;

		m_ShakeDistX = SHAKE_DIST * fValueX;
		m_ShakeDistZ = SHAKE_DIST * fValueZ;

		m_ShakePos = Vector3.zero;
		m_ShakeDeltaPos = Vector3.zero;
		m_ShakeTime = SHAKE_TIME * ((fValueX > fValueZ) ? fValueX : fValueZ);
		m_ShakeEndTime = fDuration;
	}

	private void UpdateShake()
	{
		// Runs only while either phase has time left; Update calls it every frame.
		if (0.0f >= m_ShakeTime && 0.0f >= m_ShakeEndTime)
			return;

		m_ShakeTime -= Time.smoothDeltaTime;

		// Settle phase: each frame moves the model back by the accumulated offset times the frame
		// time, capped at 1, and drops the accumulated offset once the settle time runs out.
		if (0.0f >= m_ShakeTime)
		{
			m_ShakeTime = 0.0f;
			m_ShakeEndTime -= Time.smoothDeltaTime;

			float fInterpolation = Time.smoothDeltaTime;	
			
			if(fInterpolation >= 1.0f)
			{
				fInterpolation = 1.0f;
			}			
			
			Vector3 vShakePos = m_ShakeDeltaPos * fInterpolation;
			
			m_ModelObject.transform.localPosition -= vShakePos;

			if (0.0f >= m_ShakeEndTime)
				m_ShakeDeltaPos = Vector3.zero;
		}
		else
		{
			// Jitter phase: a new random offset is chosen every SHAKE_TICK_TIME seconds, but the
			// current offset is added to the model on every frame in between.
			m_ShakeTickTime -= Time.smoothDeltaTime;

			if (0.0f > m_ShakeTickTime)
			{
				m_ShakeTickTime = SHAKE_TICK_TIME;

				m_ShakePos.x = UnityEngine.Random.Range(-m_ShakeDistX, m_ShakeDistX);

				// If drift along x exceeds twice the range and the new offset would push further
				// the same way, the offset is forced to the opposite edge; with range 0.025, a
				// drift of 0.06 and a random +0.01 becomes -0.025.
				if (Mathf.Abs(m_ShakeDeltaPos.x) > m_ShakeDistX * 2.0f)
				{
					if (0.0f < m_ShakeDeltaPos.x && 0.0f < m_ShakePos.x)
						m_ShakePos.x = -m_ShakeDistX;
					else if (0.0f > m_ShakeDeltaPos.x && 0.0f > m_ShakePos.x)
						m_ShakePos.x = m_ShakeDistX;
				}

				// The same drift limit is applied on z, independently of x.
				m_ShakePos.z = UnityEngine.Random.Range(-m_ShakeDistZ, m_ShakeDistZ);

				if (Mathf.Abs(m_ShakeDeltaPos.z) > m_ShakeDistZ * 2.0f)
				{
					if (0.0f < m_ShakeDeltaPos.z && 0.0f < m_ShakePos.z)
						m_ShakePos.z = -m_ShakeDistZ;
					else if (0.0f > m_ShakeDeltaPos.z && 0.0f > m_ShakePos.z)
						m_ShakePos.z = m_ShakeDistZ;
				}
			}

			m_ShakeDeltaPos += m_ShakePos;
			m_ModelObject.transform.localPosition += m_ShakePos;
		}
	}

	// Effects
	public virtual void ShowExpIconEffect(int priority = 0)
	{
		// Flies an experience icon from the structure to the hero UI for the current level's Exp,
		// ten per step; nothing is shown when Exp is zero.
		if (m_TableLvStat.Exp > 0)
		{
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = m_Transform.position;
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
			param.Amount = (ulong)m_TableLvStat.Exp;
			param.AmountPerTime = 10;
			param.Style = IconEffectMoveStyle.Curve;
			param.Kind = IconResourceKind.Exp;
			param.LabelMovePriority = priority;
			GameMgr.ProcGame.ShowIconEffectUI(param);
		}
	}

	public virtual void ShowExpIconEffect(StructureJobType eJobType, uint uTID, uint uLv, int priority = 0)
	{
		// Exp is read from the row keyed by TID plus level, so uTID 1000 at level 3 reads row
		// 1003; other job types leave exp at zero and show nothing.
		ulong exp = 0;

		switch (eJobType)
		{
			case StructureJobType.UNIT_UPGRADE:
			case StructureJobType.HERO_LVUP:
				TableObjectLvStatData objectData = GameMgr.TableObjectLvStat.Get(uTID + uLv);
				exp = (ulong)objectData.Exp;
				break;

			case StructureJobType.RACE_SKILL:
				TableSkillValueData skillData = GameMgr.TableSkillValue.Get(uTID + uLv);
				exp = (ulong)skillData.Exp;
				break;
		}

		if (0 < exp)
		{
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = m_Transform.position;
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
			param.Amount = exp;
			param.AmountPerTime = 10;
			param.Style = IconEffectMoveStyle.Curve;
			param.Kind = IconResourceKind.Exp;
			param.LabelMovePriority = priority;
			GameMgr.ProcGame.ShowIconEffectUI(param);
		}
	}

	public void ShowMoneyIconEffectRefund(ulong[] refund)
	{
		// Refund without a job type: a count of one at the halved rate.
		ShowMoneyIconEffect(refund, 1, true);
	}

	public void ShowMoneyIconEffectRefund(StructureJobType eJobType, ulong[] refund, uint uLv)
	{
		// Unit training passes uLv as the count; unit upgrades and race skills use a count of one;
		// hero level-up refunds only refund[0], as runes. Other job types show nothing.
		switch (eJobType)
		{
			case StructureJobType.CREATURE:
				ShowMoneyIconEffect(refund, uLv, true);
				break;

			case StructureJobType.UNIT_UPGRADE:
			case StructureJobType.RACE_SKILL:
				ShowMoneyIconEffect(refund, 1, true);
				break;

			case StructureJobType.HERO_LVUP:
				ShowRuneIconEffect((uint)refund[0], 1, true);
				break;
		}
	}

	/// <summary>
	/// Draws one flying icon per nonzero currency; the array has to hold exactly MoneyType.MAX
	/// entries or nothing is shown. Icon kinds are found by offsetting from Gold by the index, so
	/// IconResourceKind and MoneyType must list currencies in the same order.
	/// </summary>
	public void ShowMoneyIconEffect(ulong[] uMoney, uint cnt = 1, bool cancelFee = true)
	{
		if (null == uMoney || (uint)MoneyType.MAX != uMoney.Length)
			return;

		for (int i = 0; i < (int)MoneyType.MAX; ++i)
		{
			if (0 == uMoney[i]) continue;
			
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = m_Transform.position;
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetMoneyUITr((MoneyType)((byte)i)).position;
			// Amount is value × count, halved when cancelFee is true, which is the default: 300
			// gold with cnt 2 shows 300.
			param.Amount = (ulong)((float)(uMoney[i] * cnt) * ((cancelFee) ? 0.5f : 1.0f));
			param.Style = IconEffectMoveStyle.Curve;
			param.Kind = (IconResourceKind)((byte)IconResourceKind.Gold + (byte)i);
			param.MoneyType = (MoneyType)((byte)i);
			param.LabelMovePriority = i;
			GameMgr.ProcGame.ShowIconEffectUI(param);
		}
	}

	public void ShowRuneIconEffect(uint uRune, uint cnt = 1, bool cancelFee = true)
	{
		if (0 == uRune) return;

		IconEffectParam param = new IconEffectParam();
		param.SrcPos = m_Transform.position;
		param.DestPos = GameMgr.ProcGame.m_MainUI.GetRuneUITr().position;
		param.RuneType = RuneType.NORMAL;
		// Halved when cancelFee is true, so 80 runes shows 40.
		param.Amount = (uint)((float)(uRune) * ((cancelFee) ? 0.5f : 1.0f));
		param.Style = IconEffectMoveStyle.Curve;
		param.LabelMovePriority = 0;
		param.UseLabelMove = false;
		GameMgr.ProcGame.ShowIconEffectUI(param);
	}

	/// <summary>
	/// Mines never show the smoke. SetDamage calls this on every hit, so an effect is created only
	/// when none exists and the structure is alive, and recycled only while it still has its
	/// GameObject.
	/// </summary>
	public void ShowBrokenEffect(bool bShow)
	{
		if (IsMineStructure())
			return;
		
		if (bShow)
		{
			if (null == m_BrokenEffect && !IsDie())
			{
				// Scale is width divided by 6.8, so a structure 6.8 units wide gets scale 1.
				float fEffectScale = GetWidth() / 6.8f;
				m_BrokenEffect = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_StructureBroken[m_Table.Race], Vector3.zero, fEffectScale, float.MaxValue, this);
			}
		}
		else
		{
			if (null != m_BrokenEffect && m_BrokenEffect.m_GameObject)
			{
				m_BrokenEffect.RecycleEffect();
				m_BrokenEffect = null;
			}
		}
	}

	// HUD
	protected virtual void InitHUD()
	{
		// Builds this structure's HUD and an HP bar sized by kind: the large frame for the hall,
		// the small one for mines and the medium one otherwise.
		m_StructureHUD = new StructureHUD();
		m_StructureHUD.Create(m_Own, this);
		if (IsHallStructure())
			GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Structure_Hp_Bar_L, GameMgr.ProcGame.m_HUDRoot, false, true);
		else if (IsMineStructure())
			GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Structure_Hp_Bar_S, GameMgr.ProcGame.m_HUDRoot, false, true);
		else
			GameMgr.UI.InitFrames(ref m_HP_Bar, GameMgr.ProcGame.m_Structure_Hp_Bar_M, GameMgr.ProcGame.m_HUDRoot, false, true);
		m_Sprite_HP_Bar = m_HP_Bar.transform.Find("Sprite_HP_Bar").GetComponent<UISprite>();
		m_Sprite_HP_Bar.spriteName = "ProgressBar_White";
		// Green for the owner and red for others; in DUEL battles the rule is reversed, so the
		// local player's own structures show red.
		m_Sprite_HP_Bar.color = ((BattleType.DUEL == GameMgr.ProcGame.m_eBattleType) ? (!m_Own):(m_Own)) ? Color.green : Color.red;
		
		m_NameLabel = m_HP_Bar.transform.Find("NameText").GetComponent<UILabel>();
		m_NameLabel.text = UIMgr.GetString(m_Table.Name);
		m_NameLabel.gameObject.SetActive(false);
	}

	protected override void UpdateHUD()
	{
		base.UpdateHUD();

		// Everything after the base update runs only in the Game proc.
		if(!GameMgr.Proc.CurrentProcType.Equals(ProcBase.Type.Game))
			return;

		// The HP bar stays visible while m_fShowHPTime is positive; only owned structures count it
		// down, so on other players' structures it stays up once set.
		if (m_fShowHPTime > 0.0f)
		{
			m_bShowHPBar = true;

			if (m_Own)
				m_fShowHPTime -= Time.deltaTime;
		}
		else
		{
			m_bShowHPBar = false;
		}

		if (IsUpdateHUDPos())
			CalculateHUDTransform();

		if (null != m_HP_Bar)
		{
			UtilGameObject.SetActive(m_HP_Bar, m_bShowHPBar);

			if (m_HP_Bar.activeSelf)
			{
				// Placed at m_HUDTop minus half the screen size, scaled by m_HUDScale, with the
				// fill set from the HP ratio.
				m_HP_Bar.transform.localPosition = m_HUDTop - GameMgr.UI.m_AnchorScript.m_Screen_HalfVector;
				m_HP_Bar.transform.localScale = m_HUDScale;
				
				m_Sprite_HP_Bar.fillAmount = m_fHpPer;
			}
		}

		if (null != m_StructureHUD)
		{
			bool bMapEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
			// Build and working bars are hidden while the structure is selected, and map edit mode
			// leaves them untouched; SetActive is called only when the state changes.
			if (!bMapEditMode && null != m_StructureHUD.m_StructureBuildBar)
			{
				if (m_StructureHUD.m_StructureBuildBar.activeSelf != (m_bShowBuildBar && !m_bSelected))
					m_StructureHUD.m_StructureBuildBar.SetActive(m_bShowBuildBar && !m_bSelected);
			}

			if (!bMapEditMode && null != m_StructureHUD.m_WorkingBar)
			{
				if (m_StructureHUD.m_WorkingBar.activeSelf != (m_bShowWorkingBar && !m_bSelected))
					m_StructureHUD.m_WorkingBar.SetActive(m_bShowWorkingBar && !m_bSelected);
			}

			if (!bMapEditMode && m_StructureHUD.m_StructureActionObject && m_StructureHUD.m_StructureActionObject.activeSelf != m_bShowStructureActionBtn)
			{
				m_StructureHUD.m_StructureActionObject.SetActive(m_bShowStructureActionBtn);
			}

			// The build-confirm menu is driven only for the structure whose ID is 65534.
			if(m_Info._ID.Equals((ushort)65534) && m_StructureHUD.m_refStructureBuildConfirmMenu 
				&& m_StructureHUD.m_refStructureBuildConfirmMenu.activeSelf != m_bShowStructureBuildConfirmMenu)
			{
				m_StructureHUD.m_refStructureBuildConfirmMenu.SetActive(m_bShowStructureBuildConfirmMenu);
			}

			m_StructureHUD.Update();
		}
	}
	
	protected void InitSelectMenu(SelectMenuType eMenuType, ActionType eActionType = ActionType.None, ActionType eActionType2 = ActionType.None)
	{
		// Gather structures get no select menu and also skip event registration and the status
		// refresh.
		if (IsGatherStructure())
			return;
		
		if (null != m_StructureHUD)
		{
			// The menu objects come from ProcGame and are shared, so each call reconfigures the
			// buttons and icons for the current structure.
			switch (eMenuType)
			{
				case SelectMenuType.OneBtn:
					m_StructureHUD.m_refStructureSelect_Normal = GameMgr.ProcGame.m_StructureSelectUI_OneBtn;
					break;
				case SelectMenuType.TwoBtn:
				{
					m_StructureHUD.m_refStructureSelect_Normal = GameMgr.ProcGame.m_StructureSelectUI_TwoBtn;
					// Two-button menus hide Upgrade for HeroSelect, show Cancel only on ancient
					// towers and show the action button only for HeroSelect.
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("UpgradeBtn").gameObject.SetActive(!(ActionType.HeroSelect == eActionType));

					// MaxLevel shows unless the action is HeroSelect on an ancient tower;
					// UpdateUpgradeBtn later sets the final state of the upgrade and max buttons.
					bool bIsMax = (ActionType.HeroSelect != eActionType || !IsAncientTower());
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("MaxLevelBtn").gameObject.SetActive(bIsMax);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("CancelBtn").gameObject.SetActive(IsAncientTower());
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn").gameObject.SetActive(ActionType.HeroSelect == eActionType);
					break;
				}
				case SelectMenuType.ThreeBtn:
				{
					m_StructureHUD.m_refStructureSelect_Normal = GameMgr.ProcGame.m_StructureSelectUI_ThreeBtn;
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn").GetComponent<UIButton>().isEnabled = true;
					// Only the icon matching eActionType is enabled on the action button.
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconMoney").gameObject.SetActive(ActionType.Money == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconUnitTrain").gameObject.SetActive(ActionType.Train == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconGuild").gameObject.SetActive(ActionType.Guild == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconAncientTowerLab").gameObject.SetActive(ActionType.AncientTowerLab == eActionType);
					break;
				}
				case SelectMenuType.FourBtn:
				{
					m_StructureHUD.m_refStructureSelect_Normal = GameMgr.ProcGame.m_StructureSelectUI_FourBtn;

					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn").GetComponent<UIButton>().isEnabled = true;
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconMoney").gameObject.SetActive(ActionType.Money == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconUnitTrain").gameObject.SetActive(ActionType.Train == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconGuild").gameObject.SetActive(ActionType.Guild == eActionType);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn/IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType);
					
					// The second action button shows the icon for eActionType2 in the same way.
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2").GetComponent<UIButton>().isEnabled = true;
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2/IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType2);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2/IconMoney").gameObject.SetActive(ActionType.Money == eActionType2);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2/IconUnitTrain").gameObject.SetActive(ActionType.Train == eActionType2);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2/IconGuild").gameObject.SetActive(ActionType.Guild == eActionType2);
					m_StructureHUD.m_refStructureSelect_Normal.transform.Find("ActionBtn2/IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType2);
					break;
				}
			}

			// Boost panel: building, or a first action of None, Money or Train, uses the
			// two-button panel; otherwise a missing second action uses three buttons and a present
			// one uses four.
			if (IsBuilding() || (int)ActionType.BasicAction > (int)eActionType)
			{
				m_StructureHUD.m_refSelect_Boost_TwoBtn.SetActive(true);
				m_StructureHUD.m_refSelect_Boost_ThreeBtn.SetActive(false);
				m_StructureHUD.m_refSelect_Boost_FourBtn.SetActive(false);
			}
			else if (ActionType.None == eActionType2)
			{
				m_StructureHUD.m_refSelect_Boost_TwoBtn.SetActive(false);
				m_StructureHUD.m_refSelect_Boost_ThreeBtn.SetActive(true);
				m_StructureHUD.m_refSelect_Boost_FourBtn.SetActive(false);

				// BasicAction and AncientTowerLab share the basic-action icon on the three-button
				// boost panel.
				m_StructureHUD.m_refThreeSelectBoostActionBtn.transform.Find("IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType || ActionType.AncientTowerLab == eActionType);
				m_StructureHUD.m_refThreeSelectBoostActionBtn.transform.Find("IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType);
				m_StructureHUD.m_refThreeSelectBoostActionBtn.transform.Find("IconGuild").gameObject.SetActive(ActionType.Guild == eActionType);
			}
			else
			{
				m_StructureHUD.m_refSelect_Boost_TwoBtn.SetActive(false);
				m_StructureHUD.m_refSelect_Boost_ThreeBtn.SetActive(false);
				m_StructureHUD.m_refSelect_Boost_FourBtn.SetActive(true);

				m_StructureHUD.m_refFourSelectBoostActionBtn.transform.Find("IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType);
				m_StructureHUD.m_refFourSelectBoostActionBtn.transform.Find("IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType);
				m_StructureHUD.m_refFourSelectBoostActionBtn.transform.Find("IconGuild").gameObject.SetActive(ActionType.Guild == eActionType);

				m_StructureHUD.m_refFourSelectBoostActionBtn2.transform.Find("IconBasicAction").gameObject.SetActive(ActionType.BasicAction == eActionType2);
				m_StructureHUD.m_refFourSelectBoostActionBtn2.transform.Find("IconHeroSelect").gameObject.SetActive(ActionType.HeroSelect == eActionType2);
				m_StructureHUD.m_refFourSelectBoostActionBtn2.transform.Find("IconGuild").gameObject.SetActive(ActionType.Guild == eActionType2);
				m_StructureHUD.m_refFourSelectBoostActionBtn2.transform.Find("IconTrain").gameObject.SetActive(ActionType.Train == eActionType2);
			}
		}

		// Event registration and the status refresh run even when there is no HUD.
		InitSelectMenuEvent();
		RefreshHUDStatus();
	}

	protected virtual void InitSelectMenuEvent()
	{
		if (null != m_StructureHUD)
		{
			// Buttons are bound by method name, so renaming DoShowInfo, DoUpgradeStructure,
			// DoBoost or DoCancel breaks these bindings; the same boost and cancel handlers serve
			// all three boost panels.
			UIMgr.RegisterBtnEvent(this, "DoShowInfo",			m_StructureHUD.m_refStructureSelect_Normal,		"InfoBtn",		true);
			UIMgr.RegisterBtnEvent(this, "DoUpgradeStructure",	m_StructureHUD.m_refStructureSelect_Normal,		"UpgradeBtn",	true);
			UIMgr.RegisterBtnEvent(this, "DoBoost",				m_StructureHUD.m_refSelect_Boost_TwoBtn,		"BoostBtn",		true);
			UIMgr.RegisterBtnEvent(this, "DoCancel",			m_StructureHUD.m_refSelect_Boost_TwoBtn,		"CancelBtn",	true);
			UIMgr.RegisterBtnEvent(this, "DoBoost",				m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"BoostBtn",		true);
			UIMgr.RegisterBtnEvent(this, "DoCancel",			m_StructureHUD.m_refSelect_Boost_ThreeBtn,		"CancelBtn",	true);
			UIMgr.RegisterBtnEvent(this, "DoBoost",				m_StructureHUD.m_refSelect_Boost_FourBtn,		"BoostBtn",		true);
			UIMgr.RegisterBtnEvent(this, "DoCancel",			m_StructureHUD.m_refSelect_Boost_FourBtn,		"CancelBtn",	true);
		}
	}

	public void DoShowInfo()
	{
		// During a tutorial the info button works only when the tutorial has focused it.
		if (GameMgr.Tutorial.IsPlayTutorial() && !GameMgr.Tutorial.m_bFocusInfoBtn)
		{
			return;
		}

		GameMgr.ObjectSelector.SaveLastSelect();

		if( GameMgr.Tutorial.IsPlayTutorial() )
		{
			GameMgr.Tutorial.MakeEnableUnselect();
		}

		// Opens the upgrade UI in Info mode for this ID after saving the selection, then advances
		// the structure-info tutorial if it is running.
		GameMgr.UI.Open("UIStructureUpgrade", m_Info._ID, StructureUpgradeUI.StructureUpgradeUIMode.Info);

		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BUILD_STRUCTURE_INFO))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.StructureInfoEnd);
		}
	}

	public void DoUpgradeStructure()
	{
		// Upgrades cannot be opened during any tutorial.
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			return;
		}

		GameMgr.ObjectSelector.SaveLastSelect();
		GameMgr.UI.Open("UIStructureUpgrade", m_Info._ID, StructureUpgradeUI.StructureUpgradeUIMode.Upgrade);
	}

	/// <summary>
	/// Virtual; this handler only saves the selection and, in a tutorial, allows unselecting.
	/// </summary>
	public virtual void DoAction()
	{
		GameMgr.ObjectSelector.SaveLastSelect();
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			GameMgr.Tutorial.MakeEnableUnselect();
		}
	}

	public virtual void DoAction2()
	{
		GameMgr.ObjectSelector.SaveLastSelect();
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			GameMgr.Tutorial.MakeEnableUnselect();
		}
	}

	public virtual void DoBoost()
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			GameMgr.Tutorial.MakeEnableUnselect();
		}

		// Only construction is boosted here. Build time and worker need come from the current
		// level while building and from the next level while upgrading, and the cash price is
		// computed from the remaining seconds.
		if (IsConstructing())
		{
			uint nNeedCash = 0;
			uint nNeedTime = 0;
			uint nTotalBuildTime = IsBuilding() ? m_TableLvStat.BuildTime : m_TableNextLvStat.BuildTime;
			byte nReqWorker = IsBuilding() ? m_TableLvStat.ReqWorker : m_TableNextLvStat.ReqWorker;

			GameMgr.Money.GetNeedCashAmountTime(m_StructureInfo._BuildRemainSec, nTotalBuildTime, out nNeedCash, out nNeedTime, nReqWorker);

			string strName = UIMgr.GetString(m_Table.Name);
			string strMessage = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_BUILD", UIMgr.MakeCommaNum(nNeedTime), strName);

			// Confirming calls MsgCB_ConfirmBoostConstruction, which gets the amounts back through
			// the button parameters.
			MessageBox.Param boxParam = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", strMessage, nNeedCash, nNeedTime, MsgCB_ConfirmBoostConstruction, null, null, true);
			GameMgr.Message.MessageBoxUI(boxParam, false);

			// Tutorial
			if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BUILD_STRUCTURE))
			{
				GameMgr.Tutorial.SetUseCashBuildStructureStep(TutorialMgr.UseCashBuildStructureStep.SelectMsgBoxCash);
			}
		}
		else if(StructureStatus.Working == m_eStatus)
		{
		}
	}

	public virtual void DoCancel()
	{
		// No cancelling during a tutorial; the 50 percent refund only feeds the message text.
		if (GameMgr.Tutorial.IsPlayTutorial()) return;

		int nRefundPercent = 50;
		MessageBox.Param boxParam = null;

		// Priority: a running job is cancelled first, then construction, then a hero revive on a
		// HERO_REVIVE structure; the job found is kept in m_JobInfo for the confirm callback.
		if (GameMgr.PcOwn.GetStructureJobInfo(m_Info._ID, out m_JobInfo))
		{
			string msgType = string.Empty;
			string msgValue = string.Empty;

			// Each job type picks a title and text; types not listed leave both empty.
			switch ((StructureJobType)m_JobInfo.m_StructureJob._Type)
			{
				case StructureJobType.CREATURE:
				{
					msgType = "MSG_BOX_TITLE_CANCELUNITTRAIN";
					msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELTRAIN", UIMgr.GetString(GetJobTargetName()), nRefundPercent);
					break;
				}
				case StructureJobType.UNIT_UPGRADE:
				{
					msgType = "MSG_BOX_TITLE_CANCELUNITUPGRADE";
					msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELUPGRADE", UIMgr.GetString(GetJobTargetName()), nRefundPercent);
					break;
				}
				case StructureJobType.BUFF_UPGRADE:
				case StructureJobType.RACE_SKILL:
				{
					msgType = "MSG_BOX_TITLE_CANCELUPGRADE";
					msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELUPGRADE", UIMgr.GetString(GetJobTargetName()), nRefundPercent);
					break;
				}
				case StructureJobType.HERO_LVUP:
				{
					msgType = "MSG_BOX_TITLE_CANCELHEROLVUP";
					msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELUPGRADE", UIMgr.GetString(GetJobTargetName()), nRefundPercent);
					break;
				}
				case StructureJobType.ANCIENT_TOWER_BUILD:
				{
					msgType = "MSG_BOX_TITLE_CANCELBUILDANCIENTTOWER";
					msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELBUILDANCIENTTOWER", UIMgr.GetString(GetJobTargetName()), nRefundPercent);
					break;
				}
			}

			boxParam = new MessageBox.Param(msgType, msgValue, null, MessageBox.MsgBoxStyle.Default, false);
			boxParam += new MessageBox.ButtonInfo(MsgCB_ConfirmCancelJob);
		}
		else if (IsConstructing())
		{
			boxParam = new MessageBox.Param("MSG_BOX_TITLE_CANCELBUILD", UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELBUILD", UIMgr.GetString(m_Table.Name), nRefundPercent), null, MessageBox.MsgBoxStyle.Default, false);
			boxParam += new MessageBox.ButtonInfo(MsgCB_ConfirmCancelConstruction);
		}
		else if ((int)StructureKind.HERO_REVIVE == m_Table.Kind && null != GameMgr.PcOwn.m_AtkHeroInfo)
		{
			TableObjectData table = GameMgr.TableObject.Get(GameMgr.PcOwn.m_AtkHeroInfo._TID);
			// No box is shown when the hero's table row is missing.
			if (null == table) return;
			string msgValue = UIMgr.GetString("MSGV_BOX_CONTENTS_CANCELREVIVE", UIMgr.GetString(table.Name), nRefundPercent);
			boxParam = new MessageBox.Param("MSG_BOX_TITLE_CANCELHEROREVIVE", msgValue, null, MessageBox.MsgBoxStyle.Default, false);
			boxParam += new MessageBox.ButtonInfo(MsgCB_ConfirmCancelHeroRevive);
		}

		// Without a job, construction or revive, nothing is shown.
		if (null != boxParam)
		{
			GameMgr.Message.MessageBoxUI(boxParam, false);
		}
	}

	public virtual void DoDelete()
	{
		// Deleting needs contents option 380 to convert to true, meaning any nonzero value, and is
		// never allowed during a tutorial.
		bool destroyable = System.Convert.ToBoolean(GameMgr.GameOption.GetContentsOption(380));
		if (destroyable == false) return;

		if (GameMgr.Tutorial.IsPlayTutorial())
			return;

		MessageBox.Param boxParam = null;

		// The destroy text is a format string filled with the localized structure name; confirming
		// calls MsgCB_ConfirmDestroyStructure.
		string msgValue = string.Format(UIMgr.GetString("&(UI_ANCIENTTOWER_DESTROY)"), UIMgr.GetString(m_Table.Name));
		boxParam = new MessageBox.Param("&(UI_ANCIENTTOWER_DESTROY_TITLE)", msgValue, null, MessageBox.MsgBoxStyle.Default, false);
		boxParam += new MessageBox.ButtonInfo(MsgCB_ConfirmDestroyStructure);

		if (null != boxParam)
		{
			GameMgr.Message.MessageBoxUI(boxParam, false);
		}
	}

	virtual protected string GetJobTargetName()
	{
		// Returns the job target's table name key, which callers pass through UIMgr.GetString, or
		// an empty string when there is no job or no table row.
		if (null == m_JobInfo)
			return string.Empty;

		TableObjectData table = GameMgr.TableObject.Get(m_JobInfo.m_StructureJob._Tid);

		if (null == table)
			return string.Empty;

		return table.Name;
	}
	
	protected void UpdateUpgradeBtn()
	{
		// Needs the shared select menu and both its UpgradeBtn and MaxLevelBtn children.
		if (null == m_StructureHUD || null == m_StructureHUD.m_refStructureSelect_Normal)
			return;

		Transform upgradeBtn = m_StructureHUD.m_refStructureSelect_Normal.transform.Find("UpgradeBtn");
		Transform maxBtn = m_StructureHUD.m_refStructureSelect_Normal.transform.Find("MaxLevelBtn");
		
		if (null == upgradeBtn || null == maxBtn)
			return;
		
		// Hero-select structures and ancient towers show neither button.
		if (ActionType.HeroSelect == m_eActionType || IsAncientTower())
		{
			upgradeBtn.gameObject.SetActive(false);
			maxBtn.gameObject.SetActive(false);
		}
		else
		{
			// Upgrade shows unless the AlreadyMaxLevel bit is set, so a lack of money or workers
			// still shows Upgrade; only max level swaps it for the Max button.
			bool bUpgradeable = IsUpgradeable() || UpgradeFalseReason.AlreadyMaxLevel != (m_eUpgradeFalseReason & UpgradeFalseReason.AlreadyMaxLevel);
			upgradeBtn.gameObject.SetActive(bUpgradeable);
			maxBtn.gameObject.SetActive(!bUpgradeable);
		}
	}

	protected virtual void RefreshHUDStatus()
	{
		// Fixes the upgrade buttons first, then refreshes name, level and option text while
		// selected.
		UpdateUpgradeBtn();

		if (null != m_StructureHUD)
		{
			// refresh hud status
			if (m_bSelected)
			{
				m_StructureHUD.m_refStructureSelect_NameLabel.text = UIMgr.GetString(m_Table.Name);
				// Level 0, which a new structure has while being built, is displayed as level 1.
				m_StructureHUD.m_refStructureSelect_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", (uint)((m_Info._Lv == 0)? 1 : m_Info._Lv));
				SetHUDOption();
			}

			// refresh unit count of guild
			if (m_Table.Kind.Equals((byte)StructureKind.GUILD))
			{
				// Guild names get a used/max fraction appended: the owner's from the guild
				// manager, another player's from their guild structure's capacity, returning early
				// when that structure is missing.
				if (m_Own)
				{
					m_StructureHUD.m_refStructureSelect_NameLabel.text = $"{m_StructureHUD.m_refStructureSelect_NameLabel.text} ({UIMgr.MakeFraction(GameMgr.Guild.UsingSlotCount, GameMgr.Guild.MaxSlotCount)})";
				}
				else
				{
					StructureGuild GuildStuff = GameMgr.PcOther.GetGuildStructure();
					if (null == GuildStuff)
						return;

					m_StructureHUD.m_refStructureSelect_NameLabel.text = $"{m_StructureHUD.m_refStructureSelect_NameLabel.text} ({UIMgr.MakeFraction(GameMgr.PcOther.GuildArmyUnitCapacity, GuildStuff.m_TableLvStat.Capacity)})";
				}
			}
		}
	}

	protected virtual void SetHUDOption()
	{
		// Owned structures show no option rows; the rest needs the other player's data.
		if (m_Own) { m_bShowSelect_Option[0] = m_bShowSelect_Option[1] = false; return; }
		if (GameMgr.PcOther == null) return;
		
		GlobalBuffType globalBuffType = GlobalBuffType.DEFENCE;
		GlobalBuffDeffenceKind globalBuffKind = GlobalBuffDeffenceKind.HP;

		float fGlobalDefenceRate = GameMgr.PcOther.m_GlobalBuffMgr.GetAccumulatedPercent(globalBuffType, (byte)globalBuffKind);
		float fGuildDefenceRate = GameMgr.PcOther.m_GuildBuff.GetAccumulatedPercent(GuildbuffType.STRUCTURE_HP);

		// Bonus HP is base HP times the global and guild defence rates added together: HP 1000
		// with rates 0.1 and 0.05 gives 150, which switches the text to the base-plus-bonus form.
		float fPlusHP = m_TableLvStat.HP * fGlobalDefenceRate + m_TableLvStat.HP * fGuildDefenceRate;
		bool fIsPlus = 0 < fPlusHP;

		m_bShowSelect_Option[0] = !m_Own;
		m_bShowSelect_Option[1] = false;

		m_StructureHUD.m_refStructureSelect_Option_Title[0].text = UIMgr.GetString("MSG_HUD_OPTION_TITLE_HP");
		m_StructureHUD.m_refStructureSelect_Option_Value[0].text = (fIsPlus)
			? UIMgr.GetString("MSG_HUD_OPTION_VALUE_ADD", UIMgr.MakeCommaNum(m_TableLvStat.HP), UIMgr.MakeCommaNum(fPlusHP))
			: UIMgr.GetString("MSG_HUD_OPTION_VALUE", UIMgr.MakeCommaNum(m_TableLvStat.HP));
	}
	

	public void ShowSelectMenu()
	{
		// Rebuilds the shared menu for this structure, then picks a panel: none outside normal
		// mode, the normal panel when idle, the boost panel while constructing or working, and
		// neither when destroyed.
		InitSelectMenu(m_eSelectMenuType, m_eActionType, m_eActionType2);

		m_bShowSelect_Name = true;

		if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.NormalMode))
		{
			m_bShowSelect_Boost = false;
			m_bShowSelect_Normal = false;
		}
		else
		{
			if (StructureStatus.Normal == m_eStatus)
			{
				m_bShowSelect_Boost = false;
				m_bShowSelect_Normal = true;
			}
			else if (IsConstructing() || StructureStatus.Working == m_eStatus)
			{
				m_bShowSelect_Boost = true;
				m_bShowSelect_Normal = false;
			}
			else
			{
				m_bShowSelect_Boost = false;
				m_bShowSelect_Normal = false;
			}
		}
	}

	public bool IsBuilding()
	{
		return StructureStatus.Building == m_eStatus;
	}

	public bool IsUpgrading()
	{
		return StructureStatus.Upgrading == m_eStatus;
	}

	public bool IsWorking()
	{
		return StructureStatus.Working == m_eStatus;
	}
	
	/// <summary>
	/// Building or upgrading; boosting and cancelling treat both alike.
	/// </summary>
	public bool IsConstructing()
	{
		return IsBuilding() || IsUpgrading();
	}

	virtual public void UpdateStatus(StructureStatus _eStatus, bool bForce = false)
	{
		// Repeating the current status does nothing unless bForce is set.
		if (m_eStatus == _eStatus && !bForce)
			return;

		if( null != m_Animator )
		{
			// Every status change resets the animator to idle and drops selection, so an open
			// select menu never keeps buttons from the old status.
			m_Animator.SetTrigger( GlobalValue.AP_IDLE_01 );
		}
		
		m_eStatus = _eStatus;

		if (m_bSelected)
			UnSelect();
		
		switch (m_eStatus)
		{
			case StructureStatus.Normal:
			case StructureStatus.Working:
			{
				// Only Normal refreshes the upgrade mark; Working leaves it as it was.
				if (StructureStatus.Normal == m_eStatus)
					SetShowAdditionalObject(AdditionalObjectType.UpgradeableMark, IsUpgradeable());

				SetShowAdditionalObject(AdditionalObjectType.GroundTile, true);
				SetShowAdditionalObject(AdditionalObjectType.Working, false);
				SetShowAdditionalObject(AdditionalObjectType.Destroyed, false);

				UtilGameObject.SetActive(m_ModelObject, true);
				if (m_StructureEffect) m_StructureEffect.ShowSetEffect(true);
				
				m_Collider.enabled = true;

				// The state flag is cleared only when it is not exactly 16, the value
				// IsInvisibleState tests, and _ParentID equals 65535; otherwise its bits are kept.
				if (!m_StructureInfo._StateFlag.Equals((byte)16) && m_StructureInfo._ParentID.Equals((ushort)65535))
					m_StructureInfo._StateFlag = 0;
			}
			break;
			case StructureStatus.Building:
			case StructureStatus.Upgrading:
			{
				SetShowAdditionalObject(AdditionalObjectType.GroundTile, true);
				
				// Gates get the ground tile but no scaffold.
				if (m_Table.Kind != (byte)StructureKind.GATE)
				{
					SetShowAdditionalObject(AdditionalObjectType.Working, true);
				}

				SetShowAdditionalObject(AdditionalObjectType.Destroyed, false);

				UtilGameObject.SetActive(m_ModelObject, true);
				if (m_StructureEffect) m_StructureEffect.ShowSetEffect(false);
				
				m_Collider.enabled = true;							
				int nStateFlag = m_StructureInfo._StateFlag;
				// Records the Construction bit in the info; OnLoadComplete, RecoveryStructure and
				// OnEnable read it back to choose Building.
				BitMask.SetMask(ref nStateFlag, (int)StructureFlagType.Construction, true);
				m_StructureInfo._StateFlag = (byte)nStateFlag;
			}
			break;
			case StructureStatus.Destroyed:
			{
				SetShowAdditionalObject(AdditionalObjectType.GroundTile, false);
				SetShowAdditionalObject(AdditionalObjectType.Working, false);
				SetShowAdditionalObject(AdditionalObjectType.Destroyed, true);

				// The model is hidden even during revival, but collider, carving and the Removed
				// bit change only when the structure will not revive.
				UtilGameObject.SetActive(m_ModelObject, false);

				if (!m_bRevival)
				{				
					if (m_StructureEffect) m_StructureEffect.ShowSetEffect(false);
					m_Collider.enabled = false;
					
					if (null != m_NavObstacle)
						m_NavObstacle.carving = false;

					int nStateFlag = m_StructureInfo._StateFlag;
					BitMask.SetMask(ref nStateFlag, (int)StructureFlagType.Removed, true);
					m_StructureInfo._StateFlag = (byte)nStateFlag;
				}
			}
			break;
		}
	}

	public IEnumerator RecoveryStructure()
	{
		// Coroutine started by OnLoadComplete for structures loaded as Removed outside battle; it
		// restarts HP from zero and heals every frame until full.
		m_bRecoveryDirect = true;
		m_nHP = 0;
		m_fHpPer = 0.0f;

		while (m_fHpPer < 1.0f)
		{
			// Heals 10% of max HP per second as a negative damage, rounded up: max HP 5000 at 0.02
			// s per frame heals 10 per frame, about ten seconds in all.
			int nRecoveryHp = -Mathf.CeilToInt(m_StatPoint.GetMaxHP() * Time.smoothDeltaTime * 0.1f);

			SetDamage(nRecoveryHp);

			// Up to half HP the scaffold is forced on and the obstacle carves again, except on
			// gates; past half the ruin is hidden, the tile shown and the model reappears.
			if (m_fHpPer <= 0.5f)
			{
				if (null != m_NavObstacle && m_Table.Kind != (byte)StructureKind.GATE)
					m_NavObstacle.carving = true;

				SetShowAdditionalObject(AdditionalObjectType.Working, true, true);
			}
			else if (m_fHpPer > 0.5f)
			{
				SetShowAdditionalObject(AdditionalObjectType.Destroyed, false, true);
				SetShowAdditionalObject(AdditionalObjectType.GroundTile, true, true);

				UtilGameObject.SetActive(m_ModelObject, true);
			}

			yield return null;
		}

		// Ends in Building if the Construction bit is still set, otherwise Normal, then refreshes
		// the upgrade mark.
		if (BitMask.IsSet((int)m_StructureInfo._StateFlag, (int)StructureFlagType.Construction))
			UpdateStatus(StructureStatus.Building);
		else
			UpdateStatus(StructureStatus.Normal);

		RefreshUpgradeableMark();

		m_bRecoveryDirect = false;
	}

	/// <summary>
	/// Resets the HUD flag and refuses in battle or during a tutorial, hiding the execution HUD;
	/// otherwise returns true.
	/// </summary>
	virtual public bool CheckUpgradable()
	{
		m_bUpgradableHUD = false;

		if (GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode) || GameMgr.Tutorial.IsPlayTutorial())
		{
			if (m_ExecHUD)
				m_ExecHUD.SetActive(false);

			return false;
		}
        
		return true;
	}

	public bool IsUpgradeable()
	{
		// Gather structures are never upgradeable and leave the reason bits as they were.
		if (IsGatherStructure())
			return false;
		
		bool isHallStructure = m_Table.Kind == (byte)StructureKind.HALL;
		ushort hallLevel = GameMgr.PcOwn.GetStructureLevel(0);

		// One level limit is checked per call, in order: max level, hall level too low for a
		// non-hall, then the player level cap for the hall. Bits the chosen branch does not touch
		// keep their value from earlier calls.
		if (IsUserMaxLv())
		{
			BitMask.Set(ref m_eUpgradeFalseReason, UpgradeFalseReason.AlreadyMaxLevel);
		}
		else if(!isHallStructure && m_TableNextLvStat.LimitLevel > hallLevel)
		{
			BitMask.Set(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughHallLevel);
		}
		else if(isHallStructure && GameMgr.PcOwn.m_PcLvUpTable != null && hallLevel + 1 > GameMgr.PcOwn.m_PcLvUpTable.HallLvMax)
		{
			// For the hall, upgrading stops once hall level + 1 exceeds HallLvMax of the player's
			// level table: with HallLvMax 5, a level 5 hall is blocked.
			BitMask.Set(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughPcLevel);
			BitMask.Unset(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughHallLevel);
		}
		else
		{
			// Money and workers are checked only when no level limit applies; the price is each
			// next-level cost after the COST_DECREASE buff, and reaching here clears the three
			// level bits.
			ulong[] uPrice = new ulong[(int)MoneyType.MAX];
			m_TableNextLvStat.ReqMoney.CopyTo(uPrice);

			for (int i = 0; i < (int)MoneyType.MAX; ++i)
			{
				GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.COST_DECREASE, (byte)ObjectType.CREATURE, 0, ref uPrice[i]);
			}

			BitMask.SetMask(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughMoney, GameMgr.Money.IsHavingEnoughMoney(uPrice) != MoneyMgr.FailedReasonFlag.Success);
			BitMask.SetMask(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughWorker, !GameMgr.Money.IsHavingEnoughWorker(m_TableNextLvStat.ReqWorker, m_TableNextLvStat.BuildTime));

			BitMask.Unset(ref m_eUpgradeFalseReason, UpgradeFalseReason.AlreadyMaxLevel);
			BitMask.Unset(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughHallLevel);
			BitMask.Unset(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotEnoughPcLevel);			
		}

		// These three bits are set or cleared on every call: ID 65534 sets NewStructure, any
		// status but Normal sets Working, and an unsupported type sets NotSupportUpgrade.
		BitMask.SetMask(ref m_eUpgradeFalseReason, UpgradeFalseReason.NewStructure, 65534 == m_Info._ID);
		BitMask.SetMask(ref m_eUpgradeFalseReason, UpgradeFalseReason.Working, StructureStatus.Normal != m_eStatus);
		BitMask.SetMask(ref m_eUpgradeFalseReason, UpgradeFalseReason.NotSupportUpgrade, m_bNotSupportUpgradeMenu);

		// Upgradeable only when no bit at all remains.
		return (UpgradeFalseReason.Success == m_eUpgradeFalseReason);
	}

	public void RefreshUpgradeableMark()
	{
		// Stores the result and shows or hides the mark, which is created the first time it is
		// shown.
		m_bIsUpgradeable = IsUpgradeable();
		SetShowAdditionalObject(AdditionalObjectType.UpgradeableMark, m_bIsUpgradeable);
	}

	public void SetBuildTime(uint buildTime, bool bCancel = false, bool bCash = false, bool levelUp = true)
	{
		// Ignored outside normal and build mode and while the layout UI is open, leaving the timer
		// and flags unchanged.
		if ((!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.NormalMode) && !Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BuildMode)) || GameMgr.PcOwn.m_IsOnLayoutUI)
			return;

		m_StructureInfo._BuildRemainSec = buildTime;

		if (bCancel)
		{
			// Cancelling marks the build-end packet as handled and hides the bar.
			m_bSendBuildComplete = true;
			m_bShowBuildBar = false;
		}
		else if (0 == buildTime)
		{
			if (bCash)
			{
				// A cash finish records the ID so SendBuildEndPacket reports cash use.
				GameMgr.Money.SetUseCashID(m_Info._ID);
			}
			
			m_bShowBuildBar = false;

			if (!bCancel)
			{
				// Below max level, a selected structure leaves build mode and releases the camera,
				// and the level is raised through LevelupStructure unless levelUp is false.
				if (!IsUserMaxLv())
				{
					if (GameMgr.ObjectSelector.IsSelected(m_Info._ID))
					{
						GameMgr.Build.BackToNormalMode();
						GameMgr.Build.MoveStructureComplete(true);
						GameMgr.ProcGame.ReleaseCameraLock();
					}

					if (levelUp)
					{
						GameMgr.PcOwn.LevelupStructure(m_StructureInfo);
					}
				}

				RefreshHUDStatus();
			}

			// Points m_Info at the structure info so later reads see the updated values.
			m_Info = m_StructureInfo;
		}
		else
		{
			// A running timer arms the build-end packet and shows the build bar.
			m_bSendBuildComplete = false;
			m_bShowBuildBar = true;
		}
	}

	public void SendBuildEndPacket()
	{
		// Sends at most once per armed timer, because the flag is set again right after sending.
		if (!m_bSendBuildComplete)
		{
			GameMgr.Network.SendStructureBuildEnd((byte)ServerType.Game, m_StructureInfo._ID, GameMgr.Money.IsUseCashID(m_Info._ID));
			m_bSendBuildComplete = true;
		}
	}

	public void SetStructureJobUpdateTime(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		// Job updates are handled only in normal or build mode; the job type byte picks the
		// handler.
		if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.NormalMode) && !Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BuildMode))
			return;

		switch (kJobInfo._Type)
		{
			case (byte)StructureJobType.CREATURE:
				ProcessUnitTrainJob(kJobInfo, eCashFlag);
				break;
			case (byte)StructureJobType.UNIT_UPGRADE:
				ProcessUnitUpgradeJob(kJobInfo, eCashFlag);
				break;
			case (byte)StructureJobType.BUFF_UPGRADE:
				ProcessBuffUpgradeJob(kJobInfo, eCashFlag);
				break;
			case (byte)StructureJobType.RACE_SKILL:
				ProcessRaceSkillUpgradeJob(kJobInfo, eCashFlag);
				break;
			case (byte)StructureJobType.HERO_LVUP:
				ProcessHeroLvUpJob(kJobInfo, eCashFlag);
				break;
			case (byte)StructureJobType.ANCIENT_TOWER_BUILD:
				ProcessAncientTowerBuildJob(kJobInfo, eCashFlag);
				break;
		}
	}

	public void ProcessUnitTrainJob(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		// Returns quietly on other job types and when the unit or its level row is missing.
		if (kJobInfo._Type != (byte)StructureJobType.CREATURE)
			return;

		// boosting
		TableObjectData objectTable = GameMgr.TableObject.Get(kJobInfo._Tid);

		if (null == objectTable)
			return;

		// Stats come from the unit's current upgrade level, row TID plus level.
		byte nCreatureLv = GameMgr.PcOwn.GetUpgradeLv((byte)UpgradeType.UNIT, kJobInfo._Tid);
		TableObjectLvStatData objectLvStatTable = GameMgr.TableObjectLvStat.Get(objectTable.TID + nCreatureLv);

		if (null == objectLvStatTable)
			return;

		// Full duration is per-unit build time times the needed count, or capacity divided by unit
		// cost when none is set: capacity 100 and cost 5 give 20 units, and 30 s each gives 600 s.
		uint nTotalCreatureCount = m_TableLvStat.Capacity / objectTable.Cost;
		uint nWorkingTime = objectLvStatTable.BuildTime * ((0 < m_NeedCreatures) ? m_NeedCreatures : nTotalCreatureCount);

		m_uWorkingBaseTime = nWorkingTime;
		m_uWorkingTime = kJobInfo._RemainSec;

		// Zero remaining ends the job: the bar hides, the complete sound and effect play, the cast
		// loop is recycled and the status returns to Normal.
		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;

			PlayObjectSound("Create");

			m_bSendCreatureBuildComplete = true;
			UpdateStatus(StructureStatus.Normal);

			if (m_StructureEffect)
			{
				m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.WorkComplete, this);
			}

			EffectMgr.RecycleEffect(ref m_CastEffectLoad);

			// In the unit-training tutorial from step 4 on, finishing on the second gate in the
			// owner's list ends the tutorial's training step.
			if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.UNIT_TRAINING))
			{
				if (4 <= (int)GameMgr.Tutorial.m_eUnitTrainingStep)
				{
					List<StructureBase> trainingList = GameMgr.PcOwn.GetStructuresByKind((byte)StructureKind.GATE);
					if (1 < trainingList.Count)
					{
						if (trainingList[1].m_Info._ID == m_Info._ID)
						{
							GameMgr.Tutorial.SetUnitTrainingStep(TutorialMgr.UnitTrainingStep.TrainingEnd);
						}
					}
				}
			}
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendCreatureBuildComplete = false;

			// The first update of a running job switches to Working, starts the troop loop effect
			// and sets the working and boost icons to the unit.
			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				m_CastEffectLoad = GameMgr.Effect.LoadEffect(EffectMgr.Type.Common,	GlobalValue.s_AssembleTroopsLoop[(int)GameMgr.PcOwn.Race],	m_Transform.localPosition,	GetWidth() / 6.8f, 9999f, null);
				
				if (null != m_StructureHUD)
				{
					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, IconMgr.Type.Creature, objectTable.Icon);
					GameMgr.Icon.SetIcon(m_StructureHUD.m_refSelectBoostWorkIcon, IconMgr.Type.Creature, objectTable.Icon);
				}
			}
		}

		// Units finished so far is count × per-unit time minus remaining time: 20 units of 30 s
		// with 540 s left means 60 s passed, so 2 units are done.
		uint nIncreaseAmount = (kJobInfo._Cnt * objectLvStatTable.BuildTime - kJobInfo._RemainSec);
		// Nothing produced yet: clears m_NeedCreatures and sends nothing.
		if (0 == nIncreaseAmount)
		{
			m_NeedCreatures = 0;
			return;
		}

		uint nCnt = nIncreaseAmount / objectLvStatTable.BuildTime;

		// A finished count above the total capacity sends nothing.
		if (nCnt > nTotalCreatureCount)
		{
			return;
		}

		// Reports finished units once per distinct job count, passing the cash flag through.
		if (0 < nCnt && m_uSendCreatureBuildCount != kJobInfo._Cnt)
		{			
			m_uSendCreatureBuildCount = kJobInfo._Cnt;

			if(eCashFlag != CashUseFlag.NONE)
			{
				UnityEngine.Debug.LogFormat("Send Cash Complete, ID : {0}, TID : {1}, COUNT : {2}",	m_StructureInfo._ID, kJobInfo._Tid, nCnt);
			}
			
			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.CREATURE, (byte)JobType.Job_Finish_End, kJobInfo._Tid, nCnt, (byte)eCashFlag);
		}
	}

	public void ProcessUnitUpgradeJob(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		// hide working bar if a work completed sec == 0
		TableObjectData objectTable = GameMgr.TableObject.Get(kJobInfo._Tid);

		if (null == objectTable)
			return;

		// Upgrade time comes from the next level's row, current unit level plus one.
		byte nCreatureLv = (byte)(GameMgr.PcOwn.GetUpgradeLv((byte)UpgradeType.UNIT, kJobInfo._Tid) + 1);
		TableObjectLvStatData objectLvStatTable = GameMgr.TableObjectLvStat.Get(objectTable.TID + nCreatureLv);

		if (null == objectLvStatTable)
			return;

		m_uWorkingBaseTime = objectLvStatTable.UpgradeTime;
		m_uWorkingTime = kJobInfo._RemainSec;

		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;

			PlayObjectSound("Create");

			UpdateStatus(StructureStatus.Normal);

			m_bSendCreatureBuildComplete = true;

			// On completion the finish packet goes out at once with the job count.
			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.UNIT_UPGRADE, (byte)JobType.Job_Finish_End, kJobInfo._Tid, kJobInfo._Cnt, (byte)eCashFlag);
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendCreatureBuildComplete = false;

			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				if (null != m_StructureHUD)
				{
					// Non-creature targets use hero icons with the _Full suffix; creatures use the
					// plain creature icon.
					bool bObject = (int)ObjectType.CREATURE != objectTable.Type;
					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, bObject ? IconMgr.Type.Hero : IconMgr.Type.Creature, string.Format("{0}{1}", objectTable.Icon, bObject ? "_Full" : string.Empty));
				}
			}
		}
	}

	public void ProcessBuffUpgradeJob(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		uint nJobTID = kJobInfo._Tid;
		TableGBStructureData gbStructureTable = GameMgr.TableGBStructure.Get(nJobTID);

		if (null == gbStructureTable)
			return;

		// Target level is 1 for a buff not yet active, otherwise current level plus one; the buff
		// row is GlobalBuff + level, and that level is sent as the count on completion.
		byte nSendingLv = (byte)1;

		if (GameMgr.PcOwn.IsActiveUpgrade(UpgradeType.BUFF, kJobInfo._Tid))
			nSendingLv = (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.BUFF, kJobInfo._Tid) + 1);

		TableGlobalBuffData globalBuffTable = GameMgr.TableGlobalBuff.Get(gbStructureTable.GlobalBuff + nSendingLv);

		if (null == globalBuffTable)
		{
			return;
		}

		m_uWorkingTime = kJobInfo._RemainSec;

		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;
			UpdateStatus(StructureStatus.Normal);

			m_bSendGlobalBuffUpgradeComplete = true;

			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.BUFF_UPGRADE, (byte)JobType.Job_Finish_End, nJobTID, (uint)nSendingLv, (byte)eCashFlag);
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendGlobalBuffUpgradeComplete = false;

			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				if (null != m_StructureHUD)
				{
					GameMgr.Icon.SetGlobalBuffIcon(m_StructureHUD.m_Icon_WorkingBar, (GlobalBuffType)globalBuffTable.Type, globalBuffTable.Kind);	
				}
			}
		}

		// Base time is set after the status change, from the buff row's ReqTime.
		m_uWorkingBaseTime = globalBuffTable.ReqTime;
	}

	public void ProcessRaceSkillUpgradeJob(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		uint uSkillTID = kJobInfo._Tid;

		TableSkillData tblSkill = null;
		TableSkillValueData tblSkillValue = null;
		// Skill tables are fetched for the next skill level, current plus one, and both have to
		// exist.
		SkillMgr.GetSkillTable(uSkillTID, (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.SKILL, kJobInfo._Tid) + 1), ref tblSkill, ref tblSkillValue);
		if (null == tblSkill || null == tblSkillValue)
			return;

		m_uWorkingBaseTime = tblSkillValue.UpgradeTime;
		m_uWorkingTime = kJobInfo._RemainSec;

		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;

			PlayObjectSound("Create");

			UpdateStatus(StructureStatus.Normal);
			m_bSendCreatureBuildComplete = true;

			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.RACE_SKILL, (byte)JobType.Job_Finish_End, kJobInfo._Tid, kJobInfo._Cnt, (byte)eCashFlag);
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendCreatureBuildComplete = false;

			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				if (null != m_StructureHUD)
				{
					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, IconMgr.Type.Creature, tblSkill.Icon);
				}
			}
		}
	}

	public void ProcessHeroLvUpJob(StructureJob kJobInfo, CashUseFlag eCashFlag = CashUseFlag.NONE)
	{
		// hide working bar if a work completed sec == 0
		TableObjectData objectTable = GameMgr.TableObject.Get(kJobInfo._Tid);

		if (null == objectTable)
			return;

		// The level row is TID plus the job's _Cnt, so the job count serves as the target level
		// here.
		TableObjectLvStatData objectLvStatTable = GameMgr.TableObjectLvStat.Get(objectTable.TID + kJobInfo._Cnt);

		if (null == objectLvStatTable)
			return;

		m_uWorkingBaseTime = objectLvStatTable.UpgradeTime;
		m_uWorkingTime = kJobInfo._RemainSec;

		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;

			PlayObjectSound("Create");

			UpdateStatus(StructureStatus.Normal);

			m_bSendCreatureBuildComplete = true;

			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.HERO_LVUP, (byte)JobType.Job_Finish_End, kJobInfo._Tid, kJobInfo._Cnt, (byte)eCashFlag);
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendCreatureBuildComplete = false;

			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				if (null != m_StructureHUD)
				{
					bool bHero = ((int)ObjectType.HERO == objectTable.Type);

					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, bHero ? IconMgr.Type.Hero : IconMgr.Type.Creature, objectTable.Icon);
				}
			}
		}
	}

	public void ProcessAncientTowerBuildJob(StructureJob kJobInfo, CashUseFlag eCashFlag)
	{
		TableObjectData objectTable = GameMgr.TableObject.Get(kJobInfo._Tid);

		if (null == objectTable)
			return;

		// Same level-row lookup as hero level-up, with BuildTime as the full duration.
		TableObjectLvStatData objectLvStatTable = GameMgr.TableObjectLvStat.Get(objectTable.TID + kJobInfo._Cnt);

		if (null == objectLvStatTable)
			return;

		m_uWorkingBaseTime = objectLvStatTable.BuildTime;
		m_uWorkingTime = kJobInfo._RemainSec;

		if (0 == m_uWorkingTime)
		{
			m_bShowWorkingBar = false;

			PlayObjectSound("Create");

			m_bSendCreatureBuildComplete = true;
			// Here the finish packet is sent before the status returns to Normal.
			GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_StructureInfo._ID, (byte)StructureJobType.ANCIENT_TOWER_BUILD, (byte)JobType.Job_Finish_End, kJobInfo._Tid, kJobInfo._Cnt, (byte)eCashFlag);

			UpdateStatus(StructureStatus.Normal);
		}
		else
		{
			m_bShowWorkingBar = true;
			m_bSendCreatureBuildComplete = false;

			if (StructureStatus.Working != m_eStatus)
			{
				UpdateStatus(StructureStatus.Working);

				if (null != m_StructureHUD)
				{
					bool bHero = ((int)ObjectType.HERO == objectTable.Type);

					GameMgr.Icon.SetIcon(m_StructureHUD.m_Icon_WorkingBar, bHero ? IconMgr.Type.Hero : IconMgr.Type.Creature, objectTable.Icon);
				}
			}
		}
	}

	public void CancelUpgrading()
	{
		// Returns to Normal, clears every state flag and ends the build timer as cancelled, which
		// hides the bar and disarms the build-end packet.
		UpdateStatus(StructureStatus.Normal);
		m_StructureInfo._StateFlag = 0;
		
		SetBuildTime(0, true);
	}

	/// <summary>
	/// True when LoadComplete mirrored the structure for a map with only a right drop area.
	/// </summary>
	public bool IsInverted
	{
		get;
		private set;
	}

	public bool IsInvisibleState
	{
		// True only when the state flag equals exactly 16, not when that bit is set together with
		// others.
		get { return m_StructureInfo._StateFlag.Equals((byte)16); }
	}

	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		// Fails when the base load fails. Info, position, parent and sound table are set before
		// the HUD, attach table and collider, and OnLoadComplete then picks the initial status
		// from them.
		if (false == base.LoadComplete(info, table, bNew))
			return false;

		m_NeedCreatures = 0;
		
		// Info
		m_StructureInfo = info as StructureInfo;
        // An ID of 55001 sets m_b3DUIObject, which makes InitAdditionalObjectAttachFn register no
        // attachments.
        m_b3DUIObject = info._ID == 55001 ? true : false;

		// Object Name
		gameObject.name = m_TableShapeData.Body;

		// Calculate Position
		m_Transform.localPosition = GameMgr.Build.ConvertGridToCoord(m_StructureInfo._IdxX, m_StructureInfo._IdxZ, m_Table.GridX, m_Table.GridZ);

		// ObjectParent
		if (m_Own)
			m_Transform.parent = GameMgr.Pc.m_PcOwnStructureRoot.transform;

		m_TableSoundStructureData = GameMgr.TableSoundStructure.Get(info._TID);

		m_bNotSupportUpgradeMenu = IsMineStructure() || IsAncientTower();

		// HUD
		if (GameMgr.IsGameMode())
		{
			// HUD and attachments exist only in game mode; outside it m_StructureHUD stays null
			// and every attach slot stays empty.
			InitHUD();
			InitAdditionalObjectAttachFn();
		}

        InitCollisionInfo();

		OnLoadComplete(bNew);

		// The idle FSM state is added only outside battle and only for animated models.
		if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) && m_Animator)
			m_FSMSystem.AddState(new FSMStructureIdle(this));

		tag = "Tag_StructureNormal";

		m_eActionType = ActionType.None;

		m_OriginScale = m_Transform.localScale;
		m_OriginRot = m_Transform.localRotation;


		if( null != GameMgr.Terrain )
		{
			// A map with only a right drop area mirrors the structure, negating x scale and
			// turning it -90° about Y; any other layout restores the recorded transform.
			if( null == GameMgr.Terrain.m_DropAreaFront && 
				null == GameMgr.Terrain.m_DropAreaLeft  && 
				null != GameMgr.Terrain.m_DropAreaRight )
			{
				m_Transform.localScale = new Vector3( -m_Transform.localScale.x, m_Transform.localScale.y, m_Transform.localScale.z );
				m_Transform.localRotation = Quaternion.AngleAxis( -90, Vector3.up );
				IsInverted = true;
			}
			else
			{
				m_Transform.localScale = m_OriginScale;
				m_Transform.localRotation = m_OriginRot;
				IsInverted = false;
			}
		}

		return true;
	}

	public override bool InitBaseInfo(byte Lv)
	{
		// Keeps the structure info level in step with the base level.
		base.InitBaseInfo(Lv);
        
        if(m_StructureInfo != null)
            m_StructureInfo._Lv = Lv;

		return true;
	}

    protected void InitCollisionInfo()
    {
        // Only non-walkable structures get a carving box obstacle, its footprint the scaled grid
        // width minus CollOffset; it carves while moving too, updating after 0.5 units of motion.
        if (!IsWalkableStructure())
        {
            m_NavObstacle = UtilGameObject.GetComponentForce<NavMeshObstacle>(gameObject);
            m_NavObstacle.shape = UnityEngine.AI.NavMeshObstacleShape.Box;
            m_NavObstacle.carving = true;
            m_NavObstacle.carveOnlyStationary = false;
            m_NavObstacle.carvingMoveThreshold = 0.5f;
            m_NavObstacle.size = new Vector3(m_fScaledGridX - m_Table.CollOffset, 1.0f, m_fScaledGridX - m_Table.CollOffset);
        }

		float CollSizeX = 0.0f;
		// Spikes get a trigger twice the grid width.
		if( (int)StructureKind.SPIKE == m_Table.Kind )
		{
			CollSizeX = m_fScaledGridX * 2.0f;
		}
		else
		{
			CollSizeX =  m_fScaledGridX;
		}

		// Height is the table height times m_fInverseScale, clamped to 1–10: 12 × 0.5 gives 6 and
		// 30 × 0.5 gives 10.
		float fHeight = Mathf.Clamp(m_Table.Height * m_fInverseScale, 1.0f, 10.0f);

		m_Collider.enabled = true;
		m_Collider.size = m_ColliderSize = new Vector3(CollSizeX, fHeight, CollSizeX);
		m_Collider.center = new Vector3(0, fHeight * 0.5f, 0);
		// A trigger centred at half height spans from the ground up to fHeight.
		m_Collider.isTrigger = true;

		// The selected size adds one grid cell on each side in x and z, using the Z grid for
		// depth.
		m_SelectedColliderSize = new Vector3((m_fScaledGridX + GameMgr.GameSetting.GridCellSize * 2.0f), fHeight, (m_fScaledGridZ + GameMgr.GameSetting.GridCellSize * 2.0f));
    }

	protected void OnLoadComplete(bool bNew)
	{
		// Needs a child named Model; without it every later step is skipped, including the initial
		// status and the upgrade mark.
		Transform trsModel = m_Transform.Find("Model");
		if (null == trsModel)
			return;

		m_ModelObject = trsModel.gameObject;
		
		MeshRenderer modelRenderer = m_ModelObject.GetComponent<MeshRenderer>();
		if (modelRenderer)
		{
			// Shadows and reflection probes are switched off on the model renderer.
			modelRenderer.shadowCastingMode = ShadowCastingMode.Off;
			modelRenderer.receiveShadows = false;
			modelRenderer.reflectionProbeUsage = ReflectionProbeUsage.Off;
		}
		
		m_Animator = m_ModelObject.GetComponent<Animator>();

		m_EventStructure = UtilGameObject.GetComponentForce<EventStructure>(m_ModelObject);
		m_EventStructure.m_StructureBase = this;
		
		m_ObjectColor = UtilGameObject.GetComponentForce<ObjectColor>(m_ModelObject);
		m_ObjectColor.m_OriginalColors = GameMgr.Terrain.m_StructureColor;

		m_Scaling = UtilGameObject.GetComponentForce<Scaling>(m_ModelObject);
		// Scaling starts disabled and is enabled only while selected.
		m_Scaling.enabled = false;

		m_StructureEffect = m_ModelObject.GetComponent<StructureEffect>();
		if (m_StructureEffect)
		{
			m_StructureEffect.LoadSetEffect(this, EffectMgr.Type.Structure);
		}

		// The initial status comes from the stored flags: Construction means Building at level 0
		// and Upgrading otherwise, and an owned structure whose timer already reached zero sends
		// its build-end packet now.
		if (BitMask.IsSet((int)m_StructureInfo._StateFlag, (int)StructureFlagType.Construction))
		{
			UpdateStatus((0 == m_StructureInfo._Lv) ? StructureStatus.Building : StructureStatus.Upgrading);

			m_bSendBuildComplete = false;

			if (m_Own && 0 == m_StructureInfo._BuildRemainSec)
			{
				SendBuildEndPacket();
			}
		}
		else if (BitMask.IsSet((int)m_StructureInfo._StateFlag, (int)StructureFlagType.Removed)
			&& !IsNoneTargetingStructure() && !IsHideOnBattleStructure())
		{
			// Removed structures that can be targeted and are shown in battle become Destroyed; in
			// battle they are marked dead as corpses, elsewhere they rebuild through
			// RecoveryStructure.
			UpdateStatus(StructureStatus.Destroyed);

			if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
			{
				SetDead(true);
			}
			else
			{	
				base.StartCoroutine(RecoveryStructure());
			}
		}
		else
		{
			UpdateStatus(StructureStatus.Normal);

			// reset damage
			if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
			{
				// In battle, damage recorded earlier for this ID is reapplied when type and kind
				// match: 0 HP means dead, otherwise the difference is dealt, so 1000 max with 400
				// left deals 600.
				BattleDamageObject damageData = null;
				if (GameMgr.PcOwn.m_DamagedTargetObjects.TryGetValue((UInt32)m_Info._ID, out damageData))
				{
					if (damageData._Type == m_Table.Type && damageData._Kind == m_Table.Kind)
					{
						if (damageData._HP == 0)
						{
							SetDead(true);
						}
						else
						{
							SetDamage(m_TableLvStat.HP - damageData._HP);
						}
					}
				}
			}
		}
		
		RefreshUpgradeableMark();

		ResetRotate();

		// Applies the terrain's structure color to the model vertices, then plays the battle-start
		// effect in battle mode.
		m_ObjectColor.SetVertexColor(GameMgr.Terrain.m_StructureColor);

		// Effect
		if (GameMgr.ProcGame && GameMgr.ProcGame.IsMode(ProcGame.Step.BattleMode) && m_StructureEffect)
			m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.BattleStart, this);
	}

	virtual protected void ReleaseMesh()
	{
		if (!m_ModelObject)
			return;

		// Destroys the mesh of every MeshFilter under the model, inactive ones included.
		MeshFilter[] meshs = m_ModelObject.GetComponentsInChildren<MeshFilter>(true);

		for (int i = 0; i < meshs.Length; ++i)
			Destroy(meshs[i].mesh);
	}

	override public void OnDestroy()
	{
		base.OnDestroy();

		// Releases the HUD, every attached object and the components this class added or fetched.
		if (null != m_StructureHUD)
		{
			m_StructureHUD.Destroy();
			m_StructureHUD = null;
		}

		for (int i = 0; i < (int)AdditionalObjectType.Max; ++i)
		{
			if (m_AdditionalObjects[i])
				Destroy(m_AdditionalObjects[i]);
		}

		if (null != m_ObjectColor)
		{
			Destroy(m_ObjectColor);
		}

		if (null != m_Scaling)
		{
			Destroy(m_Scaling);
		}

		if (null != m_NavObstacle)
		{
			Destroy(m_NavObstacle);
		}

		if (null != m_EventStructure)
		{
			Destroy(m_EventStructure);
		}

		if (null != m_Collider)
		{
			Destroy(m_Collider);
		}
	}

	override public void OnEnable()
	{
		base.OnEnable();

		// Coroutines stop when an object is deactivated, so a recovery cut short is completed here
		// by setting the final status at once.
		if (m_bRecoveryDirect)
		{
			if (BitMask.IsSet((int)m_StructureInfo._StateFlag, (int)StructureFlagType.Construction))
				UpdateStatus(StructureStatus.Building);
			else 
				UpdateStatus(StructureStatus.Normal);

			RefreshUpgradeableMark();

			m_bRecoveryDirect = false;
		}
	}

	override public void OnDisable()
	{
		base.OnDisable();

		if (null != m_StructureHUD)
		{
			m_StructureHUD.SetActive(false);
		}

		if (m_bRecoveryDirect)
		{
			StopCoroutine(RecoveryStructure());
		}
	}

	override public void Update()
	{
		base.Update();

		// Shake
		UpdateShake();
	}

	protected virtual void OnTriggerEnter(Collider col)
	{
		// Gates and hero-revive structures skip this; for others, a creature entering resets its
		// nav-mesh wait timer.
		if (m_Table.Kind == (byte)StructureKind.GATE || m_Table.Kind == (byte)StructureKind.HERO_REVIVE)
			return;

		CreatureBase CreatureBase = col.gameObject.GetComponent<CreatureBase>();

		if (null != CreatureBase)
		{
			CreatureBase.m_NavMeshCheckTimer = 0.0f;
		}
	}

	protected virtual void OnTriggerExit(Collider col)
	{
		// Carving is restored when anything leaves the trigger, undoing CheckNavMesh.
		if (null != m_NavObstacle)
		{
			m_NavObstacle.carving = true;
		}
	}

	void OnTriggerStay(Collider col)
	{
		// Only trigger colliders count, and only when this structure has an obstacle.
		if (!col.isTrigger || null == m_NavObstacle)
			return;

		CheckNavMesh(col.gameObject);
	}

	void CheckNavMesh(GameObject go)
	{
		// Workers and monsters in the follow or attack-and-follow state inside the trigger build
		// up time; after 5 seconds carving is switched off so they can path through, and the timer
		// restarts.
		CreatureBase kCreature = go.GetComponent<CreatureBase>();

		if (null == kCreature)
			return;

		if (!kCreature.IsWorkerCreature() && !kCreature.IsMonsterCreature())
			return;

		int nAniIdx = kCreature.m_FSMSystem.CurrentStateID;

		if ((int)FSMStateType.CreatureFollow != nAniIdx && (int)FSMStateType.CreatureAttakAndFollow != nAniIdx)
			return;

		kCreature.m_NavMeshCheckTimer += Time.smoothDeltaTime;

		if (kCreature.m_NavMeshCheckTimer >= 5.0f)
		{
			m_NavObstacle.carving = false;
			kCreature.m_NavMeshCheckTimer = 0.0f;
		}
	}

	// Sound
	public override void GetSoundName(string type, ref string soundName, ref float volume, ref float delay)
	{
		// Without a sound row it logs and returns an empty name at volume 1 and no delay.
		if (null == m_TableSoundStructureData)
		{
			LogMgr.Message("StructureSound", "There's no table data for TID " + m_Table.TID.ToString());

			soundName = string.Empty;
			volume = 1.0f;
			delay = 0.0f;

			return;
		}

		// Unlisted types such as "Skill" leave the ref values as the caller passed them.
		switch (type)
		{
			case "Create":
				soundName = m_TableSoundStructureData.Create;
				volume = m_TableSoundStructureData.CreateVolume;
				delay = m_TableSoundStructureData.CreateDelay;
				break;
				
			case "Complete":
				soundName = m_TableSoundStructureData.Complete;
				volume = m_TableSoundStructureData.CompleteVolume;
				delay = m_TableSoundStructureData.CompleteDelay;
				break;

			case "Destroy":
				soundName = m_TableSoundStructureData.Destroy;
				volume = m_TableSoundStructureData.DestroyVolume;
				delay = m_TableSoundStructureData.DestroyDelay;
				break;

			case "Select":
				soundName = m_TableSoundStructureData.Select;
				volume = m_TableSoundStructureData.SelectVolume;
				delay = m_TableSoundStructureData.SelectDelay;
				break;

			case "Remove":
				soundName = m_TableSoundStructureData.Remove;
				volume = m_TableSoundStructureData.RemoveVolume;
				delay = m_TableSoundStructureData.RemoveDelay;
				break;

			case "Fire":
				soundName = m_TableSoundStructureData.Fire;
				volume = m_TableSoundStructureData.FireVolume;
				delay = m_TableSoundStructureData.FireDelay;
				break;

			case "Hit":
				soundName = m_TableSoundStructureData.Hit;
				volume = m_TableSoundStructureData.HitVolume;
				delay = m_TableSoundStructureData.HitDelay;
				break;

			case "Resource":
				soundName = m_TableSoundStructureData.Resource;
				volume = m_TableSoundStructureData.ResourceVolume;
				delay = m_TableSoundStructureData.ResourceDelay;
				break;
		}
	}

	// Sub ObjectID
	public void ResetRotate()
	{
		// Zeroes the local rotation of the first StructureRotate under the model, if there is one.
		StructureRotate structureRotate = m_ModelObject.GetComponentInChildren<StructureRotate>();
		if (null == structureRotate) return;
		
		structureRotate.transform.localRotation = Quaternion.Euler(Vector3.zero);
	}

	public void ChangeColliderSize(bool bSelect)
	{
		// Swaps between the normal and enlarged trigger sizes computed in InitCollisionInfo.
		if (null == m_Collider)
			return;

		m_Collider.size = (bSelect) ? m_SelectedColliderSize : m_ColliderSize;
	}
	
	public override void Select()
	{
		// Selection is blocked during that tutorial.
		if( GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.CREATEBARRAKS_EXCEPT_SELECT) )
			return;

		base.Select();

		// Action
		bool bMapEditMode = GameMgr.ProcGame.IsMode(ProcGame.Step.MapEditMode);
		// When an enabled action button is shown outside map edit mode, selecting runs its click
		// handler and unselects instead of opening the menu.
		if (!bMapEditMode && null != m_StructureHUD && m_bShowStructureActionBtn && m_StructureHUD.m_StructureActionBtn && m_StructureHUD.m_StructureActionBtn.isEnabled)
		{
			EventDelegate.Execute(m_StructureHUD.m_StructureActionBtn.onClick);
			GameMgr.ObjectSelector.Unselect();
			return;
		}

		// Color
		m_ObjectColor.StartFlicker(Color.gray);
		m_Scaling.enabled = true;
		
		GameMgr.Object.ShowSelectObject();
		
		// Outside map edit mode the full menu and boost icon are set up; in map edit mode only the
		// name is shown.
		if (!bMapEditMode)
		{
			ShowSelectMenu();
			SetHUDIcon();
		}
		else
		{
			m_bShowSelect_Name = true;
			RefreshHUDStatus();
		}

		// The select sound plays unless this re-selects the last selected object.
		if( !GameMgr.ObjectSelector.IsLastSelect() )
		{
			PlayObjectSound( "Select" );
		}

		ChangeColliderSize(true);

		if (m_StructureEffect)
		{
			m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Select, this);
		}

		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			GameMgr.Tutorial.TutorialSelectActionBtn();
		}

		// While guild raid marking is on, index 0 removes this structure's mark and any other
		// index changes it.
		if (GameMgr.Guild.m_GuildRaidMarkable)
		{
			if (GameMgr.Guild.m_GuildRaidMarkingIndexSelected == 0)
			{
				GameMgr.Guild.RemoveGuildRaidMarking(m_Info._ID);
			}
			else
			{
				GameMgr.Guild.ChangeGuildRaidMarking(m_Info._ID);
			}
		}
	}
	
	public override void UnSelect()
	{
		// Only runs when selected; undoes flicker, scaling, the selection marker, HUD panels,
		// collider size and every select flag.
		if( !m_bSelected )
			return;
		
		base.UnSelect();
		
		// Color
		m_ObjectColor.EndFlicker();
		m_Scaling.enabled = false;
		
		GameMgr.Object.HideSelectObject();

		if (null != m_StructureHUD)
		{
			m_StructureHUD.CloseSelectHUD();
		}

		ChangeColliderSize(false);

		m_bShowSelect_Normal = false;
		m_bShowSelect_Boost = false;
		m_bShowSelect_Name = false;

		for (int i = 0; i < 2; ++i) m_bShowSelect_Option[i] = false;
	}

	private void SetHUDIcon()
	{
		// Copies the atlas and sprite of the build, upgrade or working icon to the boost icon by
		// status; any other status clears it.
		if (null != m_StructureHUD
			&& null != m_StructureHUD.m_refSelectBoostWorkIcon)
		{
			if (IsBuilding())
			{
				m_StructureHUD.m_refSelectBoostWorkIcon.atlas = m_StructureHUD.m_Icon_StructureBuild.atlas;
				m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = m_StructureHUD.m_Icon_StructureBuild.spriteName;
			}
			else if (IsUpgrading())
			{
				m_StructureHUD.m_refSelectBoostWorkIcon.atlas = m_StructureHUD.m_Icon_StructureUpgrade.atlas;
				m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = m_StructureHUD.m_Icon_StructureUpgrade.spriteName;
			}
			else if (IsWorking())
			{
				m_StructureHUD.m_refSelectBoostWorkIcon.atlas = m_StructureHUD.m_Icon_WorkingBar.atlas;
				m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = m_StructureHUD.m_Icon_WorkingBar.spriteName;
			}
			else
			{
				m_StructureHUD.m_refSelectBoostWorkIcon.atlas = null;
				m_StructureHUD.m_refSelectBoostWorkIcon.spriteName = string.Empty;
			}
		}
	}

	public void SetShowHUD(bool bShow)
	{
		// Sets the normal, boost and name flags together and toggles the whole HUD.
		m_bShowSelect_Normal = m_bShowSelect_Boost = m_bShowSelect_Name = bShow;
		if (null != m_StructureHUD)
		{
			m_StructureHUD.SetActive(bShow);
		}
	}

	override protected bool IsUpdateHUDPos()
	{
		// HUD positions are recomputed when the base asks for it or any structure HUD element is
		// shown.
		if (base.IsUpdateHUDPos())
			return true;

		return m_bShowStructureBuildConfirmMenu || m_bShowStructureActionBtn ||  m_bShowSelect_Name || m_bShowSelect_Boost || m_bShowSelect_Normal || m_bShowBuildBar || m_bShowWorkingBar;
	}

	public override void UseSkill(SkillParam param)
	{
		// Stores target and position before ProcessSkill, which reads m_SkillUsePos and
		// m_SkillUseTarget.
		base.UseSkill(param);
		
		m_UseSkillTID = param.m_SkillData.TID;
		m_SkillUseTarget = param.m_Target;
		m_SkillUsePos = param.m_UsePos;

		ProcessSkill(param.m_SkillData, param.m_SkillValueData);

		// A cast effect loads only when its name has more than one character; its scale is
		// HitRange/5, so 10 gives 2, except HitRange 9999 uses 1.
		if (1 < param.m_SkillData.CastEffect.Length)
		{
			float fEffectScale = (param.m_SkillValueData.HitRange != 9999f)? param.m_SkillValueData.HitRange / 5f : 1f;
			GameMgr.Effect.LoadEffect(EffectMgr.Type.Skill, param.m_SkillData.CastEffect, m_SkillUsePos, fEffectScale, SkillMgr.GetTotalEffectTime(param.m_SkillData, param.m_SkillValueData));
		}

		// Sound
		PlayObjectSound("Skill");

		UsedAISkill();
	}

	public override void ProcessBasicSkill()
	{
		base.ProcessBasicSkill();
		//Sound
		PlayObjectSound("Fire");
			
		if (null != m_TableBullet)
		{
			// Bullet type 3 fires once: the first shot sets m_bContinueAttack, and later calls
			// return while that is set or the target is dead.
			if (3 == m_TableBullet.Type && (m_bContinueAttack || (m_AttackGoTarget && m_AttackGoTarget.IsDie())))
				return;

			if (3 == m_TableBullet.Type)	m_bContinueAttack = true;

			Vector3 vTargetObjectPos = (null != m_AttackGoTarget) ? m_AttackGoTarget.GetTargetPos() : Vector3.zero;
			
			// Skill kind 1301 fans bullets along the ground toward the target at skill range;
			// bullet i turns by (i − count/2) × DistanceAngle, so 3 bullets at 15° fly at −15°, 0°
			// and 15°.
			if (m_TableSkill.Kind == 1301)
			{
				Vector3 vBulletForward = vTargetObjectPos - GetTargetPos();
				vBulletForward.y = 0.0f;
				vBulletForward.Normalize();

				for(int count = 0; count < m_TableBullet.BulletCount; ++count)
				{
					if(1 < m_TableBullet.BulletCount)
					{
						int halfCount = m_TableBullet.BulletCount / 2;

						Quaternion angle = Quaternion.AngleAxis((float)((count - halfCount) * m_TableBullet.DistanceAngle), Vector3.up);
						Vector3 forwardOfAngle = angle * (vBulletForward * m_TableSkillValue.Range);
						vTargetObjectPos = GetTargetPos() + forwardOfAngle;						
					}
					else
					{
						vTargetObjectPos = GetTargetPos() +( vBulletForward * m_TableSkillValue.Range);
					}

					BuffInfo AI_Info = new BuffInfo();
					AI_Info.m_SkillData = m_TableSkill;
					AI_Info.m_SkillValueData = m_TableSkillValue;
					AI_Info.m_Count = m_TableSkillValue.AffectCount;
					AI_Info.m_fTime = m_TableSkillValue.AffectTime;
					AI_Info.m_UserBase = this;

					StartCoroutine(GameMgr.Effect.AddSkillBullet(m_TableBullet, this, vTargetObjectPos, m_TableSkill, m_TableSkillValue, AI_Info));
				}
			}
			else if (m_TableSkill.Kind == 1306)
			{
				// Kind 1306: the first shot goes to the current target, and each later shot
				// retargets to another creature in range, excluding the last target.
				if (m_bSecondBullet)
				{
					Dictionary<ushort, bool> exceptionTable = new Dictionary<ushort, bool>();
					if ( m_AttackGoTarget )
					{
						exceptionTable.Add(m_AttackGoTarget.m_Info._ID, true);
					}

					m_AttackGoTarget = GameMgr.Pc.FindAttackCreature(m_Own, this, m_Transform.localPosition, m_StatPoint.GetMaxRange(), m_StatPoint.GetMinRange(), exceptionTable);
				}
				else
				{
					m_bSecondBullet = true;
				}

				if ( m_AttackGoTarget )
				{
					StartCoroutine(GameMgr.Effect.AddBullet(m_TableBullet, this, m_AttackGoTarget, m_TableSkill, m_TableSkillValue, null, null));
				}
				else
				{
					m_bSecondBullet = true;
				}
			}
			else
			{
				TableSkillData tableChildSkill = null;
				TableSkillValueData tableChildSkillValue = null;

				// Other kinds may hand a child skill, from level row TID+1, to the bullet, but
				// only when the child's kind is 900 or 901.
				if(0 != m_TableSkill.ChildSkillTID)
				{
					tableChildSkill = GameMgr.TableSkill.Get(m_TableSkill.ChildSkillTID);

					if (null != tableChildSkill )
					{
						tableChildSkillValue = GameMgr.TableSkillValue.Get(tableChildSkill.TID + 1);
					}
				}

				TableSkillData skillData = null;
				TableSkillValueData skillValueData = null;

				if (null != tableChildSkill && null != tableChildSkillValue)
				{
					if (900 == tableChildSkill.Kind || 901 == tableChildSkill.Kind)
					{
						skillData = tableChildSkill;
						skillValueData = tableChildSkillValue;
					}
				}

				if (null != m_AttackGoTarget)
				{
					StartCoroutine(GameMgr.Effect.AddBullet(m_TableBullet, this, m_AttackGoTarget, m_TableSkill, m_TableSkillValue, skillData, skillValueData));
				}
			}
		}
		else
		{
			if (null != m_AttackGoTarget)
			{

				// Without a bullet table the hit effect plays on the target if it is active, and
				// the hit is resolved through SkillMgr coroutines.
				if (m_AttackGoTarget.isActiveAndEnabled)
					m_AttackGoTarget.StartCoroutine(GameMgr.Effect.LoadObjectHitEffect(m_HitEffect, m_AttackGoTarget.GetTargetPos(), m_AttackGoTarget, m_TableSkillValue.HitRange));
				
				GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_AttackGoTarget.m_Transform.localPosition, this, m_AttackGoTarget, null));
			}
			else
			{
				GameMgr.Skill.StartCoroutine(GameMgr.Skill.SkillHit(m_TableSkill, m_TableSkillValue, m_Transform.localPosition, this, null, null));
			}
		}
	}

	public override void ProcessSkill(TableSkillData tblSkillData, TableSkillValueData tblSkillValueData)
	{
		base.ProcessSkill(tblSkillData, tblSkillValueData);
		
		//Sound
		PlayObjectSound("Fire");

		// Bullet skills use the same kind 1301 fan as basic attacks; other bullets go to the skill
		// target, falling back to m_GoTarget.
		TableBulletData tableBullet = GameMgr.TableBullet.Get(tblSkillValueData.BulletTID);

		// Bullet
		if (null != tableBullet)
		{
			if (tblSkillData.Kind == 1301)	
			{
				// The direction is computed once before the loop because m_SkillUsePos is
				// overwritten with each bullet's end point.
				Vector3 vBulletForward = m_SkillUsePos - m_Transform.localPosition;
				vBulletForward.y = 0.0f;
				vBulletForward.Normalize();

				for(int count = 0; count < tableBullet.BulletCount; ++count)
				{
					int halfCount = tableBullet.BulletCount / 2;

					Quaternion angle = Quaternion.AngleAxis((float)((count - halfCount) * tableBullet.DistanceAngle), Vector3.up);
					Vector3 forwardOfAngle = angle * (vBulletForward * tblSkillValueData.Range);
					m_SkillUsePos = m_Transform.localPosition + forwardOfAngle;

					BuffInfo AI_Info = new BuffInfo();
					AI_Info.m_SkillData = tblSkillData;
					AI_Info.m_SkillValueData = tblSkillValueData;
					AI_Info.m_Count = tblSkillValueData.AffectCount;
					AI_Info.m_fTime = tblSkillValueData.AffectTime;
					AI_Info.m_UserBase = this;

					StartCoroutine(GameMgr.Effect.AddSkillBullet(tableBullet, this, m_SkillUsePos, tblSkillData, tblSkillValueData, AI_Info));
				}
			}
			else	
			{
				ObjectBase vTargetObject = (null != m_SkillUseTarget) ? m_SkillUseTarget : m_GoTarget;
				StartCoroutine(GameMgr.Effect.AddBullet(tableBullet, this, vTargetObject, tblSkillData, tblSkillValueData, null, null));
			}
		}
		else
		{
			// Bulletless skills hit once; for looping animations m_bSkillHit stays set so later
			// calls do not hit again, otherwise it is set back to false.
			if (!m_bSkillHit)
			{
				// static skill hit
				StartCoroutine(GameMgr.Skill.SkillHit(tblSkillData, tblSkillValueData, m_SkillUsePos, this, m_SkillUseTarget, null));
				m_bSkillHit = m_bLoopAnimation ? true : false;
			}
		}
	}
	public override void SetDamage(int nDamage)
	{
		base.SetDamage(nDamage);

		// Each HP change updates the broken smoke: shown at or below half HP unless destroyed, so
		// the negative values from RecoveryStructure hide it again above half.
		ShowBrokenEffect((m_fHpPer <= 0.5f && StructureStatus.Destroyed != m_eStatus));
	}

	public override void SetDead(bool alreadyCorpse = false)
	{
		base.SetDead(alreadyCorpse);

		// A reviving structure returns through SetRevival two seconds later and skips the death
		// rewards.
		if(m_bRevival)
		{
			Invoke("SetRevival", 2f);
		}
		else
		{
			// alreadyCorpse, passed for structures loaded already dead, skips rewards, events and
			// effects but still sets the Destroyed status.
			if(false == alreadyCorpse)
			{
				// Mana is granted on destruction except in DUEL battles.
				if (0 < m_Table.GetMP && GameMgr.ProcGame.m_eBattleType != BattleType.DUEL)
				{
					GameMgr.Battle.AddMana(m_Table.GetMP, m_Transform.localPosition);
				}

				BattleObject battleObject = new BattleObject();
				battleObject._Tid = m_StructureInfo._TID;
				battleObject._StructureID = m_StructureInfo._ID;
				battleObject._Lv = m_StructureInfo._Lv;

				// Owned structures report STRUCTURE_DEAD and others STRUCTURE_DESTORY.
				GameMgr.Battle.AddBattleEvent(battleObject, m_Transform.localPosition, (m_Own) ? BattleEventType.STRUCTURE_DEAD : BattleEventType.STRUCTURE_DESTORY, 0, 0, 0);
				
				// Destroying the hall counts every structure and the full reward rate as destroyed
				// and starts the battle-end sequence.
				if (m_Table.Kind == (byte)StructureKind.HALL)
				{
					GameMgr.Battle.m_nDestroyedStructureCount = GameMgr.Battle.m_nTotalStructureCount;
					GameMgr.Battle.m_nDestroyedRateForReward = GameMgr.Battle.m_nTotalDestroyRateForReward;
					GameMgr.Battle.RefreshRealtimeDamage();
					GameMgr.Battle.RefreshRealtimeReward();
					GameMgr.Battle.StartCoroutine(GameMgr.Battle.CoBattleEndDirect());
				}
				else
				{
					StructureHall structHall = GameMgr.Pc._PcOtherMgr.GetHallStructure();
					if (null != structHall && 0 < m_TableLvStat.Weight && 0 < GameMgr.Battle.m_nTotalDestroyRate)
					{
						// Other structures deal hall damage in proportion to their weight: hall
						// max HP 20000, weight 5 and total rate 100 give 1000.
						int hallDamage = Mathf.RoundToInt(structHall.m_StatPoint.GetMaxHP() * ((float)m_TableLvStat.Weight / (float)GameMgr.Battle.m_nTotalDestroyRate));
						structHall.SetDamage(hallDamage);
					}

					// Mines only log; other structures add one to the destroyed count, capped at
					// the total, while the hall still stands, then refresh damage and reward.
					if (IsMineStructure() || IsAirMineStructure())
					{
						if ((m_AttackGoTarget))
						{
							LogMgr.Message("Mine Explosion", m_AttackGoTarget.name);
						}
					} 
					else if (structHall == null || structHall.IsDie() == false)
					{
						if (GameMgr.Battle.m_nDestroyedStructureCount < GameMgr.Battle.m_nTotalStructureCount)
						{
							GameMgr.Battle.m_nDestroyedStructureCount++;
						}
						
						GameMgr.Battle.RefreshRealtimeDamage();
						GameMgr.Battle.RefreshRealtimeReward(m_TableLvStat.Weight);
					}
				}
				
				if(GameMgr.ProcGame.m_eBattleType.Equals(BattleType.ANCIENT_WAR))
				{
					GameMgr.Battle.CheckAncientUI();
				}
				
				// battle hero camera setting
				CreatureHero kHero = GameMgr.Battle.m_BattleHero;

				if (kHero)
				{
					kHero.UseStructureDestroyPassive(this);
				}
				
				ShowBrokenEffect(false);

				// Effect
				if (m_StructureEffect)
					m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Destroy, this);
				
				// Camera Shake
				GameMgr.Battle.m_BattleCamera.SetCameraShake(m_Table.CameraWeight, m_Table.CameraWeight, 0.5f);
			}
		}
		
		// Runs on every death path, so a reviving structure also passes through Destroyed first.
		UpdateStatus(StructureStatus.Destroyed);
	}

	public void SetRevival()
	{
		// Restores HP to m_fRevivalHpPer × 0.01 of max, so 30 revives at 30%, and the four-second
		// timer lets UpdateHUD show the bar again.
		m_nHP = Mathf.RoundToInt(m_StatPoint.GetMaxHP() * m_fRevivalHpPer * SHAKE_TICK_TIME);
		m_fHpPer = m_fRevivalHpPer * SHAKE_TICK_TIME;
		m_fShowHPTime = 4.0f;
		m_bShowHPBar = false;

		// Clears the revival state and the FSM suspension before returning to Normal so the
		// structure acts again.
		m_bCalledSetDeadFunc = false;
		m_bRevival = false;
		m_fRevivalHpPer = 0;

		SetSuspendedFSMUpdate(false);

		UpdateStatus(StructureStatus.Normal);

		float fEffectScale = GetWidth() / 6.8f;
		GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, GlobalValue.s_RegenEffect[m_Table.Race], m_Transform.localPosition, fEffectScale, 3.0f);
	}

	public override void SetAlpha(float alpha)
	{
		if (!m_ObjectColor)
			return;

		m_ObjectColor.SetAlpha(alpha);
	}

	public bool IsDisposition(int layout)
	{
		// Structures in the invisible state count as placed in every layout; an index past the
		// three slots returns false.
		if (IsInvisibleState)
			return true;

		if (m_Dispoistion.Length <= layout)
			return false;
        
		return m_Dispoistion[layout];
	}

	public void SetDisposition(int layout, bool disposition)
	{
		// Out-of-range layout indexes are ignored.
		if (m_Dispoistion.Length <= layout)
			return;

		m_Dispoistion[layout] = disposition;
	}

	public void CopyDisposition(int from, int to)
	{
		// Copies one layout's placement flag to another; both indexes have to be in range.
		if (m_Dispoistion.Length <= from || m_Dispoistion.Length <= to)
			return;

		m_Dispoistion[to] = m_Dispoistion[from];
	}

    //----------------------------------------------------------------------------
    //BOX MSG CallBack Function
    //----------------------------------------------------------------------------
    private void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Button parameter 0 holds the money amount and 1 the cash price from DoBoost's box; only
        // the cash price is checked.
        uint nReqMoney = 0;
        uint nNeedCash = 0;
        object[] btnMsg = null;

        if (null != _param && _param.TryGetValue(MessageMgr.ParamType.Btn, out btnMsg))
        {
            if (null != btnMsg[0])
            {
                nReqMoney = Convert.ToUInt32(btnMsg[0]);
            }

            if (null != btnMsg[1])
            {
                nNeedCash = Convert.ToUInt32(btnMsg[1]);
            }
        }

        // Enough cash finishes the build as a cash finish; otherwise the cash shop opens.
        if (GameMgr.Money.IsHavingEnoughCash(nNeedCash))
        {
            SetBuildTime(0, false, true);

            if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.BUILD_STRUCTURE))
            {
                GameMgr.Tutorial.SetUseCashBuildStructureStep(TutorialMgr.UseCashBuildStructureStep.WaitBuildEnd);
            }
        }
        else
        {
            GameMgr.ProcGame.OpenCashshopUI(true);
        }
    }

    void MsgCB_ConfirmCancelConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Marks the build-end packet handled so a finished timer does not also send it, then asks
        // the server to cancel.
        m_bSendBuildComplete = true;
        GameMgr.Network.SendStructureBuildCancel((byte)ServerType.Game, m_Info._ID);
    }

    void MsgCB_ConfirmCancelJob(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Cancels the job stored by DoCancel, sending its type, target and count with no cash
        // flag.
        GameMgr.Network.SendStructureJobUpdate((byte)ServerType.Game, m_Info._ID, m_JobInfo.m_StructureJob._Type, (byte)JobType.Job_Finish_Cancel, m_JobInfo.m_StructureJob._Tid, m_JobInfo.m_StructureJob._Cnt, (byte)CashUseFlag.NONE);
        UnSelect();
    }

    void MsgCB_ConfirmCancelHeroRevive(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        // Does nothing if the hero's info is gone by the time the box is confirmed.
        if (null == GameMgr.PcOwn.m_AtkHeroInfo)
            return;

        GameMgr.Network.SendHeroRevivalCancel((byte)ServerType.Game, GameMgr.PcOwn.m_AtkHeroInfo._TID);
        UnSelect();
    }

	void MsgCB_ConfirmDestroyStructure(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Shows a wait indicator, sends the destroy request and records the ID with the build
		// manager before unselecting.
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);

		GameMgr.Network.SendStructureDestory((byte)ServerType.Game, m_Info._ID);

		GameMgr.Build.SetDestroyStructureID(m_Info._ID);

		UnSelect();
	}
}
