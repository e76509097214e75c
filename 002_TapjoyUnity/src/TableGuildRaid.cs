using System;
using System.Collections.Generic;

public class TableGuildRaidData 
{
	public uint TID;
	public string Desc;
	public string Name;
	public byte NeedMember;
	public int ReqMedal;
	public uint RunTimeSec;
	public uint RewardTID;

	public TableGuildRaidData () {}
}

public class TableGuildRaid : TableBase {
	public Dictionary<uint, TableGuildRaidData> _dicData = new Dictionary<uint, TableGuildRaidData>();
	public TableGuildRaid( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ) {
	}

	public TableGuildRaid( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ) {
	}

	public override void SetData() {
		for ( int ix = 4; ix < this._alistString.Count; ix++ ) {
			var _Queue = this._alistString[ix] as System.Collections.Queue;
			TableGuildRaidData _data =  new TableGuildRaidData ();
			string _Token2;
			_Token2 = (string)_Queue.Dequeue();
			_data.TID = ( _Token2.Length == 0 ) ? Convert.ToUInt32(0) : Convert.ToUInt32(_Token2);
			_data.Desc = (string)_Queue.Dequeue();
			_data.Name = (string)_Queue.Dequeue();
			string _Token5;
			_Token5 = (string)_Queue.Dequeue();
			_data.NeedMember = ( _Token5.Length == 0 ) ? Convert.ToByte(0) : Convert.ToByte(_Token5);
			string _Token6;
			_Token6 = (string)_Queue.Dequeue();
			_data.ReqMedal = ( _Token6.Length == 0 ) ? Convert.ToInt32(0) : Convert.ToInt32(_Token6);
			string _Token7;
			_Token7 = (string)_Queue.Dequeue();
			_data.RunTimeSec = ( _Token7.Length == 0 ) ? Convert.ToUInt32(0) : Convert.ToUInt32(_Token7);
			string _Token8;
			_Token8 = (string)_Queue.Dequeue();
			_data.RewardTID = ( _Token8.Length == 0 ) ? Convert.ToUInt32(0) : Convert.ToUInt32(_Token8);

			if ( this._dicData.ContainsKey( _data.TID ) ) {
#if _DATADEBUG
				XDebug.Log("uint Dupl: " + ix);
#endif
			} else {
				this._dicData.Add(_data.TID, _data );
			}
		}
	}

	public TableGuildRaidData Get(uint tid ) {
		TableGuildRaidData _data;
		this._dicData.TryGetValue(tid, out _data );
		
		return _data;
	}
	public Dictionary<uint, TableGuildRaidData>.Enumerator GetEnumerator() {
		return this._dicData.GetEnumerator();
	}

	public void SaveCSV(string path ) {
		SaveCSV (path, System.Text.Encoding.Default );
	}

	public void SaveCSV(string path, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildRaid.csv", path );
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
			hasComma = kvp.Value.Name.Contains("\"");
			hasComma |=  kvp.Value.Name.Contains(",");
			hasComma |=  kvp.Value.Name.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( kvp.Value.Name );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			Data.Write( kvp.Value.NeedMember.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.ReqMedal.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.RunTimeSec.ToString() );
			Data.Write(",");
			Data.Write( kvp.Value.RewardTID.ToString() );
			Data.Write("\r\n");
		}
		Data.Close();
	}
	public void SaveCSV(string path, uint tid, List<TableGuildRaidData> listTbl ) {
		SaveCSV (path, tid, listTbl, System.Text.Encoding.Default );
	}
	
	public void SaveCSV(string path, uint tid, List<TableGuildRaidData> listTbl, System.Text.Encoding encoding ) {
		if ( false == System.IO.Directory.Exists(path) ) System.IO.Directory.CreateDirectory(path);
		string file = string.Format ("{0}/TableGuildRaid_{1}.csv", path, tid );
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
			hasComma = table.Name.Contains("\"");
			hasComma |=  table.Name.Contains(",");
			hasComma |=  table.Name.Contains("'");			
			if ( hasComma ) Data.Write("\"");
			Data.Write( table.Name );
			if ( hasComma ) Data.Write("\"");
			Data.Write(",");
			Data.Write( table.NeedMember.ToString() );
			Data.Write(",");
			Data.Write( table.ReqMedal.ToString() );
			Data.Write(",");
			Data.Write( table.RunTimeSec.ToString() );
			Data.Write(",");
			Data.Write( table.RewardTID.ToString() );
			Data.Write("\r\n");
		}
		Data.Close();
	}


	public int Count() {
		return this._dicData.Count;
	}
}
