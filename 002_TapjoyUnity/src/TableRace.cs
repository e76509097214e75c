/*
 * Parses rows of a race table into TableRaceData records keyed by TID and saves them back to CSV.
 * SetData reads fifteen cells per row from the queues in _alistString, skipping the first four
 * entries. Numbers are converted to typed fields, text cells are kept as they are, and
 * pipe-separated cells are split into lists. Get, GetEnumerator and Count read _dicData. The
 * SaveCSV overloads write the four leading rows from _arrContext, then each record in the same
 * column order, quoting text cells and rejoining lists with '|'. This keeps the output readable by
 * SetData again.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// One row's values. The five List fields start empty, so SetData can append parsed items and
/// SaveCSV writes an empty cell for a list with no items.
/// </summary>
public class TableRaceData
{
	public uint TID;
	public string Desc;
	public string Name;
	public byte Type;
	public List<uint> SkillTID = new List<uint>();
	public List<uint> DefenceSkillTID = new List<uint>();
	public string Icon;
	public uint BaseMapTID;
	public uint PVPMapTID;
	public uint HeroTID;
	public int Trophy;
	public uint Cash;
	public List<ulong> Money = new List<ulong>();
	public List<ulong> Rune = new List<ulong>();
	public List<uint> OccupationTid = new List<uint>();
}

public class TableRace : TableBase
{
	/// <summary>
	/// Keyed by TID; only SetData fills it, keeping the first row for each TID.
	/// </summary>
	public Dictionary<uint, TableRaceData>		_dicData = new Dictionary<uint, TableRaceData>();

	public TableRace (string filename, Encoding _Encoding) : 	base(filename, _Encoding)
	{
	}

	public TableRace (byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}

	public override void SetData()
	{
		// Index 4 skips the four leading rows that SaveCSV re-emits from _arrContext; each later
		// entry is a Queue of one row's cells.
		for (int i = 4; i < _alistString.Count; ++i)
		{
			Queue queue = (Queue)_alistString[i];
	
			TableRaceData tbl = new TableRaceData();
			// -----------------------------------------------------------------
			{
				// Each Dequeue takes the next column, so the block order must match the column
				// layout exactly. An empty numeric cell becomes 0, and non-numeric or out-of-range
				// text makes Convert throw.
				string str = (string)queue.Dequeue();
				tbl.TID = (str.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(str);
			}
	
			{
				// Desc, Name and Icon keep the raw cell text with no conversion or trimming.
				tbl.Desc = (string)queue.Dequeue();
			}
	
			{
				tbl.Name = (string)queue.Dequeue();
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.Type = (str.Length == 0) ? Convert.ToByte(0) : Convert.ToByte(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				// Splitting on '|' and skipping empty pieces turns "101||102|" into [101, 102],
				// and an empty cell into an empty list. Any non-empty piece that isn't an unsigned
				// number throws.
				string[] sPlit = str.Split('|');
		
				foreach (string str2 in sPlit)
				{
					if (str2.Length == 0)
					{
						continue;
					}
		
					tbl.SkillTID.Add(Convert.ToUInt32(str2));
				}
			}
	
			{
				string str = (string)queue.Dequeue();
				string[] sPlit = str.Split('|');
		
				foreach (string str2 in sPlit)
				{
					if (str2.Length == 0)
					{
						continue;
					}
		
					tbl.DefenceSkillTID.Add(Convert.ToUInt32(str2));
				}
			}
	
			{
				tbl.Icon = (string)queue.Dequeue();
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.BaseMapTID = (str.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.PVPMapTID = (str.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.HeroTID = (str.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				// Trophy is the only signed number here, so "-5" parses, while the same text in a
				// uint or list column throws.
				tbl.Trophy = (str.Length == 0) ? Convert.ToInt32(0) : Convert.ToInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				tbl.Cash = (str.Length == 0) ? Convert.ToUInt32(0) : Convert.ToUInt32(str);
			}
	
			{
				string str = (string)queue.Dequeue();
				string[] sPlit = str.Split('|');
		
				foreach (string str2 in sPlit)
				{
					if (str2.Length == 0)
					{
						continue;
					}
		
					// Money and Rune items are parsed as ulong; the other three lists hold uint.
					tbl.Money.Add(Convert.ToUInt64(str2));
				}
			}
	
			{
				string str = (string)queue.Dequeue();
				string[] sPlit = str.Split('|');
		
				foreach (string str2 in sPlit)
				{
					if (str2.Length == 0)
					{
						continue;
					}
		
					tbl.Rune.Add(Convert.ToUInt64(str2));
				}
			}
	
			{
				string str = (string)queue.Dequeue();
				string[] sPlit = str.Split('|');
		
				foreach (string str2 in sPlit)
				{
					if (str2.Length == 0)
					{
						continue;
					}
		
					tbl.OccupationTid.Add(Convert.ToUInt32(str2));
				}
			}
	
	
			// A repeated TID is parsed and then discarded, so the earliest row wins.
			if (_dicData.ContainsKey(tbl.TID))
			{
				continue;
			}
	
	
			_dicData.Add(tbl.TID, tbl);
		}
	}

	/// <summary>
	/// Returns null when tid is absent, because TryGetValue leaves the class-typed out value at its
	/// default.
	/// </summary>
	public TableRaceData Get(uint tid)
	{
		TableRaceData tbl;
		_dicData.TryGetValue(tid, out tbl);
		return tbl;
	}

	public Dictionary<uint, TableRaceData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		// Delegates with Encoding.Default, the platform's default encoding.
		SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// Fixed file name: a path of "out" writes out/TableRace.csv, creating the directory first
		// if needed.
		string fileName = string.Format("{0}/TableRace.csv", path);

		SimpleCSVWriter file = new SimpleCSVWriter(fileName, false, encoding);

		string sWriteString;

		// Leading rows are copied back with every value but the last quoted when it contains a
		// double quote, comma or apostrophe. Each row ends with CRLF.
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


		// Each record becomes fifteen cells in SetData's column order. Records follow the
		// dictionary's enumeration order.
		foreach(KeyValuePair<uint, TableRaceData> element in _dicData)
		{
			//-------------------------------------------------------------
			file.Write(element.Value.TID.ToString());
			file.Write(",");

			{
				// Text cells follow the same rule as the leading rows: they are wrapped in double
				// quotes only if they contain a double quote, comma or apostrophe.
				bool bEscapeChar = element.Value.Desc.Contains("\"");
				bEscapeChar |= element.Value.Desc.Contains(",");
				bEscapeChar |= element.Value.Desc.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Value.Desc);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			{
				bool bEscapeChar = element.Value.Name.Contains("\"");
				bEscapeChar |= element.Value.Name.Contains(",");
				bEscapeChar |= element.Value.Name.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Value.Name);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			file.Write(element.Value.Type.ToString());
			file.Write(",");

			// The list is rebuilt item by item, with '|' inserted before every item after the
			// first. So [101, 102] becomes "101|102", and an empty list leaves an empty cell that
			// SetData reads back as an empty list.
			sWriteString = string.Empty;

			foreach(uint obj in element.Value.SkillTID)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(uint obj in element.Value.DefenceSkillTID)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			{
				bool bEscapeChar = element.Value.Icon.Contains("\"");
				bEscapeChar |= element.Value.Icon.Contains(",");
				bEscapeChar |= element.Value.Icon.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Value.Icon);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			file.Write(element.Value.BaseMapTID.ToString());
			file.Write(",");

			file.Write(element.Value.PVPMapTID.ToString());
			file.Write(",");

			file.Write(element.Value.HeroTID.ToString());
			file.Write(",");

			file.Write(element.Value.Trophy.ToString());
			file.Write(",");

			file.Write(element.Value.Cash.ToString());
			file.Write(",");

			sWriteString = string.Empty;

			foreach(ulong obj in element.Value.Money)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(ulong obj in element.Value.Rune)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(uint obj in element.Value.OccupationTid)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			// The last cell ends the line with CRLF instead of a comma.
			file.Write(sWriteString);
			file.Write("\r\n");
		}

		file.Close();
	}

	public void SaveCSV(string path, uint tid, List<TableRaceData> listTbl)
	{
		// Same as the four-argument overload, using Encoding.Default.
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	public void SaveCSV(string path, uint tid, List<TableRaceData> listTbl, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}

		// tid only names the file, so tid 3 gives TableRace_3.csv; the records written are those
		// in listTbl, not _dicData.
		string fileName = string.Format("{0}/TableRace_{1}.csv", path, tid);

		SimpleCSVWriter file = new SimpleCSVWriter(fileName, false, encoding);

		string sWriteString;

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


		// Each listed record uses the same fifteen-cell layout and quoting as the whole-table
		// save.
		foreach(TableRaceData element in listTbl)
		{
			//-------------------------------------------------------------
			file.Write(element.TID.ToString());
			file.Write(",");

			{
				bool bEscapeChar = element.Desc.Contains("\"");
				bEscapeChar |= element.Desc.Contains(",");
				bEscapeChar |= element.Desc.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Desc);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			{
				bool bEscapeChar = element.Name.Contains("\"");
				bEscapeChar |= element.Name.Contains(",");
				bEscapeChar |= element.Name.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Name);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			file.Write(element.Type.ToString());
			file.Write(",");

			sWriteString = string.Empty;

			foreach(uint obj in element.SkillTID)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(uint obj in element.DefenceSkillTID)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			{
				bool bEscapeChar = element.Icon.Contains("\"");
				bEscapeChar |= element.Icon.Contains(",");
				bEscapeChar |= element.Icon.Contains("'");

				if (bEscapeChar)
				{
					file.Write("\"");
				}

				file.Write(element.Icon);

				if (bEscapeChar)
				{
					file.Write("\"");
				}
			}
			file.Write(",");

			file.Write(element.BaseMapTID.ToString());
			file.Write(",");

			file.Write(element.PVPMapTID.ToString());
			file.Write(",");

			file.Write(element.HeroTID.ToString());
			file.Write(",");

			file.Write(element.Trophy.ToString());
			file.Write(",");

			file.Write(element.Cash.ToString());
			file.Write(",");

			sWriteString = string.Empty;

			foreach(ulong obj in element.Money)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(ulong obj in element.Rune)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write(",");

			sWriteString = string.Empty;

			foreach(uint obj in element.OccupationTid)
			{
				if (string.IsNullOrEmpty(sWriteString))
				{
					sWriteString = obj.ToString();
				}
				else
				{
					sWriteString = sWriteString + "|" + obj.ToString();
				}
			}

			file.Write(sWriteString);
			file.Write("\r\n");
		}

		file.Close();
	}

	/// <summary>
	/// Counts distinct TIDs kept by SetData, not input rows.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
