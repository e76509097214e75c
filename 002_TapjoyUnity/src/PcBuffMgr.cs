/*
 * Tracks the player's timed buffs in a map keyed by TID. InitPcBuff and AddPcBuff fill the map,
 * and RemovePcBuff empties entries; each of these notifies the optional callback. Update counts
 * time down and sends one delete request per expired non-item buff, tracking sent TIDs until
 * RemovePcBuff clears them. Queries pick buffs through IsAffect and sum their percent and constant
 * parts. The GetAffectPcBuffValue overloads apply the constant before the percent, with signs
 * flipped for the two tile build types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PcBuffMgr
{
  /// <summary>
  /// Receives the buff TID with true on add and false on removal.
  /// </summary>
  public delegate void CallbackLifePcBuff(uint tid, bool add);

  public Dictionary<uint, PcBuffInfo>			m_DicPcBuff = new Dictionary<uint, PcBuffInfo>();
	public CallbackLifePcBuff							m_CallbackLifePcBuff;
  /// <summary>
  /// TIDs whose delete request is already sent, so Update sends at most one per buff until
  /// RemovePcBuff clears the entry.
  /// </summary>
  public List<uint>                     m_SendDeletePacket = new List<uint>();

  public PcBuffMgr()
  {
  }

  public static void SetLabelColor(ref UILabel label, bool buff)
  {
    label.color = buff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
  }

  /// <summary>
  /// A nonzero result from IsHavingEnoughMoney forces red whatever the buff flag is.
  /// </summary>
  public static void SetLabelColorByMoney(ref UILabel label, bool buff, ulong gold, MoneyType moneyType)
  {
    if (GameMgr.Money.IsHavingEnoughMoney(gold, moneyType) != 0)
    {
      label.color = GlobalValue.LABEL_RED;
    }
    else
    {
      label.color = buff ? GlobalValue.LABEL_POSITIVE : GlobalValue.LABEL_WHITE;
    }   
  }

  /// <summary>
  /// Lowers each remaining time by one per call and stops at 0. At 0, item buffs are left alone,
  /// and any other buff sends a single delete request to the town server; the entry stays until
  /// RemovePcBuff.
  /// </summary>
  public void Update()
  {
    foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
    {
      if (itr.Value._RemainTimeSec > 0)
      {
        --itr.Value._RemainTimeSec;
      }
      
      if (itr.Value._RemainTimeSec == 0)
      {
        if (itr.Value._FromType == (byte)BuffFromType.BuffItem)
          continue;

        if (m_SendDeletePacket.Exists((uint el) => el == itr.Value._Tid) == false)
        {
          m_SendDeletePacket.Add(itr.Value._Tid);
          GameMgr.Network.SendPcBuffDelete(ServerType.Town, itr.Value._Tid);
        }
      }

    }
  }

	// Init
	public void InitPcBuff(PcBuffInfo[] infos)
	{
		// Rebuilds the map from a list; null, TID 0 and DropMasterhit entries are skipped. A
		// repeated TID overwrites the earlier one, but the add callback fires only the first time.
		m_DicPcBuff.Clear();
		for (int i = 0; i < infos.Length; ++i)
		{
			if (infos[i] == null || infos[i]._Tid == 0 ||
			    infos[i]._Type == (byte)PcBuffType.DropMasterhit)
			{
				// 강화의 물약은 여기에서 처리하지 않는다
				continue;
			}

			if (m_DicPcBuff.ContainsKey(infos[i]._Tid))
			{
				m_DicPcBuff[infos[i]._Tid] = infos[i];
			}
			else
			{
				m_DicPcBuff.Add(infos[i]._Tid, infos[i]);
				if (m_CallbackLifePcBuff != null)
				{
					m_CallbackLifePcBuff(infos[i]._Tid, true);
				}
			}
		}
	}
	
	// Add
	public void AddPcBuff(PcBuffInfo info)
	{
		// Replaces any existing entry, and the add callback fires for both new and replaced buffs.
		if (m_DicPcBuff.ContainsKey(info._Tid))
		{
			m_DicPcBuff[info._Tid] = info;
		}
		else
		{
			m_DicPcBuff.Add(info._Tid, info);
		}
		
		if (m_CallbackLifePcBuff != null)
		{
			m_CallbackLifePcBuff(info._Tid, true);
		}
	}
	
	// Remove
	public void RemovePcBuff(uint tid)
	{
    // Clearing the pending mark lets a re-added buff request deletion again. The removal callback
    // fires before the entry is gone, even for a TID that is not in the map.
    m_SendDeletePacket.Remove(tid);

		if (m_CallbackLifePcBuff != null)
		{
			m_CallbackLifePcBuff(tid, false);
		}
		
		if (m_DicPcBuff.ContainsKey(tid))
		{
			m_DicPcBuff.Remove(tid);
		}
	}
	
	// Get PcBuffInfo by tid
	public PcBuffInfo GetPcBuffInfo(uint tid)
	{
		PcBuffInfo info;
		if (m_DicPcBuff.TryGetValue(tid, out info) == false)
		{
			return null;
		}
		return info;
	}
	
	// Get PcBuffInfo by Type
	public void GetPcBuffInfoList(PcBuffType type, out List<PcBuffInfo> list)
	{
		// Always returns a new list, empty when nothing matches; only the type is compared.
		list = new List<PcBuffInfo>();
		PcBuffInfo buffInfo;
		foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
		{
			buffInfo = itr.Value;
      if (buffInfo._Type == (int)type)
			{
				list.Add(buffInfo);
			}
		}
	}

  // Check PC Buff is existed
  public bool IsPcBuff(PcBuffType type, byte kind = 0, byte property = 0)
	{
		PcBuffInfo buffInfo;
		foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
		{
			buffInfo = itr.Value;
      if (IsAffect(buffInfo, type, kind, property))
			{
        return true;
			}
		}
		return false;
	}
	
	// Get PC Buff value (percent + constant)
	public bool GetPcBuffValue(PcBuffType type, byte kind, byte property, out float perValue, out int constValue)
	{
    // Totals every matching buff; both outs stay 0 and the result is false when none match.
    bool is_buff = false;

		perValue = 0f;
		constValue = 0;
		PcBuffInfo buffInfo;
		foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
		{
			buffInfo = itr.Value;
      if (IsAffect(buffInfo, type, kind, property))
			{
				perValue += buffInfo._PercentValue;
				constValue += buffInfo._ConstantValue;
        is_buff = true;
			}
		}

    return is_buff;
	}

 /// <summary>
 /// Adds the constant, then the percent of the already raised value: 100 with +10 and 0.2 becomes
 /// 110, then 132. For UiTileBuildBalance and UiTileBuildTime the signs flip, so 100 becomes 90,
 /// then 72.
 /// </summary>
 public bool GetAffectPcBuffValue(PcBuffType type, byte kind, byte property, ref int value)
  {
    bool is_buff = false;
    float perValue = 0f;
    int constValue = 0;
    PcBuffInfo buffInfo;
    foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
    {
      buffInfo = itr.Value;
      if (IsAffect(buffInfo, type, kind, property))
      {
        perValue += buffInfo._PercentValue;
        constValue += buffInfo._ConstantValue;
        is_buff = true;
      }
    }

    if (!is_buff)
      return false;

    // 감소류 버프(마이너스 값)는 효과에 더할때 빼주도록 한다.
    if (type == PcBuffType.UiTileBuildBalance || type == PcBuffType.UiTileBuildTime)
    {
      perValue = -perValue;
      constValue = -constValue;
    }
		
		// 상수 > 퍼센트  순으로 적용
    value += constValue;
    value += Mathf.RoundToInt(value * perValue);

    return true;
 }

  public bool GetAffectPcBuffValue(PcBuffType type, byte kind, byte property, ref ulong value)
  {
    bool is_buff = false;
    float perValue = 0f;
    int constValue = 0;
    PcBuffInfo buffInfo;
    foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
    {
      buffInfo = itr.Value;
      if (IsAffect(buffInfo, type, kind, property))
      {
        perValue += buffInfo._PercentValue;
        constValue += buffInfo._ConstantValue;
        is_buff = true;
      }
    }

    if (!is_buff)
      return false;

    // Goes through GetAppliedValue, which clamps at 0 instead of going below it.
    value = GetAppliedValue((uint)value, type, perValue, constValue);

    return true;
  }

  /// <summary>
  /// Unlike the int form, the percent is taken of baseValue, not of addValue: with base 200, +5 and
  /// 0.1, addValue gains 5, then 20.
  /// </summary>
  public bool GetAffectPcBuffValue(PcBuffType type, byte kind, byte property, decimal baseValue, ref float addValue)
  {
		bool is_buff = false;
		float perValue = 0f;
		int constValue = 0;
    foreach (KeyValuePair<uint, PcBuffInfo> itr in m_DicPcBuff)
		{
			PcBuffInfo buffInfo = itr.Value;
			if (IsAffect(buffInfo, type, kind, property))
			{
				perValue += itr.Value._PercentValue;
				constValue += itr.Value._ConstantValue;
        is_buff = true;
			}
		}

    if (!is_buff)
      return false;

    // 감소류 버프(마이너스 값)는 효과에 더할때 빼주도록 한다.
    if (type == PcBuffType.UiTileBuildBalance || type == PcBuffType.UiTileBuildTime)
    {
      perValue = -perValue;
      constValue = -constValue;
    }
		
		// 상수 > 퍼센트  순으로 적용
    addValue += constValue;
    addValue += Mathf.RoundToInt((float)(baseValue * (decimal)perValue));

    return true;
  }


  // 버프 효과 적용
  private uint GetAppliedValue(uint value, PcBuffType type, float perValue, int constValue)
  {
    // 감소류 버프(마이너스 값)는 효과에 더할때 빼주도록 한다.
    if (type == PcBuffType.UiTileBuildBalance || type == PcBuffType.UiTileBuildTime)
    {
      perValue = -perValue;
      constValue = -constValue;
    }

    // 상수 > 퍼센트  순으로 적용
    if (constValue < 0 && (uint)Math.Abs(constValue) > value)
    {
      // 최소 0보다 낮을 경우 0으로
      value = 0;
    }
    else
    {
      // A negative constant no larger than value is cast to uint, and the unchecked addition wraps
      // back, so 80 with -30 gives 50; a larger one, such as 30 with -50, was clamped to 0 above.
      value += (uint)constValue;
    }

    // A reduction beyond 100 percent clamps to 0; exactly -1 adds value's own negation, giving 0.
    // Smaller reductions wrap the same way, so 80 with -0.5 ends at 40.
    if (perValue < 0f && Math.Abs(perValue) > 1f)
    {
      // 최소 0보다 낮을 경우 0으로
      value = 0;
    }
    else
    {
      value += (uint)Mathf.RoundToInt((float)value * perValue);
    }

    return value;
  }

  /// <summary>
  /// Type and kind must match. For StatusAtk and StatusDef the property argument is ignored: after
  /// the battle ends any buff counts, and otherwise All always counts, Battle only in Siege and
  /// City only outside Siege. Every other type needs an exact property match.
  /// </summary>
  private bool IsAffect(PcBuffInfo buffInfo, PcBuffType type, byte kind, byte property)
  {
    if (buffInfo._Type != (int)type) return false;
    if (buffInfo._Kind != kind) return false;

    switch (type)
    {
      case PcBuffType.StatusAtk:
      case PcBuffType.StatusDef:
        if (GameMgr.Battle.IsEndBattleState())
        {
          return true;
        }

        switch ((PcBuffObjectStatProperty)buffInfo._Property)
        {
          case PcBuffObjectStatProperty.All:
            return true;

          case PcBuffObjectStatProperty.Battle:
            if (GameMgr.ProcGame.m_eBattleType == BattleType.Siege)
            {
              return true;
            }
            break;

          case PcBuffObjectStatProperty.City:
            if (GameMgr.ProcGame.m_eBattleType != BattleType.Siege)
            {
              return true;
            }
            break;
        }
        break;
      case PcBuffType.Ui_Skill_Hp_Percent:
        if (buffInfo._Property == property)
          return true;
        break;
      default:
        if (buffInfo._Property == property)
        {
          return true;
        }
        break;
    }
    return false;
  }

}
