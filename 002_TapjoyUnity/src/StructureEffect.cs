/*
 * Extends ObjectEffect with effects keyed by structure animation. Awake runs the base setup and
 * then maps GlobalValue.STRUCTURE_AS_HASH of each entry's animation to that entry's index.
 * LoadAniEffect looks up a hash, starts the base delayed-load coroutine for each setting and hands
 * the hit effect to the object.
 */
using System.Collections.Generic;
using U = UnityEngine;
using System;

[Serializable]
public class StructureEffectInfo
{
	public GlobalType.StructureAniType m_Animation;
	
	public List<EffectSetting> m_EffectSettingList = new List<EffectSetting>();

    public HitEffectSetting m_HitEffect = new HitEffectSetting();
}



public class StructureEffect : ObjectEffect 
{
	public List<StructureEffectInfo> m_AniEffectList = new List<StructureEffectInfo>();

	private Dictionary<int, int> m_EffectHashRef = new Dictionary<int, int>();

	public override void Awake()
    {
        base.Awake();

		for (int i = 0; i < m_AniEffectList.Count; i++)
        {
			int iHashCode = GlobalValue.STRUCTURE_AS_HASH( m_AniEffectList[i].m_Animation );
            // Dictionary.Add throws on a repeated hash, so each animation may be listed only once.
            m_EffectHashRef.Add(iHashCode, i);
        }
    }

	public void LoadAniEffect(ObjectBase kObjectBase, int nHash)
    {
		StructureEffectInfo AniInfo = GetEffectInfo(nHash);

        if (AniInfo == null)
            return;

        for (int i = 0; i < AniInfo.m_EffectSettingList.Count; i++)
        {
            EffectSetting kEffect = AniInfo.m_EffectSettingList[i];
			// The shared setting is marked as a Structure effect in place before it is loaded.
			kEffect.m_eType = EffectMgr.Type.Structure;

			StartCoroutine(CoLoadObjectAniEffect(kEffect, kObjectBase));
        }

        if (AniInfo.m_HitEffect != null)
        {
            AniInfo.m_HitEffect.m_eType = EffectMgr.Type.Structure;
            kObjectBase.m_HitEffect = AniInfo.m_HitEffect;
        }
    }

	public StructureEffectInfo GetEffectInfo(int nHash)
	{
        // Returns null when no entries exist or when the hash is not mapped.
        if (m_EffectHashRef.Count == 0)
            return null;

        if (!m_EffectHashRef.ContainsKey(nHash))
            return null;

        int index = m_EffectHashRef[nHash];

        return m_AniEffectList[index];
	}
}
