/*
 * Reads rows of cells into TableAchieveData records keyed by TID and writes them back out as CSV.
 * The constructors pass a file name or a byte buffer to TableBase. SetData turns each row queue in
 * _alistString into a record in _dicData, and Get, GetEnumerator and Count read that dictionary.
 * The SaveCSV overloads copy four header rows from _arrContext, then write one line per record in
 * the same column order SetData reads. They write either the whole dictionary or a list the caller
 * passes in.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class TableAchieve : TableBase
{
    /// <summary>
    /// Holds one record per distinct TID. It is public, so outside code can change it, and
    /// SaveCSV(path) writes whatever it holds at that moment.
    /// </summary>
    public Dictionary<uint, TableAchieveData> _dicData = new Dictionary<uint, TableAchieveData>();

    /// <summary>
    /// Only forwards the file name and encoding to TableBase; this class adds nothing at
    /// construction.
    /// </summary>
    public TableAchieve(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableAchieve(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Builds _dicData from the rows in _alistString, starting at index OrderType.OrderData so that
    /// earlier rows are not read as records. Each row is a Queue of cell strings taken in strict
    /// column order, so the twelve dequeues below must match the table's column layout. A row with
    /// fewer cells makes Dequeue throw InvalidOperationException, and extra cells are left unread.
    /// </summary>
    public override void SetData()
    {
        for (int i = (int)OrderType.OrderData; i < _alistString.Count; i++)
        {
            Queue _queue = (Queue)_alistString[i];

            // An empty numeric cell becomes 0. A non-numeric cell throws FormatException, and a
            // value outside the field's range throws OverflowException, for example "300" in a
            // byte column such as QuestType.
            TableAchieveData data = new TableAchieveData();

            { string temp = (string)_queue.Dequeue(); data.TID = temp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(temp); }
            // Desc and Name are stored as read, empty strings included, with no trimming.
            data.Desc = (string)_queue.Dequeue();
            data.Name = (string)_queue.Dequeue();
            { string temp = (string)_queue.Dequeue(); data.QuestType = temp.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(temp); }
            { string temp = (string)_queue.Dequeue(); data.Type = temp.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(temp); }
            { string temp = (string)_queue.Dequeue(); data.Kind = temp.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(temp); }
            { string temp = (string)_queue.Dequeue(); data.Property = temp.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(temp); }
            { string temp = (string)_queue.Dequeue(); string[] values = temp.Split('|'); foreach (string v in values) { if (v.Length == 0)continue; data.RequireProgress.Add(Convert.ToUInt64(v)); } }
            { string temp = (string)_queue.Dequeue(); data.ProgressType = temp.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(temp); }
            { string temp = (string)_queue.Dequeue(); string[] values = temp.Split('|'); foreach (string v in values) { if (v.Length == 0)continue; data.Reward.Add(Convert.ToUInt32(v)); } }
            // Before this point RequireProgress and Reward were split on '|' and empty pieces were
            // skipped, so "10||20|" gives [10, 20] and an empty cell gives an empty list.
            data.Icon = (string)_queue.Dequeue();
            data.Tooltip = (string)_queue.Dequeue();

            // The record is fully parsed before this check. A later row that repeats a TID is
            // therefore dropped so the first row wins, but a bad cell in that later row still
            // throws.
            if (_dicData.ContainsKey(data.TID))
                continue;

            _dicData.Add(data.TID, data);
        }
    }

    /// <summary>
    /// Returns the record for tid, or the default value of TableAchieveData when tid is not
    /// present; TryGetValue does not throw on a missing key.
    /// </summary>
    public TableAchieveData Get(uint tid)
    {
        TableAchieveData data;
        _dicData.TryGetValue(tid, out data);

        return data;
    }

    /// <summary>
    /// Having a public GetEnumerator lets callers write foreach directly over the table and get
    /// KeyValuePair entries. Changing _dicData during such a loop makes the enumerator throw
    /// InvalidOperationException.
    /// </summary>
    public Dictionary<uint, TableAchieveData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Encoding.Default depends on the runtime, so the bytes written can differ between platforms.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes every record in _dicData to &lt;path&gt;/TableAchieve.csv, creating path and any
    /// missing parent folders first. The output is four header rows, then one CRLF-ended line per
    /// record in the dictionary's enumeration order.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableAchieve.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);

        // Reads _arrContext[0] through [3] as string arrays, and each array becomes one header
        // line.
        for (byte cnt = 0; cnt < 4; cnt++)
        {
            Array arrData = _arrContext[(int)cnt];

            for (int i = 0; i < arrData.Length - 1; i++)
            {
                // A cell that contains a double quote, comma or apostrophe is wrapped in double
                // quotes so that its comma does not split the cell; other cells are written bare.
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

            // The last cell is written after the loop so the line ends without a trailing comma.
            // Each header array therefore needs at least one cell, or this index becomes -1 and
            // throws.
            writer.Write((string)arrData.GetValue(arrData.Length - 1));
            writer.Write("\r\n");
        }

        foreach (KeyValuePair<uint, TableAchieveData> kvp in _dicData)
        {
            // Columns follow the order SetData dequeues them: TID, Desc, Name, four byte fields,
            // RequireProgress, ProgressType, Reward, Icon, Tooltip.
            writer.Write(kvp.Value.TID.ToString());
            writer.Write(",");
            {
                bool check = false;
                check |= kvp.Value.Desc.Contains("\"");
                check |= kvp.Value.Desc.Contains(",");
                check |= kvp.Value.Desc.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Value.Desc);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
            {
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
            writer.Write(kvp.Value.QuestType.ToString());
            writer.Write(",");
            writer.Write(kvp.Value.Type.ToString());
            writer.Write(",");
            writer.Write(kvp.Value.Kind.ToString());
            writer.Write(",");
            writer.Write(kvp.Value.Property.ToString());
            writer.Write(",");
            {
                // Joins the list with '|', so [5, 10] becomes "5|10". An empty list writes an
                // empty cell, which SetData reads back as an empty list.
                string value = string.Empty;

                List<ulong> list = kvp.Value.RequireProgress;
                for (int i = 0; i < list.Count; i++)
                {
                    if (string.IsNullOrEmpty(value))
                        value = list[i].ToString();
                    else
                        value += "|" + list[i].ToString();
                }

                writer.Write(value);
            }
            writer.Write(",");
            writer.Write(kvp.Value.ProgressType.ToString());
            writer.Write(",");
            {
                string value = string.Empty;

                List<uint> list = kvp.Value.Reward;
                for (int i = 0; i < list.Count; i++)
                {
                    if (string.IsNullOrEmpty(value))
                        value = list[i].ToString();
                    else
                        value += "|" + list[i].ToString();
                }

                writer.Write(value);
            }
            writer.Write(",");
            {
                // Icon and Tooltip get the same quoting rule as Desc and Name.
                bool check = false;
                check |= kvp.Value.Icon.Contains("\"");
                check |= kvp.Value.Icon.Contains(",");
                check |= kvp.Value.Icon.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Value.Icon);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
            {
                // Tooltip is the last column, so no comma follows it before the line break.
                bool check = false;
                check |= kvp.Value.Tooltip.Contains("\"");
                check |= kvp.Value.Tooltip.Contains(",");
                check |= kvp.Value.Tooltip.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Value.Tooltip);

                if (check == true)
                    writer.Write("\"");
            }
            writer.Write("\r\n");
        }

        writer.Close();
    }

    /// <summary>
    /// Uses Encoding.Default, like the single-argument overload.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableAchieveData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes only the records in listTbl, not _dicData, to
    /// &lt;path&gt;/TableAchieve_&lt;tid&gt;.csv. tid is used only in the file name, so tid 7 gives
    /// TableAchieve_7.csv. The header rows and line layout match the dictionary overload.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableAchieveData> listTbl, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
        {
            Directory.CreateDirectory(path);
        }

        string filename = string.Format("{0}/TableAchieve_{1}.csv", path, tid);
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

        // Keeps the list's order, and writes duplicate TIDs in listTbl as separate lines; no
        // deduplication happens here.
        foreach (TableAchieveData kvp in listTbl)
        {
            writer.Write(kvp.TID.ToString());
            writer.Write(",");
            {
                bool check = false;
                check |= kvp.Desc.Contains("\"");
                check |= kvp.Desc.Contains(",");
                check |= kvp.Desc.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Desc);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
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
            writer.Write(kvp.QuestType.ToString());
            writer.Write(",");
            writer.Write(kvp.Type.ToString());
            writer.Write(",");
            writer.Write(kvp.Kind.ToString());
            writer.Write(",");
            writer.Write(kvp.Property.ToString());
            writer.Write(",");
            {
                string value = string.Empty;

                List<ulong> list = kvp.RequireProgress;
                for (int i = 0; i < list.Count; i++)
                {
                    if (string.IsNullOrEmpty(value))
                        value = list[i].ToString();
                    else
                        value += "|" + list[i].ToString();
                }

                writer.Write(value);
            }
            writer.Write(",");
            writer.Write(kvp.ProgressType.ToString());
            writer.Write(",");
            {
                string value = string.Empty;

                List<uint> list = kvp.Reward;
                for (int i = 0; i < list.Count; i++)
                {
                    if (string.IsNullOrEmpty(value))
                        value = list[i].ToString();
                    else
                        value += "|" + list[i].ToString();
                }

                writer.Write(value);
            }
            writer.Write(",");
            {
                bool check = false;
                check |= kvp.Icon.Contains("\"");
                check |= kvp.Icon.Contains(",");
                check |= kvp.Icon.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Icon);

                if (check == true)
                    writer.Write("\"");

                writer.Write(",");
            }
            {
                bool check = false;
                check |= kvp.Tooltip.Contains("\"");
                check |= kvp.Tooltip.Contains(",");
                check |= kvp.Tooltip.Contains("'");

                if (check == true)
                    writer.Write("\"");

                writer.Write(kvp.Tooltip);

                if (check == true)
                    writer.Write("\"");
            }
            writer.Write("\r\n");
        }

        writer.Close();
    }

    /// <summary>
    /// Counts the distinct TIDs kept by SetData, not the rows read.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
