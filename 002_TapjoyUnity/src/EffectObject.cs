/*
 * Tracks at most one pooled effect per FxType for its object. Make recycles any effect already
 * held for that FxType before spawning a new one, and OnDestroy returns all of them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 오브젝트에 연결되는 이펙트
/// </summary>
public class EffectObject : MonoBehaviour
{
	// 이펙트 정보
	private Dictionary<FxType, EffectMgr.EffectLoad> m_EffectLoads = new Dictionary<FxType, EffectMgr.EffectLoad>();

	/// <summary>
	/// 제거
	/// </summary>
	private void OnDestroy()
	{
		AllRecycle();
	}


	/// <summary>
	/// 이펙트가 표시되어 있는지 체크
	/// </summary>
	public bool IsEffect(FxType fxType)
	{
		// Reports only whether an entry is held; an effect that has already expired stays counted
		// until it is recycled or replaced.
		return m_EffectLoads.ContainsKey(fxType);
	}

	/// <summary>
	/// 이펙트
	/// </summary>
	public void Make(FxType fxType, EffectMgr.Type type, string effectName, Vector3 vPos, float scale, float lifeTime, ObjectBase attachBase = null)
	{
		// An empty name returns before the old effect is recycled, so that effect stays. A failed
		// load leaves no entry.
		if (effectName.Length == 0)
			return;

		EffectMgr.EffectLoad effectLoad	= null;
		if (m_EffectLoads.TryGetValue(fxType, out effectLoad))
		{
			Recycle(fxType);
		}

		effectLoad = GameMgr.Effect.LoadEffect(type, effectName, vPos, scale, lifeTime, attachBase);
		if (effectLoad != null)
		{
			m_EffectLoads.Add(fxType, effectLoad);
		}
	}

	/// <summary>
	/// 회수
	/// </summary>
	public void Recycle(FxType fxType)
	{
		EffectMgr.EffectLoad effectLoad	= null;
		if (!m_EffectLoads.TryGetValue(fxType, out effectLoad))
			return;

		EffectMgr.RecycleEffect(ref effectLoad);
		m_EffectLoads.Remove(fxType);
	}

	/// <summary>
	/// 모두 회수
	/// </summary>
	public void AllRecycle()
	{
		Dictionary<FxType, EffectMgr.EffectLoad>.Enumerator e = m_EffectLoads.GetEnumerator();
		while (e.MoveNext())
		{
			EffectMgr.EffectLoad effectLoad = e.Current.Value;
			EffectMgr.RecycleEffect(ref effectLoad);
		}
		m_EffectLoads.Clear();
	}
}
