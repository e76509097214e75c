/*
 * Loads the rows of a text table into records keyed by TID and writes them back out as CSV.
 * SetData walks the parsed rows after the first four and dequeues each row's cells in a fixed
 * column order. It converts them into a TableBattleAncientBaseData and keeps the first row for
 * each TID. Get, GetEnumerator and Count read that dictionary. The SaveCSV overloads write the
 * four _arrContext header lines and then one comma-separated line per record, joining list columns
 * with '|'. If SetData has not run, the whole-table overload writes only the header lines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

public class TableBattleAncientBase : TableBase
{
    /// <summary>
    /// Keyed by TID and holding only the first row seen for each TID, so its count can be smaller
    /// than the number of data rows.
    /// </summary>
    public Dictionary<uint, TableBattleAncientBaseData> _dicData = new Dictionary<uint, TableBattleAncientBaseData>();
    public TableBattleAncientBase(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }
    public TableBattleAncientBase(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }
    override public void SetData()
    {
        // Starts at index 4, so the first four parsed rows never become records; SaveCSV writes
        // the first four _arrContext entries back as header lines instead.
        for (int i = 4; i < _alistString.Count; i++)
        {
            // Each row is a Queue of cell strings, so every Dequeue below takes the next column.
            // Reordering these reads shifts every later field, and a row with too few cells makes
            // Dequeue throw InvalidOperationException.
            Queue arrString = (Queue)_alistString[i];
            TableBattleAncientBaseData data = new TableBattleAncientBaseData();
            // 编号
            string _TID = (string)arrString.Dequeue();
            // An empty cell becomes 0. Any other text must be a whole number from 0 to 4294967295,
            // or Convert throws FormatException or OverflowException and the exception leaves
            // SetData.
            data.TID = (_TID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_TID);
            // 备注
            data.Desc = (string)arrString.Dequeue();
            // 地图编号
            string _MapTID = (string)arrString.Dequeue();
            data.MapTID = (_MapTID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_MapTID);
            // BOSS编号
            string _BossTID = (string)arrString.Dequeue();
            data.BossTID = (_BossTID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_BossTID);
            // 毁灭进度
            string _DestoryPercentList = (string)arrString.Dequeue();
            // The cell holds values separated by '|' and empty pieces are skipped, so "10||20|"
            // yields [10, 20] and an empty cell yields an empty list.
            string[] _DestoryPercent = _DestoryPercentList.Split('|');
            foreach(string _DP in _DestoryPercent)
            {
                if (_DP.Length == 0)
                    continue;
                data.DestoryPercent.Add(System.Convert.ToUInt32(_DP));
            }
            // 奖励编号
            string _RewardTidList = (string)arrString.Dequeue();
            // Parsed the same way as the previous list column; each non-empty piece must fit in a
            // uint.
            string[] _RewardTid = _RewardTidList.Split('|');
            foreach (string _RT in _RewardTid)
            {
                if (_RT.Length == 0)
                    continue;
                data.RewardTid.Add(System.Convert.ToUInt32(_RT));
            }
            // 难度
            string _Difficulty = (string)arrString.Dequeue();
            data.Difficulty = (_Difficulty.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_Difficulty);
            // A repeated TID keeps the earlier row and drops this one. Rows with an empty TID all
            // map to 0, so only the first of them survives.
            if (_dicData.ContainsKey(data.TID))
            {
                continue;
            }
            _dicData.Add(data.TID, data);
        }
    }
    /// <summary>
    /// Returns null when tid is not present rather than throwing, so callers must check the result.
    /// </summary>
    public TableBattleAncientBaseData Get(uint tid)
    {
        TableBattleAncientBaseData data = null;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    /// <summary>
    /// This public method lets the table be used directly in foreach, yielding KeyValuePair entries
    /// of TID and record.
    /// </summary>
    public Dictionary<uint, TableBattleAncientBaseData>.Enumerator GetEnumerator() { return _dicData.GetEnumerator(); }
    /// <summary>
    /// Writes the whole table with Encoding.Default, the platform's default encoding.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }
    public void SaveCSV(string path, Encoding encoding)
    {
        // Creates the output folder, including any missing parent folders, before the file is
        // opened.
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // The file name is fixed, so every call targets the same TableBattleAncientBase.csv inside
        // path.
        string file = string.Format("{0}/TableBattleAncientBase.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
        // Copies the first four _arrContext entries as the opening lines, ahead of any records.
        for (byte line = 0; line < 4; line++)
        {
            Array context = _arrContext[line];
            for (int i = 0; i < context.Length - 1; i++)
            {
                bool isWrited = false;
                // A cell containing a double quote, comma or single quote is wrapped in double
                // quotes, so a comma inside it does not split the cell.
                isWrited = ((string)context.GetValue(i)).Contains("\"");
                isWrited |= ((string)context.GetValue(i)).Contains(",");
                isWrited |= ((string)context.GetValue(i)).Contains("'");
                if (isWrited)
                    writer.Write("\"");
                writer.Write((string)context.GetValue(i));
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
            }
            // The final cell ends the line with CRLF instead of a trailing comma.
            writer.Write((string)context.GetValue(context.Length - 1));
            writer.Write("\r\n");
        }
        // Records are written one line each, in the dictionary's enumeration order. Columns follow
        // the order SetData reads them, so the file can be loaded again.
        using (Dictionary<uint, TableBattleAncientBaseData>.Enumerator enumerator = _dicData.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                writer.Write(enumerator.Current.Value.TID.ToString());
                writer.Write(",");
                bool isWrited = false;
                // Only Desc gets the quoting test, because the other columns are numbers or
                // '|'-joined numbers, which hold no commas or quotes.
                isWrited = enumerator.Current.Value.Desc.Contains("\"");
                isWrited |= enumerator.Current.Value.Desc.Contains(",");
                isWrited |= enumerator.Current.Value.Desc.Contains("'");
                if (isWrited)
                    writer.Write("\"");
                writer.Write(enumerator.Current.Value.Desc);
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
                writer.Write(enumerator.Current.Value.MapTID.ToString());
                writer.Write(",");
                writer.Write(enumerator.Current.Value.BossTID.ToString());
                writer.Write(",");
                string text = string.Empty;
                List<uint> destoryPercentlist = enumerator.Current.Value.DestoryPercent;
                // Joins the list with '|' and no trailing separator. For [10, 20, 30] the first
                // pass sets "10" and later passes append, giving "10|20|30". An empty list writes
                // an empty cell, which SetData reads back as an empty list.
                for (int j = 0; j < destoryPercentlist.Count; j++)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        text = destoryPercentlist[j].ToString();
                    }
                    else
                    {
                        text = text + "|" + destoryPercentlist[j].ToString();
                    }
                }
                // 毁灭进度
                writer.Write(text);
                writer.Write(",");
                // Reset before building the second list column so its values are not appended to
                // the first.
                text = string.Empty;
                List<uint> rewardTidlist = enumerator.Current.Value.RewardTid;
                for (int j = 0; j < rewardTidlist.Count; j++)
                {
                    if (string.IsNullOrEmpty(text))
                    {
                        text = rewardTidlist[j].ToString();
                    }
                    else
                    {
                        text = text + "|" + rewardTidlist[j].ToString();
                    }
                }
                // 奖励编号
                writer.Write(text);
                writer.Write(",");
                writer.Write(enumerator.Current.Value.Difficulty.ToString());
                writer.Write("\r\n");
            }
        }
        // Runs only after every header and record line has been written.
        writer.Close();
    }
    /// <summary>
    /// Writes the caller's listTbl instead of the loaded dictionary, using Encoding.Default.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableBattleAncientBaseData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableBattleAncientBaseData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // tid only names the file: tid 7 gives TableBattleAncientBase_7.csv, and it does not
        // filter listTbl.
        string file = string.Format("{0}/TableBattleAncientBase_{1}.csv", path, tid);
        SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
        // Header lines still come from this table's own _arrContext, so listTbl rows are written
        // under this table's headers.
        for (byte line = 0; line < 4; line++)
        {
            Array context = _arrContext[line];
            for (int i = 0; i < context.Length - 1; i++)
            {
                bool isWrited = false;
                isWrited = ((string)context.GetValue(i)).Contains("\"");
                isWrited |= ((string)context.GetValue(i)).Contains(",");
                isWrited |= ((string)context.GetValue(i)).Contains("'");
                if (isWrited)
                    writer.Write("\"");
                writer.Write((string)context.GetValue(i));
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
            }
            writer.Write((string)context.GetValue(context.Length - 1));
            writer.Write("\r\n");
        }
        // Rows are written in list order with no duplicate-TID check, using the same column layout
        // and quoting as the whole-table overload.
        for (int retIdx = 0; retIdx < listTbl.Count; retIdx++)
        {
            writer.Write(listTbl[retIdx].TID.ToString());
            writer.Write(",");
            bool isWrited = false;
            isWrited = listTbl[retIdx].Desc.Contains("\"");
            isWrited |= listTbl[retIdx].Desc.Contains(",");
            isWrited |= listTbl[retIdx].Desc.Contains("'");
            if (isWrited)
                writer.Write("\"");
            writer.Write(listTbl[retIdx].Desc);
            if (isWrited)
                writer.Write("\"");
            writer.Write(",");
            writer.Write(listTbl[retIdx].MapTID.ToString());
            writer.Write(",");
            writer.Write(listTbl[retIdx].BossTID.ToString());
            writer.Write(",");
            string text = string.Empty;
            List<uint> destoryPercentlist = listTbl[retIdx].DestoryPercent;
            for (int j = 0; j < destoryPercentlist.Count; j++)
            {
                if (string.IsNullOrEmpty(text))
                {
                    text = destoryPercentlist[j].ToString();
                }
                else
                {
                    text = text + "|" + destoryPercentlist[j].ToString();
                }
            }
            // 毁灭进度
            writer.Write(text);
            writer.Write(",");
            text = string.Empty;
            List<uint> rewardTidlist = listTbl[retIdx].RewardTid;
            for (int j = 0; j < rewardTidlist.Count; j++)
            {
                if (string.IsNullOrEmpty(text))
                {
                    text = rewardTidlist[j].ToString();
                }
                else
                {
                    text = text + "|" + rewardTidlist[j].ToString();
                }
            }
            // 奖励编号
            writer.Write(text);
            writer.Write(",");
            writer.Write(listTbl[retIdx].Difficulty.ToString());
            writer.Write("\r\n");
        }
        writer.Close();
    }
    /// <summary>
    /// Counts the distinct TIDs kept by SetData, not the number of data rows read.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
