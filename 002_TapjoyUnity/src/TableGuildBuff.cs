using System;
using System.Collections.Generic;

public class TableGuildBuff : TableBase {
	public Dictionary<uint, TableGuildBuffData> _dicData = new Dictionary<uint, TableGuildBuffData>();
	public TableGuildBuff( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ) {
	}

	public TableGuildBuff( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ) {
	}

	public override void SetData() {
		for ( int ix = 4; ix < this._alistString.Count; ix++ ) {
			var _Queue = this._alistString[ix] as System.Collections.Queue;
			TableGuildBuffData _data =  new TableGuildBuffData ();
			string _Token2;
			_Token2 = (string)_Queue.Dequeue();
			_data.TID = ( _Token2.Length == 0 ) ? Convert.ToUInt32(0) : Convert.ToUInt32(_Token2);
			_data.Desc = (string)_Queue.Dequeue();
			string _Token3;
			_Token3 = (string)_Queue.Dequeue();
			_data.GuildLvMin = ( _Token3.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token3);
			string _Token4;
			_Token4 = (string)_Queue.Dequeue();
			_data.GuildLvMax = ( _Token4.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token4);
			string _Token5;
			_Token5 = (string)_Queue.Dequeue();
			_data.Type = ( _Token5.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token5);
			string _Token6;
			_Token6 = (string)_Queue.Dequeue();
			_data.Value = ( _Token6.Length == 0 ) ? Convert.ToSingle(0) : Convert.ToSingle(_Token6);
			_data.Icon = (string)_Queue.Dequeue();
			_data.Tooltip = (string)_Queue.Dequeue();

			if ( this._dicData.ContainsKey( _data.TID ) ) {
#if _DATADEBUG
				XDebug.Log("uint Dupl: " + ix);
#endif
			} else {
				this._dicData.Add(_data.TID, _data );
			}
		}
	}

	public TableGuildBuffData Get(uint tid ) {
		TableGuildBuffData _data;
		this._dicData.TryGetValue(tid, out _data );
		
		return _data;
	}
	public Dictionary<uint, TableGuildBuffData>.Enumerator GetEnumerator() {
		return this._dicData.GetEnumerator();
	}

	public void SaveCSV(string path ) {
		SaveCSV (path, System.Text.Encoding.Default );
	}

	public void SaveCSV(string path, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildBuff.csv", path );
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
			var hasComma = kvp.Value.Desc.Contains("\"");
			hasComma |=  kvp.Value.Desc.Contains(",");
			hasComma |=  kvp.Value.Desc.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( kvp.Value.Desc );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			Data.Write( kvp.Value.GuildLvMin.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.GuildLvMax.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.Type.ToString() );
			Data.Write(",");
			Data.Write( FloatCell(kvp.Value.Value) );
			Data.Write(",");
			hasComma = kvp.Value.Icon.Contains("\"");
			hasComma |=  kvp.Value.Icon.Contains(",");
			hasComma |=  kvp.Value.Icon.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( kvp.Value.Icon );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			hasComma = kvp.Value.Tooltip.Contains("\"");
			hasComma |=  kvp.Value.Tooltip.Contains(",");
			hasComma |=  kvp.Value.Tooltip.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( kvp.Value.Tooltip );
			if ( hasComma ) Data.Write("\"");
			Data.Write("\r\n");
		}
		Data.Close();
	}
	public void SaveCSV(string path, uint tid, List<TableGuildBuffData> listTbl ) {
		SaveCSV (path, tid, listTbl, System.Text.Encoding.Default );
	}
	
	public void SaveCSV(string path, uint tid, List<TableGuildBuffData> listTbl, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildBuff_{1}.csv", path, tid );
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
			var hasComma = table.Desc.Contains("\"");
			hasComma |=  table.Desc.Contains(",");
			hasComma |=  table.Desc.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( table.Desc );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			Data.Write( table.GuildLvMin.ToString() );
			Data.Write(",");
			Data.Write( table.GuildLvMax.ToString() );
			Data.Write(",");
			Data.Write( table.Type.ToString() );
			Data.Write(",");
			Data.Write( FloatCell(table.Value) );
			Data.Write(",");
			hasComma = table.Icon.Contains("\"");
			hasComma |=  table.Icon.Contains(",");
			hasComma |=  table.Icon.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( table.Icon );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			hasComma = table.Tooltip.Contains("\"");
			hasComma |=  table.Tooltip.Contains(",");
			hasComma |=  table.Tooltip.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( table.Tooltip );
			if ( hasComma ) Data.Write("\"");
			Data.Write("\r\n");
		}
		Data.Close();
	}


	public int Count() {
		return this._dicData.Count;
	}
}
