/*
 * Loads language rows into a dictionary keyed by the first cell, and writes it, or a supplied
 * list, back out as CSV. SetData dequeues five cells per row from the inherited row queues
 * starting at index 4, converting the second and fourth cells to bytes. The SaveCSV overloads emit
 * the four rows in _arrContext, then the records in the same five-column order. Text cells
 * containing a double quote, comma or single quote are wrapped in quotes. Get, GetEnumerator and
 * Count all read _dicData.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;

/// <summary>
/// Holds one row. The two byte fields hold numeric cells, with empty cells giving 0, and the three
/// string fields keep the cell text as read.
/// </summary>
public class TableSupportLanguageData
{
    public string Language;
    public byte LanguageCode;
    public string Comment;
    public byte Support;
    public string Local;

}

public class TableSupportLanguage : TableBase
{
    /// <summary>
    /// Keyed by Language; a second row with the same Language is dropped, so the first one read
    /// wins.
    /// </summary>
    public Dictionary<string, TableSupportLanguageData> _dicData = new Dictionary<string, TableSupportLanguageData>();
    public TableSupportLanguage(string filename, Encoding _Encoding) : base(filename, _Encoding)
    { }
    public TableSupportLanguage(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
    { }

    /// <summary>
    /// Each row from index 4 must be a Queue of at least five string cells, in the order Language,
    /// LanguageCode, Comment, Support, Local. Fewer cells make Dequeue throw
    /// InvalidOperationException.
    /// </summary>
    public override void SetData()
    {
        for (int i = 4; i < _alistString.Count; ++i)
        {
            Queue q = (Queue)_alistString[i];
            TableSupportLanguageData data = new TableSupportLanguageData();
            data.Language = (string)q.Dequeue();
            string sLanguageCode = (string)q.Dequeue();
            // An empty cell gives 0 and "3" gives 3. A value outside 0 to 255 throws
            // OverflowException, and a non-numeric value throws FormatException.
            data.LanguageCode = sLanguageCode.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(sLanguageCode);
            data.Comment = (string)q.Dequeue();
            string sSupport = (string)q.Dequeue();
            data.Support = sSupport.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(sSupport);
            data.Local = (string)q.Dequeue();
            // Checked before Add because Add throws ArgumentException on an existing key.
            if (_dicData.ContainsKey(data.Language))
                continue;
            _dicData.Add(data.Language, data);
        }
    }

    /// <summary>
    /// Returns null when tid is not a Language key; a null tid throws ArgumentNullException.
    /// </summary>
    public TableSupportLanguageData Get(string tid)
    {
        TableSupportLanguageData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    public Dictionary<string, TableSupportLanguageData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        // Creates the output folder, including any missing parents, before the writer opens the
        // file.
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        string filename = string.Format("{0}/TableSupportLanguage.csv", path);
        SimpleCSVWriter csv = new SimpleCSVWriter(filename, false, encoding);

        // Each of the first four _arrContext arrays becomes one line. Every cell but the last is
        // followed by a comma, and it is quoted when it holds a double quote, comma or single
        // quote.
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

        // Records follow in the dictionary's enumeration order.
        foreach (var it in _dicData)
        {
            //table data
            {
                string ui = it.Value.Language;
                bool bInc = false;
                bInc |= it.Value.Language.Contains("\"");
                bInc |= it.Value.Language.Contains(",");
                bInc |= it.Value.Language.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            // Byte columns go out as plain digits with no quoting check, since a byte's ToString
            // never contains a comma or quote.
            csv.Write(it.Value.LanguageCode.ToString());
            csv.Write(",");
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
            csv.Write(it.Value.Support.ToString());
            csv.Write(",");
            {
                string ui = it.Value.Local;
                bool bInc = false;
                bInc |= it.Value.Local.Contains("\"");
                bInc |= it.Value.Local.Contains(",");
                bInc |= it.Value.Local.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                // Local is the last column, so the record closes with CRLF.
                csv.Write("\r\n");
            }
        }
        csv.Close();
    }

    /// <summary>
    /// Same layout as the other overload, but only listTbl's entries are written, to
    /// TableSupportLanguage_{tid}.csv. For example, path out and tid abc give
    /// out/TableSupportLanguage_abc.csv.
    /// </summary>
    public void SaveCSV(string path, string tid, List<TableSupportLanguageData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, string tid, List<TableSupportLanguageData> listTbl, System.Text.Encoding encoding)
    {
        if (System.IO.Directory.Exists(path) == false)
            System.IO.Directory.CreateDirectory(path);
        string filename = string.Format("{0}/TableSupportLanguage_{1}.csv", path, tid);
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

        // All list entries are written, duplicates included. Any null string field throws
        // NullReferenceException at its Contains call.
        foreach (var it in listTbl)
        {
            //table data
            {
                string ui = it.Language;
                bool bInc = false;
                bInc |= it.Language.Contains("\"");
                bInc |= it.Language.Contains(",");
                bInc |= it.Language.Contains("'");

                if (bInc)
                    csv.Write("\"");
                csv.Write(ui);
                if (bInc)
                    csv.Write("\"");
                csv.Write(",");
            }
            csv.Write(it.LanguageCode.ToString());
            csv.Write(",");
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
            csv.Write(it.Support.ToString());
            csv.Write(",");
            {
                string ui = it.Local;
                bool bInc = false;
                bInc |= it.Local.Contains("\"");
                bInc |= it.Local.Contains(",");
                bInc |= it.Local.Contains("'");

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

    /// <summary>
    /// Counts only the entries SetData kept, after duplicates were skipped.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
