/*
 * Loads hero-piece-shop rows into a dictionary keyed by TID and writes them back as CSV. The base
 * class reads the source, and SetData turns each row after the first four into a
 * TableHeroPieceShopData. Lookups and enumeration go through _dicData. Both save paths write four
 * _arrContext rows, then one five-column line per record in the order SetData reads.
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
/// One parsed row: TID, Desc, HeroTID, RuneType, RuneCount, in that column order.
/// </summary>
public class TableHeroPieceShopData
{
    public uint TID;
    public string Desc;
    public uint HeroTID;
    public byte RuneType;
    public uint RuneCount;
}

public class TableHeroPieceShop : TableBase
{

    /// <summary>
    /// The first row for a given TID wins, because SetData skips any later duplicates.
    /// </summary>
    public Dictionary<uint, TableHeroPieceShopData> _dicData = new Dictionary<uint, TableHeroPieceShopData>();

    public TableHeroPieceShop(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableHeroPieceShop(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Cells are dequeued in column order, so a change to the columns must reorder both these reads
    /// and the save methods together.
    /// </summary>
    public override void SetData()
    {
        // The first four entries are skipped here and are not stored as records.
        for (int n = 4; n < _alistString.Count; n++)
        {
            Queue _arrString = (Queue)this._alistString[n];
            string tmpString;

            TableHeroPieceShopData tmpData = new TableHeroPieceShopData();
            tmpString = (string)_arrString.Dequeue();
            tmpData.TID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpData.Desc = ((string)_arrString.Dequeue());
            tmpString = (string)_arrString.Dequeue();
            tmpData.HeroTID = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            tmpString = (string)_arrString.Dequeue();
            // RuneType is a byte, so "256" throws OverflowException. An empty cell yields 0, just
            // as for the uint columns.
            tmpData.RuneType = (tmpString.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(tmpString));
            tmpString = (string)_arrString.Dequeue();
            tmpData.RuneCount = (tmpString.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(tmpString));
            // A repeated TID keeps the earlier record and drops this one without notice.
            if (_dicData.ContainsKey(tmpData.TID))
                continue;

            _dicData.Add(tmpData.TID, tmpData);
        }
    }

    /// <summary>
    /// Yields null for an unknown tid, so callers must check before using the result.
    /// </summary>
    public TableHeroPieceShopData Get(uint tid)
    {
        TableHeroPieceShopData tmpData;
        _dicData.TryGetValue(tid, out tmpData);
        return tmpData;
    }

    public Dictionary<uint, TableHeroPieceShopData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    #region Save

    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

    /// <summary>
    /// Creates the path directory when needed and writes TableHeroPieceShop.csv there.
    /// </summary>
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableHeroPieceShop.csv", path);

        SimpleCSVWriter writer = new SimpleCSVWriter(fullPath, false, encoding);

        string tmpString;
        bool _IsRequiresQuote;

        // Header cells holding a double quote, comma or apostrophe are wrapped in double quotes.
        // The last cell is written plain, without a trailing comma.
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

        // Only Desc can be quoted, and the three numeric columns are written with ToString. The
        // line ends after RuneCount.
        foreach (KeyValuePair<uint, TableHeroPieceShopData> tmpData in _dicData)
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
            writer.Write(tmpData.Value.HeroTID.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.RuneType.ToString());
            writer.Write(",");
            writer.Write(tmpData.Value.RuneCount.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    public void SaveCSV(string path, uint tid, List<TableHeroPieceShopData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Saves just the given list to TableHeroPieceShop_{tid}.csv. A tid of 3 makes
    /// "TableHeroPieceShop_3.csv", and the list is not filtered by that tid.
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableHeroPieceShopData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path)) Directory.CreateDirectory(path);
        string fullPath = string.Format("{0}/TableHeroPieceShop_{1}.csv", path, tid);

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

        foreach (TableHeroPieceShopData tmpData in listTbl)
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
            writer.Write(tmpData.HeroTID.ToString());
            writer.Write(",");
            writer.Write(tmpData.RuneType.ToString());
            writer.Write(",");
            writer.Write(tmpData.RuneCount.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    #endregion

    /// <summary>
    /// Returns how many distinct TIDs were stored.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
