/*
 * Represents a gatherable creature. On load it tags itself for gathering, turns its collider into
 * a trigger and registers an idle, move and die FSM. Each frame it runs that FSM and, in game
 * mode, refreshes its own gather HUD. The wander target depends on gather state. In the
 * GatherReady state it circles a saved start position. Otherwise it picks a random world point and
 * saves that point as the new start. StartGather and EndGather set and clear that saved position,
 * and OnEnable uses it to resume movement after the object is re-enabled.
 */
using UnityEngine;

public class CreatureMonster : CreatureBase
{
    /// <summary>
    /// Owns this creature's gather HUD. OnDestroy destroys the HUD and nulls this field, which is
    /// why later calls check it for null.
    /// </summary>
    private GatherHUDInstance m_GatherObject = new GatherHUDInstance();
    /// <summary>
    /// Radius in world units of the circle walked around the saved start position while in the
    /// GatherReady state.
    /// </summary>
    private float m_movableRadius = 8f;
    /// <summary>
    /// Holds world X in x and world Z in y. Vector2.zero means no gathering is in progress;
    /// OnEnable, EndGather and DecideTargetPosition all rely on that meaning.
    /// </summary>
    private Vector2 m_gatherStartPos = Vector2.zero;

	//------------------------------------------------------------------------------
	public override bool LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
	{
		// If the base load fails, no FSM states are registered and the caller gets false.
		if (!base.LoadComplete(info, table, bNew))
			return false;

		// Only creatures the player owns are moved under the player's gather root.
		if (m_Own)
			m_Transform.parent = GameMgr.Pc.m_PcOwnCreatureGatherRoot.transform;

		tag = "Tag_Gather";
		m_Collider.isTrigger = true;

		// 대기상태
		FSMGatherIdle fsmIdle = new FSMGatherIdle(this);
		// Idle registers transitions only to GatherIdle and GatherDie. Move also registers
		// GatherMove.
		fsmIdle.AddTransition(e_FSMStateID.GatherIdle, e_FSMStateID.GatherIdle);
		fsmIdle.AddTransition(e_FSMStateID.GatherDie, e_FSMStateID.GatherDie);
		m_FSMSystem.AddState(fsmIdle);

        // 이동상태
		FSMGatherMove fsmMove = new FSMGatherMove(this);
		fsmMove.AddTransition(e_FSMStateID.GatherIdle, e_FSMStateID.GatherIdle);
		fsmMove.AddTransition(e_FSMStateID.GatherMove, e_FSMStateID.GatherMove);
		fsmMove.AddTransition(e_FSMStateID.GatherDie, e_FSMStateID.GatherDie);
		m_FSMSystem.AddState(fsmMove);

        // 죽음 상태
		FSMGatherDie fsmDie = new FSMGatherDie(this);
		// No transitions are added to the die state here.
		m_FSMSystem.AddState(fsmDie);

        // 채집 고유 애니메이션 이름 뒤에 _Unique를 추가해서 Animator가 정상적으로 작동하게한다.
        if (m_Table.Kind == (byte)eObjectKind.Unique)
            this.name += "_Unique";

		return true;
	}
    
	//------------------------------------------------------------------------------
	public override void OnEnable()
	{
		base.OnEnable();

		// Until loading has finished, m_Table and m_Info may not be ready, so the HUD restore and
		// the movement resume are both skipped.
		if (!m_bLoadComplete)
			return;

		// 기존의 채집가능 상태를 토대로 HUD 띄우기
		GatherInfo GI = GameMgr.Gather.GetGatherInfo(m_Table.Type, m_Info._ID);
		if (GI != null && GI.m_StateFlag == 1)
		{
			m_GatherObject.SetActiveNameLabel(true);
			m_GatherObject.SetActiveTimeBar(true);
			m_GatherObject.SetActiveReqWorker(false);
		}

	    // 이전에 활동중이었으면 다시 활동하게 해준다.
	    if (m_gatherStartPos != Vector2.zero)
	    {
		    // Turns the saved XZ pair back into a ground-level point (y = 0). The move-speed
		    // parameter is then set to 1 so the move animation plays again.
		    StartMove(new Vector3(m_gatherStartPos.x, 0,  m_gatherStartPos.y));
		    m_Animator.SetFloat(GlobalValue.AP_MOVESPEED, 1);
		}
    }
		
    public override void OnDisable()
    {
        base.OnDisable();

		// The null check covers a disable that happens after OnDestroy has released the HUD.
		if (m_GatherObject != null)
			m_GatherObject.SetActiveHUD(false);
    }

    public override void OnDestroy()
	{
		// The HUD is released before base.OnDestroy runs. From then on m_GatherObject is null.
		m_GatherObject.DestroyHUD();
		m_GatherObject = null;

		base.OnDestroy();
    }

    //------------------------------------------------------------------------------
    // 몬스터와 채집수집품의 FSM상태 갱신 함수
    //------------------------------------------------------------------------------
    public override void Update()
    {
        // Neither the FSM nor the HUD is updated while GameMgr.Loading.IsClosed() returns true.
        if (GameMgr.Loading.IsClosed())
            return;

        UpdateFSM();
        if (GameMgr.IsGameMode()) UpdateHUD();
    }

    //------------------------------------------------------------------------------
    // HUD
    //------------------------------------------------------------------------------
    protected override void InitHUD()
    {
        GatherType kind = GatherType.Creature;
		m_GatherObject.InitHUD(GetUIName(), kind);
    }

    protected override void UpdateHUD()
    {           
        // When no HUD update is needed, both the base HUD and the gather HUD are skipped for this
        // frame.
        if (!m_bNeedHUDUpdate)
            return;
        base.UpdateHUD();

        if (m_GatherObject != null)
            m_GatherObject.UpdateHUD(m_Table, m_Info._ID, m_bSelected, 
				m_HUDTop, m_HUDBottom, m_HUDScale, m_HUDMenuScale);
	}

    //------------------------------------------------------------------------------
    public override void DecideTargetPosition(ref Vector3 vPos)
    {
        // With no gather info, vPos is left as the caller passed it.
        GatherInfo GI = GameMgr.Gather.GetGatherInfo(m_Table.Type, m_Info._ID);
        if (GI == null)
            return;

        // 움직이는 유닛에 없는 몬스터,채집물의 경우(애니메이션 재생이 안된다) 유닛 근처를 돌게한다.
        if (GI.m_StateFlag == (byte)eGatherStateFlag.GatherReady)
        {
            // Random.Range(int, int) excludes its upper bound, so the index is 0–359. The offset
            // is Cos·8 on X and −Sin·8 on Z, applied to the saved start position.
            int iDegree = Random.Range(0, 360);
            float fX = TriFunction.Cos[iDegree] * m_movableRadius;
            float fZ = -TriFunction.Sin[iDegree] * m_movableRadius;

            vPos.x = m_gatherStartPos.x + fX;
            vPos.y = 0;
            vPos.z = m_gatherStartPos.y + fZ;
        }
        else
        {
            // Example: half size (50, 40) with a drop-area collider height of 10 gives x in [-50,
            // 50] and z in [-50, 40]. Z is stretched only on the negative side.
            float xSize = GameMgr.Build.m_vWorldSizeHalf.x;
            float ySize = GameMgr.Build.m_vWorldSizeHalf.y;
            float addSize = GameMgr.Terrain.m_DropAreaLeftCollider.size.y;

            vPos.x = Random.Range(-xSize, xSize);
            vPos.y = 0;
            vPos.z = Random.Range(-ySize - addSize, ySize);

            // Saving the chosen point as the start lets a later GatherReady phase circle it and
            // lets OnEnable resume toward it.
            m_gatherStartPos.x = vPos.x;
            m_gatherStartPos.y = vPos.z;
        }
    }

    public string GetTextReqWorkerCount()
    {
        TableObjectLvStatData TON = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (TON == null)
            return string.Empty;

        // 유니크 몬스터 채집시에만 추가 버프치까지 갱신해서 보여준다.
        if (this.m_Table.Kind == (byte)eObjectKind.Unique)
        {
            // Only unique creatures show the extra workers allowed. For example, ReqWorker 3 and
            // MaxWorker 5 give "3(+2)".
            int iSub = TON.MaxWorker - TON.ReqWorker;
            return (TON.ReqWorker.ToString() + "(+" + iSub.ToString() + ")");
        }

        return TON.ReqWorker.ToString();
    }

    //------------------------------------------------------------------------------
    private uint GetGatherTimeFromTable()
    {
        TableObjectLvStatData TON = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (TON == null)
            return 0;

        // The row's BuildTime is used as the gather duration. It is 0 when the level row is
        // missing.
        return TON.BuildTime;
    }

    //------------------------------------------------------------------------------
    public void GetNeedGatherCash(uint leftTime, out uint cash, out uint cashDiscount)
    {
        TableObjectLvStatData TON = GameMgr.Table.GetObjectLvStatData(m_Info);
        if (TON == null)
        {
            cash = 0;
            cashDiscount = 0;
            return;
        }

        // UnitTime is the time already elapsed. For example, BuildTime 600 with 200 left gives
        // 400. That value, the total and ReqWorker go to the money manager to work out the cash
        // cost.
        uint TotalTime = TON.BuildTime;
        uint UnitTime = TotalTime - leftTime;
        GameMgr.Money.GetNeedCashAmountTime(UnitTime, TotalTime, out cash, out cashDiscount, TON.ReqWorker);
    }

    public void SetActiveNameLabel(bool active)
    {
        if (m_GatherObject != null)
            m_GatherObject.SetActiveNameLabel(active);
    }

	public void SetActiveReqWorker(bool active)
	{
		if (m_GatherObject != null)
			m_GatherObject.SetActiveReqWorker(active);
    }

	public void ReadyGather()
	{
	}

	public void StartGather()
	{
		// 몬스터, 채집품, 주술사등의 채집시 애니메이션 재생이 안되고 떠다니기만 하는 단점을 보완하기 위해서 추가된 부분이다.
		m_gatherStartPos.x = m_Transform.position.x;
		m_gatherStartPos.y = m_Transform.position.z;

		// 유니크 몬스터 채집시 자신 이외는 채집할 수 없게 하기 위해서.
		if (IsUniqueCreature())
		{
			// Hiding the required-worker label on a unique creature keeps other workers from being
			// offered for it.
			SetActiveReqWorker(false);
		}
	}

	public void EndGather()
	{
		// Resetting to zero means a later OnEnable will not resume movement.
		m_gatherStartPos = Vector2.zero;

		// The shared gather HUD is closed only when this creature was the selected one. After that
		// the selection is cleared.
		if (m_bSelected)
			GameMgr.ProcGame.m_GatherHUD.DeactiveAll();

		if (m_GatherObject != null)
			m_GatherObject.SetActiveHUD(false);

		m_bSelected = false;
	}
};
