/*
 * Loads rows of creature sound settings into a dictionary keyed by TID and writes them back out as
 * CSV. The base class supplies _alistString, a list of per-row queues of cell strings, and
 * _arrContext, whose first four entries SaveCSV copies as the file's leading rows. SetData turns
 * every row from index 4 on into a TableSoundCreatureData. Get, the enumerator and Count read the
 * dictionary. The two SaveCSV paths write either the whole dictionary or a caller-given list, in
 * the same column order that SetData reads.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class TableSoundCreature : TableBase 
{
	/// <summary>
	/// Rows keyed by TID and filled by SetData; because a repeated TID is skipped, the first row
	/// with a given TID is the one kept. It is public, so outside code can also change it before a
	/// save.
	/// </summary>
	public Dictionary<uint, TableSoundCreatureData> _dicData = new Dictionary<uint, TableSoundCreatureData>();
	
	/// <summary>
	/// Both constructors hand the source (a file name, or a byte buffer with a byte count) and the
	/// text encoding to TableBase; nothing here parses, so the dictionary stays empty until SetData
	/// runs.
	/// </summary>
	public TableSoundCreature(string filename, Encoding _Encoding) : base(filename, _Encoding)
	{
	}
	
	public TableSoundCreature(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}
	
	/// <summary>
	/// Reads each row from index 4 to the end of _alistString; rows 0 to 3 are not parsed as data.
	/// Cells are dequeued strictly in column order, 29 per row, so adding, removing or reordering a
	/// column means changing both SaveCSV methods the same way. A row with fewer cells makes
	/// Queue.Dequeue throw InvalidOperationException.
	/// </summary>
	public override void SetData()
	{
		for (int i = 4; i < _alistString.Count; ++i)
		{
			Queue queue = (Queue)_alistString[i];
			TableSoundCreatureData data = new TableSoundCreatureData();
			string strTID = (string)queue.Dequeue();
			// An empty cell becomes TID 0; other text must parse as a UInt32, else Convert throws
			// (FormatException for "x", OverflowException for "-1").
			data.TID = (strTID.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strTID);
			data.Comment = (string)queue.Dequeue();
			string strFire = (string)queue.Dequeue();
			// Fire holds several names separated by '|'. Split keeps empty pieces, which the check
			// below drops: "a||b|" gives ["a","","b",""] and adds only a and b, and an empty cell
			// adds nothing.
			string[] arrFire = strFire.Split('|');
			foreach (string strEach in arrFire)
			{
				if (strEach.Length == 0) continue;
				data.Fire.Add(strEach);
			}
			string strFireVolume = (string)queue.Dequeue();
			// Volume and delay cells follow the TID rule: empty means 0, otherwise
			// Convert.ToSingle parses with the current culture, so "0.5" can read differently
			// where ',' is the decimal mark.
			data.FireVolume = (strFireVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireVolume);
			string strFireDelay = (string)queue.Dequeue();
			data.FireDelay = (strFireDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireDelay);
			string strHit = (string)queue.Dequeue();
			string[] arrHit = strHit.Split('|');
			foreach (string strEach in arrHit)
			{
				if (strEach.Length == 0) continue;
				data.Hit.Add(strEach);
			}
			string strHitVolume = (string)queue.Dequeue();
			data.HitVolume = (strHitVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitVolume);
			string strHitDelay = (string)queue.Dequeue();
			data.HitDelay = (strHitDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitDelay);
			// Beat and the later sound columns stay single strings; only Fire and Hit are split
			// into lists.
			data.Beat = (string)queue.Dequeue();
			string strBeatVolume = (string)queue.Dequeue();
			data.BeatVolume = (strBeatVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strBeatVolume);
			string strBeatDelay = (string)queue.Dequeue();
			data.BeatDelay = (strBeatDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strBeatDelay);
			data.Die = (string)queue.Dequeue();
			string strDieVolume = (string)queue.Dequeue();
			data.DieVolume = (strDieVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strDieVolume);
			string strDieDelay = (string)queue.Dequeue();
			data.DieDelay = (strDieDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strDieDelay);
			data.Skill = (string)queue.Dequeue();
			string strSkillVolume = (string)queue.Dequeue();
			data.SkillVolume = (strSkillVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSkillVolume);
			string strSkillDelay = (string)queue.Dequeue();
			data.SkillDelay = (strSkillDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSkillDelay);
			data.Select = (string)queue.Dequeue();
			string strSelectVolume = (string)queue.Dequeue();
			data.SelectVolume = (strSelectVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSelectVolume);
			string strSelectDelay = (string)queue.Dequeue();
			data.SelectDelay = (strSelectDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSelectDelay);
			data.Voice = (string)queue.Dequeue();
			string strVoiceVolume = (string)queue.Dequeue();
			data.VoiceVolume = (strVoiceVolume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strVoiceVolume);
			string strVoiceDelay = (string)queue.Dequeue();
			data.VoiceDelay = (strVoiceDelay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strVoiceDelay);
			data.Action1 = (string)queue.Dequeue();
			string strAction1Volume = (string)queue.Dequeue();
			data.Action1Volume = (strAction1Volume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strAction1Volume);
			string strAction1Delay = (string)queue.Dequeue();
			data.Action1Delay = (strAction1Delay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strAction1Delay);
			data.Action2 = (string)queue.Dequeue();
			string strAction2Volume = (string)queue.Dequeue();
			data.Action2Volume = (strAction2Volume.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strAction2Volume);
			string strAction2Delay = (string)queue.Dequeue();
			data.Action2Delay = (strAction2Delay.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strAction2Delay);
			// The first row with a TID wins and later ones are skipped silently, so Count can be
			// below the number of data rows; all rows with an empty TID map to 0, and only the
			// first of them is kept.
			if (_dicData.ContainsKey(data.TID)) continue;
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Returns the row for tid, or the type's default value when that TID was not loaded, so
	/// callers must check the result.
	/// </summary>
	public TableSoundCreatureData Get(uint tid)
	{
		TableSoundCreatureData data;
		_dicData.TryGetValue(tid, out data);
		return data;
	}
	
	/// <summary>
	/// A public GetEnumerator lets callers use foreach directly on the table, getting KeyValuePair
	/// items; changing _dicData during that loop makes the enumerator throw.
	/// </summary>
	public Dictionary<uint, TableSoundCreatureData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}
	
	/// <summary>
	/// Encoding.Default depends on the runtime and machine, so the same table can produce different
	/// bytes on different systems.
	/// </summary>
	public void SaveCSV(string path)
	{
		SaveCSV(path, System.Text.Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		// CreateDirectory also creates any missing parent folders.
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
		// The name is fixed, so every full save targets the same file inside path.
		string file = string.Format("{0}/TableSoundCreature.csv", path);
		SimpleCSVWriter writer = new SimpleCSVWriter(file, false, encoding);
		// Copies the first four _arrContext entries ahead of the data, one CRLF-terminated line
		// each. A cell containing a double quote, comma or apostrophe is wrapped in double quotes,
		// e.g. a,b becomes "a,b".
		for (byte i = 0; i < 4; ++i) {
			Array array = _arrContext[i];
			// Stops one short so the last cell gets no trailing comma and skips the quoting test;
			// each entry needs at least one cell, or GetValue(-1) throws.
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
		
		// Data rows follow in the dictionary's enumeration order. Every string field must be
		// non-null, because Contains is called on each.
		foreach (KeyValuePair<uint, TableSoundCreatureData> i in _dicData) {
			writer.Write(i.Value.TID.ToString());
			writer.Write(",");
			// Text cells get the same quoting test as the leading rows.
			bool useQuot = i.Value.Comment.Contains("\"");
			useQuot |= i.Value.Comment.Contains(",");
			useQuot |= i.Value.Comment.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Comment);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			// Joins the Fire list back with '|', the reverse of the split in SetData: ["a","b"]
			// becomes "a|b", and an empty list writes an empty cell.
			string strFire = string.Empty;
			List<string> arrFire = i.Value.Fire;
			for(int j = 0; j < arrFire.Count; ++j)
			{ 
				if(string.IsNullOrEmpty(strFire)) 
					strFire = arrFire[j].ToString();
				else strFire += "|" + arrFire[j].ToString();
			}
			writer.Write(strFire);
			writer.Write(",");
			// float.ToString uses the current culture, so the file only reads back correctly under
			// a culture that parses it the same way; FloatCell quotes a value such as 0,5.
			writer.Write(FloatCell(i.Value.FireVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.FireDelay));
			writer.Write(",");
			string strHit = string.Empty;
			List<string> arrHit = i.Value.Hit;
			for(int j = 0; j < arrHit.Count; ++j)
			{ 
				if(string.IsNullOrEmpty(strHit)) 
					strHit = arrHit[j].ToString();
				else strHit += "|" + arrHit[j].ToString();
			}
			writer.Write(strHit);
			writer.Write(",");
			writer.Write(FloatCell(i.Value.HitVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.HitDelay));
			writer.Write(",");
			useQuot = i.Value.Beat.Contains("\"");
			useQuot |= i.Value.Beat.Contains(",");
			useQuot |= i.Value.Beat.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Beat);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.BeatVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.BeatDelay));
			writer.Write(",");
			useQuot = i.Value.Die.Contains("\"");
			useQuot |= i.Value.Die.Contains(",");
			useQuot |= i.Value.Die.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Die);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.DieVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.DieDelay));
			writer.Write(",");
			useQuot = i.Value.Skill.Contains("\"");
			useQuot |= i.Value.Skill.Contains(",");
			useQuot |= i.Value.Skill.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Skill);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.SkillVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.SkillDelay));
			writer.Write(",");
			useQuot = i.Value.Select.Contains("\"");
			useQuot |= i.Value.Select.Contains(",");
			useQuot |= i.Value.Select.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Select);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.SelectVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.SelectDelay));
			writer.Write(",");
			useQuot = i.Value.Voice.Contains("\"");
			useQuot |= i.Value.Voice.Contains(",");
			useQuot |= i.Value.Voice.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Voice);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.VoiceVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.VoiceDelay));
			writer.Write(",");
			useQuot = i.Value.Action1.Contains("\"");
			useQuot |= i.Value.Action1.Contains(",");
			useQuot |= i.Value.Action1.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Action1);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.Action1Volume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.Action1Delay));
			writer.Write(",");
			useQuot = i.Value.Action2.Contains("\"");
			useQuot |= i.Value.Action2.Contains(",");
			useQuot |= i.Value.Action2.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Value.Action2);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Value.Action2Volume));
			writer.Write(",");
			writer.Write(FloatCell(i.Value.Action2Delay));
			// The last cell ends the line with CRLF instead of a comma, matching the leading rows.
			writer.Write("\r\n");
		}
		writer.Close();
	}
	
	/// <summary>
	/// Uses the same default encoding as the single-argument overload.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableSoundCreatureData> listTbl)
	{
		SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
	}
	
	/// <summary>
	/// Writes the rows in listTbl, not _dicData, under this table's four leading rows; tid only
	/// names the file, so tid 7 gives path/TableSoundCreature_7.csv. Rows keep list order, and a
	/// TID repeated in the list is written each time.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableSoundCreatureData> listTbl, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);
		string file = string.Format("{0}/TableSoundCreature_{1}.csv", path, tid);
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
		
		// Each item uses the same 29-cell layout as the full save, so both writers and SetData
		// must stay in step.
		foreach (TableSoundCreatureData i in listTbl) {
			writer.Write(i.TID.ToString());
			writer.Write(",");
			bool useQuot = i.Comment.Contains("\"");
			useQuot |= i.Comment.Contains(",");
			useQuot |= i.Comment.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Comment);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			string strFire = string.Empty;
			List<string> arrFire = i.Fire;
			for(int j = 0; j < arrFire.Count; ++j)
			{ 
				if(string.IsNullOrEmpty(strFire)) 
					strFire = arrFire[j].ToString();
				else strFire += "|" + arrFire[j].ToString();
			}
			writer.Write(strFire);
			writer.Write(",");
			writer.Write(FloatCell(i.FireVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.FireDelay));
			writer.Write(",");
			string strHit = string.Empty;
			List<string> arrHit = i.Hit;
			for(int j = 0; j < arrHit.Count; ++j)
			{ 
				if(string.IsNullOrEmpty(strHit)) 
					strHit = arrHit[j].ToString();
				else strHit += "|" + arrHit[j].ToString();
			}
			writer.Write(strHit);
			writer.Write(",");
			writer.Write(FloatCell(i.HitVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.HitDelay));
			writer.Write(",");
			useQuot = i.Beat.Contains("\"");
			useQuot |= i.Beat.Contains(",");
			useQuot |= i.Beat.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Beat);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.BeatVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.BeatDelay));
			writer.Write(",");
			useQuot = i.Die.Contains("\"");
			useQuot |= i.Die.Contains(",");
			useQuot |= i.Die.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Die);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.DieVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.DieDelay));
			writer.Write(",");
			useQuot = i.Skill.Contains("\"");
			useQuot |= i.Skill.Contains(",");
			useQuot |= i.Skill.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Skill);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.SkillVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.SkillDelay));
			writer.Write(",");
			useQuot = i.Select.Contains("\"");
			useQuot |= i.Select.Contains(",");
			useQuot |= i.Select.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Select);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.SelectVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.SelectDelay));
			writer.Write(",");
			useQuot = i.Voice.Contains("\"");
			useQuot |= i.Voice.Contains(",");
			useQuot |= i.Voice.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Voice);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.VoiceVolume));
			writer.Write(",");
			writer.Write(FloatCell(i.VoiceDelay));
			writer.Write(",");
			useQuot = i.Action1.Contains("\"");
			useQuot |= i.Action1.Contains(",");
			useQuot |= i.Action1.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Action1);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Action1Volume));
			writer.Write(",");
			writer.Write(FloatCell(i.Action1Delay));
			writer.Write(",");
			useQuot = i.Action2.Contains("\"");
			useQuot |= i.Action2.Contains(",");
			useQuot |= i.Action2.Contains("'");
			if(useQuot) writer.Write("\""); 
			writer.Write(i.Action2);
			if(useQuot) writer.Write("\""); 
			writer.Write(",");
			writer.Write(FloatCell(i.Action2Volume));
			writer.Write(",");
			writer.Write(FloatCell(i.Action2Delay));
			writer.Write("\r\n");
		}
		writer.Close();
	}
		
	/// <summary>
	/// Counts the distinct TIDs kept by SetData, not the raw data rows.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
		
}
