/*
 * Loads rows carrying TID, Desc, DefenceTid, Wave, ManaGet and RunTimeSec into
 * TableBattleDefenceWaveData records keyed by TID, and writes them back as CSV. SetData skips the
 * first four parsed rows and dequeues each remaining row's cells in column order. It turns empty
 * numeric cells into 0 and keeps only the first row per TID. Get, GetEnumerator and Count read
 * that dictionary. The SaveCSV overloads write the four _arrContext header lines followed by one
 * line per record from the dictionary or from a caller's list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// One parsed row; Wave and ManaGet are bytes, so their cells must hold 0 to 255, while TID,
/// DefenceTid and RunTimeSec take any uint.
/// </summary>
public class TableBattleDefenceWaveData
{
	public uint TID;
	public string Desc;
	public uint DefenceTid;
	public byte Wave;
	public byte ManaGet;
	public uint RunTimeSec;
}
public class TableBattleDefenceWave : TableBase
{
    /// <summary>
    /// Keyed by TID; later rows with a TID already present are not stored.
    /// </summary>
    public Dictionary<uint, TableBattleDefenceWaveData> _dicData = new Dictionary<uint, TableBattleDefenceWaveData>();
    public TableBattleDefenceWave(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }
    public TableBattleDefenceWave(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }
    override public void SetData()
    {
        // Index 4 onward only, since the first four rows are handled as headers through
        // _arrContext.
        for (int i = 4; i < _alistString.Count; i++)
        {
            // Each Dequeue takes the next cell, so the read order must match the column order; a
            // short row throws InvalidOperationException.
            Queue arrString = (Queue)_alistString[i];
            TableBattleDefenceWaveData data = new TableBattleDefenceWaveData();
			// 编号
			string _TID = (string)arrString.Dequeue();
			// An empty cell becomes 0; non-numeric or out-of-range text throws out of SetData.
			data.TID = (_TID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_TID);
			// 备注
			data.Desc = (string)arrString.Dequeue();
			// 防守表索引
			string _DefenceTid = (string)arrString.Dequeue();
			data.DefenceTid = (_DefenceTid.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_DefenceTid);
			// 第几波
			string _Wave = (string)arrString.Dequeue();
			// A byte column: "12" becomes 12, and "300" throws OverflowException.
			data.Wave = (_Wave.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(_Wave);
			// 降神资源最终翻倍
			string _ManaGet = (string)arrString.Dequeue();
			data.ManaGet = (_ManaGet.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(_ManaGet);
			// 防守时限
			string _RunTimeSec = (string)arrString.Dequeue();
			// Read as a uint, so a negative value such as "-5" throws OverflowException.
			data.RunTimeSec = (_RunTimeSec.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_RunTimeSec);

			// First row wins on a repeated TID, including rows whose empty TID became 0.
			if (_dicData.ContainsKey(data.TID))
            {
                continue;
            }
            _dicData.Add(data.TID, data);
        }
    }
    /// <summary>
    /// Returns null when tid is absent.
    /// </summary>
    public TableBattleDefenceWaveData Get(uint tid)
    {
        TableBattleDefenceWaveData data = null;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    public Dictionary<uint, TableBattleDefenceWaveData>.Enumerator GetEnumerator() { return _dicData.GetEnumerator(); }
    /// <summary>
    /// Uses Encoding.Default for the whole-table write.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // Fixed name, so every call targets TableBattleDefenceWave.csv inside path.
        string file = string.Format("{0}/TableBattleDefenceWave.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
        // Writes the four _arrContext header lines first, quoting any cell that holds a double
        // quote, comma or single quote.
        for (byte line = 0; line < 4; line++)
        {
            Array context = _arrContext[line];
            for (int i = 0; i < context.Length - 1; i++)
            {
                bool isWrited = false;
                isWrited = ((string)context.GetValue(i)).Contains("\"");
                isWrited |= ((string)context.GetValue(i)).Contains(",");
                isWrited |= ((string)context.GetValue(i)).Contains("'");
                if (isWrited)
                    writer.Write("\"");
                writer.Write((string)context.GetValue(i));
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
            }
            writer.Write((string)context.GetValue(context.Length - 1));
            writer.Write("\r\n");
        }
        // One line per record, in dictionary enumeration order and in the column order SetData
        // reads.
        using (Dictionary<uint, TableBattleDefenceWaveData>.Enumerator enumerator = _dicData.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                writer.Write(enumerator.Current.Value.TID.ToString());
                writer.Write(",");
                bool isWrited = false;
				isWrited = enumerator.Current.Value.Desc.Contains("\"");
				isWrited |= enumerator.Current.Value.Desc.Contains(",");
				isWrited |= enumerator.Current.Value.Desc.Contains("'");
				if (isWrited)
                    writer.Write("\"");
                writer.Write(enumerator.Current.Value.Desc);
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
				// 防守表索引
				writer.Write(enumerator.Current.Value.DefenceTid.ToString());
                writer.Write(",");
				// 第几波
				writer.Write(enumerator.Current.Value.Wave.ToString());
                writer.Write(",");
				// 降神资源最终翻倍
				writer.Write(enumerator.Current.Value.ManaGet.ToString());
                writer.Write(",");
				// 防守时限
				writer.Write(enumerator.Current.Value.RunTimeSec.ToString());
                // CRLF ends each record with no trailing comma.
                writer.Write("\r\n");
            }
        }
        writer.Close();
    }
    public void SaveCSV(string path, uint tid, List<TableBattleDefenceWaveData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableBattleDefenceWaveData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // tid only names the file, e.g. TableBattleDefenceWave_7.csv; it does not select which
        // rows are written.
        string file = string.Format("{0}/TableBattleDefenceWave_{1}.csv", path, tid);
        SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
        for (byte line = 0; line < 4; line++)
        {
            Array context = _arrContext[line];
            for (int i = 0; i < context.Length - 1; i++)
            {
                bool isWrited = false;
                isWrited = ((string)context.GetValue(i)).Contains("\"");
                isWrited |= ((string)context.GetValue(i)).Contains(",");
                isWrited |= ((string)context.GetValue(i)).Contains("'");
                if (isWrited)
                    writer.Write("\"");
                writer.Write((string)context.GetValue(i));
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
            }
            writer.Write((string)context.GetValue(context.Length - 1));
            writer.Write("\r\n");
        }
        // Writes every listTbl entry in list order, with no duplicate-TID check.
        for (int retIdx = 0; retIdx < listTbl.Count; retIdx++)
        {
            writer.Write(listTbl[retIdx].TID.ToString());
            writer.Write(",");
            bool isWrited = false;
			isWrited = listTbl[retIdx].Desc.Contains("\"");
			isWrited |= listTbl[retIdx].Desc.Contains(",");
			isWrited |= listTbl[retIdx].Desc.Contains("'");
			if (isWrited)
                writer.Write("\"");
            writer.Write(listTbl[retIdx].Desc);
            if (isWrited)
                writer.Write("\"");
            writer.Write(",");
			// 防守表索引
			writer.Write(listTbl[retIdx].DefenceTid.ToString());
            writer.Write(",");
			// 第几波
			writer.Write(listTbl[retIdx].Wave.ToString());
            writer.Write(",");
			// 降神资源最终翻倍
			writer.Write(listTbl[retIdx].ManaGet.ToString());
            writer.Write(",");
			// 防守时限
			writer.Write(listTbl[retIdx].RunTimeSec.ToString());
            writer.Write("\r\n");
        }
        writer.Close();
    }
    /// <summary>
    /// Number of distinct TIDs stored, not rows read.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
