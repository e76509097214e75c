/*
 * Loads hero-request rows into a dictionary keyed by TID and writes them back as CSV. SetData
 * reads thirteen cells per row from the base's _alistString, starting after the first four rows,
 * and parses the numeric ones, turning empty cells into 0. Get returns one record or null, and
 * GetEnumerator walks all of them. The full SaveCSV writes _dicData, while the tid overload writes
 * a caller-supplied list. Both put four _arrContext rows first and then use the same
 * thirteen-column order that SetData consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One parsed row, with string fields for text and unsigned integers for the numeric columns.
/// </summary>
public class TableHeroRequestData
{
    public uint TID;
    public string Desc;
    public string Title;
    public string Client;
    public string Body;
    public byte AppearHallLv;
    public byte RecommendHeroLv;
    /// <summary>
    /// Stored as uint, so values up to 4294967295 parse and anything larger throws.
    /// </summary>
    public uint RunTimeSec;
    /// <summary>
    /// Stored as ulong and parsed with Convert.ToUInt64, so it accepts larger values than the uint
    /// columns.
    /// </summary>
    public ulong CostGold;
    public uint DialogTID;
    public string GreatSuccessDesc;
    public string SuccessDesc;
    public string FailedDesc;
}

public class TableHeroRequest : TableBase
{

    /// <summary>
    /// Keyed by TID, where the first row per key wins and later duplicates are discarded.
    /// </summary>
    public Dictionary<uint, TableHeroRequestData> _dicData = new Dictionary<uint, TableHeroRequestData>();

    public TableHeroRequest(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableHeroRequest(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Thirteen Dequeue calls per row: TID, Desc, Title, Client, Body, AppearHallLv,
    /// RecommendHeroLv, RunTimeSec, CostGold, DialogTID, GreatSuccessDesc, SuccessDesc, FailedDesc.
    /// A short row throws InvalidOperationException partway through.
    /// </summary>
    public override void SetData()
    {
        // Index 4 is the first row parsed, and entries 0 to 3 are never turned into records.
        for (int n = 4; n < _alistString.Count; n++)
        {
            Queue _arrString = (Queue)this._alistString[n];
            string tmpString;

            TableHeroRequestData tmpData = new TableHeroRequestData();
            tmpString = (string)_arrString.Dequeue();
            // Empty means 0. A non-numeric cell throws FormatException, and a negative one throws
            // OverflowException.
            tmpData.TID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpData.Desc = ((string)_arrString.Dequeue());
            // Title, Client and Body are stored as read, with no parsing or trimming.
            tmpData.Title = ((string)_arrString.Dequeue());
            tmpData.Client = ((string)_arrString.Dequeue());
            tmpData.Body = ((string)_arrString.Dequeue());
            tmpString = (string)_arrString.Dequeue();
            // The two level columns are bytes, so "255" is the largest accepted value and "256"
            // throws OverflowException.
            tmpData.AppearHallLv = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.RecommendHeroLv = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.RunTimeSec = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpString = (string)_arrString.Dequeue();
            // A cell of "5000000000" fits here but would overflow the uint columns.
            tmpData.CostGold = (tmpString.Length == 0 ? Convert.ToUInt64(0) : Convert.ToUInt64(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.DialogTID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpData.GreatSuccessDesc = ((string)_arrString.Dequeue());
            tmpData.SuccessDesc = ((string)_arrString.Dequeue());
            tmpData.FailedDesc = ((string)_arrString.Dequeue());
            // A second row with an existing TID is skipped without notice, including every row
            // whose TID cell was empty and became 0.
            if (_dicData.ContainsKey(tmpData.TID))
                continue;

            _dicData.Add(tmpData.TID, tmpData);
        }
    }

    /// <summary>
    /// Returns null when tid is absent, so callers must check the result.
    /// </summary>
    public TableHeroRequestData Get(uint tid)
    {
        TableHeroRequestData tmpData;
        _dicData.TryGetValue(tid, out tmpData);
        return tmpData;
    }

    /// <summary>
    /// The enumerator becomes invalid if _dicData is changed while it is in use.
    /// </summary>
    public Dictionary<uint, TableHeroRequestData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    #region Save

    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

    /// <summary>
    /// Writes TableHeroRequest.csv inside path, creating the directory first if needed.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableHeroRequest.csv", path);

        SimpleCSVWriter writer = new SimpleCSVWriter(fullPath, false, encoding);

        string tmpString;
        bool _IsRequiresQuote;

        // Copies the four _arrContext rows. A cell with a double quote, comma or apostrophe is
        // wrapped in double quotes, and the last cell of each row is written plain before CRLF.
        for (byte m = 0; m < 4; m++)
        {
            Array fieldContext = _arrContext[m];

            for (int n = 0; n < fieldContext.Length - 1; n++)
            {
                _IsRequiresQuote = ((string)fieldContext.GetValue(n)).Contains("\"");
                _IsRequiresQuote |= ((string)fieldContext.GetValue(n)).Contains(",");
                _IsRequiresQuote |= ((string)fieldContext.GetValue(n)).Contains("'");

                if (_IsRequiresQuote) writer.Write("\"");
                writer.Write((string)fieldContext.GetValue(n));
                if (_IsRequiresQuote) writer.Write("\"");

                writer.Write(",");
            }
            writer.Write((string)fieldContext.GetValue(fieldContext.Length - 1));
            writer.Write("\r\n");
        }

        // Records come out in dictionary enumeration order, not sorted by TID.
        foreach (KeyValuePair<uint, TableHeroRequestData> tmpData in _dicData)
        {
            writer.Write(tmpData.Value.TID.ToString());
            writer.Write(",");
            // Every text column gets the same test: a value such as "Hi, there" is wrapped in
            // double quotes, and its content is written unchanged.
            _IsRequiresQuote = tmpData.Value.Desc.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Desc.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Desc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Desc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Title.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Title.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Title.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Title);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Client.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Client.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Client.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Client);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Body.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Body.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Body.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Body);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            // The five numeric columns go out with ToString and are never quoted.
            writer.Write(tmpData.Value.AppearHallLv.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.RecommendHeroLv.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.RunTimeSec.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.CostGold.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.DialogTID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.GreatSuccessDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.GreatSuccessDesc.Contains(",");
            _IsRequiresQuote |= tmpData.Value.GreatSuccessDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.GreatSuccessDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.SuccessDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.SuccessDesc.Contains(",");
            _IsRequiresQuote |= tmpData.Value.SuccessDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.SuccessDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.FailedDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.FailedDesc.Contains(",");
            _IsRequiresQuote |= tmpData.Value.FailedDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.FailedDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            // FailedDesc is the last column, so CRLF follows it directly with no comma.
            writer.Write("\r\n");
        }

        writer.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableHeroRequestData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes only listTbl to TableHeroRequest_{tid}.csv. A tid of 12 gives
    /// "TableHeroRequest_12.csv", and the list is neither filtered nor de-duplicated.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableHeroRequestData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableHeroRequest_{1}.csv", path, tid);

        SimpleCSVWriter writer = new SimpleCSVWriter(fullPath, false, encoding);

        string tmpString;
        bool _IsRequiresQuote;

        // Uses the same header rows as the full save, so both files share one layout.
        for (byte m = 0; m < 4; m++)
        {
            Array fieldContext = _arrContext[m];

            for (int n = 0; n < fieldContext.Length - 1; n++)
            {
                _IsRequiresQuote = ((string)fieldContext.GetValue(n)).Contains("\"");
                _IsRequiresQuote |= ((string)fieldContext.GetValue(n)).Contains(",");
                _IsRequiresQuote |= ((string)fieldContext.GetValue(n)).Contains("'");

                if (_IsRequiresQuote) writer.Write("\"");
                writer.Write((string)fieldContext.GetValue(n));
                if (_IsRequiresQuote) writer.Write("\"");

                writer.Write(",");
            }
            writer.Write((string)fieldContext.GetValue(fieldContext.Length - 1));
            writer.Write("\r\n");
        }

        // Rows keep the list's order and use the same thirteen-column layout as the full save.
        foreach (TableHeroRequestData tmpData in listTbl)
        {
            writer.Write(tmpData.TID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.Desc.Contains("\"");
            _IsRequiresQuote |= tmpData.Desc.Contains(",");
            _IsRequiresQuote |= tmpData.Desc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Desc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Title.Contains("\"");
            _IsRequiresQuote |= tmpData.Title.Contains(",");
            _IsRequiresQuote |= tmpData.Title.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Title);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Client.Contains("\"");
            _IsRequiresQuote |= tmpData.Client.Contains(",");
            _IsRequiresQuote |= tmpData.Client.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Client);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Body.Contains("\"");
            _IsRequiresQuote |= tmpData.Body.Contains(",");
            _IsRequiresQuote |= tmpData.Body.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Body);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            writer.Write(tmpData.AppearHallLv.ToString());
            writer.Write(",");
            writer.Write(tmpData.RecommendHeroLv.ToString());
            writer.Write(",");
            writer.Write(tmpData.RunTimeSec.ToString());
            writer.Write(",");
            writer.Write(tmpData.CostGold.ToString());
            writer.Write(",");
            writer.Write(tmpData.DialogTID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.GreatSuccessDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.GreatSuccessDesc.Contains(",");
            _IsRequiresQuote |= tmpData.GreatSuccessDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.GreatSuccessDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.SuccessDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.SuccessDesc.Contains(",");
            _IsRequiresQuote |= tmpData.SuccessDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.SuccessDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.FailedDesc.Contains("\"");
            _IsRequiresQuote |= tmpData.FailedDesc.Contains(",");
            _IsRequiresQuote |= tmpData.FailedDesc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.FailedDesc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write("\r\n");
        }

        writer.Close();
    }

    #endregion

    /// <summary>
    /// Counts distinct stored TIDs, which is fewer than the data rows when TIDs repeat.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
