/*
 * Loads stair-battle rows into TableBattleStairData records keyed by TID and can save them as CSV.
 * SetData takes each row queue's cells in order, so its Dequeue sequence defines the column
 * layout. That layout differs from the single-raid table: Reward comes before DialogTID, and there
 * is no try-count column. Both SaveCSV overloads write the same four _arrContext header rows, then
 * one line per record in that same column order.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Plain record for one row. StageLevel is a byte, so the loader accepts only values from 0 to 255.
/// </summary>
public class TableBattleStairData {
	public uint TID;
	public string Desc;
	public string Name;
	public uint MapTID;
	public uint BossTID;
	public uint Reward;
	public uint DialogTID;
	public byte StageLevel;
}

public class TableBattleStair : TableBase {
	/// <summary>
	/// Holds one record per TID; when TIDs repeat, the first row read wins.
	/// </summary>
	public Dictionary<uint, TableBattleStairData> _dicData = new Dictionary<uint, TableBattleStairData>();
	
	public TableBattleStair(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBattleStair(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
	
	/// <summary>
	/// Must run before Get, Count or either SaveCSV will see any data, because they only read
	/// _dicData.
	/// </summary>
	public override void SetData() {
		for(int i = (int)TableBase.TableContextKind.DATATYPE; i < _alistString.Count; i++) {
			// Cells are taken front to back, so reordering these Dequeue calls would shift every
			// following field into the wrong column.
			Queue strdata = (Queue)_alistString[i];
			
			TableBattleStairData data = new TableBattleStairData();
			{
				string temp_TID = (string)strdata.Dequeue();
				// Treats an empty cell as 0. Non-numeric text throws FormatException, and a
				// negative or too-large value throws OverflowException, which stops loading at
				// that row.
				data.TID	= (temp_TID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_TID);
			}
			data.Desc	= (string)strdata.Dequeue();
			data.Name	= (string)strdata.Dequeue();
			{
				string temp_MapTID = (string)strdata.Dequeue();
				data.MapTID	= (temp_MapTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_MapTID);
			}
			{
				string temp_BossTID = (string)strdata.Dequeue();
				data.BossTID	= (temp_BossTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_BossTID);
			}
			{
				string temp_Reward = (string)strdata.Dequeue();
				// Reward is read before DialogTID here, so the file's columns must follow that
				// order.
				data.Reward	= (temp_Reward.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_Reward);
			}
			{
				string temp_DialogTID = (string)strdata.Dequeue();
				data.DialogTID	= (temp_DialogTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_DialogTID);
			}
			{
				string temp_StageLevel = (string)strdata.Dequeue();
				// A value above 255 throws OverflowException because the field is a byte.
				data.StageLevel	= (temp_StageLevel.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(temp_StageLevel);
			}
			
			// A repeated TID is skipped without error; several empty TID cells all collapse to key
			// 0.
			if(_dicData.ContainsKey(data.TID)) {
				continue;
			}
			
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Returns null when tid is absent, because TableBattleStairData is a class.
	/// </summary>
	public TableBattleStairData Get(uint tid) {
		TableBattleStairData ret;
		
		_dicData.TryGetValue(tid, out ret);
		
		return ret;
	}
	
	public Dictionary<uint, TableBattleStairData>.Enumerator GetEnumerator() {
		return _dicData.GetEnumerator();
	}
	
	public void SaveCSV(string path) {
		SaveCSV(path, Encoding.Default);
	}
	
	/// <summary>
	/// Always writes to the fixed name TableBattleStair.csv, replacing the previous output at that
	/// path.
	/// </summary>
	public void SaveCSV(string path, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBattleStair.csv", path));
		
		SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);
		
		// Header rows are copied cell by cell, quoting any cell that contains a double quote,
		// comma or single quote.
		for(byte ui = 0; ui < 4; ui++) {
			Array context = _arrContext[ui];
			
			for(int i = 0; i < context.Length - 1; i++) {
				bool option = ((string)context.GetValue(i)).Contains("\"");
				option |= ((string)context.GetValue(i)).Contains(",");
				option |= ((string)context.GetValue(i)).Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write((string)context.GetValue(i));
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			writer.Write((string)context.GetValue(context.Length - 1));
			writer.Write("\r\n");
		}
		
		// Writes each record on its own line, in the dictionary's enumeration order.
		for(Dictionary<uint, TableBattleStairData>.Enumerator it = _dicData.GetEnumerator();it.MoveNext();) {
			writer.Write(it.Current.Value.TID.ToString());
			writer.Write(",");
			
			{
				bool option = it.Current.Value.Desc.Contains("\"");
				option |= it.Current.Value.Desc.Contains(",");
				option |= it.Current.Value.Desc.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Current.Value.Desc);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			{
				bool option = it.Current.Value.Name.Contains("\"");
				option |= it.Current.Value.Name.Contains(",");
				option |= it.Current.Value.Name.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Current.Value.Name);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			writer.Write(it.Current.Value.MapTID.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.BossTID.ToString());
			writer.Write(",");
			// The Reward then DialogTID order matches SetData, so the written columns line up with
			// the read ones.
			writer.Write(it.Current.Value.Reward.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.DialogTID.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.StageLevel.ToString());
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	public void SaveCSV(string path, uint tid, List<TableBattleStairData> listTbl) {
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}
	
	/// <summary>
	/// Saves the caller's list under TableBattleStair_&lt;tid&gt;.csv; the tid is used only in the
	/// file name and does not filter the rows.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableBattleStairData> listTbl, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBattleStair_{1}.csv", path, tid));
		
		SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);
		
		for(byte ui = 0; ui < 4; ui++) {
			Array context = _arrContext[ui];
			
			for(int i = 0; i < context.Length - 1; i++) {
				bool option = ((string)context.GetValue(i)).Contains("\"");
				option |= ((string)context.GetValue(i)).Contains(",");
				option |= ((string)context.GetValue(i)).Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write((string)context.GetValue(i));
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			writer.Write((string)context.GetValue(context.Length - 1));
			writer.Write("\r\n");
		}
		
		// The list is written as given, including any duplicates, and its records need not come
		// from _dicData.
		for(int i = 0;i < listTbl.Count;i++) {
			TableBattleStairData it = listTbl[i];
			
			writer.Write(it.TID.ToString());
			writer.Write(",");
			
			{
				bool option = it.Desc.Contains("\"");
				option |= it.Desc.Contains(",");
				option |= it.Desc.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Desc);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			{
				bool option = it.Name.Contains("\"");
				option |= it.Name.Contains(",");
				option |= it.Name.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Name);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			writer.Write(it.MapTID.ToString());
			writer.Write(",");
			writer.Write(it.BossTID.ToString());
			writer.Write(",");
			writer.Write(it.Reward.ToString());
			writer.Write(",");
			writer.Write(it.DialogTID.ToString());
			writer.Write(",");
			writer.Write(it.StageLevel.ToString());
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	/// <summary>
	/// Counts distinct TIDs, which can be fewer than the data rows read.
	/// </summary>
	public int Count() {
		return _dicData.Count;
	}
}
