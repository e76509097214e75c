/*
 * Turns rows of a text table into TableObjectData records keyed by TID, and writes those records
 * back out as CSV. SetData reads the row queues that the TableBase base class holds in
 * _alistString. It skips the first four entries, dequeues 36 cells per row in a fixed column
 * order, and stores each record in _dicData unless its TID is already present. Get, GetEnumerator
 * and Count read from that dictionary. The SaveCSV overloads write the first four entries of
 * _arrContext as header lines, then one line per record in the same column order SetData consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// One row of the object table. The field order here matches both the dequeue order in SetData and
/// the write order in SaveCSV, so adding or moving a column means changing all three in step.
/// </summary>
public class TableObjectData
{
    public uint TID;
    public string Desc;
    public string Name;
    public byte Race;
    public byte CompleteData;
    public byte Type;
    public byte Kind;
    public uint Property;
    public uint SpecialValue;
    public uint Option;
    public byte Category;
    public byte DefenceType;
    public byte MoveType;
    public byte Cost;
    public byte OpenLv;
    public byte MaxLv;
    /// <summary>
    /// Filled from one cell holding byte values separated by '|'. It starts empty and stays empty
    /// when the cell is blank.
    /// </summary>
    public List<byte> UnlockCount = new List<byte>();
    public uint AttackSkillTID;
    /// <summary>
    /// Uses the same '|'-separated format as UnlockCount but parses each piece as a uint, so
    /// "101|102" gives [101, 102].
    /// </summary>
    public List<uint> SkillTID = new List<uint>();
    public uint AddObjectTID;
    public float Width;
    public float Height;
    public byte GridX;
    public byte GridZ;
    public string CastEffect;
    public byte GetMP;
    public byte CameraWeight;
    public float CollOffset;
    public float AniMoveSpeed;
    public string Icon;
    public string SimpleTooltip;
    public string Tooltip;
    public byte OpenPriceType;
    public byte OpenPriceKind;
    public ulong OpenPriceValue;
    public byte Timelimit;
}

public class TableObject : TableBase
{
    /// <summary>
    /// Records keyed by TID. The field is public, so callers can change it directly, and Get, Count
    /// and the whole-table SaveCSV see whatever it holds at the time.
    /// </summary>
    public Dictionary<uint, TableObjectData> _dicData = new Dictionary<uint, TableObjectData>();

    /// <summary>
    /// Both constructors only forward their arguments to TableBase, one with a file name and one
    /// with a byte buffer and its size; this class adds no loading steps of its own.
    /// </summary>
    public TableObject(string filename, Encoding _Encoding) : base(filename, _Encoding){}
    public TableObject(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding){}

    /// <summary>
    /// Parses each row queue into a TableObjectData. Every numeric cell follows one pattern: an
    /// empty string becomes 0 and anything else goes through Convert. So "12" gives 12 and "" gives
    /// 0, while "abc" throws FormatException and "300" in a byte column throws OverflowException.
    /// Either exception stops the load, and rows added before it stay in _dicData.
    /// </summary>
    public override void SetData()
    {
        // Starts at index 4, so the first four entries are never parsed as records. SaveCSV
        // likewise writes four header lines before any data.
        for (int i = 4; i < _alistString.Count; i++)
        {
            // Each entry is cast to a Queue of string cells, and cells are consumed strictly in
            // order. Every Dequeue below is therefore tied to one column position, and a row with
            // fewer than 36 cells throws InvalidOperationException when the queue runs out.
            Queue queueTemp = (Queue)_alistString[i];
            TableObjectData data = new TableObjectData();
            string tempTID = (string)queueTemp.Dequeue();
            // A blank TID becomes key 0, so several rows with blank TIDs collapse to the first one
            // under the duplicate check below.
            data.TID = (tempTID.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempTID);
            data.Desc = (string)queueTemp.Dequeue();
            data.Name = (string)queueTemp.Dequeue();
            string tempRace = (string)queueTemp.Dequeue();
            data.Race = (tempRace.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempRace);
            string tempCompleteData = (string)queueTemp.Dequeue();
            data.CompleteData = (tempCompleteData.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempCompleteData);
            string tempType = (string)queueTemp.Dequeue();
            data.Type = (tempType.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempType);
            string tempKind = (string)queueTemp.Dequeue();
            data.Kind = (tempKind.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempKind);
            string tempProperty = (string)queueTemp.Dequeue();
            data.Property = (tempProperty.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempProperty);
            string tempSpecialValue = (string)queueTemp.Dequeue();
            data.SpecialValue = (tempSpecialValue.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempSpecialValue);
            string tempOption = (string)queueTemp.Dequeue();
            data.Option = (tempOption.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempOption);
            string tempCategory = (string)queueTemp.Dequeue();
            data.Category = (tempCategory.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempCategory);
            string tempDefenceType = (string)queueTemp.Dequeue();
            data.DefenceType = (tempDefenceType.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempDefenceType);
            string tempMoveType = (string)queueTemp.Dequeue();
            data.MoveType = (tempMoveType.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempMoveType);
            string tempCost = (string)queueTemp.Dequeue();
            data.Cost = (tempCost.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempCost);
            string tempOpenLv = (string)queueTemp.Dequeue();
            data.OpenLv = (tempOpenLv.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempOpenLv);
            string tempMaxLv = (string)queueTemp.Dequeue();
            data.MaxLv = (tempMaxLv.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempMaxLv);
            string strUnlockCount = (string)queueTemp.Dequeue();
            // Splits on '|' and skips empty pieces, so "3||5|" gives [3, 5]. An empty cell gives
            // an empty list rather than a single 0 entry.
            string[] strSepUnlockCount = strUnlockCount.Split('|');
            foreach (string val in strSepUnlockCount)
            {
                if(val.Length == 0) continue;
                data.UnlockCount.Add(Convert.ToByte(val));
            }
            string tempAttackSkillTID = (string)queueTemp.Dequeue();
            data.AttackSkillTID = (tempAttackSkillTID.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempAttackSkillTID);
            string strSkillTID = (string)queueTemp.Dequeue();
            string[] strSepSkillTID = strSkillTID.Split('|');
            foreach (string val in strSepSkillTID)
            {
                if(val.Length == 0) continue;
                data.SkillTID.Add(Convert.ToUInt32(val));
            }
            string tempAddObjectTID = (string)queueTemp.Dequeue();
            data.AddObjectTID = (tempAddObjectTID.Length == 0)?Convert.ToUInt32(0):Convert.ToUInt32(tempAddObjectTID);
            string tempWidth = (string)queueTemp.Dequeue();
            // Convert.ToSingle parses with the current culture, so how a cell such as "1.5" is
            // read depends on the machine's decimal separator.
            data.Width = (tempWidth.Length == 0)?Convert.ToSingle(0):Convert.ToSingle(tempWidth);
            string tempHeight = (string)queueTemp.Dequeue();
            data.Height = (tempHeight.Length == 0)?Convert.ToSingle(0):Convert.ToSingle(tempHeight);
            string tempGridX = (string)queueTemp.Dequeue();
            data.GridX = (tempGridX.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempGridX);
            string tempGridZ = (string)queueTemp.Dequeue();
            data.GridZ = (tempGridZ.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempGridZ);
            // String columns such as CastEffect, Icon and the tooltips are stored exactly as
            // dequeued, with no trimming or defaulting.
            data.CastEffect = (string)queueTemp.Dequeue();
            string tempGetMP = (string)queueTemp.Dequeue();
            data.GetMP = (tempGetMP.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempGetMP);
            string tempCameraWeight = (string)queueTemp.Dequeue();
            data.CameraWeight = (tempCameraWeight.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempCameraWeight);
            string tempCollOffset = (string)queueTemp.Dequeue();
            data.CollOffset = (tempCollOffset.Length == 0)?Convert.ToSingle(0):Convert.ToSingle(tempCollOffset);
            string tempAniMoveSpeed = (string)queueTemp.Dequeue();
            data.AniMoveSpeed = (tempAniMoveSpeed.Length == 0)?Convert.ToSingle(0):Convert.ToSingle(tempAniMoveSpeed);
            data.Icon = (string)queueTemp.Dequeue();
            data.SimpleTooltip = (string)queueTemp.Dequeue();
            data.Tooltip = (string)queueTemp.Dequeue();
            string tempOpenPriceType = (string)queueTemp.Dequeue();
            data.OpenPriceType = (tempOpenPriceType.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempOpenPriceType);
            string tempOpenPriceKind = (string)queueTemp.Dequeue();
            data.OpenPriceKind = (tempOpenPriceKind.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempOpenPriceKind);
            string tempOpenPriceValue = (string)queueTemp.Dequeue();
            // OpenPriceValue is the only 64-bit column, so values above the uint range are
            // accepted here but overflow in the uint columns.
            data.OpenPriceValue = (tempOpenPriceValue.Length == 0)?Convert.ToUInt64(0):Convert.ToUInt64(tempOpenPriceValue);
            string tempTimelimit = (string)queueTemp.Dequeue();
            data.Timelimit = (tempTimelimit.Length == 0)?Convert.ToByte(0):Convert.ToByte(tempTimelimit);

            // When a TID repeats, the first row read is kept and later rows with the same TID are
            // dropped without notice.
            if (_dicData.ContainsKey(data.TID)) continue;

            _dicData.Add(data.TID, data);
        }
    }

    /// <summary>
    /// Returns null when tid is not in the table, because TryGetValue leaves ret at its default.
    /// Callers must check the result before using it.
    /// </summary>
    public TableObjectData Get(uint tid)
    {
        TableObjectData ret;
        _dicData.TryGetValue(tid, out ret);
        return ret;
    }

    /// <summary>
    /// Returning the dictionary's enumerator lets callers write foreach directly over a TableObject
    /// and get KeyValuePair&lt;uint, TableObjectData&gt; items. Changing _dicData during such a
    /// loop makes the enumerator throw.
    /// </summary>
    public Dictionary<uint, TableObjectData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Passes Encoding.Default, so the bytes written depend on the platform's default encoding.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

    /// <summary>
    /// Writes the whole table to path/TableObject.csv, creating the directory first if it does not
    /// exist.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        if(!Directory.Exists(path))
        Directory.CreateDirectory(path);
        string fileSavePath = string.Format("{0}/TableObject.csv", path);
        SimpleCSVWriter scsv = new SimpleCSVWriter(fileSavePath, false, encoding);

        string temp = string.Empty;
        bool bAddDQ;
        // Copies the first four entries of _arrContext as header lines. Each cell except the last
        // is wrapped in double quotes when it contains a double quote, comma or single quote, and
        // is then followed by a comma. The last cell is written as is and ends the line with CRLF.
        for (byte i = 0; i < 4; i++)
        {
            Array strAryTemp = _arrContext[i];
            for (int j = 0; j < strAryTemp.Length-1; j++)
            {
                bAddDQ = ((string)strAryTemp.GetValue(j)).Contains("\"");
                bAddDQ = bAddDQ || ((string)strAryTemp.GetValue(j)).Contains(",");
                bAddDQ = bAddDQ || ((string)strAryTemp.GetValue(j)).Contains("\'");
                if (bAddDQ) scsv.Write("\"");
                scsv.Write((string)strAryTemp.GetValue(j));
                if (bAddDQ) scsv.Write("\"");
                scsv.Write(",");
            }
            scsv.Write((string)strAryTemp.GetValue(strAryTemp.Length - 1));
            scsv.Write("\r\n");
        }

        // Writes one line per record, in the dictionary's enumeration order and in the column
        // order SetData reads. String columns use the same quoting test as the header cells, and
        // integer columns use ToString.
        foreach(KeyValuePair<uint, TableObjectData> pair in _dicData)
        {
            scsv.Write(pair.Value.TID.ToString());
            scsv.Write(",");
            bAddDQ = pair.Value.Desc.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.Desc.Contains(",");
            bAddDQ = bAddDQ || pair.Value.Desc.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.Desc);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.Value.Name.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.Name.Contains(",");
            bAddDQ = bAddDQ || pair.Value.Name.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.Name);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.Value.Race.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.CompleteData.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Type.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Kind.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Property.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.SpecialValue.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Option.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Category.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.DefenceType.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.MoveType.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Cost.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.OpenLv.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.MaxLv.ToString());
            scsv.Write(",");
            // Rebuilds the '|'-joined cell that SetData splits, so [3, 5, 7] becomes "3|5|7" and
            // an empty list becomes an empty cell, which reads back as an empty list. temp must be
            // cleared here because it still holds text from the previous record.
            temp = string.Empty;
            List<byte> lUnlockCount = pair.Value.UnlockCount;
            for (int i = 0; i < lUnlockCount.Count; i++)
            {
                if (string.IsNullOrEmpty(temp))
                {
                    temp = lUnlockCount[i].ToString();
                }
                else
                {
                    temp += "|" + lUnlockCount[i];
                }
            }
            scsv.Write(temp);
            scsv.Write(",");
            scsv.Write(pair.Value.AttackSkillTID.ToString());
            scsv.Write(",");
            // Same join as for UnlockCount. temp is cleared again so the SkillTID cell does not
            // start with the UnlockCount text.
            temp = string.Empty;
            List<uint> lSkillTID = pair.Value.SkillTID;
            for (int i = 0; i < lSkillTID.Count; i++)
            {
                if (string.IsNullOrEmpty(temp))
                {
                    temp = lSkillTID[i].ToString();
                }
                else
                {
                    temp += "|" + lSkillTID[i];
                }
            }
            scsv.Write(temp);
            scsv.Write(",");
            scsv.Write(pair.Value.AddObjectTID.ToString());
            scsv.Write(",");
            // Float columns are formatted through FloatCell, unlike the integer columns, which use
            // ToString.
            scsv.Write(FloatCell(pair.Value.Width));
            scsv.Write(",");
            scsv.Write(FloatCell(pair.Value.Height));
            scsv.Write(",");
            scsv.Write(pair.Value.GridX.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.GridZ.ToString());
            scsv.Write(",");
            bAddDQ = pair.Value.CastEffect.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.CastEffect.Contains(",");
            bAddDQ = bAddDQ || pair.Value.CastEffect.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.CastEffect);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.Value.GetMP.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.CameraWeight.ToString());
            scsv.Write(",");
            scsv.Write(FloatCell(pair.Value.CollOffset));
            scsv.Write(",");
            scsv.Write(FloatCell(pair.Value.AniMoveSpeed));
            scsv.Write(",");
            bAddDQ = pair.Value.Icon.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.Icon.Contains(",");
            bAddDQ = bAddDQ || pair.Value.Icon.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.Icon);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.Value.SimpleTooltip.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.SimpleTooltip.Contains(",");
            bAddDQ = bAddDQ || pair.Value.SimpleTooltip.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.SimpleTooltip);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.Value.Tooltip.Contains("\"");
            bAddDQ = bAddDQ || pair.Value.Tooltip.Contains(",");
            bAddDQ = bAddDQ || pair.Value.Tooltip.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Value.Tooltip);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.Value.OpenPriceType.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.OpenPriceKind.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.OpenPriceValue.ToString());
            scsv.Write(",");
            scsv.Write(pair.Value.Timelimit.ToString());
            scsv.Write("\r\n");
        }

        scsv.Close();
    }

    /// <summary>
    /// Writes listTbl rather than _dicData, to path/TableObject_{tid}.csv; for example, tid 1001
    /// gives TableObject_1001.csv. tid only names the file and filters nothing.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Uses the same header lines and row format as the whole-table SaveCSV. listTbl is written in
    /// list order, and duplicate TIDs in it become separate lines.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        string fileSavePath = string.Format("{0}/TableObject_{1}.csv", path, tid);
        SimpleCSVWriter scsv = new SimpleCSVWriter(fileSavePath, false, encoding);

        string temp = string.Empty;
        bool bAddDQ;
        for (byte i = 0; i < 4; i++)
        {
            Array strAryTemp = _arrContext[i];
            for (int j = 0; j < strAryTemp.Length - 1; j++)
            {
                bAddDQ = ((string)strAryTemp.GetValue(j)).Contains("\"");
                bAddDQ = bAddDQ || ((string)strAryTemp.GetValue(j)).Contains(",");
                bAddDQ = bAddDQ || ((string)strAryTemp.GetValue(j)).Contains("\'");
                if (bAddDQ) scsv.Write("\"");
                scsv.Write((string)strAryTemp.GetValue(j));
                if (bAddDQ) scsv.Write("\"");
                scsv.Write(",");
            }
            scsv.Write((string)strAryTemp.GetValue(strAryTemp.Length - 1));
            scsv.Write("\r\n");
        }

        // Here pair is a TableObjectData, not a key-value pair, and each list entry becomes one
        // line.
        foreach (TableObjectData pair in listTbl)
        {
            scsv.Write(pair.TID.ToString());
            scsv.Write(",");
            bAddDQ = pair.Desc.Contains("\"");
            bAddDQ = bAddDQ || pair.Desc.Contains(",");
            bAddDQ = bAddDQ || pair.Desc.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Desc);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.Name.Contains("\"");
            bAddDQ = bAddDQ || pair.Name.Contains(",");
            bAddDQ = bAddDQ || pair.Name.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Name);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.Race.ToString());
            scsv.Write(",");
            scsv.Write(pair.CompleteData.ToString());
            scsv.Write(",");
            scsv.Write(pair.Type.ToString());
            scsv.Write(",");
            scsv.Write(pair.Kind.ToString());
            scsv.Write(",");
            scsv.Write(pair.Property.ToString());
            scsv.Write(",");
            scsv.Write(pair.SpecialValue.ToString());
            scsv.Write(",");
            scsv.Write(pair.Option.ToString());
            scsv.Write(",");
            scsv.Write(pair.Category.ToString());
            scsv.Write(",");
            scsv.Write(pair.DefenceType.ToString());
            scsv.Write(",");
            scsv.Write(pair.MoveType.ToString());
            scsv.Write(",");
            scsv.Write(pair.Cost.ToString());
            scsv.Write(",");
            scsv.Write(pair.OpenLv.ToString());
            scsv.Write(",");
            scsv.Write(pair.MaxLv.ToString());
            scsv.Write(",");
            temp = string.Empty;
            List<byte> lUnlockCount = pair.UnlockCount;
            for (int i = 0; i < lUnlockCount.Count; i++)
            {
                if (string.IsNullOrEmpty(temp))
                {
                    temp = lUnlockCount[i].ToString();
                }
                else
                {
                    temp += "|" + lUnlockCount[i];
                }
            }
            scsv.Write(temp);
            scsv.Write(",");
            scsv.Write(pair.AttackSkillTID.ToString());
            scsv.Write(",");
            temp = string.Empty;
            List<uint> lSkillTID = pair.SkillTID;
            for (int i = 0; i < lSkillTID.Count; i++)
            {
                if (string.IsNullOrEmpty(temp))
                {
                    temp = lSkillTID[i].ToString();
                }
                else
                {
                    temp += "|" + lSkillTID[i];
                }
            }
            scsv.Write(temp);
            scsv.Write(",");
            scsv.Write(pair.AddObjectTID.ToString());
            scsv.Write(",");
            scsv.Write(FloatCell(pair.Width));
            scsv.Write(",");
            scsv.Write(FloatCell(pair.Height));
            scsv.Write(",");
            scsv.Write(pair.GridX.ToString());
            scsv.Write(",");
            scsv.Write(pair.GridZ.ToString());
            scsv.Write(",");
            bAddDQ = pair.CastEffect.Contains("\"");
            bAddDQ = bAddDQ || pair.CastEffect.Contains(",");
            bAddDQ = bAddDQ || pair.CastEffect.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.CastEffect);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.GetMP.ToString());
            scsv.Write(",");
            scsv.Write(pair.CameraWeight.ToString());
            scsv.Write(",");
            scsv.Write(FloatCell(pair.CollOffset));
            scsv.Write(",");
            scsv.Write(FloatCell(pair.AniMoveSpeed));
            scsv.Write(",");
            bAddDQ = pair.Icon.Contains("\"");
            bAddDQ = bAddDQ || pair.Icon.Contains(",");
            bAddDQ = bAddDQ || pair.Icon.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Icon);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.SimpleTooltip.Contains("\"");
            bAddDQ = bAddDQ || pair.SimpleTooltip.Contains(",");
            bAddDQ = bAddDQ || pair.SimpleTooltip.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.SimpleTooltip);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            bAddDQ = pair.Tooltip.Contains("\"");
            bAddDQ = bAddDQ || pair.Tooltip.Contains(",");
            bAddDQ = bAddDQ || pair.Tooltip.Contains("\'");
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(pair.Tooltip);
            if (bAddDQ) scsv.Write("\"");
            scsv.Write(",");
            scsv.Write(pair.OpenPriceType.ToString());
            scsv.Write(",");
            scsv.Write(pair.OpenPriceKind.ToString());
            scsv.Write(",");
            scsv.Write(pair.OpenPriceValue.ToString());
            scsv.Write(",");
            scsv.Write(pair.Timelimit.ToString());
            scsv.Write("\r\n");
        }

        scsv.Close();
    }

    /// <summary>
    /// Counts distinct TIDs kept by SetData rather than rows read, because rows with a repeated TID
    /// are dropped.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }

}
