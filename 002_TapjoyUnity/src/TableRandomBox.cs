/*
 * Turns rows of a parsed table into typed records keyed by TID and writes them back out as CSV,
 * for random boxes, ranks and regions, plus a plain record type for rewards. Each table class
 * inherits from TableBase, which supplies the per-row cell queues in _alistString and the four
 * context rows in _arrContext; SetData reads both directly, so it must run after they are filled.
 * SetData skips the first four rows, dequeues each row's cells in a fixed column order and keeps
 * only the first record seen for each TID. Get and GetEnumerator read the resulting dictionary,
 * while every SaveCSV overload writes the four context rows first and then one line per record in
 * the same column order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;

public class TableRandomBox : TableBase
{
	/// <summary>
	/// Keyed by TID and filled only by SetData, which adds each TID once, so a later row with a TID
	/// already present never replaces the stored record; the full-table SaveCSV overloads write
	/// whatever it holds at call time.
	/// </summary>
	public Dictionary<uint, TableRandomBoxData> _dicData = new Dictionary<uint, TableRandomBoxData>();

	public TableRandomBox(string filename, Encoding _Encoding) : base(filename, _Encoding) { }
	public TableRandomBox(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding) { }

	/// <summary>
	/// Builds one TableRandomBoxData per data row by taking cells off the row's queue strictly in
	/// column order: TID, Desc, BoxType, then ten Reward/Rate pairs. The source column layout must
	/// match this sequence. A row with fewer than 23 cells makes Dequeue throw
	/// InvalidOperationException, and extra cells are left unread.
	/// </summary>
	public override void SetData()
	{
		// Starts at index 4 because rows 0 to 3 are not data rows; SaveCSV writes four context
		// rows back in their place.
		for(int index = 4; index < _alistString.Count; ++index)
		{
			Queue queue = (Queue)_alistString[index];
			TableRandomBoxData data = new TableRandomBoxData();
			string stemp = (string)queue.Dequeue();
			// An empty cell becomes 0 rather than an error; any other text goes through
			// Convert.ToUInt32, which throws FormatException for non-numeric text and
			// OverflowException outside 0 to 4294967295, for example "-1".
			data.TID = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			// Desc is stored as read, empty string included; SaveCSV later calls Contains on it,
			// so it has to stay non-null.
			data.Desc = (string)queue.Dequeue();
			stemp = (string)queue.Dequeue();
			// BoxType only accepts 0 to 255; a cell of "256" makes Convert.ToByte throw
			// OverflowException.
			data.BoxType = stemp.Length == 0 ? (byte)0 : Convert.ToByte(stemp);
			stemp = (string)queue.Dequeue();
			// Reward and rate cells are read as pairs in slot order 01 to 10; a blank pair loads
			// as Reward 0 and Rate 0.
			data.Reward_01 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_01 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_02 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_02 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_03 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_03 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_04 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_04 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_05 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_05 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_06 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_06 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_07 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_07 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_08 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_08 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_09 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_09 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Reward_10 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.Rate_10 = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			// Duplicate TIDs keep the first row and silently drop later ones; because blank TID
			// cells map to 0, several rows with no TID collapse into the single entry under key 0.
			if(_dicData.ContainsKey(data.TID))
				continue;

			_dicData.Add(data.TID, data);
		}
	}

	/// <summary>
	/// Returns null when tid is absent, since TryGetValue leaves data at the default for a
	/// reference type; callers need to check before use.
	/// </summary>
	public TableRandomBoxData Get(uint tid)
	{
		TableRandomBoxData data;

		_dicData.TryGetValue(tid, out data);

		return data;
	}

	/// <summary>
	/// Hands out the dictionary's own struct enumerator, so a foreach over the table yields
	/// KeyValuePair entries; changing _dicData during that loop makes the enumerator throw
	/// InvalidOperationException.
	/// </summary>
	public Dictionary<uint, TableRandomBoxData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	/// <summary>
	/// Uses Encoding.Default, which depends on platform and runtime, so files written under
	/// different defaults may not read back the same.
	/// </summary>
	public void SaveCSV(string path)
	{
		SaveCSV(path, Encoding.Default);
	}

	/// <summary>
	/// Writes the whole table to &lt;path&gt;/TableRandomBox.csv: first the four context rows, then
	/// one line per stored record in the dictionary's enumeration order, which is not a sort by
	/// TID. Every line ends in CRLF.
	/// </summary>
	public void SaveCSV(string path, Encoding encoding)
	{
		// Creates the folder, including missing parents, before opening the writer; path names a
		// directory, not the file.
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRandomBox.csv", path);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		// Context rows come from _arrContext[0] to [3]; each must be a non-empty array of strings,
		// since the last cell is read at Length - 1 and every cell is cast to string.
		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				// A cell is wrapped in double quotes when it holds a double quote, a comma or a
				// single quote, so a,b is written as "a,b"; the text inside is written unchanged.
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			// The last cell goes out as is, with no quote check and no trailing comma, and then
			// the line ends.
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		// Numeric fields are written with plain ToString; only Desc goes through the quote check.
		foreach(var data in _dicData)
		{
			writer.Write(data.Value.TID.ToString());
			writer.Write(",");
			isString = data.Value.Desc.Contains("\"");
			isString |= data.Value.Desc.Contains(",");
			isString |= data.Value.Desc.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Value.Desc);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.Value.BoxType.ToString());
			writer.Write(",");
			// Pairs go out in the same slot order SetData reads them, so each saved line lines up
			// with that dequeue sequence.
			writer.Write(data.Value.Reward_01.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_01.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_02.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_02.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_03.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_03.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_04.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_04.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_05.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_05.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_06.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_06.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_07.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_07.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_08.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_08.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_09.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_09.ToString());
			writer.Write(",");
			writer.Write(data.Value.Reward_10.ToString());
			writer.Write(",");
			writer.Write(data.Value.Rate_10.ToString());
			writer.Write("\r\n");
		}

		writer.Close();
	}

	/// <summary>
	/// Delegates with Encoding.Default, like SaveCSV(path).
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableRandomBoxData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	/// <summary>
	/// Writes listTbl, not _dicData, to &lt;path&gt;/TableRandomBox_&lt;tid&gt;.csv. tid only
	/// shapes the file name, so tid 7 gives TableRandomBox_7.csv. The list is written in its own
	/// order, without filtering by tid or removing duplicates.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableRandomBoxData> listTbl, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRandomBox_{1}.csv", path, tid);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		// The same four context rows as the full save come first, so both kinds of file share one
		// header.
		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		// Each element must be non-null with a non-null Desc, or the Write or Contains calls throw
		// NullReferenceException.
		foreach(var data in listTbl)
		{
			writer.Write(data.TID.ToString());
			writer.Write(",");
			isString = data.Desc.Contains("\"");
			isString |= data.Desc.Contains(",");
			isString |= data.Desc.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Desc);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.BoxType.ToString());
			writer.Write(",");
			writer.Write(data.Reward_01.ToString());
			writer.Write(",");
			writer.Write(data.Rate_01.ToString());
			writer.Write(",");
			writer.Write(data.Reward_02.ToString());
			writer.Write(",");
			writer.Write(data.Rate_02.ToString());
			writer.Write(",");
			writer.Write(data.Reward_03.ToString());
			writer.Write(",");
			writer.Write(data.Rate_03.ToString());
			writer.Write(",");
			writer.Write(data.Reward_04.ToString());
			writer.Write(",");
			writer.Write(data.Rate_04.ToString());
			writer.Write(",");
			writer.Write(data.Reward_05.ToString());
			writer.Write(",");
			writer.Write(data.Rate_05.ToString());
			writer.Write(",");
			writer.Write(data.Reward_06.ToString());
			writer.Write(",");
			writer.Write(data.Rate_06.ToString());
			writer.Write(",");
			writer.Write(data.Reward_07.ToString());
			writer.Write(",");
			writer.Write(data.Rate_07.ToString());
			writer.Write(",");
			writer.Write(data.Reward_08.ToString());
			writer.Write(",");
			writer.Write(data.Rate_08.ToString());
			writer.Write(",");
			writer.Write(data.Reward_09.ToString());
			writer.Write(",");
			writer.Write(data.Rate_09.ToString());
			writer.Write(",");
			writer.Write(data.Reward_10.ToString());
			writer.Write(",");
			writer.Write(data.Rate_10.ToString());
			writer.Write("\r\n");
		}

		writer.Close();
	}

	/// <summary>
	/// Counts distinct TIDs kept by SetData, not source rows, so duplicate and blank TIDs lower it.
	/// </summary>
	public int Count() { return _dicData.Count; }
}

/// <summary>
/// Holds one rank row; TID and Step are bytes, so their cells must be 0 to 255, while the trophy
/// fields are signed and may be negative.
/// </summary>
public class TableRankData
{
	public byte TID;
	public string Desc;
	public int TrophyMin;
	public int TrophyMax;
	public int TrophyDemote;
	public uint DailyReward;
	public string Icon;
	public byte Step;
}

public class TableRank : TableBase
{
	/// <summary>
	/// Keyed by a byte TID, so the table holds at most 256 ranks.
	/// </summary>
	public Dictionary<byte, TableRankData> _dicData = new Dictionary<byte, TableRankData>();

	public TableRank(string filename, Encoding _Encoding) : base(filename, _Encoding) { }
	public TableRank(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding) { }

	/// <summary>
	/// Reads eight cells per row in this order: TID, Desc, TrophyMin, TrophyMax, TrophyDemote,
	/// DailyReward, Icon, Step. A shorter row makes Dequeue throw InvalidOperationException.
	/// </summary>
	public override void SetData()
	{
		for(int index = 4; index < _alistString.Count; ++index)
		{
			Queue queue = (Queue)_alistString[index];
			TableRankData data = new TableRankData();
			string stemp = (string)queue.Dequeue();
			data.TID = stemp.Length == 0 ? (byte)0 : Convert.ToByte(stemp);
			data.Desc = (string)queue.Dequeue();
			stemp = (string)queue.Dequeue();
			// Trophy values use Convert.ToInt32, so "-5" is accepted while anything above
			// 2147483647 throws OverflowException.
			data.TrophyMin = stemp.Length == 0 ? 0 : Convert.ToInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.TrophyMax = stemp.Length == 0 ? 0 : Convert.ToInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.TrophyDemote = stemp.Length == 0 ? 0 : Convert.ToInt32(stemp);
			stemp = (string)queue.Dequeue();
			data.DailyReward = stemp.Length == 0 ? 0 : Convert.ToUInt32(stemp);
			// Icon, like Desc, is kept as raw text with no conversion, and an empty cell stays an
			// empty string.
			data.Icon = (string)queue.Dequeue();
			stemp = (string)queue.Dequeue();
			data.Step = stemp.Length == 0 ? (byte)0 : Convert.ToByte(stemp);
			// The first row per TID wins; blank TID cells all land on key 0.
			if(_dicData.ContainsKey(data.TID))
				continue;

			_dicData.Add(data.TID, data);
		}
	}

	/// <summary>
	/// Returns null for an unknown tid, the same as the other tables' Get.
	/// </summary>
	public TableRankData Get(byte tid)
	{
		TableRankData data;

		_dicData.TryGetValue(tid, out data);

		return data;
	}

	public Dictionary<byte, TableRankData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		SaveCSV(path, Encoding.Default);
	}

	/// <summary>
	/// Writes &lt;path&gt;/TableRank.csv with the same header and quoting rules as the other
	/// tables; Desc and Icon are the only fields checked for quoting.
	/// </summary>
	public void SaveCSV(string path, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRank.csv", path);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		// Record lines follow dictionary enumeration order, and Step closes each line with CRLF.
		foreach(var data in _dicData)
		{
			writer.Write(data.Value.TID.ToString());
			writer.Write(",");
			isString = data.Value.Desc.Contains("\"");
			isString |= data.Value.Desc.Contains(",");
			isString |= data.Value.Desc.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Value.Desc);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.Value.TrophyMin.ToString());
			writer.Write(",");
			writer.Write(data.Value.TrophyMax.ToString());
			writer.Write(",");
			writer.Write(data.Value.TrophyDemote.ToString());
			writer.Write(",");
			writer.Write(data.Value.DailyReward.ToString());
			writer.Write(",");
			isString = data.Value.Icon.Contains("\"");
			isString |= data.Value.Icon.Contains(",");
			isString |= data.Value.Icon.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Value.Icon);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.Value.Step.ToString());
			writer.Write("\r\n");
		}

		writer.Close();
	}

	public void SaveCSV(string path, byte tid, List<TableRankData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	/// <summary>
	/// tid only sets the file name TableRank_&lt;tid&gt;.csv; listTbl is written as given, in list
	/// order, and each element needs non-null Desc and Icon.
	/// </summary>
	public void SaveCSV(string path, byte tid, List<TableRankData> listTbl, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRank_{1}.csv", path, tid);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		foreach(var data in listTbl)
		{
			writer.Write(data.TID.ToString());
			writer.Write(",");
			isString = data.Desc.Contains("\"");
			isString |= data.Desc.Contains(",");
			isString |= data.Desc.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Desc);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.TrophyMin.ToString());
			writer.Write(",");
			writer.Write(data.TrophyMax.ToString());
			writer.Write(",");
			writer.Write(data.TrophyDemote.ToString());
			writer.Write(",");
			writer.Write(data.DailyReward.ToString());
			writer.Write(",");
			isString = data.Icon.Contains("\"");
			isString |= data.Icon.Contains(",");
			isString |= data.Icon.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Icon);
			if(isString)
				writer.Write("\"");
			writer.Write(",");
			writer.Write(data.Step.ToString());
			writer.Write("\r\n");
		}

		writer.Close();
	}

	/// <summary>
	/// Number of distinct rank TIDs kept by SetData.
	/// </summary>
	public int Count() { return _dicData.Count; }
}

/// <summary>
/// Two-column record; TID is a ushort, so it ranges from 0 to 65535.
/// </summary>
public class TableRegionData
{
	public ushort TID;
	public string RegionName;
}

public class TableRegion : TableBase
{
	public Dictionary<ushort, TableRegionData> _dicData = new Dictionary<ushort, TableRegionData>();

	public TableRegion(string filename, Encoding _Encoding) : base(filename, _Encoding) { }
	public TableRegion(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding) { }

	/// <summary>
	/// Each row needs two cells, TID then RegionName; any further cells stay in the queue unread.
	/// </summary>
	public override void SetData()
	{
		for(int index = 4; index < _alistString.Count; ++index)
		{
			Queue queue = (Queue)_alistString[index];
			TableRegionData data = new TableRegionData();
			string stemp = (string)queue.Dequeue();
			// Convert.ToUInt16 throws OverflowException above 65535, for example on "70000".
			data.TID = stemp.Length == 0 ? (ushort)0 : Convert.ToUInt16(stemp);
			data.RegionName = (string)queue.Dequeue();
			// A repeated TID keeps the earlier region name; blank TIDs share key 0.
			if(_dicData.ContainsKey(data.TID))
				continue;

			_dicData.Add(data.TID, data);
		}
	}

	/// <summary>
	/// Returns null when no region has this tid.
	/// </summary>
	public TableRegionData Get(ushort tid)
	{
		TableRegionData data;

		_dicData.TryGetValue(tid, out data);

		return data;
	}

	public Dictionary<ushort, TableRegionData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		SaveCSV(path, Encoding.Default);
	}

	/// <summary>
	/// RegionName is the last column, so each record line ends right after it with CRLF and no
	/// trailing comma.
	/// </summary>
	public void SaveCSV(string path, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRegion.csv", path);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		foreach(var data in _dicData)
		{
			writer.Write(data.Value.TID.ToString());
			writer.Write(",");
			isString = data.Value.RegionName.Contains("\"");
			isString |= data.Value.RegionName.Contains(",");
			isString |= data.Value.RegionName.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.Value.RegionName);
			if(isString)
				writer.Write("\"");
			writer.Write("\r\n");
		}

		writer.Close();
	}

	public void SaveCSV(string path, ushort tid, List<TableRegionData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	/// <summary>
	/// tid only sets the file name TableRegion_&lt;tid&gt;.csv; the list is written in its own
	/// order with no check against _dicData.
	/// </summary>
	public void SaveCSV(string path, ushort tid, List<TableRegionData> listTbl, Encoding encoding)
	{
		if(!Directory.Exists(path))
			Directory.CreateDirectory(path);

		string strPath = string.Format("{0}/TableRegion_{1}.csv", path, tid);
		SimpleCSVWriter writer = new SimpleCSVWriter(strPath, false, encoding);
		bool isString;

		for(byte context = 0; context < 4; ++context)
		{
			Array array = _arrContext[context];
			for(int index = 0; index < array.Length - 1; ++index)
			{
				isString = ((string)array.GetValue(index)).Contains("\"");
				isString |= ((string)array.GetValue(index)).Contains(",");
				isString |= ((string)array.GetValue(index)).Contains("'");
				if(isString)
					writer.Write("\"");
				writer.Write((string)array.GetValue(index));
				if(isString)
					writer.Write("\"");
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

		foreach(var data in listTbl)
		{
			writer.Write(data.TID.ToString());
			writer.Write(",");
			isString = data.RegionName.Contains("\"");
			isString |= data.RegionName.Contains(",");
			isString |= data.RegionName.Contains("'");
			if(isString)
				writer.Write("\"");
			writer.Write(data.RegionName);
			if(isString)
				writer.Write("\"");
			writer.Write("\r\n");
		}

		writer.Close();
	}

	/// <summary>
	/// Number of distinct region TIDs kept by SetData.
	/// </summary>
	public int Count() { return _dicData.Count; }
}

/// <summary>
/// Plain reward record with no methods; Gold, Wood and Stone are ulong and Exp, Medal and MedalRate
/// are signed int, unlike the other amounts, which are uint.
/// </summary>
public class TableRewardData
{
	public uint TID;
	public string Name;
	public uint Cash;
	public ulong Gold;
	public ulong Wood;
	public ulong Stone;
	public uint FireRune;
	public uint WaterRune;
	public uint WindRune;
	public uint EarthRune;
	public uint LightRune;
	public uint BattleStone;
	public int Exp;
	public int Medal;
	public int MedalRate;
	public uint HeroPiece;
	public uint HeroPieceCnt;
	public uint SageStone;
	public uint Elixir;
	public uint BurningStone;
	public uint Mercury;
	public uint BlessingWater;
}
