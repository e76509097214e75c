/*
 * Loads rows of Difficulty, Name and RecommendPCLv into TableBattleAncientData records, keyed by
 * Difficulty rather than by a separate ID column. SetData reads the row queues held by TableBase
 * from index OrderType.OrderData onward. Get, GetEnumerator and Count read _dicData. The SaveCSV
 * overloads write the four header rows from _arrContext, then one Difficulty,Name,RecommendPCLv
 * line per record.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One row: Name is the only text column, and the other two are parsed as uint.
/// </summary>
public class TableBattleAncientData
{
    public uint Difficulty;
    public string Name;
    public uint RecommendPCLv;
}

public class TableBattleAncient : TableBase
{
    /// <summary>
    /// Keyed by Difficulty, so when two rows share a Difficulty value only the first is kept.
    /// </summary>
    public Dictionary<uint, TableBattleAncientData> _dicData = new Dictionary<uint, TableBattleAncientData>();

    public TableBattleAncient(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableBattleAncient(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Dequeues three cells per row in column order, and a row with fewer cells makes Dequeue
    /// throw. An empty numeric cell becomes 0, and a non-numeric one throws FormatException.
    /// </summary>
    public override void SetData()
    {
        for (int i = (int)OrderType.OrderData; i < _alistString.Count; i++)
        {
            Queue _queue = (Queue)_alistString[i];

            TableBattleAncientData data = new TableBattleAncientData();

            { string temp = (string)_queue.Dequeue(); data.Difficulty = temp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(temp); }
            // Stored as read, including an empty string.
            data.Name = (string)_queue.Dequeue();
            { string temp = (string)_queue.Dequeue(); data.RecommendPCLv = temp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(temp); }

            // The whole row is parsed before this check, so a bad number in a duplicate row still
            // throws even though the row is then dropped.
            if (_dicData.ContainsKey(data.Difficulty))
                continue;

            _dicData.Add(data.Difficulty, data);
        }
    }

    /// <summary>
    /// The tid argument is matched against Difficulty, since that is the dictionary key; a missing
    /// key returns null.
    /// </summary>
    public TableBattleAncientData Get(uint tid)
    {
        TableBattleAncientData data;
        _dicData.TryGetValue(tid, out data);

        return data;
    }

    /// <summary>
    /// Lets callers write foreach over the table, giving Difficulty and record pairs.
    /// </summary>
    public Dictionary<uint, TableBattleAncientData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes _dicData to &lt;path&gt;/TableBattleAncient.csv, creating the folder if needed. The
    /// file has four header lines, then one CRLF-ended line per record.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableBattleAncient.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        for (byte cnt = 0; cnt < 4; cnt++)
        {
            Array arrData = _arrContext[(int)cnt];

            // Every header cell except the last is followed by a comma; the last one is written
            // after the loop.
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

        foreach (KeyValuePair<uint, TableBattleAncientData> kvp in _dicData)
        {
            // Columns follow SetData's order so the fields line up with how they are read.
            writer.Write(kvp.Value.Difficulty.ToString());
            writer.Write(",");
            {
                // Name is quoted when it holds a comma, double quote or apostrophe, so a,b is
                // written as "a,b".
                bool check = false;
                check |= kvp.Value.Name.Contains("\"");
                check |= kvp.Value.Name.Contains(",");
                check |= kvp.Value.Name.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Value.Name);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
            writer.Write(kvp.Value.RecommendPCLv.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableBattleAncientData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes only listTbl, in list order, to TableBattleAncient_&lt;tid&gt;.csv, with tid used
    /// only in the name. Duplicate Difficulty values in the list all get written.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableBattleAncientData> listTbl, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableBattleAncient_{1}.csv", path, tid);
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

        foreach (TableBattleAncientData kvp in listTbl)
        {
            writer.Write(kvp.Difficulty.ToString());
            writer.Write(",");
            {
                bool check = false;
                check |= kvp.Name.Contains("\"");
                check |= kvp.Name.Contains(",");
                check |= kvp.Name.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Name);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
            writer.Write(kvp.RecommendPCLv.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    /// <summary>
    /// Number of distinct Difficulty keys stored.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
