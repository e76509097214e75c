/*
 * Defines a seven-field record and a table that loads, looks up and exports such records. The
 * table's base is built from a file or a byte buffer, and SetData turns parsed rows from index 4
 * on into TableBattleRelayData objects keyed by TID in _dicData, which Get, GetEnumerator and
 * Count read. The SaveCSV overloads write the four _arrContext rows and then seven columns per
 * record, in the same order SetData reads them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// -------------------------------------------------
// TableBattleRelayData
// -------------------------------------------------
public class TableBattleRelayData
{
    /// <summary>
    /// Used as the dictionary key. The fields are filled in declaration order from consecutive row
    /// cells.
    /// </summary>
    public uint TID;
    public string Desc;
    public string Name;
    public uint MapTID;
    public uint BossTID;
    public uint Reward;
    /// <summary>
    /// A byte, so a value above 255 in the source cell fails to load.
    /// </summary>
    public byte StageLevel;


    public TableBattleRelayData()
    {
    }
};

// -------------------------------------------------
// TableBattleRelay
// -------------------------------------------------
public class TableBattleRelay : TableBase
{
    /// <summary>
    /// Stays empty until SetData runs; holds one record per distinct TID.
    /// </summary>
    public Dictionary<uint, TableBattleRelayData> _dicData = new Dictionary<uint, TableBattleRelayData>();


    public TableBattleRelay( string filename, Encoding _Encoding )
        : base( filename, _Encoding )
    {
    }

    public TableBattleRelay( byte[] buffer, int size, Encoding _Encoding )
        : base( buffer, size, _Encoding )
    {
    }

    override public void SetData()
    {
        // Rows 0 to 3 are skipped, so only rows from index 4 become records.
        for( int i = 4; i < _alistString.Count; i++ )
        {
            // Cells are taken from the row queue front to back; a row shorter than seven cells
            // throws InvalidOperationException on the missing Dequeue.
            Queue oqueElement = _alistString[i] as Queue;
            TableBattleRelayData clElement = new TableBattleRelayData();

            string strTID = ( string )oqueElement.Dequeue();
            // A blank cell gives 0, while text that is not an unsigned 32-bit number throws from
            // Convert, for example "-3" with OverflowException.
            clElement.TID = strTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strTID );
            clElement.Desc = ( string )oqueElement.Dequeue();
            clElement.Name = ( string )oqueElement.Dequeue();
            string strMapTID = ( string )oqueElement.Dequeue();
            clElement.MapTID = strMapTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strMapTID );
            string strBossTID = ( string )oqueElement.Dequeue();
            clElement.BossTID = strBossTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strBossTID );
            string strReward = ( string )oqueElement.Dequeue();
            clElement.Reward = strReward.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strReward );
            string strStageLevel = ( string )oqueElement.Dequeue();
            // "255" loads, but "256" throws OverflowException.
            clElement.StageLevel = strStageLevel.Length == 0 ? Convert.ToByte( 0 ) : Convert.ToByte( strStageLevel );

            // A later row with an already loaded TID is discarded, so the first occurrence wins.
            if( _dicData.ContainsKey( clElement.TID ) == true )
                continue;

            _dicData.Add( clElement.TID, clElement );
        }
    }

    public TableBattleRelayData Get( uint tid )
    {
        TableBattleRelayData clData;
        // Returns null for an unknown tid instead of throwing.
        _dicData.TryGetValue( tid, out clData );

        return clData;
    }

    public Dictionary<uint, TableBattleRelayData>.Enumerator GetEnumerator()
    {
        // Supports foreach over TID and record pairs; the table must not be modified while
        // iterating.
        return _dicData.GetEnumerator();
    }

    public void SaveCSV( string path )
    {
        // Defaults to the platform default encoding.
        SaveCSV( path, Encoding.Default );
    }

    public void SaveCSV( string path, Encoding encoding )
    {
        // Makes sure the output folder exists before the writer opens the file.
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        // For path "Out" this gives "Out/TableBattleRelay.csv".
        string filename = string.Format( "{0}/TableBattleRelay.csv", path );

        SimpleCSVWriter csv = new SimpleCSVWriter( filename, false, encoding );

        string ui;
        bool bComma;

        // Writes the four _arrContext rows, with cells comma-separated and each row ended by CRLF.
        for( byte i = 0; i < 4; ++i )
        {
            System.Array arr = _arrContext[ i ];

            for( int j = 0; j < arr.Length - 1; ++j )
            {
                // Quotes a cell only when it contains a double quote, comma or apostrophe, leaving
                // its contents untouched inside the quotes.
                bComma = ( ( string )arr.GetValue( j ) ).Contains( "\"" );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "," );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "'" );

                if( bComma == true ) csv.Write( "\"" );
                csv.Write( ( string )arr.GetValue( j ) );
                if( bComma == true ) csv.Write( "\"" );

                csv.Write( "," );
            }

            // The final cell of a row skips the quote check before CRLF.
            csv.Write( ( string )arr.GetValue( arr.Length - 1 ) );
            csv.Write( "\r\n" );
        }

        // Writes one line per stored record, in the dictionary's enumeration order.
        foreach( KeyValuePair<uint, TableBattleRelayData> data in _dicData )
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
            // StageLevel
            csv.Write( data.Value.StageLevel.ToString() );
            // CRLF closes the seventh column instead of a comma.
            csv.Write( "\r\n" );
        }

        // Close runs only when every write before it succeeded.
        csv.Close();
    }

    public void SaveCSV( string path, uint tid, List<TableBattleRelayData> listTbl )
    {
        SaveCSV( path, tid, listTbl, Encoding.Default );
    }

    /// <summary>
    /// Exports listTbl rather than the loaded table, in list order; tid only names the file, so
    /// path "Out" and tid 3 give "Out/TableBattleRelay_3.csv".
    /// </summary>
    public void SaveCSV( string path, uint tid, List<TableBattleRelayData> listTbl, Encoding encoding )
    {
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        string filename = string.Format( "{0}/TableBattleRelay_{1}.csv", path, tid );

        SimpleCSVWriter csv = new SimpleCSVWriter( filename, false, encoding );

        string ui;
        bool bComma;

        // Uses the same _arrContext rows as the full export.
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

        // Each list entry is written with the seven-column layout of the full export.
        foreach( TableBattleRelayData data in listTbl )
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
            // StageLevel
            csv.Write( data.StageLevel.ToString() );
            csv.Write( "\r\n" );
        }

        csv.Close();
    }

    public int Count()
    {
        // Counts distinct loaded TIDs.
        return _dicData.Count;
    }
}
