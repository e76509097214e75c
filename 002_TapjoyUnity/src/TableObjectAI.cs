/*
 * Loads a table of object AI entries into a dictionary keyed by TID and can write the table back
 * out as CSV. SetData reads the inherited _alistString. It skips the first four entries and treats
 * each later one as a Queue of cell strings, which it dequeues in a fixed column order into a
 * TableObjectAIData. Get, GetEnumerator and Count read that dictionary afterwards. The SaveCSV
 * overloads write the first four entries of the inherited _arrContext, then one line per entry in
 * the same column order. They join list columns with '|' so SetData can split them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class TableObjectAI : TableBase
{
    /// <summary>
    /// Holds one entry per distinct TID. SetData keeps the first row seen for a TID, so this can
    /// hold fewer entries than the table has data rows.
    /// </summary>
    public Dictionary<uint, TableObjectAIData> _dicData = new Dictionary<uint, TableObjectAIData>();

    /// <summary>
    /// Both constructors hand the source (a file name, or a buffer with its size) and the text
    /// encoding straight to TableBase; this class adds no work of its own.
    /// </summary>
    public TableObjectAI(string filename, Encoding _Encoding) : base(filename, _Encoding) { }
    public TableObjectAI(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding) { }

    /// <summary>
    /// Parsing is positional: each Dequeue takes the next cell, so the order of the Dequeue calls
    /// below must match the table's column order and the order both SaveCSV writers use. Adding or
    /// reordering a column means changing all three places together.
    /// </summary>
    public override void SetData()
    {
        // Starts at index 4, so the first four rows are never parsed as data; this matches the
        // four leading rows SaveCSV emits from _arrContext.
        for (int i = 4; i < _alistString.Count; ++i)
        {
            Queue q = _alistString[i] as Queue;

            TableObjectAIData data = new TableObjectAIData();

            // An empty cell becomes 0. Any other text must parse as an unsigned 32-bit number, or
            // Convert throws (FormatException for "abc", OverflowException for "-1"), which aborts
            // the rest of the load.
            var _TID = q.Dequeue() as string;
            data.TID = (_TID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(_TID);
            data.Desc = q.Dequeue() as string;
            var _Type = q.Dequeue() as string;
            // Type is a byte, so a cell such as "256" throws OverflowException instead of
            // wrapping.
            data.Type = (_Type.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(_Type);
            var _TypeValue = q.Dequeue() as string;
            data.TypeValue = (_TypeValue.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(_TypeValue);
            var _AffectTID = q.Dequeue() as string;

            // List cells hold values separated by '|'. For example, "101||205|" splits into "101",
            // "", "205", "", the empty pieces are skipped, and AffectTID becomes [101, 205]. An
            // empty cell gives an empty list.
            char[] _AffectTIDDelimiterChars = { '|' };
            string[] _AffectTIDStrings = _AffectTID.Split(_AffectTIDDelimiterChars);
            for (int j = 0; j < _AffectTIDStrings.Length; ++j)
            {
                if (_AffectTIDStrings[j].Length == 0) continue;

                data.AffectTID.Add(Convert.ToUInt32(_AffectTIDStrings[j]));
            }
            var _SkillCount = q.Dequeue() as string;
            // SkillCount is its own column and is not compared with the number of SkillTID values
            // parsed next.
            data.SkillCount = (_SkillCount.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(_SkillCount);
            var _SkillTID = q.Dequeue() as string;

            char[] _SkillTIDDelimiterChars = { '|' };
            string[] _SkillTIDStrings = _SkillTID.Split(_SkillTIDDelimiterChars);
            for (int j = 0; j < _SkillTIDStrings.Length; ++j)
            {
                if (_SkillTIDStrings[j].Length == 0) continue;

                data.SkillTID.Add(Convert.ToUInt32(_SkillTIDStrings[j]));
            }
            var _ConditionType = q.Dequeue() as string;

            // ConditionType, ConditionValue, UseCount and TargetKind parse each piece as a byte,
            // so every piece must be a whole number from 0 to 255.
            char[] _ConditionTypeDelimiterChars = { '|' };
            string[] _ConditionTypeStrings = _ConditionType.Split(_ConditionTypeDelimiterChars);
            for (int j = 0; j < _ConditionTypeStrings.Length; ++j)
            {
                if (_ConditionTypeStrings[j].Length == 0) continue;

                data.ConditionType.Add(Convert.ToByte(_ConditionTypeStrings[j]));
            }
            var _ConditionValue = q.Dequeue() as string;

            char[] _ConditionValueDelimiterChars = { '|' };
            string[] _ConditionValueStrings = _ConditionValue.Split(_ConditionValueDelimiterChars);
            for (int j = 0; j < _ConditionValueStrings.Length; ++j)
            {
                if (_ConditionValueStrings[j].Length == 0) continue;

                data.ConditionValue.Add(Convert.ToByte(_ConditionValueStrings[j]));
            }
            var _UseCount = q.Dequeue() as string;

            char[] _UseCountDelimiterChars = { '|' };
            string[] _UseCountStrings = _UseCount.Split(_UseCountDelimiterChars);
            for (int j = 0; j < _UseCountStrings.Length; ++j)
            {
                if (_UseCountStrings[j].Length == 0) continue;

                data.UseCount.Add(Convert.ToByte(_UseCountStrings[j]));
            }
            var _TargetKind = q.Dequeue() as string;

            char[] _TargetKindDelimiterChars = { '|' };
            string[] _TargetKindStrings = _TargetKind.Split(_TargetKindDelimiterChars);
            for (int j = 0; j < _TargetKindStrings.Length; ++j)
            {
                if (_TargetKindStrings[j].Length == 0) continue;

                data.TargetKind.Add(Convert.ToByte(_TargetKindStrings[j]));
            }
            var _AIEffect = q.Dequeue() as string;

            char[] _AIEffectDelimiterChars = { '|' };
            string[] _AIEffectStrings = _AIEffect.Split(_AIEffectDelimiterChars);
            for (int j = 0; j < _AIEffectStrings.Length; ++j)
            {
                if (_AIEffectStrings[j].Length == 0) continue;

                // AIEffect keeps the pieces as unparsed strings, so any text other than '|' is
                // accepted here.
                data.AIEffect.Add(_AIEffectStrings[j]);
            }
            var _CoolTime = q.Dequeue() as string;

            char[] _CoolTimeDelimiterChars = { '|' };
            string[] _CoolTimeStrings = _CoolTime.Split(_CoolTimeDelimiterChars);
            for (int j = 0; j < _CoolTimeStrings.Length; ++j)
            {
                if (_CoolTimeStrings[j].Length == 0) continue;

                // Convert.ToSingle parses with the current culture, so under a culture with a
                // comma decimal separator a cell like "1.5" is read differently or rejected.
                data.CoolTime.Add(Convert.ToSingle(_CoolTimeStrings[j]));
            }
            var _Range = q.Dequeue() as string;

            char[] _RangeDelimiterChars = { '|' };
            string[] _RangeStrings = _Range.Split(_RangeDelimiterChars);
            for (int j = 0; j < _RangeStrings.Length; ++j)
            {
                if (_RangeStrings[j].Length == 0) continue;

                data.Range.Add(Convert.ToSingle(_RangeStrings[j]));
            }
            var _DelayTime = q.Dequeue() as string;
            // An empty DelayTime or InteractionTime cell becomes 0f.
            data.DelayTime = (_DelayTime.Length == 0) ? Convert.ToSingle(0) : Convert.ToSingle(_DelayTime);
            var _InteractionTime = q.Dequeue() as string;
            data.InteractionTime = (_InteractionTime.Length == 0) ? Convert.ToSingle(0) : Convert.ToSingle(_InteractionTime);

            // Duplicate TIDs: the first row wins and later rows with that TID are dropped without
            // notice, which also keeps Dictionary.Add from throwing ArgumentException. The row is
            // parsed fully before this check, so a bad cell in a duplicate row still throws.
            if (_dicData.ContainsKey(data.TID))
                continue;

            _dicData.Add(data.TID, data);
        }
    }

    /// <summary>
    /// When tid is absent, TryGetValue leaves data at its default (null if TableObjectAIData is a
    /// class), and that is returned, so callers must check the result.
    /// </summary>
    public TableObjectAIData Get(uint tid)
    {
        TableObjectAIData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }

    /// <summary>
    /// Returning the dictionary's struct enumerator lets foreach run over the table without boxing.
    /// The order is Dictionary enumeration order, which is not guaranteed to match the source rows.
    /// </summary>
    public Dictionary<uint, TableObjectAIData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Encoding.Default is the platform's default encoding, so the bytes written can differ between
    /// machines and runtimes.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }
    /// <summary>
    /// Writes every entry in _dicData to &lt;path&gt;/TableObjectAI.csv, creating the directory
    /// first if it does not exist.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        string filename = string.Format("{0}/{1}.csv", path, "TableObjectAI");

        SimpleCSVWriter wr = new SimpleCSVWriter(filename, false, encoding);
        bool containFlag;
        // Copies the first four entries of _arrContext ahead of the data, giving the file the four
        // leading rows that SetData skips on reading.
        for (byte j = 0; j < 4; ++j)
        {
            Array kindData = _arrContext[j];
            // Every cell but the last gets a trailing comma. A cell containing a double quote,
            // comma or apostrophe is wrapped in double quotes, so a,b is written as "a,b". The
            // last cell is written after this loop without the quote check and ends the line with
            // CRLF.
            for (int i = 0; i < kindData.Length - 1; ++i)
            {
                containFlag = ((string)kindData.GetValue(i)).Contains("\"");
                containFlag = containFlag || ((string)kindData.GetValue(i)).Contains(",");
                containFlag = containFlag || ((string)kindData.GetValue(i)).Contains("'");

                if (containFlag) wr.Write("\"");
                wr.Write((string)kindData.GetValue(i));
                if (containFlag) wr.Write("\"");
                wr.Write(",");
            }

            wr.Write((string)kindData.GetValue(kindData.Length - 1));
            wr.Write("\r\n");
        }

        // Data lines follow the column order SetData dequeues, so a file written here can be
        // loaded again.
        foreach (KeyValuePair<uint, TableObjectAIData> kvp in _dicData)
        {
            wr.Write(kvp.Value.TID.ToString());
            wr.Write(",");
            // Desc is the only free-text scalar column, so it gets the same quote wrapping as the
            // leading cells.
            containFlag = kvp.Value.Desc.Contains("\"");
            containFlag = containFlag || kvp.Value.Desc.Contains(",");
            containFlag = containFlag || kvp.Value.Desc.Contains("'");

            if (containFlag) wr.Write("\"");
            wr.Write(kvp.Value.Desc);
            if (containFlag) wr.Write("\"");
            wr.Write(",");
            wr.Write(kvp.Value.Type.ToString());
            wr.Write(",");
            wr.Write(kvp.Value.TypeValue.ToString());
            wr.Write(",");
            // List columns are rebuilt by joining with '|': [101, 205] gives "101|205", and an
            // empty list gives an empty cell, which SetData reads back as an empty list.
            var _AffectTIDData = string.Empty;
            var _AffectTIDDatas = kvp.Value.AffectTID;
            for (int j = 0; j < _AffectTIDDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_AffectTIDData))
                    _AffectTIDData = _AffectTIDDatas[j].ToString();
                else
                    _AffectTIDData = _AffectTIDData + "|" + _AffectTIDDatas[j].ToString();
            }

            wr.Write(_AffectTIDData);
            wr.Write(",");
            wr.Write(kvp.Value.SkillCount.ToString());
            wr.Write(",");
            var _SkillTIDData = string.Empty;
            var _SkillTIDDatas = kvp.Value.SkillTID;
            for (int j = 0; j < _SkillTIDDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_SkillTIDData))
                    _SkillTIDData = _SkillTIDDatas[j].ToString();
                else
                    _SkillTIDData = _SkillTIDData + "|" + _SkillTIDDatas[j].ToString();
            }

            wr.Write(_SkillTIDData);
            wr.Write(",");
            var _ConditionTypeData = string.Empty;
            var _ConditionTypeDatas = kvp.Value.ConditionType;
            for (int j = 0; j < _ConditionTypeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_ConditionTypeData))
                    _ConditionTypeData = _ConditionTypeDatas[j].ToString();
                else
                    _ConditionTypeData = _ConditionTypeData + "|" + _ConditionTypeDatas[j].ToString();
            }

            wr.Write(_ConditionTypeData);
            wr.Write(",");
            var _ConditionValueData = string.Empty;
            var _ConditionValueDatas = kvp.Value.ConditionValue;
            for (int j = 0; j < _ConditionValueDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_ConditionValueData))
                    _ConditionValueData = _ConditionValueDatas[j].ToString();
                else
                    _ConditionValueData = _ConditionValueData + "|" + _ConditionValueDatas[j].ToString();
            }

            wr.Write(_ConditionValueData);
            wr.Write(",");
            var _UseCountData = string.Empty;
            var _UseCountDatas = kvp.Value.UseCount;
            for (int j = 0; j < _UseCountDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_UseCountData))
                    _UseCountData = _UseCountDatas[j].ToString();
                else
                    _UseCountData = _UseCountData + "|" + _UseCountDatas[j].ToString();
            }

            wr.Write(_UseCountData);
            wr.Write(",");
            var _TargetKindData = string.Empty;
            var _TargetKindDatas = kvp.Value.TargetKind;
            for (int j = 0; j < _TargetKindDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_TargetKindData))
                    _TargetKindData = _TargetKindDatas[j].ToString();
                else
                    _TargetKindData = _TargetKindData + "|" + _TargetKindDatas[j].ToString();
            }

            wr.Write(_TargetKindData);
            wr.Write(",");
            var _AIEffectData = string.Empty;
            var _AIEffectDatas = kvp.Value.AIEffect;
            for (int j = 0; j < _AIEffectDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_AIEffectData))
                    _AIEffectData = _AIEffectDatas[j].ToString();
                else
                    _AIEffectData = _AIEffectData + "|" + _AIEffectDatas[j].ToString();
            }

            wr.Write(_AIEffectData);
            wr.Write(",");
            var _CoolTimeData = string.Empty;
            var _CoolTimeDatas = kvp.Value.CoolTime;
            for (int j = 0; j < _CoolTimeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_CoolTimeData))
                    _CoolTimeData = _CoolTimeDatas[j].ToString();
                else
                    _CoolTimeData = _CoolTimeData + "|" + _CoolTimeDatas[j].ToString();
            }

            // float.ToString uses the current culture, so the result matches Convert.ToSingle in
            // SetData only when both run under the same culture.
            wr.Write(Cell(_CoolTimeData));
            wr.Write(",");
            var _RangeData = string.Empty;
            var _RangeDatas = kvp.Value.Range;
            for (int j = 0; j < _RangeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_RangeData))
                    _RangeData = _RangeDatas[j].ToString();
                else
                    _RangeData = _RangeData + "|" + _RangeDatas[j].ToString();
            }

            wr.Write(Cell(_RangeData));
            wr.Write(",");
            wr.Write(Cell(kvp.Value.DelayTime.ToString()));
            wr.Write(",");
            wr.Write(Cell(kvp.Value.InteractionTime.ToString()));
            wr.Write("\r\n");
        }

        wr.Close();
    }

    /// <summary>
    /// Delegates to the overload below with Encoding.Default.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectAIData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes the given list, not _dicData, to &lt;path&gt;/TableObjectAI_&lt;tid&gt;.csv; tid only
    /// names the file, so tid 105 gives TableObjectAI_105.csv. The four leading rows still come
    /// from this table's _arrContext, and data rows use the same column layout as the full export.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectAIData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);

        string filename = string.Format("{0}/{1}_{2}.csv", path, "TableObjectAI", tid);

        SimpleCSVWriter wr = new SimpleCSVWriter(filename, false, encoding);
        bool containFlag;
        for (byte j = 0; j < 4; ++j)
        {
            Array kindData = _arrContext[j];
            for (int i = 0; i < kindData.Length - 1; ++i)
            {
                containFlag = ((string)kindData.GetValue(i)).Contains("\"");
                containFlag = containFlag || ((string)kindData.GetValue(i)).Contains(",");
                containFlag = containFlag || ((string)kindData.GetValue(i)).Contains("'");

                if (containFlag) wr.Write("\"");
                wr.Write((string)kindData.GetValue(i));
                if (containFlag) wr.Write("\"");
                wr.Write(",");
            }

            wr.Write((string)kindData.GetValue(kindData.Length - 1));
            wr.Write("\r\n");
        }

        // Entries are written in list order as given, with no duplicate-TID check and no lookup
        // against _dicData.
        foreach (TableObjectAIData data in listTbl)
        {
            wr.Write(data.TID.ToString());
            wr.Write(",");
            containFlag = data.Desc.Contains("\"");
            containFlag = containFlag || data.Desc.Contains(",");
            containFlag = containFlag || data.Desc.Contains("'");

            if (containFlag) wr.Write("\"");
            wr.Write(data.Desc);
            if (containFlag) wr.Write("\"");
            wr.Write(",");
            wr.Write(data.Type.ToString());
            wr.Write(",");
            wr.Write(data.TypeValue.ToString());
            wr.Write(",");
            var _AffectTIDData = string.Empty;
            var _AffectTIDDatas = data.AffectTID;
            for (int j = 0; j < _AffectTIDDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_AffectTIDData))
                    _AffectTIDData = _AffectTIDDatas[j].ToString();
                else
                    _AffectTIDData = _AffectTIDData + "|" + _AffectTIDDatas[j].ToString();
            }

            wr.Write(_AffectTIDData);
            wr.Write(",");
            wr.Write(data.SkillCount.ToString());
            wr.Write(",");
            var _SkillTIDData = string.Empty;
            var _SkillTIDDatas = data.SkillTID;
            for (int j = 0; j < _SkillTIDDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_SkillTIDData))
                    _SkillTIDData = _SkillTIDDatas[j].ToString();
                else
                    _SkillTIDData = _SkillTIDData + "|" + _SkillTIDDatas[j].ToString();
            }

            wr.Write(_SkillTIDData);
            wr.Write(",");
            var _ConditionTypeData = string.Empty;
            var _ConditionTypeDatas = data.ConditionType;
            for (int j = 0; j < _ConditionTypeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_ConditionTypeData))
                    _ConditionTypeData = _ConditionTypeDatas[j].ToString();
                else
                    _ConditionTypeData = _ConditionTypeData + "|" + _ConditionTypeDatas[j].ToString();
            }

            wr.Write(_ConditionTypeData);
            wr.Write(",");
            var _ConditionValueData = string.Empty;
            var _ConditionValueDatas = data.ConditionValue;
            for (int j = 0; j < _ConditionValueDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_ConditionValueData))
                    _ConditionValueData = _ConditionValueDatas[j].ToString();
                else
                    _ConditionValueData = _ConditionValueData + "|" + _ConditionValueDatas[j].ToString();
            }

            wr.Write(_ConditionValueData);
            wr.Write(",");
            var _UseCountData = string.Empty;
            var _UseCountDatas = data.UseCount;
            for (int j = 0; j < _UseCountDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_UseCountData))
                    _UseCountData = _UseCountDatas[j].ToString();
                else
                    _UseCountData = _UseCountData + "|" + _UseCountDatas[j].ToString();
            }

            wr.Write(_UseCountData);
            wr.Write(",");
            var _TargetKindData = string.Empty;
            var _TargetKindDatas = data.TargetKind;
            for (int j = 0; j < _TargetKindDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_TargetKindData))
                    _TargetKindData = _TargetKindDatas[j].ToString();
                else
                    _TargetKindData = _TargetKindData + "|" + _TargetKindDatas[j].ToString();
            }

            wr.Write(_TargetKindData);
            wr.Write(",");
            var _AIEffectData = string.Empty;
            var _AIEffectDatas = data.AIEffect;
            for (int j = 0; j < _AIEffectDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_AIEffectData))
                    _AIEffectData = _AIEffectDatas[j].ToString();
                else
                    _AIEffectData = _AIEffectData + "|" + _AIEffectDatas[j].ToString();
            }

            wr.Write(_AIEffectData);
            wr.Write(",");
            var _CoolTimeData = string.Empty;
            var _CoolTimeDatas = data.CoolTime;
            for (int j = 0; j < _CoolTimeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_CoolTimeData))
                    _CoolTimeData = _CoolTimeDatas[j].ToString();
                else
                    _CoolTimeData = _CoolTimeData + "|" + _CoolTimeDatas[j].ToString();
            }

            wr.Write(Cell(_CoolTimeData));
            wr.Write(",");
            var _RangeData = string.Empty;
            var _RangeDatas = data.Range;
            for (int j = 0; j < _RangeDatas.Count; ++j)
            {
                if (string.IsNullOrEmpty(_RangeData))
                    _RangeData = _RangeDatas[j].ToString();
                else
                    _RangeData = _RangeData + "|" + _RangeDatas[j].ToString();
            }

            wr.Write(Cell(_RangeData));
            wr.Write(",");
            wr.Write(Cell(data.DelayTime.ToString()));
            wr.Write(",");
            wr.Write(Cell(data.InteractionTime.ToString()));
            wr.Write("\r\n");
        }

        wr.Close();
    }

    /// <summary>
    /// Counts the distinct TIDs kept by SetData, which can be fewer than the data rows when TIDs
    /// repeat.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
