/*
 * Loads single-raid battle rows from the row queues in _alistString into a dictionary keyed by
 * TID, and writes them back out as CSV. SetData takes each row's cells in a fixed column order and
 * converts the numeric cells, treating an empty cell as 0. Get, GetEnumerator and Count only read
 * that dictionary, so they see records only after SetData has run. Both SaveCSV forms copy four
 * header rows from _arrContext and then write one line per record, with the columns in the order
 * SetData reads them.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TableBattleSingleRaid : TableBase {
	/// <summary>
	/// Keyed by TID; it keeps only the first row seen for each TID.
	/// </summary>
	public Dictionary<uint, TableBattleSingleRaidData> _dicData = new Dictionary<uint, TableBattleSingleRaidData>();
	
	public TableBattleSingleRaid(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBattleSingleRaid(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
	
	public override void SetData() {
		// Starts at the row index given by TableContextKind.DATATYPE, so every row before it is
		// left unread here.
		for(int i = (int)TableBase.TableContextKind.DATATYPE; i < _alistString.Count; i++) {
			// Each row is a queue of cell strings taken front to back, so the Dequeue calls below
			// must match the column order exactly; a row with too few cells makes Dequeue throw
			// InvalidOperationException.
			Queue strdata = (Queue)_alistString[i];
			
			TableBattleSingleRaidData data = new TableBattleSingleRaidData();
			{
				string temp_TID = (string)strdata.Dequeue();
				// An empty cell becomes 0. Any other text goes through Convert.ToUInt32, which
				// throws FormatException for non-digits and OverflowException for negatives or
				// values above 4294967295.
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
				string temp_DialogTID = (string)strdata.Dequeue();
				data.DialogTID	= (temp_DialogTID.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_DialogTID);
			}
			{
				string temp_Reward = (string)strdata.Dequeue();
				data.Reward	= (temp_Reward.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(temp_Reward);
			}
			{
				string temp_MaxTryCnt = (string)strdata.Dequeue();
				// MaxTryCnt is a UInt16, so any value above 65535 throws OverflowException.
				data.MaxTryCnt	= (temp_MaxTryCnt.Length == 0) ? Convert.ToUInt16(0) : Convert.ToUInt16(temp_MaxTryCnt);
			}
			{
				string temp_StageLevel = (string)strdata.Dequeue();
				// StageLevel is a byte: "255" loads, but "256" throws OverflowException.
				data.StageLevel	= (temp_StageLevel.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(temp_StageLevel);
			}
			
			// On a duplicate TID the later row is dropped and the first one wins. Rows with an
			// empty TID cell all map to 0, so only the first of them is kept.
			if(_dicData.ContainsKey(data.TID)) {
				continue;
			}
			
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// Returns the record for tid. If tid is absent it returns the type's default and throws
	/// nothing, so callers must check the result.
	/// </summary>
	public TableBattleSingleRaidData Get(uint tid) {
		TableBattleSingleRaidData ret;
		
		_dicData.TryGetValue(tid, out ret);
		
		return ret;
	}
	
	/// <summary>
	/// Returns the dictionary's own enumerator so the table can be used in foreach; changing
	/// _dicData while iterating invalidates it.
	/// </summary>
	public Dictionary<uint, TableBattleSingleRaidData>.Enumerator GetEnumerator() {
		return _dicData.GetEnumerator();
	}
	
	public void SaveCSV(string path) {
		SaveCSV(path, Encoding.Default);
	}
	
	/// <summary>
	/// Writes every loaded record to &lt;path&gt;/TableBattleSingleRaid.csv, creating the directory
	/// first if it is missing.
	/// </summary>
	public void SaveCSV(string path, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBattleSingleRaid.csv", path));
		
		SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);
		
		// Copies the first four _arrContext rows as header lines. Each row must hold strings and
		// have at least one cell, or GetValue(-1) throws.
		for(byte ui = 0; ui < 4; ui++) {
			Array context = _arrContext[ui];
			
			for(int i = 0; i < context.Length - 1; i++) {
				// A cell that contains a double quote, comma or single quote is wrapped in double
				// quotes; for example a,b is written as "a,b".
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
			// The last cell ends the row with CRLF instead of a comma, and it is written without
			// the quoting check.
			writer.Write((string)context.GetValue(context.Length - 1));
			writer.Write("\r\n");
		}
		
		// Records come out in the dictionary's enumeration order, one CRLF-terminated line each.
		for(Dictionary<uint, TableBattleSingleRaidData>.Enumerator it = _dicData.GetEnumerator();it.MoveNext();) {
			writer.Write(it.Current.Value.TID.ToString());
			writer.Write(",");
			
			{
				// Only the two text columns get the quoting check; the numeric ToString output
				// cannot contain a comma or a quote.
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
			writer.Write(it.Current.Value.DialogTID.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.Reward.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.MaxTryCnt.ToString());
			writer.Write(",");
			writer.Write(it.Current.Value.StageLevel.ToString());
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	public void SaveCSV(string path, uint tid, List<TableBattleSingleRaidData> listTbl) {
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}
	
	/// <summary>
	/// Writes listTbl, not _dicData, to &lt;path&gt;/TableBattleSingleRaid_&lt;tid&gt;.csv, so tid
	/// only names the file; for example, path "out" and tid 7 give out/TableBattleSingleRaid_7.csv.
	/// The header rows still come from this table's _arrContext.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableBattleSingleRaidData> listTbl, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBattleSingleRaid_{1}.csv", path, tid));
		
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
		
		// Rows keep the list's order, and any duplicate TIDs in listTbl are all written.
		for(int i = 0;i < listTbl.Count;i++) {
			TableBattleSingleRaidData it = listTbl[i];
			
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
			writer.Write(it.DialogTID.ToString());
			writer.Write(",");
			writer.Write(it.Reward.ToString());
			writer.Write(",");
			writer.Write(it.MaxTryCnt.ToString());
			writer.Write(",");
			writer.Write(it.StageLevel.ToString());
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	/// <summary>
	/// Counts the unique TIDs kept by SetData, not the rows read.
	/// </summary>
	public int Count() {
		return _dicData.Count;
	}
}
