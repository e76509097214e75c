/*
 * Loads a table of per-level rows into a dictionary keyed by TID and writes it back out as CSV.
 * SetData walks the rows parsed into _alistString from index 4 onward. For each row it dequeues
 * eight cells in a fixed column order and converts each cell to its field's type. Get,
 * GetEnumerator and Count read the resulting _dicData. The SaveCSV overloads first re-emit the
 * four leading rows kept in _arrContext, then write one comma-separated line per record in the
 * same column order SetData reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class TablePcLvUp : TableBase
{
	/// <summary>
	/// Keyed by TID and filled only by SetData, which keeps the first row seen for each TID.
	/// </summary>
	public Dictionary<ushort, TablePcLvUpData>		_dicData = new Dictionary<ushort, TablePcLvUpData>();

	public TablePcLvUp (string filename, Encoding _Encoding) : 	base(filename, _Encoding)
	{
	}

	public TablePcLvUp (byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}

	public override void SetData()
	{
		// Starting at 4 skips the four leading rows, the same four that SaveCSV copies back from
		// _arrContext; each later entry is a Queue holding one row's cells.
		for (int i = 4; i < _alistString.Count; ++i)
		{
			Queue queue = (Queue)_alistString[i];
	
			TablePcLvUpData tbl = new TablePcLvUpData();
			// -----------------------------------------------------------------
			{
				// Cells are dequeued strictly in column order, so these blocks must match the
				// column layout and a row with too few cells throws. An empty cell becomes 0; text
				// that isn't a number, or is out of range (300 for the byte HallLvMax), makes
				// Convert throw.
				string str = (string)queue.Dequeue();
				tbl.TID = (str.Length == 0) ? Convert.ToUInt16(0) : Convert.ToUInt16(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.Exp = (str.Length == 0) ? Convert.ToInt32(0) : Convert.ToInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.TotalExp = (str.Length == 0) ? Convert.ToInt32(0) : Convert.ToInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.HallLvMax = (str.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.PvPResetReqGold = (str.Length == 0) ? Convert.ToUInt64(0) : Convert.ToUInt64(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.BattleStartReqGold = (str.Length == 0) ? Convert.ToUInt64(0) : Convert.ToUInt64(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.DefenceStartReqGold = (str.Length == 0) ? Convert.ToUInt64(0) : Convert.ToUInt64(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.OpenRace = (str.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(str);
			}
	
	
			// A later row with an already stored TID is fully parsed and then dropped, so the
			// first occurrence wins.
			if (_dicData.ContainsKey(tbl.TID))
			{
				continue;
			}
	
	
			_dicData.Add(tbl.TID, tbl);
		}
	}

	/// <summary>
	/// On a miss TryGetValue sets tbl to the type's default value, which is what the caller gets
	/// back.
	/// </summary>
	public TablePcLvUpData Get(ushort tid)
	{
		TablePcLvUpData tbl;
		_dicData.TryGetValue(tid, out tbl);
		return tbl;
	}

	public Dictionary<ushort, TablePcLvUpData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// The name is fixed, so a path of "out" writes out/TablePcLvUp.csv.
		string fileName = string.Format("{0}/TablePcLvUp.csv", path);

		SimpleCSVWriter file = new SimpleCSVWriter(fileName, false, encoding);

		// In each leading row, every value but the last is wrapped in double quotes when it
		// contains a double quote, comma or apostrophe; the last value is written as it stands and
		// CRLF ends the row.
		for(byte n=0; n<4; ++n)
		{
			Array values = _arrContext[n];
			string sValue;
			bool bEscapeChar;

			for (int i = 0; i < values.Length-1; ++i)
			{
				sValue = (string)values.GetValue(i);

				bEscapeChar = sValue.Contains("\"");
				bEscapeChar |= sValue.Contains(",");
				bEscapeChar |= sValue.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(sValue);

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(","); 
			}

			file.Write((string)values.GetValue(values.Length-1)); 
			file.Write("\r\n");
		}


		// Records come out in the dictionary's enumeration order, eight numeric cells per line in
		// SetData's column order.
		foreach(KeyValuePair<ushort, TablePcLvUpData> element in _dicData)
		{
			//-------------------------------------------------------------
			file.Write(element.Value.TID.ToString());
			file.Write(",");

			file.Write(element.Value.Exp.ToString());
			file.Write(",");

			file.Write(element.Value.TotalExp.ToString());
			file.Write(",");

			file.Write(element.Value.HallLvMax.ToString());
			file.Write(",");

			file.Write(element.Value.PvPResetReqGold.ToString());
			file.Write(",");

			file.Write(element.Value.BattleStartReqGold.ToString());
			file.Write(",");

			file.Write(element.Value.DefenceStartReqGold.ToString());
			file.Write(",");

			file.Write(element.Value.OpenRace.ToString());
			file.Write("\r\n");
		}

		file.Close();
	}

	public void SaveCSV(string path, ushort tid, List<TablePcLvUpData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	public void SaveCSV(string path, ushort tid, List<TablePcLvUpData> listTbl, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// tid only names the file, so tid 12 gives TablePcLvUp_12.csv; the rows come from listTbl,
		// not from _dicData.
		string fileName = string.Format("{0}/TablePcLvUp_{1}.csv", path, tid);

		SimpleCSVWriter file = new SimpleCSVWriter(fileName, false, encoding);

		for(byte n=0; n<4; ++n)
		{
			Array values = _arrContext[n];
			string sValue;
			bool bEscapeChar;

			for (int i = 0; i < values.Length-1; ++i)
			{
				sValue = (string)values.GetValue(i);

				bEscapeChar = sValue.Contains("\"");
				bEscapeChar |= sValue.Contains(",");
				bEscapeChar |= sValue.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(sValue);

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(","); 
			}

			file.Write((string)values.GetValue(values.Length-1)); 
			file.Write("\r\n");
		}


		foreach(TablePcLvUpData element in listTbl)
		{
			//-------------------------------------------------------------
			file.Write(element.TID.ToString());
			file.Write(",");

			file.Write(element.Exp.ToString());
			file.Write(",");

			file.Write(element.TotalExp.ToString());
			file.Write(",");

			file.Write(element.HallLvMax.ToString());
			file.Write(",");

			file.Write(element.PvPResetReqGold.ToString());
			file.Write(",");

			file.Write(element.BattleStartReqGold.ToString());
			file.Write(",");

			file.Write(element.DefenceStartReqGold.ToString());
			file.Write(",");

			file.Write(element.OpenRace.ToString());
			file.Write("\r\n");
		}

		file.Close();
	}

	/// <summary>
	/// Counts distinct TIDs, not input rows, since SetData drops duplicates.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
