/*
 * Parses mail table rows into TableMailData records keyed by TID and writes them back as CSV.
 * SetData walks the row queues from TableBase starting at row 4. It turns numeric cells into byte
 * or uint values, reading empty cells as 0, and keeps only the first row per TID. Get,
 * GetEnumerator and Count read that dictionary. The SaveCSV overloads copy four header rows from
 * _arrContext, then write either every stored record or a caller-supplied list, quoting text
 * fields when needed and never quoting numbers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One mail table row; the field order here matches the cell order SetData reads and SaveCSV
/// writes.
/// </summary>
public class TableMailData
{
	public uint TID;
	public string Desc;
	public string Main;
	public byte MailType;
	public byte ProductType;
	public uint ProductKind;
	public uint ProductValue;
	public uint DeleteTime;
	public string Icon;
}

public class TableMail : TableBase
{
    /// <summary>
    /// Keyed by TID; a row with an empty TID cell is stored under key 0.
    /// </summary>
    public Dictionary < uint, TableMailData > _dicData = new Dictionary < uint, TableMailData >();

    public TableMail( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
    public TableMail( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}

    public override void SetData()
    {
        // The first four rows are not read as data.
        for( int iRow=4; iRow<_alistString.Count; ++iRow ) {
            Queue queueString = (Queue)_alistString[iRow];

            TableMailData tbl = new TableMailData();
			{
				string sTemp = (string)queueString.Dequeue();
				// Empty cells become 0; otherwise Convert parses the text, so "12" gives 12,
				// non-numeric text throws FormatException and a negative or too-large value throws
				// OverflowException.
				tbl.TID = sTemp.Length == 0 ? System.Convert.ToUInt32( 0 ) : System.Convert.ToUInt32( sTemp ); 
			}
			tbl.Desc = (string)queueString.Dequeue();
			tbl.Main = (string)queueString.Dequeue();

			{
				string sTemp = (string)queueString.Dequeue();
				// Same empty-to-0 rule but into a byte, so only 0 to 255 parse; "256" throws
				// OverflowException.
				tbl.MailType = sTemp.Length == 0 ? System.Convert.ToByte( 0 ) : System.Convert.ToByte( sTemp ); 
			}
			{
				string sTemp = (string)queueString.Dequeue();
				tbl.ProductType = sTemp.Length == 0 ? System.Convert.ToByte( 0 ) : System.Convert.ToByte( sTemp ); 
			}
			{
				string sTemp = (string)queueString.Dequeue();
				tbl.ProductKind = sTemp.Length == 0 ? System.Convert.ToUInt32( 0 ) : System.Convert.ToUInt32( sTemp ); 
			}
			{
				string sTemp = (string)queueString.Dequeue();
				tbl.ProductValue = sTemp.Length == 0 ? System.Convert.ToUInt32( 0 ) : System.Convert.ToUInt32( sTemp ); 
			}
			{
				string sTemp = (string)queueString.Dequeue();
				tbl.DeleteTime = sTemp.Length == 0 ? System.Convert.ToUInt32( 0 ) : System.Convert.ToUInt32( sTemp ); 
			}
			// Icon is the ninth and last cell read; extra cells are ignored and a short row makes
			// Dequeue throw.
			tbl.Icon = (string)queueString.Dequeue();

            // Later rows with an already-seen TID are dropped, so of two rows with empty TID only
            // the first is kept, as key 0.
            if( _dicData.ContainsKey( tbl.TID ) )
                continue;

            _dicData.Add( tbl.TID, tbl );
        }
    }

    /// <summary>
    /// Returns null for an unknown tid.
    /// </summary>
    public TableMailData Get( uint tid )
    {
        TableMailData tbl;
        _dicData.TryGetValue( tid, out tbl );
        return tbl;
    }

    public Dictionary< uint, TableMailData >.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    public void SaveCSV( string path )
    {
        SaveCSV( path, System.Text.Encoding.Default );
    }

	/// <summary>
	/// Creates path if missing and writes path/TableMail.csv.
	/// </summary>
	public void SaveCSV( string path, System.Text.Encoding encoding )
	{
		if ( !System.IO.Directory.Exists( path ) )
			System.IO.Directory.CreateDirectory( path );

		string filePath = string.Format( "{0}/TableMail.csv", path );
		SimpleCSVWriter w = new SimpleCSVWriter( filePath, false, encoding );

		// Header rows: every cell but the last gets the quote check and a trailing comma; the last
		// cell is written as is, followed by CRLF.
		for( byte ui = 0; ui < 4; ++ui ) {
			System.Array arrData = this._arrContext[ ui ];
			for( int i = 0; i < arrData.Length-1; ++i ) {
		        if( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "\'" ) )
                    w.Write( "\"" );

                w.Write( (string)arrData.GetValue( i ) );

		        if( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "\'" ) )
					w.Write( "\"" );

				w.Write( "," );
			}

			w.Write( (string)arrData.GetValue( arrData.Length - 1 ) );
			w.Write( "\r\n" );
		}

        // Numeric fields go out as plain ToString digits with no quote check; Desc, Main and Icon
        // are wrapped in double quotes when they contain a double quote, comma or single quote,
        // keeping the nine-column order SetData expects.
        foreach( KeyValuePair< uint, TableMailData > kValue in _dicData ) {
            w.Write( kValue.Value.TID.ToString() );
            w.Write( "," );
            if( (kValue.Value.Desc.Contains( "\"" ) || kValue.Value.Desc.Contains( "," ) || kValue.Value.Desc.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Value.Desc );

            if( (kValue.Value.Desc.Contains( "\"" ) || kValue.Value.Desc.Contains( "," ) || kValue.Value.Desc.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "," );

            if( (kValue.Value.Main.Contains( "\"" ) || kValue.Value.Main.Contains( "," ) || kValue.Value.Main.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Value.Main );

            if( (kValue.Value.Main.Contains( "\"" ) || kValue.Value.Main.Contains( "," ) || kValue.Value.Main.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "," );
            w.Write( kValue.Value.MailType.ToString() );
            w.Write( "," );
            w.Write( kValue.Value.ProductType.ToString() );
            w.Write( "," );
            w.Write( kValue.Value.ProductKind.ToString() );
            w.Write( "," );
            w.Write( kValue.Value.ProductValue.ToString() );
            w.Write( "," );
            w.Write( kValue.Value.DeleteTime.ToString() );
            w.Write( "," );
            if( (kValue.Value.Icon.Contains( "\"" ) || kValue.Value.Icon.Contains( "," ) || kValue.Value.Icon.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Value.Icon );

	        if( (kValue.Value.Icon.Contains( "\"" ) || kValue.Value.Icon.Contains( "," ) || kValue.Value.Icon.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "\r\n" );
        }

		w.Close();
    }

	/// <summary>
	/// Default-encoding form of the list overload.
	/// </summary>
	public void SaveCSV( string path, uint tid, List<TableMailData> listTbl)
	{
		SaveCSV( path, tid, listTbl, System.Text.Encoding.Default );
	}

	/// <summary>
	/// Same layout as the full save but writes listTbl; tid only names the file, so tid 7 under
	/// path Out gives Out/TableMail_7.csv, and it is not checked against the rows.
	/// </summary>
	public void SaveCSV( string path, uint tid, List<TableMailData> listTbl, System.Text.Encoding encoding)
	{
		if ( !System.IO.Directory.Exists( path ) )
			System.IO.Directory.CreateDirectory( path );

		string filePath = string.Format( "{0}/TableMail_{1}.csv", path, tid );
		SimpleCSVWriter w = new SimpleCSVWriter( filePath, false, encoding );

		for( byte ui = 0; ui < 4; ++ui ) {
			System.Array arrData = this._arrContext[ ui ];
			for( int i = 0; i < arrData.Length-1; ++i ) {
                if( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "\'" ) )
                    w.Write( "\"" );

                w.Write( (string)arrData.GetValue( i ) );

                if( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "\'" ) )
					w.Write( "\"" );

				w.Write( "," );
			}

			w.Write( (string)arrData.GetValue( arrData.Length - 1 ) );
			w.Write( "\r\n" );
		}

        foreach( TableMailData kValue in listTbl ) {
            w.Write( kValue.TID.ToString() );
            w.Write( "," );
            if( (kValue.Desc.Contains( "\"" ) || kValue.Desc.Contains( "," ) || kValue.Desc.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Desc );

	        if( (kValue.Desc.Contains( "\"" ) || kValue.Desc.Contains( "," ) || kValue.Desc.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "," );

	        if( (kValue.Main.Contains( "\"" ) || kValue.Main.Contains( "," ) || kValue.Main.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Main );

            if( (kValue.Main.Contains( "\"" ) || kValue.Main.Contains( "," ) || kValue.Main.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "," );
            w.Write( kValue.MailType.ToString() );
            w.Write( "," );
            w.Write( kValue.ProductType.ToString() );
            w.Write( "," );
            w.Write( kValue.ProductKind.ToString() );
            w.Write( "," );
            w.Write( kValue.ProductValue.ToString() );
            w.Write( "," );
            w.Write( kValue.DeleteTime.ToString() );
            w.Write( "," );
            if( (kValue.Icon.Contains( "\"" ) || kValue.Icon.Contains( "," ) || kValue.Icon.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( kValue.Icon );

			if( (kValue.Icon.Contains( "\"" ) || kValue.Icon.Contains( "," ) || kValue.Icon.Contains( "\'" )) )
				w.Write( "\"" );

			w.Write( "\r\n" );
        }

		w.Close();
    }
    /// <summary>
    /// Count of distinct TIDs kept by SetData.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
