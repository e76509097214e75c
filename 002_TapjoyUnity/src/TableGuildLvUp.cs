using System;
using System.Collections.Generic;

public class TableGuildLvUpData 
{
	public byte TID;
	public int PointMax;
	public byte MemberMaxCnt;

	public TableGuildLvUpData () {}
}

public class TableGuildLvUp : TableBase {
	public Dictionary<byte, TableGuildLvUpData> _dicData = new Dictionary<byte, TableGuildLvUpData>();
	public TableGuildLvUp( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ) {
	}

	public TableGuildLvUp( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ) {
	}

	public override void SetData() {
		for ( int ix = 4; ix < this._alistString.Count; ix++ ) {
			var _Queue = this._alistString[ix] as System.Collections.Queue;
			TableGuildLvUpData _data =  new TableGuildLvUpData ();
			string _Token2;
			_Token2 = (string)_Queue.Dequeue();
			_data.TID = ( _Token2.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token2);
			string _Token3;
			_Token3 = (string)_Queue.Dequeue();
			_data.PointMax = ( _Token3.Length == 0 ) ? Convert.ToInt32(0) : Convert.ToInt32(_Token3);
			string _Token4;
			_Token4 = (string)_Queue.Dequeue();
			_data.MemberMaxCnt = ( _Token4.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token4);

			if ( this._dicData.ContainsKey( _data.TID ) ) {
#if _DATADEBUG
				XDebug.Log("byte Dupl: " + ix);
#endif
			} else {
				this._dicData.Add(_data.TID, _data );
			}
		}
	}

	public TableGuildLvUpData Get(byte tid ) {
		TableGuildLvUpData _data;
		this._dicData.TryGetValue(tid, out _data );
		
		return _data;
	}
	public Dictionary<byte, TableGuildLvUpData>.Enumerator GetEnumerator() {
		return this._dicData.GetEnumerator();
	}

	public void SaveCSV(string path ) {
		SaveCSV (path, System.Text.Encoding.Default );
	}

	public void SaveCSV(string path, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildLvUp.csv", path );
		SimpleCSVWriter Data = new SimpleCSVWriter(file, false, encoding  );
			
		for ( byte i = 0; i < 4; i++ ) {
			var colums = this._arrContext[i];
			for ( int ix = 0; ix < (colums.Length-1); ix++ ) {
				var hasComma = ((string)colums.GetValue(ix)).Contains("\"");
				hasComma |=  ((string)colums.GetValue(ix)).Contains(",");
				hasComma |=  ((string)colums.GetValue(ix)).Contains("'");			
				if ( hasComma ) Data.Write("\"");
				Data.Write( (string)colums.GetValue(ix) );
				if ( hasComma ) Data.Write("\"");	
				Data.Write(",");
			} 
			Data.Write( (string)colums.GetValue(colums.Length-1) );
			Data.Write("\r\n");
		}

		foreach ( var kvp in this._dicData ) {
			Data.Write( kvp.Value.TID.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.PointMax.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.MemberMaxCnt.ToString() );
			Data.Write("\r\n");
		}
		Data.Close();
	}
	public void SaveCSV(string path, byte tid, List<TableGuildLvUpData> listTbl ) {
		SaveCSV (path, tid, listTbl, System.Text.Encoding.Default );
	}
	
	public void SaveCSV(string path, byte tid, List<TableGuildLvUpData> listTbl, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildLvUp_{1}.csv", path, tid );
		SimpleCSVWriter Data = new SimpleCSVWriter(file, false, encoding  );
		
		for ( byte i = 0; i < 4; i++ ) {
			var colums = this._arrContext[i];
			for ( int ix = 0; ix < (colums.Length-1); ix++ ) {
				var hasComma = ((string)colums.GetValue(ix)).Contains("\"");
				hasComma |=  ((string)colums.GetValue(ix)).Contains(",");
				hasComma |=  ((string)colums.GetValue(ix)).Contains("'");			
				if ( hasComma ) Data.Write("\"");
				Data.Write( (string)colums.GetValue(ix) );
				if ( hasComma ) Data.Write("\"");	
				Data.Write(",");
			} 
			Data.Write( (string)colums.GetValue(colums.Length-1) );
			Data.Write("\r\n");
		}

		foreach ( var table in listTbl ) {
			Data.Write( table.TID.ToString() );
			Data.Write(",");
			Data.Write( table.PointMax.ToString() );
			Data.Write(",");
			Data.Write( table.MemberMaxCnt.ToString() );
			Data.Write("\r\n");
		}
		Data.Close();
	}


	public int Count() {
		return this._dicData.Count;
	}
}
