/*
 * Loads rows of a parsed text table into a dictionary keyed by TID and writes them back out as
 * CSV. The base class is built from a file name or a byte buffer, and SetData then walks its
 * parsed rows from index 4 on, dequeuing cells in a fixed column order into record objects. Get,
 * GetEnumerator and Count read the resulting _dicData. Both SaveCSV forms first copy the four rows
 * held in _arrContext, then write one line per record with the columns in the order SetData reads
 * them, so a saved file reloads into the same fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// -------------------------------------------------
// TableBattleOccupationInvasion
// -------------------------------------------------
public class TableBattleOccupationInvasion : TableBase
{
    /// <summary>
    /// Keyed by TID and filled only by SetData, so it stays empty until SetData has run; being
    /// public, other code can also change it directly.
    /// </summary>
    public Dictionary<uint, TableBattleOccupationInvasionData> _dicData = new Dictionary<uint, TableBattleOccupationInvasionData>();


    public TableBattleOccupationInvasion( string filename, Encoding _Encoding )
        : base( filename, _Encoding )
    {
    }

    public TableBattleOccupationInvasion( byte[] buffer, int size, Encoding _Encoding )
        : base( buffer, size, _Encoding )
    {
    }

    override public void SetData()
    {
        // Starts at 4, so the first four parsed rows never become records; a table with four or
        // fewer rows loads nothing.
        for( int i = 4; i < _alistString.Count; i++ )
        {
            // Each row is a Queue of cell strings, and every Dequeue takes the next column, so the
            // reads below must stay in file column order. A row with fewer than eight cells makes
            // Dequeue throw InvalidOperationException.
            Queue oqueElement = _alistString[i] as Queue;
            TableBattleOccupationInvasionData clElement = new TableBattleOccupationInvasionData();

            string strTID = ( string )oqueElement.Dequeue();
            // An empty cell becomes 0; any other cell must parse as an unsigned 32-bit number, so
            // "12" gives 12, "-1" throws OverflowException and "abc" throws FormatException.
            clElement.TID = strTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strTID );
            clElement.Desc = ( string )oqueElement.Dequeue();
            clElement.Name = ( string )oqueElement.Dequeue();
            string strMapTID = ( string )oqueElement.Dequeue();
            clElement.MapTID = strMapTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strMapTID );
            string strBossTID = ( string )oqueElement.Dequeue();
            clElement.BossTID = strBossTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strBossTID );
            string strReward = ( string )oqueElement.Dequeue();
            clElement.Reward = strReward.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strReward );
            clElement.Icon = ( string )oqueElement.Dequeue();
            string strStageLevel = ( string )oqueElement.Dequeue();
            // Byte range is 0 to 255, so "300" throws OverflowException, while an empty cell gives
            // 0.
            clElement.StageLevel = strStageLevel.Length == 0 ? Convert.ToByte( 0 ) : Convert.ToByte( strStageLevel );

            // Duplicate TIDs keep the first row. If rows 4 and 9 both hold TID 5, row 9 is parsed
            // and then dropped. Blank TID cells all map to 0, so only the first of them survives.
            if( _dicData.ContainsKey( clElement.TID ) == true )
                continue;

            _dicData.Add( clElement.TID, clElement );
        }
    }

    public TableBattleOccupationInvasionData Get( uint tid )
    {
        TableBattleOccupationInvasionData clData;
        // TryGetValue leaves clData null when tid is absent, so callers get null rather than an
        // exception.
        _dicData.TryGetValue( tid, out clData );

        return clData;
    }

    public Dictionary<uint, TableBattleOccupationInvasionData>.Enumerator GetEnumerator()
    {
        // Lets foreach loop over the table directly, yielding TID and record pairs; changing
        // _dicData during such a loop makes the next step throw InvalidOperationException.
        return _dicData.GetEnumerator();
    }

    public void SaveCSV( string path )
    {
        // Uses the platform default encoding.
        SaveCSV( path, Encoding.Default );
    }

    public void SaveCSV( string path, Encoding encoding )
    {
        // Creates the target folder when it is missing; CreateDirectory also builds any missing
        // parent folders.
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        // For path "Out" this gives "Out/TableBattleOccupationInvasion.csv".
        string filename = string.Format( "{0}/TableBattleOccupationInvasion.csv", path );

        SimpleCSVWriter csv = new SimpleCSVWriter( filename, false, encoding );

        string ui;
        bool bComma;

        // Copies the four rows of _arrContext first, with commas between cells and CRLF after each
        // row.
        for( byte i = 0; i < 4; ++i )
        {
            System.Array arr = _arrContext[ i ];

            for( int j = 0; j < arr.Length - 1; ++j )
            {
                // A cell holding a double quote, comma or apostrophe is wrapped in double quotes,
                // and the text inside is written unchanged, so a,b becomes "a,b".
                bComma = ( ( string )arr.GetValue( j ) ).Contains( "\"" );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "," );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "'" );

                if( bComma == true ) csv.Write( "\"" );
                csv.Write( ( string )arr.GetValue( j ) );
                if( bComma == true ) csv.Write( "\"" );

                csv.Write( "," );
            }

            // The last cell is written as-is, without the quote check, and then the line ends.
            csv.Write( ( string )arr.GetValue( arr.Length - 1 ) );
            csv.Write( "\r\n" );
        }

        // Writes one line per record in the dictionary's enumeration order; numeric columns go
        // through ToString and are never quoted.
        foreach( KeyValuePair<uint, TableBattleOccupationInvasionData> data in _dicData )
        {
            // TID
            csv.Write( data.Value.TID.ToString() );
            csv.Write( "," );
            // Desc
            bComma = data.Value.Desc.Contains( "\"" );
            bComma = bComma || data.Value.Desc.Contains( "," );
            bComma = bComma || data.Value.Desc.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Value.Desc );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // Name
            bComma = data.Value.Name.Contains( "\"" );
            bComma = bComma || data.Value.Name.Contains( "," );
            bComma = bComma || data.Value.Name.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Value.Name );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // MapTID
            csv.Write( data.Value.MapTID.ToString() );
            csv.Write( "," );
            // BossTID
            csv.Write( data.Value.BossTID.ToString() );
            csv.Write( "," );
            // Reward
            csv.Write( data.Value.Reward.ToString() );
            csv.Write( "," );
            // Icon
            bComma = data.Value.Icon.Contains( "\"" );
            bComma = bComma || data.Value.Icon.Contains( "," );
            bComma = bComma || data.Value.Icon.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Value.Icon );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // StageLevel
            csv.Write( data.Value.StageLevel.ToString() );
            // The last column ends the line with CRLF instead of a comma, so each line has eight
            // columns.
            csv.Write( "\r\n" );
        }

        // Close is reached only if no earlier write threw.
        csv.Close();
    }

    public void SaveCSV( string path, uint tid, List<TableBattleOccupationInvasionData> listTbl )
    {
        SaveCSV( path, tid, listTbl, Encoding.Default );
    }

    /// <summary>
    /// Writes the given listTbl instead of _dicData, and tid only picks the file name: path "Out"
    /// and tid 7 give "Out/TableBattleOccupationInvasion_7.csv". Records come out in list order,
    /// and duplicates in the list are all written.
    /// </summary>
    public void SaveCSV( string path, uint tid, List<TableBattleOccupationInvasionData> listTbl, Encoding encoding )
    {
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        string filename = string.Format( "{0}/TableBattleOccupationInvasion_{1}.csv", path, tid );

        SimpleCSVWriter csv = new SimpleCSVWriter( filename, false, encoding );

        string ui;
        bool bComma;

        // Writes the same four _arrContext rows as the full export.
        for( byte i = 0; i < 4; ++i )
        {
            System.Array arr = _arrContext[ i ];

            for( int j = 0; j < arr.Length - 1; ++j )
            {
                bComma = ( ( string )arr.GetValue( j ) ).Contains( "\"" );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "," );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "'" );

                if( bComma == true ) csv.Write( "\"" );
                csv.Write( ( string )arr.GetValue( j ) );
                if( bComma == true ) csv.Write( "\"" );

                csv.Write( "," );
            }

            csv.Write( ( string )arr.GetValue( arr.Length - 1 ) );
            csv.Write( "\r\n" );
        }

        // Each list record follows the same eight-column layout as the full export.
        foreach( TableBattleOccupationInvasionData data in listTbl )
        {
            // TID
            csv.Write( data.TID.ToString() );
            csv.Write( "," );
            // Desc
            bComma = data.Desc.Contains( "\"" );
            bComma = bComma || data.Desc.Contains( "," );
            bComma = bComma || data.Desc.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Desc );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // Name
            bComma = data.Name.Contains( "\"" );
            bComma = bComma || data.Name.Contains( "," );
            bComma = bComma || data.Name.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Name );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // MapTID
            csv.Write( data.MapTID.ToString() );
            csv.Write( "," );
            // BossTID
            csv.Write( data.BossTID.ToString() );
            csv.Write( "," );
            // Reward
            csv.Write( data.Reward.ToString() );
            csv.Write( "," );
            // Icon
            bComma = data.Icon.Contains( "\"" );
            bComma = bComma || data.Icon.Contains( "," );
            bComma = bComma || data.Icon.Contains( "'" );

            if( bComma == true ) csv.Write( "\"" );
            csv.Write( data.Icon );
            if( bComma == true ) csv.Write( "\"" );

            csv.Write( "," );
            // StageLevel
            csv.Write( data.StageLevel.ToString() );
            csv.Write( "\r\n" );
        }

        csv.Close();
    }

    public int Count()
    {
        // Counts distinct TIDs loaded, not parsed rows, because duplicates are dropped.
        return _dicData.Count;
    }
}
