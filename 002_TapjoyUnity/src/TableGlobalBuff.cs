/*
 * Parses a ten-column table into TableGlobalBuffData records keyed by TID and writes them back out
 * as CSV. SetData reads each row after the first four as a queue of cell strings in fixed column
 * order, converts the numeric cells, and keeps the first record per TID. Get, the enumerator and
 * Count all read that one dictionary. The SaveCSV forms write the four _arrContext header rows,
 * then one line per record from either the dictionary or a given list.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The byte fields (Type, Kind, Percent, LimitLevel) hold 0 to 255, the uint fields hold 0 to
/// 4294967295, and Desc is the only text column.
/// </summary>
public class TableGlobalBuffData
{
	public uint TID;
	public string Desc;
	public byte Type;
	public byte Kind;
	public byte Percent;
	public uint Value;
	public uint ReqBattleStone;
	public uint ReqTime;
	public byte LimitLevel;
	public uint Exp;
}

public class TableGlobalBuff : TableBase
{
	public Dictionary<uint, TableGlobalBuffData> _dicData = new Dictionary<uint, TableGlobalBuffData>();
	
	public TableGlobalBuff(string filename, Encoding _Encoding): base(filename, _Encoding) {}
	public TableGlobalBuff(byte[] buffer, int size, Encoding _Encoding): base(buffer, size, _Encoding) {}

	public override void SetData()
	{
		// Each row needs at least ten cells, taken in the order of the TableGlobalBuffData fields;
		// a short row makes Dequeue throw InvalidOperationException.
		for (int y = 4; y < _alistString.Count; ++y)
		{
			Queue ps = (Queue)_alistString[y];

			TableGlobalBuffData data = new TableGlobalBuffData();
			string TID = (string)ps.Dequeue();
			data.TID = TID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(TID);
			data.Desc = (string)ps.Dequeue();
			string Type = (string)ps.Dequeue();
			// Empty means 0; a byte column such as Type rejects "256" with OverflowException and
			// "1.5" with FormatException.
			data.Type = Type.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(Type);
			string Kind = (string)ps.Dequeue();
			data.Kind = Kind.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(Kind);
			string Percent = (string)ps.Dequeue();
			data.Percent = Percent.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(Percent);
			string Value = (string)ps.Dequeue();
			// Value, ReqBattleStone, ReqTime and Exp are uint, so "-5" throws OverflowException
			// instead of being clamped.
			data.Value = Value.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(Value);
			string ReqBattleStone = (string)ps.Dequeue();
			data.ReqBattleStone = ReqBattleStone.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(ReqBattleStone);
			string ReqTime = (string)ps.Dequeue();
			data.ReqTime = ReqTime.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(ReqTime);
			string LimitLevel = (string)ps.Dequeue();
			data.LimitLevel = LimitLevel.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(LimitLevel);
			string Exp = (string)ps.Dequeue();
			data.Exp = Exp.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(Exp);
			
			// A repeated TID keeps the earlier row, so Count can be lower than the number of data
			// rows.
			if (_dicData.ContainsKey(data.TID))
				continue;
			
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Null for a tid that was never loaded, so callers must check before reading fields.
	/// </summary>
	public TableGlobalBuffData Get(uint tid)
	{
		TableGlobalBuffData data;
		_dicData.TryGetValue(tid, out data);
		return data;
	}
	
	public Dictionary<uint, TableGlobalBuffData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		// Encoding.Default follows the machine's setting; pass an explicit Encoding when the
		// output must match across systems.
		this.SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		string saveFilename = string.Format("{0}/{1}", path, "TableGlobalBuff.csv");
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
		foreach(KeyValuePair<uint, TableGlobalBuffData> pair in _dicData )
		{
			writer.Write(pair.Value.TID.ToString());
			writer.Write(",");
			// Desc is the only column put through the quote check; the nine numeric columns are
			// written as plain digits, so a Percent of 25 appears as 25.
			bool _Comma = pair.Value.Desc.Contains("\"");
			_Comma |= pair.Value.Desc.Contains(",");
			_Comma |= pair.Value.Desc.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.Desc);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.Type.ToString());
			writer.Write(",");
			writer.Write(pair.Value.Kind.ToString());
			writer.Write(",");
			writer.Write(pair.Value.Percent.ToString());
			writer.Write(",");
			writer.Write(pair.Value.Value.ToString());
			writer.Write(",");
			writer.Write(pair.Value.ReqBattleStone.ToString());
			writer.Write(",");
			writer.Write(pair.Value.ReqTime.ToString());
			writer.Write(",");
			writer.Write(pair.Value.LimitLevel.ToString());
			writer.Write(",");
			// Exp is the last column, so CRLF ends the line instead of a comma.
			writer.Write(pair.Value.Exp.ToString());
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}

	
	
	public void SaveCSV(string path, uint tid, List<TableGlobalBuffData> listTbl)
	{
		this.SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	public void SaveCSV(string path, uint tid, List<TableGlobalBuffData> listTbl, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		// tid only picks the file name, such as "Data/TableGlobalBuff_5.csv"; the contents are
		// listTbl in list order, which may repeat TIDs or differ from _dicData.
		string saveFilename = string.Format("{0}/TableGlobalBuff_{1}.csv", path, tid.ToString());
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
		foreach(TableGlobalBuffData pair in listTbl )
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
			writer.Write(pair.Type.ToString());
			writer.Write(",");
			writer.Write(pair.Kind.ToString());
			writer.Write(",");
			writer.Write(pair.Percent.ToString());
			writer.Write(",");
			writer.Write(pair.Value.ToString());
			writer.Write(",");
			writer.Write(pair.ReqBattleStone.ToString());
			writer.Write(",");
			writer.Write(pair.ReqTime.ToString());
			writer.Write(",");
			writer.Write(pair.LimitLevel.ToString());
			writer.Write(",");
			writer.Write(pair.Exp.ToString());
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}
	
	
	public int Count()
	{
		return _dicData.Count;
	}
}
