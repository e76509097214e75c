/*
 * Drives the map-edit screen for a layout. Open lists every unplaced structure in grid slots,
 * grouped by a hash of icon plus level, and snapshots each one's position and disposition.
 * Removing a structure, by button, touch-remove or remove-all, pushes it back into a slot.
 * Pressing a slot and dragging it up past the frame height pops one structure and hands it to the
 * build manager to follow the finger. Release commits it into the layout, cancel restores the
 * snapshot, and Close destroys the slots and unhooks the press handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapEditUI : WrapUIBase
{
	/// <summary>
	/// When on, selecting a structure removes it at once instead of showing the remove button.
	/// </summary>
	bool m_UseTouchRemove = false;
	GameObject m_RemoveButton = null;
	GameObject m_SaveButton = null;
	UILabel m_TouchRemoveStateLabel = null;
	GameObject m_TouchRemoveOnImg = null;

	GameObject m_ItemTemplete = null;
	UIScrollView m_ScrollView = null;
	UIGrid m_Grid = null;
	/// <summary>
	/// Set after the first scroll reset, so RemoveStructure resets the scroll view only once per
	/// opening; Open sets it when it has already built slots.
	/// </summary>
	bool m_UsedScrollReset = false;		// 스크롤을 리셋했냐?

	/// <summary>
	/// Slots keyed by group id, which is the hash of the table icon string with the level appended,
	/// so structures with the same icon and level share one slot.
	/// </summary>
	Dictionary<int, MapEditItemUI> m_StructureGroup = new Dictionary<int, MapEditItemUI>();

	/// <summary>
	/// Id of the structure popped out of a slot and now being placed; UInt16.MaxValue means none,
	/// and ItemDragEnd then just snaps the slot back.
	/// </summary>
	ushort m_DraggableStructure = UInt16.MaxValue;
	MapEditItemUI m_SelectItem = null;
	Transform m_SelectItemTransform = null;
	Vector3 m_LastDragPos = Vector3.zero;
	/// <summary>
	/// Accumulated vertical drag in local units, clamped at zero; past m_ItemHeightLimit the slot
	/// stops rising, and past twice m_ScrollFrameSpriteHeight the drag turns into a placement.
	/// </summary>
	float m_SelectItemHeightControl = 0f;
	float m_ItemHeightLimit = 0f;
	/// <summary>
	/// Half the scroll frame sprite height, so the drag-out threshold of twice this value equals
	/// the full frame height.
	/// </summary>
	float m_ScrollFrameSpriteHeight = 0f;
	bool m_IsItemPressStart = false;			// 아이템 눌렀냐?


	// 저장하기 구조체
	private struct PrevData
	{
		public byte X, Z;
		public bool disposition;
	};
	/// <summary>
	/// Snapshot of each listed structure's layout position and disposition, taken in Open and used
	/// by ResetLayoutDispositions to undo the edit; it is cleared in Close so the next Open can Add
	/// again without duplicate-key exceptions.
	/// </summary>
	Dictionary<ushort, PrevData> m_PrevDispositions = new Dictionary<ushort, PrevData>();
	
	public void MsgCB_SaveBtnYes(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		GameMgr.PcOwn.LeaveMapEdit(true);
	}

	public void Callback_SaveBtnClicked()
	{
		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(COMMON_SAVE)"),
		                                              UIMgr.GetString("MGS_UILAYOUT_SAVEMSG"), null,
		                                              MessageBox.MsgBoxStyle.Default);
		param += new MessageBox.ButtonInfo(MsgCB_SaveBtnYes, string.Empty);
		param += new MessageBox.ButtonInfo(null, string.Empty);
		
		GameMgr.Message.MessageBoxUI(param);
	}

	public void MsgCB_CancelBtnYes(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Cancel order: the tile map is rebuilt from the gather copy, then positions and
		// dispositions are restored from the snapshot, and only then is edit mode left with false.
		GameMgr.Build.TileMapCopyFromGather();
		ResetLayoutDispositions();
		GameMgr.PcOwn.LeaveMapEdit(false);
	}

	public void Callback_CancelBtnClicked()
	{
		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(Common_Cancel)"),
		                                              UIMgr.GetString("MGS_UILAYOUT_CANCELMSG"), null,
		                                              MessageBox.MsgBoxStyle.Default);
		param += new MessageBox.ButtonInfo(MsgCB_CancelBtnYes, string.Empty);
		param += new MessageBox.ButtonInfo(null, string.Empty);
		
		GameMgr.Message.MessageBoxUI(param);
	}

	public void Callback_RemoveBtnClicked()
	{
		ObjectBase obj = GameMgr.ObjectSelector.SelectedObject;
		if (obj == null) {
			return;
		}
		// Gather structures are never sent back to the list.
		if (obj.IsGatherStructure()) {
			return;
		}
		
		RemoveStructure(obj);
	}

	void MsgCB_RemoveAllYes(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Unselect first, so no selection still points at a structure that is about to be hidden.
		GameMgr.ObjectSelector.Unselect();
		int curIndex = GameMgr.PcOwn.m_EditableLayoutIndex;
		Dictionary<ushort, StructureLayoutObject> slDic = GameMgr.PcOwn.GetEditableStructureLayout();
		foreach (KeyValuePair<ushort, StructureLayoutObject> element in slDic)
		{
			ushort id = element.Key;
			StructureLayoutObject slObj = element.Value;
			StructureBase structure;
			GameMgr.PcOwn.GetStructure(id, out structure);
			byte kind = structure.m_Table.Kind;
			// Headquarters and ogre fortress are skipped here just as in Open, so they stay placed
			// and never enter a slot.
			if (kind == (byte) AOEObjectKind.PC_HEADQUARTERS) {
				continue;
			}
			// 오우거 요새는 배치물 리스트에서 제외
			if (kind == (byte) AOEObjectKind.PC_OGRE_FORTRESS) {
				continue;
			}
			
			structure.SetActive(false);	//같이 되므로 index관계없이 비활성화.
			
			TableObjectData t = structure.m_Table;
			byte l = structure.m_Info._Lv;
			string icon = structure.m_Table.Icon + l;
			int groupID = icon.GetHashCode();

			// 현 맵에서 활성화 되있는 배치는 가차.
			if (structure.IsDisposition(curIndex)) {
				string iconName = structure.m_TableShapeData.Body;
				PushStructure(groupID, t.TID, l, t.Race, iconName, id);
			}

			// 배치 정보 날림.
			structure.SetDisposition(curIndex, false);
		}
		
		m_RemoveButton.SetActive(false);
		m_ScrollView.ResetPosition();
		m_Grid.Reposition();
		
		// The tile map is rebuilt once after the loop, rather than each structure's grid cells
		// being cleared as RemoveStructure does.
		GameMgr.Build.TileMapCopyFromGather();
		
		// Save is disabled only when the layout being edited is the active one, the same rule
		// RemoveStructure follows.
		if (GameMgr.PcOwn.IsEditingActiveLayout()) {
			SwitchFunctionButtonState(ref m_SaveButton, UIButtonColor.State.Disabled);
		}
	}

	public void Callback_RemoveAllBtnClicked()
	{
		MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("&(UI_MAPEDIT_BTN_REMOVEALL)"),
		                                              UIMgr.GetString("MGS_UILAYOUT_REMOVEALLMSG"), null,
		                                              MessageBox.MsgBoxStyle.Default);
		param += new MessageBox.ButtonInfo(MsgCB_RemoveAllYes, string.Empty);
		param += new MessageBox.ButtonInfo(null, string.Empty);
		
		GameMgr.Message.MessageBoxUI(param);
	}
	
	public void Callback_TouchRemoveBtnClicked()
	{
		// Turning this on drops any current selection so the next tap removes instead of selects;
		// the remove button shows only when something is still selected and touch removal is off.
		m_UseTouchRemove = !m_UseTouchRemove;
		m_TouchRemoveOnImg.SetActive(m_UseTouchRemove);

		ToggleTouchRemoveStateLabel();
		
		Selector selector = GameMgr.ObjectSelector;
		bool isSelected = selector.SelectedObject != null;			// 선택되어 있냐?
		if (isSelected && m_UseTouchRemove) {
			selector.Unselect();
		}

		m_RemoveButton.SetActive(isSelected && (m_UseTouchRemove == false));
	}
	
	public void Callback_UICameraOnPress(GameObject go, bool state)
	{
		// Presses made with more than one finger are ignored, so pinch gestures never start or end
		// an item drag.
		if(Input.touchCount > 1) {
			return;
		}

		// This flag keeps the ItemDragUpdate coroutine looping; a release clears it and ends the
		// drag.
		m_IsItemPressStart = state;
		
		if (!state)
		{
			ItemDragEnd();
			return;
		}
		
		// go is whatever UI object was pressed; ItemDragStart ignores it unless it carries a
		// MapEditItemUI.
		ItemDragStart(go);
	}

	public void Callback_MapEditItemUIDoubleClicked(MapEditItemUI itemUI)
	{
		m_SelectItem = itemUI;
		m_SelectItemTransform = itemUI.transform;

		// A double-click places one structure straight away: quick disposition is switched on only
		// around the pop and the commit, then switched off again.
		GameMgr.Build.m_bUseQuickDisposition = true;
		ItemDragOut(true);
		ItemDragEnd();
		GameMgr.Build.m_bUseQuickDisposition = false;

		GameMgr.Connection.SendWaitAlivePacket(true, false);
	}

	void Awake()
	{
		Init("UIMapEdit", false);
		
		Transform t;
		Transform groupEditModeTransform = transform.Find("GroupEditMode");
		Transform groupButton = transform.Find("GroupButton");
		Transform groupItemView = transform.Find("GroupItemView");
		
		m_RemoveButton = groupButton.Find("RemoveBtn").gameObject;
		m_SaveButton = groupButton.Find("SaveBtn").gameObject;

		m_TouchRemoveStateLabel = groupButton.Find("TouchRemoveBtn/Label(Sub)").GetComponent<UILabel>();
		m_TouchRemoveOnImg = groupButton.Find("TouchRemoveBtn/OnImg").gameObject;

		Transform scrollFrameTransform = groupItemView.Find("ScrollFrame");
		// Halved sprite height: for a 200-unit frame this is 100, so a drag must climb past 200 to
		// pop a structure.
		m_ScrollFrameSpriteHeight = scrollFrameTransform.GetComponent<UISprite>().height * 0.5f;
		m_ScrollView = scrollFrameTransform.Find("ScrollView").GetComponent<UIScrollView>();
		m_Grid = scrollFrameTransform.Find("ScrollView/Grid").GetComponent<UIGrid>();
		
		t = scrollFrameTransform.Find("ItemTemplete");
		m_ItemTemplete = t.gameObject;
		float itemHeight = t.Find("Info/Sprite").GetComponent<UISprite>().height;
		// For an 80-unit item sprite, the slot can rise 40 units before it stops following the
		// finger.
		m_ItemHeightLimit = itemHeight * 0.5f;

		m_Grid.sorting = UIGrid.Sorting.Custom;
		// Slots sort by object TID and then by level, so the levels of one structure sit side by
		// side.
		m_Grid.onCustomSort = MapItemCustomSort;
	}
	
	public static int MapItemCustomSort(Transform a, Transform b)
	{
		MapEditItemUI AItem = a.GetComponent<MapEditItemUI>();
		MapEditItemUI BItem = b.GetComponent<MapEditItemUI>();

		int compare = AItem.m_ObjectTID.CompareTo(BItem.m_ObjectTID);
		if (compare != 0) {
			return compare;
		}

		return AItem.m_Level.CompareTo(BItem.m_Level);
	}

	public override bool Open(params object[] param)
	{
		// A false result from base.Open aborts before any state is changed or the press handler is
		// hooked.
		if (base.Open(param) == false) {
			return false;
		}

		// PC 보상기능 종료.
		GameMgr.PcOwn.SetActiveOccupationReward(false);
		
		// 명령 버튼 사용불가 처리.
		GameMgr.PcOwn.DisableExecHUD();

		GameMgr.UI.Close("UIChat");

		// 초기 배치물들을 방문지와 같이 배치
		GameMgr.Build.TileMapCopyFromGather();
		
		m_ItemTemplete.SetActive(false);
		m_RemoveButton.SetActive(false);
		m_SaveButton.SetActive(true);

		SwitchFunctionButtonState(ref m_SaveButton, UIButtonColor.State.Normal);

		ToggleTouchRemoveStateLabel();

		// 기지내에 있는 모든 건물 리스트 띄워줌.
		GameMgr.Pc.m_PcOwnStructureRoot.SetActive(true);
		GameMgr.Pc.m_PcOwnStructureGatherRoot.SetActive(true);

		BuildMgr buildMgr = GameMgr.Build;
		int curIndex = GameMgr.PcOwn.m_EditableLayoutIndex;
		Dictionary<ushort, StructureLayoutObject> slDic = GameMgr.PcOwn.GetEditableStructureLayout();
		foreach (KeyValuePair<ushort, StructureLayoutObject> element in slDic)
		{
			ushort id = element.Key;
			StructureLayoutObject slObj = element.Value;
			StructureBase structure;
			// Ids with no structure are skipped and get no snapshot entry, so cancel leaves them
			// alone.
			if (GameMgr.PcOwn.GetStructure(id, out structure) == false) {
				continue;
			}
			
			TableObjectData t = structure.m_Table;
			byte kind = t.Kind;
			if (kind == (byte) AOEObjectKind.PC_HEADQUARTERS) {
				continue;
			}
			// 오우거 요새는 배치물 리스트에서 제외
			if (kind == (byte) AOEObjectKind.PC_OGRE_FORTRESS) {
				continue;
			}
			
			byte l = structure.m_StructureInfo._Lv;
			string icon = structure.m_Table.Icon + l;
			// Icon text plus level, for example Tower and 3 giving Tower3, hashes to the same
			// group for every structure of that icon and level, so they stack in one slot.
			int groupID = icon.GetHashCode();		// 해쉬코드를 그룹아이디로 사용

			bool isDispositionResult = structure.IsDisposition(curIndex);	// 이 맵에 배치되있니?
			// Only structures placed in this layout stay visible; the rest go into slots.
			structure.SetActive(isDispositionResult);

			PrevData prev;
			prev.X = slObj._PosX;
			prev.Z = slObj._PosZ;
			prev.disposition = isDispositionResult;
			// Add throws if the id is already present, so this relies on Close having cleared the
			// snapshot.
			m_PrevDispositions.Add(id, prev);
			if (isDispositionResult) {
				// Placed structures are moved to their saved cells without touching the slots.
				buildMgr.UpdateStructurePos(structure, slObj._PosX, slObj._PosZ, t.GridX, t.GridZ, id, false);
			} else {
				string iconName = structure.m_TableShapeData.Body;
				PushStructure(groupID, t.TID, l, t.Race, iconName, id);
			}
		}
		
		// 편집모드이므로 아이템뷰 생성
		if (m_StructureGroup.Count > 0) {
			m_ScrollView.ResetPosition();
			m_Grid.Reposition();
			m_UsedScrollReset = true;
		}
		
		// Hooked here and unhooked in Close, so each Open must be paired with a Close to avoid
		// adding the handler twice.
		UICamera.onPress += Callback_UICameraOnPress;
	
		return true;
	}

	public override bool Close()
	{
		if (base.Close() == false) {
			return false;
		}
		
		// 메세지 출력 객체 켜기
		if (GameMgr.ProcGame) {
			GameMgr.UI.Open("UIChat");
			
			// PC 보상기능 재개.
			GameMgr.PcOwn.SetActiveOccupationReward(true);
		}

		m_PrevDispositions.Clear();
		// Slots are destroyed and the group map emptied, so the next Open rebuilds them from the
		// layout.
		DestroyAllLayoutItems();
		UICamera.onPress -= Callback_UICameraOnPress;
	
		return true;
	}

	MapEditItemUI MakeSlotItem(int groupID, uint tid, byte lv, byte race, string iconName)
	{
		// The clone of the hidden template is parented to the grid with an identity transform, so
		// it takes the grid's layout.
		GameObject go = (GameObject) GameObject.Instantiate(m_ItemTemplete);
		go.name = "Item";
		go.SetActive(true);
		
		Transform t = go.transform;
		t.parent = m_Grid.transform;		// 그리드를 부모로
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		
		MapEditItemUI item = go.GetComponent<MapEditItemUI>();
		item.m_ObjectTID = tid;
		item.m_Level = lv;
		item.m_GroupID = groupID;
		item.UpdateLevelInfo();
		item.UpdateSpriteIcon(race, iconName);

		// Add throws on a repeated group id; GetSlotItem calls this only when the id is absent.
		m_StructureGroup.Add(groupID, item);
		
		return item;
	}

	MapEditItemUI GetSlotItem(int groupID, uint tid, byte lv, byte race, string iconName)
	{
		MapEditItemUI item = null;
		if (m_StructureGroup.ContainsKey(groupID) == false) {
			item = MakeSlotItem(groupID, tid, lv, race, iconName);
		} else {
			item = m_StructureGroup[groupID];
		}
		
		return item;
	}

	void PushStructure(int groupID, uint tid, byte lv, byte race, string iconName, ushort id)
	{
		MapEditItemUI item = GetSlotItem(groupID, tid, lv, race, iconName);
		// Unity's bool conversion on the component, which is also false for a destroyed slot.
		if (!item) {
			return;
		}
		
		item.PushStructure(id);
	}

	void DestroyAllLayoutItems()
	{
		if (!m_Grid) {
			return;
		}
		
		List<Transform> childs = m_Grid.GetChildList();
		if (childs == null) {
			return;
		}
		
		int cnt = childs.Count;
		for (int i = 0; i < cnt; ++i) {
			// Destroy takes effect at the end of the frame, so the children still exist while the
			// loop runs.
			Destroy(childs[i].gameObject);
		}
		
		m_StructureGroup.Clear();
	}


	public void SelectStructure(ObjectBase selected)
	{
		// Gather structures are ignored entirely; a null selection falls through and hides the
		// remove button.
		if (selected && selected.IsGatherStructure()) {
			return;
		}
		
		m_RemoveButton.SetActive(selected && (m_UseTouchRemove == false));
		if (m_UseTouchRemove && selected) {
			RemoveStructure(selected);
		}
	}

	void RemoveStructure(ObjectBase obj, bool updateGrid = true)
	{
		obj.SetActive(false);
		
		// The group id is built from icon and level the same way as in Open, so the structure
		// returns to the slot for its kind and level.
		string icon = obj.m_Table.Icon + obj.m_Info._Lv;
		int groupID = icon.GetHashCode();
		byte lv = obj.m_Info._Lv;

		ushort id = obj.m_Info._ID;
		TableObjectData t = obj.m_Table;
		string iconName = obj.m_TableShapeData.Body;
		PushStructure(groupID, t.TID, lv, t.Race, iconName, id);
		
		StructureBase b = obj as StructureBase;
		b.SetDisposition(GameMgr.PcOwn.m_EditableLayoutIndex, false);	// 맵 배치 정보 수정.
		
		// Only the first removal in a session resets the scroll position; later ones only
		// reposition the grid, so the user's scroll is kept.
		if (m_UsedScrollReset == false) {
			m_ScrollView.ResetPosition();
			m_UsedScrollReset = true;
		}
		
		m_Grid.Reposition();

		// 상태 변경
		m_RemoveButton.SetActive(false);
		GameMgr.ObjectSelector.Unselect();

		// 다른 레이아웃 돌릴 경우 무조건 false
		if (GameMgr.PcOwn.IsEditingActiveLayout()) {
			SwitchFunctionButtonState(ref m_SaveButton, UIButtonColor.State.Disabled);
		}

		// 격자 변경
		if (updateGrid) {
			// 그리드를 클리어 한다.
			GameMgr.Build.SetGridSquare(b.m_StructureInfo._IdxX, b.m_StructureInfo._IdxZ, t.GridX, t.GridZ, -1);
		}
	}

	/// <summary>
	/// Writes the Open snapshot back into the editable layout: each id's stored X and Z go into its
	/// layout object, and its disposition flag is restored for the editable index; ids whose
	/// structure is gone are skipped.
	/// </summary>
	public void ResetLayoutDispositions()
	{
		PcOwnMgr dispositionMgr = GameMgr.PcOwn;
		Dictionary<ushort, StructureLayoutObject> slDic = dispositionMgr.GetEditableStructureLayout();
		foreach (KeyValuePair<ushort, PrevData> elementPrev in m_PrevDispositions)
		{
			PrevData prev = elementPrev.Value;
			ushort id = elementPrev.Key;
			StructureBase b;
			if (dispositionMgr.GetStructure(id, out b) == false) {
				continue;
			}
			
			// The indexer throws if the layout has lost an id that the snapshot still holds.
			StructureLayoutObject slObj = slDic[id];
			slObj._PosX = prev.X;
			slObj._PosZ = prev.Z;
			b.SetDisposition(dispositionMgr.m_EditableLayoutIndex, prev.disposition);
		}
	}

	void ToggleTouchRemoveStateLabel()
	{
		if (m_UseTouchRemove == false) {
			m_TouchRemoveStateLabel.text = UIMgr.GetString("&(COMMON_OFF)");
		} else {
			m_TouchRemoveStateLabel.text = UIMgr.GetString("&(COMMON_ON)");
		}
	}
	
	/// <summary>
	/// Disabled also turns off the UIButton component so it ignores clicks, and Normal turns it
	/// back on; any other state only changes the look.
	/// </summary>
	void SwitchFunctionButtonState(ref GameObject goBtn, UIButtonColor.State state)
	{
		UIButton button = goBtn.GetComponent<UIButton>();
		if (state == UIButtonColor.State.Disabled) {
			button.enabled = false;
		} else if (state == UIButtonColor.State.Normal) {
			button.enabled = true;
		}

		button.SetState(state, false);
	}

	// 아이템을 터치누르는 시작
	void ItemDragStart(GameObject go)
	{
		MapEditItemUI item = go.GetComponent<MapEditItemUI>();
		if (item == null) {
			return;
		}

		m_SelectItem = item;
		m_SelectItemTransform = item.transform;
		m_LastDragPos = Input.mousePosition;

		// The coroutine runs once per frame while m_IsItemPressStart stays true.
		StartCoroutine(ItemDragUpdate());

		GameMgr.Connection.SendWaitAlivePacket(true, false);
	}

	// FullScreen으로 배치하려는 UI를 드래그하면 처리해줄 업데이트 함수.
	IEnumerator ItemDragUpdate()
	{
		while (m_IsItemPressStart) {
			yield return null;
			if(Input.touchCount == 0) {
				yield break;
			}
			
			Vector3 mousePos = Input.touches[0].position;
			
			if(Input.touchCount > 1){
				mousePos = m_LastDragPos;
			}
			
			Vector3 delta = mousePos - m_LastDragPos;
			
			if (!m_SelectItemTransform) {
				break;
			}
			
			Vector3 curPos = m_SelectItemTransform.localPosition;
			// Only vertical movement counts, damped to 80 percent, so a 50-unit upward move adds
			// 40.
			m_SelectItemHeightControl += (delta.y) * 0.8f;
			
			// 높이 제한 적용.
			if (m_SelectItemHeightControl <= 0) {
				m_SelectItemHeightControl = 0;
			} else if (m_SelectItemHeightControl > m_ItemHeightLimit) {
				// 아이템 위치를 제한한다.
				m_SelectItemTransform.localPosition = new Vector3(curPos.x, m_ItemHeightLimit, curPos.z);
				
				// 최대로 올라가면 드래그 아웃시킨다!
				if (m_SelectItemHeightControl > (m_ScrollFrameSpriteHeight * 2f)) {
					m_SelectItemTransform.localPosition = new Vector3(curPos.x, 0f, curPos.z);
					yield return null;
					ItemDragOut();
					break;		// 드래그 아웃 시키면 루프 탈출
				}
			} else {
				m_SelectItemTransform.localPosition = new Vector3(curPos.x, m_SelectItemHeightControl, curPos.z);
			}
			
			// 미리 위치 갱신
			m_LastDragPos = mousePos;
		}
	}

	/// <summary>
	/// Pops one id from the selected slot, shows that structure, hands it to the build manager to
	/// follow the finger, and drops the slot from the grid and the group map once it is empty.
	/// </summary>
	void ItemDragOut(bool bAvoidOverlapped = false)
	{
		// 드래그 스크롤뷰 오브젝트가 있으면. Press만 False로.
		UIDragScrollView scrollView = m_SelectItem.gameObject.GetComponent<UIDragScrollView>();
		if (scrollView != null) {
			// Sends a release to a slot that has drag-scroll, so the scroll view stops dragging
			// along with the placement.
			UICamera.Notify(m_SelectItem.gameObject, "OnPress", false);
		}
		
		m_SelectItemHeightControl = 0f;		// 드래그아웃 처리.
		
		m_DraggableStructure = m_SelectItem.PopStructure();
		GameMgr.Terrain.SetGrid(true);
		
		StructureBase obj;
		GameMgr.PcOwn.GetStructure(m_DraggableStructure, out obj);		// 드래그 아웃 시킬 때 무조건 오브젝트 보이게
		GameMgr.ProcGame.m_TouchStartObject = obj;
		obj.SetActive(true);
		obj.SetShowAdditionalObject(StructureBase.AdditionalObjectType.UpgradeableMark, false, false);
		
		// 타일 리셋
		GameMgr.Build.MoveStructureDragOut(m_DraggableStructure, true);
		
		// 비어 있으면 없앰.
		if (m_SelectItem.IsEmpty()) {
			m_Grid.RemoveChild(m_SelectItem.transform);
			m_StructureGroup.Remove(m_SelectItem.m_GroupID);
		}
		
		// 그리드 제거
		GameMgr.Build.ResetPrevPos();
	}

	void ItemDragEnd()
	{
		// Clears the press state every time, even when nothing was picked.
		m_IsItemPressStart = false;
		m_SelectItemHeightControl = 0f;
		if (m_SelectItem == null) {
			return;
		}

		// 원상복귀
		if (m_DraggableStructure == UInt16.MaxValue) {
			if (m_SelectItemTransform != null) {
				Vector3 vec = m_SelectItemTransform.localPosition;
				m_SelectItemTransform.localPosition = new Vector3(vec.x, 0f, vec.z);
			}
			return;
		}
		
		GameMgr.Build.m_bMoveComplete = true;
		GameMgr.Terrain.SetGrid(false);
		
		StructureBase obj;
		if (GameMgr.PcOwn.GetStructure(m_DraggableStructure, out obj) == false) {
			return;
		}
		// Commit: marks the structure as placed in the editable layout and copies its current cell
		// into the layout object, so save and cancel both see it.
		obj.SetDisposition(GameMgr.PcOwn.m_EditableLayoutIndex, true);		// 배치 정보 수정.

		// 최신 위치정보로 갱신
		Dictionary<ushort, StructureLayoutObject> slDic = GameMgr.PcOwn.GetEditableStructureLayout();
		StructureLayoutObject slObj;
		if (slDic.TryGetValue(m_DraggableStructure, out slObj) == false) {
			return;
		}

		slObj._PosX = obj.m_StructureInfo._IdxX;
		slObj._PosZ = obj.m_StructureInfo._IdxZ;

		// Reset only after a successful commit; the early returns above leave the id set.
		m_DraggableStructure = UInt16.MaxValue;

		GameMgr.ProcGame.m_TouchStartObject = null;

		if (m_SelectItem.IsEmpty()) {
			Destroy(m_SelectItem.gameObject);
		}
		
		List<Transform> childs = m_Grid.GetChildList();
		// Save is enabled again once no slot is left, that is, once every structure is placed
		// again.
		if (m_StructureGroup.Count == 0 || childs.Count == 0) {
			SwitchFunctionButtonState(ref m_SaveButton, UIButtonColor.State.Normal);
		}
		
		m_SelectItem = null;
		m_SelectItemTransform = null;
	}
};
