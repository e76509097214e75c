/*
 * Maps animation types to the effects a creature plays with them. Awake indexes m_EffectList by
 * each entry's animation hash. LoadAniEffect finds an entry through GetEffectInfo and marks each
 * of its effect settings as a creature effect. It then starts one load coroutine per setting with
 * an animation speed, and hands the entry's hit effect to the object.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CreatureEffectInfo
{
    public GlobalType.CreatureAniType m_Animation;
    public List<EffectSetting>  m_EffectSettingList = new List<EffectSetting>();
    public HitEffectSetting   m_HitEffect = new HitEffectSetting();
}

public class CreatureEffect : ObjectEffect
{
    //크리쳐는 몹, 이펙트 둘다..
    public List<CreatureEffectInfo>     m_EffectList = new List<CreatureEffectInfo>();
    private Dictionary<int, int>        m_EffectHashRef = new Dictionary<int, int>();
    
    public override void Awake()
    {
        base.Awake();

        for (int i = 0 ; i < m_EffectList.Count ; ++i)
        {
            int nHash = GlobalValue.CREATURE_AS_HASH(m_EffectList[i].m_Animation);
            // Dictionary.Add throws on a duplicate key, so each animation may appear only once in
            // m_EffectList.
            m_EffectHashRef.Add(nHash, i);
        }
    }

    public void LoadAniEffect(ObjectBase kObjectBase, int nHash)
    {
        CreatureEffectInfo info = GetEffectInfo(nHash);
        if (info == null)
        {
            return;
        }

        // An unknown hash returns before this point, leaving the current list as it was.
        m_CurPlayAniEffectList.Clear();

        for (int i = 0; i < info.m_EffectSettingList.Count; ++i)
        {
            EffectSetting effectSetting = info.m_EffectSettingList[i];
            //등록 인벤토리 타입을 변경합니다.
            effectSetting.m_eType = EffectMgr.Type.Creature;

            // The speed stays 1 outside game mode and for any animation other than the two attack
            // hashes, which ask the stat point for slot 0 or 1.
            float aniPlaySpeed = 1;
            if (GameMgr.IsGameMode())
            {
                if (nHash == GlobalValue.CREATURE_AS_TYPE[(int)GlobalType.CreatureAniType.HUMAN_ATTACK])
                {
                    aniPlaySpeed = kObjectBase.m_StatPoint.GetAttackAniSpeed(kObjectBase.m_TableSkill, 0);
                }
                else if (nHash == GlobalValue.CREATURE_AS_TYPE[(int)GlobalType.CreatureAniType.HUMAN_ATTACK2])
                {
                    aniPlaySpeed = kObjectBase.m_StatPoint.GetAttackAniSpeed(kObjectBase.m_TableSkill, 1);
                }
            }

            StartCoroutine(CoLoadObjectAniEffect(effectSetting, kObjectBase, aniPlaySpeed));
        }

        if (info.m_HitEffect != null)
        {
            info.m_HitEffect.m_eType = EffectMgr.Type.Creature;
            kObjectBase.m_HitEffect = info.m_HitEffect;
        }
    }

    public CreatureEffectInfo GetEffectInfo(int nHash)
    {
        // Returns null both when nothing was indexed and when the hash is absent, so LoadAniEffect
        // then does nothing.
        if (m_EffectHashRef.Count == 0)
        {
            return null;
        }

        if (m_EffectHashRef.ContainsKey(nHash) == false)
        {
            return null;
        }

        int nIndex = m_EffectHashRef[nHash];
        return m_EffectList[nIndex];
    }
}
