using System.Collections.Generic;
using UnityEngine;

public class CreatureWorker : CreatureBase
{
	public enum BuildMoveState
	{
		GoToTarget = 0,
		GoToRepository = 1,
	};
	
	public ToDo m_WorkToDo = new ToDo();
	/// <summary>
	/// Animator float parameter that movement writes to. It switches to the carry-move parameter
	/// while a resource is carried and is reset to the move-speed parameter afterwards.
	/// </summary>
	public int m_AniParam = GlobalValue.AP_MOVESPEED;
	/// <summary>
	/// Set by OnStructureMoveCompleted. It is true only when the structure that just moved is the
	/// current work target.
	/// </summary>
	public bool m_bTargetMoved = false;
	public bool m_bRunAway = false;
	/// <summary>
	/// Set by WorkStart only for tasks whose object lacks the AutoBuild option.
	/// </summary>
	public bool m_bAssignedWork = false;
    /// <summary>
    /// Created on the first carry task, then shown or hidden as work starts and ends, and destroyed
    /// in OnDestroy.
    /// </summary>
    public GameObject m_CarryResource = null;
	/// <summary>
	/// Starts as GoToTarget. GoToCarry flips it on each carry leg, and WorkEnd resets it.
	/// </summary>
	public BuildMoveState m_BuildMoveState = BuildMoveState.GoToTarget;

    //------------------------------------------------------------------------------
    // property 
    //------------------------------------------------------------------------------
    public bool HasWork() { return m_WorkToDo.HasWork; }

    //------------------------------------------------------------------------------
	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		if (!base.LoadComplete(info, table, bNew))
			return false;

		if (m_Own)
			m_Transform.parent = GameMgr.Pc.m_PcOwnWorkerRoot.transform;

		m_Collider.isTrigger = true;

		// 대기상태
		FSMWorkerIdle fsmIdle = new FSMWorkerIdle(this);
		fsmIdle.AddTransition(e_FSMStateID.WorkerIdle, e_FSMStateID.WorkerIdle);
		fsmIdle.AddTransition(e_FSMStateID.WorkerDie, e_FSMStateID.WorkerDie);
		fsmIdle.AddTransition(e_FSMStateID.WorkerPatrol, e_FSMStateID.WorkerPatrol);
		m_FSMSystem.AddState(fsmIdle);

        // 이동 상태
        FSMWorkerMove fsmMove = new FSMWorkerMove(this);
        // Workers owned by another player can leave the move state only to patrol or move.
        if (m_Own)
        {
            fsmMove.AddTransition(e_FSMStateID.WorkerFighting, e_FSMStateID.WorkerFighting);
            fsmMove.AddTransition(e_FSMStateID.WorkerBuild, e_FSMStateID.WorkerBuild);
            fsmMove.AddTransition(e_FSMStateID.WorkerIdle, e_FSMStateID.WorkerIdle);
            fsmMove.AddTransition(e_FSMStateID.WorkerDie, e_FSMStateID.WorkerDie);
        }
        fsmMove.AddTransition(e_FSMStateID.WorkerPatrol, e_FSMStateID.WorkerPatrol);
        fsmMove.AddTransition(e_FSMStateID.WorkerMove, e_FSMStateID.WorkerMove);
        m_FSMSystem.AddState(fsmMove);

        if (m_Own)
        {
            // 건설 상태
            FSMWorkerBuild fsmBuild = new FSMWorkerBuild(this);
            fsmBuild.AddTransition(e_FSMStateID.WorkerIdle, e_FSMStateID.WorkerIdle);
            fsmBuild.AddTransition(e_FSMStateID.WorkerMove, e_FSMStateID.WorkerMove);
            m_FSMSystem.AddState(fsmBuild);

            // 채집 상태
            FSMWorkerGather fsmGather = new FSMWorkerGather(this);
			fsmGather.AddTransition(e_FSMStateID.WorkerIdle, e_FSMStateID.WorkerIdle);
			fsmGather.AddTransition(e_FSMStateID.WorkerMove, e_FSMStateID.WorkerMove);
			m_FSMSystem.AddState(fsmGather);

			// 타운하우스 방어 상태
			FSMWorkerFighting fsmFighting = new FSMWorkerFighting(this);
            fsmFighting.AddTransition(e_FSMStateID.WorkerMove, e_FSMStateID.WorkerMove);
            m_FSMSystem.AddState(fsmFighting);
        }

        // The run-away state is registered for every worker and only has a transition to patrol.
        FSMWorkerRunAway fsmRunAway = new FSMWorkerRunAway(this);
        fsmRunAway.AddTransition(e_FSMStateID.WorkerPatrol, e_FSMStateID.WorkerPatrol);
        m_FSMSystem.AddState(fsmRunAway);

        // 죽음 상태
        FSMWorkerDie fsmDie = new FSMWorkerDie(this);
	    fsmDie.AddTransition(e_FSMStateID.WorkerMove, e_FSMStateID.WorkerMove);
		m_FSMSystem.AddState(fsmDie);
        
		return true;
    }
    
    //------------------------------------------------------------------------------
	public override void OnEnable()
	{
		base.OnEnable();
	}

    public override void OnDisable()
    {
		base.OnDisable();
	}

    public override void OnDestroy()
    {
		base.OnDestroy();
        // The carry mesh is destroyed together with the worker.
        if (m_CarryResource != null)
            Destroy(m_CarryResource);
    }

    //------------------------------------------------------------------------------
	// 일꾼들 모션 갱신 함수
    //------------------------------------------------------------------------------
    public override void Update()
    {
        if (GameMgr.Loading.IsClosed())
            return;

        // The smoothed delta time feeds UpdateAngle for turning.
        float deltaTime = Time.smoothDeltaTime;
		UpdateAngle(deltaTime);

        // FSM에 Think를 호출
        UpdateFSM();
    }

    //------------------------------------------------------------------------------
    // 일꾼은 매프레임 마다 일을 하므로
    // 일을 할 블럭(건물이던지 광물이나 나무던지간에 상관없이) 주변을 정해주기나 멈춘 일꾼은 순찰을 시킨다
	//------------------------------------------------------------------------------
	public override void DecideTargetPosition(ref Vector3 vPos)
	{
		if (HasWork())
        {
			GoToWork(ref vPos);
		}
        else
        {
			Patrol(ref vPos);
		}
	}

	//------------------------------------------------------------------------------
	// 일거리 찾아가기
	//------------------------------------------------------------------------------
	private void GoToWork(ref Vector3 vPos)
    {
		// A destroyed or missing work object is logged and ends the work instead of choosing a
		// destination.
		if(!m_WorkToDo.ObjectBase)
        {
            LogMgr.Message("CreatureWorker::GoToWork()", "Fail");
			WorkEnd();
			return;
		}

		switch (m_WorkToDo.Kind)
        {
			case ToDoKind.CarryWood:
			case ToDoKind.CarryStone:
                GoToCarry(ref vPos);
				break;

			case ToDoKind.Build:
                GoToBuild(ref vPos);
				break;

			// Any kind other than carry or build is handled as gathering.
			default:
                GoToGather(ref vPos);
				break;
		}

  		// The extra speed percent is 1 while working or running away, and WorkEnd sets it back to
  		// 0.
  		SetAdditionalSpeedPercent(1.0f);
  	}

	//------------------------------------------------------------------------------
	// 채집레벨에 따른 추가 이동속도가 처리된다.
	// !!! 이동속도 + 채집 이동속도, MovingUI쪽도 신경써주자
	//------------------------------------------------------------------------------
	private void GoToGather(ref Vector3 vPos)
	{
		ObjectBase objBase;
		// The gather target is found by TargetID among the own player's objects. If it is missing,
		// vPos is left as passed in.
		if (!GameMgr.PcOwn.GetObjectBase(m_WorkToDo.TargetID, out objBase))
			return;

		if (objBase.m_Table.Type == (byte)eObjectType.CREATURE)
		{
			vPos = objBase.m_Transform.position;

			// The worker heads for a random point on a ring of radius 3 around the creature being
			// gathered.
			int iDegree = Random.Range(0, 360);
			float fX = TriFunction.Cos[iDegree] * 3;
			float fZ = -TriFunction.Sin[iDegree] * 3;

			vPos.x += fX;
			vPos.z += fZ;

            m_GoTarget = objBase;
			m_AttackGoTarget = objBase;	// 몬스터 채집시 회전 보간
		}
        else if (objBase.m_Table.Type == (byte)eObjectType.STRUCTURE)
        {
            // For a structure, any edge point is used. For other object types, vPos is left as
            // passed in.
            StructureBase SB = ((StructureBase)objBase);
            vPos = SB.GetRandEdgePos();
        }

		m_AniParam = GlobalValue.AP_MOVESPEED;
	}

	//------------------------------------------------------------------------------
	private void GoToBuild(ref Vector3 vPos)
	{	
		vPos = m_WorkToDo.ObjectBase.GetRandEdgePos();
		m_GoTarget = m_WorkToDo.ObjectBase;
		m_BuildMoveState = BuildMoveState.GoToTarget;
		m_AniParam = GlobalValue.AP_MOVESPEED;
	}

	//------------------------------------------------------------------------------
	private void GoToCarry(ref Vector3 vPos)
	{
		// 준비한 자재 건물로 이동 및 소지 표시
		if (m_BuildMoveState == BuildMoveState.GoToRepository)
		{
			// Second carry leg: the worker goes to the work target with the carry animation and
			// shows the resource. The state is set back to GoToTarget, so the next call goes to
			// storage again.
			vPos = m_WorkToDo.ObjectBase.GetRandEdgePos();
			m_GoTarget = m_WorkToDo.ObjectBase;
			m_BuildMoveState = BuildMoveState.GoToTarget;
			m_AniParam = GlobalValue.AP_CARRYMOVESPEED;

			if (m_CarryResource)
                m_CarryResource.SetActive(true);
        }

		// 창고 건물로 이동
		else
		{
            // Wood is the default. Only a CarryStone task switches to Stone.
            byte kind = (byte)ePropertyCreateResource.Wood;
			if (m_WorkToDo.Kind == ToDoKind.CarryWood)
				kind = (byte)ePropertyCreateResource.Wood;
			else if (m_WorkToDo.Kind == ToDoKind.CarryStone)
				kind = (byte)ePropertyCreateResource.Stone;

			List<StructureBase> StructureList;
			if (!GameMgr.PcOwn.GetStructuresByKindProperty((byte)eObjectKind.RESOURCE, kind, false, out StructureList))
				return;

			// The work target itself is never picked as storage. If nothing else is left, vPos is
			// unchanged and the state stays GoToTarget, so the next call tries again.
			StructureList.Remove((StructureBase)m_WorkToDo.ObjectBase);
			if (StructureList.Count == 0)
				return;

			// 가장 가까운 창고를 찾지말고 랜덤하게 가게함
			int iIndex = Random.Range(0, StructureList.Count);

			// Both ToArray calls use the same index, so the destination and m_GoTarget are the
			// same structure.
			vPos = StructureList.ToArray()[iIndex].GetRandEdgePos();
			m_GoTarget = StructureList.ToArray()[iIndex];
			m_BuildMoveState = BuildMoveState.GoToRepository;
			m_AniParam = GlobalValue.AP_MOVESPEED;
		}
	}

	//------------------------------------------------------------------------------
	private void Patrol(ref Vector3 vPos)
    {
		if (m_GoTarget)
        {
			// The cast needs m_GoTarget to be a StructureBase. WorkEnd and WorkStart clear it, so
			// a creature target from gathering does not reach this point through them.
			StructureBase SB = ((StructureBase)m_GoTarget);
			vPos = SB.GetRandEdgePos();
		}
		else
        {
			// 현재의 위치를 기준으로 큰 반경이 2개의 건설물만에 걸치면 해당 건물의 가장 바깥쪽을 순찰한다.
			// 충족하지 않을 경우 타운홀을 순찰한다.
            vPos = m_Transform.localPosition;

			PcBaseMgr PC;
			if(m_Own)
				PC = GameMgr.PcOwn;
			else
				PC = GameMgr.PcOther;
            StructureBase ST = PC.GetMovableRandomTarget();
			if (ST == null)
				return;

			m_GoTarget = ST;
			vPos = ST.GetRandEdgePos();
		}

		m_AniParam = GlobalValue.AP_MOVESPEED;
	}

	//------------------------------------------------------------------------------
	public void RunAway(ref Vector3 vPos)
    {
		SetAdditionalSpeedPercent (1.0f);

        // The hall is taken from the own or the other player's manager, depending on ownership.
        // With no hall, vPos is left as passed in.
        StructureHall SH = (m_Own) ? GameMgr.PcOwn.GetHallStructure() : GameMgr.PcOther.GetHallStructure();
		if (SH)
        {
            vPos = SH.m_GatePos;
        }

		m_AniParam = GlobalValue.AP_MOVESPEED;
    }

    //------------------------------------------------------------------------------
    public void WorkStart(ToDo work)
    {
		m_WorkToDo = work;
		// Clearing the previous target makes the next decision start fresh for the new task.
		m_GoTarget = null;

		// Tasks on objects with the AutoBuild option do not mark the worker as assigned and get no
		// carry mesh.
		if (!BitMask.IsSet(m_WorkToDo.ObjectBase.m_Table.Option, (int)eObjectOption.AutoBuild))
		{
			m_bAssignedWork = true;

			if (m_WorkToDo.Kind == ToDoKind.CarryWood || m_WorkToDo.Kind == ToDoKind.CarryStone)
			{
				string meshName = (m_WorkToDo.Kind == ToDoKind.CarryWood ? "Wood":"Stone");
				if (null == m_CarryResource)
				{
					// The mesh is attached under the "Bip001" child at a fixed local offset and
					// rotation.
					Transform myTransform = transform.Find("Bip001");
					m_CarryResource = GameMgr.Object.GetAdditionalObject(meshName, myTransform);
					m_CarryResource.transform.localPosition = new Vector3(-0.3f, 0.0f, 0.65f);
					m_CarryResource.transform.localRotation = Quaternion.Euler(0.0f, -90.0f, -90.0f);
				}
			}
		}
    }

	public void WorkEnd()
	{
		// HasWork becomes false, so the next DecideTargetPosition call patrols instead.
		m_WorkToDo.HasWork = false;

		m_BuildMoveState = BuildMoveState.GoToTarget;
		m_GoTarget = null;

		// MoveDestination이 멈춰도 멈추지 않을수 있으니 따로 처리해주는 내용 추가
		StopMove();

		if (m_Animator)
		{
			// Idle 상태를 만들면 Animating이 안되므로 이동애니메이션을 재생하는데 속도를 0로 하여 멈추게함.
			m_Animator.SetFloat(m_AniParam, -1.0f);
			// The playback rate goes back to 1 before the movement parameter is reset to the
			// move-speed parameter.
			m_Animator.speed = 1.0f;
		}

		m_AniParam = GlobalValue.AP_MOVESPEED;

        SetAdditionalSpeedPercent (0.0f);

		if (m_CarryResource)
			m_CarryResource.SetActive(false);
    }

	//------------------------------------------------------------------------------
	public void OnStructureMoveCompleted(ushort objectID)
	{
		// Any other ID sets the flag back to false. Nothing changes when there is no work object.
		if (m_WorkToDo != null && m_WorkToDo.ObjectBase)
			m_bTargetMoved = (m_WorkToDo.ObjectBase.m_Info._ID == objectID);
	}

	//------------------------------------------------------------------------------
	public override void ProcessBasicSkill()
    {
		base.ProcessBasicSkill();

		PlayObjectSound("Fire");

		TableBulletData TableBullet = m_TableBullet;
		if (TableBullet != null)
        {
			// A worker only fires bullets. Without a bullet table or a target, its basic skill
			// does nothing beyond the base call and the sound.
			if (m_AttackGoTarget)
            {
                StartCoroutine(GameMgr.Effect.AddBullet(TableBullet, this, m_AttackGoTarget, m_TableSkill, m_TableSkillValue));
			}
		}
    }
}
