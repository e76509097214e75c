/*
 * Runs a timed shop screen that has one free-box slot and up to four paid slots. Open shows the
 * frame and asks the server for shop data. The replies arrive through ShopInit (slot contents and
 * the refresh countdown) and FreeBoxInit (free-box counters). Both first look up the table row for
 * the player's race and hall level, and stop if no row matches. UpdateTimer is called from outside
 * and counts the stored seconds down by one per call. A slot click passes through
 * OpenShopBuyPopup's fund and storage checks to SendShopBuy. UpdateItemState then shows the
 * purchase through the same reward-popup coroutine that free boxes use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeShopUI : WrapUIBase
{
	/// <summary>
	/// Both the number of slot objects resolved in Awake and the upper limit on slots that ShopInit
	/// fills.
	/// </summary>
	const byte SHOP_MAX_SLOT = 4;

	// 상점 테이블 정보
	public TableShopData m_TableShopData { get; private set; }

	GameObject m_ScreenArea;

	// 무료 상자열기 슬롯
	GameObject m_FreeBoxFrame;
	UILabel m_FreeBoxCount;
	UIButton m_FreeBoxOpenButton;
	UILabel m_FreeBoxCoolTime;

	// 상점 리스트
	GameObject m_ShopFrame;
	UILabel m_TitleText;

	GameObject m_RefreshButton;

	UILabel m_ShopRemainTime;

	GameObject[] m_ShopSlotItem = new GameObject[SHOP_MAX_SLOT];

	GameObject m_BackPanel;

	// 무료상자 
	uint m_uFreeBoxRefreshRemainTime;
	/// <summary>
	/// Seconds left before the next free open is allowed. Zero means a box can be opened, provided
	/// free opens remain.
	/// </summary>
	uint m_uFreeBoxCoolTime;
	/// <summary>
	/// Free opens already used. It is compared against the table's FreeBoxOpenedMaxCount.
	/// </summary>
	uint m_uFreeBoxPickedUpCount;

	// 새로고침
	uint m_uShopRefreshRemainTime;

	// 슬롯 정보
	ShopSlotInfo[] m_slotInfos;

	// 구매하려는 슬롯 인덱스
	byte m_SelectedSlotIndex;

	// 무료 상자 연출 중
	bool m_bWaitFreeBoxReward;

	// 보상 수령 시 돈 오버플로우 여부
	bool m_bMoneyOverflow;

	// 현재 상점 상태
	ShopType m_eCurShopType = ShopType.TimeShop;

	/// <summary>
	/// Resolves child objects by hierarchy path. If any path is renamed, Find returns null and the
	/// chained call throws.
	/// </summary>
	void Awake()
	{
		Init( "UITimeShop", false );

		m_ScreenArea = m_Transform.Find( "ScreenArea" ).gameObject;

		m_FreeBoxFrame	    = m_ScreenArea.transform.Find( "FreeBoxFrame" ).gameObject;
		m_FreeBoxCount 		= m_FreeBoxFrame.transform.Find( "FreeBox/Count" ).GetComponent<UILabel>();
		m_FreeBoxOpenButton = m_FreeBoxFrame.transform.Find( "FreeBox/Button" ).GetComponent<UIButton>();
		m_FreeBoxCoolTime   = m_FreeBoxFrame.transform.Find( "FreeBox/RemainTime" ).GetComponent<UILabel>();

		m_ShopFrame			= m_ScreenArea.transform.Find( "ShopFrame" ).gameObject;
		// Object names are 1-based, so ShopSlot_1 to ShopSlot_4 fill indices 0 to 3.
		for( int i = 0; i < SHOP_MAX_SLOT; ++i )
			m_ShopSlotItem[i] = m_ShopFrame.transform.Find( string.Format( "ShopSlot_{0}", i+1 ) ).gameObject;

		m_RefreshButton     = m_ShopFrame.transform.Find( "RemainTime/Icon" ).gameObject;
		m_ShopRemainTime    = m_ShopFrame.transform.Find( "RemainTime/Time" ).GetComponent<UILabel>();

		m_TitleText		    = m_ScreenArea.transform.Find( "Title/Text" ).GetComponent<UILabel>();

		m_BackPanel         = m_ScreenArea.transform.Find( "BackPanel" ).gameObject;
	}

	public override void InitData()
	{
		base.InitData();
	}

	/// <summary>
	/// The first byte sent is always TimeShop, and the second selects the variant. ShopInit closes
	/// the wait indicator after it has filled the slots.
	/// </summary>
	public void Open(ShopType eShopType)
	{
		GameMgr.UI.Open( m_Name );

		// 상점 프레임만 보이도록
		m_ShopFrame.SetActive( true );

		m_eCurShopType = eShopType;

		GameMgr.UI.OpenWaitIndicator();
		GameMgr.Network.SendShopOpen( (byte)ShopKind.TimeShop, (byte)m_eCurShopType );
	}

	/// <summary>
	/// Does nothing until CheckShopTable has stored a table row.
	/// </summary>
	public void UpdateTimer()
	{
		if( m_TableShopData == null )
			return;

		// 리플레시 시간
		if( m_uShopRefreshRemainTime == 0 )
		{
			m_ShopRemainTime.text = UIMgr.GetString( "MSG_TIMESHOP_NEEDUPDATE_REMAINTIME" );
		}
		else
		{
			// The post-decrement shows the current value and then lowers it. A value of 2 shows 2
			// seconds, then 1 on the next call; at 0 the "needs update" text appears instead.
			m_ShopRemainTime.text = UIMgr.SecToTimeText( m_uShopRefreshRemainTime-- );
		}
		
		
		// 무료열기 카운트
		if( m_uFreeBoxPickedUpCount >= m_TableShopData.FreeBoxOpenedMaxCount )
		{
			// 자유열기 모두 소진
			if( m_uFreeBoxRefreshRemainTime == 0 )
			{
				// 상자 초기화됨 - 상점 초기화 요청
				GameMgr.UI.OpenWaitIndicator();
				GameMgr.Network.SendShopOpen( (byte)ShopKind.TimeShop, (byte)m_eCurShopType );
				// The MaxValue sentinel keeps this branch from re-sending the request on every
				// tick. FreeBoxInit later overwrites the value with the server's figure.
				m_uFreeBoxRefreshRemainTime = uint.MaxValue;
			}
			else
			{
				m_FreeBoxCoolTime.text = UIMgr.GetString( "MSGV_COMMON_NUMBER_COLON", UIMgr.GetString( "&(UI_DAILYQUEST_INIT_REMAINTIME)" ), UIMgr.SecToTimeText( m_uFreeBoxRefreshRemainTime-- ) );
			}
		}
		else if( m_uFreeBoxCoolTime == 0 )
		{
			// 열 수 있는 상자
			if( m_FreeBoxCoolTime.gameObject.activeSelf == true )
				m_FreeBoxCoolTime.gameObject.SetActive( false );
			
			// Re-enables the button only on the transition, so the main UI popup is refreshed once
			// rather than on every tick.
			if( m_FreeBoxOpenButton.enabled == false )
			{
				m_FreeBoxOpenButton.enabled = true;
				m_FreeBoxOpenButton.SetState( UIButtonColor.State.Normal, true );
				GameMgr.ProcGame.m_MainUI.RefreshFreeOpenEnablePopup();
			}
		}
		else if( m_FreeBoxCoolTime.gameObject.activeSelf == false )
		{
			// 상자가 쿨타임 돌고 있는 중
			m_FreeBoxCoolTime.gameObject.SetActive( true );
		}
		else
		{
			m_FreeBoxCoolTime.text = UIMgr.GetString( "MSG_TIMESHOP_NEXTTIME", UIMgr.SecToTimeText( m_uFreeBoxCoolTime-- ) );
		}
	}

	/// <summary>
	/// Pay types not listed here leave the sprite unchanged.
	/// </summary>
	void SetIconByPayType( ref UISprite iconSprite, ShopPriceType payType, uint kind )
	{
		switch( payType )
		{
			case ShopPriceType.RefreshItemPC : GameMgr.Icon.SetIcon( iconSprite, IconResourceKind.GemPC, 0 ); break;
			case ShopPriceType.Gold: GameMgr.Icon.SetIcon( iconSprite, IconResourceKind.Gold, (int)kind ); break;
			// The rune icon is chosen as RuneFire, and kind passes the specific rune index.
			case ShopPriceType.Rune: GameMgr.Icon.SetIcon( iconSprite, IconResourceKind.RuneFire, (int)kind ); break;
			case ShopPriceType.BattleStone: GameMgr.Icon.SetIcon( iconSprite, IconResourceKind.BattleStone, 0 ); break;
		}
	}

	// 결제금액 리턴
	ulong GetAmountByPayType( ShopPriceType payType, ShopSlotInfo ssInfo )
	{
		ulong amount = 0;
		switch( payType )
		{
		case ShopPriceType.RefreshItemPC:
			amount = GameMgr.PcOwn.PcCash;
			break;
		case ShopPriceType.Gold:
			amount = GameMgr.PcOwn.CurrentMoney[ssInfo._PayKind];
			GameMgr.Money.IsHavingEnoughMoney( ssInfo._PayValue, (int)ssInfo._PayKind );
			break;
		case ShopPriceType.Rune:
			amount = GameMgr.PcOwn.CurrentRune[ssInfo._PayKind];
			break;
		case ShopPriceType.BattleStone:
			amount = GameMgr.PcOwn.CurrentBattleStone[0];
			break;
		}
		return amount;
	}

	/// <summary>
	/// True when the reset countdown has reached 0, or when the cooldown is over and opens remain.
	/// For example, a max of 3 with 2 used and a cooldown of 0 returns true.
	/// </summary>
	public bool IsFreeBoxEnable()
	{
		if( m_TableShopData == null )
			return false;
		
		if( m_uFreeBoxRefreshRemainTime == 0 || ( m_uFreeBoxCoolTime == 0 && m_TableShopData.FreeBoxOpenedMaxCount > m_uFreeBoxPickedUpCount ) )
			return true;
		
		return false;
	}

	/// <summary>
	/// Replaces all three counters with the server's values and redraws the button, labels and main
	/// UI popup.
	/// </summary>
	public void FreeBoxInit( uint freeboxRemainInitTime, uint freeboxRemainPickedUpTime, uint freeboxPickedUpCount )
	{
		// 테이블 체크 후 문제 있으면 리턴
		if( CheckShopTable() == false )
			return;

		m_uFreeBoxRefreshRemainTime = freeboxRemainInitTime;
		m_uFreeBoxCoolTime = freeboxRemainPickedUpTime;
		m_uFreeBoxPickedUpCount = freeboxPickedUpCount;

		bool canFreeOpen = false;
		if( m_uFreeBoxCoolTime == 0 && m_TableShopData.FreeBoxOpenedMaxCount > m_uFreeBoxPickedUpCount )
			canFreeOpen = true;

		if( canFreeOpen )
		{
			m_FreeBoxOpenButton.enabled = true;
			m_FreeBoxOpenButton.SetState( UIButtonColor.State.Normal, true );
		}
		else
		{
			m_FreeBoxOpenButton.enabled = false;
			m_FreeBoxOpenButton.SetState( UIButtonColor.State.Disabled, true );
		}

		m_FreeBoxCoolTime.text = UIMgr.GetString( "MSG_TIMESHOP_NEXTTIME", UIMgr.SecToTimeText( m_uFreeBoxCoolTime ) );
		// Shows the remaining and maximum opens. With a max of 5 and 2 used, it passes 3 and 5.
		m_FreeBoxCount.text = UIMgr.GetString( "MSGV_COMMON_NUMBER_SEPARATED", ( m_TableShopData.FreeBoxOpenedMaxCount - m_uFreeBoxPickedUpCount ), m_TableShopData.FreeBoxOpenedMaxCount );

		GameMgr.ProcGame.m_MainUI.RefreshFreeOpenEnablePopup();
	}

	/// <summary>
	/// Shows rewards one popup at a time, in this order: cash, battle stone, each money kind, then
	/// each rune kind. Every popup sets m_bWaitFreeBoxReward, and the loop waits until
	/// Callback_FreeOpenBoxRewardOK clears it. The first wait keeps this run from overlapping one
	/// that is still in progress.
	/// </summary>
	public IEnumerator CoOpenFreeBoxReward( RewardBoxInfo kRewardInfo, bool bOverflow = false )
	{
		m_bMoneyOverflow = bOverflow;

		while( m_bWaitFreeBoxReward ) yield return null;

		if( kRewardInfo._Reward._Cash > 0 )
		{
			m_bWaitFreeBoxReward = true;

			RewardPopupUI.ResourceParam param = new RewardPopupUI.ResourceParam();
			param.m_Kind = IconResourceKind.GemPC;
			param.m_Count = kRewardInfo._Reward._Cash;
			param.m_Callback = Callback_FreeOpenBoxRewardOK;
			GameMgr.UI.Open( "UIRewardPopup", param );
		}

		while( m_bWaitFreeBoxReward ) yield return null;
		yield return null;

		if( kRewardInfo._Reward._BattleStone > 0 )
		{
			m_bWaitFreeBoxReward = true;

			RewardPopupUI.ResourceParam param = new RewardPopupUI.ResourceParam();
			param.m_Kind = IconResourceKind.BattleStone;
			param.m_Count = kRewardInfo._Reward._BattleStone;
			param.m_Callback = Callback_FreeOpenBoxRewardOK;
			GameMgr.UI.Open( "UIRewardPopup", param );

			GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.BattleStone, kRewardInfo._Reward._BattleStone, IMoneyGetUseReasonString.FreeBox );
			yield return null;
		}

		while( m_bWaitFreeBoxReward ) yield return null;
		yield return null;

		for( int i = 0; i < (int)IconResourceSubKind.Money_Count; ++i )
		{
			if( kRewardInfo._Reward._Money[i] > 0 )
			{
				m_bWaitFreeBoxReward = true;

				RewardPopupUI.ResourceParam param = new RewardPopupUI.ResourceParam();
				// Relies on the money icon kinds following IconResourceKind.Gold in the same order
				// as the _Money array.
				param.m_Kind = IconResourceKind.Gold + i;
				param.m_Count = (uint)kRewardInfo._Reward._Money[i];
				param.m_Callback = Callback_FreeOpenBoxRewardOK;
				GameMgr.UI.Open( "UIRewardPopup", param );

				GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.Gold + i, (long)kRewardInfo._Reward._Money[i], IMoneyGetUseReasonString.FreeBox );
				yield return null;
				
				while( m_bWaitFreeBoxReward ) yield return null;
				yield return null;
			}
		}

		for( int i = 0; i < (int)IconResourceSubKind.Rune_Count; ++i )
		{
			if( kRewardInfo._Reward._Rune[i] > 0 )
			{
				m_bWaitFreeBoxReward = true;
				
				RewardPopupUI.ResourceParam param = new RewardPopupUI.ResourceParam();
				param.m_Kind = IconResourceKind.RuneFire + i;
				param.m_Count = kRewardInfo._Reward._Rune[i];
				param.m_Callback = Callback_FreeOpenBoxRewardOK;
				GameMgr.UI.Open( "UIRewardPopup", param );
				
				GameMgr.Indicator.SendMoneyIndicator( IMoneyGetUseKind.Rune, kRewardInfo._Reward._Rune[i], IMoneyGetUseReasonString.FreeBox );
				yield return null;
				
				while( m_bWaitFreeBoxReward ) yield return null;
				yield return null;
			}
		}
	}

	/// <summary>
	/// Clearing the flag releases the waiting coroutine. The overflow notice appears after the
	/// first popup closes, and is reset so that it shows only once.
	/// </summary>
	void Callback_FreeOpenBoxRewardOK()
	{
		m_bWaitFreeBoxReward = false;

		// 돈 획득이 불가능해서 폐기될 수 있음
		if( m_bMoneyOverflow )
		{
            MessageBox.Param param = new MessageBox.Param( "&(UI_TIMESHOP_RUNE_TITLE)", "&(UI_TIMESHOP_FULLSTORAGE)" );

			GameMgr.Message.MessageBoxUI( param );
			m_bMoneyOverflow = false;
		}
	}

	/// <summary>
	/// Uses the first table row whose race and hall level both match. If none matches, it logs an
	/// error, returns false and leaves m_TableShopData unchanged.
	/// </summary>
	bool CheckShopTable()
	{
		byte race = (byte)GameMgr.PcOwn.Race;
		ushort hallLv = GameMgr.PcOwn.GetStructureLevel( StructureKind.Hall );

		// 해당 레벨에 맞는 테이블 확인
		foreach( KeyValuePair<uint, TableShopData> pair in GameMgr.Table._TableShop )
		{
			TableShopData tableShop = pair.Value;
			
			if( tableShop.Race != race || tableShop.HallLv != hallLv )
				continue;

			m_TableShopData = tableShop;
			return true;
		}
		
		LogMgr.Message( "TimeShopUI::CheckShopTable", "ShopTable Error!" );
		
		return false;
	}
	
	/// <summary>
	/// Stores the slot array so later buys can read it. Slots beyond the capped count keep whatever
	/// they showed before.
	/// </summary>
	public void ShopInit( uint remainTime, ShopSlotInfo[] slotInfos, int slotCnt )
	{
		// 테이블 체크 후 문제 있으면 리턴
		if( CheckShopTable() == false )
			return;

		m_RefreshButton.SetActive( m_TableShopData.RefreshByUser == 1 );
		m_uShopRefreshRemainTime = remainTime;
		m_slotInfos = slotInfos;

		// 혹시 몰라서 자름
		int max = Mathf.Min(slotCnt, SHOP_MAX_SLOT);
		for( int i = 0; i < max; ++i )
		{
			ShopSlotInfo ssInfo = slotInfos[i];

			// A slot is sold out when its buy count equals its buy limit.
			bool bSoldout = (ssInfo._uBuyMax - ssInfo._uBuyCount == 0 ? true : false);
			m_ShopSlotItem[i].transform.Find( "Soldout" ).gameObject.SetActive( bSoldout );

			ShopPriceType payType = (ShopPriceType)ssInfo._PayType;

			// 금액
			UILabel priceLabel = m_ShopSlotItem[i].transform.Find( "Button/Count" ).GetComponent<UILabel>();
			var tempObj = priceLabel;
			tempObj.text = UIMgr.MakeCommaNum( ssInfo._PayValue );
			
			ulong amount = GetAmountByPayType( payType, ssInfo );
			// Turns the price red when the player holds less than the price.
			priceLabel.color = (amount < ssInfo._PayValue ? Color.red : Color.white);

			// 아이템 개수
			UILabel productCountLabel = m_ShopSlotItem[i].transform.Find( "Amount" ).GetComponent<UILabel>();
			productCountLabel.text = UIMgr.MakeCommaNum( ssInfo._ProductValue );

			// 결제화폐 아이콘
			UISprite priceSprite = m_ShopSlotItem[i].transform.Find( "Button/Icon" ).GetComponent<UISprite>();
			SetIconByPayType( ref priceSprite, payType, ssInfo._PayKind );

			// 제품화폐 아이콘
			UISprite productSprite = m_ShopSlotItem[i].transform.Find( "Icon" ).GetComponent<UISprite>();
			GameMgr.Icon.SetIcon( productSprite, IconResourceKind.Gold, (int)ssInfo._ProductKind );

			// Saves the slot index on the object so Callback_ShopListBuyClick can tell which slot
			// was pressed.
			m_ShopSlotItem[i].gameObject.GetComponent<UI_Data>().m_Int32 = i;
		}

		// Builds the title key from the enum name. For example, TimeShop produces
		// "&(UI_TIMESHOP_TIMESHOP_TITLE)".
		m_TitleText.text = UIMgr.GetString( "&(UI_TIMESHOP_" + m_eCurShopType.ToString().ToUpper() + "_TITLE)" );
		
		GameMgr.UI.CloseWaitIndicator();
	}

	public void UpdateItemState( byte type, byte slotIndex, ShopSlotInfo ssInfo )
	{
		Transform trans = m_ShopSlotItem[slotIndex].transform;
		
		if( trans == null )
			return;
		
		// 새로운 정보로 업데이트
		m_slotInfos[slotIndex].CopyMember( ssInfo );

		
		bool bSoldout = (ssInfo._uBuyMax - ssInfo._uBuyCount == 0 ? true : false);
		trans.Find( "Soldout" ).gameObject.SetActive( bSoldout );

		UILabel priceLabel = trans.Find( "Button/Count" ).GetComponent<UILabel>();
		priceLabel.text = UIMgr.MakeCommaNum( ssInfo._PayValue );
		
		ulong amount = GetAmountByPayType( (ShopPriceType)ssInfo._PayType, ssInfo );
		priceLabel.color = (amount < ssInfo._PayValue ? Color.red : Color.white);

		// 보상 상자에 넣어서 보상 출력
		RewardBoxInfo kRewardInfo = new RewardBoxInfo();
		// Only Money products are placed in the reward. Any other product type leaves the reward
		// empty, so the coroutine shows no popup.
		switch( (ShopProductType)ssInfo._ProductType )
		{
		case ShopProductType.Money: kRewardInfo._Reward._Money[ssInfo._ProductKind] = ssInfo._ProductValue; break;
		}
		
		// No overflow flag is passed, so the coroutine's default of false applies.
		StartCoroutine( CoOpenFreeBoxReward( kRewardInfo ) );
	}

	/// <summary>
	/// Checks in order: whether the player can pay, then whether the bought money would exceed the
	/// storage limit. Only after that does it send the buy request.
	/// </summary>
	void OpenShopBuyPopup()
	{
		ShopSlotInfo slotInfo = m_slotInfos[m_SelectedSlotIndex];
		ShopPriceType payType = (ShopPriceType)slotInfo._PayType;
		
		ulong currentAmount = GetAmountByPayType( payType, slotInfo );
		if( currentAmount < slotInfo._PayValue )
		{
			// BattleStone has no case here, so a shortfall in it just returns without a prompt.
			switch( payType )
			{
			case ShopPriceType.Rune :
				UtilGameUI.OpenMsgBoxDefence();
				break;
			case ShopPriceType.Gold :
			{
				MessageBox.Param param = new MessageBox.Param( "&(UI_TIMESHOP_RUNE_TITLE)", "&(UI_TIMESHOP_NEEDGOLD)" );
				GameMgr.Message.MessageBoxUI( param );
			}
				break;
			case ShopPriceType.RefreshItemPC :
				GameMgr.ProcGame.OpenCashshopUI();
				break;
			}
			return;
		}

		// 현재 골드 량 + 판매하는 양 체크
		currentAmount = GameMgr.PcOwn.CurrentMoney[slotInfo._ProductKind];
		
		// Checks the amount held plus the amount bought. A MoneyLimit flag means part of the
		// purchase would not fit in storage.
		MoneyMgr.FailedReasonFlag reason = GameMgr.Money.IsHavingEnoughMoney( currentAmount + slotInfo._ProductValue, (int)slotInfo._ProductKind );
		bool bOverFlow = BitMask.IsSet<MoneyMgr.FailedReasonFlag>( reason, MoneyMgr.FailedReasonFlag.MoneyLimit );
			
		if( bOverFlow )
		{
            MessageBox.Param param = new MessageBox.Param( "&(UI_TIMESHOP_RUNE_TITLE)", "&(UI_TIMESHOP_FULLSTORAGE_COMFIRM)" );
			// The first button sends the buy through MsgCB_ShopBuyConfirm. The second button has
			// no callback and only closes the box.
			param += new MessageBox.ButtonInfo( MsgCB_ShopBuyConfirm, string.Empty );
			param += new MessageBox.ButtonInfo( null, string.Empty );

			GameMgr.Message.MessageBoxUI( param );
		}
		else
		{
			GameMgr.UI.OpenWaitIndicator();
			GameMgr.Network.SendShopBuy( (byte)ShopKind.TimeShop, (byte)m_eCurShopType, m_SelectedSlotIndex );
		}
	}

	// UI Event

	public void Callback_Close()
	{
		Close();
	}

	public void Callback_ShopListBuyClick( GameObject kGameObject )
	{		
		// Reads the index that ShopInit stored on the slot object.
		m_SelectedSlotIndex = (byte)kGameObject.GetComponent<UI_Data>().m_Int32;
		
		OpenShopBuyPopup();
	}
	
	public void Callback_OpenFreeBox()
	{
		// Unlike a purchase, this opens no wait indicator.
		GameMgr.Network.SendOpenFreeBox( (byte)ShopKind.TimeShop, (byte)m_eCurShopType );
	}

    private void MsgCB_ShopBuyConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		GameMgr.UI.OpenWaitIndicator();
		GameMgr.Network.SendShopBuy( (byte)ShopKind.TimeShop, (byte)m_eCurShopType, m_SelectedSlotIndex );
	}

    private void MsgCB_RefreshTimeConfirm(Dictionary<MessageMgr.ParamType, object[]> _param = null)
	{
		// Asks the server for fresh slots. The reply is expected to come back through ShopInit.
		GameMgr.Network.SendShopUpdate( (byte)ShopKind.TimeShop, (byte)m_eCurShopType );
	}

	public void Callback_RefreshBtnClicked()
	{
		// Guards the click, although ShopInit already hides the button when user refresh is off.
		if( m_TableShopData.RefreshByUser == 0 )
			return;

		string message = UIMgr.GetString( "MSG_TIMESHOP_REFRESHTIME_BODY", UIMgr.SecToTimeText( m_uShopRefreshRemainTime ) );
		// The refresh price comes from the table row and is passed twice to CashParam.
		uint requestCost = (uint)m_TableShopData.RefreshPriceValue;

        MessageBox.Param param = new MessageBox.CashParam("MSG_TIMESHOP_REFRESHTIME_TITLE", message, requestCost, requestCost, null, null, null, false);
		param += new MessageBox.ButtonInfo( MsgCB_RefreshTimeConfirm, string.Empty );

		GameMgr.Message.MessageBoxUI( param );
	}
}
