/*
 * Loads the rows of a four-column table into TableGBStructureData records keyed by TID and saves
 * them as CSV. SetData reads each row after the first four as a queue of cells and keeps the first
 * record per TID, and Get, the enumerator and Count read the resulting dictionary. SaveCSV writes
 * the four _arrContext header rows, then one line per record, taken either from the dictionary or
 * from a given list.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One record per row: TID and GlobalBuff are parsed as uint, while Desc and Tooltip keep the raw
/// cell text.
/// </summary>
public class TableGBStructureData
{
	public uint TID;
	public string Desc;
	public uint GlobalBuff;
	public string Tooltip;
}

public class TableGBStructure : TableBase
{
	public Dictionary<uint, TableGBStructureData> _dicData = new Dictionary<uint, TableGBStructureData>();
	
	public TableGBStructure(string filename, Encoding _Encoding): base(filename, _Encoding) {}
	public TableGBStructure(byte[] buffer, int size, Encoding _Encoding): base(buffer, size, _Encoding) {}

	public override void SetData()
	{
		// Each row needs at least four cells, read as TID, Desc, GlobalBuff and Tooltip; fewer
		// makes Dequeue throw, and extra cells are ignored.
		for (int y = 4; y < _alistString.Count; ++y)
		{
			Queue ps = (Queue)_alistString[y];

			TableGBStructureData data = new TableGBStructureData();
			string TID = (string)ps.Dequeue();
			// An empty numeric cell becomes 0; "12" becomes 12, while "x" throws FormatException.
			data.TID = TID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(TID);
			data.Desc = (string)ps.Dequeue();
			string GlobalBuff = (string)ps.Dequeue();
			data.GlobalBuff = GlobalBuff.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(GlobalBuff);
			data.Tooltip = (string)ps.Dequeue();
			
			// The first row for a TID wins; later rows with the same TID are dropped after
			// parsing.
			if (_dicData.ContainsKey(data.TID))
				continue;
			
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Returns null for a tid that was never loaded, because TryGetValue leaves the class-typed out
	/// value at null.
	/// </summary>
	public TableGBStructureData Get(uint tid)
	{
		TableGBStructureData data;
		_dicData.TryGetValue(tid, out data);
		return data;
	}
	
	public Dictionary<uint, TableGBStructureData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		this.SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		string saveFilename = string.Format("{0}/{1}", path, "TableGBStructure.csv");
		SimpleCSVWriter writer = new SimpleCSVWriter(saveFilename, false, encoding);
		
		
		
		// 설명 부분을 쓴다
		for (byte i = 0; i < 4; ++i)
		{
			Array arrTB = _arrContext[i];
			
			for (int j = 0; j < arrTB.Length - 1; ++j)
			{
				bool Comma = ((string)(arrTB.GetValue(j))).Contains("\"");
				Comma |= ((string)(arrTB.GetValue(j))).Contains(",");
				Comma |= ((string)(arrTB.GetValue(j))).Contains("'");
				
				if (Comma) writer.Write("\"");
				writer.Write((string)(arrTB.GetValue(j)));
				if (Comma) writer.Write("\"");
				
				writer.Write(",");
			}
			
			writer.Write((string)(arrTB.GetValue(arrTB.Length - 1)));
			writer.Write("\r\n");
		}
		
		
		
		
		// 내용을 쓴다.
		foreach(KeyValuePair<uint, TableGBStructureData> pair in _dicData )
		{
			writer.Write(pair.Value.TID.ToString());
			writer.Write(",");
			// Desc and Tooltip are quoted when they contain a double quote, a comma or an
			// apostrophe, while TID and GlobalBuff are written as plain digits, so the line keeps
			// the four-column order SetData reads.
			bool _Comma = pair.Value.Desc.Contains("\"");
			_Comma |= pair.Value.Desc.Contains(",");
			_Comma |= pair.Value.Desc.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.Desc);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.GlobalBuff.ToString());
			writer.Write(",");
			_Comma = pair.Value.Tooltip.Contains("\"");
			_Comma |= pair.Value.Tooltip.Contains(",");
			_Comma |= pair.Value.Tooltip.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.Tooltip);
			if (_Comma) writer.Write("\"");
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}

	
	
	public void SaveCSV(string path, uint tid, List<TableGBStructureData> listTbl)
	{
		this.SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	public void SaveCSV(string path, uint tid, List<TableGBStructureData> listTbl, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		// tid only names the file, so tid 3 under "Data" writes "Data/TableGBStructure_3.csv"; the
		// rows come from listTbl in list order, repeated TIDs included.
		string saveFilename = string.Format("{0}/TableGBStructure_{1}.csv", path, tid.ToString());
		SimpleCSVWriter writer = new SimpleCSVWriter(saveFilename, false, encoding);
		
		
		
		// 설명 부분을 쓴다
		for (byte i = 0; i < 4; ++i)
		{
			Array arrTB = _arrContext[i];
			
			for (int j = 0; j < arrTB.Length - 1; ++j)
			{
				bool Comma = ((string)(arrTB.GetValue(j))).Contains("\"");
				Comma |= ((string)(arrTB.GetValue(j))).Contains(",");
				Comma |= ((string)(arrTB.GetValue(j))).Contains("'");
				
				if (Comma) writer.Write("\"");
				writer.Write((string)(arrTB.GetValue(j)));
				if (Comma) writer.Write("\"");
				
				writer.Write(",");
			}
			
			writer.Write((string)(arrTB.GetValue(arrTB.Length - 1)));
			writer.Write("\r\n");
		}
		
		
		
		
		// 내용을 쓴다.
		foreach(TableGBStructureData pair in listTbl )
		{
			writer.Write(pair.TID.ToString());
			writer.Write(",");
			bool _Comma = pair.Desc.Contains("\"");
			_Comma |= pair.Desc.Contains(",");
			_Comma |= pair.Desc.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Desc);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.GlobalBuff.ToString());
			writer.Write(",");
			_Comma = pair.Tooltip.Contains("\"");
			_Comma |= pair.Tooltip.Contains(",");
			_Comma |= pair.Tooltip.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Tooltip);
			if (_Comma) writer.Write("\"");
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}
	
	
	/// <summary>
	/// Number of distinct TIDs held in the dictionary.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
