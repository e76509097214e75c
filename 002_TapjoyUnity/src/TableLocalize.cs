/*
 * Loads two-column localization rows into a dictionary keyed by the first column and writes them
 * back out as CSV. SetData reads the per-row cell queues held by TableBase in _alistString,
 * skipping the first four rows. Get, GetEnumerator and Count then read the resulting _dicData. The
 * SaveCSV overloads copy four header rows from _arrContext, then write either every loaded entry
 * or a caller-supplied list, so SetData must have filled the table before the full save writes any
 * entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TableLocalize : TableBase
{
    /// <summary>
    /// Keyed by each row's first cell; only the first row seen with a given key is kept.
    /// </summary>
    public Dictionary < string, TableLocalizeData > _dicData = new Dictionary < string, TableLocalizeData >();

    public TableLocalize( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
    public TableLocalize( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}

    /// <summary>
    /// Starts at row 4, so the first four rows never become entries; SaveCSV writes its four header
    /// rows from _arrContext instead.
    /// </summary>
    public override void SetData()
    {
        for( int iRow=4; iRow<_alistString.Count; ++iRow ) {
            Queue queueString = (Queue)_alistString[iRow];

            TableLocalizeData tbl = new TableLocalizeData();
            // Cells are taken in order, Key then Local; a row with fewer than two cells makes
            // Dequeue throw, and cells after the second are ignored.
            tbl.Key = (string)queueString.Dequeue();
            tbl.Local = (string)queueString.Dequeue();

            // On a duplicate key the earlier row stays, so rows "A,x" then "A,y" leave Local as
            // "x".
            if( _dicData.ContainsKey( tbl.Key ) )
                continue;

            _dicData.Add( tbl.Key, tbl );
        }
    }

    /// <summary>
    /// Returns null when tid is not a loaded key, so callers must check the result.
    /// </summary>
    public TableLocalizeData Get( string tid )
    {
        TableLocalizeData tbl;
        _dicData.TryGetValue( tid, out tbl );
        return tbl;
    }

    /// <summary>
    /// A public GetEnumerator lets foreach run directly over the table, yielding key/value pairs.
    /// </summary>
    public Dictionary< string, TableLocalizeData >.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Uses the platform default encoding.
    /// </summary>
    public void SaveCSV( string path )
    {
        SaveCSV( path, System.Text.Encoding.Default );
    }

	public void SaveCSV( string path, System.Text.Encoding encoding )
	{
		if ( !System.IO.Directory.Exists( path ) )
			System.IO.Directory.CreateDirectory( path );

		string filePath = string.Format( "{0}/TableLocalize.csv", path );
		SimpleCSVWriter w = new SimpleCSVWriter( filePath, false, encoding );

		// Header rows: every cell but the last gets a trailing comma and is wrapped in double
		// quotes if it contains a double quote, comma or single quote, so a,b is written as "a,b";
		// the last cell skips that check and is followed by CRLF.
		for( byte ui = 0; ui < 4; ++ui ) {
			System.Array arrData = this._arrContext[ ui ];
			for( int i = 0; i < arrData.Length-1; ++i ) {
                if( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "'" ) )
                    w.Write( "\"" );

                w.Write( (string)arrData.GetValue( i ) );

                if ( ((string)arrData.GetValue( i )).Contains( "\"" ) || ((string)arrData.GetValue( i )).Contains( "," ) || ((string)arrData.GetValue( i )).Contains( "'" ) )
                    w.Write( "\"" );

                w.Write( "," );
			}

			w.Write( (string)arrData.GetValue( arrData.Length - 1 ) );
			w.Write( "\r\n" );
		}

        // Each entry becomes a Key,Local line under the same quoting rule, in dictionary
        // enumeration order.
        foreach( KeyValuePair< string, TableLocalizeData > kValue in _dicData ) {
            if( (kValue.Value.Key.Contains( "\"" ) || kValue.Value.Key.Contains( "," ) || kValue.Value.Key.Contains( "'" )) )
                w.Write( "\"" );

            w.Write( kValue.Value.Key );

            if( (kValue.Value.Key.Contains( "\"" ) || kValue.Value.Key.Contains( "," ) || kValue.Value.Key.Contains( "'" )) )
                w.Write( "\"" );

            w.Write( "," );

            if( (kValue.Value.Local.Contains( "\"" ) || kValue.Value.Local.Contains( "," ) || kValue.Value.Local.Contains( "'" )) )
                w.Write( "\"" );

            w.Write( kValue.Value.Local );

            if( (kValue.Value.Local.Contains( "\"" ) || kValue.Value.Local.Contains( "," ) || kValue.Value.Local.Contains( "'" )) )
                w.Write( "\"" );

            w.Write( "\r\n" );
        }

		w.Close();
    }

	public void SaveCSV( string path, string tid, List<TableLocalizeData> listTbl)
	{
		SaveCSV( path, tid, listTbl, System.Text.Encoding.Default );
	}

	/// <summary>
	/// Writes listTbl rather than the loaded dictionary; tid only names the file, so path Out and
	/// tid x give Out/TableLocalize_x.csv.
	/// </summary>
	public void SaveCSV( string path, string tid, List<TableLocalizeData> listTbl, System.Text.Encoding encoding)
	{
		if ( !System.IO.Directory.Exists( path ) )
			System.IO.Directory.CreateDirectory( path );

		string filePath = string.Format( "{0}/TableLocalize_{1}.csv", path, tid );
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

        foreach( TableLocalizeData kValue in listTbl ) {
            if( (kValue.Key.Contains( "\"" ) || kValue.Key.Contains( "," ) || kValue.Key.Contains( "\'" )) )
				w.Write( "\"" );
			
			w.Write( kValue.Key );
			
            if( (kValue.Key.Contains( "\"" ) || kValue.Key.Contains( "," ) || kValue.Key.Contains( "\'" )) )
				w.Write( "\"" );
			
			w.Write( "," );
			
            if( (kValue.Local.Contains( "\"" ) || kValue.Local.Contains( "," ) || kValue.Local.Contains( "\'" )) )
				w.Write( "\"" );
			
            w.Write( kValue.Local );
			
            if( kValue.Local.Contains( "\"" ) || kValue.Local.Contains( "," ) || kValue.Local.Contains( "\'" ) )
				w.Write( "\"" );

			w.Write( "\r\n" );
        }

		w.Close();
    }
    /// <summary>
    /// Number of distinct keys kept by SetData.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
