/*
 * Reads two-column rows of unsigned integers into TableAttendanceData records keyed by TID, and
 * writes them back out as CSV. SetData walks the row queues held by TableBase from index
 * OrderType.OrderData onward. Get, GetEnumerator and Count read the resulting _dicData. The
 * SaveCSV overloads write the four header rows from _arrContext, followed by one TID,MailTID line
 * per record.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TableAttendanceData
{
    public uint TID;
    /// <summary>
    /// Parsed and written as a plain number; nothing in this class looks it up.
    /// </summary>
    public uint MailTID;
}

public class TableAttendance : TableBase
{
    /// <summary>
    /// Keyed by TID, and only the first row with a given TID is kept.
    /// </summary>
    public Dictionary<uint, TableAttendanceData> _dicData = new Dictionary<uint, TableAttendanceData>();

    public TableAttendance(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableAttendance(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Each row queue must give at least two cells, TID then MailTID, and any further cells are
    /// ignored. An empty cell becomes 0, text that is not a number throws FormatException, and a
    /// value above 4294967295 throws OverflowException.
    /// </summary>
    public override void SetData()
    {
        for (int i = (int)OrderType.OrderData; i < _alistString.Count; i++)
        {
            Queue _queue = (Queue)_alistString[i];

            TableAttendanceData data = new TableAttendanceData();

            { string temp = (string)_queue.Dequeue(); data.TID = temp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(temp); }
            { string temp = (string)_queue.Dequeue(); data.MailTID = temp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(temp); }

            // A duplicate TID is skipped instead of overwriting the stored record, so the earliest
            // row wins.
            if (_dicData.ContainsKey(data.TID))
                continue;

            _dicData.Add(data.TID, data);
        }
    }

    /// <summary>
    /// Returns null when tid has no record, because TableAttendanceData is a class.
    /// </summary>
    public TableAttendanceData Get(uint tid)
    {
        TableAttendanceData data;
        _dicData.TryGetValue(tid, out data);

        return data;
    }

    public Dictionary<uint, TableAttendanceData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes _dicData to &lt;path&gt;/TableAttendance.csv after creating the folder if needed.
    /// Record cells are numbers, which hold no comma or quote, so only the header cells go through
    /// the quoting check.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableAttendance.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        for (byte cnt = 0; cnt < 4; cnt++)
        {
            Array arrData = _arrContext[(int)cnt];

            for (int i = 0; i < arrData.Length - 1; i++)
            {
                bool check = false;
                check |= ((string)arrData.GetValue(i)).Contains("\"");
                check |= ((string)arrData.GetValue(i)).Contains(",");
                check |= ((string)arrData.GetValue(i)).Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write((string)arrData.GetValue(i));

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }

            // The last header cell closes the line without a trailing comma.
            writer.Write((string)arrData.GetValue(arrData.Length - 1));
            writer.Write("\r\n");
        }

        foreach (KeyValuePair<uint, TableAttendanceData> kvp in _dicData)
        {
            writer.Write(kvp.Value.TID.ToString());
            writer.Write(",");
            writer.Write(kvp.Value.MailTID.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableAttendanceData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Uses the same layout as the dictionary overload, but writes listTbl in list order to
    /// TableAttendance_&lt;tid&gt;.csv; for example, tid 3 gives TableAttendance_3.csv.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableAttendanceData> listTbl, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableAttendance_{1}.csv", path, tid);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        for (byte cnt = 0; cnt < 4; cnt++)
        {
            Array arrData = _arrContext[(int)cnt];

            for (int i = 0; i < arrData.Length - 1; i++)
            {
                bool check = false;
                check |= ((string)arrData.GetValue(i)).Contains("\"");
                check |= ((string)arrData.GetValue(i)).Contains(",");
                check |= ((string)arrData.GetValue(i)).Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write((string)arrData.GetValue(i));

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }

            writer.Write((string)arrData.GetValue(arrData.Length - 1));
            writer.Write("\r\n");
        }

        foreach (TableAttendanceData kvp in listTbl)
        {
            writer.Write(kvp.TID.ToString());
            writer.Write(",");
            writer.Write(kvp.MailTID.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    /// <summary>
    /// Number of distinct TIDs stored after SetData's duplicate skipping.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
