/*
 * Checks whether the player owns enough money, runes, ancient items, battle stones, workers, cash
 * or guild medals, and records each shortfall in lack arrays and properties that callers read
 * after the check. The cost helpers turn shortfalls, remaining build time and busy workers into a
 * cash price, using piecewise formulas whose thresholds and factors come from game options.
 * CheckForPurchase chains these helpers: it runs the money and worker checks first, then reads the
 * lack values they just wrote to build a purchase message box. A set of cash-use IDs records
 * pending uses that are checked once and then removed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class MoneyMgr : MonoBehaviour {

	/// <summary>
	/// Indexed by MoneyType. The array overload of IsHavingEnoughMoney rewrites every entry; the
	/// single-type overload zeroes all entries, then sets one. LackMoney hands out this same array,
	/// not a copy.
	/// </summary>
	private ulong[] m_LackMoney = new ulong[(int)MoneyType.Amount];
	/// <summary>
	/// Written only by the array overload of IsHavingEnoughRune; the single-type overload leaves it
	/// untouched.
	/// </summary>
	private uint[] m_LackRune = new uint[(int)RuneType.Amount];
	private uint[] m_LackAncientItem = new uint[(int)AncientItemType.Amount];
    /// <summary>
    /// Each ID is stored once; IsUseCashID normally removes it when it reports it.
    /// </summary>
    private HashSet<UInt16> m_setUseCashID = new HashSet<UInt16>();

    void MsgCB_CommonNotEnoughRune(object[] param)
    {
        GameMgr.UI.CloseOpenedUI(false, true);
        var ui = GameMgr.UI.Get("UIBattleOccupation") as BattleOccupationUI;
        // The Unity object test fails both for a missing UI and for a destroyed one.
        if (ui) {
            ui.CheckOpen();
        }
    }

    void MsgCB_NotCommonEnoughBattleStone(object[] param)
    {
        GameMgr.UI.CloseOpenedUI(false, true);
        GameMgr.UI.Open("UIBattleVersus");
    }

	#region 프로퍼티
	public ulong[]	LackMoney
	{
		get	{ return m_LackMoney; }
	}
	public uint[]	LackRune
	{
		get	{ return m_LackRune; }
	}
	public uint[] LackAncientItem
    {
		get { return m_LackAncientItem; }
	}
	/// <summary>
	/// Set by each IsHavingEnoughBattleStone call; it is zero when the stones suffice.
	/// </summary>
	public uint		LackBattleStone
    {
		get;
        private set;
	}
	public int LackGuildHeart
    {
		get;
        private set;
	}
	/// <summary>
	/// Also rewritten inside GetNeedCashAmountWorker, which calls IsHavingEnoughWorker again.
	/// </summary>
	public int		LackWorker
    {
		get;
        private set;
	}
    /// <summary>
    /// Set only when CheckForPurchase builds a cash message box; otherwise it keeps its earlier
    /// value.
    /// </summary>
    public CashUseFlag CashFlag
    {
		get;
        private set;
	}
    /// <summary>
    /// Reset on every GetNeedCashAmountTime call to the largest FreeTime event value, or to 0 when
    /// no such event exists.
    /// </summary>
    public uint EventFreeTime
    {
		get;
        private set;
	}
	#endregion

    #region 검증여부에 따른 자원 처리
    /// <summary>
    /// Each amount drops to zero instead of wrapping the unsigned value. For example, holding 50
    /// and deducting 80 leaves 0. The money array must cover every MoneyType index.
    /// </summary>
    public void PreDeductMoney(ulong[] money)
    {
        for(int i = (int)MoneyType.Min; i<(int)MoneyType.Amount; i++)
        {
            if(GameMgr.PcOwn.CurrentMoney[i] > money[i])
            {
                GameMgr.PcOwn.CurrentMoney[i] -= money[i];
            }
            else
            {
                GameMgr.PcOwn.CurrentMoney[i] = 0;
            }
        }
    }
    #endregion

    #region 재화 정보 검증
    public FailedReasonFlag IsHavingEnoughMoney(MoneyParam money)
	{
		if(null == money)
		{
			return FailedReasonFlag.Success;
		}
		return IsHavingEnoughMoney(money.WholeMoney);
	}
    
	public FailedReasonFlag IsHavingEnoughMoney(ulong[] NeedMoney)
	{
		return IsHavingEnoughMoney(NeedMoney, GameMgr.PcOwn.CurrentMoney);
    }

    /// <summary>
    /// Every type is checked, so the flags add up across types and each lack entry is rewritten.
    /// For example, need 500, have 300 and storage max 400 gives a lack of 200 and
    /// Money|MoneyLimit: even full storage could not hold the price.
    /// </summary>
    public FailedReasonFlag IsHavingEnoughMoney(ulong[] NeedMoney, ulong[] HaveMoney)
    {
        if (null == NeedMoney)
        {
            return FailedReasonFlag.Success;
        }
		FailedReasonFlag retFlag = FailedReasonFlag.Success;
		for(int i=(int)MoneyType.Min; i<(int)MoneyType.Amount; ++i)
		{
			if(NeedMoney[i] > HaveMoney[i])
			{
				m_LackMoney[i] = NeedMoney[i] - HaveMoney[i];
				retFlag |= FailedReasonFlag.Money;
				if(NeedMoney[i] > GameMgr.PcOwn.MaxMoney[i])
				{
					retFlag |= FailedReasonFlag.MoneyLimit;
				}
			}
			else
			{
				m_LackMoney[i] = 0;
			}
		}
        return retFlag;
    }

	public FailedReasonFlag IsHavingEnoughMoney(ulong uNeedMoney, MoneyType eMoneyType = MoneyType.Gold)
    {
        return IsHavingEnoughMoney(uNeedMoney, (int)eMoneyType);
    }

    public FailedReasonFlag IsHavingEnoughMoney(ulong uNeedMoney, int nMoneyType)
    {
        // An out-of-range type returns Money and leaves the lack array as it was.
        if (nMoneyType >= (int)MoneyType.Amount)
        {
            UnityEngine.Debug.LogError("IsHavingEnoughMoney Error");
            return FailedReasonFlag.Money;
        }
		// Every entry is cleared first, so only the checked type can show a shortfall afterwards.
		for(int i=(int)MoneyType.Min; i<(int)MoneyType.Amount; ++i)
		{
			m_LackMoney[i] = 0;
		}

		FailedReasonFlag retFlag = FailedReasonFlag.Success;
		if (uNeedMoney > GameMgr.PcOwn.CurrentMoney[nMoneyType])
		{
			m_LackMoney[nMoneyType] = uNeedMoney - GameMgr.PcOwn.CurrentMoney[nMoneyType];
			retFlag |= FailedReasonFlag.Money;
			if(uNeedMoney > GameMgr.PcOwn.MaxMoney[nMoneyType])
			{
				retFlag |= FailedReasonFlag.MoneyLimit;
			}
		}
		return retFlag;
    }

    public bool IsHavingEnoughCash(uint uNeedCash)
    {
        // Character cash and account cash are pooled.
        return GameMgr.PcOwn.PcCash + Singleton<GameMgr>.Instance.m_AccountCash >= uNeedCash;
    }

    public bool IsHavingEnoughBattleStone(uint uNeedBattleStone)
    {
        bool Ret = true;
        // Only Normal battle stones count toward the check.
        uint haveBattleStone = GameMgr.PcOwn.CurrentBattleStone[(int)RewardStoneType.Normal];
        if (uNeedBattleStone > haveBattleStone)
        {
            LackBattleStone = uNeedBattleStone - haveBattleStone;
            Ret = false;
        }
        else
        {
            LackBattleStone = 0;
        }
        return Ret; 
    }

	public bool IsHavingEnoughWorker(byte needWorker, uint needTime)
	{
		int lackWorker;
		GameMgr.Worker.CanWork(needWorker, needTime, out lackWorker);
		LackWorker = lackWorker;
		// The answer rests on the lack count that CanWork reports, not on its return value.
		return LackWorker == 0;
	}

	public bool IsHavingEnoughRune(RuneParam rune)
	{
		if(null == rune)
		{
			return true;
		}
		return IsHavingEnoughRune(rune.WholeRune);
	}

    public bool IsHavingEnoughRune(uint[] uNeedRune)
    {
        if (null == uNeedRune)
        {
            return true;
        }
        bool Ret = true;
        // The loop keeps going after a shortfall, so every rune type's lack entry is fresh.
        for (int i = (int)RuneType.Fire; i < (int)RuneType.Amount; ++i)
        {
            if (uNeedRune[i] > GameMgr.PcOwn.CurrentRune[i])
            {
                m_LackRune[i] = uNeedRune[i] - GameMgr.PcOwn.CurrentRune[i];
                Ret = false;
            }
            else
            {
                m_LackRune[i] = 0;
            }
        }
        return Ret;
    }

    public bool IsHavingEnoughRune(uint uNeedRune, int nRuneType = (int)RuneType.Fire)
    {
        // This overload records no lack value.
        return uNeedRune <= GameMgr.PcOwn.CurrentRune[nRuneType];
    }

	public bool IsHavingEnoughAncientItem(AncientItemParam ancientItem)
    {
		if (ancientItem == null)
			return true;
		return IsHavingEnoughAncientItem(ancientItem.WholeAncientItem);
    }
    
    public bool IsHavingEnoughAncientItem(uint[] uNeedAncientItem)
    {
		// An array of the wrong length counts as not enough. The loop stops at the first shortfall
		// and records nothing.
		if (uNeedAncientItem.Length != (int)AncientItemType.Amount)
			return false;
		for	(int i = (int)AncientItemType.Min; i < (int)AncientItemType.Amount; i++)
        {
			if (!IsHavingEnoughAncientItem(uNeedAncientItem[i], i))
				return false;
        }
		return true;
    }

    public bool IsHavingEnoughAncientItem(ulong[] uNeedAncientItem)
    {
        if(uNeedAncientItem.Length != (int)AncientItemType.Amount)
            return false;
        for (int i = (int)AncientItemType.Min; i < (int)AncientItemType.Amount; i++)
        {
            if (!IsHavingEnoughAncientItem((uint)uNeedAncientItem[i], i))
                return false;
        }
        return true;
    }

	public bool IsHavingEnoughAncientItem(uint uNeedAncientItem, int nAncientItemType)
    {
            return uNeedAncientItem <= GameMgr.PcOwn.CurrentAncientItem[nAncientItemType];
    }
	
	public bool IsHavingEnoughGuildMedal(int needMedal)
	{
		if(null == GameMgr.Guild)
		{
			return false;
		}
		return GameMgr.Guild.Medal >= needMedal;
	}

	public bool IsExceedingOfLimit(FailedReasonFlag flags)
	{
		// Both limit bits are passed together in one mask.
		if(BitMask.IsSet((int)flags, (int)(FailedReasonFlag.WorkerLimit | FailedReasonFlag.MoneyLimit)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Order of outcomes: not enough cash returns Cash with no message box. Enough money and
	/// workers returns Success. Money above storage capacity, or more workers than exist, returns a
	/// limit flag with a plain message box. Anything else is priced in cash and wrapped in a
	/// CashParam box.
	/// </summary>
	public FailedReasonFlag CheckForPurchase(ResourceParam param, out MessageBox.Param mbParam)
	{
		FailedReasonFlag retType = FailedReasonFlag.Success;
		mbParam = null;

		bool haveNoCash = (false == IsHavingEnoughCash(param.Cash));
		// These checks run before the branches because they refresh LackMoney and LackWorker,
		// which are read below. A null Money or Worker counts as no shortfall.
		bool haveNoMoney = FailedReasonFlag.Success != IsHavingEnoughMoney(param.Money);
		bool haveNoWorker = (null != param.Worker) && !IsHavingEnoughWorker(param.Worker.WorkerCnt, param.Worker.NeedTime);

		if (haveNoCash)
			return FailedReasonFlag.Cash;
		if (!haveNoMoney && !haveNoWorker)
			return FailedReasonFlag.Success;

		uint[] needCash = new uint[(int)CashIndex.Max];
		uint[] needCashDiscount = new uint[(int)CashIndex.Max];

		if(haveNoMoney)
		{
			for(int i = (int)MoneyType.Min; i<(int)MoneyType.Amount; ++i)
			{
				// Money is non-null here, because haveNoMoney can only be true after a non-null
				// Money failed the check.
				if(param.Money.WholeMoney[i] > GameMgr.PcOwn.MaxMoney[i])
				{
					mbParam = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBANK", "MSG_BOX_CONTENTS_NEEDMOREBANK");
					return FailedReasonFlag.MoneyLimit;
				}
			}
			// Only the shortfall is priced, not the full amount.
			GetNeedCashAmountMoney(LackMoney, out needCash[(int)CashIndex.Money],out needCashDiscount[(int)CashIndex.Money]);
		}

		if(haveNoWorker)
		{
			int currentWorker = GameMgr.Worker.m_DicWorkerInfo.Count;
			if(param.Worker.WorkerCnt > currentWorker)
			{
				mbParam = new MessageBox.Param("MSG_BOX_TITLE_NEEDMOREBUILDER", "MSG_BOX_CONTENTS_NEEDMOREBUILDER");
				return FailedReasonFlag.WorkerLimit;
			}

			// This call runs IsHavingEnoughWorker again with the LackWorker count, so the
			// LackWorker read further down holds that second result.
			GetNeedCashAmountWorker(LackWorker, param.Worker.NeedTime, out needCash[(int)CashIndex.Worker],out needCashDiscount[(int)CashIndex.Worker]);
		}

		string title;
		string content;
        List<IconResourceKind> writeResKindList = new List<IconResourceKind>();
        List <ulong> lackingResourceList = new List<ulong>();

		if(haveNoMoney && haveNoWorker)
		{
			retType = FailedReasonFlag.Money | FailedReasonFlag.Worker;
			CashFlag = CashUseFlag.Money | CashUseFlag.Worker;
			title = "MSG_MSGBOX_BUY_RESOURCE_WORKER";
			content = "MSG_BOX_CONTENTS_BUY_RESOURCE_WORKER";

			for (int i = (int)MoneyType.Min; i < (int)MoneyType.Amount; ++i)
            {
                // Every money type is listed, including any with a zero shortfall. The icon kinds
                // are found by adding the money index to Gold.
                writeResKindList.Add((IconResourceKind)((int)IconResourceKind.Gold + i));
                lackingResourceList.Add(LackMoney[i]);
			}

            writeResKindList.Add(IconResourceKind.Worker);
            lackingResourceList.Add((ulong)LackWorker);
        }
		else if(haveNoMoney)
		{
			retType = FailedReasonFlag.Money;
			CashFlag = CashUseFlag.Money;
			title = "MSG_MSGBOX_BUY_RESOURCE";
			content = "MSG_BOX_CONTENTS_BUY_RESOURCE";

            for (int i = (int)MoneyType.Min; i < (int)MoneyType.Amount; ++i)
            {
                writeResKindList.Add((IconResourceKind)((int)IconResourceKind.Gold + i));
                lackingResourceList.Add(LackMoney[i]);
			}
        }
        else
        {
			retType = FailedReasonFlag.Worker;
			CashFlag = CashUseFlag.Worker;
			title = "MSG_MSGBOX_BUY_WORKER";
			content = "MSG_BOX_CONTENTS_BUY_WORKER";
            writeResKindList.Add(IconResourceKind.Worker);
            lackingResourceList.Add((ulong)LackWorker);
        }

        // The Time slot is never filled on this path, so it adds nothing to the sums.
        Func<uint[],uint> CalcSum = (arr) => { uint sum = 0; for(int i=0;i<arr.Length;i++) { sum += arr[i]; } return sum; };
		mbParam = new MessageBox.CashParam(title,content, null, writeResKindList.ToArray(), lackingResourceList.ToArray(), CalcSum(needCash), CalcSum(needCashDiscount), null);

		return retType;
	}

	/// <summary>
	/// Prices a whole request: the base Cash plus the converted full Money amount, the remaining
	/// Time cost and the busy-worker cost. A missing Worker makes the time cost use one worker.
	/// </summary>
	public void GetNeedCashAmount(ResourceParam _param, out uint needCash, out uint needCashDiscount)
	{
		uint[] acashes = new uint[(int)CashIndex.Max];
		uint[] dcashes = new uint[(int)CashIndex.Max];
		if (_param.Money != null)
		{
			GetNeedCashAmountMoney(_param.Money, out acashes[(int)CashIndex.Money], out dcashes[(int)CashIndex.Money]);
		}
		if (_param.Time != null)
		{
			GetNeedCashAmountTime(_param.Time.RemainTime, _param.Time.EntireTime, out acashes[(int)CashIndex.Time], out dcashes[(int)CashIndex.Time], (_param.Worker == null)?(byte)0:_param.Worker.WorkerCnt);
		}
		if (_param.Worker != null)
		{
			GetNeedCashAmountWorker(_param.Worker.WorkerCnt, _param.Worker.NeedTime, out acashes[(int)CashIndex.Worker], out dcashes[(int)CashIndex.Worker]);
		}
		
		needCash = needCashDiscount = _param.Cash;
		for (int i = (int)CashIndex.Money; i < (int)CashIndex.Max; ++i)
		{
			needCash += acashes[i];
			needCashDiscount += dcashes[i];
		}
	}

	/// <summary>
	/// Piecewise: zero money costs nothing; below one option threshold a flat per-type price
	/// applies; above it the per-type factor goes into CalcNeedCashFactor, using one of two
	/// parameter sets chosen by a second threshold. The discounted price always equals the full
	/// price here.
	/// </summary>
	public void GetNeedCashAmountMoney(ulong uMoney, int nMoneyType, out uint cash, out uint cashDiscount)
    {
            if (0 >= uMoney)
            {
                    cash = (cashDiscount = 0);
            }
            else if (uMoney < (uint)GameMgr.GameOption.GetContentsOption(200))
            {
                    cash = (cashDiscount = (uint)GameMgr.GameOption.GetContentsOption(208 + nMoneyType));
            }
            else
            {
                    float Factor1 = GameMgr.GameOption.GetContentsOption(212 + nMoneyType);
                    float Factor2;
                    float Factor3;
                    float Factor4;
                    if (uMoney < (uint)GameMgr.GameOption.GetContentsOption(201))
                    {
                            Factor2 = GameMgr.GameOption.GetContentsOption(202);
                            Factor3 = GameMgr.GameOption.GetContentsOption(203);
                            Factor4 = GameMgr.GameOption.GetContentsOption(204);
                    }
                    else
                    {
                            Factor2 = GameMgr.GameOption.GetContentsOption(205);
                            Factor3 = GameMgr.GameOption.GetContentsOption(206);
                            Factor4 = GameMgr.GameOption.GetContentsOption(207);
                    }
                    cash = (cashDiscount = CalcNeedCashFactor(uMoney, Factor1, Factor2, Factor3, Factor4));
            }
    }

	/// <summary>
	/// Returns 0 for a null array or one of the wrong length; otherwise it sums the per-type
	/// prices.
	/// </summary>
	public void GetNeedCashAmountMoney(ulong[] money, out uint cash, out uint cashDiscount)
    {
            cash = (cashDiscount = 0);
			if(money == null)
				return;
			if(money.Length != (int)MoneyType.Amount)
				return;
			uint tmpCash = 0;
			uint tmpCashd = 0;
			for(int i=0;i<(int)MoneyType.Amount;++i)
			{
				GetNeedCashAmountMoney(money[i], i, out tmpCash, out tmpCashd);
				cash += tmpCash;
				cashDiscount += tmpCashd;
			}
	}

    private void GetNeedCashAmountMoney(MoneyParam money, out uint cash, out uint cashDiscount)
    {
            cash = (cashDiscount = 0);
            if (null == money)
            {
                    return;
            }
			GetNeedCashAmountMoney(money.WholeMoney, out cash, out cashDiscount);
    }

    uint CalcNeedCashFactor(ulong uAmount, float factor1, float factor2, float factor3, float factor4)
    {
            // Computes ceil(f1·a / (log_f3(a/f2) + a/f4)). For example, a=1000, f1=1, f2=10,
            // f3=10, f4=100 gives 1000/(2+10)=83.3, rounded up to 84.
            float fTime = factor1 * uAmount / (Mathf.Log(uAmount / factor2, factor3) + uAmount / factor4);
            return (uint)Mathf.CeilToInt(fTime);
    }

	public void GetNeedCashAmountTime(uint remainTime, uint entireTime, out uint cash, out uint cashDiscount, byte worker = 1)
    {
		// A worker count of 0 is priced as one worker.
		if (0 == worker)
		{
			worker = 1;
		}

        EventFreeTime = 0;

		List<EventInfo> events;
		if (GameMgr.Event.GetEventInfos(GameEventType.FreeTime, out events))
		{
			EventFreeTime = events.Max(e => e._Value);
		}

			
            // Up to the first threshold, the formula reduces to ceil(remain/d·worker). For
            // example, 600 s remaining with d=60 and 2 workers costs 20. Beyond it, a curve over
            // the entire time, less an adjustment, is scaled by the remaining fraction and the
            // worker count.
            if (0 >= remainTime) 
            {
                cash = 0;
            }
            else if (remainTime <= (uint)GameMgr.GameOption.GetContentsOption(220))
            {
                float dforTime = GameMgr.GameOption.GetContentsOption(221);
                cash = (uint)Math.Ceiling((entireTime / (float)dforTime) * (remainTime / (float)entireTime) * worker);
            }
            else
            {
                float forTime1 = GameMgr.GameOption.GetContentsOption(222);
                float forTime2 = GameMgr.GameOption.GetContentsOption(223);
                float forTime3 = GameMgr.GameOption.GetContentsOption(224);
                float forTime4 = GameMgr.GameOption.GetContentsOption(225);
                float forAdjust = GameMgr.GameOption.GetContentsOption(226);
                cash = (uint)Math.Ceiling(((entireTime / (float)forTime1) / (Mathf.Log(entireTime / (float)forTime2, forTime3) + (entireTime / (float)forTime4)) - forAdjust) * (remainTime / (float)entireTime) * worker);
            }
            // The discounted price drops to zero when the remaining time fits inside the free-time
            // event.
            cashDiscount = (uint)((remainTime <= EventFreeTime) ? 0 : cash);

	}

	/// <summary>
	/// If the workers already suffice the price is 0. Otherwise each worker's current job becomes a
	/// candidate, the jobs are sorted by workers times remaining time, and the time costs of the
	/// cheapest jobs are added until enough workers would be freed.
	/// </summary>
	public void GetNeedCashAmountWorker(int lackWorker, uint needTime, out uint cash, out uint cashDiscount)
	{
		cash = cashDiscount = 0;
		if(IsHavingEnoughWorker((byte)lackWorker, needTime))
		{
			return;
		}

		List<ToDoCompleteCandidate> candidates = new List<ToDoCompleteCandidate>();
		StructureBase curStructure = null;
		GatherInfo curGatherInfo = null;
		byte curWorkerCnt = 0;
		uint curRemainTime = 0;
		uint curEntireTime = 0;
		int curTodoIdx = 0;
		
		// 가장 적은 크리스탈로 일꾼 조달하는 순서로.
		foreach(var worker in GameMgr.Worker.m_DicWorkerInfo)
		{
			curWorkerCnt = 0; curRemainTime = 0; curEntireTime = 0;
			// Default workers skip this check; other workers whose remaining seconds are shorter
			// than needTime are left out.
			if(worker.Value._bDefaultWorker == 0)
			{
				if(needTime > worker.Value._RemainSec)
					continue;
			}
			if(worker.Value._StructureNo != (int)STRUCTURE_VALUE.INVALID_STRUCTURE_NO)
			{
				if(GameMgr.PcOwn.GetStructure(worker.Value._StructureNo, out curStructure))
				{
					if(curStructure.IsGatherStructure())
					{
						curGatherInfo = GameMgr.Gather.GetGatherInfo((byte)GatherType.Construct, worker.Value._StructureNo);
						if(null == curGatherInfo)
						{
							// A gathering structure with no gather info drops its worker from the
							// candidate list entirely.
							continue;
						}
						curRemainTime = curGatherInfo.m_GatherLeftTime;
						curWorkerCnt = curStructure.m_TableLvStat.ReqWorker;
						curEntireTime = curStructure.m_TableLvStat.BuildTime;
					}
					else
					{
						curRemainTime = curStructure.m_StructureInfo._BuildRemainSec;
						// A structure under construction uses its current level's stats; otherwise
						// the next level's stats are used.
						curWorkerCnt = curStructure.IsBuilding() ? curStructure.m_TableLvStat.ReqWorker : curStructure.m_TableNextLvStat.ReqWorker;
						curEntireTime = curStructure.IsBuilding() ? curStructure.m_TableLvStat.BuildTime : curStructure.m_TableNextLvStat.BuildTime;
					}
				}
			}
			// The cur* values are reset at the start of each loop pass, so a worker with no structure
			// adds no time and no workers.
			candidates.Add(new ToDoCompleteCandidate(){
				TodoIdx = curTodoIdx++,
				WorkerCnt = curWorkerCnt,
				RemainTime = curRemainTime,
				EntireTime = curEntireTime,
			});
		}
		// Ascending order: 2 workers at 300 s (600) come before 1 worker at 900 s (900).
		candidates.Sort(delegate(ToDoCompleteCandidate x1, ToDoCompleteCandidate x2) { return (x1.WorkerCnt * x1.RemainTime).CompareTo((x2.WorkerCnt * x2.RemainTime)); });
		for(int i=0;i<candidates.Count;++i)
		{
			uint tmpCash;
			uint tmpCashD;
			GetNeedCashAmountTime(candidates[i].RemainTime, candidates[i].EntireTime, out tmpCash, out tmpCashD, candidates[i].WorkerCnt);
			cash += tmpCash;
			cashDiscount += tmpCashD;
			// A candidate with zero workers still adds its cost, priced as one worker, but frees
			// no workers.
			lackWorker -= candidates[i].WorkerCnt;
			if(0 >= lackWorker)
			{
				break;
			}
		}
	}

	public void SetUseCashID(UInt16 uID)
	{
		if(!m_setUseCashID.Contains(uID))
		{
			m_setUseCashID.Add(uID);
		}
	}

	/// <summary>
	/// Reports an ID once: by default it is removed, so a second call returns false. Pass false to
	/// check without removing it.
	/// </summary>
	public bool IsUseCashID(UInt16 uID, bool bRemove = true)
	{
		if(!m_setUseCashID.Contains(uID))
		{
			return false;
		}
		if(bRemove)
		{
			m_setUseCashID.Remove(uID);
		}
		return true;
	}
	
    #endregion


	#region 검증용 자료구조
	/// <summary>
	/// The array initializers in these param classes only compile when each type's Amount matches
	/// the number of listed values.
	/// </summary>
	public class MoneyParam
	{
		public ulong[] WholeMoney;

        public MoneyParam(ulong gold = 0, ulong wood = 0, ulong stone = 0)
            : base()
        {
			WholeMoney = new ulong[(int)MoneyType.Amount]{ gold, wood, stone };
        }
		public MoneyParam(ulong[] money)
		{
			// The caller's array is kept by reference, so the setters below write into it.
			WholeMoney = money;
		}
		public ulong Gold {
			get { return WholeMoney[(int)MoneyType.Gold]; }
			set { WholeMoney[(int)MoneyType.Gold] = value; }
		}
		public ulong Wood {
			get { return WholeMoney[(int)MoneyType.Wood]; }
			set { WholeMoney[(int)MoneyType.Wood] = value; }
		}
		public ulong Stone {
			get { return WholeMoney[(int)MoneyType.Stone]; }
			set { WholeMoney[(int)MoneyType.Stone] = value; }
		}
	};
	public class RuneParam
	{
		public uint[] WholeRune;
		public RuneParam(uint fire = 0, uint water = 0, uint wind = 0, uint earth = 0, uint light = 0)
		{
			WholeRune = new uint[(int)RuneType.Amount]{ fire, water, wind, earth, light };
		}
		public RuneParam(uint[] Rune)
		{
			WholeRune = Rune;
		}
		public uint Fire {
			get { return WholeRune[(int)RuneType.Fire]; }
			set { WholeRune[(int)RuneType.Fire] = value; }
		}
		public uint Water {
			get { return WholeRune[(int)RuneType.Water]; }
			set { WholeRune[(int)RuneType.Water] = value; }
		}
		public uint Wind {
			get { return WholeRune[(int)RuneType.Wind]; }
			set { WholeRune[(int)RuneType.Wind] = value; }
		}
		public uint Earth {
			get { return WholeRune[(int)RuneType.Earth]; }
			set { WholeRune[(int)RuneType.Earth] = value; }
		}
		public uint Light {
			get { return WholeRune[(int)RuneType.Light]; }
			set { WholeRune[(int)RuneType.Light] = value; }
		}
	};
	public class AncientItemParam
	{
		public uint[] WholeAncientItem;
		public AncientItemParam(uint sageStone = 0, uint elixir = 0, uint burningStone = 0, uint mercury = 0, uint blessingWater = 0)
		{
			WholeAncientItem = new uint[(int)AncientItemType.Amount] { sageStone, elixir, burningStone, mercury, blessingWater };		
		}
		public AncientItemParam(uint[] AncientItem)
		{
			WholeAncientItem = AncientItem;
		}
		public uint SageStone
        {
			get { return WholeAncientItem[(int)AncientItemType.SageStone]; }
			set { WholeAncientItem[(int)AncientItemType.SageStone] = value; }
		}
		public uint Elixir
        {
			get { return WholeAncientItem[(int)AncientItemType.Elixir]; }
			set { WholeAncientItem[(int)AncientItemType.Elixir] = value; }
		}
		public uint BurningStone
        {
			get { return WholeAncientItem[(int)AncientItemType.BurningStone]; }
			set { WholeAncientItem[(int)AncientItemType.BurningStone] = value; }
		}
		public uint Mercury
        {
			get { return WholeAncientItem[(int)AncientItemType.Mercury]; }
			set { WholeAncientItem[(int)AncientItemType.Mercury] = value; }
		}
		public uint BlessingWater
        {
			get { return WholeAncientItem[(int)AncientItemType.BlessingWater]; }
			set { WholeAncientItem[(int)AncientItemType.BlessingWater] = value; }
		}
	};
	public class TimeParam
	{
		public uint RemainTime;
		public uint EntireTime;
		public TimeParam(uint remainTime = 0, uint entireTime = 0)
		{
			RemainTime = remainTime;
			EntireTime = entireTime;
		}
	};
	public class WorkerParam
	{
		public byte WorkerCnt;
		public uint NeedTime;
		public WorkerParam(byte workerCnt = 0, uint needTime = 0)
		{
			WorkerCnt = workerCnt;
			NeedTime = needTime;
		}
	};
	/// <summary>
	/// A null member means that category is not required; the checks treat it as satisfied.
	/// </summary>
	public class ResourceParam
	{
		public uint Cash;
		public uint BattleStone;
		public MoneyParam Money;
		public RuneParam Rune;
		public TimeParam Time;
		public WorkerParam Worker;
		public AncientItemParam AncientItem;
		public ResourceParam(){}
	};

	private class ToDoCompleteCandidate
	{
		public int TodoIdx;
		public byte WorkerCnt;
		public uint RemainTime;
		public uint EntireTime;
	};
	
	/// <summary>
	/// Slots of the per-category cash arrays; Max sets the array size.
	/// </summary>
	private enum CashIndex
	{
		Money,
		Time,
		Worker,
		Max,
	};

	/// <summary>
	/// Bit flags: shortage bits sit in the low bits and the limit bits at 8 and 9, so both can be
	/// combined in one value. All the success aliases equal 0.
	/// </summary>
	public enum FailedReasonFlag : int
	{
		Success = 0,
		None = Success, OK = Success, NoProblem = Success, NoFlag = Success, Successed = Success,
		Cash = 1<<0,
		Money = 1<<1,
		Rune = 1<<2,
		Worker = 1<<3,
		WorkerLimit = 1<<8,
		MoneyLimit = 1<<9,
	};
    #endregion
}
