/*
 * Lets a structure fire its basic attack skill at a structure that needs healing while a battle is
 * in the fight state. Each frame adds smoothed frame time to a private timer. When the timer
 * passes the attack-speed stat, it resets and the structure searches within its maximum range on
 * the side picked by ownership and possession. It then copies the hit effect from the effect entry
 * and calls ProcessBasicSkill.
 */
using UnityEngine;


#region Structure
public class StructureBuilder : StructureBase
{
    float       m_fBuilderSkillTime = 0.0f;

    //=========================================================================================
    public StructureBuilder()
    {
        
    }

    //=========================================================================================
    public override bool    LoadComplete(ObjectInfo info, TableObjectData table, bool bNew)
    {
        if (!base.LoadComplete(info, table, bNew))
            return false;

        return true;
    }

    //=========================================================================================
    public override void Update()
    {
        base.Update();

        if (!Singleton<GameMgr>.Instance.IsGameProcMode(ProcGame.Step.BattleMode))
            return;

        if (GameMgr.Battle.m_eState != BattleMgr.BattleState.Fight)
            return;

        if (m_TableSkill == null || IsDie() || IsAttackDebuffState())
            return;

        m_fBuilderSkillTime += Time.smoothDeltaTime;
        // Strict comparison: the skill fires on the first frame the timer exceeds AS, and
        // resetting to zero drops any overshoot.
        if (m_fBuilderSkillTime <= m_StatPoint.GetAS())
            return;

        m_fBuilderSkillTime = 0.0f;

        // A Possession buff flips the side searched, so a possessed own structure looks among
        // enemy structures and the reverse.
        bool isEnemyStructure = (m_eBuffState == ObjectBuffState.Possession) ?  !m_Own : m_Own;

        var healStructure = GameMgr.Pc.FindHealStructure(isEnemyStructure, this, m_StatPoint.GetMaxRange());
        if (null == healStructure || !m_StructureEffect)
            return;

        // 어택용 Basic 스킬사용
        StructureEffectInfo em = m_StructureEffect.GetEffectInfo(GlobalValue.AS_ATTACK_01);
        if (em == null)
            return;

        m_HitEffect = em.m_HitEffect;
        m_HitEffect.m_eType = EffectMgr.Type.Structure;

        m_AttackGoTarget = healStructure;
        ProcessBasicSkill();
    }
}
#endregion
