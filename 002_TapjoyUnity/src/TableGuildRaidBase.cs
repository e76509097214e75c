/*
 * Loads guild-raid rows from a table source into a dictionary keyed by TID and can write them back
 * out as CSV. The base class is built from a file name or a byte buffer. SetData then walks the
 * base's _alistString rows and dequeues cells in a fixed column order. Get, GetEnumerator and
 * Count read the _dicData that SetData fills, so they see nothing before it runs. Each SaveCSV
 * copies four rows from the base's _arrContext, then writes one line per record in the order
 * SetData reads.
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

public class TableGuildRaidBase : TableBase
{

    /// <summary>
    /// Holds one record per TID, and the first row seen for a TID is kept. It is public, so outside
    /// code can add or remove entries that the full save will then write.
    /// </summary>
    public Dictionary<uint, TableGuildRaidBaseData> _dicData = new Dictionary<uint, TableGuildRaidBaseData>();

    public TableGuildRaidBase(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableGuildRaidBase(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Each row's Queue is consumed cell by cell, so the Dequeue calls must stay in column order:
    /// TID, Desc, Name, RaidTid, Type, Slot, MapTid, BossTID, Icon, Difficulty. A row with too few
    /// cells makes Dequeue throw InvalidOperationException.
    /// </summary>
    public override void SetData()
    {
        // Starts at index 4, so the first four entries of _alistString are never parsed as
        // records.
        for (int n = 4; n < _alistString.Count; n++)
        {
            Queue _arrString = (Queue)this._alistString[n];
            string tmpString;

            TableGuildRaidBaseData tmpData = new TableGuildRaidBaseData();
            tmpString = (string)_arrString.Dequeue();
            // An empty cell becomes 0. Otherwise Convert.ToUInt32 parses the cell and throws
            // FormatException on text such as "abc" and OverflowException on a negative number.
            tmpData.TID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpData.Desc = ((string)_arrString.Dequeue());
            tmpData.Name = ((string)_arrString.Dequeue());
            tmpString = (string)_arrString.Dequeue();
            tmpData.RaidTid = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpString = (string)_arrString.Dequeue();
            // Type, Slot and Difficulty are bytes. A cell of "300" passes the empty check and then
            // throws OverflowException, which stops the load with only the earlier rows stored.
            tmpData.Type = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.Slot = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.MapTid = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.BossTID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpData.Icon = ((string)_arrString.Dequeue());
            tmpString = (string)_arrString.Dequeue();
            tmpData.Difficulty = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            // If two rows both carry TID 10, the second is dropped without notice. Rows with an
            // empty TID all map to 0, so only the first of them survives.
            if (_dicData.ContainsKey(tmpData.TID))
                continue;

            _dicData.Add(tmpData.TID, tmpData);
        }
    }

    /// <summary>
    /// Returns null when no row has this TID, because TryGetValue leaves the out variable at its
    /// default.
    /// </summary>
    public TableGuildRaidBaseData Get(uint tid)
    {
        TableGuildRaidBaseData tmpData;
        _dicData.TryGetValue(tid, out tmpData);
        return tmpData;
    }

    /// <summary>
    /// Adding or removing _dicData entries while this enumerator is in use makes its next MoveNext
    /// throw InvalidOperationException.
    /// </summary>
    public Dictionary<uint, TableGuildRaidBaseData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    #region Save

    /// <summary>
    /// Encoding.Default is the platform's default encoding, so the same table can produce different
    /// bytes on different machines.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

    /// <summary>
    /// Treats path as a directory, creates it if it is missing, and writes TableGuildRaidBase.csv
    /// inside it.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableGuildRaidBase.csv", path);

        SimpleCSVWriter writer = new SimpleCSVWriter(fullPath, false, encoding);

        string tmpString;
        bool _IsRequiresQuote;

        // A header cell that contains a double quote, comma or apostrophe is wrapped in double
        // quotes, and its own characters are written unchanged.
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
            // The last cell goes out after the loop without a quote check, so the row ends with
            // CRLF and no trailing comma.
            writer.Write((string)fieldContext.GetValue(fieldContext.Length - 1));
            writer.Write("\r\n");
        }

        // Rows follow dictionary enumeration order, not TID order. Numeric fields are never
        // quoted, while Desc, Name and Icon get the same quote check as header cells.
        foreach (KeyValuePair<uint, TableGuildRaidBaseData> tmpData in _dicData)
        {
            writer.Write(tmpData.Value.TID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Desc.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Desc.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Desc.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Desc);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Name.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Name.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Name.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Name);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            writer.Write(tmpData.Value.RaidTid.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.Type.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.Slot.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.MapTid.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.BossTID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.Value.Icon.Contains("\"");
            _IsRequiresQuote |= tmpData.Value.Icon.Contains(",");
            _IsRequiresQuote |= tmpData.Value.Icon.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Value.Icon);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            writer.Write(tmpData.Value.Difficulty.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableGuildRaidBaseData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes only listTbl, not _dicData. The tid only names the file: a tid of 7 gives
    /// "TableGuildRaidBase_7.csv" whatever TIDs the list holds, and the list's order and duplicates
    /// are kept.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableGuildRaidBaseData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableGuildRaidBase_{1}.csv", path, tid);

        SimpleCSVWriter writer = new SimpleCSVWriter(fullPath, false, encoding);

        string tmpString;
        bool _IsRequiresQuote;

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

        foreach (TableGuildRaidBaseData tmpData in listTbl)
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
            _IsRequiresQuote = tmpData.Name.Contains("\"");
            _IsRequiresQuote |= tmpData.Name.Contains(",");
            _IsRequiresQuote |= tmpData.Name.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Name);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            writer.Write(tmpData.RaidTid.ToString());
            writer.Write(",");
            writer.Write(tmpData.Type.ToString());
            writer.Write(",");
            writer.Write(tmpData.Slot.ToString());
            writer.Write(",");
            writer.Write(tmpData.MapTid.ToString());
            writer.Write(",");
            writer.Write(tmpData.BossTID.ToString());
            writer.Write(",");
            _IsRequiresQuote = tmpData.Icon.Contains("\"");
            _IsRequiresQuote |= tmpData.Icon.Contains(",");
            _IsRequiresQuote |= tmpData.Icon.Contains("'");
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(tmpData.Icon);
            if (_IsRequiresQuote) writer.Write("\"");
            writer.Write(",");
            writer.Write(tmpData.Difficulty.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    #endregion

    /// <summary>
    /// Counts distinct TIDs, which is fewer than the data rows when TIDs repeat.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
