/*
 * Loads bullet rows into a dictionary keyed by TID and writes them back out as CSV. SetData turns
 * each row of the inherited _alistString after the first four into a TableBulletData, so it must
 * run before Get, GetEnumerator or Count return anything. The SaveCSV overloads first copy the
 * four header rows in _arrContext as they are. They then write one line per record, taken either
 * from the dictionary or from a list passed in.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

//---------------------------------------------------------------
// [TABLE - BULLET]
//---------------------------------------------------------------
public class TableBullet : TableBase
{
	/// <summary>
	/// Keyed by TID and filled only by SetData; it holds the first row seen for each TID.
	/// </summary>
	public Dictionary<UInt32, TableBulletData> _dicData = new Dictionary<UInt32, TableBulletData>();
	//---------------------------------------------------------------
	// Public Method
	//---------------------------------------------------------------
	public TableBullet(string filename, System.Text.Encoding _Encoding) : base(filename, _Encoding)
	{
	}

	public TableBullet(byte[] buffer, int size, System.Text.Encoding _Encoding)
	: base(buffer, size, _Encoding)
	{
	}

	/// <summary>
	/// Each row is a Queue of cell strings dequeued in column order, so the field order here must
	/// match the table's columns. An empty cell becomes 0, a non-numeric cell throws
	/// FormatException, and a byte column above 255 throws OverflowException.
	/// </summary>
	public override void SetData()
	{
		// Starting at 4 skips the first four rows, which matches the four header rows SaveCSV
		// copies from _arrContext.
		for (int i = 4; i < _alistString.Count; i++)
		{
			var _queueResult = _alistString[i] as Queue;
			var _data = new TableBulletData();
			string s;
			s = (string)_queueResult.Dequeue();_data.TID	= s.Length == 0 ? Convert.ToUInt32(0)	: Convert.ToUInt32(s);
			_data.Desc	= (string)_queueResult.Dequeue();
			s = (string)_queueResult.Dequeue();_data.Type	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			_data.BulletName	= (string)_queueResult.Dequeue();
			s = (string)_queueResult.Dequeue();_data.Scale	= s.Length == 0 ? Convert.ToSingle(0)	: Convert.ToSingle(s);
			s = (string)_queueResult.Dequeue();_data.Speed	= s.Length == 0 ? Convert.ToSingle(0)	: Convert.ToSingle(s);
			s = (string)_queueResult.Dequeue();_data.AccelType	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			s = (string)_queueResult.Dequeue();_data.Angle	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			s = (string)_queueResult.Dequeue();_data.NoneTarget	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			s = (string)_queueResult.Dequeue();_data.NoneTargetRand	= s.Length == 0 ? Convert.ToSingle(0)	: Convert.ToSingle(s);
			s = (string)_queueResult.Dequeue();_data.DontRotate	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			_data.FireNodeName	= (string)_queueResult.Dequeue();
			s = (string)_queueResult.Dequeue();_data.Delay	= s.Length == 0 ? Convert.ToSingle(0)	: Convert.ToSingle(s);
			s = (string)_queueResult.Dequeue();_data.BulletCount	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			s = (string)_queueResult.Dequeue();_data.DistanceAngle	= s.Length == 0 ? Convert.ToByte(0)	: Convert.ToByte(s);
			// A repeated TID keeps the earlier row: rows with TIDs 7 and 7 keep the first and
			// silently drop the second. An empty TID cell maps to key 0.
			if (_dicData.ContainsKey(_data.TID))
				continue;
			_dicData.Add(_data.TID, _data);
		}
	}

	public TableBulletData Get(uint tid)
	{
		TableBulletData ret;
		// A missing tid leaves ret at its default, so the caller gets that value (null for a
		// reference type) rather than an exception.
		_dicData.TryGetValue(tid, out ret);
		return ret;
	}

	/// <summary>
	/// Returning the dictionary's struct enumerator lets foreach run directly over a TableBullet
	/// and yield KeyValuePairs.
	/// </summary>
	public Dictionary<UInt32, TableBulletData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		// Uses the platform's default encoding.
		SaveCSV(path, System.Text.Encoding.Default);
	}

	public void SaveCSV(string path, System.Text.Encoding encoding)
	{
		// CreateDirectory also creates any missing parent folders.
		if(Directory.Exists(path) == false)
			Directory.CreateDirectory(path);

		string FileName = string.Format("{0}/TableBullet.csv", path);
		var writer = new SimpleCSVWriter(FileName, false, encoding);
		// Writing the header rows back keeps the same layout that SetData skips past when the file
		// is read again.
		for(byte i=0; i<4; i++)
		{
			var array = _arrContext[i];
			// The loop stops one short of the end, so the last cell gets no trailing comma. A cell
			// containing a double quote, comma or apostrophe is wrapped in double quotes as it
			// stands, so a,b is written as "a,b".
			for(int j=0; j<array.Length-1; j++)
			{
				var check = ((string)array.GetValue(j)).Contains("\"");
				check |= ((string)array.GetValue(j)).Contains(",");
				check |= ((string)array.GetValue(j)).Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write((string)array.GetValue(j));
				if(check)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length-1));
			writer.Write("\r\n");
		}
		// Writes one line per stored record in the dictionary's enumeration order, with cells in
		// the same column order that SetData reads them.
		foreach(var pair in _dicData)
		{
			writer.Write(pair.Value.TID.ToString());
			writer.Write(",");
			{
				var check = pair.Value.Desc.Contains("\"");
				check |= pair.Value.Desc.Contains(",");
				check |= pair.Value.Desc.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Desc);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			writer.Write(pair.Value.Type.ToString());
			writer.Write(",");
			{
				var check = pair.Value.BulletName.Contains("\"");
				check |= pair.Value.BulletName.Contains(",");
				check |= pair.Value.BulletName.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.BulletName);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			// Floats use the current culture, as SetData reads them; FloatCell quotes one such as
			// 1,5 so it stays one cell.
			writer.Write(FloatCell(pair.Value.Scale));
			writer.Write(",");
			writer.Write(FloatCell(pair.Value.Speed));
			writer.Write(",");
			writer.Write(pair.Value.AccelType.ToString());
			writer.Write(",");
			writer.Write(pair.Value.Angle.ToString());
			writer.Write(",");
			writer.Write(pair.Value.NoneTarget.ToString());
			writer.Write(",");
			writer.Write(FloatCell(pair.Value.NoneTargetRand));
			writer.Write(",");
			writer.Write(pair.Value.DontRotate.ToString());
			writer.Write(",");
			{
				var check = pair.Value.FireNodeName.Contains("\"");
				check |= pair.Value.FireNodeName.Contains(",");
				check |= pair.Value.FireNodeName.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.FireNodeName);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			writer.Write(FloatCell(pair.Value.Delay));
			writer.Write(",");
			writer.Write(pair.Value.BulletCount.ToString());
			writer.Write(",");
			writer.Write(pair.Value.DistanceAngle.ToString());
			writer.Write("\r\n");
		}
		writer.Close();
	}

	public void SaveCSV(string path, UInt32 tid, List<TableBulletData> listTbl)
	{
		SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
	}

	/// <summary>
	/// Uses the same layout as the dictionary overload, but the rows come from listTbl in list
	/// order, duplicates included. tid only names the file and filters nothing: tid 12 writes
	/// TableBullet_12.csv.
	/// </summary>
	public void SaveCSV(string path, UInt32 tid, List<TableBulletData> listTbl, System.Text.Encoding encoding)
	{
		if(Directory.Exists(path) == false)
			Directory.CreateDirectory(path);

		string FileName = string.Format("{0}/TableBullet_{1}.csv", path, tid);
		var writer = new SimpleCSVWriter(FileName, false, encoding);
		for(byte i=0; i<4; i++)
		{
			var array = _arrContext[i];
			for(int j=0; j<array.Length-1; j++)
			{
				var check = ((string)array.GetValue(j)).Contains("\"");
				check |= ((string)array.GetValue(j)).Contains(",");
				check |= ((string)array.GetValue(j)).Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write((string)array.GetValue(j));
				if(check)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length-1));
			writer.Write("\r\n");
		}
		foreach(var item in listTbl)
		{
			writer.Write(item.TID.ToString());
			writer.Write(",");
			{
				var check = item.Desc.Contains("\"");
				check |= item.Desc.Contains(",");
				check |= item.Desc.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Desc);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			writer.Write(item.Type.ToString());
			writer.Write(",");
			{
				var check = item.BulletName.Contains("\"");
				check |= item.BulletName.Contains(",");
				check |= item.BulletName.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.BulletName);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			writer.Write(FloatCell(item.Scale));
			writer.Write(",");
			writer.Write(FloatCell(item.Speed));
			writer.Write(",");
			writer.Write(item.AccelType.ToString());
			writer.Write(",");
			writer.Write(item.Angle.ToString());
			writer.Write(",");
			writer.Write(item.NoneTarget.ToString());
			writer.Write(",");
			writer.Write(FloatCell(item.NoneTargetRand));
			writer.Write(",");
			writer.Write(item.DontRotate.ToString());
			writer.Write(",");
			{
				var check = item.FireNodeName.Contains("\"");
				check |= item.FireNodeName.Contains(",");
				check |= item.FireNodeName.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.FireNodeName);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			writer.Write(FloatCell(item.Delay));
			writer.Write(",");
			writer.Write(item.BulletCount.ToString());
			writer.Write(",");
			writer.Write(item.DistanceAngle.ToString());
			writer.Write("\r\n");
		}
		writer.Close();
	}

	/// <summary>
	/// Counts the distinct TIDs kept by SetData, which can be fewer than the data rows when TIDs
	/// repeat.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
