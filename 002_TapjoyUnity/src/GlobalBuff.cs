/*
 * Keeps global buff percents and values in a grid of GlobalBuffData cells, one cell per buff
 * target and buff type. Structure levels come in through InitGlobalBuffStructure or SetBuffLevel.
 * Each looks up the structure's table row and adds the level to its GlobalBuff base to find the
 * level row. It then writes that row's percent and value into the Structure target. Readers total
 * one type and kind across targets with GetAccumulatedPercent or GetAccumulatedValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores per-kind percents and values for one buff type. A percent of 1 and a value of 0 are the
/// unset defaults. Out-of-range kinds read back as those defaults, and writes to them are dropped.
/// </summary>
public class GlobalBuffData
{
  private uint[] Percents;
  private uint[] Values;
  private byte Count;

  public GlobalBuffType Type = GlobalBuffType.Max;

  public GlobalBuffData(GlobalBuffType type)
  {
    Type = type;

    this.SetToDefault();
  }

  public uint GetPercent(byte kind)
  {
    if (kind >= Count)
      return 1;

    return Percents[kind];
  }

  public void SetPercent(byte kind, uint p)
  {
    if (kind >= Count)
      return;

    Percents[kind] = p;
  }

  public uint GetValue(byte kind)
  {
    // An out-of-range kind returns 0 here, the same as an unset value. The manager's
    // GetValue returns 0 only for a bad target or type.
    if (kind >= Count)
      return 0;

    return Values[kind];
  }

  public void SetValue(byte kind, uint v)
  {
    if (kind >= Count)
      return;

    Values[kind] = v;
  }

  /// <summary>
  /// Type must already be set, as the constructor does. Growth and City get four kinds, Train
  /// three, Multi two, and any other type zero, so every read on such a type returns the default.
  /// </summary>
  private void SetToDefault()
  {
    switch (Type)
    {
      case GlobalBuffType.Growth:
        Count = 4;
        break;
      case GlobalBuffType.Multi:
        Count = 2;
        break;
      case GlobalBuffType.Train:
        Count = 3;
        break;
      case GlobalBuffType.City:
        Count = 4;
        break;
      default:
        Count = 0;
        break;
    }

    Percents = new uint[Count];
    Values = new uint[Count];

    for (byte i = 0; i < Count; i++)
    {
      Percents[i] = 1;
      Values[i] = 0;
    }
  }
}

public class GlobalBuffMgr
{
  // 데이터 단일화를 위한 다차원 배열
  private GlobalBuffData[,] m_BuffList = new GlobalBuffData[(int)GlobalBuffTarget.Max, (int)GlobalBuffType.Max];

  /// <summary>
  /// Fills one fresh cell per type for each target from Structure up to Max, so the accessors below
  /// index straight into it.
  /// </summary>
  public GlobalBuffMgr()
  {
    for (GlobalBuffTarget t = GlobalBuffTarget.Structure; t < GlobalBuffTarget.Max; t++)
    {
      for (GlobalBuffType type = 0; type < GlobalBuffType.Max; type++)
      {
        m_BuffList[(byte)t, (byte)type] = new GlobalBuffData(type);
      }
    }
  }

  /// <summary>
  /// Skips TID 0 entries and passes Init as true, so loading existing levels plays no experience
  /// effect.
  /// </summary>
  public void InitGlobalBuffStructure(UpgradeBase gbsInfo)
  {
    if (gbsInfo == null)
      return;

    IEnumerator iter = gbsInfo._Object.GetEnumerator();

    while (iter.MoveNext())
    {
      ObjectHeader header = iter.Current as ObjectHeader;

      if (header._TID == 0)
        continue;

      this.SetBuffLevel(header._TID, header._Lv, true);
    }
  }

  /// <summary>
  /// The level row's TID is the structure's GlobalBuff base plus Lv, so base 1000 at level 3 reads
  /// row 1003. Only the Structure target is written, and the experience effect plays only on a live
  /// level-up whose row has nonzero Exp.
  /// </summary>
  public void SetBuffLevel(uint gbsTID, byte Lv, bool Init = false)
  {
    TableGBStructureData globalBuffStructureData = GameMgr.TableGBStructure.Get(gbsTID);

    if (globalBuffStructureData == null)
    {
      Debug.Log("Invalid G.B structure TID : " + gbsTID);
      return;
    }

    TableGlobalBuffData globalBuffLvData = GameMgr.TableGlobalBuff.Get(globalBuffStructureData.GlobalBuff + Lv);

    if (globalBuffLvData == null)
    {
      return;
    }

    this.SetPercent(GlobalBuffTarget.Structure, (GlobalBuffType)globalBuffLvData.Type, globalBuffLvData.Kind, (uint)globalBuffLvData.Percent);
    this.SetValue(GlobalBuffTarget.Structure, (GlobalBuffType)globalBuffLvData.Type, globalBuffLvData.Kind, globalBuffLvData.Value);

    if (globalBuffLvData.Exp == 0)
      return;

    if (!Init)
    {
      OnBuffLevelUpEffect(globalBuffLvData.Exp);
    }
  }

  /// <summary>
  /// Flies an experience icon from the first Hall structure to the hero UI; with no Hall nothing is
  /// shown.
  /// </summary>
  private void OnBuffLevelUpEffect(uint exp)
  {
    List<StructureBase> list = GameMgr.PcOwn.GetStructuresByKind((byte)StructureKind.Hall, false);

    if (list.Count == 0)
      return;

    IconEffectParam param = new IconEffectParam();

    param.SrcPos = list[0].m_Transform.position;
    param.DestPos = GameMgr.ProcGame.m_MainUI.GetHeroUITr().position;
    param.Amount = exp;
    param.AmountPerTime = 10;
    param.Style = IconEffectMoveStyle.Curve;
    param.Kind = IconResourceKind.Exp;

    GameMgr.ProcGame.ShowIconEffectUI(param);
  }

  /// <summary>
  /// Looks up the row for the level after the current one, or level 1 when the upgrade is not
  /// active.
  /// </summary>
  public TableGlobalBuffData GetNextGlobalBuffData(uint gbsTID)
  {
    TableGBStructureData gbsData = GameMgr.TableGBStructure.Get(gbsTID);

    if (gbsData == null)
    {
      return null;
    }

    byte Lv = 1;

    if (GameMgr.PcOwn.IsActiveUpgrade(UpgradeType.GbStructure, gbsTID))
    {
      Lv = (byte)(GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GbStructure, gbsTID) + 1);
    }

    return GameMgr.TableGlobalBuff.Get(gbsData.GlobalBuff + Lv);
  }

  /// <summary>
  /// With curLevel it reports the current level, raised to at least 1 so an unbuilt structure maps
  /// to its first row; otherwise it reports the next level. Both outs stay 0 and null for an
  /// unknown TID.
  /// </summary>
  public void GetLevelAndGlobalBuffData(uint globalBuffStructureTID, bool curLevel, out byte level, out TableGlobalBuffData tableGlobalBuffData)
  {
    level = 0;
    tableGlobalBuffData = null;

    TableGBStructureData gbsData = GameMgr.TableGBStructure.Get(globalBuffStructureTID);

    if (gbsData == null)
    {
      Debug.Log("TableGBStructureData is empty : " + globalBuffStructureTID);
      return;
    }

    byte Lv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GbStructure, globalBuffStructureTID);

    if (curLevel)
    {
      if (Lv == 0)
      {
        Lv = 1;
      }
    }
    else
    {
      Lv += 1;
    }

    level = Lv;
    tableGlobalBuffData = GameMgr.TableGlobalBuff.Get(gbsData.GlobalBuff + Lv);
  }

  // TargetValue = 적용될 수치(적용전)
  public int GetAccumulatedPercent(GlobalBuffType type, byte kind, int targetValue)
  {
    // Returns the buffed share of targetValue, not targetValue plus it: with a total of 0.5, a
    // targetValue of 100 gives 50.
    float totalPercent = this.GetAccumulatedPercent(type, kind);

    return Mathf.RoundToInt(targetValue * totalPercent);	// 반올림하여 처리
  }

  /// <summary>
  /// Skips percents of 1 or less so unset cells add nothing, then scales by 0.01; for example,
  /// percents of 20 and 30 give 0.5.
  /// </summary>
  public float GetAccumulatedPercent(GlobalBuffType type, byte kind)
  {
    float TotalPercent = 0;

    for (GlobalBuffTarget t = GlobalBuffTarget.Structure; t < GlobalBuffTarget.Max; t++)
    {
      uint percent = m_BuffList[(byte)t, (int)type].GetPercent(kind);

      if (percent <= 1)
        continue;

      TotalPercent += percent;
    }

    return TotalPercent * 0.01f;
  }

  public uint GetAccumulatedValue(GlobalBuffType type, byte kind)
  {
    uint TotalValue = 0;

    for (GlobalBuffTarget t = GlobalBuffTarget.Structure; t < GlobalBuffTarget.Max; t++)
    {
      TotalValue += m_BuffList[(byte)t, (int)type].GetValue(kind);
    }

    return TotalValue;
  }

  // Handle functions
  public uint GetPercent(GlobalBuffTarget target, GlobalBuffType type, byte kind)
  {
    // A bad target or type gives 1, the same as an unset cell.
    if ((byte)target >= (byte)GlobalBuffTarget.Max || type >= GlobalBuffType.Max)
      return 1;

    return m_BuffList[(byte)target, (int)type].GetPercent(kind);
  }

  public void SetPercent(GlobalBuffTarget target, GlobalBuffType type, byte kind, uint p)
  {
    if ((byte)target >= (byte)GlobalBuffTarget.Max || type >= GlobalBuffType.Max)
      return;

    m_BuffList[(byte)target, (int)type].SetPercent(kind, p);
  }

  public uint GetValue(GlobalBuffTarget target, GlobalBuffType type, byte kind)
  {
    if ((byte)target >= (byte)GlobalBuffTarget.Max || type >= GlobalBuffType.Max)
      return 0;

    return m_BuffList[(byte)target, (int)type].GetValue(kind);
  }

  public void SetValue(GlobalBuffTarget target, GlobalBuffType type, byte kind, uint v)
  {
    if ((byte)target >= (byte)GlobalBuffTarget.Max || type >= GlobalBuffType.Max)
      return;

    m_BuffList[(byte)target, (int)type].SetValue(kind, v);
  }
}
