/*
 * Loads rows of battle intrusion event records into a dictionary keyed by TID and writes them back
 * out as CSV. SetData walks the inherited _alistString from index 4 onward, takes one cell per
 * field in a fixed column order, converts numeric cells, and splits pipe-separated cells into
 * lists. Get, GetEnumerator and Count read the resulting _dicData, which every member shares. Both
 * SaveCSV paths first copy four header rows from the inherited _arrContext, then write one line
 * per record in the same column order SetData reads. Saving from _dicData therefore writes only
 * the header rows until SetData has filled it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

/// <summary>
/// Typed view over one table: the inherited _alistString supplies the row cells and the inherited
/// _arrContext supplies the header rows, and this class turns them into
/// TableBattleIntrusionEventData records.
/// </summary>
public class TableBattleIntrusionEvent : TableBase
{
    /// <summary>
    /// Records keyed by TID. SetData is the only method that fills it, and it keeps the first row
    /// seen for each TID. The field is public, so callers can also change it directly, and
    /// SaveCSV(path) writes whatever it holds at that moment.
    /// </summary>
    public Dictionary<uint, TableBattleIntrusionEventData> _dicData = new Dictionary<uint, TableBattleIntrusionEventData>();

    /// <summary>
    /// Both constructors only forward their arguments to TableBase and add no setup of their own.
    /// </summary>
    public TableBattleIntrusionEvent(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableBattleIntrusionEvent(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Turns each data row into a record. Each row is a Queue of cell strings that is used up in
    /// place, so the cells must arrive in exactly this order and each Dequeue moves to the next
    /// column. A row with fewer than the 26 cells read here throws InvalidOperationException. Once
    /// this pass has run, the queues it read are empty.
    /// </summary>
    public override void SetData()
    {
        // Starts at 4 and skips the first four entries. SaveCSV likewise writes four leading rows
        // from _arrContext before the records.
        for (int i = 4; i < _alistString.Count; ++i)
        {
            // Throws InvalidCastException if an entry is not a Queue; the string casts below
            // likewise assume every cell is a string.
            var queue = (Queue)_alistString[i];

            var data = new TableBattleIntrusionEventData();

            var strTID = (string)queue.Dequeue();
            // An empty cell becomes 0 instead of throwing. Non-numeric text throws
            // FormatException, and a value outside 0..4294967295 (including "-1") throws
            // OverflowException. For example, "" gives 0 and "1203" gives 1203.
            data.TID = strTID.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strTID);

            // Text cells are stored as they are, including empty strings. SaveCSV later calls
            // Contains on them, so they must not be null.
            data.Desc = (string)queue.Dequeue();

            data.Name = (string)queue.Dequeue();

            data.UIDecs = (string)queue.Dequeue();

            var strOpenHallLv = (string)queue.Dequeue();
            // Byte columns follow the same empty-means-0 rule but accept only 0..255. "256" throws
            // OverflowException and ends the whole load, and the rows added before it stay in
            // _dicData.
            data.OpenHallLv = strOpenHallLv.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strOpenHallLv);

            var strOccupationTID = (string)queue.Dequeue();
            // TID, OccupationTID and StartDialog are the only UInt32 scalar columns; the other
            // numeric scalars are bytes.
            data.OccupationTID = strOccupationTID.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strOccupationTID);

            data.OccupationIcon = (string)queue.Dequeue();

            var strSlotLvFactor = (string)queue.Dequeue();
            data.SlotLvFactor = strSlotLvFactor.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strSlotLvFactor);

            var strChallengeSlotRange = (string)queue.Dequeue();
            data.ChallengeSlotRange = strChallengeSlotRange.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strChallengeSlotRange);

            var strDayOfWeek = (string)queue.Dequeue();
            // Kept as a raw byte; nothing in this class maps it to anything or checks it beyond
            // the 0..255 byte range.
            data.DayOfWeek = strDayOfWeek.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strDayOfWeek);

            var strStartTimeH = (string)queue.Dequeue();
            data.StartTimeH = strStartTimeH.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strStartTimeH);

            var strProgressTimeH = (string)queue.Dequeue();
            data.ProgressTimeH = strProgressTimeH.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strProgressTimeH);

            var strBattleType = (string)queue.Dequeue();
            data.BattleType = strBattleType.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strBattleType);

            var strTryLimitCnt = (string)queue.Dequeue();
            data.TryLimitCnt = strTryLimitCnt.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strTryLimitCnt);

            // Pipe-separated list: "1|5|9" gives [1, 5, 9]. Add is called on data.ThemeColor
            // without creating it, so the record type must supply a non-null list.
            var strThemeColor = (string)queue.Dequeue();
            var strThemeColorList = strThemeColor.Split('|');
            foreach(string s in strThemeColorList)
            {
                // Splitting an empty cell gives one empty piece, and skipping it leaves an empty
                // list. "1||9" gives [1, 9]. Converting "" would throw FormatException instead.
                if (s.Length == 0)
                {
                    continue;
                }

                data.ThemeColor.Add(System.Convert.ToByte(s));
            }

            var strStartDialog = (string)queue.Dequeue();
            data.StartDialog = strStartDialog.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strStartDialog);

            // Slot_0 through Slot_9 repeat the same split-and-skip parse but hold UInt32 values,
            // so "100|200" gives [100, 200] and an empty cell gives an empty list.
            var strSlot_0 = (string)queue.Dequeue();
            var strSlot_0List = strSlot_0.Split('|');
            foreach(string s in strSlot_0List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_0.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_1 = (string)queue.Dequeue();
            var strSlot_1List = strSlot_1.Split('|');
            foreach(string s in strSlot_1List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_1.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_2 = (string)queue.Dequeue();
            var strSlot_2List = strSlot_2.Split('|');
            foreach(string s in strSlot_2List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_2.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_3 = (string)queue.Dequeue();
            var strSlot_3List = strSlot_3.Split('|');
            foreach(string s in strSlot_3List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_3.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_4 = (string)queue.Dequeue();
            var strSlot_4List = strSlot_4.Split('|');
            foreach(string s in strSlot_4List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_4.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_5 = (string)queue.Dequeue();
            var strSlot_5List = strSlot_5.Split('|');
            foreach(string s in strSlot_5List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_5.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_6 = (string)queue.Dequeue();
            var strSlot_6List = strSlot_6.Split('|');
            foreach(string s in strSlot_6List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_6.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_7 = (string)queue.Dequeue();
            var strSlot_7List = strSlot_7.Split('|');
            foreach(string s in strSlot_7List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_7.Add(System.Convert.ToUInt32(s));
            }

            var strSlot_8 = (string)queue.Dequeue();
            var strSlot_8List = strSlot_8.Split('|');
            foreach(string s in strSlot_8List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_8.Add(System.Convert.ToUInt32(s));
            }

            // Slot_9 is the last cell read; any further cells left in the queue are ignored.
            var strSlot_9 = (string)queue.Dequeue();
            var strSlot_9List = strSlot_9.Split('|');
            foreach(string s in strSlot_9List)
            {
                if (s.Length == 0)
                {
                    continue;
                }

                data.Slot_9.Add(System.Convert.ToUInt32(s));
            }

            // For a duplicate TID only the first row is kept. Later rows are still parsed in full,
            // so a bad cell in them still throws, and then they are dropped without notice. Rows
            // with an empty TID cell all map to key 0, so only the first of them is kept.
            if (_dicData.ContainsKey(data.TID) == false)
            {
                _dicData.Add(data.TID, data);
            }
            else
            {
                continue;
            }

        }
    }

    /// <summary>
    /// Returns the record for tid. When tid is absent, TryGetValue sets the out value to the type's
    /// default, and that default is returned, so callers must check the result.
    /// </summary>
    public TableBattleIntrusionEventData Get(uint tid)
    {
        TableBattleIntrusionEventData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }

    /// <summary>
    /// Returning the dictionary's struct enumerator lets callers write foreach over the table
    /// itself through C#'s pattern-based foreach, yielding KeyValuePair&lt;uint,
    /// TableBattleIntrusionEventData&gt;. Adding to or removing from _dicData during that loop
    /// makes the next MoveNext throw InvalidOperationException.
    /// </summary>
    public Dictionary<uint, TableBattleIntrusionEventData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Encoding.Default is the system ANSI code page on .NET Framework but UTF-8 on .NET Core and
    /// later, so the bytes written depend on the runtime.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

    /// <summary>
    /// Writes the whole table to &lt;path&gt;/TableBattleIntrusionEvent.csv: four header rows, then
    /// one line per entry of _dicData in the dictionary's enumeration order, which is not sorted by
    /// TID.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        // CreateDirectory also creates any missing parent folders, so a nested path works when it
        // does not exist yet.
        if (Directory.Exists(path) == false)
            Directory.CreateDirectory(path);

        var strFileName = string.Format("{0}/TableBattleIntrusionEvent.csv", path);
        var csvWriter = new SimpleCSVWriter(strFileName, false, encoding);

        // Copies four rows from _arrContext; j only counts 0..3. Each cell except the last is
        // followed by a comma.
        for (byte j = 0; j < 4; j++)
        {
            var arrData = _arrContext[j];
            // The loop stops one short of the end so the last cell can close the row without a
            // trailing comma. Each header row must have at least one cell, because Length - 1 is
            // used as an index below.
            for (int i = 0; i < arrData.Length - 1; ++i)
            {
                // A cell holding a double quote, comma or apostrophe is wrapped in double quotes,
                // so a header cell a,b is written as "a,b" and stays one field.
                bool bSpecialChar = ((string)arrData.GetValue(i)).Contains("\"");
                bSpecialChar = bSpecialChar || ((string)arrData.GetValue(i)).Contains(",");
                bSpecialChar = bSpecialChar || ((string)arrData.GetValue(i)).Contains("'");
                if (bSpecialChar) csvWriter.Write("\""); 
                csvWriter.Write((string)arrData.GetValue(i));
                if (bSpecialChar) csvWriter.Write("\"");
                csvWriter.Write(",");
            }
            // The last header cell goes out without the quote check, and CRLF then ends the row.
            csvWriter.Write((string)arrData.GetValue(arrData.Length - 1));
            csvWriter.Write("\r\n");
        }

        // Each record becomes one CRLF-terminated line of 26 columns in the same order SetData
        // reads them, so a saved file keeps the column layout used on load.
        foreach (var pairData in _dicData)
        {
            csvWriter.Write(pairData.Value.TID.ToString());
            csvWriter.Write(",");

            // Text fields get the same quote rule as header cells: a Desc of Hello, world is
            // written as "Hello, world".
            bool bSpecialChar = pairData.Value.Desc.Contains("\"");
            bSpecialChar = bSpecialChar || pairData.Value.Desc.Contains(",");
            bSpecialChar = bSpecialChar || pairData.Value.Desc.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(pairData.Value.Desc);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            bSpecialChar = pairData.Value.Name.Contains("\"");
            bSpecialChar = bSpecialChar || pairData.Value.Name.Contains(",");
            bSpecialChar = bSpecialChar || pairData.Value.Name.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(pairData.Value.Name);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            bSpecialChar = pairData.Value.UIDecs.Contains("\"");
            bSpecialChar = bSpecialChar || pairData.Value.UIDecs.Contains(",");
            bSpecialChar = bSpecialChar || pairData.Value.UIDecs.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(pairData.Value.UIDecs);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            // Numbers are written with ToString(), so a byte that came from an empty cell on load
            // is written back as 0, not as an empty field.
            csvWriter.Write(pairData.Value.OpenHallLv.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.OccupationTID.ToString());
            csvWriter.Write(",");

            bSpecialChar = pairData.Value.OccupationIcon.Contains("\"");
            bSpecialChar = bSpecialChar || pairData.Value.OccupationIcon.Contains(",");
            bSpecialChar = bSpecialChar || pairData.Value.OccupationIcon.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(pairData.Value.OccupationIcon);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.SlotLvFactor.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.ChallengeSlotRange.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.DayOfWeek.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.StartTimeH.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.ProgressTimeH.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.BattleType.ToString());
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.TryLimitCnt.ToString());
            csvWriter.Write(",");

            // Joins the list with pipes, the reverse of the split in SetData. The first element
            // starts the string and each later one is appended after "|", so [2, 14, 7] builds
            // "2", then "2|14", then "2|14|7". An empty list leaves an empty field, which SetData
            // reads back as an empty list.
            var strThemeColor = string.Empty;
            var listThemeColor = pairData.Value.ThemeColor;
            for (int i = 0; i < listThemeColor.Count; ++i)
            {
                if (string.IsNullOrEmpty(strThemeColor))
                {
                    strThemeColor = listThemeColor[i].ToString();
                    continue;
                }

                strThemeColor = strThemeColor + "|" + listThemeColor[i].ToString();
            }
            csvWriter.Write(strThemeColor);
            csvWriter.Write(",");

            csvWriter.Write(pairData.Value.StartDialog.ToString());
            csvWriter.Write(",");

            // The slot lists are joined the same way. No quote check is applied to them, because
            // joined numbers contain only digits and pipes.
            var strSlot_0 = string.Empty;
            var listSlot_0 = pairData.Value.Slot_0;
            for (int i = 0; i < listSlot_0.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_0))
                {
                    strSlot_0 = listSlot_0[i].ToString();
                    continue;
                }

                strSlot_0 = strSlot_0 + "|" + listSlot_0[i].ToString();
            }
            csvWriter.Write(strSlot_0);
            csvWriter.Write(",");

            var strSlot_1 = string.Empty;
            var listSlot_1 = pairData.Value.Slot_1;
            for (int i = 0; i < listSlot_1.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_1))
                {
                    strSlot_1 = listSlot_1[i].ToString();
                    continue;
                }

                strSlot_1 = strSlot_1 + "|" + listSlot_1[i].ToString();
            }
            csvWriter.Write(strSlot_1);
            csvWriter.Write(",");

            var strSlot_2 = string.Empty;
            var listSlot_2 = pairData.Value.Slot_2;
            for (int i = 0; i < listSlot_2.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_2))
                {
                    strSlot_2 = listSlot_2[i].ToString();
                    continue;
                }

                strSlot_2 = strSlot_2 + "|" + listSlot_2[i].ToString();
            }
            csvWriter.Write(strSlot_2);
            csvWriter.Write(",");

            var strSlot_3 = string.Empty;
            var listSlot_3 = pairData.Value.Slot_3;
            for (int i = 0; i < listSlot_3.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_3))
                {
                    strSlot_3 = listSlot_3[i].ToString();
                    continue;
                }

                strSlot_3 = strSlot_3 + "|" + listSlot_3[i].ToString();
            }
            csvWriter.Write(strSlot_3);
            csvWriter.Write(",");

            var strSlot_4 = string.Empty;
            var listSlot_4 = pairData.Value.Slot_4;
            for (int i = 0; i < listSlot_4.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_4))
                {
                    strSlot_4 = listSlot_4[i].ToString();
                    continue;
                }

                strSlot_4 = strSlot_4 + "|" + listSlot_4[i].ToString();
            }
            csvWriter.Write(strSlot_4);
            csvWriter.Write(",");

            var strSlot_5 = string.Empty;
            var listSlot_5 = pairData.Value.Slot_5;
            for (int i = 0; i < listSlot_5.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_5))
                {
                    strSlot_5 = listSlot_5[i].ToString();
                    continue;
                }

                strSlot_5 = strSlot_5 + "|" + listSlot_5[i].ToString();
            }
            csvWriter.Write(strSlot_5);
            csvWriter.Write(",");

            var strSlot_6 = string.Empty;
            var listSlot_6 = pairData.Value.Slot_6;
            for (int i = 0; i < listSlot_6.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_6))
                {
                    strSlot_6 = listSlot_6[i].ToString();
                    continue;
                }

                strSlot_6 = strSlot_6 + "|" + listSlot_6[i].ToString();
            }
            csvWriter.Write(strSlot_6);
            csvWriter.Write(",");

            var strSlot_7 = string.Empty;
            var listSlot_7 = pairData.Value.Slot_7;
            for (int i = 0; i < listSlot_7.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_7))
                {
                    strSlot_7 = listSlot_7[i].ToString();
                    continue;
                }

                strSlot_7 = strSlot_7 + "|" + listSlot_7[i].ToString();
            }
            csvWriter.Write(strSlot_7);
            csvWriter.Write(",");

            var strSlot_8 = string.Empty;
            var listSlot_8 = pairData.Value.Slot_8;
            for (int i = 0; i < listSlot_8.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_8))
                {
                    strSlot_8 = listSlot_8[i].ToString();
                    continue;
                }

                strSlot_8 = strSlot_8 + "|" + listSlot_8[i].ToString();
            }
            csvWriter.Write(strSlot_8);
            csvWriter.Write(",");

            var strSlot_9 = string.Empty;
            var listSlot_9 = pairData.Value.Slot_9;
            for (int i = 0; i < listSlot_9.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_9))
                {
                    strSlot_9 = listSlot_9[i].ToString();
                    continue;
                }

                strSlot_9 = strSlot_9 + "|" + listSlot_9[i].ToString();
            }
            // Slot_9 ends the line with CRLF instead of a comma, matching the last column SetData
            // reads.
            csvWriter.Write(strSlot_9);
            csvWriter.Write("\r\n");
        }
        
        csvWriter.Close();
    }

    /// <summary>
    /// Same as the overload below, using Encoding.Default.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableBattleIntrusionEventData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes the given records, not _dicData, to
    /// &lt;path&gt;/TableBattleIntrusionEvent_&lt;tid&gt;.csv; tid 12 gives
    /// TableBattleIntrusionEvent_12.csv. tid only names the file and does not filter the rows. The
    /// header rows still come from this instance's _arrContext.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableBattleIntrusionEventData> listTbl, Encoding encoding)
    {
        if (Directory.Exists(path) == false)
            Directory.CreateDirectory(path);

        var strFileName = string.Format("{0}/TableBattleIntrusionEvent_{1}.csv", path, tid);
        var csvWriter = new SimpleCSVWriter(strFileName, false, encoding);

        for (byte j = 0; j < 4; j++)
        {
            var arrData = _arrContext[j];
            for (int i = 0; i < arrData.Length - 1; ++i)
            {
                bool bSpecialChar = ((string)arrData.GetValue(i)).Contains("\"");
                bSpecialChar = bSpecialChar || ((string)arrData.GetValue(i)).Contains(",");
                bSpecialChar = bSpecialChar || ((string)arrData.GetValue(i)).Contains("'");
                if (bSpecialChar) csvWriter.Write("\""); 
                csvWriter.Write((string)arrData.GetValue(i));
                if (bSpecialChar) csvWriter.Write("\"");
                csvWriter.Write(",");
            }
            csvWriter.Write((string)arrData.GetValue(arrData.Length - 1));
            csvWriter.Write("\r\n");
        }

        // Rows follow the list order, and duplicate TIDs in listTbl are written as they are. Each
        // line is built exactly as in SaveCSV(path, encoding), so both outputs share one column
        // layout. A null element or null text field throws NullReferenceException.
        foreach (var data in listTbl)
        {
            csvWriter.Write(data.TID.ToString());
            csvWriter.Write(",");

            bool bSpecialChar = data.Desc.Contains("\"");
            bSpecialChar = bSpecialChar || data.Desc.Contains(",");
            bSpecialChar = bSpecialChar || data.Desc.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(data.Desc);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            bSpecialChar = data.Name.Contains("\"");
            bSpecialChar = bSpecialChar || data.Name.Contains(",");
            bSpecialChar = bSpecialChar || data.Name.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(data.Name);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            bSpecialChar = data.UIDecs.Contains("\"");
            bSpecialChar = bSpecialChar || data.UIDecs.Contains(",");
            bSpecialChar = bSpecialChar || data.UIDecs.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(data.UIDecs);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            csvWriter.Write(data.OpenHallLv.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.OccupationTID.ToString());
            csvWriter.Write(",");

            bSpecialChar = data.OccupationIcon.Contains("\"");
            bSpecialChar = bSpecialChar || data.OccupationIcon.Contains(",");
            bSpecialChar = bSpecialChar || data.OccupationIcon.Contains("'");
            if (bSpecialChar) csvWriter.Write("\""); 
            csvWriter.Write(data.OccupationIcon);
            if (bSpecialChar) csvWriter.Write("\"");
            csvWriter.Write(",");

            csvWriter.Write(data.SlotLvFactor.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.ChallengeSlotRange.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.DayOfWeek.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.StartTimeH.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.ProgressTimeH.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.BattleType.ToString());
            csvWriter.Write(",");

            csvWriter.Write(data.TryLimitCnt.ToString());
            csvWriter.Write(",");

            var strThemeColor = string.Empty;
            var listThemeColor = data.ThemeColor;
            for (int i = 0; i < listThemeColor.Count; ++i)
            {
                if (string.IsNullOrEmpty(strThemeColor))
                {
                    strThemeColor = listThemeColor[i].ToString();
                    continue;
                }

                strThemeColor = strThemeColor + "|" + listThemeColor[i].ToString();
            }
            csvWriter.Write(strThemeColor);
            csvWriter.Write(",");

            csvWriter.Write(data.StartDialog.ToString());
            csvWriter.Write(",");

            var strSlot_0 = string.Empty;
            var listSlot_0 = data.Slot_0;
            for (int i = 0; i < listSlot_0.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_0))
                {
                    strSlot_0 = listSlot_0[i].ToString();
                    continue;
                }

                strSlot_0 = strSlot_0 + "|" + listSlot_0[i].ToString();
            }
            csvWriter.Write(strSlot_0);
            csvWriter.Write(",");

            var strSlot_1 = string.Empty;
            var listSlot_1 = data.Slot_1;
            for (int i = 0; i < listSlot_1.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_1))
                {
                    strSlot_1 = listSlot_1[i].ToString();
                    continue;
                }

                strSlot_1 = strSlot_1 + "|" + listSlot_1[i].ToString();
            }
            csvWriter.Write(strSlot_1);
            csvWriter.Write(",");

            var strSlot_2 = string.Empty;
            var listSlot_2 = data.Slot_2;
            for (int i = 0; i < listSlot_2.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_2))
                {
                    strSlot_2 = listSlot_2[i].ToString();
                    continue;
                }

                strSlot_2 = strSlot_2 + "|" + listSlot_2[i].ToString();
            }
            csvWriter.Write(strSlot_2);
            csvWriter.Write(",");

            var strSlot_3 = string.Empty;
            var listSlot_3 = data.Slot_3;
            for (int i = 0; i < listSlot_3.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_3))
                {
                    strSlot_3 = listSlot_3[i].ToString();
                    continue;
                }

                strSlot_3 = strSlot_3 + "|" + listSlot_3[i].ToString();
            }
            csvWriter.Write(strSlot_3);
            csvWriter.Write(",");

            var strSlot_4 = string.Empty;
            var listSlot_4 = data.Slot_4;
            for (int i = 0; i < listSlot_4.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_4))
                {
                    strSlot_4 = listSlot_4[i].ToString();
                    continue;
                }

                strSlot_4 = strSlot_4 + "|" + listSlot_4[i].ToString();
            }
            csvWriter.Write(strSlot_4);
            csvWriter.Write(",");

            var strSlot_5 = string.Empty;
            var listSlot_5 = data.Slot_5;
            for (int i = 0; i < listSlot_5.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_5))
                {
                    strSlot_5 = listSlot_5[i].ToString();
                    continue;
                }

                strSlot_5 = strSlot_5 + "|" + listSlot_5[i].ToString();
            }
            csvWriter.Write(strSlot_5);
            csvWriter.Write(",");

            var strSlot_6 = string.Empty;
            var listSlot_6 = data.Slot_6;
            for (int i = 0; i < listSlot_6.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_6))
                {
                    strSlot_6 = listSlot_6[i].ToString();
                    continue;
                }

                strSlot_6 = strSlot_6 + "|" + listSlot_6[i].ToString();
            }
            csvWriter.Write(strSlot_6);
            csvWriter.Write(",");

            var strSlot_7 = string.Empty;
            var listSlot_7 = data.Slot_7;
            for (int i = 0; i < listSlot_7.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_7))
                {
                    strSlot_7 = listSlot_7[i].ToString();
                    continue;
                }

                strSlot_7 = strSlot_7 + "|" + listSlot_7[i].ToString();
            }
            csvWriter.Write(strSlot_7);
            csvWriter.Write(",");

            var strSlot_8 = string.Empty;
            var listSlot_8 = data.Slot_8;
            for (int i = 0; i < listSlot_8.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_8))
                {
                    strSlot_8 = listSlot_8[i].ToString();
                    continue;
                }

                strSlot_8 = strSlot_8 + "|" + listSlot_8[i].ToString();
            }
            csvWriter.Write(strSlot_8);
            csvWriter.Write(",");

            var strSlot_9 = string.Empty;
            var listSlot_9 = data.Slot_9;
            for (int i = 0; i < listSlot_9.Count; ++i)
            {
                if (string.IsNullOrEmpty(strSlot_9))
                {
                    strSlot_9 = listSlot_9[i].ToString();
                    continue;
                }

                strSlot_9 = strSlot_9 + "|" + listSlot_9[i].ToString();
            }
            csvWriter.Write(strSlot_9);
            csvWriter.Write("\r\n");
        }
        
        csvWriter.Close();
    }
    /// <summary>
    /// Number of distinct TIDs held; rows dropped as duplicates during SetData are not counted.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
