/*
 * Adds an optional sort to a wrap-content list. AddChild appends a Transform, re-sorts the list if
 * onCustomSort is set, reparents the Transform and repositions all children. RemoveChild only
 * drops the Transform from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class PSWrapContent : UIWrapContent
{
	public System.Comparison<Transform> onCustomSort = null;

	protected override void Start ()
	{
		base.Start();
	}

	/// <summary> 현재 컨테이너에 들어있는 자식 Transform의 리스트를 반환합니다. </summary>
	public List<Transform> GetChildList()
	{
		return mChildren;
	}

	public void AddChild(Transform trans)
	{
		if (!CacheScrollView())
			return;
		
		mChildren.Add(trans);

		// Sorting happens before ResetChildPositions, so the layout follows the new order.
		if( onCustomSort != null ) { mChildren.Sort(onCustomSort); }

		trans.parent = transform;

		ResetChildPositions();
	}

	public bool RemoveChild(Transform t)
	{
		List<Transform> children = GetChildList();

		if(children.Remove(t))
		{
			return true;
		}
		
		return false;
	}

	protected override void OnMove (UIPanel panel)
	{
		if (enabled &&
		    panel != null &&
		    mScroll != null)
		{
			base.OnMove (panel);
		}
	}
}
