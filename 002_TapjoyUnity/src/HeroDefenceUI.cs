/*
 * Shows a panel for picking which owned hero defends a structure. It lists eligible heroes in a
 * grid, shows an info frame with a 3D model, skills and stats, and sends the defence-set request.
 * Awake hides the template and sub-frames. InitData builds a filtered table list and sets up the
 * tooltip fade. Open stores the structure ID and builds the grid through LoadHeroList. The
 * callbacks then switch between the list and info frames, all driven by the shared selection
 * m_HeroInfo and by the hero TID stored in each slot's UI_Data.m_UInt32. Close releases the model,
 * hides the tooltip and clears the selection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

public class HeroDefenceUI : WrapUIBase
{
	[SerializeField] private GameObject m_ScreenArea = null;
	[SerializeField] private GameObject m_HeroSelectFrame = null;
	[SerializeField] private UIGrid m_Grid = null;
	[SerializeField] private GameObject m_HeroSlotItem = null;
	[SerializeField] private GameObject m_EmptyLabel = null;
	[SerializeField] private UIButton m_SelectButton = null;
	[SerializeField] private GameObject m_InfoFrameRear = null;
	[SerializeField] private UIGrid m_InfoGrid = null;
	[SerializeField] private GameObject[] m_InfoSkill = new GameObject[3];
	[SerializeField] private UILabel[] m_InfoSkillLv = new UILabel[3];
	[SerializeField] private GameObject m_InfoStatFrame = null;
	[SerializeField] private UILabel m_HeroTooltip = null;
	[SerializeField] private GameObject m_Tooltip = null;
	[SerializeField] private UILabel m_TooltipName = null;
	[SerializeField] private UILabel m_ToolTipText = null;
	/// <summary>
	/// Not serialized: cached from m_Tooltip in Awake and configured in InitData so the tooltip
	/// fades out and then calls HideTooltip.
	/// </summary>
	TweenAlpha m_TooltipTween = null;
	[SerializeField] private UISprite m_TooltipBG = null;
	[SerializeField] private UILabel m_TitleText = null;
	[SerializeField] private GameObject m_BackButton = null;
	[SerializeField] private GameObject m_BG_Black = null;
	[SerializeField] private GameObject m_BuffTextObject = null;

	[SerializeField] private UISprite m_ViewBGSprite = null;
	[SerializeField] private Transform m_ViewTransfrom = null;
	/// <summary>
	/// Loaded 3D model shown in the info frame; LoadViewUnit replaces it and RemoveViewUnit
	/// releases it.
	/// </summary>
	ResourceMgr.LoadedObjectCreature m_ViewUnit = null;

	/// <summary>
	/// Rebuilt by InitData with table rows that are complete, of Hero type and of Defenser kind.
	/// </summary>
	Dictionary<uint, TableObjectData> m_HeroTableList = new Dictionary<uint, TableObjectData>();
	/// <summary>
	/// Currently selected hero. LoadHeroList sets it to the first slot built when it is null, list
	/// and info clicks change it, and Close clears it. UpdateSelectHero, HeroSlot and
	/// Callback_HeroListClick read its _TID directly, so they expect it to be set.
	/// </summary>
	private HeroInfo m_HeroInfo = null;
	/// <summary>
	/// Structure passed to Open; it is sent with the request and compared with each defence hero's
	/// _DefenceStructureNo.
	/// </summary>
	private ushort m_SelectStructureID = 0;

	/// <summary>
	/// Set by InitData and cleared by the first Update that follows, which re-lays out the grid
	/// once.
	/// </summary>
	private bool m_bFristOpen;

	void Awake()
	{
		Init("UIHeroDefence");

		// The slot template and stat frame are only sources for clones, so they stay hidden.
		m_HeroSlotItem.SetActive(false);
		m_InfoStatFrame.SetActive(false);

		// The tween is cached before its object is deactivated.
		m_TooltipTween = UtilGameObject.GetComponentForce<TweenAlpha>(m_Tooltip);
		m_Tooltip.SetActive(false);

		m_InfoFrameRear.SetActive(false);
		m_BG_Black.SetActive(false);
		m_BuffTextObject.SetActive(false);
	}

	public override void InitData()
	{
		base.InitData();

		m_HeroTableList.Clear();
		// Walks the table by advancing the enumerator once per entry. Keys come from a dictionary,
		// so Add cannot meet a duplicate.
		Dictionary<uint, TableObjectData>.Enumerator eDic = GameMgr.TableObject._dicData.GetEnumerator();
		for (int i = 0; i < GameMgr.TableObject._dicData.Count; i++)
		{
			eDic.MoveNext();

			KeyValuePair<uint, TableObjectData> kvp = eDic.Current;

			if (kvp.Value.CompleteData == 0)
				continue;

			if (kvp.Value.Type != (sbyte)CommonKind.Hero)
				continue;

			if (kvp.Value.Kind != (sbyte)ObjectKind.Defenser)
				continue;

			m_HeroTableList.Add(kvp.Key, kvp.Value);
		}

		// Once enabled, the tween waits 5 s and then fades alpha from 1 to 0 over 0.5 s.
		m_TooltipTween.duration = 0.5f;
		m_TooltipTween.delay = 5.0f;
		m_TooltipTween.from = 1.0f;
		m_TooltipTween.to = 0.0f;

		// Guards against registering HideTooltip a second time when InitData runs again.
		if (m_TooltipTween.onFinished.Count == 0)
		{
			m_TooltipTween.AddOnFinished(new EventDelegate.Callback(HideTooltip));
		}

		m_bFristOpen = true;
	}

	public override bool Open(params object[] param)
	{
		// Exactly one argument is required: the structure ID boxed as a ushort. Unboxing any other
		// type in the cast below throws.
		if (param.Length != 1)
			return false;

		if (base.Open(param) == false)
			return false;

		m_SelectStructureID = (ushort)param[0];
		
		LoadHeroList();

		// Opening this panel completes the structure-info tutorial step when that tutorial is
		// running.
		if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.StructureInfoHeroDefence))
		{
			GameMgr.Tutorial.SetStructureInfoStep(TutorialMgr.StructureInfoStep.StructureInfoEnd);
		}

		return true;
	}

	public override bool Close()
	{
		if (base.Close() == false)
			return false;

		GameMgr.ObjectSelector.LastSelect();

		// Releases the preview model and tooltip before the selection is dropped, so the next Open
		// starts with no selected hero.
		RemoveViewUnit();
		HideTooltip();
		m_HeroInfo = null;

		GameMgr.ProcGame.Set3DUICameraShow(false, true);
		return true;
	}

	/// <summary>
	/// Coroutine that loads the hero model for the info frame. The level stat row is keyed by TID
	/// plus level; for example TID 1000 at the default level 1 reads row 1001. Any missing table
	/// row ends the coroutine without a model.
	/// </summary>
	public IEnumerator LoadViewUnit(uint uTID, ushort uLv = 1)
	{
		GameMgr.ProcGame.Set3DUICameraMode(ProcGame.SCameraType.Creature);

		// Releases any earlier model so only one preview exists at a time.
		RemoveViewUnit();

		CreatureInfo kCreatureInfo = new CreatureInfo();
		kCreatureInfo._ID = 55000;
		kCreatureInfo._TID = uTID;
		kCreatureInfo._MasterID = GameMgr.PcOwn.PcNo;

		TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
		if (tblObject == null || tblObject.CompleteData == 0)
			yield break;

		TableObjectLvStatData tblObjectLv = GameMgr.TableObjectLvStat.Get(uTID + uLv);
		if (tblObjectLv == null)
			yield break;

		TableShapeData tblShape = GameMgr.TableShape.Get(tblObjectLv.ShapeTID);
		if (tblShape == null)
			yield break;

		m_ViewUnit = GameMgr.Resource.Load(ResourceMgr.LoadedBaseType.Creature, tblShape.BodyH, tblShape.AssetBundle, kCreatureInfo) as ResourceMgr.LoadedObjectCreature;
		// Waits frame by frame until loading ends. If RemoveViewUnit clears the field meanwhile,
		// the loop exits and the check below stops the coroutine.
		while (m_ViewUnit != null && m_ViewUnit.m_bLoad == false)
			yield return null;

		if (m_ViewUnit == null)
			yield break;

		GameMgr.Icon.SetIcon(m_ViewBGSprite, IconMgr.Type.Creature, "Creature_BG_Hero");

		Texture kMatCap = GameMgr.Resource.LoadTexture("Texture/Shader/" + tblShape.MatCap);
		UtilGameObject.SetMatCapCharacterShader(m_ViewUnit.m_GameObject, kMatCap);

		CompNavMesh kNavMesh = m_ViewUnit.m_GameObject.GetComponent<CompNavMesh>();
		if (kNavMesh != null)
		{
			kNavMesh.NavMeshStart(false);
		}

		UtilGameUI.GetViewTransfromPosition(m_ViewTransfrom, UtilGameUI.PosType.XY);
		m_ViewUnit.m_GameObject.transform.parent = m_ViewTransfrom;

		Vector3 vPos = GlobalValue.s_UI_Creature_Pos;
		// Lifts the model by the shape's UIHeight above the shared UI creature position.
		vPos.y += tblShape.UIHeight;

		m_ViewUnit.m_GameObject.transform.localPosition = vPos;
		m_ViewUnit.m_GameObject.transform.localRotation = Quaternion.Euler(GlobalValue.s_UI_Creature_Rot);

		float fUIScale = m_ViewUnit.m_ObjectBase.m_TableShapeData.UIScale;
		// A uniform UIScale such as 1.5 becomes (1.5, 1.5, 1.5) before the screen-ratio
		// adjustment.
		Vector3 vScaleVec = new Vector3(fUIScale, fUIScale, fUIScale);

		m_ViewUnit.m_GameObject.transform.localScale = GameMgr.Perfomance.CalcScreenRatioVector(vScaleVec);

		// Attached effects are scaled by the same factor and placed on the 3D UI layer so they
		// match the model.
		for (int i = 0; i < m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList.Count; i++)
		{
			EffectMgr.EffectLoad kEffect = m_ViewUnit.m_ObjectBase.m_CreatureEffect.m_SetEffectLoadList[i];
			ParticleScaler kPS = UtilGameObject.GetComponentForce<ParticleScaler>(kEffect.m_GameObject);

			kPS.SetEffectScale(vScaleVec.x, InputMgr.s_Layer3DUI);
		}

		// The layer is set one frame later, and only if the model still exists and is active then.
		yield return null;

		if (m_ViewUnit != null && m_ViewUnit.m_GameObject && m_ViewUnit.m_GameObject.activeInHierarchy)
		{
			UtilGameObject.SetLayer(m_ViewUnit.m_GameObject, "3D_UI", true);
		}
	}

	public void RemoveViewUnit()
	{
		// Safe to call repeatedly; the field is nulled after removal.
		if (m_ViewUnit != null)
		{
			GameMgr.Resource.Remove(m_ViewUnit);
			m_ViewUnit = null;
		}
	}

	/// <summary>
	/// Rebuilds the grid from scratch. Owned heroes come first, sorted by descending level (levels
	/// 5, 3, 7 list as 7, 5, 3). These are skipped: level 0 or below, the attack hero, heroes with
	/// a pending request, current defence heroes, and heroes whose table row is missing or
	/// incomplete. The attack hero follows, then each defence hero.
	/// </summary>
	public void LoadHeroList()
	{
		m_HeroSelectFrame.SetActive(true);
		m_InfoFrameRear.SetActive(false);
		m_BackButton.SetActive(false);

		RemoveViewUnit();

		if (m_Grid.transform.childCount != 0)
		{
			System.Collections.Generic.List<Transform> childList = m_Grid.GetChildList();
			for (int i = 0; i < childList.Count; ++i)
			{
				// DestroyImmediate removes the old slots at once, so the new slots and the child
				// count below do not include them.
				DestroyImmediate(childList[i].gameObject);
			}
			childList.Clear();
		}

		HeroInfo kAtkHero = GameMgr.PcOwn.m_AtkHeroInfo;
		HeroInfo[] kDefHeros = GameMgr.PcOwn.GetDefenceHeroArray();

		List<HeroInfo> lstHero = GameMgr.PcOwn.m_HeroMap.Values.ToList();
		lstHero.Sort((HeroInfo o1, HeroInfo o2) => 
		{
			return o2._Lv.CompareTo(o1._Lv);
		});

		int idx = 0;
		for (int i = 0; i < lstHero.Count; ++i)
		{
			HeroInfo kHeroInfo = lstHero[i];

			if (kHeroInfo._Lv <= 0)
				continue;

			if (kAtkHero != null)
			{
				if (kAtkHero._TID == kHeroInfo._TID)
					continue;
			}

			if (GameMgr.PcOwn.IsHeroRequestProcessing(kHeroInfo._TID))
				continue;

			if (kDefHeros != null)
			{
				bool bContinue = false;

				for (int d = 0; d < kDefHeros.Length; ++d)
				{
					if (kDefHeros[d]._TID == kHeroInfo._TID)
					{
						bContinue = true;
						break;
					}
				}

				if (bContinue)
					continue;
			}


			TableObjectData tblObject = GameMgr.TableObject.Get(kHeroInfo._TID);
			if (tblObject == null || tblObject.CompleteData == 0)
				continue;

			// Only the first slot built fills an empty selection; an existing selection is kept.
			if (m_HeroInfo == null)
			{
				m_HeroInfo = kHeroInfo;
			}

			GameObject kScrollItem = (GameObject)Instantiate(m_HeroSlotItem);
			kScrollItem.name = string.Format("Scroll Item {0}", idx++);
			kScrollItem.transform.parent = m_Grid.transform;
			kScrollItem.transform.localPosition = Vector3.zero;
			kScrollItem.transform.localScale = Vector3.one;

			HeroSlot(kScrollItem.transform, kHeroInfo, tblObject);

			kScrollItem.SetActive(true);
		}

		if (kAtkHero != null)
		{
			TableObjectData tblObject = GameMgr.TableObject.Get(kAtkHero._TID);
			// A missing table row for the attack hero returns here, so the defence slots, button
			// state and layout steps below do not run.
			if (tblObject == null)
				return;

			if (m_HeroInfo == null)
			{
				m_HeroInfo = kAtkHero;
			}

			GameObject kScrollItem = (GameObject)Instantiate(m_HeroSlotItem);
			kScrollItem.name = string.Format("Scroll Item {0}", idx++);
			kScrollItem.transform.parent = m_Grid.transform;
			kScrollItem.transform.localPosition = Vector3.zero;
			kScrollItem.transform.localScale = Vector3.one;

			HeroSlot(kScrollItem.transform, kAtkHero, tblObject);

			kScrollItem.SetActive(true);
		}

		if (kDefHeros != null)
		{
			for (int i = 0; i < kDefHeros.Length; ++i)
			{
				TableObjectData tblObject = GameMgr.TableObject.Get(kDefHeros[i]._TID);
				if (tblObject == null)
					continue;

				if (m_HeroInfo == null)
				{
					m_HeroInfo = kDefHeros[i];
				}

				GameObject kScrollItem = (GameObject)Instantiate(m_HeroSlotItem);
				kScrollItem.name = string.Format("Scroll Item {0}", idx++);
				kScrollItem.transform.parent = m_Grid.transform;
				kScrollItem.transform.localPosition = Vector3.zero;
				kScrollItem.transform.localScale = Vector3.one;

				HeroSlot(kScrollItem.transform, kDefHeros[i], tblObject);

				kScrollItem.SetActive(true);
			}
		}

		// With no slots, the select button is disabled and the empty label is shown.
		if (m_Grid.GetChildList().Count == 0)
		{
			m_SelectButton.GetComponent<UIButton>().enabled = false;
			m_SelectButton.SetState(UIButtonColor.State.Disabled, true);
			m_EmptyLabel.SetActive(true);
		}
		else
		{
			m_SelectButton.GetComponent<UIButton>().enabled = true;
			m_SelectButton.SetState(UIButtonColor.State.Normal, true);
			m_EmptyLabel.SetActive(false);
		}

		// Repositions the grid, refreshes its panel and resets the scroll view so the new slots
		// show from the start.
		m_Grid.Reposition();
		m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
		m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

		m_TitleText.text = UIMgr.GetString("&(UI_HERODEFENCE_SELECT)");

		// Fills revival gauges for slots whose hero is reviving.
		UpdateRevival();
	}

	/// <summary>
	/// Refreshes the existing slots in place, without rebuilding, using the TID stored on each
	/// slot. A missing table row returns and leaves the remaining slots unchanged.
	/// </summary>
	public void UpdateHeroList()
	{
		m_HeroSelectFrame.SetActive(true);
		m_InfoFrameRear.SetActive(false);
		m_BackButton.SetActive(false);

		RemoveViewUnit();

		int idx = 0;

		for (int i = 0; i < m_Grid.transform.childCount; ++i)
		{
			Transform childTF = m_Grid.GetChild(i);

			uint uHeroTID = childTF.GetComponent<UI_Data>().m_UInt32;
			HeroInfo kHeroInfo = GameMgr.PcOwn.GetHeroInfo(uHeroTID);
			if (kHeroInfo == null)
				continue;

			TableObjectData tblObject = GameMgr.TableObject.Get(kHeroInfo._TID);
			if (tblObject == null)
				return;

			bool bAtkHero = GameMgr.PcOwn.m_AtkHeroInfo != null ? (GameMgr.PcOwn.m_AtkHeroInfo._TID == uHeroTID) : false;

			// The attack hero's slot is named "AttackHero". Only the other slots take a number, so
			// the numbers stay consecutive.
			childTF.name = bAtkHero ? "AttackHero" : string.Format("Scroll Item {0}", idx++);

			// The three states map to the Revive marker, the ReviveWork gauge, or neither.
			if (kHeroInfo._State == (byte)SoldierState.Dead)
			{
				childTF.transform.Find("Revive").gameObject.SetActive(true);
				childTF.transform.Find("ReviveWork").gameObject.SetActive(false);
			}
			else if (kHeroInfo._State == (byte)SoldierState.Revival)
			{
				childTF.transform.Find("Revive").gameObject.SetActive(false);
				childTF.transform.Find("ReviveWork").gameObject.SetActive(true);
			}
			else
			{
				childTF.transform.Find("Revive").gameObject.SetActive(false);
				childTF.transform.Find("ReviveWork").gameObject.SetActive(false);
			}
			
			childTF.transform.Find("LevelText").GetComponent<UILabel>().text = (kHeroInfo._Lv >= tblObject.MaxLv ? UIMgr.GetString("&(UI_HERO_MAXLEVEL)") : UIMgr.GetString("MSGV_COMMON_LV", kHeroInfo._Lv));

			UISprite kSprite = childTF.transform.Find("HeroImg").GetComponent<UISprite>();
			kSprite.GrayScale(kHeroInfo._IsDead);

			childTF.transform.Find("Select").gameObject.SetActive(m_HeroInfo._TID == uHeroTID);

			childTF.transform.Find("AttackHeroMark").gameObject.SetActive(bAtkHero);
		}

		m_Grid.Reposition();
		m_Grid.transform.parent.GetComponent<UIPanel>().Refresh();
		m_Grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();

		m_TitleText.text = UIMgr.GetString("&(UI_HERODEFENCE_SELECT)");
	}

	public void UpdateSelectHero()
	{
		// Moves only the Select highlight to the slot whose TID matches m_HeroInfo.
		for (int i = 0; i < m_Grid.transform.childCount; ++i)
		{
			Transform childTF = m_Grid.GetChild(i);

			uint uHeroTID = childTF.GetComponent<UI_Data>().m_UInt32;

			childTF.transform.Find("Select").gameObject.SetActive(m_HeroInfo._TID == uHeroTID);
		}
	}

	/// <summary>
	/// Updates gauge, icon and time text only on slots whose hero is in Revival state. A missing
	/// table row returns and stops the loop.
	/// </summary>
	public void UpdateRevival()
	{
		for (int i = 0; i < m_Grid.transform.childCount; ++i)
		{
			Transform childTF = m_Grid.GetChild(i);

			uint uHeroTID = childTF.GetComponent<UI_Data>().m_UInt32;
			HeroInfo kHeroInfo = GameMgr.PcOwn.GetHeroInfo(uHeroTID);
			if (kHeroInfo == null || kHeroInfo._State != (byte)SoldierState.Revival)
				continue;

			TableObjectData tblObject = GameMgr.TableObject.Get(kHeroInfo._TID);
			if (tblObject == null)
				return;

			TableObjectLvStatData tblLvStat = GameMgr.TableObjectLvStat.Get(kHeroInfo._TID + kHeroInfo._Lv);
			if (tblLvStat == null)
				return;

			UISprite kSprite = childTF.transform.Find("ReviveWork/Gauge").GetComponent<UISprite>();
			// Fill equals _RevivalTime divided by the level's BuildTime; for example 30 over 120
			// gives 0.25.
			kSprite.fillAmount = (float)kHeroInfo._RevivalTime / tblLvStat.BuildTime;

			kSprite = childTF.transform.Find("ReviveWork/Icon").GetComponent<UISprite>();
			GameMgr.Icon.SetIcon(kSprite, IconMgr.Type.Creature, tblObject.Icon);

			UILabel kLabel = childTF.transform.Find("ReviveWork/TimeText").GetComponent<UILabel>();
			kLabel.text = UIMgr.SecToTimeText(kHeroInfo._RevivalTime);
		}
	}

	/// <summary>
	/// Switches to the info frame for m_HeroInfo, starts loading its model at level 1, and fills
	/// the skill icons, stat slots, buff note and title.
	/// </summary>
	public void UpdateInfoFrame()
	{
		m_HeroSelectFrame.SetActive(false);
		m_InfoFrameRear.SetActive(true);
		m_BackButton.SetActive(true);

		StartCoroutine(LoadViewUnit(m_HeroInfo._TID));

		m_BuffTextObject.SetActive(false);
		
		TableObjectData tblObject = GameMgr.TableObject.Get(m_HeroInfo._TID);
		if (tblObject == null)
			return;

		TableObjectLvStatData tblLvStat = GameMgr.TableObjectLvStat.Get(m_HeroInfo._TID + m_HeroInfo._Lv);
		if (tblLvStat == null)
			return;

		// There are three fixed skill slots. Slots past SkillTID.Count are hidden, and a slot
		// whose skill row is missing stays visible without being updated.
		for (int i = 0; i < 3; ++i)
		{
			if (i >= tblObject.SkillTID.Count)
			{
				m_InfoSkill[i].SetActive(false);
				continue;
			}

			m_InfoSkill[i].SetActive(true);

			TableSkillData tblSkill = GameMgr.TableSkill.Get(tblObject.SkillTID[i]);
			if (tblSkill == null)
				continue;

			UISprite kSprite = m_InfoSkill[i].transform.GetComponent<UISprite>();
			GameMgr.Icon.SetIcon(kSprite, IconMgr.Type.Creature, tblSkill.Icon);

			m_InfoSkillLv[i].text = UIMgr.GetString("MSGV_COMMON_LV", m_HeroInfo._SkillLvs[i]);

			// Stores the slot index, which selects the entry in _SkillLvs, and the skill TID for
			// Callback_SkillIconPress.
			m_InfoSkill[i].GetComponent<UI_Data>().m_Int32 = i;
			m_InfoSkill[i].GetComponent<UI_Data>().m_UInt32 = tblSkill.TID;
		}

		// Old stat slots are destroyed immediately so the grid holds only this hero's stats.
		if (m_InfoGrid.transform.childCount != 0)
		{
			List<Transform> childList = m_InfoGrid.GetChildList();

			for (int i = 0; i < childList.Count; ++i)
			{
				DestroyImmediate(childList[i].gameObject);
			}
			childList.Clear();
		}

		float fBuffValue = 0.0f;
		bool bBuffState = false;

		// Global, guild and personal buffs each receive the base HP and accumulate into fBuffValue
		// by ref. Any source returning true marks the stat as buffed.
		bBuffState |= UIMgr.GetGlobalBuffValue(GlobalBuffType.Offence, GlobalBuffOffenceKind.HP, (float)tblLvStat.HP, ref fBuffValue);
		bBuffState |= UIMgr.GetGuildBuffValue(GuildbuffType.BonusOwnDeffenser, (float)tblLvStat.HP, ref fBuffValue, false);
		bBuffState |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.UnitStat, (byte)PcBuffObjectStatKind.HP, (byte)0, (decimal)tblLvStat.HP, ref fBuffValue);

		//HP
		UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.HP, m_InfoGrid.transform, UIMgr.GetStatString(tblLvStat.HP), bBuffState ? UIMgr.MakeCommaNum(fBuffValue) : string.Empty, false, false);

		//Speed
		UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Speed, m_InfoGrid.transform, UIMgr.GetMoveSpeedString(tblLvStat.Speed));

		//Range
		UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.Range, m_InfoGrid.transform, UIMgr.GetRangeString(tblLvStat.MaxRange));

		//Attack DPS
		fBuffValue = 0;
		bBuffState = false;

		// DPS is Atk scaled by AS/120; for example Atk 100 with AS 60 gives 100 × 0.5 = 50.
		float fDPS = (float)tblLvStat.Atk * ((float)tblLvStat.AS / 120.0f);

		bBuffState |= UIMgr.GetGlobalBuffValue(GlobalBuffType.Offence, GlobalBuffOffenceKind.Attack, fDPS, ref fBuffValue);
		bBuffState |= UIMgr.GetGuildBuffValue(GuildbuffType.BonusOwnDeffenser, fDPS, ref fBuffValue, true);
		bBuffState |= GameMgr.PcOwn.m_PcBuffMgr.GetAffectPcBuffValue(PcBuffType.UnitStat, (byte)PcBuffObjectStatKind.Damage, (byte)0, (decimal)fDPS, ref fBuffValue);

		string strDPS = UIMgr.GetDPSString(fDPS);
		UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.DPS, m_InfoGrid.transform, strDPS, bBuffState ? UIMgr.GetStatString(fBuffValue) : string.Empty, false, false);

		//Attack Speed
		float fAS = 120.0f / (float)tblLvStat.AS;

		UIMgr.AddStatSlot(m_InfoStatFrame, IconStatKind.AS, m_InfoGrid.transform, UIMgr.GetStatString(fAS));

		m_InfoGrid.Reposition();
		// The buff note shows if the DPS buff check reported any buff.
		m_BuffTextObject.SetActive(bBuffState);

		m_TitleText.text = UIMgr.GetString("MSGV_COMMON_LVNAME", m_HeroInfo._Lv, UIMgr.GetString(tblObject.Name));
		m_HeroTooltip.text = UIMgr.GetString(tblObject.Tooltip);

		// Places the buff note 30 units below the last stat slot, offset by the grid's own y. For
		// example, grid y -50 and last slot y -120 give -200.
		if (m_BuffTextObject.activeSelf)
		{
			float fTopOffset = m_InfoGrid.transform.localPosition.y;
			List<Transform> itemList = m_InfoGrid.GetChildList();
			int idx = itemList.Count - 1;
			float downOffset = itemList[idx].localPosition.y;
			Vector3 vLocalPos = m_BuffTextObject.transform.localPosition;
			vLocalPos.y = fTopOffset + (downOffset - 30);
			m_BuffTextObject.transform.localPosition = vLocalPos;
		}
	}

	/// <summary>
	/// Gathers the skill value rows and shows them in the tooltip. A value TID is the skill TID
	/// plus the hero's level for skill slot nIndex; skill 3000 at level 2 reads 3002. Without a
	/// hero, the main skill uses its bare TID, while added and child skills use TID + 1.
	/// </summary>
	private void ShowTooltip(uint uTID, int nIndex)
	{
		TableSkillData tblSkill = GameMgr.TableSkill.Get(uTID);
		if (tblSkill == null)
			return;

		uint uValueTID = m_HeroInfo != null ? uTID + m_HeroInfo._SkillLvs[nIndex] : uTID;

		TableSkillValueData tblSkillValue = GameMgr.TableSkillValue.Get(uValueTID);
		if (tblSkillValue == null)
			return;

		List<TableSkillValueData> lstSkillValue = new List<TableSkillValueData>();

		lstSkillValue.Add(tblSkillValue);

		// Added skills, then the child skill and the child's added skills, are appended in that
		// order. Missing rows are skipped.
		for (int i = 0; i < tblSkill.AddSkillTID.Count; ++i)
		{
			uint uAddValueTID = m_HeroInfo != null ? (tblSkill.AddSkillTID[i] + m_HeroInfo._SkillLvs[nIndex]) : ((uint)tblSkill.AddSkillTID[i] + 1);

			tblSkillValue = GameMgr.TableSkillValue.Get(uAddValueTID);
			if (tblSkillValue == null)
				continue;

			lstSkillValue.Add(tblSkillValue);
		}

		if (tblSkill.ChildSkillTID != 0)
		{
			TableSkillData tblChildSkill = GameMgr.TableSkill.Get(tblSkill.ChildSkillTID);
			if (tblChildSkill != null)
			{
				uint uChildValueTID = m_HeroInfo != null ? (tblSkill.ChildSkillTID + m_HeroInfo._SkillLvs[nIndex]) : ((uint)tblSkill.ChildSkillTID + 1);

				tblSkillValue = GameMgr.TableSkillValue.Get(uChildValueTID);

				if (tblSkillValue != null)
				{
					lstSkillValue.Add(tblSkillValue);
				}

				for (int i = 0; i < tblChildSkill.AddSkillTID.Count; ++i)
				{
					uint uAddValueTID = m_HeroInfo != null ? (tblChildSkill.AddSkillTID[i] + m_HeroInfo._SkillLvs[nIndex]) : ((uint)tblChildSkill.AddSkillTID[i] + 1);

					tblSkillValue = GameMgr.TableSkillValue.Get(uAddValueTID);
					if (tblSkillValue == null)
						continue;

					lstSkillValue.Add(tblSkillValue);
				}
			}
		}

		m_Tooltip.SetActive(true);
		// The background is hidden while the text changes and is shown again afterwards.
		m_TooltipBG.gameObject.SetActive(false);

		m_TooltipName.text = UIMgr.GetString(tblSkill.Name);

		m_ToolTipText.text = UIMgr.GetSkillTooltipString(lstSkillValue, tblSkill.Tooltip, string.Empty);

		m_TooltipBG.alpha = 1;
		m_TooltipBG.gameObject.SetActive(true);

		// Widths under 400 are raised to 400; wider backgrounds instead get their left and right
		// anchors set to -30 and 30.
		if (m_TooltipBG.width < 400)
		{
			m_TooltipBG.width = 400;
		}
		else
		{
			m_TooltipBG.leftAnchor.absolute = -30;
			m_TooltipBG.rightAnchor.absolute = 30;
		}

		// Stopping the tween keeps the tooltip visible until the icon is released.
		m_TooltipTween.enabled = false;
	}

	private void HideTooltip()
	{
		// Unity's object check also skips a destroyed tooltip.
		if (m_Tooltip)
		{
			m_Tooltip.SetActive(false);
		}
	}

	/// <summary>
	/// Fills one slot from a hero and its table row. The defence mark shows unless
	/// _DefenceStructureNo is ushort.MaxValue. The Select highlight follows m_HeroInfo. The slot
	/// stores the table TID that later lookups use.
	/// </summary>
	private void HeroSlot(Transform kScrollItem, HeroInfo kInfo, TableObjectData tblObject)
	{
		//AtkHeroMark
		kScrollItem.transform.Find("AttackHeroMark").gameObject.SetActive(GameMgr.PcOwn.m_AtkHeroInfo != null ? (GameMgr.PcOwn.m_AtkHeroInfo._TID == kInfo._TID) : false);

		//DefenceHeroMark
		kScrollItem.transform.Find("DefenceHeroMark").gameObject.SetActive(kInfo._DefenceStructureNo == ushort.MaxValue ? false : true);

		kScrollItem.transform.Find("Select").gameObject.SetActive(false);

		if (kInfo._State == (byte)SoldierState.Dead)
		{
			kScrollItem.transform.Find("Revive").gameObject.SetActive(true);
			kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(false);
		}
		else if (kInfo._State == (byte)SoldierState.Revival)
		{
			kScrollItem.transform.Find("Revive").gameObject.SetActive(false);
			kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(true);
		}
		else
		{
			kScrollItem.transform.Find("Revive").gameObject.SetActive(false);
			kScrollItem.transform.Find("ReviveWork").gameObject.SetActive(false);
		}

		//Text_HeroName
		kScrollItem.transform.Find("NameText").GetComponent<UILabel>().text = UIMgr.GetString(tblObject.Name);

		//Text_HeroLevel
		kScrollItem.transform.Find("LevelText").GetComponent<UILabel>().text = (kInfo._Lv >= tblObject.MaxLv ? UIMgr.GetString("&(UI_HERO_MAXLEVEL)") : UIMgr.GetString("MSGV_COMMON_LV", kInfo._Lv));

		//Image_Hero
		UISprite kSpriteHero = kScrollItem.transform.Find("HeroImg").GetComponent<UISprite>();
		GameMgr.Icon.SetIcon(kSpriteHero, IconMgr.Type.Hero, tblObject.Icon + "_Full");
		kSpriteHero.GrayScale(kInfo._IsDead);

		UISprite kSpriteBorder = kScrollItem.transform.Find("HeroImg/Border").GetComponent<UISprite>();
		// The border sprite name uses the race prefix indexed by the table's Race value.
		kSpriteBorder.spriteName = "RaceBorder_" + GlobalValue.s_Prefix_Race[tblObject.Race];

		//SelectBG
		kScrollItem.transform.Find("Select").gameObject.SetActive(m_HeroInfo._TID == kInfo._TID);

		//TIDData
		kScrollItem.GetComponent<UI_Data>().m_UInt32 = tblObject.TID;
	}

	public void Callback_Close()
	{
		Close();
	}

	/// <summary>
	/// In the info frame, Back returns to the hero list; otherwise the base handler runs.
	/// </summary>
	override public void Callback_Back()
	{
		if (m_InfoFrameRear.activeInHierarchy)
		{
			Callback_BackButtonClik();
		}
		else
		{
			base.Callback_Back();
		}
	}


	public void Callback_BackButtonClik()
	{
		// Uses the in-place refresh, not a rebuild, so slot order and selection are kept.
		UpdateHeroList();
		HideTooltip();
	}

	/// <summary>
	/// Four outcomes. Choosing the attack hero asks for confirmation. Choosing this structure's
	/// current defender just closes. Choosing a defender of another structure asks for
	/// confirmation. Any other hero is sent straight away with a wait indicator and sound.
	/// </summary>
	public void Callback_HeroSelectClick()
	{
		if (m_HeroInfo == null)
			return;

		if (GameMgr.PcOwn.m_AtkHeroInfo != null && GameMgr.PcOwn.m_AtkHeroInfo._TID == m_HeroInfo._TID)
		{
			MessageBox.Param kParam = new MessageBox.Param
				(
					UIMgr.GetString("&(UI_HERO_DEFENCEHERO_SELECT)"),
					UIMgr.GetString("MSG_BOX_CONTENTS_HEROSET_POPUP", UIMgr.GetString("&(UI_ATTACKHERO)"), UIMgr.GetString("&(UI_DEFENCEHERO)")),
					null,
					MessageBox.MsgBoxStyle.Default
				);
			// The first button confirms through Callback_HeroSelectOK; the second has no callback
			// and only dismisses.
			kParam += new MessageBox.ButtonInfo(Callback_HeroSelectOK, string.Empty, null, true);
			kParam += new MessageBox.ButtonInfo(null, string.Empty, null, true);
			GameMgr.Message.MessageBoxUI(kParam);

			return;
		}

		HeroInfo[] kDefHeroInfo = GameMgr.PcOwn.GetDefenceHeroArray();
		if (kDefHeroInfo != null)
		{
			for (int i = 0; i < kDefHeroInfo.Length; ++i)
			{
				if (kDefHeroInfo[i]._TID == m_HeroInfo._TID)
				{
					if (m_SelectStructureID == kDefHeroInfo[i]._DefenceStructureNo)
					{
						Close();
						return;
					}
					else
					{
						MessageBox.Param kParam = new MessageBox.Param
							(
								UIMgr.GetString("&(UI_HERO_DEFENCEHERO_SELECT)"),
								UIMgr.GetString("MSG_BOX_CONTENTS_HEROSET_POPUP", UIMgr.GetString("&(UI_DEFENCEHERO)"), UIMgr.GetString("&(UI_DEFENCEHERO)")),
								null,
								MessageBox.MsgBoxStyle.Default
							);
						kParam += new MessageBox.ButtonInfo(Callback_HeroSelectOK, string.Empty, null, true);
						kParam += new MessageBox.ButtonInfo(null, string.Empty, null, true);
						GameMgr.Message.MessageBoxUI(kParam);
						return;
					}
				}
			}
		}

		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
		GameMgr.Network.SendHeroDefenceSet((byte)HeroObjetType.Defence, m_SelectStructureID, m_HeroInfo._TID);
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.DefendTowerSetting);
	}

	/// <summary>
	/// Sends the same request as the direct path in Callback_HeroSelectClick once the player
	/// confirms.
	/// </summary>
	public void Callback_HeroSelectOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None);
		GameMgr.Network.SendHeroDefenceSet((byte)HeroObjetType.Defence, m_SelectStructureID, m_HeroInfo._TID);
		GameMgr.Sound.PlaySoundUI(SoundMgr.SoundUIKind.DefendTowerSetting);
	}

	public void Callback_HeroListClick(uint uTID)
	{
		// Clicking the already selected hero does nothing.
		if (uTID == m_HeroInfo._TID)
			return;

		TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
		if (tblObject == null)
			return;

		// TryGetValue writes null to m_HeroInfo when the TID is not in m_HeroMap.
		GameMgr.PcOwn.m_HeroMap.TryGetValue(uTID, out m_HeroInfo);

		UpdateSelectHero();
	}

	public void Callback_HeroInfoClick(uint uTID)
	{
		TableObjectData tblObject = GameMgr.TableObject.Get(uTID);
		if (tblObject == null)
			return;
			
		m_HeroSelectFrame.SetActive(false);
		m_InfoFrameRear.SetActive(true);

		// The selection changes before UpdateInfoFrame, which reads m_HeroInfo.
		GameMgr.PcOwn.m_HeroMap.TryGetValue(uTID, out m_HeroInfo);

		UpdateInfoFrame();
	}

	public void Callback_SkillIconPress(GameObject kGameObject)
	{
		// Reads the slot index and skill TID stored by UpdateInfoFrame.
		UI_Data kData = kGameObject.GetComponent<UI_Data>();
		if (kData == null)
			return;

		ShowTooltip(kData.m_UInt32, kData.m_Int32);
	}

	public void Callback_SkillIconRelease()
	{
		// Restarts the fade, so the tooltip hides 5.5 s after release unless pressed again.
		m_TooltipTween.ResetToBeginning();
		m_TooltipTween.enabled = true;
	}

    public void Update()
    {
		// Runs once after InitData: zeroes every slot position and repositions the grid.
		if (m_bFristOpen == true)
		{
			for (int i = 0; i < m_Grid.GetChildList().Count; ++i)
			{
				Transform childTF = m_Grid.GetChild(i);
				childTF.localPosition = Vector3.zero;
			}

			m_Grid.Reposition();

			m_bFristOpen = false;
		}
    }
}
