/*
 * Defines the hall record type and a table that loads, looks up and saves hall records keyed by
 * TID. SetData skips the first four rows, then dequeues thirteen cells per row in fixed order. It
 * parses unsigned numbers, a '|'-separated ID list and two floats, and keeps the first record seen
 * for each TID in _dicData. Get, GetEnumerator and Count only read that dictionary. The SaveCSV
 * overloads write the four rows from _arrContext, then the records in SetData's column order,
 * joining the ID list with '|' so it parses back into the same list.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one parsed hall row. The fields map one to one onto the columns in declaration order,
/// which is also the order SetData reads and SaveCSV writes them.
/// </summary>
public class TableBattleOccupationHallData
{

    public uint TID;
    public string Desc;
    public uint InvasionCntMax;
    public uint InvasionCoolTimeSec;
    public uint InvasionRate;
    /// <summary>
    /// Initialised here so SetData can append parsed IDs directly; a row with no IDs leaves the
    /// list empty rather than null.
    /// </summary>
    public List<uint> InvasionTID = new List<uint>();
    public uint AddCollectValueGold;
    public uint AddCollectValueWood;
    public uint AddCollectValueStone;
    public uint AddCollectValueRune;
    public uint FOV;
    public float CameraW;
    public float CameraH;
    public TableBattleOccupationHallData()
    {
    }
}
public class TableBattleOccupationHall : TableBase
{
    /// <summary>
    /// Holds one record per distinct TID: the first row read with that TID.
    /// </summary>
    public Dictionary<uint, TableBattleOccupationHallData> _dicData = new Dictionary<uint, TableBattleOccupationHallData>();

    public TableBattleOccupationHall(string filename, Encoding _Encoding) : base(filename, _Encoding)
    {
    }

    public TableBattleOccupationHall(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
    {
    }

    public override void SetData()
    {
        // Starting at index 4 skips the four rows that SaveCSV later rewrites from _arrContext.
        // Each row is a Queue consumed in column order, and a short row makes Dequeue throw
        // InvalidOperationException.
        for (int i = 4; i < _alistString.Count; ++i)
        {
            Queue qContext = (Queue)_alistString[i];
            TableBattleOccupationHallData tbl = new TableBattleOccupationHallData();

            // An empty cell or a lone "-" becomes 0; any other text goes through Convert, which
            // throws on non-numeric or out-of-range input.
            string s_TID = (string)qContext.Dequeue(); tbl.TID = (System.Convert.ToString(s_TID).Length == 0 || System.Convert.ToString(s_TID) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_TID);
            tbl.Desc = (string)qContext.Dequeue();
            string s_InvasionCntMax = (string)qContext.Dequeue(); tbl.InvasionCntMax = (System.Convert.ToString(s_InvasionCntMax).Length == 0 || System.Convert.ToString(s_InvasionCntMax) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_InvasionCntMax);
            string s_InvasionCoolTimeSec = (string)qContext.Dequeue(); tbl.InvasionCoolTimeSec = (System.Convert.ToString(s_InvasionCoolTimeSec).Length == 0 || System.Convert.ToString(s_InvasionCoolTimeSec) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_InvasionCoolTimeSec);
            string s_InvasionRate = (string)qContext.Dequeue(); tbl.InvasionRate = (System.Convert.ToString(s_InvasionRate).Length == 0 || System.Convert.ToString(s_InvasionRate) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_InvasionRate);
            // Splits on '|' and skips empty and "-" pieces, so "101|-|102" gives [101, 102]. An
            // empty cell splits into [""], which is skipped, leaving the list empty. A non-numeric
            // piece throws FormatException.
            string s_InvasionTID = (string)qContext.Dequeue(); string[] arrInvasionTID = s_InvasionTID.Split('|'); foreach (string i_token in arrInvasionTID) { if (System.Convert.ToString(i_token).Length == 0 || System.Convert.ToString(i_token) == "-") continue; tbl.InvasionTID.Add(System.Convert.ToUInt32(i_token)); }
            string s_AddCollectValueGold = (string)qContext.Dequeue(); tbl.AddCollectValueGold = (System.Convert.ToString(s_AddCollectValueGold).Length == 0 || System.Convert.ToString(s_AddCollectValueGold) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_AddCollectValueGold);
            string s_AddCollectValueWood = (string)qContext.Dequeue(); tbl.AddCollectValueWood = (System.Convert.ToString(s_AddCollectValueWood).Length == 0 || System.Convert.ToString(s_AddCollectValueWood) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_AddCollectValueWood);
            string s_AddCollectValueStone = (string)qContext.Dequeue(); tbl.AddCollectValueStone = (System.Convert.ToString(s_AddCollectValueStone).Length == 0 || System.Convert.ToString(s_AddCollectValueStone) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_AddCollectValueStone);
            string s_AddCollectValueRune = (string)qContext.Dequeue(); tbl.AddCollectValueRune = (System.Convert.ToString(s_AddCollectValueRune).Length == 0 || System.Convert.ToString(s_AddCollectValueRune) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_AddCollectValueRune);
            string s_FOV = (string)qContext.Dequeue(); tbl.FOV = (System.Convert.ToString(s_FOV).Length == 0 || System.Convert.ToString(s_FOV) == "-") ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(s_FOV);
            // Convert.ToSingle(string) parses using the current culture, so "0.5" reads as 0.5
            // only where '.' is the decimal separator; under other cultures it may fail or give
            // another value.
            string s_CameraW = (string)qContext.Dequeue(); tbl.CameraW = (System.Convert.ToString(s_CameraW).Length == 0 || System.Convert.ToString(s_CameraW) == "-") ? System.Convert.ToSingle(0) : System.Convert.ToSingle(s_CameraW);
            string s_CameraH = (string)qContext.Dequeue(); tbl.CameraH = (System.Convert.ToString(s_CameraH).Length == 0 || System.Convert.ToString(s_CameraH) == "-") ? System.Convert.ToSingle(0) : System.Convert.ToSingle(s_CameraH);
            // Later rows with an existing TID are dropped, including every blank-TID row after the
            // first, since all of them get key 0.
            if (_dicData.ContainsKey(tbl.TID))
                continue;

            _dicData.Add(tbl.TID, tbl);
        }
    }

    public TableBattleOccupationHallData Get(uint tid)
    {
        TableBattleOccupationHallData tbl;
        // The hall data type is a class, so a missing tid returns null.
        _dicData.TryGetValue(tid, out tbl);
        return tbl;
    }

    /// <summary>
    /// Returning the dictionary's enumerator lets foreach iterate this table directly, yielding
    /// KeyValuePair entries keyed by TID.
    /// </summary>
    public Dictionary<uint, TableBattleOccupationHallData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        // Uses the platform's default encoding, so the output bytes can vary by machine.
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // The name is fixed: path "out" gives out/TableBattleOccupationHall.csv, and the directory
        // is created first if missing.
        string fileName = string.Format("{0}/TableBattleOccupationHall.csv", path);
        SimpleCSVWriter write = new SimpleCSVWriter(fileName, false, encoding);

        // Each header token except the last is double-quoted if it contains a double quote, comma
        // or apostrophe. The last token is written bare and followed by CRLF.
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
        // Records are written in the dictionary's enumeration order, one CRLF-terminated line
        // each.
        foreach (KeyValuePair<uint, TableBattleOccupationHallData> item in _dicData)
        {
            write.Write(item.Value.TID);
            write.Write(",");
            string delimiter = "";
            // Desc is the only text column here and gets the same quoting rule as the header
            // tokens; a null Desc throws at Contains.
            if (item.Value.Desc.Contains("\"")) delimiter = "\"";
            else if (item.Value.Desc.Contains(",")) delimiter = "\"";
            else if (item.Value.Desc.Contains("'")) delimiter = "\"";
            write.Write(delimiter);
            write.Write(item.Value.Desc);
            write.Write(delimiter);
            write.Write(",");
            write.Write(item.Value.InvasionCntMax);
            write.Write(",");
            write.Write(item.Value.InvasionCoolTimeSec);
            write.Write(",");
            write.Write(item.Value.InvasionRate);
            write.Write(",");
            {
                // Joins the IDs with '|', so [101, 102] becomes 101|102. An empty list writes an
                // empty cell, which SetData reads back as an empty list. Digits and '|' never
                // trigger the quoting rule, so no quotes are added.
                string token = string.Empty;
                foreach (var t in item.Value.InvasionTID)
                {
                    if (string.IsNullOrEmpty(token))
                        token = t.ToString();
                    else
                        token = token + "|" + t.ToString();
                }
                write.Write(token);
            }
            write.Write(",");
            write.Write(item.Value.AddCollectValueGold);
            write.Write(",");
            write.Write(item.Value.AddCollectValueWood);
            write.Write(",");
            write.Write(item.Value.AddCollectValueStone);
            write.Write(",");
            write.Write(item.Value.AddCollectValueRune);
            write.Write(",");
            write.Write(item.Value.FOV);
            write.Write(",");
            // Floats are written with default formatting in the current culture, which must match
            // the culture used when reading; FloatCell quotes a value such as 0,5.
            write.Write(FloatCell(item.Value.CameraW));
            write.Write(",");
            write.Write(FloatCell(item.Value.CameraH));
            write.Write("\r\n");
        }
        write.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableBattleOccupationHallData> listTbl)
    {
        // Writes listTbl rather than the loaded dictionary; tid only names the file and does not
        // filter rows.
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableBattleOccupationHallData> listTbl, System.Text.Encoding encoding)
    {
        if (!System.IO.Directory.Exists(path))
        {
            System.IO.Directory.CreateDirectory(path);
        }

        // For example, tid 7 gives TableBattleOccupationHall_7.csv inside path.
        string fileName = string.Format("{0}/TableBattleOccupationHall_{1}.csv", path, tid);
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
        // Rows are written in list order, after the header rows taken from this table's
        // _arrContext.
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
            write.Write(item.InvasionCntMax);
            write.Write(",");
            write.Write(item.InvasionCoolTimeSec);
            write.Write(",");
            write.Write(item.InvasionRate);
            write.Write(",");
            {
                // Same '|' join as the full save, so an ID list written here parses back to the
                // same list.
                string token = string.Empty;
                foreach (var t in item.InvasionTID)
                {
                    if (string.IsNullOrEmpty(token))
                        token = t.ToString();
                    else
                        token = token + "|" + t.ToString();
                }
                write.Write(token);
            }
            write.Write(",");
            write.Write(item.AddCollectValueGold);
            write.Write(",");
            write.Write(item.AddCollectValueWood);
            write.Write(",");
            write.Write(item.AddCollectValueStone);
            write.Write(",");
            write.Write(item.AddCollectValueRune);
            write.Write(",");
            write.Write(item.FOV);
            write.Write(",");
            // The floats go through FloatCell here too, so this file has the same culture
            // dependence as the full save.
            write.Write(FloatCell(item.CameraW));
            write.Write(",");
            write.Write(FloatCell(item.CameraH));
            write.Write("\r\n");
        }
        write.Close();
    }
    /// <summary>
    /// Counts the distinct TIDs kept by SetData, not the data rows in the source.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
