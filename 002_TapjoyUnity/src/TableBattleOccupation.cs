/*
 * Loads occupation records from the rows held by TableBase, keys them by unsigned ID, and can
 * write them back out as CSV. SetData skips the first four rows. For each later row it dequeues
 * sixteen cells in fixed column order, converts each cell to its field type, and stores the record
 * in _dicData unless that ID is already present. Get, GetEnumerator and Count only read that
 * dictionary, which SetData alone fills here. The SaveCSV overloads first write the four rows held
 * in _arrContext, then one line per record in the same column order SetData reads, so a saved file
 * parses back the same way.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class TableBattleOccupation : TableBase
{
    /// <summary>
    /// Holds one record per distinct TID: the first row read with that TID. The field is public, so
    /// other code can read or change it directly.
    /// </summary>
    public Dictionary<uint, TableBattleOccupationData> _dicData = new Dictionary<uint, TableBattleOccupationData>();

    /// <summary>
    /// Both constructors pass the source straight to TableBase and do no work of their own.
    /// </summary>
    public TableBattleOccupation(string filename, Encoding _Encoding) : base(filename, _Encoding)
    {
    }

    public TableBattleOccupation(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
    {
    }

    public override void SetData()
    {
        // Starting at index 4 means the first four row entries never become records. With four or
        // fewer rows the loop body never runs and the table stays empty.
        for (int i = 4; i < _alistString.Count; ++i)
        {
            // Each row is a Queue of string cells consumed front to back, so the Dequeue calls
            // below must follow the column order. A row with fewer than sixteen cells makes
            // Dequeue throw InvalidOperationException.
            Queue qContext = (Queue)_alistString[i];
            TableBattleOccupationData tbl = new TableBattleOccupationData();

            // Every numeric cell follows this pattern: an empty cell or a lone "-" becomes 0, and
            // anything else goes through Convert. Convert throws FormatException on non-numeric
            // text and OverflowException when the value is out of range. For example, "-" gives
            // TID 0 and "1024" gives 1024.
            string s_TID = (string)qContext.Dequeue(); tbl.TID = (System.Convert.ToString(s_TID).Length == 0 || System.Convert.ToString(s_TID) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_TID);
            // Text cells are stored exactly as read; a blank or "-" is kept as that text, not
            // replaced.
            tbl.Desc = (string)qContext.Dequeue();
            tbl.Name = (string)qContext.Dequeue();
            // Byte columns accept only 0 to 255, so a cell of "300" throws OverflowException and
            // stops the load.
            string s_Type = (string)qContext.Dequeue(); tbl.Type = (System.Convert.ToString(s_Type).Length == 0 || System.Convert.ToString(s_Type) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_Type);
            string s_Race = (string)qContext.Dequeue(); tbl.Race = (System.Convert.ToString(s_Race).Length == 0 || System.Convert.ToString(s_Race) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_Race);
            string s_CellTID = (string)qContext.Dequeue(); tbl.CellTID = (System.Convert.ToString(s_CellTID).Length == 0 || System.Convert.ToString(s_CellTID) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_CellTID);
            // PosX and PosY are Int16, so they may be negative, within -32768 to 32767.
            string s_PosX = (string)qContext.Dequeue(); tbl.PosX = (System.Convert.ToString(s_PosX).Length == 0 || System.Convert.ToString(s_PosX) == "-") ? System.Convert.ToInt16(0) : System.Convert.ToInt16(s_PosX);
            string s_PosY = (string)qContext.Dequeue(); tbl.PosY = (System.Convert.ToString(s_PosY).Length == 0 || System.Convert.ToString(s_PosY) == "-") ? System.Convert.ToInt16(0) : System.Convert.ToInt16(s_PosY);
            string s_OpenHallLv = (string)qContext.Dequeue(); tbl.OpenHallLv = (System.Convert.ToString(s_OpenHallLv).Length == 0 || System.Convert.ToString(s_OpenHallLv) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_OpenHallLv);
            string s_StageLevel = (string)qContext.Dequeue(); tbl.StageLevel = (System.Convert.ToString(s_StageLevel).Length == 0 || System.Convert.ToString(s_StageLevel) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_StageLevel);
            string s_ResourceType = (string)qContext.Dequeue(); tbl.ResourceType = (System.Convert.ToString(s_ResourceType).Length == 0 || System.Convert.ToString(s_ResourceType) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_ResourceType);
            string s_ResourceKind = (string)qContext.Dequeue(); tbl.ResourceKind = (System.Convert.ToString(s_ResourceKind).Length == 0 || System.Convert.ToString(s_ResourceKind) == "-") ? System.Convert.ToByte(0) : System.Convert.ToByte(s_ResourceKind);
            string s_MapTID = (string)qContext.Dequeue(); tbl.MapTID = (System.Convert.ToString(s_MapTID).Length == 0 || System.Convert.ToString(s_MapTID) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_MapTID);
            string s_BossTID = (string)qContext.Dequeue(); tbl.BossTID = (System.Convert.ToString(s_BossTID).Length == 0 || System.Convert.ToString(s_BossTID) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_BossTID);
            string s_Reward = (string)qContext.Dequeue(); tbl.Reward = (System.Convert.ToString(s_Reward).Length == 0 || System.Convert.ToString(s_Reward) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_Reward);
            string s_DialogTID = (string)qContext.Dequeue(); tbl.DialogTID = (System.Convert.ToString(s_DialogTID).Length == 0 || System.Convert.ToString(s_DialogTID) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_DialogTID);

            // The first row with a given TID wins and later duplicates are dropped without notice.
            // Every row whose TID cell is blank or "-" gets key 0, so only the first of those is
            // kept.
            if (_dicData.ContainsKey(tbl.TID))
                continue;

            _dicData.Add(tbl.TID, tbl);
        }
    }

    public TableBattleOccupationData Get(uint tid)
    {
        TableBattleOccupationData tbl;
        // When tid is absent, TryGetValue leaves tbl at the default of TableBattleOccupationData,
        // so callers get that default rather than an exception.
        _dicData.TryGetValue(tid, out tbl);
        return tbl;
    }

    /// <summary>
    /// Returning the dictionary's enumerator lets foreach iterate this table object directly,
    /// yielding KeyValuePair entries keyed by TID.
    /// </summary>
    public Dictionary<uint, TableBattleOccupationData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        // Encoding.Default is the platform's default encoding, so the output bytes can differ
        // between machines.
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        // CreateDirectory also creates any missing parent directories.
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // The name is fixed: path "out" gives out/TableBattleOccupation.csv.
        string fileName = string.Format("{0}/TableBattleOccupation.csv", path);
        SimpleCSVWriter write = new SimpleCSVWriter(fileName, false, encoding);

        // Writes _arrContext[0] through [3], matching the four rows that SetData skips.
        for (byte index = 0; index < 4; index++)
        {
            string[] tokens = _arrContext[index];
            // Each token except the last is wrapped in double quotes if it contains a double
            // quote, comma or apostrophe. For example, a,b is written as "a,b", while plain text
            // is written bare.
            for (int i = 0; i < tokens.Length - 1; ++i)
            {
                string delimiter = "";
                if (tokens[i].Contains("\"")) delimiter = "\"";
                else if (tokens[i].Contains(",")) delimiter = "\"";
                else if (tokens[i].Contains("'")) delimiter = "\"";
                write.Write(delimiter);
                write.Write(tokens[i]);
                write.Write(delimiter);
                write.Write(",");
            }
            // The last token of each row skips the quoting check and is followed directly by CRLF.
            write.Write(tokens[tokens.Length - 1]);
            write.Write("\r\n");
        }
        // Records follow in the dictionary's enumeration order, one CRLF-terminated line each.
        // Columns appear in the same order SetData dequeues them.
        foreach (KeyValuePair<uint, TableBattleOccupationData> item in _dicData)
        {
            write.Write(item.Value.TID);
            write.Write(",");
            string delimiter = "";
            // Desc and Name use the same quoting rule as the header tokens; a null text field
            // throws here at Contains.
            if (item.Value.Desc.Contains("\"")) delimiter = "\"";
            else if (item.Value.Desc.Contains(",")) delimiter = "\"";
            else if (item.Value.Desc.Contains("'")) delimiter = "\"";
            write.Write(delimiter);
            write.Write(item.Value.Desc);
            write.Write(delimiter);
            write.Write(",");
            delimiter = "";
            if (item.Value.Name.Contains("\"")) delimiter = "\"";
            else if (item.Value.Name.Contains(",")) delimiter = "\"";
            else if (item.Value.Name.Contains("'")) delimiter = "\"";
            write.Write(delimiter);
            write.Write(item.Value.Name);
            write.Write(delimiter);
            write.Write(",");
            write.Write(item.Value.Type);
            write.Write(",");
            write.Write(item.Value.Race);
            write.Write(",");
            write.Write(item.Value.CellTID);
            write.Write(",");
            write.Write(item.Value.PosX);
            write.Write(",");
            write.Write(item.Value.PosY);
            write.Write(",");
            write.Write(item.Value.OpenHallLv);
            write.Write(",");
            write.Write(item.Value.StageLevel);
            write.Write(",");
            write.Write(item.Value.ResourceType);
            write.Write(",");
            write.Write(item.Value.ResourceKind);
            write.Write(",");
            write.Write(item.Value.MapTID);
            write.Write(",");
            write.Write(item.Value.BossTID);
            write.Write(",");
            write.Write(item.Value.Reward);
            write.Write(",");
            write.Write(item.Value.DialogTID);
            write.Write("\r\n");
        }
        write.Close();
    }

    /// <summary>
    /// Writes listTbl instead of the loaded dictionary, under a file name that includes tid.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableBattleOccupationData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableBattleOccupationData> listTbl, System.Text.Encoding encoding)
    {
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // For example, tid 7 gives TableBattleOccupation_7.csv inside path.
        string fileName = string.Format("{0}/TableBattleOccupation_{1}.csv", path, tid);
        SimpleCSVWriter write = new SimpleCSVWriter(fileName, false, encoding);

        for (byte index = 0; index < 4; index++)
        {
            string[] tokens = _arrContext[index];
            for (int i = 0; i < tokens.Length - 1; ++i)
            {
                string delimiter = "";
                if (tokens[i].Contains("\"")) delimiter = "\"";
                else if (tokens[i].Contains(",")) delimiter = "\"";
                else if (tokens[i].Contains("'")) delimiter = "\"";
                write.Write(delimiter);
                write.Write(tokens[i]);
                write.Write(delimiter);
                write.Write(",");
            }
            write.Write(tokens[tokens.Length - 1]);
            write.Write("\r\n");
        }
        // Rows come from listTbl in list order. tid does not filter them; it only names the file,
        // and the header rows still come from this table's _arrContext.
        foreach (var item in listTbl)
        {
            write.Write(item.TID);
            write.Write(",");
            string delimiter = "";
            if (item.Desc.Contains("\"")) delimiter = "\"";
            else if (item.Desc.Contains(",")) delimiter = "\"";
            else if (item.Desc.Contains("'")) delimiter = "\"";
            write.Write(delimiter);
            write.Write(item.Desc);
            write.Write(delimiter);
            write.Write(",");
            delimiter = "";
            if (item.Name.Contains("\"")) delimiter = "\"";
            else if (item.Name.Contains(",")) delimiter = "\"";
            else if (item.Name.Contains("'")) delimiter = "\"";
            write.Write(delimiter);
            write.Write(item.Name);
            write.Write(delimiter);
            write.Write(",");
            write.Write(item.Type);
            write.Write(",");
            write.Write(item.Race);
            write.Write(",");
            write.Write(item.CellTID);
            write.Write(",");
            write.Write(item.PosX);
            write.Write(",");
            write.Write(item.PosY);
            write.Write(",");
            write.Write(item.OpenHallLv);
            write.Write(",");
            write.Write(item.StageLevel);
            write.Write(",");
            write.Write(item.ResourceType);
            write.Write(",");
            write.Write(item.ResourceKind);
            write.Write(",");
            write.Write(item.MapTID);
            write.Write(",");
            write.Write(item.BossTID);
            write.Write(",");
            write.Write(item.Reward);
            write.Write(",");
            write.Write(item.DialogTID);
            write.Write("\r\n");
        }
        write.Close();
    }
    /// <summary>
    /// Counts the distinct TIDs kept by SetData, which can be fewer than the data rows in the
    /// source.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
