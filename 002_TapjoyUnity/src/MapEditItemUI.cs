/*
 * Represents one slot in the map-edit item list: it holds a first-in, first-out queue of structure
 * ids that share a group, mirrors the queue size in the amount label, and hides the Info child
 * once the queue is empty. Awake must run before any push or pop, because it finds the child
 * widgets by path.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapEditItemUI : MonoBehaviour 
{
	[HideInInspector]
	public GameObject m_Info = null;
	[HideInInspector]
	public UISprite m_Sprite = null;
	[HideInInspector]
	public UILabel m_AmountLabel = null;
	[HideInInspector]
	public UILabel m_LevelLabel = null;
	[HideInInspector]
	public byte m_Level = 0;
	[HideInInspector]
	public uint m_ObjectTID = 0;
	[HideInInspector]
	public int m_GroupID = 0;			// 그룹의 아이디

	/// <summary>
	/// PopStructure hands ids back in the order they were pushed, and Dequeue throws if the queue
	/// is empty.
	/// </summary>
	Queue<ushort> m_Structures = new Queue<ushort>();


	void Awake()
	{
		Transform t = transform.Find("Info");
		m_Info = t.gameObject;

		m_Sprite		= t.Find("Sprite").	GetComponent<UISprite>();
		m_AmountLabel	= t.Find("Amount").	GetComponent<UILabel>();
		m_LevelLabel	= t.Find("Level").	GetComponent<UILabel>();
	}

	public void PushStructure(ushort id)
	{
		m_Structures.Enqueue(id);
		
		// The label always shows the count after the change, so pushing onto an empty slot shows
		// 1.
		m_AmountLabel.text = m_Structures.Count.ToString();

		if (m_Structures.Count > 0) {
			ShowInfo(true);
		}
	}
	
	public ushort PopStructure()
	{
		ushort id = m_Structures.Dequeue();
		
		m_AmountLabel.text = m_Structures.Count.ToString();
		
		if (m_Structures.Count == 0) {
			ShowInfo(false);
		}
		
		return id;
	}
	
	public int GetStructureCount()
	{
		return m_Structures.Count;
	}

	public bool IsEmpty()
	{
		return m_Structures.Count == 0;
	}

	public void UpdateSpriteIcon(byte race, string name)
	{
		GameMgr.Icon.SetIcon(m_Sprite, IconMgr.Type.Structure, name);
	}

	public void UpdateLevelInfo()
	{
		m_LevelLabel.text = UIMgr.GetString("MSGV_COMMON_LV", m_Level);
	}
	
	public void ShowInfo(bool show)
	{
		m_Info.SetActive(show);
	}
};
