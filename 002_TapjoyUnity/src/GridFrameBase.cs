/*
 * Treats a UI game object as a grid cell. The constructor attaches it under an optional parent,
 * resets its local position and scale, and activates it. The other methods show, hide or destroy
 * that same root.
 */
using UnityEngine;


public class GridFrameBase
{

	public int m_index;
	public Transform m_tr;
	private GameObject m_Root;
	public UI_Data m_Data;


	public GridFrameBase(GameObject root, Transform parent)
	{
		m_Root = root;
		m_tr = root.transform;

		// With a null parent, the object keeps its existing parent.
		if (null != parent)
		{
			m_tr.parent = parent;
		}

		m_tr.localPosition = Vector3.zero;
		m_tr.localScale = Vector3.one;
		UtilGameObject.SetActive(m_Root, true);

	}


	public bool IsShow()
	{
		return m_Root.activeSelf;
	}

	public void SetShow(bool bShow)
	{
		UtilGameObject.SetActive(m_Root, bShow);
	}

	public virtual void Clear()
	{
	}

	public virtual void Destroy()
	{
		Object.Destroy(m_Root);
	}
}
