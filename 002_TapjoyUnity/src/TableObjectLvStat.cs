/*
 * Parses rows of a text table into TableObjectLvStatData records keyed by TID, and can write them
 * back out as CSV. SetData walks _alistString, where each row is a Queue of cell strings. It skips
 * the first four rows and dequeues the cells in a fixed column order. The read order in SetData
 * and the write order in both SaveCSV overloads must therefore stay in step. Get, GetEnumerator
 * and Count only read _dicData, so they see records only after SetData has run. The SaveCSV
 * overloads first copy four lines from _arrContext, then write one line per record, joining list
 * columns with '|'.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds one parsed record per distinct TID; when a later row carries a TID that is already
/// present, that row is dropped.
/// </summary>
public class TableObjectLvStat : TableBase
{
    /// <summary>
    /// Filled only by SetData. The field is public, so callers can read or change it directly, and
    /// Get, Count, GetEnumerator and SaveCSV(path) all reflect such changes.
    /// </summary>
    public Dictionary<uint, TableObjectLvStatData> _dicData = new Dictionary<uint, TableObjectLvStatData>();
    
    #region Ctor & Dtor

    /// <summary>
    /// 생성자. 외부에서 호출하지 않는다.
    /// </summary>
    /// <param name="filename"></param>
    public TableObjectLvStat(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
	{
	}
    /// <summary>
    /// 생성자. 외부에서 호출하지 않는다.
    /// </summary>
    public TableObjectLvStat(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Builds one record per row, from index 4 onward. Each row's queue is consumed cell by cell,
    /// so the sequence of Dequeue calls is the column order: 35 cells, from TID through
    /// ReqAncientItem. A row with fewer cells makes Dequeue throw InvalidOperationException partway
    /// through the load. Extra cells are left unread.
    /// </summary>
    public override void SetData()
    {
        // Entries 0 to 3 of _alistString are never turned into records; the SaveCSV overloads
        // write four leading lines of their own from _arrContext.
        for (int index = 4; index < _alistString.Count; index++ )
        {
            // The queue is non-generic, so each dequeued object is cast to string before it is
            // parsed.
            Queue _queue = (Queue)_alistString[index];

            TableObjectLvStatData _data = new TableObjectLvStatData();
            string recvString;
			
			recvString = (string)_queue.Dequeue();
			// An empty cell maps to 0. Any other text goes through Convert.ToUInt32, which throws
			// FormatException for non-numeric text and OverflowException for negatives or values
			// above uint.MaxValue, and either exception aborts the rest of the load. An empty TID
			// cell yields key 0 like any other value.
			_data.TID = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			// Desc is taken verbatim, empty text included; SaveCSV wraps it in double quotes when
			// it contains a double quote, comma or apostrophe.
			_data.Desc = recvString;

			recvString = (string)_queue.Dequeue();
			// Byte column with the same empty-means-0 rule; text such as 300 or -1 throws
			// OverflowException because it falls outside 0 to 255. LimitLevel and ReqWorker follow
			// the same rule.
			_data.LEVEL_STAT = (recvString.Length == 0) ? Convert.ToByte( 0 ) : Convert.ToByte( recvString );

			recvString = (string)_queue.Dequeue();
			// The int columns from HP through SightDeg accept negative text such as -5, unlike the
			// unsigned columns.
			_data.HP = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.MP = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Atk = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.SAtk = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Def = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.AS = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.MinRange = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.MaxRange = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Sight = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Speed = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.SightDeg = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			// List cell holding '|'-separated numbers. Empty pieces are skipped, so an empty cell
			// gives an empty list and "100||250|" gives [100, 250] in cell order. Each piece must
			// parse on its own, so one bad piece throws.
			string[] recvStringArray1 = recvString.Split('|');
            foreach( var s in recvStringArray1 )
            {
                if (s.Length == 0)
                    continue ;
                // Money-style lists parse each piece as ulong; a negative piece throws
                // OverflowException.
                _data.ReqMoney.Add( Convert.ToUInt64( s ) );
            }

			recvString = (string)_queue.Dequeue();
			_data.ReqCash = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray2 = recvString.Split('|');
            foreach( var s in recvStringArray2 )
            {
                if (s.Length == 0)
                    continue ;
                _data.UnitUpgradeMoney.Add( Convert.ToUInt64( s ) );
            }

			recvString = (string)_queue.Dequeue();
			_data.BuildTime = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.UpgradeTime = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.LimitLevel = (recvString.Length == 0) ? Convert.ToByte( 0 ) : Convert.ToByte( recvString );

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray3 = recvString.Split('|');
            foreach( var s in recvStringArray3 )
            {
                if (s.Length == 0)
                    continue ;
                _data.MoneyCapacity.Add( Convert.ToUInt64( s ) );
            }

			recvString = (string)_queue.Dequeue();
			_data.Capacity = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Output = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.ShapeTID = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Exp = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.Weight = (recvString.Length == 0) ? Convert.ToInt32( 0 ) : Convert.ToInt32( recvString );

			recvString = (string)_queue.Dequeue();
			_data.ReqWorker = (recvString.Length == 0) ? Convert.ToByte( 0 ) : Convert.ToByte( recvString );

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray4 = recvString.Split('|');
            foreach( var s in recvStringArray4 )
            {
                if (s.Length == 0)
                    continue ;
                // RandomBox, SpawnTID and StructureSpawnTID entries are parsed as uint, not ulong,
                // so a piece above uint.MaxValue throws OverflowException here.
                _data.RandomBox.Add( Convert.ToUInt32( s ) );
            }

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray5 = recvString.Split('|');
            foreach( var s in recvStringArray5 )
            {
                if (s.Length == 0)
                    continue ;
                _data.SpawnTID.Add( Convert.ToUInt32( s ) );
            }

			recvString = (string)_queue.Dequeue();
			_data.RewardMailTID = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			// MaxWorker is a ushort, so any text above 65535 throws OverflowException.
			_data.MaxWorker = (recvString.Length == 0) ? Convert.ToUInt16( 0 ) : Convert.ToUInt16( recvString );

			recvString = (string)_queue.Dequeue();
			_data.ExtinctTime = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray6 = recvString.Split('|');
            foreach( var s in recvStringArray6 )
            {
                if (s.Length == 0)
                    continue ;
                _data.StructureSpawnTID.Add( Convert.ToUInt32( s ) );
            }

			recvString = (string)_queue.Dequeue();
			_data.ReqRune = (recvString.Length == 0) ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( recvString );

			recvString = (string)_queue.Dequeue();
			string[] recvStringArray7 = recvString.Split('|');
            foreach( var s in recvStringArray7 )
            {
                if (s.Length == 0)
                    continue ;
                _data.ReqAncientItem.Add( Convert.ToUInt64( s ) );
            }
             

            // First row wins. A later row with the same TID has already been parsed in full, so
            // its bad cells still throw, and is then discarded without notice. The ContainsKey
            // check keeps Add from throwing ArgumentException on a duplicate key.
            if (_dicData.ContainsKey(_data.TID) == false)
                _dicData.Add(_data.TID, _data);

        }
    }

    /// <summary>
    /// Returns the record for tid. When no row had that TID, TryGetValue leaves _data at its
    /// default and that default is returned, so a miss shows up only in the returned value.
    /// </summary>
    public TableObjectLvStatData Get(uint tid)
    {
        TableObjectLvStatData _data;
        _dicData.TryGetValue(tid, out _data);
        return _data;
    }
    
    /// <summary>
    /// A public GetEnumerator lets callers write foreach directly over a TableObjectLvStat
    /// instance, getting KeyValuePair&lt;uint, TableObjectLvStatData&gt; items. As with any
    /// Dictionary enumerator, changing _dicData during the loop makes the next MoveNext throw
    /// InvalidOperationException.
    /// </summary>
    public Dictionary<uint, TableObjectLvStatData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

    #region Unity Editor에서 Debug용
    /// <summary>
    /// Encoding.Default depends on the runtime and platform, so the bytes written can differ
    /// between machines; the two-argument overload fixes the encoding.
    /// </summary>
    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }
    /// <summary>
    /// Writes the whole table to &lt;path&gt;/TableObjectLvStat.csv. The output is four lines
    /// copied from _arrContext, then one line per record in _dicData, with the columns in exactly
    /// the order SetData dequeues them.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        // Directory.CreateDirectory also creates any missing parent directories of path.
        if( System.IO.Directory.Exists( path ) == false ) System.IO.Directory.CreateDirectory( path );

        string filepath = string.Format( "{0}/TableObjectLvStat.csv", path );
        SimpleCSVWriter writer = new SimpleCSVWriter(filepath, false, encoding );

		// Copies _arrContext[0] to [3] as four lines. Every cell except the last is wrapped in
		// double quotes when it contains a double quote, comma or apostrophe, so a cell a,b is
		// written as "a,b". Cells are comma-separated.
		for (byte iii = 0; iii < 4; ++iii)
		{
			Array array = _arrContext[iii];
			for (int jjj = 0; jjj < array.Length - 1; ++jjj)
			{
				bool isNeedDoubleQuot = ((string)array.GetValue(jjj)).Contains("\"");
				isNeedDoubleQuot |= ((string)array.GetValue(jjj)).Contains(",");
				isNeedDoubleQuot |= ((string)array.GetValue(jjj)).Contains("'");
				if (isNeedDoubleQuot == true) writer.Write("\"");
				writer.Write((string)array.GetValue(jjj));
				if (isNeedDoubleQuot == true) writer.Write("\"");
			 
				writer.Write(",");
			}
			// The last cell of each context line is written as is and followed by CRLF.
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

        // Dictionary enumeration order is not guaranteed to follow TID order, so the data lines
        // need not come out sorted.
        foreach (KeyValuePair<uint, TableObjectLvStatData> pair in _dicData)
        {
            writer.Write(pair.Value.TID.ToString());
            writer.Write(",");
            // Desc uses the same quoting test as the context cells; it is the only text column in
            // a data line.
            bool isNeedDoubleQuot = pair.Value.Desc.ToString().Contains("\"");
            isNeedDoubleQuot |= pair.Value.Desc.ToString().Contains(",");
            isNeedDoubleQuot |= pair.Value.Desc.ToString().Contains("'");
            if (isNeedDoubleQuot == true) writer.Write("\"");
            writer.Write(pair.Value.Desc.ToString());
            if (isNeedDoubleQuot == true) writer.Write("\"");
            writer.Write(",");
            writer.Write(pair.Value.LEVEL_STAT.ToString());
            writer.Write(",");
            writer.Write(pair.Value.HP.ToString());
            writer.Write(",");
            writer.Write(pair.Value.MP.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Atk.ToString());
            writer.Write(",");
            writer.Write(pair.Value.SAtk.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Def.ToString());
            writer.Write(",");
            writer.Write(pair.Value.AS.ToString());
            writer.Write(",");
            writer.Write(pair.Value.MinRange.ToString());
            writer.Write(",");
            writer.Write(pair.Value.MaxRange.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Sight.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Speed.ToString());
            writer.Write(",");
            writer.Write(pair.Value.SightDeg.ToString());
            writer.Write(",");

			// Each list column is rebuilt as '|'-joined text, the inverse of the split in SetData:
			// [100, 250] becomes 100|250, and an empty list gives an empty field, which SetData
			// reads back as an empty list. The Length == 0 test puts a separator before every
			// element except the first.
			StringBuilder sbconcat1 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.ReqMoney.Count; ++jjj)
			{
                var element = pair.Value.ReqMoney[jjj];
				if (sbconcat1.Length == 0) sbconcat1.Append(element.ToString());
				else sbconcat1.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat1.ToString());
			writer.Write(",");

            writer.Write(pair.Value.ReqCash.ToString());
            writer.Write(",");

			StringBuilder sbconcat2 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.UnitUpgradeMoney.Count; ++jjj)
			{
                var element = pair.Value.UnitUpgradeMoney[jjj];
				if (sbconcat2.Length == 0) sbconcat2.Append(element.ToString());
				else sbconcat2.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat2.ToString());
			writer.Write(",");

            writer.Write(pair.Value.BuildTime.ToString());
            writer.Write(",");
            writer.Write(pair.Value.UpgradeTime.ToString());
            writer.Write(",");
            writer.Write(pair.Value.LimitLevel.ToString());
            writer.Write(",");

			StringBuilder sbconcat3 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.MoneyCapacity.Count; ++jjj)
			{
                var element = pair.Value.MoneyCapacity[jjj];
				if (sbconcat3.Length == 0) sbconcat3.Append(element.ToString());
				else sbconcat3.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat3.ToString());
			writer.Write(",");

            writer.Write(pair.Value.Capacity.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Output.ToString());
            writer.Write(",");
            writer.Write(pair.Value.ShapeTID.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Exp.ToString());
            writer.Write(",");
            writer.Write(pair.Value.Weight.ToString());
            writer.Write(",");
            writer.Write(pair.Value.ReqWorker.ToString());
            writer.Write(",");

			StringBuilder sbconcat5 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.RandomBox.Count; ++jjj)
			{
                var element = pair.Value.RandomBox[jjj];
				if (sbconcat5.Length == 0) sbconcat5.Append(element.ToString());
				else sbconcat5.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat5.ToString());
			writer.Write(",");

			StringBuilder sbconcat6 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.SpawnTID.Count; ++jjj)
			{
                var element = pair.Value.SpawnTID[jjj];
				if (sbconcat6.Length == 0) sbconcat6.Append(element.ToString());
				else sbconcat6.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat6.ToString());
			writer.Write(",");

            writer.Write(pair.Value.RewardMailTID.ToString());
            writer.Write(",");
            writer.Write(pair.Value.MaxWorker.ToString());
            writer.Write(",");
            writer.Write(pair.Value.ExtinctTime.ToString());
            writer.Write(",");

			StringBuilder sbconcat7 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.StructureSpawnTID.Count; ++jjj)
			{
                var element = pair.Value.StructureSpawnTID[jjj];
				if (sbconcat7.Length == 0) sbconcat7.Append(element.ToString());
				else sbconcat7.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat7.ToString());
			writer.Write(",");

            writer.Write(pair.Value.ReqRune.ToString());
            writer.Write(",");

			StringBuilder sbconcat8 = new StringBuilder();
			for (int jjj = 0; jjj < pair.Value.ReqAncientItem.Count; ++jjj)
			{
                var element = pair.Value.ReqAncientItem[jjj];
				if (sbconcat8.Length == 0) sbconcat8.Append(element.ToString());
				else sbconcat8.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat8.ToString());
			// ReqAncientItem is the last column, so the line ends with CRLF instead of a comma.
			writer.Write("\r\n");
        }

        writer.Close();
    }
    /// <summary>
    /// Uses the same Encoding.Default fallback as SaveCSV(path).
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectLvStatData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes a caller-supplied list instead of _dicData, to
    /// &lt;path&gt;/TableObjectLvStat_&lt;tid&gt;.csv; tid 1001, for example, gives
    /// TableObjectLvStat_1001.csv. The tid only names the file: rows are not filtered by it. Rows
    /// are written in list order, duplicates included. The context lines and column layout match
    /// SaveCSV(path, encoding).
    /// </summary>
    public void SaveCSV(string path, uint tid, List<TableObjectLvStatData> listTbl, System.Text.Encoding encoding)
    {
        if( System.IO.Directory.Exists( path ) == false ) System.IO.Directory.CreateDirectory( path );

        string filepath = string.Format( "{0}/TableObjectLvStat_{1}.csv", path, tid );
        SimpleCSVWriter writer = new SimpleCSVWriter(filepath, false, encoding );

		for (byte iii = 0; iii < 4; ++iii)
		{
			Array array = _arrContext[iii];
			for (int jjj = 0; jjj < array.Length - 1; ++jjj)
			{
				bool isNeedDoubleQuot = ((string)array.GetValue(jjj)).Contains("\"");
				isNeedDoubleQuot |= ((string)array.GetValue(jjj)).Contains(",");
				isNeedDoubleQuot |= ((string)array.GetValue(jjj)).Contains("'");
				if (isNeedDoubleQuot == true) writer.Write("\"");
				writer.Write((string)array.GetValue(jjj));
				if (isNeedDoubleQuot == true) writer.Write("\"");
			 
				writer.Write(",");
			}
			writer.Write((string)array.GetValue(array.Length - 1));
			writer.Write("\r\n");
		}

        foreach (TableObjectLvStatData _data in listTbl)
        {
            writer.Write(_data.TID.ToString());
            writer.Write(",");
            bool isNeedDoubleQuot = _data.Desc.ToString().Contains("\"");
            isNeedDoubleQuot |= _data.Desc.ToString().Contains(",");
            isNeedDoubleQuot |= _data.Desc.ToString().Contains("'");
            if (isNeedDoubleQuot == true) writer.Write("\"");
            writer.Write(_data.Desc.ToString());
            if (isNeedDoubleQuot == true) writer.Write("\"");
            writer.Write(",");
            writer.Write(_data.LEVEL_STAT.ToString());
            writer.Write(",");
            writer.Write(_data.HP.ToString());
            writer.Write(",");
            writer.Write(_data.MP.ToString());
            writer.Write(",");
            writer.Write(_data.Atk.ToString());
            writer.Write(",");
            writer.Write(_data.SAtk.ToString());
            writer.Write(",");
            writer.Write(_data.Def.ToString());
            writer.Write(",");
            writer.Write(_data.AS.ToString());
            writer.Write(",");
            writer.Write(_data.MinRange.ToString());
            writer.Write(",");
            writer.Write(_data.MaxRange.ToString());
            writer.Write(",");
            writer.Write(_data.Sight.ToString());
            writer.Write(",");
            writer.Write(_data.Speed.ToString());
            writer.Write(",");
            writer.Write(_data.SightDeg.ToString());
            writer.Write(",");

			StringBuilder sbconcat1 = new StringBuilder();
			for (int jjj = 0; jjj < _data.ReqMoney.Count; ++jjj)
			{
                var element = _data.ReqMoney[jjj];
				if (sbconcat1.Length == 0) sbconcat1.Append(element.ToString());
				else sbconcat1.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat1.ToString());
			writer.Write(",");

            writer.Write(_data.ReqCash.ToString());
            writer.Write(",");

			StringBuilder sbconcat2 = new StringBuilder();
			for (int jjj = 0; jjj < _data.UnitUpgradeMoney.Count; ++jjj)
			{
                var element = _data.UnitUpgradeMoney[jjj];
				if (sbconcat2.Length == 0) sbconcat2.Append(element.ToString());
				else sbconcat2.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat2.ToString());
			writer.Write(",");

            writer.Write(_data.BuildTime.ToString());
            writer.Write(",");
            writer.Write(_data.UpgradeTime.ToString());
            writer.Write(",");
            writer.Write(_data.LimitLevel.ToString());
            writer.Write(",");

			StringBuilder sbconcat3 = new StringBuilder();
			for (int jjj = 0; jjj < _data.MoneyCapacity.Count; ++jjj)
			{
                var element = _data.MoneyCapacity[jjj];
				if (sbconcat3.Length == 0) sbconcat3.Append(element.ToString());
				else sbconcat3.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat3.ToString());
			writer.Write(",");

            writer.Write(_data.Capacity.ToString());
            writer.Write(",");
            writer.Write(_data.Output.ToString());
            writer.Write(",");
            writer.Write(_data.ShapeTID.ToString());
            writer.Write(",");
            writer.Write(_data.Exp.ToString());
            writer.Write(",");
            writer.Write(_data.Weight.ToString());
            writer.Write(",");
            writer.Write(_data.ReqWorker.ToString());
            writer.Write(",");

			StringBuilder sbconcat5 = new StringBuilder();
			for (int jjj = 0; jjj < _data.RandomBox.Count; ++jjj)
			{
                var element = _data.RandomBox[jjj];
				if (sbconcat5.Length == 0) sbconcat5.Append(element.ToString());
				else sbconcat5.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat5.ToString());
			writer.Write(",");

			StringBuilder sbconcat6 = new StringBuilder();
			for (int jjj = 0; jjj < _data.SpawnTID.Count; ++jjj)
			{
                var element = _data.SpawnTID[jjj];
				if (sbconcat6.Length == 0) sbconcat6.Append(element.ToString());
				else sbconcat6.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat6.ToString());
			writer.Write(",");

            writer.Write(_data.RewardMailTID.ToString());
            writer.Write(",");
            writer.Write(_data.MaxWorker.ToString());
            writer.Write(",");
            writer.Write(_data.ExtinctTime.ToString());
            writer.Write(",");

			StringBuilder sbconcat7 = new StringBuilder();
			for (int jjj = 0; jjj < _data.StructureSpawnTID.Count; ++jjj)
			{
                var element = _data.StructureSpawnTID[jjj];
				if (sbconcat7.Length == 0) sbconcat7.Append(element.ToString());
				else sbconcat7.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat7.ToString());
			writer.Write(",");

            writer.Write(_data.ReqRune.ToString());
            writer.Write(",");

			StringBuilder sbconcat8 = new StringBuilder();
			for (int jjj = 0; jjj < _data.ReqAncientItem.Count; ++jjj)
			{
                var element = _data.ReqAncientItem[jjj];
				if (sbconcat8.Length == 0) sbconcat8.Append(element.ToString());
				else sbconcat8.Append(string.Format("|{0}", element));
			}
			writer.Write(sbconcat8.ToString());
			writer.Write("\r\n");
        }

        writer.Close();
    }

    #endregion // Unity Editor에서 Debug용
    /// <summary>
    /// Counts distinct TIDs, so rows dropped as duplicates in SetData are not included; the count
    /// is 0 until SetData has added anything.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }

    #endregion // Ctor & Dtor
}
