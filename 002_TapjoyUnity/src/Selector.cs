/// <summary>
/// Tracks the one selected object plus one saved object to return to. Select calls UnSelect on the
/// previous object only when the tutorial reports it unselectable, stores the new one, and calls
/// its Select only when the tutorial allows. SaveLastSelect stores the current selection, and
/// LastSelect re-selects it through the global selector outside tutorials, then clears it either
/// way.
/// </summary>
public class Selector
{
	ObjectBase m_SelectedObject = null;
	//워커 선택 => 건물 선택 => 다른 워커를 클릭 시 이전에 선택한 워커 선택
	ObjectBase m_LastSelectedStructure = null;

	public Selector()
	{
		
	}

	public ObjectBase SelectedObject
	{
		get {
			return m_SelectedObject;
		}
	}

	public bool IsNull
	{
		get 
		{
			return (null == SelectedObject);
		}
	}

	public bool IsSelected(ushort id)
	{
		if (IsNull)
		{
			return false;
		}

		return m_SelectedObject.m_Info._ID == id;
	}

	public void Select(ObjectBase kBase)
	{
		if( m_SelectedObject != null && GameMgr.Tutorial.IsUnselectable() )
			m_SelectedObject.UnSelect();

		m_SelectedObject = kBase;

		if( m_SelectedObject != null && GameMgr.Tutorial.IsSelectable(m_SelectedObject) )
			m_SelectedObject.Select();
	}

	public void LastSelect()
	{
		if (null == m_LastSelectedStructure)
		{
			return;
		}

		if( !GameMgr.Tutorial.IsPlayTutorial() )
			GameMgr.ObjectSelector.Select(m_LastSelectedStructure);

		m_LastSelectedStructure = null;
	}

	public void Unselect()
	{
		Select(null);
	}

	public bool IsLastSelect()
	{
		return (null != m_LastSelectedStructure);
	}

	public void SaveLastSelect()
	{
		m_LastSelectedStructure = m_SelectedObject;
	}
}
