/*
 * Loads error-message rows from the row queues held in the inherited _alistString into a
 * dictionary keyed by the first cell, and writes that dictionary, or a caller-supplied list, back
 * out as CSV. SetData walks the rows from index 4 on and dequeues six cells per row in a fixed
 * order. The SaveCSV overloads first replay the four rows kept in _arrContext, then emit records
 * in the same six-column order. Get, GetEnumerator and Count all read _dicData, so they reflect
 * only what SetData has added.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

public class TableStringError : TableBase
{
    /// <summary>
    /// Keyed by the Key cell. When several rows share a key, only the first one read is kept,
    /// because SetData skips later duplicates.
    /// </summary>
    public Dictionary<string, TableStringErrorData> _dicData = new Dictionary<string, TableStringErrorData>();
    public TableStringError(string filename, Encoding _Encoding) : base(filename, _Encoding)
    { }
    /// <summary>
    /// Both constructors hand their input straight to TableBase; this class adds no state beyond
    /// _dicData.
    /// </summary>
    public TableStringError(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
    { }

    /// <summary>
    /// Rows 0 to 3 of _alistString are not read as records. Each later row must be a Queue of
    /// strings with at least six cells, taken as Key, Comment, Type, OnOK, TitleKey, Message, and
    /// cells past the sixth are ignored. A row with fewer cells makes Dequeue throw
    /// InvalidOperationException.
    /// </summary>
    public override void SetData()
    {
        for (int i = 4; i < _alistString.Count; ++i)
        {
            Queue q = (Queue)_alistString[i];
            TableStringErrorData data = new TableStringErrorData();
            data.Key = (string)q.Dequeue();
            data.Comment = (string)q.Dequeue();
            string sType = (string)q.Dequeue();
            // An empty cell becomes 0; otherwise Convert.ToByte parses it. For example "7" gives
            // 7, "300" throws OverflowException and "x" throws FormatException.
            data.Type = sType.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(sType);
            string sOnOK = (string)q.Dequeue();
            data.OnOK = sOnOK.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(sOnOK);
            data.TitleKey = (string)q.Dequeue();
            data.Message = (string)q.Dequeue();
            // The first row wins: a later row with the same Key is dropped instead of overwriting.
            // Without this check Add would throw ArgumentException on the duplicate.
            if (_dicData.ContainsKey(data.Key))
                continue;
            _dicData.Add(data.Key, data);
        }
    }

    /// <summary>
    /// Returns the default value of TableStringErrorData when tid is not a key. A null tid makes
    /// the dictionary lookup throw ArgumentNullException.
    /// </summary>
    public TableStringErrorData Get(string tid)
    {
        TableStringErrorData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    /// <summary>
    /// Returning the dictionary's enumerator lets foreach run over a TableStringError directly.
    /// Adding or removing entries during that loop invalidates it.
    /// </summary>
    public Dictionary<string, TableStringErrorData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        // Encoding.Default depends on the runtime, so the bytes written can differ between
        // platforms.
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        // Creates the folder, including any missing parents, so the writer can open the file
        // inside it.
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        string filename = string.Format("{0}/TableStringError.csv", path);
        SimpleCSVWriter csv = new SimpleCSVWriter(filename, false, encoding);

        // Writes the four arrays in _arrContext as lines ahead of the records, the same count of
        // rows SetData skips. Each array needs at least one element, or GetValue(-1) throws.
        for (byte i = 0; i < 4; ++i)
        {
            Array arr = _arrContext[i];
            for (int j = 0; j < arr.Length - 1; ++j)
            {
                string ui = (string)arr.GetValue(j);
                bool bInc = false;
                // A cell is wrapped in double quotes when it holds a double quote, comma or single
                // quote. For example a,b is written as "a,b", while ab is written bare.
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
            // The last cell ends the line and is followed by CRLF instead of a comma.
            csv.Write((string)arr.GetValue(arr.Length - 1));
            csv.Write("\r\n");
        }

        // Records come out in the dictionary's enumeration order, six columns per line, in the
        // order SetData reads them.
        foreach (var it in _dicData)
        {
            //table data
            {
                string ui = it.Value.Key;
                bool bInc = false;
                bInc |= it.Value.Key.Contains("\"");
                bInc |= it.Value.Key.Contains(",");
                bInc |= it.Value.Key.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            {
                string ui = it.Value.Comment;
                bool bInc = false;
                bInc |= it.Value.Comment.Contains("\"");
                bInc |= it.Value.Comment.Contains(",");
                bInc |= it.Value.Comment.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            // Numeric columns are written with byte.ToString and no quoting, so a record read from
            // an empty cell is written as 0.
            csv.Write(it.Value.Type.ToString());
            csv.Write(",");
            csv.Write(it.Value.OnOK.ToString());
            csv.Write(",");
            {
                string ui = it.Value.TitleKey;
                bool bInc = false;
                bInc |= it.Value.TitleKey.Contains("\"");
                bInc |= it.Value.TitleKey.Contains(",");
                bInc |= it.Value.TitleKey.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            {
                string ui = it.Value.Message;
                bool bInc = false;
                bInc |= it.Value.Message.Contains("\"");
                bInc |= it.Value.Message.Contains(",");
                bInc |= it.Value.Message.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                // Message is the last column, so it closes the record with CRLF instead of a
                // comma.
                csv.Write("\r\n");
            }
        }
        csv.Close();
    }

    /// <summary>
    /// tid only names the output file; the rows written come from listTbl, not from _dicData.
    /// </summary>
    public void SaveCSV(string path, string tid, List<TableStringErrorData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, string tid, List<TableStringErrorData> listTbl, System.Text.Encoding encoding)
    {
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        // For path out and tid 5 this gives out/TableStringError_5.csv.
        string filename = string.Format("{0}/TableStringError_{1}.csv", path, tid);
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

        // Every list entry is written, duplicate keys included, since nothing here filters them. A
        // null string field makes its Contains call throw NullReferenceException.
        foreach (TableStringErrorData it in listTbl)
        {
            //table data
            {
                string ui = it.Key;
                bool bInc = false;
                bInc |= it.Key.Contains("\"");
                bInc |= it.Key.Contains(",");
                bInc |= it.Key.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            {
                string ui = it.Comment;
                bool bInc = false;
                bInc |= it.Comment.Contains("\"");
                bInc |= it.Comment.Contains(",");
                bInc |= it.Comment.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            csv.Write(it.Type.ToString());
            csv.Write(",");
            csv.Write(it.OnOK.ToString());
            csv.Write(",");
            {
                string ui = it.TitleKey;
                bool bInc = false;
                bInc |= it.TitleKey.Contains("\"");
                bInc |= it.TitleKey.Contains(",");
                bInc |= it.TitleKey.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            {
                string ui = it.Message;
                bool bInc = false;
                bInc |= it.Message.Contains("\"");
                bInc |= it.Message.Contains(",");
                bInc |= it.Message.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write("\r\n");
            }
        }
        csv.Close();
    }

    public int Count()
    {
        return _dicData.Count;
    }
}
