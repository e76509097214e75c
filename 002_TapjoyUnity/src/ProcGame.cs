/*
 * Runs the in-game scene: it drives the battle flows (scouting, visiting, ready, replay and
 * practice) as coroutines, pans and zooms the main camera from touch gestures, and owns the
 * scene's manager components and UI references. Each battle flow follows one pattern. A Send
 * method stores the target in m_eBattleType, m_uBattleTargetID and m_uTargetMapTID. When the reply
 * arrives, a Recv coroutine closes the loading door, fires the one-shot m_OnBattleStart, calls
 * SetBattle, waits for the terrain and the opponent to load, switches the battle mode and UI, and
 * opens the door. An End coroutine later reverses this through CleanupBattle. Camera state is
 * advanced from Update in a fixed order: input, then directed FOV or position moves, then the pan
 * limits for the new FOV.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public class ProcGame : ProcBase
{
	/// <summary>
	/// Type of the current or pending battle. The Send methods and StartPracticeBattle set it, and
	/// the Recv coroutines, GetTargetMapTID, GetBattleCost callers and CleanupBattle branch on it.
	/// </summary>
	public BattleType m_eBattleType;
	/// <summary>
	/// Depending on the battle type, this is a player number (VERSUS uses it as a key of
	/// m_BattlePVPInfoDic) or a table ID that is cast to uint for the occupation, rival, island and
	/// raid tables.
	/// </summary>
	public long m_uBattleTargetID;
	public uint m_uTargetMapTID;
	public int m_nBattleRandSeed;
	/// <summary>
	/// Index into GameMgr.PcOwn.m_BattlePVPInfoID of the player being scouted. FindNextTarget
	/// starts its search one past it, and NextScouting overwrites it with the result.
	/// </summary>
	public byte m_ScoutingIdx;
	public UInt64 m_uBattleInfoKey;
	public bool m_bIsScouting = false;
	/// <summary>
	/// When true, the scouting flow is a visit: it sends a visit packet, loads as BattleKind.Visit,
	/// and sends no scout-end packet on return.
	/// </summary>
	bool m_bIsVisit;
	/// <summary>
	/// Result of the last FindNextTarget call, held until NextScouting copies it into
	/// m_ScoutingIdx.
	/// </summary>
	byte m_NextScoutingIdx;
	public uint m_uBossTID;
	/// <summary>
	/// Gate for NextScouting, which does nothing unless this is true and clears it when the next
	/// scouting request is sent.
	/// </summary>
	public bool ScoutNext { get; set; }

	public delegate void OnBattle();
	/// <summary>
	/// One-shot callbacks. Each Recv coroutine invokes m_OnBattleStart after the door closes and
	/// then nulls it, CleanupBattle does the same for m_OnBattleEnd, and MsgCB_CancelBattle clears
	/// both.
	/// </summary>
	public OnBattle m_OnBattleStart;
	public OnBattle m_OnBattleEnd;

	public delegate void OnCameraDirectFinishedDelegate();
	public delegate void OnCameraMoveFinishedDelegate();
	public delegate void OnCameraMoved(Vector3 p);

	public ProcGame() : base(ProcBase.Type.Game)
	{
	}

	// Send packets	
	public void SendBattleScouting(BattleType eBattleType, long uTargetID, bool bVisit = false, ulong uInfoKey = 0)
	{
		// 입력 잠시 막아주는 처리하기 (정찰 시도하면 10초 정도 시간 걸림)
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);

		// The target is stored before any packet goes out, because RecvStartScouting reads these
		// fields when the reply arrives rather than taking parameters.
		m_eBattleType = eBattleType;
		m_uBattleTargetID = uTargetID;
		m_bIsVisit = bVisit;
		m_uBattleInfoKey = uInfoKey;
		// GetTargetMapTID reads m_eBattleType and m_uBattleTargetID, so it has to run after both
		// are assigned above.
		m_uTargetMapTID = GetTargetMapTID();

		// A visit sends only the target number. A scout also passes the Scout battle kind and
		// m_uBattleInfoKey.
		if (true == m_bIsVisit)
			GameMgr.Network.SendBattleVisit((int)ServerType.MAX, m_uBattleTargetID);
		else
			GameMgr.Network.SendBattleScoutTarget((int)ServerType.MAX, (byte)BattleMgr.BattleKind.Scout, m_uBattleTargetID, m_uBattleInfoKey);
	}

	// Recv packets
	public IEnumerator RecvStartScouting()
	{
		// Network.cs에서 BATTLE_SCOUT_ACK패킷 받음
		// Battle State를 정찰모드로 전환하고 (정찰팝업 오픈),
		// 타겟 플레이어의 Structure, Creature를 로드 
		
		GameMgr.Effect.ClearEffect();
		// The emblem is chosen from the opponent's race before the door-closing animation, and the
		// effects cleared above are gone before the opponent's objects load behind the closed
		// door.
		GameMgr.Loading.DecideRaceEmblem(GameMgr.PcOther.Race);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		if (null != m_OnBattleStart)
		{
			// The callback fires once per flow, and the field is cleared right after it so a later
			// battle does not run it again.
			m_OnBattleStart();
			m_OnBattleStart = null;
		}

		// SetBattle enters BattleMode and starts loading battle effects if they are not loaded
		// yet. The wait loops below depend on that m_bLoadBattleEffect flag.
		SetBattle();

		yield return null;	// BattleMgr.s_NormalHUDCount 업데이트를 위해 1 프레임을 대기해준다.

		// m_uTargetMapTID was resolved when the request was sent. When the battle type has no map
		// of its own, it falls back to the player's own map.
		TableMapData mapData = GameMgr.TableMap.Get(m_uTargetMapTID);
		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));
		// Terrain.Load runs as a separate coroutine on this component. This loop polls m_LoadedMap
		// once per frame until it turns true.
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		// The opponent is loaded only after the terrain is ready. The next loop then waits for
		// both resource loading and the battle effects that SetBattle started.
		GameMgr.PcOther.Load(mapData);

		while (false == GameMgr.Resource.IsLoadComplete() ||
			   false == GameMgr.Effect.m_bLoadBattleEffect)
		{
			yield return null;
		}

		GameMgr.Worker.LoadWorkerUnit(false);

		// m_bIsVisit selects Visit or Scout. That choice sets BattleMgr's mode and the UI; only
		// Scout also switches MainUI into scout mode inside OpenBattleUI.
		BattleMgr.BattleKind eBattleKind = m_bIsVisit ? BattleMgr.BattleKind.Visit : BattleMgr.BattleKind.Scout;
		StartBattleMode(eBattleKind);
		OpenBattleUI(eBattleKind, m_uBattleTargetID);		// UI는 정찰 모드로 바껴야... 	

		//////////////////////////////////////////////////////////////////////////
		// 문 열어주는 연출

		yield return StartCoroutine(GameMgr.Loading.CoOpenDoor());


		//////////////////////////////////////////////////////////////////////////
		switch (m_eBattleType)
		{
			// For occupation, after the door opens, a target whose stored state is AttackSuccess
			// gets an upgrade effect and a notice on each of the opponent's Hall and MainCamp
			// structures. A missing entry or any other state ends the coroutine with no effect.
			case BattleType.OCCUPATION:
				 
				if(!GameMgr.PcOwn.m_BattleOccupationInfoDic.ContainsKey((uint)m_uBattleTargetID))
				{								// 오류날 만한 상황 같은 경우 return 시켜 주기
					yield break;
				}					

				if (!GameMgr.PcOwn.m_BattleOccupationInfoDic[(uint)m_uBattleTargetID]._State.Equals((byte)BattlePVPState.AttackSuccess))
				{
					yield break;
				}

				foreach (ResourceMgr.LoadedObjectStructure data in GameMgr.PcOther.DicStructure.Values)
				{
					if (data.m_StructureInfo._Job._Type != (byte)StructureJobType.Hall && data.m_StructureInfo._Job._Type != (byte)StructureJobType.MainCamp)
					{
						continue;
					}

					// The effect name is picked by the structure's race, and its scale is the
					// structure width divided by 6.8; for example, a width of 13.6 gives a scale
					// of 2.
					string pEffectName = GlobalValue.s_StructureUpgradeEffect[(int)data.m_ObjectBase.m_Table.Race];
					GameMgr.Effect.LoadEffect(EffectMgr.Type.Common, pEffectName, data.m_ObjectBase.m_Transform.localPosition, data.m_ObjectBase.GetWidth() / 6.8f, 3f);

					// A Hall gets the "new structure" notice with its name. A MainCamp gets the
					// "upgrade" notice with its name and its comma-formatted level.
					if (data.m_StructureInfo._Job._Type == (byte)StructureJobType.Hall)
					{
						GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLE_OC_STRUCTURE_NEW", UIMgr.GetString(data.m_ObjectBase.m_Table.Name)));
					}
					else
					{
						GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_BATTLE_OC_STRUCTURE_UPGRADE", UIMgr.GetString(data.m_ObjectBase.m_Table.Name), UIMgr.MakeCommaNum(data.m_StructureInfo._Lv)));
					}
				}
				break;
			
			case BattleType.VERSUS:
				// The tutorial is advanced only when the matching tutorial is running; otherwise
				// these battle types need no step after loading.
				if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.VERSUS))
				{
					GameMgr.Tutorial.SetBattleVersusStep(TutorialMgr.BattleVersusStep.VersusEnd);
				}
				break;

			case BattleType.ISLAND_RELAY:
			case BattleType.ISLAND_BOSS:
			case BattleType.ISLAND_STAIR:
				if (GameMgr.Tutorial.IsPlayTutorial(TutorialMgr.TutorialKind.EVENT_BATTLE))
				{
					GameMgr.Tutorial.SetEventBattleModeStep(TutorialMgr.EventBattleModeStep.BattleBriefing);
				}
				break;
		}
	}

	// Recv Packets
	public IEnumerator EndScouting()
	{
		// 타겟 플레이어의 Structure, Creature 제거
		// Battle State를 정찰모드 해제

        if (null != GameMgr.ProcGame)
        {
            // The own map's camera limits and FOV ranges are restored before anything else, ahead
            // of reloading the own terrain below.
            GameMgr.ProcGame.SetCameraPropertiesFromMapData(GameMgr.PcOwn.m_TableMapData);
        }

		GameMgr.Loading.DecideRaceEmblem(GameMgr.PcOwn.Race);
		// One loading step is registered here, and UpdateLoadingCount completes it once the
		// terrain has loaded.
		GameMgr.Loading.SetLoadingMaxCount(1);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		// Only a real scout is ended on the server. A visit never sent a scout request, so it
		// sends nothing back.
		if (false == m_bIsVisit)
		{
			GameMgr.Network.SendBattleScoutEnd((int)ServerType.MAX);
		}

		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(GameMgr.PcOwn.m_TableMapData));
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		// Runs only after the own terrain is loaded. It closes the battle UI, returns to
		// NormalMode, clears the opponent and fires m_OnBattleEnd.
		CleanupBattle();

		// 지형 로딩이 완료되었음.
		GameMgr.Loading.UpdateLoadingCount();

		yield return new WaitForSeconds(0.5f);
		
		GameMgr.Loading.OpenDoor();

		// Pairs with the SetActiveOccupationReward(false) call in SetBattle.
		GameMgr.PcOwn.SetActiveOccupationReward(true);	// show the slot status UI again
	}

	// Scout next target player
	public bool FindNextTarget()
	{
        // Searches m_BattlePVPInfoID as a ring, starting one past the current target. For example,
        // with 3 targets and m_ScoutingIdx 2, the search starts at 3 and wraps to 0; if entry 0 is
        // shielded it tries 1, and if 1 is usable it returns true with m_NextScoutingIdx 1. The
        // byte cast turns 255 + 1 into 0.
        m_NextScoutingIdx = (byte)(m_ScoutingIdx + 1);

		BattleTarget TargetInfo = null;
		bool isShield = false;
		int nChecked = 0;
		while (true)
		{
			isShield = false;

			// The pre-increment makes the limit inclusive: with Count 3, at most three entries are
			// examined before the method gives up.
			if (GameMgr.PcOwn.m_BattlePVPInfoID.Count < ++nChecked)
			{
				return false;
			}

			// Wraps the index back to the front of the list. This also covers a start index that
			// lies past the end of a shorter list.
			if (GameMgr.PcOwn.m_BattlePVPInfoID.Count <= m_NextScoutingIdx)
			{
				m_NextScoutingIdx = 0;
			}

			TargetInfo = GameMgr.PcOwn.m_BattlePVPInfoDic[GameMgr.PcOwn.m_BattlePVPInfoID[m_NextScoutingIdx]];

			// Interrupted targets and targets with an active shield are skipped. If every target
			// is skipped, the search returns false.
			if (TargetInfo._Result == (byte)BattleResultType.ATTACK_INTERRUPT)
			{
				m_NextScoutingIdx++;
				continue;
			}
				
			// Only the first _PcBuffCnt buff slots are read, and a shield counts only while its
			// remaining time is above zero.
			for (int j = 0; j < TargetInfo._Buff._PcBuffCnt; j++)
			{
				if (TargetInfo._Buff._PcBuffInfo[j]._Type == (byte)PcBuffType.SHIELD
					&& 0U < TargetInfo._Buff._PcBuffInfo[j]._RemainTimeSec)
				{
					isShield = true;
					break;
				}
			}

			if (true == isShield)
			{
				m_NextScoutingIdx++;
				continue;
			}

            // Checking Count entries can bring the search back to the current target. In that case
            // no other target qualified, so it returns false even though the current target itself
            // is usable.
            return !(m_NextScoutingIdx == m_ScoutingIdx);
        }
    }

	/// <summary>
	/// Moves scouting to the target chosen by FindNextTarget, but only while ScoutNext is set. The
	/// previous opponent is cleared first, then a scout (not a visit) request is sent with the same
	/// battle type; the default argument resets m_uBattleInfoKey to 0.
	/// </summary>
	public void NextScouting()
	{
        if(!ScoutNext)
        {
            return;
        }
        ResetPcOther();		// 이전 플레이어의 (정찰했던) Structure, Creature 제거

        ScoutNext = false;
        m_ScoutingIdx = m_NextScoutingIdx;

		SendBattleScouting(m_eBattleType, GameMgr.PcOwn.m_BattlePVPInfoID[m_NextScoutingIdx], false);
	}

	/// <summary>
	/// Validates and starts the ready request. Every type except DEFENCE requires
	/// IsPossibleBattleStorage. A VERSUS attack while the player holds a shield asks for
	/// confirmation first. The packet itself is sent only from SendBattleReadyPacket, either
	/// directly or through the confirm button.
	/// </summary>
	public void SendBattleReady(BattleType eBattleType, long uTargetID, bool bIsScouting = false, ulong uInfoKey = 0)
	{
		Func<BattleType, bool> isStoragePossibleBattleType = (type) =>
		{
			if (type == BattleType.DEFENCE)	return false;
			return true;
		};

		Func<BattleType, bool> isShieldPanaltyBattleType = (type) =>
		{
			if (type != BattleType.VERSUS)	return false;
			return true;
		};

		if (true == isStoragePossibleBattleType(eBattleType) && false == GameMgr.Battle.IsPossibleBattleStorage())
		{
			GameMgr.Message.NoticeMessageUI(UIMgr.GetString("&(UI_IMPOSSIBLE_BATTLE)"), Color.red);
			return;
		}

		// These fields are stored before any dialog opens, because the message-box callbacks later
		// read them instead of receiving parameters.
		m_eBattleType = eBattleType;
		m_uBattleTargetID = uTargetID;
		m_bIsScouting = bIsScouting;
		m_uTargetMapTID = GetTargetMapTID();
		m_uBattleInfoKey = uInfoKey;

		// Random.Range with int bounds excludes the upper bound, so the seed falls in 0..9999. The
		// same seed drives the local battle random and is sent in the ready packet.
		m_nBattleRandSeed = UnityEngine.Random.Range(0, 10000);
		_BattleMgr.m_BattleRandom.SetRandomSeed(m_nBattleRandSeed);

		if (true == isShieldPanaltyBattleType(eBattleType) && true == GameMgr.PcOwn.m_PcBuffMgr.IsPcBuff(PcBuffType.SHIELD, (byte)0, (byte)0))

		{
 			// The box has two buttons. The first continues through
 			// MsgCB_SendBattleReady_ShieldPanaltyOK; the second, and the callback given to the box
 			// itself, call MsgCB_CancelBattle, which drops the pending battle callbacks.
 			MessageBox.Param param = new MessageBox.Param(	"&(UI_BATTLEVERSUS_BTN_CASHSHILD)",
															"&(UI_BATTLEVERSUS_CASHSHILD_CONFIRM)",
															MsgCB_CancelBattle,
															MessageBox.MsgBoxStyle.Default,
															false);

			param += new MessageBox.ButtonInfo(MsgCB_SendBattleReady_ShieldPanaltyOK, string.Empty, null, true);
			param += new MessageBox.ButtonInfo(MsgCB_CancelBattle, string.Empty, null, true);
			GameMgr.Message.MessageBoxUI(param, true, true);
		}
		else
		{
			SendBattleReadyPacket();
		}
		
	}

	/// <summary>
	/// Checks the cost from GetBattleCost against the player's money. With enough money, the ready
	/// packet is sent. A MoneyLimit failure shows the bank message and sends nothing. Any other
	/// failure offers to pay with cash, which continues in MsgCB_SendBattleReady_UseCash or cancels
	/// through MsgCB_CancelBattle.
	/// </summary>
	void SendBattleReadyPacket()
	{
		UInt64 uCost = GetBattleCost(m_eBattleType, m_uBattleTargetID);
		MoneyMgr.FailedReasonFlag failedReason = GameMgr.Money.IsHavingEnoughMoney(uCost);
		if (MoneyMgr.FailedReasonFlag.None == failedReason)
		{
			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);	// 입력 잠시 막아주는 처리
			GameMgr.Network.SendBattleReady((int)ServerType.MAX, (byte)m_eBattleType, m_bIsScouting, m_uBattleTargetID, m_uBattleInfoKey, m_nBattleRandSeed);
		}
		else if (BitMask.IsSet(failedReason, MoneyMgr.FailedReasonFlag.MoneyLimit))
		{
			MessageBox.Param msBoxParam = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK", null);
			GameMgr.Message.MessageBoxUI(msBoxParam);
		}
		else
		{
			// 보석으로 대체 가능
			MessageBox.CashParam cashParam = new MessageBox.CashParam("MSG_MSGBOX_BUY_RESOURCE", "MSG_BOX_CONTENTS_BUY_RESOURCE", IconResourceKind.Gold, MsgCB_SendBattleReady_UseCash, MsgCB_CancelBattle);
			GameMgr.Message.MessageBoxUI(cashParam);
		}
	}

	public void MsgCB_SendBattleReady_ShieldPanaltyOK(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		SendBattleReadyPacket();
	}

	/// <summary>
	/// Reads two amounts from the Btn entry of the box parameters: index 0 goes to needCash and
	/// index 1 to needMoney, so that array needs at least two elements. Both amounts stay 0 when no
	/// parameters or no Btn entry arrive. If the cash check passes, the same ready packet as in
	/// SendBattleReadyPacket is sent; otherwise the cash shop prompt opens and the pending
	/// callbacks are cleared.
	/// </summary>
	public void MsgCB_SendBattleReady_UseCash(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// UISimpleMsgBox 형식으로 param이 넘어오면 exception처리 됨.
		uint needCash = 0;
		uint needMoney = 0;
		if (null != _param)
		{
			object[] outObj;
			if (_param.TryGetValue(MessageMgr.ParamType.Btn, out outObj))
			{
				if (null != outObj[0])
				{
					needCash = Convert.ToUInt32(outObj[0]);
				}
				if (null != outObj[1])
				{
					needMoney = Convert.ToUInt32(outObj[1]);
				}
			}
		}
			
		if (GameMgr.Money.IsHavingEnoughCash(needMoney))
		{
			GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);	// 입력 잠시 막아주는 처리
			GameMgr.Network.SendBattleReady((int)ServerType.MAX, (byte)m_eBattleType, m_bIsScouting, m_uBattleTargetID, m_uBattleInfoKey, m_nBattleRandSeed);
		}
		else
		{
			GameMgr.ProcGame.OpenCashshopUI(true, true);	// 캐쉬가 부족한 경우 
			MsgCB_CancelBattle(null);
		}
	}

	/// <summary>
	/// Clears both one-shot callbacks so that a cancelled start leaves nothing to fire in the next
	/// battle.
	/// </summary>
	public void MsgCB_CancelBattle(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		m_OnBattleStart = null;
		m_OnBattleEnd = null;
	}

	/// <summary>
	/// Runs when the ready reply arrives. It follows the same door, SetBattle and terrain sequence
	/// as RecvStartScouting, but loads the opponent only when the battle did not come from
	/// scouting. An occupation battle may show a dialog before BattleMgr.BattleReady.
	/// </summary>
	public IEnumerator RecvBattleReady()
	{
		// Network.cs에서 BATTLE_START_ACK패킷 받음
		// Battle State를 로딩중으로 전환 
		// 적 플레이어 Structure, Creature +++ 지형 로딩시작...

		GameMgr.Effect.ClearEffect();

		GameMgr.Loading.DecideRaceEmblem(GameMgr.PcOther.Race);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		if (null != m_OnBattleStart)
		{
			m_OnBattleStart();
			m_OnBattleStart = null;
		}

        SetBattle();
		
		yield return null;   // BattleMgr.s_NormalHUDCount 업데이트를 위해 1 프레임을 대기해준다.

        TableMapData mapData = GameMgr.TableMap.Get(GameMgr.ProcGame.m_uTargetMapTID);
		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		// 정찰모드는 이미 로드해서 아래 3줄이 필요없음.
		if (false == m_bIsScouting)
		{
			GameMgr.PcOther.Load(mapData);

			while (false == GameMgr.Resource.IsLoadComplete() ||
				   false == GameMgr.Effect.m_bLoadBattleEffect)
			{
				yield return null;
			}
			
			GameMgr.Worker.LoadWorkerUnit(false);
		}

		// Every listed type maps to BattleKind.Normal, and only OCCUPATION also reads a dialog TID
		// from its table. An unlisted type shows an error box and still continues as Normal.
		BattleMgr.BattleKind eKind = BattleMgr.BattleKind.Normal;
		uint dialogTID = 0;
		switch (m_eBattleType)
		{
			case BattleType.CHIEFTAIN:
			case BattleType.ISLAND:
			case BattleType.DEFENCE:
			case BattleType.ISLAND_RELAY:
			case BattleType.VERSUS:
			case BattleType.ISLAND_STAIR:
			case BattleType.ISLAND_BOSS:
			case BattleType.ISLAND_CHIEFTAIN:
			case BattleType.GUILD_RAID:
			case BattleType.GUILD_RAID_TEST:
			case BattleType.GuildWar:
			case BattleType.Friendly:
				eKind = BattleMgr.BattleKind.Normal;
				break;

			case BattleType.OCCUPATION:
				TableBattleOccupationData occupationData = GameMgr.TableBattleOccupation.Get((uint)m_uBattleTargetID);
				dialogTID = occupationData.DialogTID;
				eKind = BattleMgr.BattleKind.Normal;
				break;

			default:
				GameMgr.Message.SimpleMsgBox("Error", "switch (m_eBattleType) unknown in ProcGame::RecvBattleReady()");
				break;
		}
		
		// When the battle comes from scouting, no loading step was counted, so one step is set and
		// completed immediately before the half-second wait.
		if (m_bIsScouting)
		{
			GameMgr.Loading.SetLoadingMaxCount(1);
			GameMgr.Loading.UpdateLoadingCount();
			yield return new WaitForSeconds(0.5f);
		}

		StartBattleMode(eKind);
		OpenBattleUI(eKind, m_uBattleTargetID);		// UI는 전투 모드로 바껴야.. 

		//////////////////////////////////////////////////////////////////////////
		// 문 열어주는 연출
		yield return StartCoroutine(GameMgr.Loading.CoOpenDoor());

       // 전투전으로 넘어가기.
		if (0 == dialogTID)
		{
			// Without a dialog, the battle is readied right away. Otherwise UIDialog opens with
			// BattleMgr.BattleReady as its end callback, and the coroutine stops here.
			GameMgr.Battle.BattleReady();
		}
		else
		{
			GameMgr.UI.Open("UIDialog", dialogTID, (DialogUI.CB_DialogEnd)GameMgr.Battle.BattleReady, "UIBattle");
			yield break;
		}
    }

	/// <summary>
	/// 방어전 모드 Wave가 넘어갈때 정보 갱신
	/// </summary>
	public void RecvBattleStart()
	{
		// Only DEFENCE battles react to this message, by starting the next wave; other types
		// ignore it.
		if (m_eBattleType == BattleType.DEFENCE)
		{
			GameMgr.Battle.DefenceStartWave();
		}
	}

    // Recv Packets
	public IEnumerator EndBattle()
	{
		// Mirrors EndScouting without the scout-end packet. The order is: own-map camera settings,
		// door close, own terrain load, one loading step, CleanupBattle, a half-second wait, then
		// the door opens.
		if (null != GameMgr.ProcGame)
		{
			GameMgr.ProcGame.SetCameraPropertiesFromMapData(GameMgr.PcOwn.m_TableMapData);
		}

		GameMgr.Loading.DecideRaceEmblem(GameMgr.PcOwn.Race);
		GameMgr.Loading.SetLoadingMaxCount(1);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(GameMgr.PcOwn.m_TableMapData));
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		GameMgr.Loading.UpdateLoadingCount();

		CleanupBattle();

		yield return new WaitForSeconds(0.5f);
		GameMgr.Loading.OpenDoor();

        GameMgr.PcOwn.SetActiveOccupationReward(true);      // show the slot status UI again
    }

	/// <summary>
	/// Requests a replay. GetTargetMapTID(true) takes its lookup key from GameMgr.PcOwn.m_Defender
	/// instead of uTargetID, so that defender info has to be set before this call.
	/// </summary>
	public void SendBattleReplay(BattleType type, long uTargetID, UInt64 uBattleInfoKey)
	{
		// 입력 잠시 막아주는 처리하기 (정찰 시도하면 10초 정도 시간 걸림)
		GameMgr.UI.OpenWaitIndicator(WaitIndicatorUI.BGType.None, false);

		m_eBattleType = type;
		m_uBattleTargetID = uTargetID;
		m_uBattleInfoKey = uBattleInfoKey;
		m_uTargetMapTID = GetTargetMapTID(true);

		GameMgr.Network.SendBattleReplay((int)ServerType.MAX, uTargetID, (byte)type, uBattleInfoKey);
	}

    /**
    @fn         :   RecvStartBattleReplay(BattleReplay kReplay)
    @param[in]  :   BattleReplay kReplay : Recv 받은 리포트; 
    @brief      :   GameMgr의 Network.cs에서 BATTLE_REPLAY_ACK 패킷 받은 후, 전투 리포트에 있는 정보들을 토대로 전투를 재생시켜준다.
    @return     :   IEnumerator
    */
    public IEnumerator RecvStartBattleReplay(BattleReplay kReplay)
    {
        // Rebuilds a past battle from replay data. First the opponent's identity is chosen for the
        // door emblem. Then a PcOther is created from the replayed structures and buffs, the
        // battle random is seeded with the recorded seed, and the recorded events are queued
        // before the usual terrain and resource loading.
        GameMgr.Effect.ClearEffect();

        if (null != m_OnBattleStart)
        {
            m_OnBattleStart();
            m_OnBattleStart = null;
        }

        // Rewards and trophies come from the player's stored battle result, not from the replay
        // packet.
        BattleResultInfo result = GameMgr.PcOwn.m_BattleResultInfo;

        PcBaseInfo info = new PcBaseInfo();
        if((byte)BattleType.REPLAY_RIVAL == kReplay._Type)
        {
            // 라이벌의 경우 공격자, 방어자가 다른 방식으로 처리되어야 해서 리포트 타입에 따라 분기하였음
            info._PcNo = (GameMgr.PcOwn.PcNo != kReplay._Target._TargetNo) ? kReplay._Target._TargetNo : long.MaxValue - 1;
            info._Name = kReplay._Target._TargetPcNm;
            info._MainHeroTID = kReplay._Target._MainHero;
            info._Race = kReplay._Target._Race;
        }
        else
        {
            // For other replays, if the player was the attacker, the defender is shown. Otherwise
            // the attacker's name, hero and race are shown, while the PcNo comes from the report
            // target for OCCUPATION and CHIEFTAIN and from the attacker for other types.
            if(GameMgr.PcOwn.m_Attacker._TargetNo == GameMgr.PcOwn.PcNo)
            {
                info._PcNo = GameMgr.PcOwn.m_Defender._TargetNo;
                info._Name = GameMgr.PcOwn.m_Defender._TargetPcNm;
                info._MainHeroTID = GameMgr.PcOwn.m_Defender._MainHero;
                info._Race = GameMgr.PcOwn.m_Defender._Race;
            }
            else
            {
                if(BattleType.OCCUPATION == GameMgr.ProcGame.m_eBattleType)
                {
                    info._PcNo = kReplay._Target._TargetNo;
                }
                else if (BattleType.CHIEFTAIN == GameMgr.ProcGame.m_eBattleType)
                {
                    info._PcNo = kReplay._Target._TargetNo;
                }
                else
                {
                    info._PcNo = GameMgr.PcOwn.m_Attacker._TargetNo;
                }

                info._Name = GameMgr.PcOwn.m_Attacker._TargetPcNm;
                info._MainHeroTID = GameMgr.PcOwn.m_Attacker._MainHero;
                info._Race = GameMgr.PcOwn.m_Attacker._Race;
            }
        }
        GameMgr.Loading.DecideRaceEmblem((RaceType)info._Race);
        yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

        // +++ 복귀전.. 배틀 재생 

        // 방어시설 로딩(Replay)
        ushort structureCnt = kReplay._StructureCnt;

        // Each structure gets info._PcNo as its owner. Structures with no table row are skipped,
        // and those whose table option has the DEFENCE bit stay in aStructure but are left out of
        // the list given to CreatePcOther.
        StructureInfo[] aStructure = new StructureInfo[structureCnt];
        List<StructureInfo> structureList = new List<StructureInfo>();
        for (int i = 0; i < structureCnt; i++)
        {
            aStructure[i] = kReplay._aStructure[i];
            aStructure[i]._MasterID = info._PcNo;

            TableObjectData data = GameMgr.TableObject.Get(aStructure[i]._TID);
            if (null == data)	continue;

            if (!BitMask.IsSet<int>((int)data.Option, (int)TableObjectOption.DEFENCE))

            {
                structureList.Add(aStructure[i]);
            }
        }

        GameMgr.Pc.CreatePcOther(info, null, structureList.ToArray(), kReplay._Target._Buff);
        GameMgr.PcOther.SetBattleInfos(kReplay._Target, result._RewardInfo, result._ResultAtkTrophy, result._ResultDefTrophy);

        // Battle
        GameMgr.Battle.m_BattleRandom.SetRandomSeed(kReplay._RandSeed);
        // The replay runs for the recorded seconds plus two; for example, a _RunTimeSec of 90
        // gives 92.
        GameMgr.Battle.m_fBattleReplayTime = (float)kReplay._RunTimeSec + 2f;

        // Event
        for (int i = 0; i < kReplay._EventCnt; i++)
        {
            GameMgr.PcOther.m_BattleEventList.Add(kReplay._aEvent[i]);
        }

        // GuildTower
        GameMgr.PcOther.BattleTargetGuildArmy = new List<GuildTowerUnit>(kReplay._GuildTwUnit);

        SetBattle();

        yield return null;

        TableMapData mapData = GameMgr.TableMap.Get(kReplay._Target._MapTid);
        GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));
        while (false == GameMgr.Terrain.m_LoadedMap)
        {
            yield return null;
        }

		// Replay creatures are loaded with the replay's buff data before the opponent's map
		// objects load.
		_BattleMgr.LoadReplayCreatures(kReplay._Buff);
		GameMgr.PcOther.Load(mapData);

		while (false == GameMgr.Resource.IsLoadComplete() ||
			   false == GameMgr.Effect.m_bLoadBattleEffect)
		{
			yield return null;
		}

		GameMgr.Worker.LoadWorkerUnit(false);

		StartBattleMode(BattleMgr.BattleKind.Replay);
		OpenBattleUI(BattleMgr.BattleKind.Replay, m_uBattleTargetID);		// UI는 전투 모드로 바껴야.. 

		//////////////////////////////////////////////////////////////////////////
		// 문 열어주는 연출

		yield return StartCoroutine(GameMgr.Loading.CoOpenDoor());

		// One more frame passes after the door opens before BattleReady starts the playback.
		yield return null;
	
		GameMgr.Battle.BattleReady();
    }

	// Recv Packets
	public IEnumerator EndReplayBattle()
	{
		// Returns from a replay. The door closes with the player's own emblem, the own terrain
		// loads, and CleanupBattle removes the replay creatures, because BattleMgr still reports
		// the Replay kind. The door opens after half a second.
		GameMgr.Loading.DecideRaceEmblem(GameMgr.PcOwn.Race);
		GameMgr.Loading.SetLoadingMaxCount(1);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(GameMgr.PcOwn.m_TableMapData));
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		GameMgr.Loading.UpdateLoadingCount();

		CleanupBattle();

		yield return new WaitForSeconds(0.5f);
		GameMgr.Loading.OpenDoor();

		GameMgr.PcOwn.SetActiveOccupationReward(true);	// show the slot status UI again
	}
    #region Battle Method
    /// <summary>
    /// Shared entry step of the battle coroutines. It hides the town HUD and resources, clears
    /// guild armies and the gather HUD, and enters BattleMode, which turns the grid off. It also
    /// activates the own creature root and the battle storage units. Battle effects are loaded by a
    /// coroutine only if not yet loaded, and the callers then poll m_bLoadBattleEffect.
    /// </summary>
    void SetBattle()
	{
        GameMgr.PcOwn.SetActiveOccupationReward(false);		// hide the slot status UI
		GameMgr.PcOwn.DisableExecHUD();
		GameMgr.ProcGame.m_ChatUI.ReturnToBelong();
		GameMgr.Guild.ClearGuildArmy();
		m_GatherHUD.DeactiveAll();
		SetCurStep(ProcGame.Step.BattleMode);	
		GameMgr.Pc.SetActiveResourceRoot(false);
		GameMgr.Pc.m_PcOwnCreatureRoot.SetActive(true);
		GameMgr.PcOwn.InitStorageUnitBattle(true);		// battle start 

		if (!GameMgr.Effect.m_bLoadBattleEffect)
        {
            StartCoroutine(GameMgr.Effect.CoLoadBattleEffect());
        }
    }

	/// <summary>
	/// Returns 0 for any type not listed, for example ISLAND, GUILD_RAID or Friendly. DEFENCE uses
	/// its own cost field.
	/// </summary>
	public UInt64 GetBattleCost(BattleType type, long tid = 0)
	{
		UInt64 uCost = 0;
		switch (type)
		{
			case BattleType.OCCUPATION:
			case BattleType.CHIEFTAIN:
			case BattleType.VERSUS:
			case BattleType.ISLAND_BOSS:
			case BattleType.ISLAND_STAIR:
			case BattleType.ISLAND_CHIEFTAIN:
				uCost = GameMgr.PcOwn.BattleCost;
				break;

			case BattleType.ISLAND_RELAY:
				uint len = (uint)GameMgr.PcOwn.BattleRelayInfo._Tid.Length;
				for (uint i = 0; i < len; i++)
				{
					if ((long)GameMgr.PcOwn.BattleRelayInfo._Tid[i] != tid)	continue;

					// Only the first relay stage costs anything. With relay TIDs {101, 102, 103},
					// tid 101 costs BattleCost, 102 costs 0, and a tid not in the list also costs
					// 0.
					uCost = (i == 0) ? GameMgr.PcOwn.BattleCost : 0;
					break;
				}
				break;

			case BattleType.DEFENCE:
				uCost = GameMgr.PcOwn.BattleDefenceCost;
				break;
		}

		return uCost;
	}

	/// <summary>
	/// Builds the title for a battle target. It uses the Name from the matching table, or, for
	/// VERSUS and GUILD_RAID_TEST, the opponent's level and name.
	/// </summary>
	public string GetBattleTargetName(BattleType type, uint tid)
	{
		string strTitle = string.Empty;
		switch (type)
		{
			case BattleType.VERSUS:
			case BattleType.GUILD_RAID_TEST:
				if (null != GameMgr.PcOwn.m_ObjectUser)
				{
					strTitle = UIMgr.MakeLvName(GameMgr.PcOwn.m_ObjectUser._Lv, GameMgr.PcOwn.m_ObjectUser._TargetPcNm, false);
				}
				break;

			case BattleType.DEFENCE:
				TableBattleDefenceData defenceData = GameMgr.TableBattleDefence.Get(tid);
				if (null != defenceData)
				{
					strTitle = UIMgr.GetString("MSG_DEFENCE_ROUND", defenceData.Round);
				}
				break;

			case BattleType.ISLAND:
				break;

			case BattleType.OCCUPATION:
				TableBattleOccupationData occupationData = GameMgr.TableBattleOccupation.Get(tid);
				if (null != occupationData)
				{
					strTitle = UIMgr.GetString(occupationData.Name);
				}
				break;

			case BattleType.CHIEFTAIN:
				TableBattleRivalData rivalData = GameMgr.TableBattleRival.Get(tid);
				if (null != rivalData)
				{
					strTitle = UIMgr.GetString(rivalData.Name);
				}
				break;

			case BattleType.ISLAND_RELAY:
				TableBattleRelayData relayData = GameMgr.TableBattleRelay.Get(tid);
				if (null != relayData)
				{
					strTitle = UIMgr.GetString(relayData.Name);
				}
				break;

			case BattleType.ISLAND_BOSS:
				TableBattleSingleRaidData singleRaidData = GameMgr.TableBattleSingleRaid.Get(tid);
				if (null != singleRaidData)
				{
					strTitle = UIMgr.GetString(singleRaidData.Name);
				}
				break;

			case BattleType.ISLAND_STAIR:
				TableBattleStairData stairData = GameMgr.TableBattleStair.Get(tid);
				if (null != stairData)
				{
					strTitle = UIMgr.GetString(stairData.Name);
				}
				break;

			case BattleType.ISLAND_CHIEFTAIN:
				TableBattleAncientData ancientData = GameMgr.TableBattleAncient.Get(tid);
				if (null != ancientData)
				{
					strTitle = UIMgr.GetString(ancientData.Name);
				}
				break;
		}

		// ISLAND, unlisted types, missing table rows and empty names all end up with this fixed
		// fallback string.
		return string.IsNullOrEmpty(strTitle) ? "이름 없음" : strTitle;
	}

	/// <summary>
	/// Resolves the map for m_eBattleType. In replay mode the key comes from
	/// GameMgr.PcOwn.m_Defender (its race for VERSUS, its _TargetNo for the table-based types)
	/// instead of m_uBattleTargetID. A type without a map, a missing row or an unknown VERSUS
	/// target leaves the result at 0.
	/// </summary>
	uint GetTargetMapTID(bool bReplay = false)
	{
		uint nMapTID = 0;
		switch (m_eBattleType)
		{
			case BattleType.VERSUS:
				if (true == bReplay)
				{
					TableRaceData raceData = GameMgr.TableRace.Get(GameMgr.PcOwn.m_Defender._Race);
					nMapTID = raceData.PVPMapTID;
				}
				else if (true == GameMgr.PcOwn.m_BattlePVPInfoDic.ContainsKey(m_uBattleTargetID))
				{
					TableRaceData raceData = GameMgr.TableRace.Get(GameMgr.PcOwn.m_BattlePVPInfoDic[m_uBattleTargetID]._Race);
					nMapTID = raceData.PVPMapTID;
				}
				break;

			case BattleType.OCCUPATION:
				TableBattleOccupationData tableOccupation = GameMgr.TableBattleOccupation.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableOccupation) break;
				nMapTID = tableOccupation.MapTID;
				break;

			case BattleType.CHIEFTAIN:
				TableBattleRivalData tableRival = GameMgr.TableBattleRival.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableRival) break;
				nMapTID = tableRival.MapTID;
				break;

			case BattleType.ISLAND_BOSS:
				TableBattleSingleRaidData tableSingleRaid = GameMgr.TableBattleSingleRaid.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableSingleRaid) break;
				nMapTID = tableSingleRaid.MapTID;
				break;

			case BattleType.ISLAND_RELAY:
				TableBattleRelayData tableRelay = GameMgr.TableBattleRelay.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableRelay) break;
				nMapTID = tableRelay.MapTID;
				break;

			case BattleType.ISLAND_STAIR:
				TableBattleStairData tableStair = GameMgr.TableBattleStair.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableStair) break;
				nMapTID = tableStair.MapTID;
				break;

			case BattleType.ISLAND:
			case BattleType.DEFENCE:
				break;

			case BattleType.GUILD_RAID:
				TableGuildRaidBaseData tableGuildRaidBase = GameMgr.TableGuildRaidBase.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableGuildRaidBase) break;
				nMapTID = tableGuildRaidBase.MapTid;
				break;

			case BattleType.ISLAND_CHIEFTAIN:
				TableBattleAncientBaseData tableAncientBase = GameMgr.TableBattleAncientBase.Get((uint)((true == bReplay) ? GameMgr.PcOwn.m_Defender._TargetNo : m_uBattleTargetID));
				if (null == tableAncientBase) break;
				nMapTID = tableAncientBase.MapTID;
				break;
		}

		// 0 means "no specific map", so the battle runs on the player's own base map.
		if (0 == nMapTID)
		{
			return GameMgr.PcOwn.m_TableMapData.TID;
		}
		else
		{
			return nMapTID;
		}
    }

	/// <summary>
	/// Tears down battle state in a fixed order. The creature removal and CloseBattleUI both branch
	/// on GameMgr.Battle.m_eKind and run before EndBattleMode calls CloseBattle. Then NormalMode is
	/// restored, the opponent is cleared, and m_OnBattleEnd fires once. Saturation goes back to
	/// 0.85, the same value EnablePostEffects sets.
	/// </summary>
	void CleanupBattle()
	{
		if (GameMgr.ProcGame.m_ChatUI)
			GameMgr.ProcGame.m_ChatUI.ReturnToBelong();

		// Battle State를 기본으로 전환 (HUD 제거)
		if (BattleMgr.BattleKind.Replay == GameMgr.Battle.m_eKind)
		{
			GameMgr.Battle.RemoveAllReplayCreatures();
		}
		else
		{
			if (m_eBattleType == BattleType.DEFENCE)
			{
				GameMgr.Battle.RemoveAllDefenceCreatures();
			}
		}


		GameMgr.ProcGame.m_BattleUI.ClearSkillTimer();
		GameMgr.Effect.ClearEffect();
		CloseBattleUI();
		EndBattleMode(); // BattleMgr의 CloseBattle 호출
		SetCurStep(ProcGame.Step.NormalMode);
		GameMgr.Pc.SetActiveResourceRoot(true);
		GameMgr.PcOwn.InitStorageUnitBattle(false);		// battle end 
		ResetPcOther();

		if (null != m_OnBattleEnd)
		{
			m_OnBattleEnd();
			m_OnBattleEnd = null;
		}

		UpdateSaturation(0.85f);
	}
    #endregion

	// 연습 모드
	public void StartPracticeBattle(int layoutIndex){
		// Builds a VERSUS battle against the player's own base. The BattleTarget copies the
		// player's level, race, heroes, trophies and buffs, and the structures are placed at the
		// positions of layout layoutIndex. No packet is sent: PcOther is created locally, and
		// RecvPracticeBattle runs the load sequence.
		GameMgr.ProcGame.m_eBattleType = BattleType.VERSUS;

		// BattleTarget 세팅
		BattleTarget practice_battleTgt = new BattleTarget();
		practice_battleTgt._DefenceHero = GameMgr.PcOwn.GetDefenceHeroArray();
		practice_battleTgt._Lv = GameMgr.PcOwn.PcLv;
		practice_battleTgt._Race = (byte)GameMgr.PcOwn.Race;
		practice_battleTgt._Rank = GameMgr.PcOwn.Rank;
		practice_battleTgt._Result = (byte)BattleResultType.NONE;
		practice_battleTgt._TargetNo = GameMgr.PcOwn.PcNo;
		practice_battleTgt._TargetPcNm = GameMgr.PcOwn.PcName;
		practice_battleTgt._TargetTrophy = GameMgr.PcOwn.CurrentTrophy[(byte)TrophyKind.VERSUS];
		practice_battleTgt._MainHero = GameMgr.PcOwn.MainHeroTID;
		practice_battleTgt._Buff._GuildBuffTid = (GameMgr.PcOwn.m_GuildBuff.IsHavingBuff) ? GameMgr.PcOwn.m_GuildBuff.Tbl.TID : 0;

		// PC Buff 정보 세팅
		var dic = GameMgr.PcOwn.m_PcBuffMgr.m_DicPcBuff.GetEnumerator();
		// Buffs are copied by advancing the dictionary enumerator Count times, so _PcBuffInfo must
		// have room for that many entries.
		practice_battleTgt._Buff._PcBuffCnt = (byte)GameMgr.PcOwn.m_PcBuffMgr.m_DicPcBuff.Count;
		for (int i = 0; i < GameMgr.PcOwn.m_PcBuffMgr.m_DicPcBuff.Count; i++)
		{
			dic.MoveNext();
			practice_battleTgt._Buff._PcBuffInfo[i] = dic.Current.Value;
		}

		// Upgrade Global Buff 정보 세팅
		practice_battleTgt._Buff._GlobalBuff = GameMgr.PcOwn.GetUpgrade(UpgradeType.GlobalBuff);

		
		// PC Base Info 정보 세팅
		PcBaseInfo pcInfo = new PcBaseInfo();
		pcInfo._LV = practice_battleTgt._Lv;
		pcInfo._Race = practice_battleTgt._Race;
		pcInfo._Rank = practice_battleTgt._Rank;
		pcInfo._PcNo = long.MaxValue - 1;				// temporal fake info.
		pcInfo._Name = practice_battleTgt._TargetPcNm;		// temporal fake info.
		pcInfo._MainHeroTID = GameMgr.PcOwn.MainHeroTID;
		
		// Structure 배치 정보 처리
		Dictionary<ushort, StructureLayoutObject> structureLayout = GameMgr.PcOwn.GetStructureLayout(layoutIndex);
		// Each layout key is the ID of one of the player's structures. Its stats are copied from
		// that structure, and only the grid position comes from the layout.
		var iter = structureLayout.GetEnumerator();

		StructureInfo[] structures = new StructureInfo[structureLayout.Count];
		int j = 0;

		while(iter.MoveNext())
		{
			KeyValuePair<ushort, StructureLayoutObject> curr = iter.Current;
			StructureBase structure;
			GameMgr.PcOwn.GetStructure(curr.Key, out structure);
			StructureInfo info = new StructureInfo();
			info.CopyMember(structure.m_StructureInfo);
			info._IdxX = curr.Value._PosX;
			info._IdxZ = curr.Value._PosZ;
			// Structures get the owner number long.MaxValue - 2, which differs from the
			// long.MaxValue - 1 given to the practice opponent itself.
			info._MasterID = long.MaxValue - 2;

			structures[j++] = info;
		}

		// PC 정보 Setting
		GameMgr.Pc.CreatePcOther(pcInfo, null, structures, practice_battleTgt._Buff);

		GameMgr.PcOther.SetBattleInfos(practice_battleTgt, null, 0, 0);

		GameMgr.ProcGame.StartCoroutine(RecvPracticeBattle());
	}

	/// <summary>
	/// 연습 모드로서 대전 시작
	/// </summary>
	public IEnumerator RecvPracticeBattle()
	{
		// Local counterpart of RecvBattleReady. The map is the PVP map of the opponent's race, the
		// chat UI is closed explicitly, and the battle starts in Practice kind with BattleReady
		// called right after the door opens.
		GameMgr.Effect.ClearEffect();

		byte race = (byte)GameMgr.PcOther.Race;
		GameMgr.Loading.DecideRaceEmblem((RaceType)race);
		yield return StartCoroutine(GameMgr.Loading.CoCloseDoor());

		GameMgr.PcOwn.SetActiveOccupationReward(false);

		if (null != m_OnBattleStart)
		{
			m_OnBattleStart();
			m_OnBattleStart = null;
		}

		GameMgr.UI.Get("UIChat").Close();

		SetBattle();

		yield return null;	// BattleMgr.s_NormalHUDCount 업데이트를 위해 1 프레임을 대기해준다.

		TableRaceData raceData = GameMgr.TableRace.Get(race);
		TableMapData mapData = GameMgr.TableMap.Get(raceData.PVPMapTID);
		GameMgr.ProcGame.StartCoroutine(GameMgr.Terrain.Load(mapData));
		while (false == GameMgr.Terrain.m_LoadedMap)
		{
			yield return null;
		}

		GameMgr.PcOther.Load(mapData);

		while (false == GameMgr.Resource.IsLoadComplete() ||
			   false == GameMgr.Effect.m_bLoadBattleEffect)
		{
			yield return null;
		}

		GameMgr.Worker.LoadWorkerUnit(false);

		StartBattleMode(BattleMgr.BattleKind.Practice);

		// 전투전이 아닌 정보 UI 오픈
		OpenBattleUI(BattleMgr.BattleKind.Practice, m_uBattleTargetID);

		yield return StartCoroutine(GameMgr.Loading.CoOpenDoor());

		GameMgr.Battle.BattleReady();
	}
	
    #region Properties

    /// <summary>
    /// Each read allocates a new two-element array {minimum, maximum} of the FOV range for the
    /// active camera mode.
    /// </summary>
    public float[] RangeFOV
    {
        get { return new float[2] { m_fCameraMinimumFOV, m_fCameraMaximumFOV }; }
    }

    #endregion

	#region Camera 

	#region Camera Private Methods
	
	/// <summary>
	/// Caches the main and front cameras, their base offset and the camera speed settings. It also
	/// registers every camera with EasyTouch and detaches the FPS counter from the main camera.
	/// </summary>
	void InitCamera()
	{
		// Camera가 생성되기 전에는 초기화를 할 수 없으므로 Awake()에서 초기화.
		// 초기화 순서는 Scene 안의 GameObject들의 Hierarchy에 의존적이므로 서로
		// Scene 안의 GameObject들의 Hierarchy에 의존적인 다른 Script가 존재하면
		// Hierarchy의 Script 초기화 순서를 무시하고 Awake()에서 초기화를 시도할 시
		// 오류가 발생할 수 있음.
		m_MainCamera = Camera.main;
		m_trfMainCamera = m_MainCamera.transform;
		m_FrontCamera = m_trfMainCamera.Find("Front Camera").GetComponent<Camera>();
		
		m_CameraBasePos = m_trfMainCamera.localPosition;
 		
		// Drag input is scaled by screen size. For example, with a base width of 1280 on a
		// 1920-wide screen, x becomes 1280 / 1920 * 0.2 ≈ 0.133, so a wider screen gets a smaller
		// factor.
		m_ScreenRatio.x = (float)GlobalValue.s_BaseScreenWidth / Screen.width * 0.2f;
		m_ScreenRatio.y = (float)GlobalValue.s_BaseScreenHeight / Screen.height * 0.2f;

		m_fCameraMoveSpeed = GameMgr.GameSetting.CameraTranslateLength;
        m_fCameraMoveSpeedScale = GameMgr.GameSetting.CameraMoveScale;
		m_fCameraWheelSpeed = GameMgr.GameSetting.CameraWheelSpeed;
		m_fCameraSlideTimeMax = GameMgr.GameSetting.CameraSlideTime;

		// The camera position rotated by minus its yaw. Pan limits are compared in this unrotated
		// frame.
		m_CameraCheckPos = Quaternion.Euler(0, -m_trfMainCamera.eulerAngles.y, 0) * m_trfMainCamera.position;

		GameMgr.Input.RegisterGameCameraToEasyTouch(Camera.allCameras);

		GameMgr.Perfomance.DetachFPSCounter(m_MainCamera);
	}

	/// <summary>
	/// Widens the pan rectangle as the camera zooms in. x/y are the lower/upper x bounds and z/w
	/// the lower/upper z bounds, each pushed outward by 40 times SaturatedFOV(true). For example,
	/// with an FOV range of 10..30 at FOV 20 the factor is 0.5, so each bound moves 20 units out;
	/// at the maximum FOV the map limits apply unchanged.
	/// </summary>
	public void UpdateCameraPosLimit()
	{
		float add = 40f * SaturatedFOV(true);

		m_CameraPosLimitCurrent.x = m_CameraPosLimit.x - add;
		m_CameraPosLimitCurrent.y = m_CameraPosLimit.y + add;
		m_CameraPosLimitCurrent.z = m_CameraPosLimit.z - add;
		m_CameraPosLimitCurrent.w = m_CameraPosLimit.w + add;
	}

	/// <summary>
	/// Copies a map's camera settings into the fields used by the directing and clamping code. The
	/// map may give at most four pan-limit entries, because they index a Vector4. FOV triples are
	/// (min, max, base) for normal and battle mode. ActionCam holds the directing FOV, the FOV
	/// directing duration and the move directing duration.
	/// </summary>
	public void SetCameraPropertiesFromMapData(TableMapData mapData)
	{
		int count = mapData.CamPosLimit.Count;

		for (int i = 0; i < count; i++)
		{
			m_CameraPosLimit[i] = mapData.CamPosLimit[i];
		}

		m_fNormalCameraMinimumFOV = mapData.CamFOV[0];
		m_fNormalCameraMaximumFOV = mapData.CamFOV[1];
		m_fNormalCameraBaseFOV = mapData.CamFOV[2];

		m_fBattleCameraMinimumFOV = mapData.BattleCamFOV[0];
		m_fBattleCameraMaximumFOV = mapData.BattleCamFOV[1];
		m_fBattleCameraBaseFOV = mapData.BattleCamFOV[2];

		m_fCameraMaximumFOVDirecting = mapData.ActionCam[0];
		m_fCameraFOVDirectingDuration = mapData.ActionCam[1];
		m_fCameraMoveDirectingDuration = mapData.ActionCam[2];

        // Start positions change only when the map gives exactly three coordinates; otherwise the
        // previous values remain.
        if (3 == mapData.CamStartPos.Count)
        {
            m_CameraStartPos.x = mapData.CamStartPos[0];
            m_CameraStartPos.y = mapData.CamStartPos[1];
            m_CameraStartPos.z = mapData.CamStartPos[2];

        }

		if (3 == mapData.BattleCamStartPos.Count)
		{
			m_BattleCameraStartPos.x = mapData.BattleCamStartPos[0];
			m_BattleCameraStartPos.y = mapData.BattleCamStartPos[1];
			m_BattleCameraStartPos.z = mapData.BattleCamStartPos[2];
		}
	}
	#endregion

	#region Public Methods

	/// <summary>
	/// Looks up the ColorCorrectionCurves component once and caches it. If the camera has none, the
	/// call does nothing.
	/// </summary>
	public void EnablePostEffects(bool enable)
	{
		if (null == m_ImageEffectColorCorrection)
		{
			m_ImageEffectColorCorrection = m_MainCamera.GetComponent<ColorCorrectionCurves>();
		}

		if (m_ImageEffectColorCorrection)
		{
			m_ImageEffectColorCorrection.enabled = enable;
			m_ImageEffectColorCorrection.saturation = 0.85f;
		}
	}

	/// <summary>
	/// Slides the camera to the battle start position over the map's move directing duration,
	/// through the MoveCameraToPos path.
	/// </summary>
	public void StartCameraMoveDirecting()
	{
		GameMgr.ProcGame.MoveCameraToPos(m_BattleCameraStartPos, m_fCameraMoveDirectingDuration);
	}

	/// <summary>
	/// Starts the intro zoom. It picks the battle or normal FOV range, jumps the camera to that
	/// mode's start position at the directing FOV, and lets UpdateCameraCustomMove ease it to the
	/// base FOV.
	/// </summary>
	public void StartCameraFOVDirecting(bool bBattleCamMode, bool bDirect = true)
	{
        m_bBattleCamMode = bBattleCamMode;

		m_fCameraBaseFOV = (true == bBattleCamMode) ? m_fBattleCameraBaseFOV : m_fNormalCameraBaseFOV;
		m_fCameraMinimumFOV = (true == bBattleCamMode) ? m_fBattleCameraMinimumFOV : m_fNormalCameraMinimumFOV;
		m_fCameraMaximumFOV = (true == bBattleCamMode) ? m_fBattleCameraMaximumFOV : m_fNormalCameraMaximumFOV;

		m_bCameraDirect = true;
        m_fCameraDirectStartFOV = m_fCameraMaximumFOVDirecting;
        m_fCameraDirectEndFOV = m_fCameraBaseFOV;
        // With bDirect false, progress starts at 1, so the next update already lands on the end
        // FOV and finishes the directing.
        m_fCameraDirectTime = (true == bDirect) ? 0.0f : 1.0f;

		m_MainCamera.fieldOfView = m_fCameraDirectStartFOV;
        m_FrontCamera.fieldOfView = m_fCameraDirectStartFOV;

        m_trfMainCamera.localPosition = m_CameraBasePos + ((true == bBattleCamMode) ? m_BattleCameraStartPos : m_CameraStartPos);

		// HUD scale bounds follow the active range. A minimum FOV of 5 gives 0.5, a maximum of 30
		// gives 1.0, and a maximum of 25 gives 1.1.
		float scale = 0.02f;
		m_HUDScaleMin = ((5.0f - m_fCameraMinimumFOV) * scale) + 0.5f;
		m_HUDScaleMax = ((m_StandardMaxFOV - m_fCameraMaximumFOV) * scale) + 1.0f;
	}

    /// <summary>
    /// Variant that zooms from the current FOV to fFOV and keeps the active FOV range and HUD
    /// bounds. fDirectTIme is the starting progress in 0..1, not a duration; the speed still comes
    /// from the map's FOV directing duration.
    /// </summary>
    public void StartCameraFOVDirecting(bool bBattleCamMode, float fFOV, float fDirectTIme)
    {
        m_bBattleCamMode = bBattleCamMode;
        m_bCameraDirect = true;

        m_fCameraDirectStartFOV = m_MainCamera.fieldOfView;			
        m_fCameraDirectEndFOV = fFOV;
        m_fCameraDirectTime = fDirectTIme;

		m_MainCamera.fieldOfView = m_fCameraDirectStartFOV;
        m_FrontCamera.fieldOfView = m_fCameraDirectStartFOV;

        m_trfMainCamera.localPosition = m_CameraBasePos + ((true == bBattleCamMode) ? m_BattleCameraStartPos : m_CameraStartPos);
    }

	/// <summary>
	/// Same as the first StartCameraFOVDirecting, but places the camera over the opponent's hall
	/// structure and leaves m_bBattleCamMode and the HUD bounds unchanged. GameMgr.PcOther must
	/// have a hall.
	/// </summary>
	public void StartCameraFOVDirectingByHall(bool bBattleCamMode, bool bDirect = true)
	{
		m_fCameraBaseFOV = (true == bBattleCamMode) ? m_fBattleCameraBaseFOV : m_fNormalCameraBaseFOV;
		m_fCameraMinimumFOV = (true == bBattleCamMode) ? m_fBattleCameraMinimumFOV : m_fNormalCameraMinimumFOV;
		m_fCameraMaximumFOV = (true == bBattleCamMode) ? m_fBattleCameraMaximumFOV : m_fNormalCameraMaximumFOV;

		m_bCameraDirect = true;
		m_fCameraDirectStartFOV = m_fCameraMaximumFOVDirecting;
		m_fCameraDirectEndFOV = m_fCameraBaseFOV;
		m_fCameraDirectTime = (true == bDirect) ? 0.0f : 1.0f;

		m_MainCamera.fieldOfView = m_fCameraDirectStartFOV;
		m_FrontCamera.fieldOfView = m_fCameraDirectStartFOV;

		m_trfMainCamera.localPosition = m_CameraBasePos + GameMgr.PcOther.GetHallStructure().transform.localPosition;
	}

	/// <summary>
	/// Queues a straight move to vPos, offset by the camera base position, at the current height;
	/// UpdateCameraCustomMove advances it. A zero duration jumps to the destination on the first
	/// update. Manual panning is ignored while the move runs, and the new callback replaces any
	/// earlier one.
	/// </summary>
	public void MoveCameraToPos(Vector3 vPos, float fDuration = 0f, OnCameraMoveFinishedDelegate notifyMoveFinished = null)
	{
		m_bCameraMoveToPos = true;
		m_fCameraMoveToPosTime = 0f;
		m_fCameraMoveToPosDuration = fDuration;

		m_CameraMoveToPos_Start = m_trfMainCamera.localPosition;
		m_CameraMoveToPos_Dest = new Vector3(vPos.x + m_CameraBasePos.x, m_CameraMoveToPos_Start.y, vPos.z + m_CameraBasePos.z);

		m_OnCameraMoveFinished = notifyMoveFinished;
	}

	/// <summary>
	/// Sets the FOV with a floor at the mode's minimum; values above the minimum are applied as
	/// given. The HUD scale and contrast follow, and the front camera copies the result.
	/// </summary>
	public void SetFOV(float fFOV, bool bMoveLimitPos = false)
	{
		if (m_fCameraMinimumFOV < fFOV)
		{
			// Zoom out
			m_MainCamera.fieldOfView = fFOV;
		}
		else
		{
			// Zoom in
			m_MainCamera.fieldOfView = m_fCameraMinimumFOV;
		}

		UpdateContrastEnhanceIntensity();

		SetHUDScale();

		// The delta points outward from the violated limit, and UpdateCameraMove negates it. Its
		// clamp then swaps that step for the distance back to the limit, so with a positive move
		// speed the camera ends exactly on the limit.
		if (true == bMoveLimitPos)
		{
			Vector2 delta = Vector2.zero;
			if (m_CameraCheckPos.x < m_CameraPosLimitCurrent.x)
			{
				delta.x = m_CameraPosLimitCurrent.x - m_CameraCheckPos.x;
			}
			else if (m_CameraCheckPos.x > m_CameraPosLimitCurrent.y)
			{
				delta.x = m_CameraPosLimitCurrent.y - m_CameraCheckPos.x;
			}

			if (m_CameraCheckPos.z < m_CameraPosLimitCurrent.z)
			{
				delta.y = m_CameraPosLimitCurrent.z - m_CameraCheckPos.z;
			}
			else if (m_CameraCheckPos.z > m_CameraPosLimitCurrent.w)
			{
				delta.y = m_CameraPosLimitCurrent.w - m_CameraCheckPos.z;
			}

			UpdateCameraMove(delta, false);
		}

		m_FrontCamera.fieldOfView = m_MainCamera.fieldOfView;
	}

	/// <summary>
	/// Pinch zoom, ignored while directing or during a tutorial. The FOV is clamped to the mode's
	/// range. Only zooming out re-clamps the position, because a larger FOV narrows the pan limits
	/// in UpdateCameraPosLimit.
	/// </summary>
	private void UpdateCameraZoom(float fDelta)
	{
		if (m_bCameraDirect || GameMgr.Tutorial.IsPlayTutorial())
		{
			return;
		}

		// The delta is negated and scaled by a tenth of the x screen ratio, so a pinch-out lowers
		// the FOV. For example, deltaPinch 50 with a ratio of 0.133 changes the FOV by about
		// -0.67.
		fDelta *= -m_ScreenRatio.x * 0.1f;
		float fFOV = m_MainCamera.fieldOfView + fDelta;
		if (fDelta < 0)
		{
			if (m_fCameraMinimumFOV < fFOV)
			{
				m_bCameraMoved = true;
				m_MainCamera.fieldOfView = fFOV;
			}
			else
			{
				m_MainCamera.fieldOfView = m_fCameraMinimumFOV;
			}
		}
		else if (fDelta > 0)
		{
			if (m_fCameraMaximumFOV > fFOV)
			{
				m_bCameraMoved = true;
				m_MainCamera.fieldOfView = fFOV;
			}
			else
			{
				m_MainCamera.fieldOfView = m_fCameraMaximumFOV;
			}

			Vector2 delta = Vector2.zero;
			if(m_CameraCheckPos.x < m_CameraPosLimitCurrent.x)
			{
				delta.x = m_CameraPosLimitCurrent.x - m_CameraCheckPos.x;
			}
			else if(m_CameraCheckPos.x > m_CameraPosLimitCurrent.y)
			{
				delta.x = m_CameraPosLimitCurrent.y - m_CameraCheckPos.x;
			}

			if(m_CameraCheckPos.z < m_CameraPosLimitCurrent.z)
			{
				delta.y = m_CameraPosLimitCurrent.z - m_CameraCheckPos.z;
			}
			else if(m_CameraCheckPos.z > m_CameraPosLimitCurrent.w)
			{
				delta.y = m_CameraPosLimitCurrent.w - m_CameraCheckPos.z;
			}
			UpdateCameraMove(delta, false);
		}

		UpdateContrastEnhanceIntensity();

		SetHUDScale();

		m_FrontCamera.fieldOfView = m_MainCamera.fieldOfView;
    }

    /// <summary>
    /// Per-frame driver for directed camera motion. It first eases the FOV while directing is
    /// active, then moves the camera position either toward a followed object or along a
    /// MoveCameraToPos path.
    /// </summary>
    private void UpdateCameraCustomMove()
    {
        if (m_bCameraDirect)
        {
            // The ease is sin(π/2 · t), fast at first and slowing near the end; at t = 0.5 the FOV
            // is about 70.7% of the way to its end value.
            float fLerpTime = Mathf.Sin(1.5707964f * m_fCameraDirectTime);

            float fFOV = Mathf.Lerp(m_fCameraDirectStartFOV, m_fCameraDirectEndFOV, fLerpTime);
            
            m_MainCamera.fieldOfView = fFOV;

            m_fCameraDirectTime += Time.smoothDeltaTime * (1f / m_fCameraFOVDirectingDuration);

            SetHUDScale();

            // Once progress passes the destination, the finish callback fires, the end FOV is set
            // exactly, and directing stops. ReleaseCameraLock is hooked to this callback.
            if (m_fCameraDirectTime > m_fCameraDirectTimeDest)
            {
                if (null != m_OnCameraDirectFinished)
                {
                    m_OnCameraDirectFinished();
                }

                m_MainCamera.fieldOfView = m_fCameraDirectEndFOV;

                m_fCameraDirectTimeDest = 1f;

                m_bCameraDirect = false;
            }	
        }

		// Following m_CameraTargetBase takes priority over a MoveCameraToPos move, which does not
		// advance while a target is set.
		if (m_CameraTargetBase)
		{
			Vector3 camPos = m_CameraTargetBase.m_Transform.localPosition + new Vector3(m_CameraBasePos.x, m_CameraBasePos.y, m_CameraBasePos.z) - GlobalValue.s_MoveCameraDelta;
			// Each frame covers deltaTime's fraction of the remaining gap (about 1/60 at 60 fps),
			// so the camera slows as it approaches.
			Vector3 LerpPos = (camPos - m_trfMainCamera.localPosition) * Time.deltaTime;
			m_trfMainCamera.localPosition = m_trfMainCamera.localPosition + LerpPos;
		}
		else if (m_bCameraMoveToPos)
		{
			// MoveCameraToPos 공용 업데이트 처리
			Vector3 lerp = Vector3.Lerp(m_CameraMoveToPos_Start, m_CameraMoveToPos_Dest, m_fCameraMoveToPosTime);

			m_trfMainCamera.localPosition = lerp;

			m_fCameraMoveToPosTime += (Time.smoothDeltaTime * (1f / m_fCameraMoveToPosDuration));

			// The finish callback runs before the final snap to the destination.
			if (m_fCameraMoveToPosTime > 1f)
			{
				if (null != m_OnCameraMoveFinished)
				{
					m_OnCameraMoveFinished();
				}
				m_trfMainCamera.localPosition = m_CameraMoveToPos_Dest;
				m_bCameraMoveToPos = false;
			}
		}

        m_FrontCamera.fieldOfView = m_MainCamera.fieldOfView;
    }

	/// <summary>
	/// Pans the camera by a screen delta. It does nothing while directing, while a MoveCameraToPos
	/// move runs, or before the main camera exists.
	/// </summary>
	private void UpdateCameraMove(Vector2 delta, bool useScreenRatio = true)
	{
		if (m_bCameraDirect)
		{
			return;
		}

		if (m_bCameraMoveToPos)
		{
			return;
		}

		if (null == m_MainCamera)
		{
			return;
		}

		Vector3 value;
        if (useScreenRatio)
        {
            delta.x *= m_ScreenRatio.x;
            delta.y *= m_ScreenRatio.y;
            // Drag input is scaled by the screen ratio and by FOV over the maximum FOV, so the
            // same drag moves the camera less when zoomed in. Correction deltas skip this scaling.
            value = (new Vector3(-delta.x, 0f, -delta.y) * m_fCameraMoveSpeed * m_fCameraMoveSpeedScale * m_MainCamera.fieldOfView / m_fCameraMaximumFOV);
        }
		else
		{
			value = (new Vector3(-delta.x, 0f, -delta.y) * m_fCameraMoveSpeed * m_fCameraMoveSpeedScale);
		}

		Vector3 expectedPos = m_CameraCheckPos + value;

        // For example, a lower x limit of -50, a check x of -45 and a value.x of -10 give an
        // expected -55, so value.x becomes -5 and the camera stops at -50. A step further outward
        // from a camera already past a limit snaps it back onto that limit.
        if(0 > value.x && expectedPos.x < m_CameraPosLimitCurrent.x)
        {
            value.x = m_CameraPosLimitCurrent.x - m_CameraCheckPos.x;
        }
        else if(0 < value.x && expectedPos.x > m_CameraPosLimitCurrent.y)
        {
            value.x = m_CameraPosLimitCurrent.y - m_CameraCheckPos.x;
        }

        if(0 > value.z && expectedPos.z < m_CameraPosLimitCurrent.z)
        {
            value.z = m_CameraPosLimitCurrent.z - m_CameraCheckPos.z;
        }
        else if(0 < value.z && expectedPos.z > m_CameraPosLimitCurrent.w)
        {
            value.z = m_CameraPosLimitCurrent.w - m_CameraCheckPos.z;
        }

		// The clamped move is rotated back by the camera yaw so it becomes a world-space
		// translation.
		Vector3 VecTranslate = Quaternion.Euler(0, m_trfMainCamera.eulerAngles.y, 0) * value;

		// ApplyToCamera clears this flag again once the move has been applied.
		m_bCameraMoved = (Vector3.zero != VecTranslate);

		if (m_bCameraMoved)
		{
			ApplyToCamera(VecTranslate);
		}
	}

	/// <summary>
	/// m_fHUDMenuScale is 5 divided by the FOV, and Lerp clamps it to 0..1, so any FOV at or below
	/// 5 gives the largest HUD scale. For example, FOV 20 with bounds 0.5 and 1.0 gives t = 0.25
	/// and a scale of 0.625.
	/// </summary>
	public void SetHUDScale()
	{
		m_fHUDMenuScale = 5f / m_MainCamera.fieldOfView;
		m_fHUDScale = Mathf.Lerp(m_HUDScaleMin, m_HUDScaleMax, m_fHUDMenuScale);
	}

	/// <summary>
	/// Recomputes m_CameraCheckPos after every move so the next clamp starts from the new position,
	/// then reports the new local position through m_OnCameraMoved.
	/// </summary>
	private void ApplyToCamera(Vector3 VecTranslate)
	{
		m_trfMainCamera.localPosition += VecTranslate;

		m_CameraCheckPos = Quaternion.Euler(0, -m_trfMainCamera.eulerAngles.y, 0) * m_trfMainCamera.localPosition;

		if(null != m_OnCameraMoved)
		{
			m_OnCameraMoved(m_trfMainCamera.localPosition);
		}

		m_bCameraMoved = false;
	}

	/// <summary>
	/// Continues a flick after release. Each frame moves by the release delta, scaled down linearly
	/// from full to zero across m_fCameraSlideTimeMax; at half the slide time the step is half the
	/// flick. Unscaled time keeps the slide running when the time scale changes.
	/// </summary>
	private void SlideCamera()
	{
		// 쓸어내릴 때 후반으로 갈수록 쓸어내리는 양을 줄인다.

		if (false == m_bCameraSlide)
		{
			return;
		}

		if (m_fCameraSlideTime >= m_fCameraSlideTimeMax)
		{
			m_bCameraSlide = false;
			m_fCameraSlideTime = 0;
			m_vCameraSlideDistance = Vector3.zero;
			return;
		}

		m_fCameraSlideTime += Time.unscaledDeltaTime;

        UpdateCameraMove(Vector3.Lerp(m_vCameraSlideDistance, Vector3.zero, m_fCameraSlideTime / m_fCameraSlideTimeMax), true);
    }
	
	/// <summary>
	/// The same decaying pan as SlideCamera, run as a coroutine on smoothed frame time; a zero
	/// vector ends it at once.
	/// </summary>
	IEnumerator CoInterpolateCamera(Vector3 vec)
	{
		if(vec.Equals(Vector3.zero))
			yield break;

		float fTime = 0;
		while(fTime < m_fCameraSlideTimeMax)
		{
			m_CameraInterpolatedPos = Vector3.Lerp(vec, Vector3.zero, fTime / m_fCameraSlideTimeMax);
			UpdateCameraMove(m_CameraInterpolatedPos);
			fTime += Time.smoothDeltaTime;

			yield return null;
		}
	}
	/// <summary>
	/// Stops the coroutine held in m_CoInterpolateCamera and clears the reference, so calling it
	/// again does nothing.
	/// </summary>
	void StopCameraInterpolating()
	{
		if(null != m_CoInterpolateCamera)
		{
			StopCoroutine(m_CoInterpolateCamera);
			m_CoInterpolateCamera = null;
		}
	}
    #region Post Effect

    /// <summary>
    /// fov 범위 0~max 로 reverse 옵션에 따라 max~0로 환산된 현재 fov를 포화값으로 리턴함.
    /// </summary>
    public float SaturatedFOV(bool inverse = false)
    {
		// Returns the FOV's position in the active range, (FOV - min) / (max - min), or its
		// complement when inverse is set. For example, a range of 10..30 at FOV 25 gives 0.75, or
		// 0.25 inverted. Returns 0 before the main camera exists, and the range must not be empty.
		if(m_MainCamera == null)
		{
			return 0f;
		}
        if (inverse)
        {
            return (m_fCameraMaximumFOV - m_MainCamera.fieldOfView) / (m_fCameraMaximumFOV - m_fCameraMinimumFOV);
        }
        return (m_MainCamera.fieldOfView - m_fCameraMinimumFOV) / (m_fCameraMaximumFOV - m_fCameraMinimumFOV);
    }

    public void UpdateContrastEnhanceIntensity()
    {
		if (!m_ImageEffectContrast)
		{
			return;
		}

        // Contrast falls linearly from 0.3 at the minimum FOV to 0 at the maximum, so the midpoint
        // gives 0.15. Nothing happens while no contrast effect is set.
        float saturatedFOV = (m_MainCamera.fieldOfView - m_fCameraMinimumFOV) / (m_fCameraMaximumFOV - m_fCameraMinimumFOV); //0(줌 등배)~1(줌 아웃)
        m_ImageEffectContrast.intensity = 0.3f - Mathf.Lerp(0f, 0.3f, saturatedFOV);
    }

    public void UpdateSaturation(float value)
    {

		if (!m_ImageEffectColorCorrection)
		{
			return;
		}

        m_ImageEffectColorCorrection.saturation = value;
    }
    #endregion
	#endregion
	#endregion

	#region Input

	/// <summary>
	/// Reads the tap thresholds and hooks ReleaseCameraLock to the end of camera directing. Because
	/// m_bCameraLock starts true, touch panning stays locked until the first intro zoom finishes.
	/// </summary>
	void InitInput()
	{
		m_fTapCriticalTime = GameMgr.GameSetting.TapCriticalTime;
		m_fTabCriticalLength = GameMgr.GameSetting.TapCriticalLength;
		m_OnCameraDirectFinished += ReleaseCameraLock;
	}

	public void ReleaseCameraLock()
	{
		m_bCameraLock = false;
	}

	public void UpdateInputPC()
	{
	}

    /// <summary>
    /// The two-finger release flag stays set for the tap time, so a one-finger release shortly
    /// after it does not start a slide. Flick slides are suspended during tutorials.
    /// </summary>
    void UpdateInput()
	{
		if (m_bTouchUp2)
		{
			if (m_fTouchUp2Time > m_fTapCriticalTime)
			{
				m_fTouchUp2Time = 0f;
				m_bTouchUp2 = false;
			}
			else
			{
				m_fTouchUp2Time += Time.smoothDeltaTime;
			}
		}

		if (false == GameMgr.Tutorial.IsPlayTutorial())
		{
			SlideCamera();
		}
	}

	//!< Easy touch 이벤트 리스너 해제합니다.
	public override void UnRegisterInputEvent()
	{
		// Removes exactly the handlers that RegisterInputEvent adds. Keep the two lists matching
		// so no handler stays attached.
		EasyTouch.On_TouchStart -= On_TouchStart;
		EasyTouch.On_TouchDown -= On_TouchDown;
		EasyTouch.On_TouchUp -= On_TouchUp;

		EasyTouch.On_PinchIn -= On_PinchIn;
		EasyTouch.On_PinchOut -= On_PinchOut;

		EasyTouch.On_TouchUp2Fingers -= On_TouchUp2Fingers;

		EasyTouch.On_OverUIElement -= On_UIElementTouchUp;

	}

	//!< Easy touch 이벤트 리스너 세팅합니다.
    public override void RegisterInputEvent()
	{
		// On_OverUIElement is routed to On_UIElementTouchUp.
		EasyTouch.On_TouchStart += On_TouchStart;
		EasyTouch.On_TouchDown += On_TouchDown;
		EasyTouch.On_TouchUp += On_TouchUp;

		EasyTouch.On_PinchIn += On_PinchIn;
		EasyTouch.On_PinchOut += On_PinchOut;

		EasyTouch.On_TouchUp2Fingers += On_TouchUp2Fingers;

		EasyTouch.On_OverUIElement += On_UIElementTouchUp;

	}

	/// <summary>
	/// Only raises the flag; UpdateInput expires it and On_TouchUp reads it.
	/// </summary>
	public void On_TouchUp2Fingers(Gesture gesture)
	{
		m_bTouchUp2 = true;
	}

	/// <summary>
	/// UI의 Element 를 클릭 함.
	/// </summary>
	/// <param name="gesture"></param>
	public void On_UIElementTouchUp(Gesture gesture)
	{
		// While a structure move is marked complete, touching a UI element calls
		// MovePrevPosStructure with no object.
		if (null != GameMgr.Build && true == GameMgr.Build.m_bMoveComplete)
		{
			GameMgr.Build.MovePrevPosStructure(null);
		}
	}

	/// <summary>
	/// Resets drag state and records the object under the finger, by mode, for the tap and drag
	/// checks in On_TouchDown and On_TouchUp. Only single-finger touches pick an object.
	/// </summary>
	public void On_TouchStart(Gesture gesture)
	{
		if (1 == gesture.touchCount)
		{
			m_bFingerMoved = false;
		}

		Delta = Vector2.zero;
		m_bCameraSlide = false;

		m_fTouchStopTime = 0f;

		m_TouchMoveObject = null;

		switch (m_StepCurr)
		{
			case Step.NormalMode:
			case Step.MapEditMode:
				if (1 != gesture.touchCount)
				{
					break;
				}

				// Normal and map-edit touches hit structures and creatures, and a miss clears the
				// start object.
				if (GameMgr.Input.GetRaycast((InputMgr.s_LayerMaskStructure | InputMgr.s_LayerMaskCreature), false))
				{
					Transform trf = GameMgr.Input.m_RaycastHit.transform;
					if (null != trf)
					{
						m_TouchStartObject = trf.GetComponent<ObjectBase>();
					}
				}
				else
				{
					m_TouchStartObject = null;
				}
				break;

			case Step.BuildMode:
				if (1 != gesture.touchCount)
				{
					break;
				}
				if (GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskStructure, false))
				{
					Transform trf = GameMgr.Input.m_RaycastHit.transform;
					if (null == trf)
					{
						break;
					}

					m_TouchStartObject = trf.GetComponent<ObjectBase>();
					if (null == m_TouchStartObject)
					{
						break;
					}
					// In build mode a drag starts only on the selected structure or one whose ID
					// is 65534. It never starts on a gather structure, and only if BuildMgr
					// accepts the move; then the camera locks so the finger moves the building.
					if (false == m_TouchStartObject.m_bSelected && 65534 != m_TouchStartObject.m_Info._ID)
					{
						break;
					}
					if (GameMgr.Gather.IsContainsID((int)(ObjectType.STRUCTURE_GATHER), m_TouchStartObject.m_Info._ID))
					{
						break;
					}
					if (false == GameMgr.Build.MoveStructure(m_TouchStartObject.m_Info._ID, false))
					{
						break;
					}

					m_bCameraLock = true;
					SetCurStep(Step.BuildMode);
				}
				else
				{
					m_TouchStartObject = null;
				}
				break;

			case Step.BattleMode:
                if (1 != gesture.touchCount)
                {
                    break;
                }

				// In battle only scout and visit pick an object; other battle kinds leave the
				// previous start object as it was.
				if(BattleMgr.BattleKind.Scout == GameMgr.Battle.m_eKind ||
                   BattleMgr.BattleKind.Visit == GameMgr.Battle.m_eKind)
				{
	                if (GameMgr.Input.GetRaycast((InputMgr.s_LayerMaskStructure | InputMgr.s_LayerMaskCreature), false))
	                {
	                    Transform trf = GameMgr.Input.m_RaycastHit.transform;

	                    if (null != trf)
	                    {
	                        m_TouchStartObject = trf.GetComponent<ObjectBase>();
	                    }
	                }
	                else
	                {
	                    m_TouchStartObject = null;
	                }
				}
				break;
		}
	}

	/// <summary>
	/// Delta accumulates the whole drag. m_TouchMoveLength is its squared length divided by the
	/// screen width, times 100; for example, Delta (30, 40) on a 1000-pixel-wide screen gives 2500
	/// / 1000 * 100 = 250.
	/// </summary>
	public void On_TouchDown(Gesture gesture)
	{
		Delta += gesture.deltaPosition;

		m_TouchMoveLength = (Delta.sqrMagnitude / Screen.width * 100f);

		// While both the action time and the move length are below the tap thresholds, the touch
		// still counts as a tap and nothing moves.
		if (m_fTapCriticalTime > gesture.actionTime && m_fTabCriticalLength > m_TouchMoveLength)
		{
			return;
		}

		// LastDelta keeps the last nonzero motion for the flick. Time spent holding still goes
		// into m_fTouchStopTime, which cancels the flick on release once it reaches the tap time.
		if (0f != gesture.deltaPosition.sqrMagnitude)
		{
			LastDelta = gesture.deltaPosition;
		}
		else
		{
			m_fTouchStopTime += Time.smoothDeltaTime;
		}

		m_bFingerMoved = true;

		switch (m_StepCurr)
		{
			case Step.NormalMode:
			case Step.BuildMode:
			case Step.MapEditMode:
				if (1 != gesture.touchCount || m_bCameraMoved)
				{
					break;
				}

				// A drag moves a structure only if it is the selected object, the same one touched
				// first, not a gather structure, and BuildMgr accepts the move. m_TouchMoveObject
				// caches the hit so later frames skip the raycast.
				if (m_TouchMoveObject || GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskStructure, true))
				{
					if (null == m_TouchMoveObject)
					{
						Transform trf = GameMgr.Input.m_RaycastHit.transform;
						if (null == trf)
						{
							break;
						}
						m_TouchMoveObject = trf.GetComponent<ObjectBase>() as StructureBase;
					}

					if (null == m_TouchMoveObject ||
					   false == m_TouchMoveObject.Equals(GameMgr.ObjectSelector.SelectedObject))
					{
						break;
					}

					if (false == m_TouchMoveObject.Equals(m_TouchStartObject))
					{
						break;
					}

					if (GameMgr.Gather.IsContainsID((int)(ObjectType.STRUCTURE_GATHER), m_TouchMoveObject.m_Info._ID))
					{
						break;
					}

					// MoveStructure를 했으면..
					if (false == GameMgr.Build.MoveStructure(m_TouchMoveObject.m_Info._ID, false))
					{
						break;
					}

					// 카메라 잠금.
					// 건물 이동 상태로전환
					m_bCameraLock = true;
					// In map edit the mode stays and only the grid is shown. Otherwise the game
					// enters BuildMode, whose SetCurStep turns the grid on.
					if (false == IsMode(Step.MapEditMode))
					{
						SetCurStep(Step.BuildMode);
					}
					else
					{
						GameMgr.Terrain.SetGrid(true);
					}
				}
				else
				{
					m_TouchStartObject = null;
				}
				break;

			case Step.BattleMode:
				break;
		}

		if (m_bCameraLock || GameMgr.Tutorial.IsPlayTutorial())
		{
			return;
		}

		// Panning uses the gesture delta divided by the finger count, and it is skipped while the
		// camera is locked or a tutorial runs.
		UpdateCameraMove(gesture.deltaPosition / gesture.touchCount);
	}

	/// <summary>
	/// Ends a touch in three parts: a flick starts a slide, a tap selects or acts according to the
	/// mode, and in build or map-edit mode a structure move is finished. Drag state is then reset
	/// for the next touch.
	/// </summary>
	public void On_TouchUp(Gesture gesture)
	{
		if (m_bFingerMoved && false == m_bCameraLock && false == m_bTouchUp2 && 1 == gesture.touchCount && m_fTouchStopTime < m_fTapCriticalTime)		// 엄지로 종종 5, 6개의 손가락 인식이 되는 경우가 있어서 2개 이상이면 무시
		{

			m_bCameraSlide = true;
			m_fCameraSlideTime = 0;
			m_fTouchStopTime = 0;
			// The slide distance is 30% of the last finger motion.
			m_vCameraSlideDistance = (Vector3)(LastDelta * 0.3f);
			LastDelta = Vector2.zero;
            GameMgr.Build.SetLastBuiltPos();
        }

		switch (m_StepCurr)
		{
			case Step.NormalMode:
			case Step.MapEditMode:
                if (false == m_bFingerMoved && 1 == gesture.touchCount)
                {
					// Tapping the object that is already selected clears the selection. An object
					// is selected only when nothing was selected before, or when the lifted-on
					// object differs from the selection and matches the start object.
					bool isSameTouchUpDown = false;
					if (GameMgr.Input.GetRaycast((InputMgr.s_LayerMaskStructure | InputMgr.s_LayerMaskCreature), false))
					{
						Transform trf = GameMgr.Input.m_RaycastHit.transform;

						if (null != trf)
						{
							ObjectBase touchUpObject = trf.GetComponent<ObjectBase>();

							if (null != touchUpObject)
							{
								ObjectBase preSelected = GameMgr.ObjectSelector.SelectedObject;
								if (null == preSelected || (!preSelected.Equals(touchUpObject) && touchUpObject.Equals(m_TouchStartObject)))
								{
									isSameTouchUpDown = true;
								}
							}
						}
					}

                    // Selection, gather focus, worker focus and the map-edit panel are cleared
                    // before any new selection is applied.
                    GameMgr.ObjectSelector.Unselect();
                    GameMgr.Gather.OnSelected(null);
                    GameMgr.Worker.OnSelected(null);

					bool isMapEdit = IsMode(Step.MapEditMode);
					if (true == isMapEdit)
					{
						SelectStructureMapEditUI(null);
					}

					if (true == isSameTouchUpDown && null != m_TouchStartObject)
					{
						if (true == m_TouchStartObject.IsStructure())
						{
							GameMgr.ObjectSelector.Select(m_TouchStartObject);	// ObjectBase의 OnSelect()에서 Rule검사

							if (true == isMapEdit)
							{
								SelectStructureMapEditUI(m_TouchStartObject);
							}
						}

						// Owned objects are also routed: gather structures and monster or unique
						// creatures go to the gather manager, workers go to the worker manager,
						// and battle-alarm creatures select themselves.
						if (m_TouchStartObject.m_Own)
						{
							if (m_TouchStartObject.IsGatherStructure() || 
								m_TouchStartObject.IsMonsterCreature() ||
							   m_TouchStartObject.IsUniqueCreature())
							{
								GameMgr.Gather.OnSelected(m_TouchStartObject);
							}
							else if (m_TouchStartObject.IsWorkerCreature())
							{
								GameMgr.Worker.OnSelected(m_TouchStartObject);
							}
							else if (m_TouchStartObject.IsBattleAlarmCreature())
							{
								m_TouchStartObject.Select();
							}
						}
					}
                }

				break;
			
			case Step.BattleMode:
				if (false == m_bFingerMoved && 1 == gesture.touchCount)
				{
                    // pc 배틀
					switch(GameMgr.Battle.m_eKind)
					{
						// 정찰(복수) 모드일 경우
						case BattleMgr.BattleKind.Scout:
						case BattleMgr.BattleKind.Visit:
							bool isEqualTouchObject = false;
							// A scout or visit tap selects a structure only if the finger lifted
							// on the same structure it started on; any other tap clears the
							// selection.
							if(null != m_TouchStartObject && GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskStructure, false))
							{
								Transform trf = GameMgr.Input.m_RaycastHit.transform;
								if(null != trf)
								{
									ObjectBase touchUpStructure = trf.GetComponent<ObjectBase>();
									if(null != touchUpStructure && touchUpStructure.Equals(m_TouchStartObject))
									{
										isEqualTouchObject = true;
										GameMgr.ObjectSelector.Select(m_TouchStartObject);	// ObjectBase의 OnSelect()에서 Rule검사
									}
								}
							}
							if(false == isEqualTouchObject)
							{
								GameMgr.ObjectSelector.Unselect();
							}
							break;

						case BattleMgr.BattleKind.Normal: 
						case BattleMgr.BattleKind.Practice: 
							// During play, a tap is used in priority order: a selected race skill,
							// then the hero's skill in SkillSelect state, then dropping the
							// selected unit, which DEFENCE battles exclude.
							if (GameMgr.Battle.IsPlayBattleState())
							{
							    // 선택된 스킬이 있는 경우
							    if (GameMgr.ProcGame.m_BattleUI.m_SelectSkillTID != 0)
							    {
							        // SkillArea 를 터치한 경우
							        if (GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskTerrain, "Tag_SkillArea"))
							        {
							            // The race skill fires only on an object tagged as the
							            // skill area. Otherwise a notice is shown when
							            // IsCheckSkillMana passes.
							            GameMgr.Skill.UseRaceSkill(GameMgr.ProcGame.m_BattleUI.m_SelectSkillTID,
							                GameMgr.Input.m_RaycastHit.point);
							        }
							        else
							        {
							            // 마나값 표시하고 알림창.
										if (GameMgr.Skill.IsCheckSkillMana(GameMgr.ProcGame.m_BattleUI.m_SelectSkillTID))
								        {
									        GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_SKILLAREA_ERROR"));
									    }
							        }
							    }
							    // 영웅이 스킬 선택 상태 인 경우
							    else if (GameMgr.ProcGame.m_BattleUI.m_eHeroState == BattleUI.BattleHeroState.SkillSelect)
							    {
							        CreatureHero hero = GameMgr.Battle.m_BattleHero;
							        // 스킬 사용에 대한 조건
							        if (null == hero || hero.IsAttackDebuffState())
								        break;

							        // The hero's target point is the mouse position projected into
							        // the world at the camera's distance from the origin plane.
							        Vector3 enemyPosition =  Input.mousePosition;
									enemyPosition.z = -GameMgr.ProcGame.m_MainCamera.transform.position.z;
							        enemyPosition = GameMgr.ProcGame.m_MainCamera.ScreenToWorldPoint(enemyPosition);

							        // 스킬 사용이 가능 보건(스킬 범위, 스킬을 사용할 적이 Tag 비교)
							        ObjectBase Target = null;
							        if (GameMgr.Skill.CheckSkillUseTarget(enemyPosition, hero.m_HeroSkillData[0].UseType, out Target, hero))
							        {
							            SkillParam param = new SkillParam(SkillType.HeroActiveSkill);
							            param.m_SkillData = hero.m_HeroSkillData[0];
										param.m_SkillValueData = hero.m_HeroSkillValueData[0];
							            param.m_UsePos = GameMgr.Input.m_RaycastHit.point;
							            param.m_Target = Target;
							            hero.UseSkill(param);
							        }
							    }
							    // 선택된 드랍 크리처가 있을 경우
							    else if (GameMgr.ProcGame.m_BattleUI.IsSelectDropUnit() && GameMgr.ProcGame.m_eBattleType != BattleType.DEFENCE)
							    {
							        // DropArea를 터치한 경우
							        if (GameMgr.Input.GetRaycast(InputMgr.s_LayerMaskTerrain, "Tag_DropArea"))
							        {
							            Vector3 dest = GameMgr.Input.m_RaycastHit.point;
							            // The drop side comes from the hit object's name: "Front"
							            // wins over "Right", and any other name means Left.
							            BattleMgr.DropAreaType areaType = BattleMgr.DropAreaType.Left;
							            areaType = (GameMgr.Input.m_RaycastHit.transform.name.Contains("Right")) ? BattleMgr.DropAreaType.Right : areaType;
							            areaType = (GameMgr.Input.m_RaycastHit.transform.name.Contains("Front")) ? BattleMgr.DropAreaType.Front : areaType;
							            GameMgr.Battle.StartCoroutine(GameMgr.Battle.DropBattleCreature(dest, areaType));
							        }
							        else
							        {
							            GameMgr.Message.NoticeMessageUI(UIMgr.GetString("MSG_DROPAREA_ERROR"));
							        }
							    }
							}
						    break;

					default:
						break;
					} 
				}
                else if (1 != gesture.touchCount)
                {
	                GameMgr.ObjectSelector.Unselect();
				}
				break;

			case Step.BuildMode:
				break;
		}
		// 건물 이동 처리
		if (IsMode(Step.MapEditMode) || IsMode(Step.BuildMode))
		{
			// A tap without movement on a completed move puts the structure back. The move is then
			// marked complete, finalized if a structure was touched, and the camera unlocks.
			if(false == m_bFingerMoved && GameMgr.Build.m_bMoveComplete)
			{
				GameMgr.Build.MovePrevPosStructure(m_TouchStartObject);
			}
			GameMgr.Build.m_bMoveComplete = true;
			if (m_TouchStartObject)
			{
				GameMgr.Build.MoveStructureComplete();
			}

			m_TouchMoveObject = null;

			m_bCameraLock = false;
		}
		Delta = Vector2.zero;
		
		// m_bFingerMoved is reset only on single-finger releases, so lifting one finger of two
		// keeps the touch from being read as a tap.
		if (1 == gesture.touchCount)
		{
			m_bFingerMoved = false;
		}

		m_bCameraMoved = false;
	}

	/// <summary>
	/// Pinches set m_bFingerMoved so the release is not read as a tap. Pinch-in passes a negated
	/// delta, so UpdateCameraZoom raises the FOV.
	/// </summary>
	public void On_PinchIn(Gesture gesture)
	{
		if (m_bCameraLock)
		{
			return;
		}

		m_bFingerMoved = true;
			
		UpdateCameraZoom(-gesture.deltaPinch);
	}

	public void On_PinchOut(Gesture gesture)
	{
		if (m_bCameraLock)
		{
			return;
		}

		m_bFingerMoved = true;

		UpdateCameraZoom(gesture.deltaPinch);
	}
#endregion

    #region Field Properties
    // Camera
	public Camera m_MainCamera;
	public Transform m_trfMainCamera;
	public Camera m_FrontCamera;
	/// <summary>
	/// Local offset of the camera from its rig, captured in InitCamera. Move destinations and start
	/// positions are added to it.
	/// </summary>
	public Vector3 m_CameraBasePos;
	/// <summary>
	/// Set by zoom steps. On_TouchDown skips structure dragging while it is set, and On_TouchUp
	/// clears it.
	/// </summary>
	public bool m_bCameraMoved;
	public float m_fHUDScale;
	public float m_fHUDMenuScale;
	/// <summary>
	/// True while an FOV directing runs; zoom and pan input are ignored during that time.
	/// </summary>
	public bool m_bCameraDirect;
	bool m_bCameraMoveToPos;
	float m_fCameraMoveToPosTime;
	Vector3 m_CameraMoveToPos_Start;
	Vector3 m_CameraMoveToPos_Dest;
	bool m_bCameraSlide;
	float m_fCameraSlideTime;
	float m_fCameraSlideTimeMax;
	Vector3 m_vCameraSlideDistance;
	float m_fCameraMoveSpeed;
	float m_fCameraMoveSpeedScale;
	float m_fCameraWheelSpeed;
	/// <summary>
	/// The camera position rotated by minus the camera yaw; pan limits and clamps are evaluated in
	/// this frame.
	/// </summary>
	Vector3 m_CameraCheckPos;
	Vector3 m_CameraInterpolatedPos;
	bool m_bBattleCamMode;
	float m_fCameraBaseFOV;
	float m_fCameraMinimumFOV;
	float m_fCameraMaximumFOV;
	float m_fNormalCameraBaseFOV;
	float m_fNormalCameraMinimumFOV;
	float m_fNormalCameraMaximumFOV;
	float m_fBattleCameraBaseFOV;
	float m_fBattleCameraMinimumFOV;
	float m_fBattleCameraMaximumFOV;
	float m_fCameraMaximumFOVDirecting;
	const float m_StandardMinFOV = 5f;
	const float m_StandardMaxFOV = 30f;
	const float m_StandardMinHUD = 0.5f;
	const float m_StandardMaxHUD = 1f;
	/// <summary>
	/// HUD scale bounds computed in StartCameraFOVDirecting from the active FOV range and used by
	/// SetHUDScale.
	/// </summary>
	float m_HUDScaleMin;
	float m_HUDScaleMax;
	/// <summary>
	/// Per-axis drag scale: base resolution over actual resolution, times 0.2.
	/// </summary>
	Vector2 m_ScreenRatio;
	float m_fCameraDirectStartFOV;
	float m_fCameraDirectEndFOV;
	/// <summary>
	/// Progress of the FOV directing, running from its start value until it passes
	/// m_fCameraDirectTimeDest.
	/// </summary>
	float m_fCameraDirectTime;
	float m_fCameraFOVDirectingDuration;
	float m_fCameraMoveDirectingDuration;
	/// <summary>
	/// While set, the camera follows this object each frame instead of any MoveCameraToPos move.
	/// </summary>
	public ObjectBase m_CameraTargetBase;
	Coroutine m_CoInterpolateCamera;
	ColorCorrectionCurves m_ImageEffectColorCorrection;
	ContrastEnhance m_ImageEffectContrast;
	VignetteAndChromaticAberration m_ImageEffectVignette;
	public OnCameraDirectFinishedDelegate m_OnCameraDirectFinished;
	public OnCameraMoveFinishedDelegate m_OnCameraMoveFinished;
	public OnCameraMoved m_OnCameraMoved;

	float m_fCameraMoveToPosDuration = 1f;		// 원하는 지점 focus 연출 시간 
	/// <summary>
	/// Map pan limits as (min x, max x, min z, max z). m_CameraPosLimitCurrent is this rectangle
	/// widened by zoom, recomputed every frame.
	/// </summary>
	Vector4 m_CameraPosLimit = Vector4.zero;
	Vector4 m_CameraPosLimitCurrent = Vector4.zero;
	Vector3 m_CameraStartPos = Vector3.zero;
	Vector3 m_BattleCameraStartPos = Vector3.zero;
	/// <summary>
	/// Progress at which FOV directing ends; it is set back to 1 when each directing finishes.
	/// </summary>
	float m_fCameraDirectTimeDest = 1.0f;

    /// <summary>
    /// Starts locked. It is released when the first directing finishes, set while a structure is
    /// dragged, and cleared on release in build or map-edit mode.
    /// </summary>
    [HideInInspector]
    public bool m_bCameraLock = true;

    /// <summary>
    /// Finger motion accumulated since the touch started; it is reset on touch start and on
    /// release.
    /// </summary>
    public Vector2 Delta = Vector2.zero;

    /// <summary>
    /// Last nonzero per-frame motion, the flick that seeds the slide on release.
    /// </summary>
    Vector2 LastDelta = Vector2.zero;

    // Input
    float m_fTapCriticalTime;
	/// <summary>
	/// Tap distance threshold compared with m_TouchMoveLength.
	/// </summary>
	float m_fTabCriticalLength;
	bool m_bFingerMoved;

	float m_fTouchUp2Time;
	bool m_bTouchUp2;

	float m_fTouchStopTime;
	

    // Build
    public ObjectBase m_TouchStartObject;
    public ObjectBase m_TouchMoveObject;
    /// <summary>
    /// Squared drag length scaled by screen width, as computed in On_TouchDown.
    /// </summary>
    float m_TouchMoveLength;

    public enum SCameraType
    {
        Main,
        Map,
        Creature,
        Structure,
        Max,
    };

    // Structure
	[HideInInspector]
	public GameObject[] m_StructureSelectUI_Option = new GameObject[2];

	/// <summary>
	/// The state last set by Set3DUICameraShow with bMessageBox false. While it is false,
	/// message-box show requests are ignored.
	/// </summary>
	bool m_b3DUICameraShow = true;

	// Tool
	public bool m_ToolDamageMode;
	public bool m_ToolRaceSkillMode;
	public bool m_ToolHeroSkillMode;
	public bool m_ToolShowDamageMode;
#endregion

    #region Field

    [HideInInspector]
    public GameObject m_MainUIRoot;

    [HideInInspector]
	public Camera m_UICamera;             // 2D UI 카메라
    [HideInInspector]
	public Camera m_3DUICamera;           // 3D UI 카메라    
    [HideInInspector]
	public Camera m_UIEffectCamera;       // Effect UI 카메라    

    [HideInInspector]
	public Camera m_3DUICamera_Map;       // World 맵 3D UI 카메라
	[HideInInspector]
	Camera m_3DUICamera_Creature;         // 3D UI 카메라 
	[HideInInspector]
	Camera m_3DUICamera_Structure;        // 3D UI 카메라

    [HideInInspector]
    public GameObject m_HUDRoot;
    [HideInInspector]
    public GameObject m_Creature_Battle_Alarm;
    [HideInInspector]
    public GameObject m_Creature_Hp_Bar_S;
    [HideInInspector]
    public GameObject m_Creature_Hp_Bar_M;
    [HideInInspector]
    public GameObject m_Creature_Hp_Bar_L;
    [HideInInspector]
    public GameObject m_Structure_Hp_Bar_S;
    [HideInInspector]
    public GameObject m_Structure_Hp_Bar_M;
    [HideInInspector]
    public GameObject m_Structure_Hp_Bar_L;
    [HideInInspector]
    public GameObject m_Structure_Build_Bar;
    [HideInInspector]
    public GameObject m_Creature_Build_Bar;
    [HideInInspector]
    public GameObject m_BuildConfirmMenuUI;
	[HideInInspector]
	public GameObject m_StructureActionUI;
	[HideInInspector]
	public GameObject m_StructureFlagUI;
	[HideInInspector]
	public GameObject m_SkillTimer;
	[HideInInspector]
	public GameObject m_Structure_Notice_Mark;
	[HideInInspector]
	public GameObject m_IconEffect;
	[HideInInspector]
	public GameObject m_Structure_Hero_Icon;
	[HideInInspector]
	public GameObject m_Structure_Guild_Army;
	[HideInInspector]
	public GameObject m_Structure_Guild_Emblem;

	#region Structure Select UI

	[HideInInspector]
	public GameObject m_StructureSelectUIRoot;
	[HideInInspector]
	public GameObject m_StructureSelectUI_Name;
	[HideInInspector]
	public GameObject m_StructureSelectUI_Level;
	[HideInInspector]
	public GameObject m_StructureSelectUI_Boost;
	[HideInInspector]
	public GameObject m_StructureSelectUI_OneBtn;
	[HideInInspector]
	public GameObject m_StructureSelectUI_TwoBtn;
	[HideInInspector]
	public GameObject m_StructureSelectUI_ThreeBtn;
	[HideInInspector]
	public GameObject m_StructureSelectUI_FourBtn;
	#endregion

	#region UI
	[HideInInspector]
	public GameObject m_GameUIManagerRoot;
	[HideInInspector]
	public MainUI m_MainUI;
	[HideInInspector]
	public BattleUI m_BattleUI;
	[HideInInspector]
	public TooltipUI m_TooltipUI;
	[HideInInspector]
	public ChatUI m_ChatUI;
	[HideInInspector]
	public MapEditUI m_MapEditUI;
	[HideInInspector]
	public NoticeMsgAreaUI m_NoticeMsgAreaUI;
	[HideInInspector]
	public GatherHUD m_GatherHUD;
	[HideInInspector]
	public IconEffectUI m_IconEffectUI;
	[HideInInspector]
	public TimeShopUI m_TimeShopUI;
	[HideInInspector]
	public RewardBoxUI m_RewardBoxUI;
	[HideInInspector]
    public DevUI m_DevUI;
    /// <summary>
    /// While m_bFullScreenUIMode is true, the HUD root is kept hidden by SetFullScreenUIMode.
    /// </summary>
    [HideInInspector]
	public bool m_bFullScreenUIMode = false;
	#endregion
    #endregion

    #region Managers
    /// <summary>
    /// Manager components obtained on m_GO through UtilGameObject.GetComponentForce in Awake, and
    /// destroyed immediately and nulled in OnDestroy.
    /// </summary>
    public PcMgr _PcMgr;
    public SkillMgr _SkillMgr;
    public MoneyMgr _MoneyMgr;
    public BuildMgr _BuildMgr;
    public BattleMgr _BattleMgr;
    public GatherMgr _GatherMgr;
    public WorkerMgr _WorkerMgr;
    public GuildMgr _GuildMgr;
    public EventMgr _EventMgr;
	#endregion

	#region Steps
	/// <summary>
	/// Current interaction mode. SetCurStep toggles the terrain grid, and the touch handlers branch
	/// on it.
	/// </summary>
	public enum Step
	{
		NormalMode,
		BuildMode,
		BattleMode,
		WorldMapMode,
		MapEditMode,
		Max,
	}

	/// <summary>
	/// Holds Max until Awake sets NormalMode.
	/// </summary>
	public Step m_StepCurr = Step.Max;

	#region Proc obj
	/// <summary>
	/// Weather manager held as a plain object rather than a component; OnDestroy forwards its
	/// teardown.
	/// </summary>
	public WeatherMgr _WeatherMgr = new WeatherMgr();
	#endregion

	public bool IsMode(Step eStep)
	{
		return m_StepCurr == eStep;
	} 
	#endregion

	#region Mono & Life-cycle Methods
	//!< Object 최초 생성시 호출 됩니다. (Object당 한번씩만 호출 됩니다.)
	public override void Awake()
	{
		// Managers are obtained first, then the camera, input hooks and UI references are set up.
		// The UI fields filled by InitUIFrames are used later by LoadComplete.
		base.Awake();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;

		_PcMgr = UtilGameObject.GetComponentForce<PcMgr>(m_GO);
		_SkillMgr = UtilGameObject.GetComponentForce<SkillMgr>(m_GO);
		_MoneyMgr = UtilGameObject.GetComponentForce<MoneyMgr>(m_GO);
		_BuildMgr = UtilGameObject.GetComponentForce<BuildMgr>(m_GO);
		_BattleMgr = UtilGameObject.GetComponentForce<BattleMgr>(m_GO);
		_GatherMgr = UtilGameObject.GetComponentForce<GatherMgr>(m_GO);
		_WorkerMgr = UtilGameObject.GetComponentForce<WorkerMgr>(m_GO);
		_GuildMgr = UtilGameObject.GetComponentForce<GuildMgr>(m_GO);
		_EventMgr = UtilGameObject.GetComponentForce<EventMgr>(m_GO);
		

		m_StepCurr = Step.NormalMode;

		InitCamera();
		InitInput();
		InitUIFrames();
	}

	//!< Object 생성시 GameObject 의 Enable 이 true 인 경우 자동으로 Object 생성 시 1번 호출 됩니다. Initialize 함수를 직접 호출한 경우엔 매 호출마다 호출 됩니다.
	public override void Start()
	{
		base.Start();
	}

	//!< Object 파괴시 호출 됩니다. (Object 당 한번씩만 호출 됩니다.)
	public override void OnDestroy()
	{
		// Clears the UI camera's global drag-start and click callbacks before the game UI is
		// destroyed.
		UICamera.onDragStart = null;
		UICamera.onClick = null;

        GameMgr.UI.Destroy(ProcBase.Type.Game);

		// Weather
		_WeatherMgr.OnDestroy();
		_GatherMgr.UnloadLevel();
    
		GameMgr.Input.UnRegisterUICameraFromEasyTouch();
		GameMgr.Input.UnRegisterGameCameraFromEasyTouch();

		// The managers are destroyed immediately, and their fields are nulled below so this object
		// holds no destroyed references.
		UnityEngine.Object.DestroyImmediate(_PcMgr);
		UnityEngine.Object.DestroyImmediate(_SkillMgr);
		UnityEngine.Object.DestroyImmediate(_MoneyMgr);
		UnityEngine.Object.DestroyImmediate(_BuildMgr);
		UnityEngine.Object.DestroyImmediate(_BattleMgr);
		UnityEngine.Object.DestroyImmediate(_GatherMgr);
		UnityEngine.Object.DestroyImmediate(_WorkerMgr);
		UnityEngine.Object.DestroyImmediate(_GuildMgr);
		UnityEngine.Object.DestroyImmediate(_EventMgr);

		_PcMgr = null;
		_SkillMgr = null;
		_MoneyMgr = null;
		_BuildMgr = null;
		_BattleMgr = null;
		_GatherMgr = null;
		_WorkerMgr = null;
		_GuildMgr = null;
		_EventMgr = null;

		base.OnDestroy();
	}

	//!< 매 Frame마다 호출 됩니다.
	public override void Update()
	{
		// Per frame: input first, then directed camera motion, then the pan limits for the FOV
		// that motion produced.
		base.Update();

		UpdateInputPC();
		UpdateInput();
		UpdateCameraCustomMove();
		UpdateCameraPosLimit();
        AfterLoginTime += Time.smoothDeltaTime;
    }
    #endregion

    #region Init
	//!< Game Proc 로드 함수
	public override bool Load()
	{
		// Creates the player's own PC from the login data, loads the base map of the player's
		// race, and leaves the scene object inactive until LoadComplete.
		GameMgr.UI.CloseWaitIndicator();

		GameMgr.Terrain.LoadComplete();

		// PC 정보
		_PcMgr.CreatePcOwn(GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo, GameMgr.Proc.m_TempProcInfo.m_PacketPcDetailInfo);

		TableRaceData raceData = GameMgr.TableRace.Get(GameMgr.Proc.m_TempProcInfo.m_PcBaseInfo._Race);
		TableMapData mapData = GameMgr.TableMap.Get(raceData.BaseMapTID);
		GameMgr.PcOwn.Load(mapData);

		m_GO.SetActive(false);

		return true;
	}

	//!< Game Proc Load Complete 함수
	public override bool LoadComplete()
	{
		// 초기 변수 
		GameMgr.Proc.m_TempProcInfo.m_LoginComplete = false;

        // 각 프로세스 마다 튜토리얼 상태 초기화
        GameMgr.Tutorial.RestartTutorial();

		// Activates the scene, starts the intro zoom in normal camera mode, plays the town music,
		// initialises town content, opens the main and chat UI, and sends the initial data
		// requests. The layout request goes out only when the player has usable layouts, the guild
		// requests only for guild members, and the hero request list only when that content option
		// is on.
		m_GO.SetActive(true);

		StartCameraFOVDirecting(false);

		// 사운드
		TableMapData tableMap = GameMgr.PcOwn.m_TableMapData;
		GameMgr.Sound.PlayBGM(tableMap.TownBGM.ToLower(), tableMap.TownBGM_Volume);

		// 컨텐츠
		GameMgr.PcOwn.InitStructureCount();		// 건물목록 (특수건물의 레벨 설정이 필요함)
		GameMgr.PcOwn.DivideMoneyToBank();		// 금 보관처리
		GameMgr.PcOwn.UpdateMovableTargetList();// 이동 가능한 타겟 세팅 초기화
		GameMgr.PcOwn.InitStructureLayout();	// 창고 건물 배치정보 초기화
		_GatherMgr.LoadComplete();

		// UI 오픈
		m_MainUI.Open();
		m_ChatUI.Open();

		// 로딩완료하고 리스트 받으면서 출력
		GameMgr.Network.SendPcBuffList(ServerType.MAX);
		// 로딩완료하고 리스트 받으면서 출력
		GameMgr.Network.SendHeroList((int)ServerType.MAX);
		// 튜토리얼 중간 부터 game을 가는 경우가 있기 때문에 상시 호출 해준다.
		if (false == GameMgr.Tutorial.m_bReceiveTutorialList)
		{
			GameMgr.Network.SendTutorialList((int)ServerType.MAX);
		}
		GameMgr.Network.SendAchieveInfoAll((int)ServerType.MAX);
		GameMgr.Network.SendDailyQuestAllReq((int)ServerType.MAX);
		GameMgr.Network.SendSpawnSlotAll((int)ServerType.MAX);
		GameMgr.Network.SendMailListInfo((int)ServerType.MAX);

		// 기본 건물 배치 목록이 없는 경우에는 캐릭터 선택창의 로비씬을 진입한 시점에서 서버로부터 받은 배치가 있으므로, 별도로 요청하지 않는다.
		if (0 < GameMgr.PcOwn.m_UsableStructureLayoutCnt)
		{
			GameMgr.Network.SendStructureLayoutInfo((int)ServerType.MAX);
		}

		if (GameMgr.Guild.IsGuildMember())
		{
			GameMgr.Network.SendGuildWarRewardInfo((int)ServerType.MAX);
			GameMgr.Network.SendGuildRaidRewardInfo(ServerType.MAX);
			GameMgr.Guild.SendNeedGuildPackets();
		}

		GameMgr.Network.SendUniqueCreatureInfo((int)ServerType.MAX);
		GameMgr.Network.SendWorkerDonateInfo((int)ServerType.MAX);
		GameMgr.Network.SendPcRank((int)ServerType.MAX);
		GameMgr.Network.SendBattleSearchInfo((int)ServerType.MAX);
		GameMgr.Network.SendFreeBoxInfo((int)ServerType.MAX, (byte)FreeBoxInfoType.FREE_BOX_INFO_COUNT);
		GameMgr.Network.SendWorkerObjList((int)ServerType.MAX);

		bool ValueBool = System.Convert.ToBoolean(GameMgr.GameOption.GetContentsOption((int)ServerContents.HERO_SKILL_UPGRADE));
		if (true == ValueBool)
		{
			GameMgr.Network.SendHeroRequestList(ServerType.MAX);

		}		
		GameMgr.Network.SendBattleOccupationInfoAll((int)ServerType.MAX);
		GameMgr.Network.SendBattleTargetList((int)ServerType.MAX);
		GameMgr.Proc.m_TempProcInfo.m_RequestPcInfoList = true;
		GameMgr.Network.SendPcList((int)ServerType.MAX);

		// 로그인 완료
		GameMgr.Indicator.SendIndicator(IndicatorType.Funnel, (byte)EventMap.EFunnel.LOGIN, GameMgr.Auth.GetLoginTypeString());
		GameMgr.IAP.CheckBackup();
		GameMgr.WebView.ShowWebPage(StoveSDK.StoveLaunchUI.GameGuide);

		return true;
	} 

	void InitUIFrames()
	{
		// Binds the HUD frames and UI panels found under "UI Root". Without that object it returns
		// at once, and every field set in this method stays null.
		m_MainUIRoot = GameObject.Find("UI Root");
		if (null == m_MainUIRoot)
		{
			return;
		}

		GameObject managerRoot = m_MainUIRoot.transform.Find("Manager").gameObject;
		GameMgr.UI.m_AnchorScript = managerRoot.GetComponent<AnchorScript>();
		m_GameUIManagerRoot = managerRoot.transform.Find("Game").gameObject;
		m_HUDRoot = managerRoot.transform.Find("HUD").gameObject;
		GameMgr.UI.UpdateLocalization(Localization.language, m_HUDRoot, true);
		m_HUDRoot.SetActive(true);
		UIMgr.AddButtonEffectToAllChildren(m_HUDRoot.transform);

		// HUD
		GameMgr.UI.SetHUDSubFrame(ref m_Creature_Battle_Alarm, m_HUDRoot, "CreatureBattleAlarm", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Creature_Hp_Bar_S, m_HUDRoot, "CreatureHPBarS", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Creature_Hp_Bar_M, m_HUDRoot, "CreatureHPBarM", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Creature_Hp_Bar_L, m_HUDRoot, "CreatureHPBarL", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Hp_Bar_S, m_HUDRoot, "StructureHPBarS", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Hp_Bar_M, m_HUDRoot, "StructureHPBarM", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Hp_Bar_L, m_HUDRoot, "StructureHPBarL", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Build_Bar, m_HUDRoot, "StructureBuildBar", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Creature_Build_Bar, m_HUDRoot, "CreatureBuildBar", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Guild_Army, m_HUDRoot, "StructureGuildArmy", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Notice_Mark, m_HUDRoot, "StructureNoticeMark", false);
		GameMgr.UI.SetHUDSubFrame(ref m_IconEffect, m_HUDRoot, "IconEffect", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureActionUI, m_HUDRoot, "StructureActionBtn", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureFlagUI, m_HUDRoot, "StructureGuildRaidFlagBtn", false);
		GameMgr.UI.SetHUDSubFrame(ref m_BuildConfirmMenuUI, m_HUDRoot, "StructureBuildConfirmMenu", false);
		GameMgr.UI.SetHUDSubFrame(ref m_SkillTimer, m_HUDRoot, "SkillTimer", false);

		// Structure Select UI
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUIRoot, m_HUDRoot, "StructureSelectMenu", true);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_Name, m_StructureSelectUIRoot, "NameText", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_Level, m_StructureSelectUIRoot, "LevelText", false);
		// The option frames are named Option1 and Option2, one per array slot.
		for (int i = 0; i < m_StructureSelectUI_Option.Length; i++)
		{
			GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_Option[i], m_StructureSelectUIRoot, string.Format("Option{0}", i + 1), false);
		}
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_Boost, m_StructureSelectUIRoot, "BoostMenu", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_OneBtn, m_StructureSelectUIRoot, "OneBtn", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_TwoBtn, m_StructureSelectUIRoot, "TwoBtn", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_ThreeBtn, m_StructureSelectUIRoot, "ThreeBtn", false);
		GameMgr.UI.SetHUDSubFrame(ref m_StructureSelectUI_FourBtn, m_StructureSelectUIRoot, "FourBtn", false);

		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Hero_Icon, m_HUDRoot, "StructureHeroIcon", false);
		GameMgr.UI.SetHUDSubFrame(ref m_Structure_Guild_Emblem, m_HUDRoot, "StructureGuildEmblem", false);

		m_GatherHUD = new GatherHUD();
		m_GatherHUD.Init(m_HUDRoot);

		// UI
		GameMgr.UI.m_UIRoot = m_MainUIRoot.transform.Find("Manager/Game").gameObject;
		GameMgr.UI.UpdateLocalization(Localization.language, GameMgr.UI.m_UIRoot, true);

		m_MainUI = GameMgr.UI.Get("UIMain") as MainUI;
		m_BattleUI = GameMgr.UI.Get("UIBattle") as BattleUI;
		m_TooltipUI = GameMgr.UI.Get("UITooltip") as TooltipUI;
		m_ChatUI = GameMgr.UI.Get("UIChat") as ChatUI;
		m_MapEditUI = GameMgr.UI.Get("UIMapEdit") as MapEditUI;
		m_NoticeMsgAreaUI = GameMgr.UI.Get("UINoticeMsgArea") as NoticeMsgAreaUI;
		m_TimeShopUI = GameMgr.UI.Get("UITimeShop") as TimeShopUI;
		m_RewardBoxUI = GameMgr.UI.Get("UIRewardBox") as RewardBoxUI;

		// UI 카메라
		m_UICamera = m_MainUIRoot.transform.Find("Camera").GetComponent<Camera>();
		m_3DUICamera_Map = m_MainUIRoot.transform.Find("3D Camera_Map").GetComponent<Camera>();
		m_3DUICamera_Creature = m_MainUIRoot.transform.Find("3D Camera_Creature").GetComponent<Camera>();
		m_3DUICamera_Structure = m_MainUIRoot.transform.Find("3D Camera_Structure").GetComponent<Camera>();
		m_UIEffectCamera = m_MainUIRoot.transform.Find("UI Camera_Effect").GetComponent<Camera>();

		UtilGameObject.SetActive(m_3DUICamera_Map.gameObject, false);
		m_3DUICamera_Creature.gameObject.SetActive(false);
		m_3DUICamera_Structure.gameObject.SetActive(false);

		m_IconEffectUI = new IconEffectUI(m_IconEffect, m_MainUI);

		// The creature and structure preview cameras are shifted for the screen aspect (see
		// Set3DUICameraPos).
		Set3DUICameraPos(SCameraType.Creature, 160f, 70f);
		Set3DUICameraPos(SCameraType.Structure, 75f, 16f);

		m_DevUI = GameMgr.UI.Get("UIDev") as DevUI;
		m_DevUI.Open();
	}
	#endregion

	// Step 특정 함수
	public void SetCurStep(Step step)
	{
		// MapEditMode and Max leave the grid as it was.
		m_StepCurr = step;

		switch (m_StepCurr)
		{
            case Step.NormalMode:
			case Step.BattleMode:
			case Step.WorldMapMode:
				GameMgr.Terrain.SetGrid(false);		// 그리드 Off		
				break;

			case Step.BuildMode:
				GameMgr.Terrain.SetGrid(true);		// 그리드 On
				break;
		}
	}


	// 전투 함수
    public void StartBattleMode(BattleMgr.BattleKind kind)
    {
		// BattleMgr is started first. Battle music plays only for Normal battles, so scout, visit,
		// replay and practice keep the current music. The opponent's buffs are refreshed last.
		_BattleMgr.StartBattle(kind);

		// 사운드
		if (BattleMgr.BattleKind.Normal == kind)			// 전투
		{
			TableMapData tableMap = GameMgr.PcOther.m_TableMapData;
			GameMgr.Sound.PlayBGM(tableMap.BattleBGM.ToLower(), tableMap.BattleBGM_Volume);
		}

		// 대상 pc Buff정보 refresh
		GameMgr.PcOther.RefreshBuffInfo();
	}

	public void EndBattleMode()
	{
		_BattleMgr.CloseBattle();

		// 사운드
		TableMapData tableMap = GameMgr.PcOwn.m_TableMapData;
		GameMgr.Sound.PlayBGM(tableMap.TownBGM.ToLower(), tableMap.TownBGM_Volume);
	}

	// PcOther 관련
	public void ResetPcOther()
	{
		// Clears and drops the opponent manager; a second call finds it null and does nothing.
		if (null != _PcMgr._PcOtherMgr)
		{
			_PcMgr._PcOtherMgr.Clear();
			_PcMgr._PcOtherMgr = null;
		}
	}

	public void SelectWeather(WeatherMgr.Type type)
	{
		_WeatherMgr.SelectWeather(type);
	}

	/// <summary>
	/// PC Logout 을 하기전 각 컨텐츠들 데이트를 초기화 해줌
	/// </summary>
	public void PcLogOut()
	{
		// 건물 이동이 걸려 있을경우 제거 해줌
		if (null != GameMgr.Build)
			GameMgr.Build.CancelBuild();

		// 채집관련 이펙트 제거
		if (null != GameMgr.Effect)
			GameMgr.Effect.ClearEffect();

		// 길드 클리어
		if(null != GameMgr.Guild)
			GameMgr.Guild.ClearGuildArmy();

		// 튜토리얼 초기화
		GameMgr.Tutorial.PcLogOut();

		// 임시 Proc 정보 초기화
		GameMgr.Proc.InitTempProcInfo();
	}

    /// <summary>
    /// Offsets a preview camera according to where the screen aspect lies between 16:9 and 4:3.
    /// Only Creature and Structure are handled; for any other type UICamera stays null.
    /// </summary>
    void Set3DUICameraPos(SCameraType ui3DCamera, float deltaX, float deltaY)
    {
        Camera UICamera = null;

        switch (ui3DCamera)
        {
            case SCameraType.Creature:
                UICamera = m_3DUICamera_Creature;
                break;

            case SCameraType.Structure:
                UICamera = m_3DUICamera_Structure;
                break;
        }

        Vector3 pos = UICamera.transform.localPosition;

        // The factor is (screen rate - 16:9 rate) / (4:3 rate - 16:9 rate). At 16:9 it is 0 and
        // the camera stays put; at 4:3 it is 1 and the full deltaX and deltaY are subtracted.
        float ActiveWhell = GlobalValue.s_Screen_4x3_RateDelta - GlobalValue.s_Screen_16x9_RateDelta;
		float ScreenWheel = GameMgr.Perfomance.GetScreenRateDelta() - GlobalValue.s_Screen_16x9_RateDelta;
        float FinalDeltaX = pos.x - ScreenWheel / ActiveWhell * deltaX;
        float FinalDeltaY = pos.y - ScreenWheel / ActiveWhell * deltaY;

        UICamera.transform.localPosition = new Vector3(FinalDeltaX, FinalDeltaY, pos.z);
    }

    /// <summary>
    /// Maps a camera type to its camera; Max yields null.
    /// </summary>
    public Camera GetCamera(SCameraType cameraType)
    {
        Camera UICamera = null;

        switch(cameraType)
        {
            case SCameraType.Main:
                UICamera = m_MainCamera;
                break;

            case SCameraType.Map:
                UICamera = m_3DUICamera_Map;
                break;

            case SCameraType.Creature:
                UICamera = m_3DUICamera_Creature;
                break;

            case SCameraType.Structure:
                UICamera = m_3DUICamera_Structure;
                break;
        }

        return UICamera;
    }

    /// <summary>
    /// At most one of the creature and structure preview cameras is active. Any other type turns
    /// both off and leaves m_3DUICamera null.
    /// </summary>
    public void Set3DUICameraMode(SCameraType ui3DCamera)
	{
		// 모든 UI 카메라 Off
		UtilGameObject.SetActive(m_3DUICamera_Creature.gameObject, false);
		UtilGameObject.SetActive(m_3DUICamera_Structure.gameObject, false);

		m_3DUICamera = null;
		// UI Camera 결정

		switch (ui3DCamera)
		{
		case SCameraType.Creature:
			m_3DUICamera = m_3DUICamera_Creature;
			break;

		case SCameraType.Structure:
			m_3DUICamera = m_3DUICamera_Structure;
			break;
		}

		// 결정된 UI 카메라 On
		if (null != m_3DUICamera)
		{
			UtilGameObject.SetActive (m_3DUICamera.gameObject, true);
		}
	}

	/// <summary>
	/// 3D UI  On/Off
	/// </summary>
	/// <param name="bShow"></param>
	public void Set3DUICameraShow(bool bShow, bool bMessageBox = true)
	{
        // Calls with bMessageBox false record the wanted state. Calls with it true can always hide
        // the camera, but cannot show it while the recorded state is hidden.
        if (false == bMessageBox)
        {
            m_b3DUICameraShow = bShow;
        }
        else if(false == m_b3DUICameraShow && bShow)
        {
            return;
        }

        if (null != m_3DUICamera)
		{
			m_3DUICamera.gameObject.SetActive(bShow);
		}
	}

	/// <summary>
	/// 전방 아이콘(선전포고, 전우의 함성) 표시 팝업
	/// </summary>
	/// <param name="param"></param>
	public void ShowIconEffectUI(IconEffectParam param)
	{
		if (null != m_IconEffectUI)
		{
			m_IconEffectUI.Show(param);
		}
	}

    #region Battle UI

    /// <summary>
    /// 전투 준비 모드 UI를 연다.
    /// </summary>
    public void OpenBattleUI(BattleMgr.BattleKind eKind, long uTargetID = 0)
    {
        // Main and chat UI close for every kind. Replay opens a separate replay panel instead of
        // the battle UI, and scout also puts MainUI into scout mode.
        m_MainUI.Close();
        m_ChatUI.Close();
        switch (eKind)
        {
            case BattleMgr.BattleKind.Normal:
			case BattleMgr.BattleKind.Visit:
			case BattleMgr.BattleKind.Practice:
                m_BattleUI.SetBattleUIMode(eKind);
				m_BattleUI.Open();
                break;

            case BattleMgr.BattleKind.Scout:
				m_BattleUI.SetBattleUIMode(eKind);
				m_BattleUI.Open();
				m_MainUI.SetScoutMode(true);
                break;

            case BattleMgr.BattleKind.Replay:
                m_BattleUI.Close();

				GameMgr.UI.Open("UIBattleReplay");

                break;
        }
    }

    /// <summary>
    /// 전투 준비 모드 UI를 닫는다.
    /// </summary>
	public void CloseBattleUI()
	{
		// Reverses OpenBattleUI according to BattleMgr's current kind: scout mode is turned off
		// and the main and chat UI reopen first.
		m_MainUI.SetScoutMode(false);
		m_MainUI.Open();
		m_ChatUI.Open();
		switch (GameMgr.Battle.m_eKind)
		{
		case BattleMgr.BattleKind.Normal:
		case BattleMgr.BattleKind.Scout:
		case BattleMgr.BattleKind.Visit:
			m_BattleUI.Close();
			break;
		case BattleMgr.BattleKind.Replay:
			GameMgr.UI.Close("UIBattleReplay");
			break;
		}
	}
	#endregion

	/// <summary>
	/// 업적 팝업 리스트 갱신
	/// </summary>
	public void RefreshAchievePopup()
    {
        if (null != m_MainUI)
        {
            m_MainUI.RefreshAchievePopup();
        }
    }

    public void RefreshNewMailPopup()
	{
		if (null != m_MainUI)
		{
			m_MainUI.RefreshNewMailPopup();
		}
	}

    #region Cash Shop UI

    public void OpenCashshopUI(bool lackCash = true, bool showCashTab = true)
    {
        // With lackCash set, a message box offers the shop, and its button reopens it through
        // MsgCB_OpenCashShop with lackCash false. showCashTab selects tab argument -1 instead of
        // 0.
        if (lackCash)
        {
			MessageBox.Param param = new MessageBox.Param(UIMgr.GetString("MSG_BOX_TITLE_BUYGEM"), UIMgr.GetString("MSG_BUYCASH_CONTENT"), null);
            param += new MessageBox.ButtonInfo(MsgCB_OpenCashShop, UIMgr.GetString("MSG_BUYCASH_BTN"));
			GameMgr.Message.MessageBoxUI(param);
        }
        else
        {
			CashShopUI cashUI = GameMgr.UI.Get("UICashShop") as CashShopUI;
			if (null != cashUI)
			{
				cashUI.CheckOpen(showCashTab ? -1 : 0);
			}
        }
    }

    void MsgCB_OpenCashShop(Dictionary<MessageMgr.ParamType, object[]> _param = null)
    {
        OpenCashshopUI(false);
    }
    #endregion

    /// <summary>
    /// 유저에게 알려야 할 알림 메시지가 있다면 출력한다.
    /// </summary>
    public void OpenNoticeMsgAreaUI(string msg)
    {
		// The message is set before the panel opens, so the panel shows the new text.
		if (null != m_NoticeMsgAreaUI)
		{
			m_NoticeMsgAreaUI.UpdateMsg(msg);
		}

		GameMgr.UI.Open("UINoticeMsgArea");
    }

    public void OpenBattleLibraryUI(BattleType type, bool existReplay, bool reported, long sharerNo = -1)
	{
	}

    public void SelectStructureMapEditUI(ObjectBase selected)
    {
		if (null != m_MapEditUI)
		{
			m_MapEditUI.SelectStructure(selected);
		}
    }

    #region Gem Terrain UI

	public void OpenTimeShop(ShopType eShopType)
	{
		m_TimeShopUI.Open(eShopType);
	}

    #endregion

    /// <summary>
    /// 랜덤 박스 보상 UI 오픈
    /// </summary>
    /// <param name="battleType"></param>
    public void OpenRewardBoxUI(BattleType battleType)
    {
        m_RewardBoxUI.Open(battleType);
    }

	/// <summary>
	/// 팝업 UI 닫았을 때 풀스크린 UI  실행
	/// </summary>
	public void SetFullScreenUIMode(bool bFullScreenUIMode)
	{
		m_bFullScreenUIMode = bFullScreenUIMode;

		// The HUD is kept opposite to full-screen mode and toggled only when its state currently
		// matches it; for example, entering full screen with an active HUD hides the HUD.
		if (null != GameMgr.ProcGame.m_HUDRoot && GameMgr.ProcGame.m_HUDRoot.activeSelf == m_bFullScreenUIMode)
		{
			GameMgr.ProcGame.m_HUDRoot.SetActive(!m_bFullScreenUIMode);
		}
	}

    /// <summary>
    /// Accumulated in Update from smoothed frame time.
    /// </summary>
    public float AfterLoginTime { get; set; }
}
