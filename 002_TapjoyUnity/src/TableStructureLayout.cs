/*
 * Reads rows of two numeric cells, a uint id and a byte limit, into a dictionary keyed by the id,
 * and can write that dictionary or a given list back out as CSV. SetData fills _dicData from the
 * inherited row queues starting at index 4. The SaveCSV overloads first copy the four rows in
 * _arrContext, then write one TID,HallLevelLimit line per record. Get, GetEnumerator and Count
 * read _dicData.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Holds one row; both fields default to 0.
/// </summary>
public class TableStructureLayoutData
{
    public uint TID;
    public byte HallLevelLimit;

}

public class TableStructureLayout : TableBase
{
    /// <summary>
    /// Keyed by TID; when TIDs repeat, the first row read is kept.
    /// </summary>
    public Dictionary<uint, TableStructureLayoutData> _dicData = new Dictionary<uint, TableStructureLayoutData>();
    public TableStructureLayout(string filename, Encoding _Encoding) : base(filename, _Encoding)
    { }
    public TableStructureLayout(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
    { }

    /// <summary>
    /// Each row from index 4 must hold at least two cells. An empty cell gives 0, and a TID above
    /// 4294967295 or a limit above 255 throws OverflowException.
    /// </summary>
    public override void SetData()
    {
        for (int i = 4; i < _alistString.Count; ++i)
        {
            Queue q = (Queue)_alistString[i];
            TableStructureLayoutData data = new TableStructureLayoutData();
            string sTID = (string)q.Dequeue();
            // For cells "12" and "" the record gets TID 12 and HallLevelLimit 0.
            data.TID = sTID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(sTID);
            string sHallLevelLimit = (string)q.Dequeue();
            data.HallLevelLimit = sHallLevelLimit.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(sHallLevelLimit);

            // Checked before Add because Add throws on an existing key.
            if (_dicData.ContainsKey(data.TID))
                continue;
            _dicData.Add(data.TID, data);
        }
    }

    /// <summary>
    /// Returns null when tid is absent, because TableStructureLayoutData is a class.
    /// </summary>
    public TableStructureLayoutData Get(uint tid)
    {
        TableStructureLayoutData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    public Dictionary<uint, TableStructureLayoutData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        string filename = string.Format("{0}/TableStructureLayout.csv", path);
        SimpleCSVWriter csv = new SimpleCSVWriter(filename, false, encoding);

        // Four rows from _arrContext precede the records. Their cells are wrapped in double quotes
        // when they hold a quote, comma or apostrophe.
        for (byte i = 0; i < 4; ++i)
        {
            Array arr = _arrContext[i];
            for (int j = 0; j < arr.Length - 1; ++j)
            {
                string ui = (string)arr.GetValue(j);
                bool bInc = false;
                bInc |= ((string)arr.GetValue(j)).Contains("\"");
                bInc |= ((string)arr.GetValue(j)).Contains(",");
                bInc |= ((string)arr.GetValue(j)).Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            csv.Write((string)arr.GetValue(arr.Length - 1));
            csv.Write("\r\n");
        }

        // Both columns are numbers, so no quoting check is made; each record is one line such as
        // 12,3.
        foreach (var it in _dicData)
        {
            //table data
            csv.Write(it.Value.TID.ToString());
            csv.Write(",");
            csv.Write(it.Value.HallLevelLimit.ToString());
            csv.Write("\r\n");
        }
        csv.Close();
    }

    /// <summary>
    /// Writes listTbl to TableStructureLayout_{tid}.csv; tid appears only in the file name.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableStructureLayoutData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableStructureLayoutData> listTbl, System.Text.Encoding encoding)
    {
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        string filename = string.Format("{0}/TableStructureLayout_{1}.csv", path, tid);
        SimpleCSVWriter csv = new SimpleCSVWriter(filename, false, encoding);

        for (byte i = 0; i < 4; ++i)
        {
            Array arr = _arrContext[i];
            for (int j = 0; j < arr.Length - 1; ++j)
            {
                string ui = (string)arr.GetValue(j);
                bool bInc = false;
                bInc |= ((string)arr.GetValue(j)).Contains("\"");
                bInc |= ((string)arr.GetValue(j)).Contains(",");
                bInc |= ((string)arr.GetValue(j)).Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            csv.Write((string)arr.GetValue(arr.Length - 1));
            csv.Write("\r\n");
        }

        // Entries are written in list order, without the duplicate filtering that SetData applies.
        foreach (var it in listTbl)
        {
            //table data
            csv.Write(it.TID.ToString());
            csv.Write(",");
            csv.Write(it.HallLevelLimit.ToString());
            csv.Write("\r\n");
        }
        csv.Close();
    }

    /// <summary>
    /// Counts only entries kept by SetData, after duplicates were skipped.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
