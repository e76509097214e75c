/*
 * Runs a defensive tower that either carries a separate tower-unit creature or turns a rotating
 * barrel part. Tables with AddObjectTID have PostInit ask the owner's manager to create the tower
 * unit at the model's Attach offset, and Update picks it up later. Other towers find a
 * StructureRotate in the model instead. Each frame, Aiming turns the unit's yaw or the barrel's Z
 * toward the sight target, else the current target. Outside battle, RotateBarrel also turns the
 * barrel toward the angle set by SetRotateAngle. Both turns go through CalcDeltaAngle, which steps
 * the shorter way around the circle.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


#region Structure
public class StructureDefence : StructureBase
{
    /// <summary>
    /// When set, this target takes precedence over m_GoTarget in Aiming.
    /// </summary>
    public ObjectBase              m_SightTarget = null;

    Transform                      m_trfRotator;
    public StructureRotate         m_StructureRotate;
    public CreatureBase            m_Creature = null;
    /// <summary>
    /// Barrel goal in degrees; negative input is shifted by 360, e.g. -90 becomes 270.
    /// </summary>
    int                            m_nDestAngle;
    bool                           m_bRotating;
    /// <summary>
    /// Local offset of the model's Attach child, where the tower unit stands.
    /// </summary>
    Vector3                        m_kDeltaPos = Vector3.zero;
    
    //=========================================================================================
    public StructureDefence()
    {
        
    }

    //=========================================================================================
    public override bool    LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        // The tower FSM state is added only in battle mode for a structure in Normal status.
        if (Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode) && m_eStatus == StructureStatus.Normal)
        {
            m_FSMSystem.AddState(new FSMTower(this));
        }

        //Creature, Enemy 에 의해 Count 되는 것을 막기위해 서로다른 Tag 지정.
        tag = "Tag_StructureDeffence";

        if (m_Table.AddObjectTID != 0)
        {
            Transform kAttachTrf = m_ModelObject.transform.Find("Attach");
            // A missing Attach child logs a warning and leaves the offset at zero.
            if(kAttachTrf != null)
            m_kDeltaPos = m_ModelObject.transform.Find("Attach").localPosition;
            else LogMgr.Warning("StructureDeffence:LoadComplete", "Attach Not Find - Name : " + m_TableShapeData.Body);
        }

        if (isActiveAndEnabled)
        {
            StartCoroutine(PostInit(info._ID));
        }
        return true;
    }

    //=========================================================================================
    System.Collections.IEnumerator PostInit(UInt16 id)
    {
        // Waits one frame after load before creating the unit or reading the rotator.
        yield return null;

        if (!m_b3DUIObject)
        {
            if (m_Table.AddObjectTID != 0)
            {
                Vector3 pos = m_Transform.localPosition + m_kDeltaPos;
                // Chooses the owner's or the opponent's manager by ownership.
                PcBaseMgr pc = m_Own ? GameMgr.PcOwn as PcBaseMgr : GameMgr.PcOther as PcBaseMgr;
                pc.CreateTowerUnit(id, m_Table.AddObjectTID, pos);
            }
            else
            {
                m_StructureRotate = m_ModelObject.GetComponentInChildren<StructureRotate>();
                if (m_StructureRotate)
                {
                    m_trfRotator = m_StructureRotate.transform;
                }
            }
        }
    }

    //=========================================================================================
    public override void OnEnable()
    {
        base.OnEnable();

        SetActiveTowerUnit(true);
    }

    //=========================================================================================
    public override void OnDisable()
    {
        base.OnDisable();

        SetActiveTowerUnit(false);
    }

    //=========================================================================================
    public override void Update()
    {
        base.Update();

        // Polls the manager every frame until the tower unit created in PostInit appears, then
        // snaps it to the Attach offset.
        if(!m_b3DUIObject && m_Table.AddObjectTID != 0 && m_Creature== null)
        {
            PcBaseMgr pc = m_Own ? GameMgr.PcOwn as PcBaseMgr : GameMgr.PcOther as PcBaseMgr;

            if (pc != null)
            {
                m_Creature = pc.GetTowerUnit(m_StructureInfo._ID);
                if (m_Creature)
                {
                    m_Creature.transform.position = m_Transform.localPosition + m_kDeltaPos;
                }
            }
        }
        // The scripted barrel turn runs only outside battle mode, but aiming runs in every mode.
        if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
        {
            RotateBarrel();
        }

        Aiming();
    }

    //=========================================================================================
    public override void SetDead(bool alreadyCorpse)
    {
        base.SetDead(alreadyCorpse);

        SetActiveTowerUnit(false);

        // A dead tower stops its FSM and clears any continuing bullets.
        SetSuspendedFSMUpdate(true);
        DestroyContinueBullet();
    }

    public override void SetPos(Vector3 kPos)
    {
        base.SetPos(kPos);

        if (m_Creature)
        {
            m_Creature.transform.position = kPos + m_kDeltaPos;
        }
    }

    //=========================================================================================
    public override void UpdateStatus(StructureStatus _eStatus, Boolean bForce = false)
    {
        base.UpdateStatus(_eStatus, bForce);

        // The tower unit is visible only in Normal status and never for UI preview objects.
        bool showTowerUnit = !m_b3DUIObject && StructureStatus.Normal == _eStatus;
        SetActiveTowerUnit(showTowerUnit);
    }

    //=========================================================================================
    void    SetActiveTowerUnit(bool active)
    {
        // In game mode with no ProcGame, visibility is left unchanged.
        if(GameMgr.IsGameMode() && GameMgr.ProcGame == null)
        { return; }
        if (m_Creature)
        {
            m_Creature.SetActive(active);
        }
    }

    //=========================================================================================
    public override void    SetAlpha(float alpha)
    {
        base.SetAlpha(alpha);
        if (m_Creature)
        {
            m_Creature.SetAlpha(alpha);
        }
    }

    //=========================================================================================
    protected override void SetHUDOption()
    {
        if (m_Own)
        {
            // Own towers hide both stat options. Enemy towers show HP and DPS with their bonuses.
            m_bShowSelect_Option[0] = m_bShowSelect_Option[1] = false;
            return;
        }
            
        if (GameMgr.PcOther == null)
            return;

        GlobalBuffType globalType = GlobalBuffType.DEFFENCE_TILE_UP_HP;
        GlobalBuffDeffenceKind[] arrGlobalBuffKind = new GlobalBuffDeffenceKind[2];
        GuildbuffType[] arrGuildBuffType = new GuildbuffType[2];
        float[] arrValue = new float[2];
        float[] arrRepresentativeAccPercent = new float[2];
        string[] arrFormat = new string[2] { "N0", "F2" };

        arrValue[0] = m_TableLvStat.HP;
        // DPS uses Atk, or SAtk when Atk is zero, times AS over 120; e.g. SAtk 60 and AS 100 give
        // 50.
        arrValue[1] = ((m_TableLvStat.Atk == 0) ? m_TableLvStat.SAtk : m_TableLvStat.Atk) * m_TableLvStat.AS / 120f;
        arrGlobalBuffKind[0] = GlobalBuffDeffenceKind.UP_Hp;
        arrGlobalBuffKind[1] = GlobalBuffDeffenceKind.UP_Atk;

        m_StructureHUD.m_refStructureSelect_Option_Title[0].text = UIMgr.GetString("MSG_HUD_OPTION_TITLE_HP");
        m_StructureHUD.m_refStructureSelect_Option_Title[1].text = UIMgr.GetString("MSG_HUD_OPTION_TITLE_DPS");

        for (int i = 0; i < 2; ++i)
        {
            // Each stat's bonus adds its global-buff percent and the guild GB_DPS percent. For
            // example, value 1000 with 0.1 and 0.05 gives 100 + 50 = 150.
            float goldenPowder = GameMgr.PcOther.m_GlobalBuffMgr.GetAccumulatedPercent(globalType, (Byte)arrGlobalBuffKind[i]);
            arrRepresentativeAccPercent[i] = arrValue[i] * goldenPowder;

            goldenPowder = GameMgr.PcOther.m_GuildBuff.GetAccumulatedPercent(GuildbuffType.GB_DPS);
            arrRepresentativeAccPercent[i] += arrValue[i] * goldenPowder;

            m_bShowSelect_Option[i] = !m_Own;
            // The added-bonus message appears only for a positive bonus; HP uses format N0 and DPS
            // uses F2.
            m_StructureHUD.m_refStructureSelect_Option_Value[i].text = (arrRepresentativeAccPercent[i] > 0) ? UIMgr.GetString("MSG_HUD_OPTION_VALUE_ADD", UIMgr.MakeCommaNum(arrValue[i]), arrRepresentativeAccPercent[i].ToString(arrFormat[i])) : 
                UIMgr.GetString("MSG_HUD_OPTION_VALUE", UIMgr.MakeCommaNum(arrValue[i]));
        }
    }

    //=========================================================================================
    public void SetRotateAngle(int nAngle)
    {
        // Requests made during a turn or construction are dropped, not queued.
        if (m_bRotating)
            return;

        if (IsConstructing())
            return;

        m_bRotating = true;
        m_nDestAngle = nAngle < 0 ? (360 + nAngle) : nAngle;
    }

    //=========================================================================================
    void RotateBarrel()
    {
        if (m_trfRotator == null)
            return;

        if (!m_bRotating)
            return;

        float fAngle = m_trfRotator.localRotation.eulerAngles.z;

        // The barrel turns at a tenth of the aiming speed.
        CalcDeltaAngle(ref fAngle, m_nDestAngle, 0.1f);

        m_trfRotator.localRotation = Quaternion.Euler(0.0f, 0.0f, fAngle);
        // Rotation stops once the rounded Z angle equals the integer goal.
        if (m_nDestAngle.Equals(Mathf.RoundToInt(fAngle)))
        {
            m_bRotating = false;
        }
    }

    //=========================================================================================
    void Aiming()
    {
        Vector3 vTargetDir = Vector3.zero;
        Transform trfSource = m_Transform;
        ObjectBase goTarget = m_SightTarget;
        if (goTarget == null)
        {
            goTarget = m_GoTarget;
        }
                
        if (goTarget == null)
            return;

        // Flattens the direction so aiming only turns horizontally. A target at the same spot
        // normalizes to zero.
        vTargetDir = goTarget.m_Transform.localPosition - m_Transform.localPosition;
        vTargetDir.y = 0.0f;
        
        vTargetDir.Normalize();

        if (m_Creature != null)
        {
            // Keeps the unit pinned to the Attach offset and turns only its yaw toward the target.
            m_Creature.m_Transform.position = m_Transform.localPosition + m_kDeltaPos;
            m_Creature.m_vDirection = vTargetDir;

            float creatureRotate = m_Creature.m_Transform.localRotation.eulerAngles.y;
            Quaternion rotate = Quaternion.LookRotation(vTargetDir);
            float goalAngle = rotate.eulerAngles.y;

            if (creatureRotate == goalAngle)
                return;

            CalcDeltaAngle(ref creatureRotate, goalAngle, 1.0f);

            m_Creature.m_Transform.localRotation = Quaternion.Euler(0.0f, creatureRotate, 0.0f);
        }
        else if (m_StructureRotate != null)
        {
            // The barrel uses the reversed direction; a zero vector stops the turn here.
            m_vDirection = -vTargetDir;
            if (m_vDirection == Vector3.zero)
                return;

            if (IsInverted)
            {
                Quaternion inversion = Quaternion.LookRotation(m_vDirection);
                // For inverted structures, rotates the direction about the down axis by twice its
                // yaw plus 90°.
                m_vDirection = Quaternion.AngleAxis(inversion.eulerAngles.y * 2f + 90, Vector3.down) * m_vDirection;
            }

            // The barrel's Z angle is compared against the yaw of the look direction.
            float fAngle = m_trfRotator.localRotation.eulerAngles.z;

            Quaternion rotate = Quaternion.LookRotation(m_vDirection);
            float goalAngle = rotate.eulerAngles.y;

            if (fAngle == goalAngle)
                return;

            CalcDeltaAngle(ref fAngle, goalAngle, 1.0f);

            m_trfRotator.localRotation = Quaternion.Euler(0.0f, 0.0f, fAngle);
        }   
    }

    //=========================================================================================
    void CalcDeltaAngle(ref float fAngle, float fGoalAngle, float fSpeed = 1.0f)
    {
        // Moves fAngle toward the goal by smoothDeltaTime × m_RotateSpeed × fSpeed along the
        // shorter arc, keeping it within 0 to 360 and snapping to the goal on overshoot. For
        // example, from 10 to a goal of 350, the near arc is 340 and the far arc is 20. The angle
        // therefore decreases, wraps below 0 to near 360, and snaps to 350 once under it.
        float fNear = 0.0f;

        if (fGoalAngle > fAngle)
        {
            fNear = fGoalAngle - fAngle;
            float fFar = 360 - fGoalAngle + fAngle;

            if (fFar > fNear)
            {
                fAngle += Time.smoothDeltaTime * m_RotateSpeed * fSpeed;
                if (fAngle > fGoalAngle)
                {
                    fAngle = fGoalAngle;
                }
            }
            else
            {
                fAngle -= Time.smoothDeltaTime * m_RotateSpeed * fSpeed;
                if (fAngle < 0.0f)
                {
                    fAngle = fAngle + 360.0f;
                }

                // After wrapping, an angle in the upper half that falls under the goal has passed
                // it.
                if (fAngle > 180.0f && fAngle < fGoalAngle)
                {
                    fAngle = fGoalAngle;
                }
            }
        }
        else
        {
            fNear = fAngle - fGoalAngle;
            float fFar = 360 - fAngle + fGoalAngle;

            if (fFar > fNear)
            {
                fAngle -= Time.smoothDeltaTime * m_RotateSpeed * fSpeed;
                if (fAngle < fGoalAngle)
                {
                    fAngle = fGoalAngle;
                }
            }
            else
            {
                fAngle += Time.smoothDeltaTime * m_RotateSpeed * fSpeed;
                if (fAngle > 360.0f)
                {
                    fAngle = fAngle - 360.0f;
                }

                // After wrapping past 360, an angle in the lower half that exceeds the goal has
                // passed it.
                if (fAngle < 180.0f && fAngle > fGoalAngle)
                {
                    fAngle = fGoalAngle;
                }
            }
        }
    }

}
#endregion
