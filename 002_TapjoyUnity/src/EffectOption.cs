/*
 * Hides child objects by effect quality level: list i of m_CullingLevel is hidden whenever the
 * level is above i, so higher levels hide more.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CullEffectInfo
{
    public List<GameObject> m_HideList;
}


public class EffectOption : MonoBehaviour
{
	public List<CullEffectInfo> m_CullingLevel = new List<CullEffectInfo>();
	private EffectOptionLevel m_SetEffectLevel = EffectOptionLevel.Max;

    private void OnEnable()
    {
		SetEffectOptionLevel(GameMgr.GameOption.m_eEffectLevel);
	}

	public void SetEffectOptionLevel(EffectOptionLevel eLevel)
	{
		if (m_SetEffectLevel == eLevel)
			return;

		// Lowering the level turns the hierarchy back on first, since only lists below the new
		// level get hidden again. Example: going from 3 to 1 reactivates everything, then hides
		// list 0.
		if (m_SetEffectLevel != EffectOptionLevel.Max && (byte)m_SetEffectLevel > (byte)eLevel)
		{
			UtilGameObject.SetActiveRecursive(this.gameObject, true);
		}

		int nLoopLevel = (byte)eLevel;
		int nStartLevel = 0;

		// Raising the level hides only the newly covered lists, for example 1 to 3 hides lists 1
		// and 2. m_CullingLevel needs at least eLevel entries.
		if ((byte)eLevel > (byte)m_SetEffectLevel)
		{
			nLoopLevel = (byte)eLevel - (byte)m_SetEffectLevel;
			nStartLevel = (byte)eLevel - nLoopLevel;
		}

		if (nLoopLevel > 0)
		{
			for (int i = nStartLevel; i < nLoopLevel + nStartLevel; ++i)
			{
				for (int j = 0; j < m_CullingLevel[i].m_HideList.Count; ++j)
				{
					if (null != m_CullingLevel[i].m_HideList[j])
						m_CullingLevel[i].m_HideList[j].SetActive(false);
				}
			}
		}

		m_SetEffectLevel = eLevel;
	}
}
