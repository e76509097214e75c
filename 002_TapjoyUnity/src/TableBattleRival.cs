/*
 * Defines an eleven-field record and a table that loads, looks up and exports such records. The
 * table's base is built from a file or buffer, and SetData reads parsed rows from index 4 on,
 * dequeuing eleven cells per row into TableBattleRivalData objects that it stores by TID in
 * _dicData. Get, GetEnumerator and Count read that dictionary. The SaveCSV overloads write the
 * four _arrContext rows and then one line per record, with columns in the same order SetData reads
 * them so the output can be loaded again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// -------------------------------------------------
// TableBattleRivalData
// -------------------------------------------------
public class TableBattleRivalData
{
    /// <summary>
    /// Used as the dictionary key. Every field is filled from the next row cell in declaration
    /// order.
    /// </summary>
    public uint TID;
    public string Desc;
    public string Name;
    /// <summary>
    /// Race and Lv are bytes, so their cells must hold 0 to 255.
    /// </summary>
    public byte Race;
    /// <summary>
    /// The only signed column, so a negative cell such as "-20" loads as -20.
    /// </summary>
    public int Trophy;
    public byte Lv;
    public uint BossTID;
    /// <summary>
    /// Unlike Lv, this is a 32-bit unsigned value, so values above 255 are accepted here.
    /// </summary>
    public uint BossLv;
    public uint MapTID;
    public uint RewardFirst;
    public uint RewardReclear;


    public TableBattleRivalData()
    {
    }
};

// -------------------------------------------------
// TableBattleRival
// -------------------------------------------------
public class TableBattleRival : TableBase
{
    /// <summary>
    /// Filled by SetData alone, with the first row per TID kept.
    /// </summary>
    public Dictionary<uint, TableBattleRivalData> _dicData = new Dictionary<uint, TableBattleRivalData>();


    public TableBattleRival( string filename, Encoding _Encoding )
        : base( filename, _Encoding )
    {
    }

    public TableBattleRival( byte[] buffer, int size, Encoding _Encoding )
        : base( buffer, size, _Encoding )
    {
    }

    override public void SetData()
    {
        // Starts at row 4, so the first four parsed rows are never records.
        for( int i = 4; i < _alistString.Count; i++ )
        {
            // Each row is a queue of cell strings read front to back. Eleven Dequeue calls follow,
            // so a shorter row throws InvalidOperationException.
            Queue oqueElement = _alistString[i] as Queue;
            TableBattleRivalData clElement = new TableBattleRivalData();

            string strTID = ( string )oqueElement.Dequeue();
            // A blank cell gives 0, and a non-numeric cell throws FormatException.
            clElement.TID = strTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strTID );
            clElement.Desc = ( string )oqueElement.Dequeue();
            clElement.Name = ( string )oqueElement.Dequeue();
            string strRace = ( string )oqueElement.Dequeue();
            // A blank cell gives 0, while "300" throws OverflowException because a byte cannot
            // hold it.
            clElement.Race = strRace.Length == 0 ? Convert.ToByte( 0 ) : Convert.ToByte( strRace );
            string strTrophy = ( string )oqueElement.Dequeue();
            // Accepts the whole Int32 range; "abc" throws FormatException.
            clElement.Trophy = strTrophy.Length == 0 ? Convert.ToInt32( 0 ) : Convert.ToInt32( strTrophy );
            string strLv = ( string )oqueElement.Dequeue();
            // Parsed with the same byte rules as Race.
            clElement.Lv = strLv.Length == 0 ? Convert.ToByte( 0 ) : Convert.ToByte( strLv );
            string strBossTID = ( string )oqueElement.Dequeue();
            clElement.BossTID = strBossTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strBossTID );
            string strBossLv = ( string )oqueElement.Dequeue();
            // Parsed as unsigned 32-bit, so "-1" throws OverflowException.
            clElement.BossLv = strBossLv.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strBossLv );
            string strMapTID = ( string )oqueElement.Dequeue();
            clElement.MapTID = strMapTID.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strMapTID );
            string strRewardFirst = ( string )oqueElement.Dequeue();
            clElement.RewardFirst = strRewardFirst.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strRewardFirst );
            string strRewardReclear = ( string )oqueElement.Dequeue();
            clElement.RewardReclear = strRewardReclear.Length == 0 ? Convert.ToUInt32( 0 ) : Convert.ToUInt32( strRewardReclear );

            // When two rows share a TID, the later one is parsed but discarded. A parse error in
            // that later row still throws, because parsing happens before this check.
            if( _dicData.ContainsKey( clElement.TID ) == true )
                continue;

            _dicData.Add( clElement.TID, clElement );
        }
    }

    public TableBattleRivalData Get( uint tid )
    {
        TableBattleRivalData clData;
        // Gives null when tid is not loaded.
        _dicData.TryGetValue( tid, out clData );

        return clData;
    }

    public Dictionary<uint, TableBattleRivalData>.Enumerator GetEnumerator()
    {
        // Allows foreach over TID and record pairs; adding to or removing from _dicData meanwhile
        // breaks the loop with InvalidOperationException.
        return _dicData.GetEnumerator();
    }

    public void SaveCSV( string path )
    {
        // Uses the platform default encoding.
        SaveCSV( path, Encoding.Default );
    }

    public void SaveCSV( string path, Encoding encoding )
    {
        // Creates the folder, including any missing parents, if it does not exist.
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        // For path "Out" this gives "Out/TableBattleRival.csv".
        string filename = string.Format( "{0}/TableBattleRival.csv", path );

        SimpleCSVWriter csv = new SimpleCSVWriter( filename, false, encoding );

        string ui;
        bool bComma;

        // Writes the four _arrContext rows first, one CRLF-terminated line each.
        for( byte i = 0; i < 4; ++i )
        {
            System.Array arr = _arrContext[ i ];

            for( int j = 0; j < arr.Length - 1; ++j )
            {
                // A cell containing a double quote, comma or apostrophe is surrounded by double
                // quotes, with its text written unchanged.
                bComma = ( ( string )arr.GetValue( j ) ).Contains( "\"" );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "," );
                bComma = bComma || ( ( string )arr.GetValue( j ) ).Contains( "'" );

                if( bComma == true ) csv.Write( "\"" );
                csv.Write( ( string )arr.GetValue( j ) );
                if( bComma == true ) csv.Write( "\"" );

                csv.Write( "," );
            }

            // The last cell is written without the quote check.
            csv.Write( ( string )arr.GetValue( arr.Length - 1 ) );
            csv.Write( "\r\n" );
        }

        // Writes one line per stored record, in the dictionary's enumeration order. Only Desc and
        // Name can be quoted; the nine numeric columns are written with ToString.
        foreach( KeyValuePair<uint, TableBattleRivalData> data in _dicData )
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
            // Race
            csv.Write( data.Value.Race.ToString() );
            csv.Write( "," );
            // Trophy
            csv.Write( data.Value.Trophy.ToString() );
            csv.Write( "," );
            // Lv
            csv.Write( data.Value.Lv.ToString() );
            csv.Write( "," );
            // BossTID
            csv.Write( data.Value.BossTID.ToString() );
            csv.Write( "," );
            // BossLv
            csv.Write( data.Value.BossLv.ToString() );
            csv.Write( "," );
            // MapTID
            csv.Write( data.Value.MapTID.ToString() );
            csv.Write( "," );
            // RewardFirst
            csv.Write( data.Value.RewardFirst.ToString() );
            csv.Write( "," );
            // RewardReclear
            csv.Write( data.Value.RewardReclear.ToString() );
            // CRLF replaces the comma after the eleventh column.
            csv.Write( "\r\n" );
        }

        // Reached only if every write succeeded.
        csv.Close();
    }

    public void SaveCSV( string path, uint tid, List<TableBattleRivalData> listTbl )
    {
        SaveCSV( path, tid, listTbl, Encoding.Default );
    }

    /// <summary>
    /// Writes listTbl rather than _dicData, in list order and including any duplicates. tid only
    /// shapes the name, so path "Out" and tid 12 give "Out/TableBattleRival_12.csv".
    /// </summary>
    public void SaveCSV( string path, uint tid, List<TableBattleRivalData> listTbl, Encoding encoding )
    {
        if( System.IO.Directory.Exists( path ) == false )
            System.IO.Directory.CreateDirectory( path );

        string filename = string.Format( "{0}/TableBattleRival_{1}.csv", path, tid );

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

        // Each list entry uses the same eleven-column layout as the full export.
        foreach( TableBattleRivalData data in listTbl )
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
            // Race
            csv.Write( data.Race.ToString() );
            csv.Write( "," );
            // Trophy
            csv.Write( data.Trophy.ToString() );
            csv.Write( "," );
            // Lv
            csv.Write( data.Lv.ToString() );
            csv.Write( "," );
            // BossTID
            csv.Write( data.BossTID.ToString() );
            csv.Write( "," );
            // BossLv
            csv.Write( data.BossLv.ToString() );
            csv.Write( "," );
            // MapTID
            csv.Write( data.MapTID.ToString() );
            csv.Write( "," );
            // RewardFirst
            csv.Write( data.RewardFirst.ToString() );
            csv.Write( "," );
            // RewardReclear
            csv.Write( data.RewardReclear.ToString() );
            csv.Write( "\r\n" );
        }

        csv.Close();
    }

    public int Count()
    {
        // Number of distinct TIDs stored, which can be smaller than the number of data rows.
        return _dicData.Count;
    }
}
