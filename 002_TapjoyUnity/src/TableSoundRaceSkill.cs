/*
 * Loads race skill sound rows into a dictionary keyed by TID and writes them back as CSV. SetData
 * reads each queued row from index 4 on, eight cells per row. Both SaveCSV overloads copy four
 * leading rows from _arrContext and then write the same eight columns in the same order.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One parsed row: a TID key, a comment, and for Fire and Hit a single string with its volume and
/// delay. Fire and Hit are plain strings, not lists.
/// </summary>
public class TableSoundRaceSkillData
{
	public uint TID;
	public string Comment;
	public string Fire;
	public float FireVolume;
	public float FireDelay;
	public string Hit;
	public float HitVolume;
	public float HitDelay;
}

public class TableSoundRaceSkill : TableBase 
{
	/// <summary>
	/// Keyed by TID and filled by SetData.
	/// </summary>
	public Dictionary<uint, TableSoundRaceSkillData> _dicData = new Dictionary<uint, TableSoundRaceSkillData>();
	
	public TableSoundRaceSkill(string filename, Encoding _Encoding) : base(filename, _Encoding)
	{
	}
	
	public TableSoundRaceSkill(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}
	
	/// <summary>
	/// Rows before index 4 are not data. An empty TID, volume or delay cell becomes 0, and other
	/// text that doesn't parse makes Convert throw. A row with fewer than eight cells makes Dequeue
	/// throw.
	/// </summary>
	public override void SetData()
	{
		for (int i = 4; i < _alistString.Count; ++i)
		{
			Queue queue = (Queue)_alistString[i];
			TableSoundRaceSkillData data = new TableSoundRaceSkillData();
			string strTID = (string)queue.Dequeue();
			data.TID = (strTID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strTID);
			data.Comment = (string)queue.Dequeue();
			// Stored whole, so a value such as "a|b" is not split here.
			data.Fire = (string)queue.Dequeue();
			string strFireVolume = (string)queue.Dequeue();
			data.FireVolume = (strFireVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireVolume);
			string strFireDelay = (string)queue.Dequeue();
			data.FireDelay = (strFireDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireDelay);
			data.Hit = (string)queue.Dequeue();
			string strHitVolume = (string)queue.Dequeue();
			data.HitVolume = (strHitVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitVolume);
			string strHitDelay = (string)queue.Dequeue();
			data.HitDelay = (strHitDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitDelay);
			// A later row with an already loaded TID is skipped, so Count may be below the number
			// of rows read.
			if (_dicData.ContainsKey(data.TID)) continue;
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Returns null when tid was not loaded.
	/// </summary>
	public TableSoundRaceSkillData Get(uint tid)
	{
		TableSoundRaceSkillData data;
		_dicData.TryGetValue(tid, out data);
		return data;
	}
	
	/// <summary>
	/// Lets foreach run directly over the table.
	/// </summary>
	public Dictionary<uint, TableSoundRaceSkillData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}
	
	/// <summary>
	/// Encoding.Default varies by runtime and machine.
	/// </summary>
	public void SaveCSV(string path)
	{
		SaveCSV(path, System.Text.Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
		// The name is fixed, so each full save targets the same file in path.
		string file = string.Format("{0}/TableSoundRaceSkill.csv", path);
		SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
		// In the leading rows, a cell containing a double quote, comma or apostrophe is wrapped in
		// quotes, except for each row's last cell. Each entry needs at least one cell.
		for (byte i = 0; i < 4; ++i) {
			Array array = _arrContext[i];
			for (int j = 0; j < array.Length - 1; ++j) {
				bool useQuot = ((string)array.GetValue(j)).Contains("\"");
				useQuot |= ((string)array.GetValue(j)).Contains(",");
				useQuot |= ((string)array.GetValue(j)).Contains("'");
				if(useQuot) writer.Write("\""); 
				writer.Write((string)array.GetValue(j));
				if(useQuot) writer.Write("\""); 
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}	
		
		// Rows are written in the dictionary's enumeration order. Comment, Fire and Hit must be
		// non-null, because Contains is called on each.
		foreach (KeyValuePair<uint, TableSoundRaceSkillData> i in _dicData) {
			writer.Write(i.Value.TID.ToString());
			writer.Write(",");
			bool useQuot = i.Value.Comment.Contains("\"");
			useQuot |= i.Value.Comment.Contains(",");
			useQuot |= i.Value.Comment.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Comment);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			useQuot = i.Value.Fire.Contains("\"");
			useQuot |= i.Value.Fire.Contains(",");
			useQuot |= i.Value.Fire.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Fire);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.FireVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.FireDelay));
			writer.Write(",");
			useQuot = i.Value.Hit.Contains("\"");
			useQuot |= i.Value.Hit.Contains(",");
			useQuot |= i.Value.Hit.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Hit);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.HitVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.HitDelay));
			// CRLF ends each row, as in the leading rows.
			writer.Write("\r\n");
		}
		writer.Close();
	}
	
	public void SaveCSV(string path, uint tid, List<TableSoundRaceSkillData> listTbl)
	{
		SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
	}
	
	/// <summary>
	/// Writes listTbl rather than _dicData, and tid only names the file: tid 12 gives
	/// path/TableSoundRaceSkill_12.csv. List order is kept, and duplicates are not filtered.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableSoundRaceSkillData> listTbl, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
		string file = string.Format("{0}/TableSoundRaceSkill_{1}.csv", path, tid);
		SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
		for (byte i = 0; i < 4; ++i) {
			Array array = _arrContext[i];
			for (int j = 0; j < array.Length - 1; ++j) {
				bool useQuot = ((string)array.GetValue(j)).Contains("\"");
				useQuot |= ((string)array.GetValue(j)).Contains(",");
				useQuot |= ((string)array.GetValue(j)).Contains("'");
				if(useQuot) writer.Write("\""); 
				writer.Write((string)array.GetValue(j));
				if(useQuot) writer.Write("\""); 
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}	
		
		foreach (TableSoundRaceSkillData i in listTbl) {
			writer.Write(i.TID.ToString());
			writer.Write(",");
			bool useQuot = i.Comment.Contains("\"");
			useQuot |= i.Comment.Contains(",");
			useQuot |= i.Comment.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Comment);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			useQuot = i.Fire.Contains("\"");
			useQuot |= i.Fire.Contains(",");
			useQuot |= i.Fire.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Fire);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.FireVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.FireDelay));
			writer.Write(",");
			useQuot = i.Hit.Contains("\"");
			useQuot |= i.Hit.Contains(",");
			useQuot |= i.Hit.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Hit);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.HitVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.HitDelay));
			writer.Write("\r\n");
		}
		writer.Close();
	}
		
	/// <summary>
	/// Returns the number of distinct TIDs kept by SetData.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
		
}
