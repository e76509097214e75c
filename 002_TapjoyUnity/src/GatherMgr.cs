/*
 * Tracks gatherable monster creatures and gather structures in two dictionaries keyed by object
 * id, and drives their whole gather cycle: selection and HUD display, start and boost confirmation
 * dialogs, network requests, a per-tick progress counter, spawn-slot countdowns, and the reward
 * icon effects and resource grants at the end. The GatherInfo state flag is the shared state most
 * methods read and write. Start and StartImmedietly set it to 1, Cancel sets it to 0, and End and
 * Gathering set it to 3. The selected id and type fields tie the button handlers and message-box
 * callbacks to one object. Awake must run before Reward, because it builds the handler table and
 * both dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A MonoBehaviour, so it can run the coroutines used by EndBattleReward and Spawn.
/// </summary>
public class GatherMgr : MonoBehaviour
{
	/// <summary>
	/// Reward handlers indexed by the ShopProductType value. Awake fills slots 0 to 4 in the order
	/// cash, money, rune, battle stone, exp, and leaves the other slots null.
	/// </summary>
	private System.Action<object, Vector3>[] m_TypedRewardAction = new System.Action<object, Vector3>[13];

	/// <summary>
	/// Running LabelMovePriority handed to each reward effect. Reward resets it to 0, so labels
	/// from one call are numbered 0, 1, 2 and so on, across all of its reward ids.
	/// </summary>
	private int m_RewardPriority;

	/// <summary>
	/// ushort.MaxValue means nothing is selected. IsValidSelectedObjectID and Unselected test
	/// against this value.
	/// </summary>
	private ushort m_SelectedID = ushort.MaxValue;

	/// <summary>
	/// Dictionary index of the selected object: 0 for creatures and 1 for structures. byte.MaxValue
	/// when nothing is selected.
	/// </summary>
	private byte m_SelectedType = byte.MaxValue;

	/// <summary>
	/// Count of slots whose _StructureNo is ushort.MaxValue, meaning the slot is free and waiting
	/// to spawn. While it is 0, CheckSpawn does nothing.
	/// </summary>
	private int m_UpdateSpawnCounter;

	/// <summary>
	/// The position of a slot in this list is the byte slot number that CheckSpawn sends with
	/// SendSpawn.
	/// </summary>
	private List<SpawnSlotInfo> m_SpawnSlots = new List<SpawnSlotInfo>();

	/// <summary>
	/// Index 0 holds UNIT_MONSTER entries and index 1 holds STRUCTURE_GATHER entries, as
	/// GetGatherObjectTypeByID maps them. Awake creates both dictionaries.
	/// </summary>
	public Dictionary<ushort, GatherInfo>[] m_GatherInfos = new Dictionary<ushort, GatherInfo>[2];

	/// <summary>
	/// Walks exactly the first five reward ids, so the array needs at least five elements, and ids
	/// of 0 are skipped. Each id is turned into a map from product type to payload, and each
	/// payload present is sent to its handler along with the world position the effects start from.
	/// </summary>
	public void Reward(uint[] rewardTIDs, Vector3 pos)
	{
		m_RewardPriority = 0;
		for (int i = 0; i < 5; i++)
		{
			uint rewardTID = rewardTIDs[i];
			if (0u != rewardTID)
			{
				TableRewardData rewardData = GameMgr.Table.GetRewardData(rewardTID);
				Dictionary<ShopProductType, object> rewardUsedItemDatas = GameMgr.Table.GetRewardUsedItemDatas(rewardData);
				// Product types are visited in enum order, so within one id the cash label gets a
				// lower priority than money, and money lower than exp. For example, cash plus two
				// money types gives priorities 0, 1 and 2.
				for (ShopProductType productType = (ShopProductType)0; (int)productType < 13; productType++)
				{
					if (rewardUsedItemDatas.ContainsKey(productType))
					{
						this.m_TypedRewardAction[(int)productType](rewardUsedItemDatas[productType], pos);
					}
				}
			}
		}
	}

	/// <summary>
	/// The payload is a boxed uint; unboxing to uint needs that exact boxed type. The cash total is
	/// raised right away, not when the two-step icon animation ends.
	/// </summary>
	private void ProcessRewardForCash(object cashData, Vector3 pos)
	{
		uint amount = (uint)cashData;
		IconEffectParam param = new IconEffectParam();
		param.SrcPos = pos;
		param.DestPos = GameMgr.ProcGame.m_MainUI.GetCashUITr().position;
		param.Amount = (ulong)amount;
		param.Style = IconEffectMoveStyle.TwoStep;
		param.LabelMovePriority = this.m_RewardPriority;
		param.Kind = IconResourceKind.GemPC;
		GameMgr.ProcGame.ShowIconEffectUI(param);
		GameMgr.PcOwn.PcCash += amount;
		this.m_RewardPriority++;
	}

	/// <summary>
	/// The payload is a Dictionary of money type to amount. Zero amounts are skipped and do not use
	/// up a label priority.
	/// </summary>
	private void ProcessRewardForMoney(object moneyData, Vector3 pos)
	{
		Dictionary<MoneyType, ulong> dicMoney = moneyData as Dictionary<MoneyType, ulong>;
		for (Dictionary<MoneyType, ulong>.Enumerator enumerator = dicMoney.GetEnumerator(); enumerator.MoveNext(); ) {
			var kv = enumerator.Current;
			MoneyType type = kv.Key;
			ulong amount = kv.Value;
			if (amount == 0UL) {
				continue;
			}
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = pos;
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetMoneyUITr(type).position;
			// The effect shows the full reward amount, because the clamp further down only changes
			// what is stored. With current 900, max 1000 and reward 250, the icon shows 250 but
			// only 100 is added.
			param.Amount = amount;
			param.Style = IconEffectMoveStyle.Curve;
			param.MoneyType = type;
			param.LabelMovePriority = m_RewardPriority;
			GameMgr.ProcGame.ShowIconEffectUI(param);
			// 報酬を加算
			int baseType = (int)type;
			ulong currentMoney = GameMgr.PcOwn.CurrentMoney[baseType];
			ulong maxMoney = GameMgr.PcOwn.MaxMoney[baseType];
			// MAX溢れ対策
			amount = Math.Min(maxMoney - currentMoney, amount);
			GameMgr.PcOwn.CurrentMoney[baseType] += amount;
			this.m_RewardPriority++;
		}
		// 通貨を更新
		if (Singleton<GameMgr>.Instance.OnChangeMoney != null)
		{
			Singleton<GameMgr>.Instance.OnChangeMoney();
		}
		GameMgr.InGameOption.m_LastMoney = GameMgr.PcOwn.CurrentMoney;
	}

	/// <summary>
	/// Rune rewards are scaled up by the accumulated BUILD_TIME_SHORT global buff. Rune effects use
	/// priority 0 with label movement off, so they do not advance m_RewardPriority.
	/// </summary>
	private void ProcessRewardForRune(object runeData, Vector3 pos)
	{
		float runePercent = GameMgr.PcOwn.m_GlobalBuffMgr.GetAccumulatedPercent(GlobalBuffType.BUILD_TIME_SHORT, 3);
		Dictionary<RuneType, uint> dicRune = runeData as Dictionary<RuneType, uint>;
		for (Dictionary<RuneType, uint>.Enumerator enumerator = dicRune.GetEnumerator(); enumerator.MoveNext(); ) {
			var kv = enumerator.Current;
			RuneType type = kv.Key;
			uint amount = kv.Value;
			if (amount == 0u) {
				continue;
			}
			// Adds the rounded buff share on top of the base amount. If the percent came back as
			// 0.25, a reward of 40 would become 40 + 10 = 50.
			amount += (uint)Mathf.RoundToInt((float)amount * runePercent);
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = pos;
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetRuneUITr().position;
			param.Amount = amount;
			param.Style = IconEffectMoveStyle.Curve;
			param.RuneType = type;
			param.LabelMovePriority = 0;
			param.UseLabelMove = false;
			GameMgr.ProcGame.ShowIconEffectUI(param);
			GameMgr.PcOwn.CurrentRune[(int)type] += amount;
		}
		GameMgr.InGameOption.m_LastRune = GameMgr.PcOwn.CurrentRune;
	}

	private void ProcessRewardForBattleStone(object battlestoneData, Vector3 pos)
	{
	}

	/// <summary>
	/// The payload is a boxed int. Only the flying icon is shown here, in steps of 10 per tick of
	/// the effect; no stored EXP value changes in this method.
	/// </summary>
	private void ProcessRewardForEXP(object expData, Vector3 pos)
	{
		int amount = (int)expData;
		IconEffectParam param = new IconEffectParam();
		param.SrcPos = pos;
		param.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
		param.Amount = (ulong)((long)amount);
		param.AmountPerTime = 10;
		param.Style = IconEffectMoveStyle.Curve;
		param.Kind = IconResourceKind.Exp;
		param.LabelMovePriority = this.m_RewardPriority;
		GameMgr.ProcGame.ShowIconEffectUI(param);
		this.m_RewardPriority++;
	}

	/// <summary>
	/// Settles a finished battle's reward that sits on the structure listed for that battle type in
	/// s_BattleRewardID. It plays the icon effects from that structure, reports each nonzero
	/// resource to the indicator with a reason chosen by battle type, and then either keeps the
	/// reward collectible or fades the structure out and resets the reward.
	/// </summary>
	public void EndBattleReward(BattleType type, RewardInfo reward, bool remain)
	{
		StructureReward structureReward = GameMgr.PcOwn.GetStructure<StructureReward>(GlobalValue.s_BattleRewardID[(int)type]);
		bool empty = UtilGameUI.IsEmptyReward(reward);
		GatherMgr.PlayIconEffectByRewardInfo(reward, structureReward.m_Transform.position);
		// GuildRaidReward is the fallback reason for battle types that have no case below.
		IMoneyGetUseReasonString useReason = IMoneyGetUseReasonString.GuildRaidReward;
		switch (type)
		{
		case BattleType.GUILD_RAID:
			useReason = IMoneyGetUseReasonString.GuildRaidReward;
			break;
		case BattleType.GUILD_WAR:
			useReason = IMoneyGetUseReasonString.GuildWarReward;
			break;
		case BattleType.VERSUS_GRADE:
			useReason = IMoneyGetUseReasonString.VersusGrade;
			break;
		case BattleType.OCCUPATION_GATHER:
			useReason = IMoneyGetUseReasonString.OccupationGather;
			break;
		}
		if (0u < reward._BattleStone)
		{
			GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.BattleStone, (long)((ulong)reward._BattleStone), useReason);
		}
		for (int i = 0; i < 3; i++)
		{
			// Money index 0 to 2 maps onto consecutive indicator kinds starting at WoodGoods.
			if (0UL < reward._Money[i])
			{
				GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.WoodGoods + i, (long)reward._Money[i], useReason);
			}
		}
		for (int j = 0; j < 5; j++)
		{
			if (0u < reward._Rune[j])
			{
				GameMgr.Indicator.SendMoneyIndicator(IMoneyGetUseKind.WoodGoods + j, (long)reward._Rune[j], useReason);
			}
		}
		// When remain is true, the reward stays on the structure and is flagged collectible. If
		// the reward is also empty, a red notice is shown.
		if (remain)
		{
			GameMgr.PcOwn.m_BattleReward[(int)type].Collectible = true;
			if (empty)
			{
				GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_NOTICE_NEEDMORESTORE", new object[0]), Color.red);
			}
		}
		else
		{
			// The fade runs as a coroutine on this component, and Fadeout is set in the same frame
			// it starts.
			base.StartCoroutine(structureReward.Fade(false));
			structureReward.Fadeout = true;
			GameMgr.PcOwn.ResetBattleReward(type);
		}
	}

	/// <summary>
	/// Shows one flying icon for each nonzero resource in a RewardInfo, and changes no totals. The
	/// order is battle stone, exp, cash, money 0 to 2, then rune 0 to 4. A local counter gives each
	/// shown icon the next label priority, so exp 30, money[1] 500 and rune[2] 5 get priorities 0,
	/// 1 and 2.
	/// </summary>
	public static void PlayIconEffectByRewardInfo(RewardInfo reward, Vector3 srcPos)
	{
		int priority = 0;
		if (0u < reward._BattleStone)
		{
			IconEffectParam param = new IconEffectParam();
			param.SrcPos = srcPos;
			// Battle stones fly to the hero UI, the same target as exp.
			param.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
			param.Amount = (ulong)reward._BattleStone;
			param.Style = IconEffectMoveStyle.Curve;
			param.LabelMovePriority = priority++;
			param.Kind = IconResourceKind.BattleStone;
			GameMgr.ProcGame.ShowIconEffectUI(param);
		}
		if (0 < reward._Exp)
		{
			IconEffectParam param2 = new IconEffectParam();
			param2.SrcPos = srcPos;
			param2.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
			param2.Amount = (ulong)reward._Exp;
			param2.Style = IconEffectMoveStyle.Curve;
			param2.LabelMovePriority = priority++;
			param2.Kind = IconResourceKind.Exp;
			GameMgr.ProcGame.ShowIconEffectUI(param2);
		}
		if (0u < reward._Cash)
		{
			IconEffectParam param3 = new IconEffectParam();
			param3.SrcPos = srcPos;
			param3.DestPos = GameMgr.ProcGame.m_MainUI.GetCashUITr().position;
			param3.Amount = reward._Cash;
			param3.Style = IconEffectMoveStyle.Curve;
			param3.LabelMovePriority = priority++;
			param3.Kind = IconResourceKind.GemPC;
			GameMgr.ProcGame.ShowIconEffectUI(param3);
		}
		int i = 0;
		while (i < 3)
		{
			if (0UL != reward._Money[i])
			{
				IconEffectParam param4 = new IconEffectParam();
				param4.SrcPos = srcPos;
				param4.DestPos = GameMgr.ProcGame.m_MainUI.GetMoneyUITr((MoneyType)((byte)i)).position;
				param4.Amount = reward._Money[i];
				param4.MoneyType = (MoneyType)((byte)i);
				param4.Style = IconEffectMoveStyle.Curve;
				param4.LabelMovePriority = priority++;
				// The icon kind is Wood plus the money index, so those IconResourceKind values
				// must follow the money index order.
				param4.Kind = (IconResourceKind.Wood + i);
				GameMgr.ProcGame.ShowIconEffectUI(param4);
			}
			i++;
		}
		for (int j = 0; j < 5; j++)
		{
			if (0u != reward._Rune[j])
			{
				IconEffectParam param5 = new IconEffectParam();
				param5.SrcPos = srcPos;
				param5.DestPos = GameMgr.ProcGame.m_MainUI.GetRuneUITr().position;
				param5.Amount = (ulong)reward._Rune[j];
				param5.RuneType = (RuneType)((byte)j);
				param5.Style = IconEffectMoveStyle.Curve;
				param5.LabelMovePriority = priority++;
				// Rune kinds are likewise Rune plus the rune index, and all rune types fly to the
				// single rune UI.
				param5.Kind = (IconResourceKind.Rune + j);
				GameMgr.ProcGame.ShowIconEffectUI(param5);
			}
		}
	}

	/// <summary>
	/// Looks the creature up by its table Type used as the dictionary index. That Type must be 0 or
	/// 1, since IsContainsID indexes the two-element array directly. Untracked creatures and
	/// entries with no stored reward ids are ignored. The ids themselves are stored by End.
	/// </summary>
	public void RewardCreatureGather(CreatureMonster creature)
	{
		ushort id = creature.m_Info._ID;
		byte type = creature.m_Table.Type;
		GatherInfo gInfo = this.GetGatherInfo(type, id);
		if (gInfo == null)
		{
			return;
		}
		// クリーチャーは報酬が攻撃を停止した段階で分かっているので、ここで報酬を処理する。
		// 構造物は攻撃の対象が即時に切り替わるため、オブジェクトが消えるタイミングで報酬を処理する。
		if (gInfo.m_RewardTIDs != null)
		{
			this.Reward(gInfo.m_RewardTIDs, creature.GetTargetPos());
		}
	}

	/// <summary>
	/// The order of the num++ assignments must follow ShopProductType values 0 to 4, because Reward
	/// calls m_TypedRewardAction[(int)productType].
	/// </summary>
	private void Awake()
	{
		this.m_GatherInfos[0] = new Dictionary<ushort, GatherInfo>();
		this.m_GatherInfos[1] = new Dictionary<ushort, GatherInfo>();
		int num = 0;
		this.m_TypedRewardAction[num++] = new System.Action<object, Vector3>(this.ProcessRewardForCash);
		this.m_TypedRewardAction[num++] = new System.Action<object, Vector3>(this.ProcessRewardForMoney);
		this.m_TypedRewardAction[num++] = new System.Action<object, Vector3>(this.ProcessRewardForRune);
		this.m_TypedRewardAction[num++] = new System.Action<object, Vector3>(this.ProcessRewardForBattleStone);
		this.m_TypedRewardAction[num++] = new System.Action<object, Vector3>(this.ProcessRewardForEXP);
	}

	private void Start()
	{
	}

	/// <summary>
	/// Empties both dictionaries but keeps the dictionary objects, and leaves the selection
	/// untouched. Null arrays and null entries are tolerated, unlike UnloadLevel.
	/// </summary>
	public void Clear()
	{
		if (this.m_GatherInfos == null)
		{
			return;
		}
		for (int i = 0; i < this.m_GatherInfos.Length; i++)
		{
			if (this.m_GatherInfos[i] != null)
			{
				this.m_GatherInfos[i].Clear();
			}
		}
	}
	/// <summary>
	/// Appends a slot. A slot added with _StructureNo ushort.MaxValue counts as waiting to spawn.
	/// </summary>
	public void AddSpawnSlotInfo(SpawnSlotInfo info)
	{
		this.m_SpawnSlots.Add(info);
		if (info._StructureNo == ushort.MaxValue)
		{
			this.m_UpdateSpawnCounter++;
		}
	}
	/// <summary>
	/// Out-of-range indexes are ignored. Replacing a slot raises the counter when the new slot is
	/// free and lowers it otherwise.
	/// </summary>
	public void SetSpawnSlotInfo(byte idx, SpawnSlotInfo info)
	{
		if (idx >= this.m_SpawnSlots.Count)
		{
			return;
		}
		this.m_SpawnSlots[(int)idx] = info;
		if (info._StructureNo == ushort.MaxValue)
		{
			this.m_UpdateSpawnCounter++;
		}
		else
		{
			this.m_UpdateSpawnCounter--;
		}
	}
	/// <summary>
	/// Resets the counter together with the list so both agree on an empty state.
	/// </summary>
	public void ClearSpawnSlotInfos()
	{
		this.m_UpdateSpawnCounter = 0;
		this.m_SpawnSlots.Clear();
	}
	/// <summary>
	/// Runs after loading. It binds the HUD buttons, then resumes gathers that were already running
	/// when the data was loaded.
	/// </summary>
	public void LoadComplete()
	{
		this.RegistBtnEvents();
		this.PrepareForGathering();
	}
	/// <summary>
	/// Sends every living, tracked monster creature toward pos, each to its own random point.
	/// Nothing happens when the terrain or its left drop-area collider is missing, or when pos lies
	/// outside the world.
	/// </summary>
	public void RecallAllGatherCreatures(Vector3 pos)
	{
		if (null == GameMgr.Terrain || null == GameMgr.Terrain.m_DropAreaLeftCollider)
		{
			return;
		}
		float z = GameMgr.Terrain.m_DropAreaLeftCollider.size.y;
		// The accepted area is x in ±half world width, and z from the negative half depth minus
		// the drop-area depth up to the positive half depth. With half size (50, 40) and a
		// collider depth of 10, z must lie in [-50, 40].
		if (pos.x < -GameMgr.Build.m_vWorldSizeHalf.x || pos.z < -GameMgr.Build.m_vWorldSizeHalf.y - z || pos.x > GameMgr.Build.m_vWorldSizeHalf.x || pos.z > GameMgr.Build.m_vWorldSizeHalf.y)
		{
			return;
		}
		Vector3 vector = Vector3.zero;
		CreatureBase creatureBase = null;
		// Only the monster dictionary is walked, so structures never move.
		foreach (ushort id in this.m_GatherInfos[0].Keys)
		{
			if (GameMgr.PcOwn.GetCreature(id, out creatureBase))
			{
				if (!creatureBase.IsDie())
				{
					// Creatures already in FSM state 8 are left alone. The others get transition 2
					// and a move target.
					if (creatureBase.m_FSMSystem.CurrentStateID != 8)
					{
						// Each creature gets its own offset of up to ±5 on x and z, clamped into
						// the same area as the check above, so they spread out instead of stacking
						// on one point.
						float num = UnityEngine.Random.Range(-5f, 5f);
						float num2 = UnityEngine.Random.Range(-5f, 5f);
						vector.x = Mathf.Clamp(pos.x + num, -GameMgr.Build.m_vWorldSizeHalf.x, GameMgr.Build.m_vWorldSizeHalf.x);
						vector.z = Mathf.Clamp(pos.z + num2, -GameMgr.Build.m_vWorldSizeHalf.y - z, GameMgr.Build.m_vWorldSizeHalf.y);
						creatureBase.m_FSMSystem.PerformTransition(2);
						creatureBase.StartMove(vector);
					}
				}
			}
		}
		// The move effect plays at pos even when no creature moved.
		GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, "FX_Unit_StartMove", pos, 1f, 1f, null);
	}
	public void UnloadLevel()
	{
		this.m_SelectedID = ushort.MaxValue;
		this.m_SelectedType = byte.MaxValue;
		for (int i = 0; i < 2; i++)
		{
			this.m_GatherInfos[i].Clear();
		}
	}
	/// <summary>
	/// Handlers are passed by name as strings, so these names must stay in step with the public
	/// OnClicked methods below. The structure HUD gets no info button.
	/// </summary>
	private void RegistBtnEvents()
	{
		GatherHUD gatherHUD = GameMgr.ProcGame.m_GatherHUD;
		GatherHUD.BaseHUD hud = gatherHUD.GetHUD(GatherType.Creature);
		GameObject hUDByState = hud.GetHUDByState(GatherState.StartGather);
		UIMgr.RegisterBtnEvent(this, "OnClickedShowInfoBtn", hUDByState, "InfoBtn");
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherStartBtn", hUDByState, "ActionBtn");
		GameObject hUDByState2 = hud.GetHUDByState(GatherState.Gathering);
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherCancelBtn", hUDByState2, "CancelBtn");
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherBoostBtn", hUDByState2, "BoostBtn");
		hud = gatherHUD.GetHUD(GatherType.Structure);
		hUDByState = hud.GetHUDByState(GatherState.StartGather);
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherStartBtn", hUDByState, "ActionBtn");
		hUDByState2 = hud.GetHUDByState(GatherState.Gathering);
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherCancelBtn", hUDByState2, "CancelBtn");
		UIMgr.RegisterBtnEvent(this, "OnClickedGatherBoostBtn", hUDByState2, "BoostBtn");
	}
	/// <summary>
	/// The loop uses ObjectType values as dictionary indexes, so UNIT_MONSTER and STRUCTURE_GATHER
	/// must be 0 and 1. Entries in state 1 with a nonzero counter are restarted through
	/// StartImmedietly. That call only changes fields of the stored GatherInfo objects, not the
	/// dictionary, so enumerating while it runs is fine.
	/// </summary>
	public void PrepareForGathering()
	{
		for (ObjectType objectType = ObjectType.UNIT_MONSTER; objectType <= ObjectType.STRUCTURE_GATHER; objectType++)
		{
			foreach (KeyValuePair<ushort, GatherInfo> keyValuePair in this.m_GatherInfos[(int)objectType])
			{
				ushort key = keyValuePair.Key;
				GatherInfo value = keyValuePair.Value;
				if (value.m_StateFlag == 1)
				{
					if (value.m_GatherLeftTime != 0u)
					{
						this.StartImmedietly(objectType, key);
					}
				}
			}
		}
	}
	/// <summary>
	/// Collects the "Model" child of every loaded gather structure and static-batches them under
	/// GameMgr's object. Like any Unity static batch, the combined meshes should not be moved
	/// afterwards.
	/// </summary>
	public void ApplyStaticBatching()
	{
		List<GameObject> list = new List<GameObject>();
		foreach (ResourceMgr.LoadedObjectStructure structure in GameMgr.PcOwn.DicStructure.Values)
		{
			if (structure.m_bLoad)
			{
				ObjectBase objectBase = structure.m_ObjectBase;
				if (objectBase.IsGatherStructure())
				{
					list.Add(objectBase.transform.Find("Model").gameObject);
				}
			}
		}
		StaticBatchingUtility.Combine(list.ToArray(), Singleton<GameMgr>.Instance.gameObject);
	}
	/// <summary>
	/// Advances every running gather (state 1) by one. Despite its name, m_GatherLeftTime counts
	/// elapsed time up toward m_GatherTime. Outside normal mode, or while the layout UI is open,
	/// the counter still advances but nothing is sent or mirrored. The spawn-slot check always runs
	/// afterwards.
	/// </summary>
	public void Gathering(bool isNormalMode)
	{
		for (ObjectType objectType = ObjectType.UNIT_MONSTER; objectType <= ObjectType.STRUCTURE_GATHER; objectType++)
		{
			foreach (KeyValuePair<ushort, GatherInfo> keyValuePair in this.m_GatherInfos[(int)objectType])
			{
				if (keyValuePair.Value.m_StateFlag == 1)
				{
					ushort key = keyValuePair.Key;
					GatherInfo value = keyValuePair.Value;
					value.m_GatherLeftTime += 1u;
					if (isNormalMode)
					{
						if (!GameMgr.PcOwn.m_IsOnLayoutUI)
						{
							// With GatherTime 60, a counter going from 59 to 60 sends the end
							// request. Setting state 3 keeps the request from being sent again on
							// later ticks, because only state 1 is processed.
							if (value.m_GatherLeftTime >= value.m_GatherTime)
							{
								GameMgr.Network.SendGatherEnd(2, key, false);
								LogMgr.Message("GatherMgr", "SendGatherEnd : {0} {1} {2}", new object[]
								{
									keyValuePair.Key,
									value.m_GatherLeftTime,
									value.m_GatherTime
								});
								value.m_StateFlag = 3;
							}
							else if (objectType == ObjectType.UNIT_MONSTER)
							{
								CreatureBase creatureBase;
								if (GameMgr.PcOwn.GetCreature(key, out creatureBase))
								{
									creatureBase.m_GatherLeftTime = value.m_GatherLeftTime;
								}
							}
							else if (objectType == ObjectType.STRUCTURE_GATHER)
							{
								StructureBase structureBase;
								if (GameMgr.PcOwn.GetStructure(key, out structureBase))
								{
									structureBase.m_StructureInfo._BuildRemainSec = value.m_GatherLeftTime;
								}
							}
						}
					}
				}
			}
		}
		this.CheckSpawn(isNormalMode);
	}
	/// <summary>
	/// For each free slot, the remaining time is counted down by one. uint.MaxValue is a marker for
	/// a request already sent and is never decremented. In normal mode, a slot reaching 0 sends one
	/// spawn request and is then parked at uint.MaxValue. For example, 1 becomes 0, the request is
	/// sent, and the slot becomes MaxValue in the same tick.
	/// </summary>
	public void CheckSpawn(bool isNormalMode)
	{
		if (this.m_UpdateSpawnCounter == 0)
		{
			return;
		}
		for (byte b = 0; b < this.m_SpawnSlots.Count; b++)
		{
			if (this.m_SpawnSlots[(int)b]._StructureNo == ushort.MaxValue)
			{
				if (this.m_SpawnSlots[(int)b]._SpawnRemainTime != 0u)
				{
					if (this.m_SpawnSlots[(int)b]._SpawnRemainTime != uint.MaxValue)
					{
						this.m_SpawnSlots[(int)b]._SpawnRemainTime -= 1u;
					}
				}
				if (isNormalMode)
				{
					if (this.m_SpawnSlots[(int)b]._SpawnRemainTime == 0u)
					{
						GameMgr.Network.SendSpawn(2, (byte)b);
						this.m_SpawnSlots[(int)b]._SpawnRemainTime = uint.MaxValue;
					}
				}
			}
		}
	}
	/// <summary>
	/// Spawning is deferred to a coroutine so that it can wait for an older entry with the same id
	/// to go away.
	/// </summary>
	public void Spawn(StructureInfo info)
	{
		base.StartCoroutine(this.DelayedSpawn(info));
	}

	private IEnumerator DelayedSpawn(StructureInfo info)
	{
		// Polls once a frame until the id leaves the monster dictionary, which EndCreatureGather
		// does. A stale entry with the same id would otherwise block the new one being added.
		while (this.m_GatherInfos[0].ContainsKey(info._ID))
		{
			yield return null;
		}
		TableObjectData oData = GameMgr.Table.GetObjectData(info);
		if (oData == null)
		{
			Debug.Log("Empty Structure : " + info._TID);
			yield break;
		}
		bool succeed = GameMgr.PcOwn.OptainGatherInfo(info, oData);
		yield break;
	}

	/// <summary>
	/// Starts the gather for one object. Objects that need no workers and no time skip gathering
	/// and send an end request at once. Types above STRUCTURE_GATHER and untracked ids are ignored.
	/// Otherwise the start and ready HUD panels are hidden, the entry moves to state 1, the object
	/// starts its gather, and a worker job is created.
	/// </summary>
	public void Start(ushort id)
	{
		ObjectBase objectBase = null;
		if (!GameMgr.PcOwn.GetObjectBase(id, out objectBase))
		{
			return;
		}
		if (objectBase.m_TableLvStat.ReqWorker == 0 && objectBase.m_TableLvStat.BuildTime == 0u)
		{
			GameMgr.Network.SendGatherEnd(2, id, false);
			return;
		}
		ObjectType objectType = (ObjectType)objectBase.m_Table.Type;
		if (objectType > ObjectType.STRUCTURE_GATHER)
		{
			return;
		}
		GatherType gatherTypeByTableObject = this.GetGatherTypeByTableObject(objectBase.m_Table);
		byte objectType2 = (byte)objectType;
		if (!this.m_GatherInfos[(int)objectType2].ContainsKey(id))
		{
			return;
		}
		GatherHUD gatherHUD = GameMgr.ProcGame.m_GatherHUD;
		GatherHUD.BaseHUD hud = gatherHUD.GetHUD(gatherTypeByTableObject);
		hud.SetActive(GatherState.StartGather, false);
		hud.SetActive(GatherState.ReadyGather, false);
		this.m_GatherInfos[(int)objectType2][id].m_StateFlag = 1;
		if (objectType == ObjectType.UNIT_MONSTER)
		{
			CreatureMonster creatureMonster = objectBase as CreatureMonster;
			creatureMonster.StartGather();
		}
		else if (objectType == ObjectType.STRUCTURE_GATHER)
		{
			StructureGather structureGather = objectBase as StructureGather;
			structureGather.StartGather();
		}
		objectBase.m_bNeedHUDUpdate = true;
		uint doWorkerNo = GameMgr.Worker.GetDoWorkerNo(objectBase.m_TableLvStat.BuildTime, 0);
		GameMgr.Worker.CreateWorkToDo(ToDoKind.Gather, objectBase, doWorkerNo, false);
		// IsReady is true exactly when the state is 1 and m_CanStarted is false. Since the state
		// was just set to 1, m_CanStarted always ends up true after this call.
		if (this.IsReady(objectType2, id))
		{
			this.m_GatherInfos[(int)objectType2][id].m_CanStarted = true;
		}
	}

	/// <summary>
	/// Resumes a gather without checks or HUD panel changes, as PrepareForGathering uses it. The
	/// entry flags are set only if it exists. A creature gets StartGather, while a structure is
	/// only looked up. If the object is not found, no worker job is created.
	/// </summary>
	public void StartImmedietly(ObjectType type, ushort id)
	{
		ObjectBase objectBase = null;
		if (this.IsContainsID((byte)type, id))
		{
			this.m_GatherInfos[(int)type][id].m_StateFlag = 1;
			this.m_GatherInfos[(int)type][id].m_CanStarted = true;
		}
		if (type == ObjectType.UNIT_MONSTER)
		{
			CreatureBase creatureBase;
			if (!GameMgr.PcOwn.GetCreature(id, out creatureBase))
			{
				return;
			}
			CreatureMonster creatureMonster = creatureBase as CreatureMonster;
			creatureMonster.StartGather();
			objectBase = creatureMonster;
		}
		else if (type == ObjectType.STRUCTURE_GATHER)
		{
			StructureBase structureBase;
			if (!GameMgr.PcOwn.GetStructure(id, out structureBase))
			{
				return;
			}
			objectBase = structureBase;
		}
		if (objectBase)
		{
			objectBase.m_bNeedHUDUpdate = true;
			uint doWorkerNo = GameMgr.Worker.GetDoWorkerNo(objectBase.m_TableLvStat.BuildTime, 0);
			GameMgr.Worker.CreateWorkToDo(ToDoKind.Gather, objectBase, doWorkerNo, false);
		}
	}

	/// <summary>
	/// Hides every gather HUD first, even for an unknown id. Then the entry goes back to state 0
	/// with its counter cleared, the selection is cleared, the object ends its gather, and its
	/// worker is released.
	/// </summary>
	public void Cancel(ushort id)
	{
		GameMgr.ProcGame.m_GatherHUD.DeactiveAll();
		ObjectType gatherObjectTypeByID = this.GetGatherObjectTypeByID(id);
		if (gatherObjectTypeByID == ObjectType.MAX)
		{
			Debug.Log("GatherMgr::Cancel() - Invalid object : " + id);
			return;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)gatherObjectTypeByID][id];
		gatherInfo.m_StateFlag = 0;
		gatherInfo.m_GatherLeftTime = 0u;
		gatherInfo.m_CanStarted = false;
		this.m_SelectedID = ushort.MaxValue;
		this.m_SelectedType = byte.MaxValue;
		if (gatherObjectTypeByID == ObjectType.UNIT_MONSTER)
		{
			CreatureBase creatureBase;
			if (GameMgr.PcOwn.GetCreature(id, out creatureBase))
			{
				CreatureMonster creatureMonster = creatureBase as CreatureMonster;
				creatureMonster.EndGather();
				creatureMonster.m_bNeedHUDUpdate = false;
			}
		}
		else
		{
			StructureBase structureBase;
			if (gatherObjectTypeByID == ObjectType.STRUCTURE_GATHER && GameMgr.PcOwn.GetStructure(id, out structureBase))
			{
				StructureGather structureGather = structureBase as StructureGather;
				structureGather.EndGather();
				structureGather.m_bNeedHUDUpdate = false;
			}
		}
		GameMgr.Worker.WorkDone(id, 0u);
	}

	/// <summary>
	/// Finishes a gather. The entry moves to state 3 and keeps the reward ids. A structure frees
	/// its grid cells, grants its rewards right away, and is removed from both the dictionary and
	/// the world. A creature only ends its gather here and keeps its entry; its reward and removal
	/// come through RewardCreatureGather and EndCreatureGather. Any open message box is closed and
	/// the selection is dropped first.
	/// </summary>
	public void End(ushort id, uint[] rewardTIDs)
	{
		if (GameMgr.Message.IsActivatedMessageBox())
		{
			GameMgr.Message.CloseMessageBoxUI();
		}
		this.Unselected();
		ObjectType gatherObjectTypeByID = this.GetGatherObjectTypeByID(id);
		if (gatherObjectTypeByID == ObjectType.MAX)
		{
			Debug.Log("GatherMgr::End() - Invalid object : " + id);
			return;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)gatherObjectTypeByID][id];
		gatherInfo.m_StateFlag = 3;
		gatherInfo.m_GatherLeftTime = 0u;
		gatherInfo.m_CanStarted = false;
		gatherInfo.m_RewardTIDs = rewardTIDs;
		if (gatherObjectTypeByID == ObjectType.STRUCTURE_GATHER)
		{
			StructureGather structure = GameMgr.PcOwn.GetStructure<StructureGather>(id);
			if (structure)
			{
				// グリッドを解放
				byte idxX = structure.m_StructureInfo._IdxX;
				byte idxZ = structure.m_StructureInfo._IdxZ;
				byte gridX = structure.m_Table.GridX;
				byte gridZ = structure.m_Table.GridZ;
				GameMgr.Build.SetGridSquare(idxX, idxZ, gridX, gridZ, -1);
				GameMgr.Build.SetGridSquareGather(idxX, idxZ, gridX, gridZ, -1);
				structure.EndGather();
				// 報酬を出す
				this.Reward(rewardTIDs, structure.GetPos());
				this.m_GatherInfos[(int)gatherObjectTypeByID].Remove(id);
				GameMgr.PcOwn.DeleteStructure(id, false);
				LogMgr.Message("GatherMgr::End", structure.name);
				if (structure.m_StructureEffect)
				{
					structure.m_StructureEffect.LoadActionEffect(GlobalType.ActionEffectType.Destroy, structure);
				}
			}
		}
		else if (gatherObjectTypeByID == ObjectType.UNIT_MONSTER)
		{
			CreatureMonster creature = GameMgr.PcOwn.GetCreature<CreatureMonster>(id);
			if (creature)
			{
				creature.EndGather();
				LogMgr.Message("GatherMgr::End", creature.name);
			}
		}
		// The worker is released for both types, and also when the object itself could not be
		// found.
		GameMgr.Worker.WorkDone(id, 0u);
	}
	/// <summary>
	/// Removing the entry here also frees a DelayedSpawn that is waiting on the same id.
	/// </summary>
	public void EndCreatureGather(CreatureMonster creature)
	{
		ushort id = creature.m_Info._ID;
		byte type = creature.m_Table.Type;
		GatherInfo gInfo = this.GetGatherInfo(type, id);
		if (gInfo == null) {
			return;
		}
		// クリーチャーは討伐で完了
		GameMgr.PcOwn.DeleteCreature(id);
		this.m_GatherInfos[type].Remove(id);
	}

	/// <summary>
	/// Sends the begin request with no guard, so repeated calls send repeated requests.
	/// </summary>
	public void SendGatherPacket(ushort id, byte flag = 0)
	{
		GameMgr.Network.SendGatherBegin(2, id, flag, 0u);
	}

	/// <summary>
	/// Sends at most once per object, guarded by the object's m_bSendGatherBegin flag.
	/// </summary>
	public void SendGatherPacket(ObjectBase gatherobject, byte flag = 0)
	{
		if (gatherobject.m_bSendGatherBegin)
		{
			return;
		}
		GameMgr.Network.SendGatherBegin(2, gatherobject.m_Info._ID, flag, 0u);
		gatherobject.m_bSendGatherBegin = true;
	}

	/// <summary>
	/// Does nothing when nothing is selected. Otherwise it clears the selected object's highlight
	/// and the HUD. Name and worker labels are hidden only when the object is not gathering (state
	/// 1), so running gathers keep their overlay. The selection fields are reset in every case.
	/// </summary>
	private void Unselected()
	{
		if (this.m_SelectedID == ushort.MaxValue)
		{
			return;
		}
		if (this.m_SelectedType == 0)
		{
			CreatureBase creatureBase;
			if (GameMgr.PcOwn.GetCreature(this.m_SelectedID, out creatureBase))
			{
				CreatureMonster creatureMonster = creatureBase as CreatureMonster;
				creatureMonster.m_bSelected = false;
				GameMgr.ProcGame.m_GatherHUD.DeactiveAll();
				GatherInfo gatherInfo = this.GetGatherInfo(this.m_SelectedType, this.m_SelectedID);
				if (gatherInfo != null)
				{
					if (gatherInfo.m_StateFlag != 1)
					{
						creatureMonster.m_bNeedHUDUpdate = false;
						creatureMonster.SetActiveNameLabel(false);
						creatureMonster.SetActiveReqWorker(false);
					}
				}
			}
		}
		else
		{
			StructureBase structureBase;
			if (this.m_SelectedType == 1 && GameMgr.PcOwn.GetStructure(this.m_SelectedID, out structureBase))
			{
				StructureGather structureGather = structureBase as StructureGather;
				structureGather.UnSelect();
				GameMgr.ProcGame.m_GatherHUD.DeactiveAll();
				GatherInfo gatherInfo2 = this.GetGatherInfo(this.m_SelectedType, this.m_SelectedID);
				if (gatherInfo2 != null)
				{
					if (gatherInfo2.m_StateFlag != 1)
					{
						structureGather.m_bNeedHUDUpdate = false;
						structureGather.SetActiveNameLabel(false);
					}
				}
			}
		}
		this.m_SelectedID = ushort.MaxValue;
		this.m_SelectedType = byte.MaxValue;
	}

	/// <summary>
	/// Ignored during the tutorial. The previous selection is always released first, and a null
	/// argument simply deselects. The id and type are recorded even for objects that are neither
	/// creatures nor gather structures.
	/// </summary>
	public void OnSelected(ObjectBase selected)
	{
		if (GameMgr.Tutorial.IsPlayTutorial())
		{
			return;
		}
		this.Unselected();
		if (null != selected)
		{
			selected.m_bSelected = true;
			if (selected.IsMonsterCreature() || selected.IsUniqueCreature())
			{
				this.OnSelectedCreature(selected);
			}
			else if (selected.IsGatherStructure())
			{
				this.OnSelectedStructure(selected);
			}
			this.m_SelectedID = selected.m_Info._ID;
			this.m_SelectedType = selected.m_Table.Type;
		}
	}

	/// <summary>
	/// A creature needing no workers and no time is collected with one tap, by sending the begin
	/// request at once. Otherwise the HUD panel matching its state is shown; the state flag is cast
	/// straight to GatherState, so the flag values must equal the enum values. This assumes the
	/// creature has a gather entry.
	/// </summary>
	private void OnSelectedCreature(ObjectBase selected)
	{
		selected.PlayObjectSound("Select");
		if (selected.m_TableLvStat.ReqWorker == 0 && selected.m_TableLvStat.BuildTime == 0u)
		{
			this.SendGatherPacket(selected, 0);
		}
		else
		{
			GatherInfo gatherInfo = this.GetGatherInfo(selected.m_Table.Type, selected.m_Info._ID);
			CreatureMonster creatureMonster = selected as CreatureMonster;
			GatherState gatherState = (GatherState)gatherInfo.m_StateFlag;
			GatherType gatherTypeByTableObject = this.GetGatherTypeByTableObject(selected.m_Table);
			GatherHUD.BaseHUD hud = GameMgr.ProcGame.m_GatherHUD.GetHUD(gatherTypeByTableObject);
			hud.SetActive(gatherState, true);
			creatureMonster.m_bNeedHUDUpdate = true;
			switch (gatherState)
			{
			case GatherState.StartGather:
				hud.SetLabelParamData(GatherHUD.LabelParameterKind.ReqWorkerCount, creatureMonster.GetTextReqWorkerCount());
				creatureMonster.SetActiveNameLabel(true);
				break;
			case GatherState.ReadyGather:
				creatureMonster.SetActiveNameLabel(true);
				creatureMonster.SetActiveReqWorker(true);
				break;
			case GatherState.Gathering:
			{
				uint value;
				uint val;
				// The boost price depends on the elapsed counter. Both returned values are passed
				// to the cash label.
				creatureMonster.GetNeedGatherCash(gatherInfo.m_GatherLeftTime, out value, out val);
				UIMgr.SetCashLabel(hud.GetLabelParamData(GatherHUD.LabelParameterKind.ReqCashAmountBoost), value, val, GlobalValue.LABEL_WHITE);
				break;
			}
			}
		}
	}

	/// <summary>
	/// The same steps as for creatures, but on the structure HUD. The start state also shows the
	/// required money and calls Select. The ready state only shows the panel.
	/// </summary>
	private void OnSelectedStructure(ObjectBase selected)
	{
		GatherInfo gatherInfo = this.GetGatherInfo(selected.m_Table.Type, selected.m_Info._ID);
		GatherState stateFlag = (GatherState)gatherInfo.m_StateFlag;
		GatherHUD.BaseHUD hud = GameMgr.ProcGame.m_GatherHUD.GetHUD(GatherType.Structure);
		hud.SetActive(stateFlag, true);
		StructureGather structureGather = selected as StructureGather;
		structureGather.m_bNeedHUDUpdate = true;
		switch (stateFlag)
		{
		case GatherState.StartGather:
			hud.SetLabelParamData(GatherHUD.LabelParameterKind.ReqMoneyAmount, structureGather.GetTextReqMoneyAmount());
			hud.SetLabelParamData(GatherHUD.LabelParameterKind.ReqWorkerCount, structureGather.GetTextReqWorkerCount());
			structureGather.SetActiveNameLabel(true);
			structureGather.Select();
			break;
		case GatherState.Gathering:
		{
			uint value;
			uint val;
			structureGather.GetNeedGatherCash(gatherInfo.m_GatherLeftTime, out value, out val);
			UIMgr.SetCashLabel(hud.GetLabelParamData(GatherHUD.LabelParameterKind.ReqCashAmountBoost), value, val, GlobalValue.LABEL_WHITE);
			break;
		}
		}
	}

	/// <summary>
	/// Opens the monster info window for whatever id is currently selected.
	/// </summary>
	public void OnClickedShowInfoBtn()
	{
		Debug.Log("OnClickedShowInfoBtn");
		MonsterInfoUI monsterInfoUI = GameMgr.UI.Get("UIMonsterInfo") as MonsterInfoUI;
		monsterInfoUI.Open(this.m_SelectedID);
	}

	/// <summary>
	/// OK callback of the structure gather dialog. The required cash, money and workers are checked
	/// together. On success the begin request is sent. On failure the dialog is closed and the
	/// failure flag decides what follows: the returned box for an over-limit case, the cash shop
	/// when bit 1 is set, a pay-with-cash prompt when only workers are short, and otherwise the
	/// returned box with an extra pay-with-cash button.
	/// </summary>
	private void MsgCB_StructureGatherStartClickOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		StructureBase structureBase;
		if (!GameMgr.PcOwn.GetStructure(this.m_SelectedID, out structureBase))
		{
			return;
		}
		MoneyMgr.ResourceParam param = new MoneyMgr.ResourceParam
		{
			Cash = (uint)structureBase.m_TableLvStat.ReqCash,
			Money = new MoneyMgr.MoneyParam(structureBase.m_TableLvStat.ReqMoney.ToArray()),
			Worker = new MoneyMgr.WorkerParam((byte)structureBase.m_TableLvStat.ReqWorker, 0u)
		};
		MessageBox.Param param2 = null;
		MoneyMgr.FailedReasonFlag failedReasonFlag = GameMgr.Money.CheckForPurchase(param, out param2);
		if (failedReasonFlag == (MoneyMgr.FailedReasonFlag)0)
		{
			this.SendGatherPacket(this.m_SelectedID, 0);
		}
		else
		{
			GameMgr.Message.CloseMessageBoxUI();
			if (GameMgr.Money.IsExceedingOfLimit(failedReasonFlag))
			{
				GameMgr.Message.MessageBoxUI(param2, false, true);
			}
			else
			{
				if (BitMask.IsSet((int)failedReasonFlag, 1))
				{
					this.Unselected();
					GameMgr.ProcGame.OpenCashshopUI(true, true);
					return;
				}
				if (failedReasonFlag == MoneyMgr.FailedReasonFlag.Worker)
				{
					MessageBox.CashParam cashParam = param2 as MessageBox.CashParam;
					MessageBox.CashParam param3 = new MessageBox.CashParam(cashParam.Title, cashParam.Message, cashParam.CashAmount, cashParam.CashAmountDiscount, new MessageBox.CBFunc(this.MsgCB_StructureGatherStartClickOKNotEnoughMoney), null, null, true);
					GameMgr.Message.MessageBoxUI(param3, false, true);
				}
				else
				{
					// MONEY, ITEMがFailedになった場合は青水晶での購入できないか試してみる
					MessageBox.CashParam cashParam2 = param2 as MessageBox.CashParam;
					// The button's data array holds the full and discounted cash amounts.
					// MsgCB_StructureGatherStartClickOKNotEnoughMoney reads them back from the Btn
					// entries 0 and 1.
					param2 += new MessageBox.ButtonInfo(new MessageBox.CBFunc(this.MsgCB_StructureGatherStartClickOKNotEnoughMoney), string.Empty, new object[]
					{
						cashParam2.CashAmount,
						cashParam2.CashAmountDiscount
					}, true);
					// Closing this box without paying releases the selection.
					param2.CloseEvent = new MessageBox.CBFunc(this.MsgCB_StructureGatherStartClickClose);
					GameMgr.Message.MessageBoxUI(param2, false, true);
				}
			}
		}
	}

	/// <summary>
	/// Missing entries stay 0. Only the second value, the discounted amount, is checked against the
	/// player's cash. If there is enough, the begin request is sent with the cash flag so the
	/// shortfall is paid in cash; if not, the cash shop opens.
	/// </summary>
	private void MsgCB_StructureGatherStartClickOKNotEnoughMoney(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		uint num = 0u;
		uint num2 = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				num2 = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(num2))
		{
			this.SendGatherPacket(this.m_SelectedID, (byte)GameMgr.Money.CashFlag);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
		}
	}

	private void MsgCB_StructureGatherStartClickClose(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		this.Unselected();
	}

	/// <summary>
	/// The object selector is cleared first, while this manager's own selection is kept for the
	/// steps below. A creature needs enough free workers; otherwise the missing count from CanWork
	/// is shown and the selection is dropped. A structure must pass the hall level requirement,
	/// then gets a confirmation dialog whose OK leads to MsgCB_StructureGatherStartClickOK.
	/// </summary>
	public void OnClickedGatherStartBtn()
	{
		GameMgr.ObjectSelector.Unselect();
		Debug.Log("OnClickedGatherStartBtn");
		if (!this.IsValidSelectedObjectID())
		{
			Debug.Log("Invalid selected object id");
			return;
		}
		bool flag = this.m_SelectedType == 0;
		if (flag)
		{
			CreatureBase creatureBase;
			if (!GameMgr.PcOwn.GetCreature(this.m_SelectedID, out creatureBase))
			{
				return;
			}
			byte reqWorker = creatureBase.m_TableLvStat.ReqWorker;
			int num;
			if (!GameMgr.Worker.CanWork(reqWorker, creatureBase.m_TableLvStat.BuildTime, out num))
			{
				GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_LACK_WORKERS", new object[]
				{
					num
				}), Color.red);
				this.Unselected();
				return;
			}
			this.SendGatherPacket(this.m_SelectedID, 0);
		}
		else
		{
			StructureBase structureBase;
			if (!GameMgr.PcOwn.GetStructure(this.m_SelectedID, out structureBase))
			{
				return;
			}
			if (GameMgr.PcOwn.GetStructureLevel(StructureKind.Hall) < structureBase.m_TableLvStat.LimitLevel)
			{
				StructureHall hallStructure = GameMgr.PcOwn.GetHallStructure();
				string @string = UIMgr.GetString("MSGV_BOX_CONTENTS_CAUTION_DETAIL", new object[0]);
				string string2 = UIMgr.GetString(hallStructure.m_Table.Name, new object[0]);
				string text = string.Format(@string, structureBase.m_TableLvStat.LimitLevel, string2);
				GameMgr.Message.NoticeMessageUI(text);
				this.Unselected();
				return;
			}
			ulong num3 = 0UL;
			IconResourceKind kind = IconResourceKind.Max;
			// The preview reward comes from the first random box's first reward. Wood is preferred
			// over stone, and if neither is set the kind stays Max with an amount of 0.
			TableRandomBoxData randomBoxData = GameMgr.TableRandomBox.Get(structureBase.m_TableLvStat.RandomBox[0]);
			TableRewardData rewardData = GameMgr.TableReward.Get(randomBoxData.Reward_01);
			if (rewardData.Wood != 0UL) {
				kind = IconResourceKind.Wood;
				num3 = rewardData.Wood;
			} else if (rewardData.Stone != 0UL) {
				kind = IconResourceKind.Stone;
				num3 = rewardData.Stone;
			}
			MessageBox.Param param = new MessageBox.GatherParam(UIMgr.GetString("&(UI_WORD_GATHER)", new object[0]), new MessageBox.CBFunc(this.MsgCB_StructureGatherStartClickOK), structureBase.m_Table.Name, structureBase.m_Table.Icon, kind, structureBase.m_TableLvStat.ReqMoney[0], (int)structureBase.m_TableLvStat.ReqWorker, num3,
 new MessageBox.CBFunc(this.MsgCB_StructureGatherStartClickClose));
			GameMgr.Message.MessageBoxUI(param, false, true);
		}
	}

	/// <summary>
	/// Only sends the cancel request; no local state changes here.
	/// </summary>
	public void OnClickedGatherCancelBtn()
	{
		Debug.Log("OnClickedGatherCancelBtn");
		if (!this.IsValidSelectedObjectID())
		{
			Debug.Log("Invalid selected object id");
			return;
		}
		GameMgr.Network.SendGatherCancel(2, this.m_SelectedID);
	}

	/// <summary>
	/// OK callback of the boost prompt. Entries in state 2 send a worker donate request instead of
	/// paying. Otherwise the cash amounts are read back from the button data as in the
	/// not-enough-money callback, and the end request is sent with boost set, or the cash shop
	/// opens.
	/// </summary>
	private void MsgCB_ConfirmBoostConstruction(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		ObjectType objectType = (ObjectType)this.m_SelectedType;
		if (objectType >= ObjectType.MAX)
		{
			return;
		}
		GatherInfo gatherInfo;
		if (!this.m_GatherInfos[(int)this.m_SelectedType].TryGetValue(this.m_SelectedID, out gatherInfo))
		{
			return;
		}
		if (gatherInfo.m_StateFlag == 2)
		{
			GameMgr.Network.SendWorkerDonateRequest(2, this.m_SelectedID, string.Empty);
			return;
		}
		uint num = 0u;
		uint num2 = 0u;
		object[] array = null;
		if (_param != null && _param.TryGetValue(MessageMgr.ParamType.Btn, out array))
		{
			if (array[0] != null)
			{
				num = Convert.ToUInt32(array[0]);
			}
			if (array[1] != null)
			{
				num2 = Convert.ToUInt32(array[1]);
			}
		}
		if (GameMgr.Money.IsHavingEnoughCash(num2))
		{
			GameMgr.Network.SendGatherEnd(2, this.m_SelectedID, true);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);
		}
	}

	/// <summary>
	/// Assumes the selected id has an entry in the dictionary for the selected type; the indexer
	/// throws otherwise. The price comes from the elapsed counter, the message shows the discounted
	/// value, and both values travel in the CashParam to MsgCB_ConfirmBoostConstruction.
	/// </summary>
	public void OnClickedGatherBoostBtn()
	{
		Debug.Log("OnClickedGatherBoostBtn");
		ObjectBase objectBase = null;
		if (!GameMgr.PcOwn.GetObjectBase(this.m_SelectedID, out objectBase))
		{
			return;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)this.m_SelectedType][this.m_SelectedID];
		uint num = 0u;
		uint num2 = 0u;
		if (objectBase.IsStructure())
		{
			StructureGather structureGather = objectBase as StructureGather;
			structureGather.GetNeedGatherCash(gatherInfo.m_GatherLeftTime, out num, out num2);
		}
		else
		{
			CreatureMonster creatureMonster = objectBase as CreatureMonster;
			creatureMonster.GetNeedGatherCash(gatherInfo.m_GatherLeftTime, out num, out num2);
		}
		string text = UIMgr.GetString("MSGV_BOX_CONTENTS_BOOST_GATHER", new object[]
		{
			UIMgr.MakeCommaNum(num2),
			objectBase.GetUIName()
		});
		MessageBox.Param param = new MessageBox.CashParam("MSG_BOX_TITLE_BOOST", text, num, num2, new MessageBox.CBFunc(this.MsgCB_ConfirmBoostConstruction), null, null, true);
		GameMgr.Message.MessageBoxUI(param, false, true);
	}

	public void OnClickedGatherReqBtn()
	{
	}

	public bool IsSelected(ushort target)
	{
		return this.m_SelectedID == target;
	}

	public bool IsValidSelectedObjectID()
	{
		return this.m_SelectedID != ushort.MaxValue;
	}

	/// <summary>
	/// On a duplicate id, the first entry is kept and the new one is only logged.
	/// </summary>
	public void AddGatherInfo(byte objectType, GatherInfo info)
	{
		if (this.IsContainsID(objectType, info.m_Info._ID))
		{
			Debug.Log("We couldn't allow duplication key : " + info.m_Info._ID);
			return;
		}
		this.m_GatherInfos[(int)objectType].Add(info.m_Info._ID, info);
	}

	/// <summary>
	/// Together these three checks read the entry's flag pair: state 1 without m_CanStarted is
	/// ready, state 1 with it is gathering, and state 3 without it is ended. End clears
	/// m_CanStarted, so finished entries read as ended.
	/// </summary>
	public bool IsReady(byte objectType, ushort target)
	{
		if (!this.IsContainsID(objectType, target))
		{
			return false;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)objectType][target];
		return !gatherInfo.m_CanStarted && gatherInfo.m_StateFlag == 1;
	}
		
	public bool IsGathering(byte objectType, ushort target)
	{
		if (!this.IsContainsID(objectType, target))
		{
			return false;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)objectType][target];
		return gatherInfo.m_CanStarted && gatherInfo.m_StateFlag == 1;
	}

	public bool IsGatherEnded(byte objectType, ushort target)
	{
		if (!this.IsContainsID(objectType, target))
		{
			return false;
		}
		GatherInfo gatherInfo = this.m_GatherInfos[(int)objectType][target];
		return !gatherInfo.m_CanStarted && gatherInfo.m_StateFlag == 3;
	}

	/// <summary>
	/// The null and length checks do not bound objectType, so values above 1 throw on the array
	/// index.
	/// </summary>
	public bool IsContainsID(byte objectType, ushort id)
	{
		if (this.m_GatherInfos == null)
		{
			return false;
		}
		if (this.m_GatherInfos.Length == 0)
		{
			return false;
		}
		if (this.m_GatherInfos[(int)objectType] == null)
		{
			return false;
		}
		if (!this.m_GatherInfos[(int)objectType].ContainsKey(id))
		{
			return false;
		}
		return true;
	}

	public GatherInfo GetGatherInfo(byte objectType, ushort target)
	{
		if (!this.IsContainsID(objectType, target))
		{
			return null;
		}
		return this.m_GatherInfos[(int)objectType][target];
	}

	/// <summary>
	/// The monster dictionary is checked first, so an id present in both resolves to UNIT_MONSTER.
	/// MAX means the id was not found.
	/// </summary>
	public ObjectType GetGatherObjectTypeByID(ushort id)
	{
		if (this.IsContainsID(0, id))
		{
			return ObjectType.UNIT_MONSTER;
		}
		if (this.IsContainsID(1, id))
		{
			return ObjectType.STRUCTURE_GATHER;
		}
		return ObjectType.MAX;
	}

	/// <summary>
	/// Types above STRUCTURE_GATHER map to Max, STRUCTURE_GATHER maps to Structure, and every lower
	/// value maps to Creature.
	/// </summary>
	public GatherType GetGatherTypeByTableObject(TableObjectData oData)
	{
		ObjectType objectType = (ObjectType)oData.Type;
		if (objectType > ObjectType.STRUCTURE_GATHER)
		{
			return GatherType.Max;
		}
		if (objectType == ObjectType.STRUCTURE_GATHER)
		{
			return GatherType.Structure;
		}
		return GatherType.Creature;
	}
}
