/*
 * Loads client setting rows of five text cells into a dictionary keyed by the Name cell and writes
 * them back as CSV. SetData fills the dictionary from the inherited parsed rows and keeps every
 * cell as a raw string, with no conversion. Get, GetEnumerator and Count read only what SetData
 * filled, so it must run first. The SaveCSV overloads copy the four header rows from _arrContext.
 * They then write one line per record, taken from the dictionary or from a caller's list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds one row's cells in column order, each stored as a plain string with no parsing.
/// </summary>
public class TableClientSettingData
{
	public string Name;
	public string Comment;
	public string Value1;
	public string Value2;
	public string Value3;
}
//---------------------------------------------------------------
// [TABLE - CLIENTSETTING]
//---------------------------------------------------------------
public class TableClientSetting : TableBase
{
	/// <summary>
	/// Keyed by Name, so lookups use the setting name and the default case-sensitive string
	/// comparison.
	/// </summary>
	public Dictionary<string, TableClientSettingData> _dicData = new Dictionary<string, TableClientSettingData>();
	//---------------------------------------------------------------
	// Public Method
	//---------------------------------------------------------------
	public TableClientSetting(string filename, System.Text.Encoding _Encoding) : base(filename, _Encoding)
	{
	}

	public TableClientSetting(byte[] buffer, int size, System.Text.Encoding _Encoding)
	: base(buffer, size, _Encoding)
	{
	}

	/// <summary>
	/// Skips the first four rows, which match the header rows SaveCSV copies back, then dequeues
	/// five cells per row in column order. A row with fewer than five cells makes Dequeue throw
	/// InvalidOperationException.
	/// </summary>
	public override void SetData()
	{
		for (int i = 4; i < _alistString.Count; i++)
		{
			var _queueResult = _alistString[i] as Queue;
			var _data = new TableClientSettingData();
			_data.Name	= (string)_queueResult.Dequeue();
			_data.Comment	= (string)_queueResult.Dequeue();
			_data.Value1	= (string)_queueResult.Dequeue();
			_data.Value2	= (string)_queueResult.Dequeue();
			_data.Value3	= (string)_queueResult.Dequeue();
			// A repeated Name keeps the first row: two rows named Volume leave only the earlier
			// one.
			if (_dicData.ContainsKey(_data.Name))
				continue;
			_dicData.Add(_data.Name, _data);
		}
	}

	/// <summary>
	/// Here tid is the setting name. An unknown name returns null, and a null name makes the
	/// dictionary throw ArgumentNullException.
	/// </summary>
	public TableClientSettingData Get(string tid)
	{
		TableClientSettingData ret;
		_dicData.TryGetValue(tid, out ret);
		return ret;
	}

	public Dictionary<string, TableClientSettingData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		SaveCSV(path, System.Text.Encoding.Default);
	}

	/// <summary>
	/// Every cell, Name included, is a string, so each one goes through the same quoting check. A
	/// cell is wrapped in double quotes when it contains a double quote, comma or apostrophe.
	/// </summary>
	public void SaveCSV(string path, System.Text.Encoding encoding)
	{
		if(Directory.Exists(path) == false)
			Directory.CreateDirectory(path);

		string FileName = string.Format("{0}/TableClientSetting.csv", path);
		var writer = new SimpleCSVWriter(FileName, false, encoding);
		// In the header rows every cell but the last gets a trailing comma, so each line ends
		// cleanly with CRLF.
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
		// Cells follow the order SetData reads them, Name first, so the file reloads into the same
		// fields.
		foreach(var pair in _dicData)
		{
			{
				var check = pair.Value.Name.Contains("\"");
				check |= pair.Value.Name.Contains(",");
				check |= pair.Value.Name.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Name);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = pair.Value.Comment.Contains("\"");
				check |= pair.Value.Comment.Contains(",");
				check |= pair.Value.Comment.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Comment);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = pair.Value.Value1.Contains("\"");
				check |= pair.Value.Value1.Contains(",");
				check |= pair.Value.Value1.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Value1);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = pair.Value.Value2.Contains("\"");
				check |= pair.Value.Value2.Contains(",");
				check |= pair.Value.Value2.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Value2);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = pair.Value.Value3.Contains("\"");
				check |= pair.Value.Value3.Contains(",");
				check |= pair.Value.Value3.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(pair.Value.Value3);
				if(check)
					writer.Write("\"");
			}
			writer.Write("\r\n");
		}
		writer.Close();
	}

	public void SaveCSV(string path, string tid, List<TableClientSettingData> listTbl)
	{
		SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
	}

	/// <summary>
	/// Writes listTbl in list order, and tid only forms the file name: tid ui gives
	/// TableClientSetting_ui.csv. Rows are not filtered by tid.
	/// </summary>
	public void SaveCSV(string path, string tid, List<TableClientSettingData> listTbl, System.Text.Encoding encoding)
	{
		if(Directory.Exists(path) == false)
			Directory.CreateDirectory(path);

		string FileName = string.Format("{0}/TableClientSetting_{1}.csv", path, tid);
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
			{
				var check = item.Name.Contains("\"");
				check |= item.Name.Contains(",");
				check |= item.Name.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Name);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = item.Comment.Contains("\"");
				check |= item.Comment.Contains(",");
				check |= item.Comment.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Comment);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = item.Value1.Contains("\"");
				check |= item.Value1.Contains(",");
				check |= item.Value1.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Value1);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = item.Value2.Contains("\"");
				check |= item.Value2.Contains(",");
				check |= item.Value2.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Value2);
				if(check)
					writer.Write("\"");
			}
			writer.Write(",");
			{
				var check = item.Value3.Contains("\"");
				check |= item.Value3.Contains(",");
				check |= item.Value3.Contains("'");
				if(check)
					writer.Write("\"");
				writer.Write(item.Value3);
				if(check)
					writer.Write("\"");
			}
			writer.Write("\r\n");
		}
		writer.Close();
	}

	/// <summary>
	/// Counts the distinct names kept, which can be fewer than the data rows when names repeat.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
