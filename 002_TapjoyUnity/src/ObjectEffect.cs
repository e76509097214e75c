/*
 * Holds inspector-configured effect settings for an object and passes them to GameMgr.Effect for
 * loading, keeping the EffectLoad handles it returns. Action effects are found through a map from
 * action type to list index, built in Awake. Set effects are loaded once and then shown or hidden
 * together. Animation effects are loaded by a coroutine after their delay and collected in
 * m_CurPlayAniEffectList.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using U = UnityEngine;

[Serializable]
public class EffectSetting
{
	public string m_EffectName;
	public U.GameObject m_AttachObject;
	public float m_Delay = 0;
	public U.Vector3 m_Pos = U.Vector3.zero;
	public U.Vector3 m_Rot = U.Vector3.zero;
	public float m_Scale = 1.0f;
	public float m_LifeTime = 3.0f;
	public bool m_AttachStartPos = false;
	/// <summary>
	/// Not edited in the inspector; LoadSetEffect and StructureEffect overwrite it before a setting
	/// is passed on for loading.
	/// </summary>
	[U.HideInInspector]
	public EffectMgr.Type m_eType = EffectMgr.Type.Creature;
}

[Serializable]
public class HitEffectSetting
{
    public string m_EffectName;
    public float m_Delay = 0;
    public int m_RandomRate = 0;
    public bool m_AttachHitEffect = false; 

    public U.Vector3 m_Pos = U.Vector3.zero;
    public U.Vector3 m_Rot = U.Vector3.zero;
    public float m_Scale = 1.0f;
    public float m_LifeTime = 3.0f;
    public bool m_AttachStartPos = false;
    public bool m_GroundPos = false; 
    public bool m_AutoScale = false;

    [U.HideInInspector]
    public EffectMgr.Type m_eType = EffectMgr.Type.Creature; 
}

[Serializable]
public class ActionEffectInfo
{
	public GlobalType.ActionEffectType m_ActionType;
	public List<EffectSetting> m_EffectSettingList = new List<EffectSetting>();
}

public class ObjectEffect : U.MonoBehaviour 
{
    public List<ActionEffectInfo> m_ActionEffectList = new List<ActionEffectInfo>();
	public List<EffectSetting> m_SetEffectList = new List<EffectSetting>();

    /// <summary>
    /// Maps (int)action type to its index in m_ActionEffectList; Dictionary.Add throws if two
    /// entries share an action type, so each type may appear only once.
    /// </summary>
    Dictionary<int, int> m_ActionEffectHashRef = new Dictionary<int, int>();
	public List<EffectMgr.EffectLoad> m_CurPlayAniEffectList = new List<EffectMgr.EffectLoad>();
	public List<EffectMgr.EffectLoad> m_SetEffectLoadList = new List<EffectMgr.EffectLoad>();
	
	public virtual void Awake()
    {
        for (int i = 0; i < m_ActionEffectList.Count; i++)
        {
            m_ActionEffectHashRef.Add((int)m_ActionEffectList[i].m_ActionType, i);
        }
    }

	public void LoadActionEffect(GlobalType.ActionEffectType eType, ObjectBase kObjectBase)
    {
		ActionEffectInfo ActionInfo = GetActionEffectInfo(eType);

        if (ActionInfo == null)
            return;
			
		for (int i = 0; i < ActionInfo.m_EffectSettingList.Count; i++)
        {
			GameMgr.Effect.LoadObjectActionEffect(ActionInfo.m_EffectSettingList[i], kObjectBase);
        }
    }

	public void LoadSetEffect(ObjectBase kObjectBase, EffectMgr.Type eType)
	{
		// Acts as a load-once guard: after any set effect has loaded, later calls return without
		// loading again.
		if (m_SetEffectLoadList.Count > 0)
			return;

		for (int i = 0; i < m_SetEffectList.Count ; i++)
		{
			m_SetEffectList[i].m_eType = eType;
			EffectMgr.EffectLoad kEffectLoad = GameMgr.Effect.LoadObjectSetEffect(m_SetEffectList[i], kObjectBase);
			
			if (kEffectLoad != null)
				m_SetEffectLoadList.Add(kEffectLoad);
		}
	}

	public void ShowSetEffect(bool bShow)
	{
		for (int i = 0 ; i < m_SetEffectLoadList.Count ; i++)
		{
			// Entries whose GameObject is unset or destroyed fail Unity's boolean check and are
			// skipped.
			if(m_SetEffectLoadList[i].m_GameObject)
				m_SetEffectLoadList[i].m_GameObject.SetActive(bShow);
		}
	}
	
	public IEnumerator CoLoadObjectAniEffect(EffectSetting kEffect, ObjectBase kObjectBase, float fAttackAniSpeed = 1.0f)
	{
		if (kEffect == null || string.IsNullOrEmpty(kEffect.m_EffectName)) yield break;
		
		// The delay shrinks as animation speed rises: a 0.6 second delay at speed 2 waits 0.3
		// seconds.
		if(kEffect.m_Delay > 0)
			yield return new U.WaitForSeconds(fAttackAniSpeed != 1.0f ? kEffect.m_Delay/fAttackAniSpeed : kEffect.m_Delay);
		
		EffectMgr.EffectLoad kEffectLoad = GameMgr.Effect.LoadObjectAniEffect(kEffect, kObjectBase.GetTargetPos(), kObjectBase.m_b3DUIObject);
		
		if (kEffectLoad != null)
			m_CurPlayAniEffectList.Add(kEffectLoad);
	}
	
	public ActionEffectInfo GetActionEffectInfo(GlobalType.ActionEffectType eType)
	{
        // Returns null when no action effects are configured or when the type has no entry.
        if (m_ActionEffectHashRef.Count == 0)
            return null;

        if (!m_ActionEffectHashRef.ContainsKey((int)eType))
            return null;

        int index = m_ActionEffectHashRef[(int)eType];

        return m_ActionEffectList[index];
	}
}
