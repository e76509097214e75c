/*
 * Holds one row of an AI table as public fields, with no methods, constructors or validation.
 */
using System;
using System.Collections.Generic;

public class TableObjectAIData
{
    public uint TID;
    public string Desc;
    /// <summary>
    /// Each list field starts as a new empty list, so callers can Add to it without a null check.
    /// </summary>
    public List<uint> AffectTID = new List<uint>();
    public byte Type;
    public uint TypeValue;
    public List<uint> SkillTID = new List<uint>();
    public byte SkillCount;
    public List<byte> ConditionType = new List<byte>();
    public List<byte> ConditionValue = new List<byte>();
    public List<byte> UseCount = new List<byte>();
    public List<byte> TargetKind = new List<byte>();
    public List<string> AIEffect = new List<string>();
    public List<float> CoolTime = new List<float>();
    public List<float> Range = new List<float>();
    public float DelayTime;
    public float InteractionTime;
}
