/*
 * Loads rows of a string table into a dictionary keyed by TID and writes it back out as CSV. The
 * base class supplies _alistString, whose entries are queues of cell strings, and _arrContext,
 * whose first four arrays are header rows. SetData must run after those are filled, and both
 * SaveCSV forms re-emit the four header rows before the data rows. Get, GetEnumerator and Count
 * all read the dictionary that SetData builds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

//=============================================================================
// TableBattleDefenceWaveShip
//=============================================================================

public class TableBattleDefenceWaveShip : TableBase
{
	/// <summary>
	/// Keyed by TID; when two rows share a TID, only the first one read is kept.
	/// </summary>
	public Dictionary<uint,TableBattleDefenceWaveShipData> _dicData = new Dictionary<uint,TableBattleDefenceWaveShipData>();
	

	//---------------------------------------------------------------------
	public TableBattleDefenceWaveShip(string filename, Encoding _Encoding) : base(filename, _Encoding)
	{
	}
	public TableBattleDefenceWaveShip(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}

	public override void SetData()
	{
		// Starts at 4 to skip the four leading rows, the same count SaveCSV writes back from
		// _arrContext as headers.
		for (int i = 4; i < this._alistString.Count; i++)
		{
			Queue alistStringElement = (Queue)_alistString[i];
			
			TableBattleDefenceWaveShipData tableData = new TableBattleDefenceWaveShipData();
			
			// Cells are dequeued in column order, so these statements must follow the source
			// table's column order. An empty cell becomes 0, while a value out of range for the
			// field type, such as "300" for a byte, makes Convert throw.
			var strTID										= (string)alistStringElement.Dequeue();
			tableData.TID									= strTID.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strTID);
			tableData.Desc									= (string)alistStringElement.Dequeue();
			var strWaveTid									= (string)alistStringElement.Dequeue();
			tableData.WaveTid								= strWaveTid.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strWaveTid);
			var strShip										= (string)alistStringElement.Dequeue();
			tableData.Ship									= strShip.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strShip);
			var strUnitTid									= (string)alistStringElement.Dequeue();
			tableData.UnitTid								= strUnitTid.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strUnitTid);
			var strUnitLv									= (string)alistStringElement.Dequeue();
			tableData.UnitLv								= strUnitLv.Length == 0 ? System.Convert.ToByte(0) : System.Convert.ToByte(strUnitLv);
			var strUnitCnt									= (string)alistStringElement.Dequeue();
			tableData.UnitCnt								= strUnitCnt.Length == 0 ? System.Convert.ToUInt16(0) : System.Convert.ToUInt16(strUnitCnt);
			// A later row with a TID already seen is dropped silently rather than overwriting the
			// stored row or throwing.
			if (_dicData.ContainsKey(tableData.TID))
			{
				continue;
			}			
			_dicData.Add(tableData.TID, tableData);
		}
	}
	
	/// <summary>
	/// Returns the data type's default (null for a reference type) when tid is absent, so callers
	/// must check the result.
	/// </summary>
	public TableBattleDefenceWaveShipData Get(uint tid)
	{
		TableBattleDefenceWaveShipData ret;
		_dicData.TryGetValue(tid, out ret);
		return ret;
	}

	public Dictionary<uint,TableBattleDefenceWaveShipData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}
	
	
	public void SaveCSV(string path)
	{
		SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		// Creates the directory if needed; path names a folder, and the file name is appended to
		// it below.
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		var filename = string.Format("{0}/TableBattleDefenceWaveShip.csv", path);
		var writer = new SimpleCSVWriter(filename, false, encoding);

		//Write the unit Info row
		bool contain;
		// Writes the four header rows. Each cell holding a double quote, comma or apostrophe is
		// wrapped in double quotes, and cells are comma-separated, with the final cell ending the
		// row with CRLF.
		for (byte j = 0; j < 4; ++j) {
			Array contextType = _arrContext[(int) j];
			for (int i = 0; i < contextType.Length - 1; ++i) {
				contain = ((string) contextType.GetValue(i)).Contains("\"");
				contain |= ((string) contextType.GetValue(i)).Contains(",");
				contain |= ((string) contextType.GetValue(i)).Contains("\'");
				if (contain) writer.Write("\"");
				writer.Write((String) contextType.GetValue(i));
				if (contain) writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((String) contextType.GetValue(contextType.Length - 1));
			writer.Write("\r\n");
		}

		// Columns are written in the order SetData reads them, so a saved file keeps the layout
		// SetData expects. Desc is the only text column and the only one that may be quoted.
		foreach (KeyValuePair<uint, TableBattleDefenceWaveShipData> pair in _dicData)
		{
			writer.Write(pair.Value.TID.ToString());
			writer.Write(",");
			contain = pair.Value.Desc.Contains("\"");
			contain |= pair.Value.Desc.Contains(",");
			contain |= pair.Value.Desc.Contains("\'");
			if (contain) writer.Write("\"");
			writer.Write(pair.Value.Desc);
			if (contain) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.WaveTid.ToString());
			writer.Write(",");
			writer.Write(pair.Value.Ship.ToString());
			writer.Write(",");
			writer.Write(pair.Value.UnitTid.ToString());
			writer.Write(",");
			writer.Write(pair.Value.UnitLv.ToString());
			writer.Write(",");
			writer.Write(pair.Value.UnitCnt.ToString());
			writer.Write("\r\n");
		}
		
		writer.Close();
	}

	public void SaveCSV(string path, uint tid, List<TableBattleDefenceWaveShipData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

  	/// <summary>
  	/// Uses the same layout as the whole-table form but writes only the rows in listTbl. tid serves
  	/// solely to name the file; for example, tid 7 gives TableBattleDefenceWaveShip_7.csv.
  	/// </summary>
  	public void SaveCSV(string path, uint tid, List<TableBattleDefenceWaveShipData> listTbl, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		
		var filename = string.Format("{0}/TableBattleDefenceWaveShip_{1}.csv", path, tid);
		var writer = new SimpleCSVWriter(filename, false, encoding);

		//Write the unit Info row
		bool contain;
		for (byte j = 0; j < 4; ++j) {
			Array contextType = _arrContext[(int) j];
			for (int i = 0; i < contextType.Length - 1; ++i) {
				contain = ((string) contextType.GetValue(i)).Contains("\"");
				contain |= ((string) contextType.GetValue(i)).Contains(",");
				contain |= ((string) contextType.GetValue(i)).Contains("\'");
				if (contain) writer.Write("\"");
				writer.Write((String) contextType.GetValue(i));
				if (contain) writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((String) contextType.GetValue(contextType.Length - 1));
			writer.Write("\r\n");
		}

		foreach (TableBattleDefenceWaveShipData item in listTbl)
		{
			writer.Write(item.TID.ToString());
			writer.Write(",");
			contain = item.Desc.Contains("\"");
			contain |= item.Desc.Contains(",");
			contain |= item.Desc.Contains("\'");
			if (contain) writer.Write("\"");
			writer.Write(item.Desc);
			if (contain) writer.Write("\"");
			writer.Write(",");
			writer.Write(item.WaveTid.ToString());
			writer.Write(",");
			writer.Write(item.Ship.ToString());
			writer.Write(",");
			writer.Write(item.UnitTid.ToString());
			writer.Write(",");
			writer.Write(item.UnitLv.ToString());
			writer.Write(",");
			writer.Write(item.UnitCnt.ToString());
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	public int Count()
	{
		return _dicData.Count;
	}
}
