/*
 * Loads a table whose rows carry TID, Desc, Name, Round, MaxWave and Reward into
 * TableBattleDefenceData records keyed by TID, and writes them back as CSV. SetData reads the rows
 * after the first four. It turns empty numeric cells into 0 and keeps only the first row for each
 * TID. Get, GetEnumerator and Count read the dictionary. The SaveCSV overloads write the four
 * _arrContext header lines and then one line per record, taken either from the dictionary or from
 * a caller's list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// One parsed row; the field types set the accepted ranges, so Round must fit 0 to 65535 and
/// MaxWave 0 to 255.
/// </summary>
public class TableBattleDefenceData
{
	public uint TID;
	public string Desc;
	public string Name;
	public ushort Round;
	public byte MaxWave;
	public uint Reward;
}
public class TableBattleDefence : TableBase
{
    /// <summary>
    /// Keyed by TID and holding only the first row seen for each TID.
    /// </summary>
    public Dictionary<uint, TableBattleDefenceData> _dicData = new Dictionary<uint, TableBattleDefenceData>();
    public TableBattleDefence(string filename, Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }
    public TableBattleDefence(byte[] buffer, int size, Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }
    override public void SetData()
    {
        // Skips the first four parsed rows, whose counterparts in _arrContext are written back as
        // headers by SaveCSV.
        for (int i = 4; i < _alistString.Count; i++)
        {
            // Cells are dequeued in column order, so the reads below must match the file's column
            // layout. A short row makes Dequeue throw InvalidOperationException.
            Queue arrString = (Queue)_alistString[i];
            TableBattleDefenceData data = new TableBattleDefenceData();
			// 编号
			string _TID = (string)arrString.Dequeue();
			// An empty cell becomes 0; non-numeric text throws FormatException out of SetData.
			data.TID = (_TID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_TID);
			// 备注
			data.Desc = (string)arrString.Dequeue();
			// 防守名称
			data.Name = (string)arrString.Dequeue();
			// 回合
			string _Round = (string)arrString.Dequeue();
			// ToUInt16 accepts 0 to 65535, so "70000" raises OverflowException.
			data.Round = (_Round.Length == 0) ? System.Convert.ToUInt16(0) : System.Convert.ToUInt16(_Round);
			// 波次
			string _MaxWave = (string)arrString.Dequeue();
			// A byte column, so "255" is the largest accepted value and "256" overflows.
			data.MaxWave = (_MaxWave.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(_MaxWave);
			// 奖励
			string _Reward = (string)arrString.Dequeue();
			data.Reward = (_Reward.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(_Reward);

			// A repeated TID, including several rows with an empty TID that all become 0, keeps
			// the first row and drops the later ones.
			if (_dicData.ContainsKey(data.TID))
            {
                continue;
            }
            _dicData.Add(data.TID, data);
        }
    }
    /// <summary>
    /// Returns null for an unknown tid instead of throwing.
    /// </summary>
    public TableBattleDefenceData Get(uint tid)
    {
        TableBattleDefenceData data = null;
        _dicData.TryGetValue(tid, out data);
        return data;
    }
    /// <summary>
    /// Lets foreach run over the table, yielding TID and record pairs.
    /// </summary>
    public Dictionary<uint, TableBattleDefenceData>.Enumerator GetEnumerator() { return _dicData.GetEnumerator(); }
    /// <summary>
    /// Uses Encoding.Default, the platform's default encoding.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }
    public void SaveCSV(string path, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // Fixed name, so every call targets the same TableBattleDefence.csv inside path.
        string file = string.Format("{0}/TableBattleDefence.csv", path);
        SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
        // Header lines come first, copied from the first four _arrContext entries; cells holding a
        // quote, comma or single quote are wrapped in double quotes.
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
        using (Dictionary<uint, TableBattleDefenceData>.Enumerator enumerator = _dicData.GetEnumerator())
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
                // Name gets the same quoting test as Desc because both are free text. isWrited is
                // reassigned here, not OR-ed, so Desc's result does not carry over.
                isWrited = enumerator.Current.Value.Name.Contains("\"");
				isWrited |= enumerator.Current.Value.Name.Contains(",");
				isWrited |= enumerator.Current.Value.Name.Contains("'");
				if (isWrited)
                    writer.Write("\"");
                writer.Write(enumerator.Current.Value.Name);
                if (isWrited)
                    writer.Write("\"");
                writer.Write(",");
				// 回合
				writer.Write(enumerator.Current.Value.Round.ToString());
                writer.Write(",");
				// 波次
				writer.Write(enumerator.Current.Value.MaxWave.ToString());
                writer.Write(",");
				// 奖励
				writer.Write(enumerator.Current.Value.Reward.ToString());
                // The last column ends the line with CRLF instead of a comma.
                writer.Write("\r\n");
            }
        }
        writer.Close();
    }
    public void SaveCSV(string path, uint tid, List<TableBattleDefenceData> listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, List<TableBattleDefenceData> listTbl, Encoding encoding)
    {
        if (!Directory.Exists(path))
            Directory.CreateDirectory(path);
        // tid only names the file, e.g. TableBattleDefence_7.csv for tid 7; every listTbl row is
        // written regardless of its TID.
        string file = string.Format("{0}/TableBattleDefence_{1}.csv", path, tid);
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
        // Writes listTbl in list order with no duplicate check, under this table's own header
        // lines.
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
			isWrited = listTbl[retIdx].Name.Contains("\"");
			isWrited |= listTbl[retIdx].Name.Contains(",");
			isWrited |= listTbl[retIdx].Name.Contains("'");
			if (isWrited)
                writer.Write("\"");
            writer.Write(listTbl[retIdx].Name);
            if (isWrited)
                writer.Write("\"");
            writer.Write(",");
			// 回合
			writer.Write(listTbl[retIdx].Round.ToString());
            writer.Write(",");
			// 波次
			writer.Write(listTbl[retIdx].MaxWave.ToString());
            writer.Write(",");
			// 奖励
			writer.Write(listTbl[retIdx].Reward.ToString());
            writer.Write("\r\n");
        }
        // Closes the writer after the last listTbl line.
        writer.Close();
    }
    /// <summary>
    /// Number of distinct TIDs kept by SetData.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
