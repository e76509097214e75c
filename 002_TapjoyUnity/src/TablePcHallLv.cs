/*
 * Parses a small table into TablePcHallLvData records keyed by a byte TID and can dump them to
 * CSV. SetData skips the first four entries of _alistString and dequeues five cells per row in
 * column order. Get, GetEnumerator and Count read the resulting _dicData. Both SaveCSV overloads
 * write four _arrContext lines, then one line per record in that same column order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

#region Table Data
/// <summary>
/// One table row; SetData fills the five fields in declaration order, which is also the CSV column
/// order used by SaveCSV.
/// </summary>
public class TablePcHallLvData
{
	/// <summary>
	/// Key of TablePcHallLv._dicData; as a byte it allows at most 256 distinct keys, 0 to 255.
	/// </summary>
	public byte TID;
	public byte HeroRequestCntMax;
	public ulong PvPDefRewardGold;
	public ulong PvPDefRewardWood;
	public ulong PvPDefRewardStone;
}
#endregion // Table Data

public class TablePcHallLv : TableBase
{
	/// <summary>
	/// Keyed by the byte TID; only the first row seen for each TID is kept.
	/// </summary>
	public Dictionary<byte, TablePcHallLvData> _dicData = new Dictionary<byte, TablePcHallLvData>();
	#region Ctor & Dtor

	/// <summary>
	/// 생성자. 외부에서 호출하지 않는다.
	/// </summary>
	/// <param name="filename"></param>
    public TablePcHallLv(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
	{
	}
    /// <summary>
    /// 생성자. 외부에서 호출하지 않는다.
    /// </summary>
    public TablePcHallLv(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Reads five cells per row from index 4 onward. An empty cell becomes 0, and any other text
    /// must parse. For TID and HeroRequestCntMax, a value above 255 or a negative one throws
    /// OverflowException. Non-numeric text throws FormatException, and a row with fewer than five
    /// cells makes Dequeue throw InvalidOperationException.
    /// </summary>
    public override void SetData()
    {
        for (int index = 4; index < _alistString.Count; index++ )
        {
            Queue _queue = (Queue)_alistString[index];

            TablePcHallLvData _data = new TablePcHallLvData();
            string recvString;
			
			recvString = (string)_queue.Dequeue();
			_data.TID = (recvString.Length == 0) ? Convert.ToByte( 0 ) : Convert.ToByte( recvString );

			recvString = (string)_queue.Dequeue();
			_data.HeroRequestCntMax = (recvString.Length == 0) ? Convert.ToByte( 0 ) : Convert.ToByte( recvString );

			recvString = (string)_queue.Dequeue();
			// The three reward columns are ulong, so negative text throws OverflowException.
			_data.PvPDefRewardGold = (recvString.Length == 0) ? Convert.ToUInt64( 0 ) : Convert.ToUInt64( recvString );

			recvString = (string)_queue.Dequeue();
			_data.PvPDefRewardWood = (recvString.Length == 0) ? Convert.ToUInt64( 0 ) : Convert.ToUInt64( recvString );

			recvString = (string)_queue.Dequeue();
			_data.PvPDefRewardStone = (recvString.Length == 0) ? Convert.ToUInt64( 0 ) : Convert.ToUInt64( recvString );
             

            // A later row with a TID already present is dropped silently; ContainsKey keeps Add
            // from throwing on the duplicate.
            if (_dicData.ContainsKey(_data.TID) == false)
                _dicData.Add(_data.TID, _data);

        }
    }

    /// <summary>
    /// TablePcHallLvData is a class, so this returns null when tid is absent, because TryGetValue
    /// leaves _data at its default.
    /// </summary>
    public TablePcHallLvData Get(byte tid)
    {
        TablePcHallLvData _data;
        _dicData.TryGetValue(tid, out _data);
        return _data;
    }
    
    /// <summary>
    /// Lets callers foreach directly over a TablePcHallLv instance; modifying _dicData during the
    /// loop makes the enumerator throw InvalidOperationException.
    /// </summary>
    public Dictionary<byte, TablePcHallLvData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

    #region Unity Editor에서 Debug용
    public void SaveCSV(string path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }
    /// <summary>
    /// Writes &lt;path&gt;/TablePcHallLv.csv: the four _arrContext lines, with cells quoted when
    /// they contain a double quote, comma or apostrophe, then per record TID, HeroRequestCntMax and
    /// the three rewards, comma-separated and CRLF-terminated, in dictionary enumeration order.
    /// </summary>
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        if( System.IO.Directory.Exists( path ) == false ) System.IO.Directory.CreateDirectory( path );

        string filepath = string.Format( "{0}/TablePcHallLv.csv", path );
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

        foreach (KeyValuePair<byte, TablePcHallLvData> pair in _dicData)
        {
            writer.Write(pair.Value.TID.ToString());
            writer.Write(",");
            writer.Write(pair.Value.HeroRequestCntMax.ToString());
            writer.Write(",");
            writer.Write(pair.Value.PvPDefRewardGold.ToString());
            writer.Write(",");
            writer.Write(pair.Value.PvPDefRewardWood.ToString());
            writer.Write(",");
            writer.Write(pair.Value.PvPDefRewardStone.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }
    public void SaveCSV(string path, byte tid, List<TablePcHallLvData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// The tid only goes into the file name; 3, for example, gives TablePcHallLv_3.csv. Every entry
    /// of listTbl is written in list order, whatever its own TID.
    /// </summary>
    public void SaveCSV(string path, byte tid, List<TablePcHallLvData> listTbl, System.Text.Encoding encoding)
    {
        if( System.IO.Directory.Exists( path ) == false ) System.IO.Directory.CreateDirectory( path );

        string filepath = string.Format( "{0}/TablePcHallLv_{1}.csv", path, tid );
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

        foreach (TablePcHallLvData _data in listTbl)
        {
            writer.Write(_data.TID.ToString());
            writer.Write(",");
            writer.Write(_data.HeroRequestCntMax.ToString());
            writer.Write(",");
            writer.Write(_data.PvPDefRewardGold.ToString());
            writer.Write(",");
            writer.Write(_data.PvPDefRewardWood.ToString());
            writer.Write(",");
            writer.Write(_data.PvPDefRewardStone.ToString());
            writer.Write("\r\n");
        }

        writer.Close();
    }

    #endregion // Unity Editor에서 Debug용
    /// <summary>
    /// The number of distinct TIDs loaded, at most 256 because the key is a byte.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }

    #endregion // Ctor & Dtor
}
