/*
 * Loads rows of a map table into TableMapData records keyed by TID and writes such records back
 * out as comma-separated text. SetData reads each row from _alistString as a queue of 22 cell
 * strings in a fixed column order, and stores the record in _dicData unless its TID is already
 * there. Get, GetEnumerator and Count only read that dictionary. Both SaveCSV families first copy
 * four header rows from _arrContext, then write one line per record in the same 22-column order
 * that SetData consumes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

#region Table Data

/// <summary>
/// One row of the map table, with one field per column, in the order SetData reads them and SaveCSV
/// writes them.
/// </summary>
public class TableMapData
{
    /// <summary>
    /// Key in TableMap._dicData. An empty cell parses to 0, so several rows with blank IDs all land
    /// on key 0 and only the first of them is kept.
    /// </summary>
    public UInt32           TID;
    public String           Name;
    public String           BundleName;
    public String           TerrainSceneName;
    public float            PosX;
    public float            PosY;
    /// <summary>
    /// GridCountX, GridCountZ and DropCount are parsed with Convert.ToByte, so a cell outside
    /// 0..255 throws OverflowException during SetData.
    /// </summary>
    public Byte             GridCountX;
    public Byte             GridCountZ;
    public Byte             DropCount;
    public UInt32           LightDegree;
    /// <summary>
    /// Read from a '|'-separated cell of unsigned integers, and joined back with '|' on save.
    /// </summary>
    public List<UInt32>     StructureColor;
    /// <summary>
    /// This field and the other List&lt;float&gt; camera fields come from '|'-separated float
    /// cells. An empty cell gives an empty list.
    /// </summary>
    public List<float>      CamPosLimit;
    public float            CamPosLimitOffset;
    public List<float>      CamFOV;
    public List<float>      BattleCamFOV;
    public List<float>      CamStartPos;
    public List<float>      BattleCamStartPos;
    public List<float>      ActionCam;
    public String           TownBGM;
    public float            TownBGM_Volume;
    public String           BattleBGM;
    public float            BattleBGM_Volume;

    public TableMapData()
    {
        this.TID = (0);
        this.Name = String.Empty;
        this.BundleName = String.Empty;
        this.TerrainSceneName = String.Empty;
        this.PosX = (0.0f);
        this.PosY = (0.0f);
        this.GridCountX = (0x00);
        this.GridCountZ = (0x00);
        this.DropCount = (0x00);
        this.LightDegree = (0);
        // Every list starts empty rather than null, so SetData can Add parsed parts straight away
        // and the save loops can read Count without a null check.
        this.StructureColor = new List<UInt32>();
        this.CamPosLimit = new List<float>();
        this.CamPosLimitOffset = (0.0f);
        this.CamFOV = new List<float>();
        this.BattleCamFOV = new List<float>();
        this.CamStartPos = new List<float>();
        this.BattleCamStartPos = new List<float>();
        this.ActionCam = new List<float>();
        this.TownBGM = String.Empty;
        this.TownBGM_Volume = (0.0f);
        this.BattleBGM = String.Empty;
        // This 0.5 only applies to records built in code. SetData overwrites it, and an empty
        // volume cell there becomes 0, not 0.5.
        this.BattleBGM_Volume = (0.5f);
    }
}

#endregion Table Data

public class TableMap : TableBase
{
    /// <summary>
    /// All loaded records, keyed by TID. It is public, so outside code can add or remove entries,
    /// and SaveCSV(path) and SaveCSV(path, encoding) write whatever it holds when called.
    /// </summary>
    public Dictionary<UInt32, TableMapData> _dicData = new Dictionary<UInt32, TableMapData>();

    /// <summary>
    /// Both constructors only forward their arguments to TableBase. This class adds no setup of its
    /// own.
    /// </summary>
    public TableMap(String filename, System.Text.Encoding _Encoding) : base(filename, _Encoding)
    {
    }

    public TableMap(Byte[] buffer, Int32 size, System.Text.Encoding _Encoding) : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Each row must be a Queue holding at least 22 strings, consumed strictly in column order. A
    /// shorter row makes Dequeue throw InvalidOperationException, and text that is not a number in
    /// a numeric column makes Convert throw FormatException. In either case the exception leaves
    /// the records added so far in _dicData. _dicData is never cleared here, so a second call only
    /// adds new TIDs.
    /// </summary>
    public override void SetData()
    {
        // Entries 0 to 3 are skipped, the same count as the four header rows SaveCSV writes before
        // data. With four or fewer entries the body never runs and _dicData is unchanged.
        for (int i = 4; i < _alistString.Count; i++)
        {
            Queue queue = (Queue)_alistString[i];
            TableMapData newData = new TableMapData();

            String strTmp;

            // Numeric cells share one pattern: an empty string becomes 0 instead of reaching
            // Convert, which would throw FormatException on it. Non-empty cells are parsed with
            // the current culture's number format.
            strTmp = (String)queue.Dequeue();
            newData.TID = (strTmp.Length > 0) ? Convert.ToUInt32(strTmp) : Convert.ToUInt32(0);

            strTmp = (String)queue.Dequeue();
            // Text cells are stored exactly as dequeued, including an empty string.
            newData.Name = strTmp;

            strTmp = (String)queue.Dequeue();
            newData.BundleName = strTmp;

            strTmp = (String)queue.Dequeue();
            newData.TerrainSceneName = strTmp;

            strTmp = (String)queue.Dequeue();
            // Convert.ToSingle uses the current culture, so which decimal separator is accepted
            // depends on the culture the program runs under.
            newData.PosX = (strTmp.Length > 0) ? Convert.ToSingle(strTmp) : Convert.ToSingle(0);

            strTmp = (String)queue.Dequeue();
            newData.PosY = (strTmp.Length > 0) ? Convert.ToSingle(strTmp) : Convert.ToSingle(0);
        
            strTmp = (String)queue.Dequeue();
            // Byte columns accept only whole numbers from 0 to 255. A value like 256 or -1 throws
            // OverflowException instead of wrapping.
            newData.GridCountX = (strTmp.Length > 0) ? Convert.ToByte(strTmp) : Convert.ToByte(0);
            
            strTmp = (String)queue.Dequeue();
            newData.GridCountZ = (strTmp.Length > 0) ? Convert.ToByte(strTmp) : Convert.ToByte(0);

            strTmp = (String)queue.Dequeue();
            newData.DropCount = (strTmp.Length > 0) ? Convert.ToByte(strTmp) : Convert.ToByte(0);

            strTmp = (String)queue.Dequeue();
            newData.LightDegree = (strTmp.Length > 0) ? Convert.ToUInt32(strTmp) : Convert.ToUInt32(0);

            // The StructureColor cell is split on '|' and each non-empty part is parsed as UInt32.
            // For example, "5||7" splits to "5", "" and "7", and stores [5, 7].
            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    // Skipping empty parts lets a blank cell, a trailing '|' or a doubled '|' pass
                    // without a parse error.
                    if (strIndex.Length <= 0)
                        continue;

                    newData.StructureColor.Add(Convert.ToUInt32(strIndex));
                }
            }

            // CamPosLimit and every camera-list cell below follow the same split-and-skip rule,
            // parsing each part as a float.
            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.CamPosLimit.Add(Convert.ToSingle(strIndex));
                }
            }

            // A single float, not a list, even though it sits among the '|'-separated camera
            // columns.
            strTmp = (String)queue.Dequeue();
            newData.CamPosLimitOffset = (strTmp.Length > 0) ? Convert.ToSingle(strTmp) : Convert.ToSingle(0);

            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.CamFOV.Add(Convert.ToSingle(strIndex));
                }
            }

            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.BattleCamFOV.Add(Convert.ToSingle(strIndex));
                }
            }

            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.CamStartPos.Add(Convert.ToSingle(strIndex));
                }
            }

            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.BattleCamStartPos.Add(Convert.ToSingle(strIndex));
                }
            }

            strTmp = (String)queue.Dequeue();
            {
                String[] strArray = strTmp.Split('|');

                foreach (String strIndex in strArray)
                {
                    if (strIndex.Length <= 0)
                        continue;

                    newData.ActionCam.Add(Convert.ToSingle(strIndex));
                }
            }

            // TownBGM and BattleBGM are kept verbatim. Their volume cells, read next, fall back to
            // 0 when empty.
            strTmp = (String)queue.Dequeue();
            newData.TownBGM = strTmp;

            strTmp = (String)queue.Dequeue();
            newData.TownBGM_Volume = (strTmp.Length > 0) ? Convert.ToSingle(strTmp) : Convert.ToSingle(0);

            strTmp = (String)queue.Dequeue();
            newData.BattleBGM = strTmp;

            strTmp = (String)queue.Dequeue();
            newData.BattleBGM_Volume = (strTmp.Length > 0) ? Convert.ToSingle(strTmp) : Convert.ToSingle(0);

            // On a repeated TID the first row wins and later ones are dropped without notice. For
            // the same reason, calling SetData again never replaces a record already in _dicData.
            if (_dicData.ContainsKey(newData.TID))
                continue;

            _dicData.Add(newData.TID, newData);
        }
    }

    /// <summary>
    /// Returns the record for tid, or null when tid is absent, because TryGetValue leaves the out
    /// value at the default for a reference type.
    /// </summary>
    public TableMapData Get(UInt32 tid)
    {
        TableMapData data;
        _dicData.TryGetValue(tid, out data);
        return data;
    }

    /// <summary>
    /// Having a public GetEnumerator lets callers run foreach directly over a TableMap and receive
    /// KeyValuePair entries. Changing _dicData during such a loop makes the enumerator throw
    /// InvalidOperationException.
    /// </summary>
    public Dictionary<UInt32, TableMapData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

    /// <summary>
    /// Uses System.Text.Encoding.Default, whose actual encoding depends on the runtime and the
    /// system it runs on.
    /// </summary>
    public void SaveCSV(String path)
    {
        SaveCSV(path, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes the header rows and then every record in _dicData, creating the directory first when
    /// needed. Rows come out in the dictionary's enumeration order, which is not sorted by TID.
    /// </summary>
    public void SaveCSV(String path, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
            Directory.CreateDirectory(path);

        // The file name is fixed, so every call targets the same file. For example, path "Out"
        // gives "Out/TableMap.csv".
        String filename = String.Format("{0}/TableMap.csv", path);
        SimpleCSVWriter sw = new SimpleCSVWriter(filename, false, encoding);

        String strTmp;
        bool bExistSpcialChr;

        // Copies header rows 0 to 3 from _arrContext. Every cell but the last gets a trailing
        // comma and the quoting check, while the last cell is written without the check and ends
        // the line with CRLF. Each header array must hold at least one element, or GetValue(-1)
        // throws.
        for (byte col = 0; col < 4; col++)
        {
            System.Array array = _arrContext[col];

            for (int i = 0; i < array.Length - 1; i++)
            {
                // A cell containing a double quote, comma or apostrophe is wrapped in double
                // quotes. For example, a,b becomes "a,b", so its comma is not read as a column
                // break. The characters inside are written unchanged.
                bExistSpcialChr = ((String)array.GetValue(i)).Contains("\"");
                bExistSpcialChr |= ((String)array.GetValue(i)).Contains(",");
                bExistSpcialChr |= ((String)array.GetValue(i)).Contains("'");
                if (bExistSpcialChr)
                {
                    sw.Write("\"");
                }

                sw.Write((String)array.GetValue(i));

                if (bExistSpcialChr)
                {
                    sw.Write("\"");
                }

                sw.Write(",");
            }

            sw.Write((String)array.GetValue(array.Length - 1));
            sw.Write("\r\n");
        }

        // One line per record, in the column order SetData reads. Strings use the same
        // quote-when-needed rule as the headers, while integer values go out as plain ToString
        // text.
        foreach (KeyValuePair<UInt32, TableMapData> item in _dicData)
        {
            sw.Write(item.Value.TID.ToString());
            sw.Write(",");

            bExistSpcialChr = item.Value.Name.Contains("\"");
            bExistSpcialChr |= item.Value.Name.Contains(",");
            bExistSpcialChr |= item.Value.Name.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Value.Name);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            bExistSpcialChr = item.Value.BundleName.Contains("\"");
            bExistSpcialChr |= item.Value.BundleName.Contains(",");
            bExistSpcialChr |= item.Value.BundleName.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Value.BundleName);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            bExistSpcialChr = item.Value.TerrainSceneName.Contains("\"");
            bExistSpcialChr |= item.Value.TerrainSceneName.Contains(",");
            bExistSpcialChr |= item.Value.TerrainSceneName.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Value.TerrainSceneName);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            // Float values and float lists go through Cell, while integers and the StructureColor
            // list are written directly. float.ToString uses the current culture, the same one
            // SetData parses with.
            sw.Write(Cell(item.Value.PosX.ToString()));
            sw.Write(",");
        
            sw.Write(Cell(item.Value.PosY.ToString()));
            sw.Write(",");
        
            sw.Write(item.Value.GridCountX.ToString());
            sw.Write(",");
        
            sw.Write(item.Value.GridCountZ.ToString());
            sw.Write(",");
        
            sw.Write(item.Value.DropCount.ToString());
            sw.Write(",");
        
            sw.Write(item.Value.LightDegree.ToString());
            sw.Write(",");

            // Lists are joined with '|', the separator SetData splits on. For example, [3, 12]
            // gives "3|12", and an empty list gives an empty cell, which SetData reads back as an
            // empty list.
            strTmp = string.Empty;
            for (int i = 0; i < item.Value.StructureColor.Count; i++)
            {
                // The empty check is how the first element is recognized: a number's ToString is
                // never empty, so strTmp is empty only before the first append.
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.StructureColor[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.StructureColor[i].ToString();
                }
            }
            sw.Write(strTmp);
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.CamPosLimit.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.CamPosLimit[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.CamPosLimit[i].ToString();
                }
            }
            // CamPosLimit is joined the same way, but unlike StructureColor the joined text passes
            // through Cell before being written.
            sw.Write(Cell(strTmp));
            sw.Write(",");

            // CamPosLimitOffset sits between the CamPosLimit and CamFOV cells, matching its
            // position in SetData.
            sw.Write(Cell(item.Value.CamPosLimitOffset.ToString()));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.CamFOV.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.CamFOV[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.CamFOV[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.BattleCamFOV.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.BattleCamFOV[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.BattleCamFOV[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.CamStartPos.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.CamStartPos[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.CamStartPos[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.BattleCamStartPos.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.BattleCamStartPos[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.BattleCamStartPos[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.Value.ActionCam.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.Value.ActionCam[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.Value.ActionCam[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            // TownBGM gets the same quote-when-needed rule as Name, since a track name with a
            // comma would otherwise split into two cells.
            bExistSpcialChr = item.Value.TownBGM.Contains("\"");
            bExistSpcialChr |= item.Value.TownBGM.Contains(",");
            bExistSpcialChr |= item.Value.TownBGM.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Value.TownBGM);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            sw.Write(Cell(item.Value.TownBGM_Volume.ToString()));
            sw.Write(",");

            bExistSpcialChr = item.Value.BattleBGM.Contains("\"");
            bExistSpcialChr |= item.Value.BattleBGM.Contains(",");
            bExistSpcialChr |= item.Value.BattleBGM.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Value.BattleBGM);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            sw.Write(Cell(item.Value.BattleBGM_Volume.ToString()));
            // The last cell ends the line with CRLF instead of a comma, like the header rows.
            sw.Write("\r\n");
        }

        sw.Close();
    }

    /// <summary>
    /// Same as the four-argument overload, using Encoding.Default.
    /// </summary>
    public void SaveCSV(String path, uint tid, List<TableMapData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }

    /// <summary>
    /// Writes listTbl instead of _dicData, after the same four header rows. tid only picks the file
    /// name: path "Out" and tid 7 give "Out/TableMap_7.csv". listTbl and each of its items must be
    /// non-null.
    /// </summary>
    public void SaveCSV(String path, uint tid, List<TableMapData> listTbl, System.Text.Encoding encoding)
    {
        if (Directory.Exists(path) == false)
            Directory.CreateDirectory(path);

        // Each tid gets its own file, so saves for different tids do not target the same name.
        String filename = String.Format("{0}/TableMap_{1}.csv", path, tid);
        SimpleCSVWriter sw = new SimpleCSVWriter(filename, false, encoding);
        
        String strTmp;
        bool bExistSpcialChr;

        for (byte col = 0; col < 4; col++)
        {
            System.Array array = _arrContext[col];

            for (int i = 0; i < array.Length - 1; i++)
            {
                bExistSpcialChr = ((String)array.GetValue(i)).Contains("\"");
                bExistSpcialChr |= ((String)array.GetValue(i)).Contains(",");
                bExistSpcialChr |= ((String)array.GetValue(i)).Contains("'");
                if (bExistSpcialChr)
                {
                    sw.Write("\"");
                }

                sw.Write((String)array.GetValue(i));

                if (bExistSpcialChr)
                {
                    sw.Write("\"");
                }

                sw.Write(",");
            }

            sw.Write((String)array.GetValue(array.Length - 1));
            sw.Write("\r\n");
        }
        
        // Rows keep the list's order, and a TID that appears twice in the list is written twice,
        // because no dictionary filters it here.
        foreach (TableMapData item in listTbl)
        {
            // The cell layout matches SaveCSV(path, encoding) column for column. A column change
            // there must be repeated here and in SetData, or saved files stop lining up with what
            // SetData reads.
            sw.Write(item.TID.ToString());
            sw.Write(",");

            bExistSpcialChr = item.Name.Contains("\"");
            bExistSpcialChr |= item.Name.Contains(",");
            bExistSpcialChr |= item.Name.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.Name);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            bExistSpcialChr = item.BundleName.Contains("\"");
            bExistSpcialChr |= item.BundleName.Contains(",");
            bExistSpcialChr |= item.BundleName.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.BundleName);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            bExistSpcialChr = item.TerrainSceneName.Contains("\"");
            bExistSpcialChr |= item.TerrainSceneName.Contains(",");
            bExistSpcialChr |= item.TerrainSceneName.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.TerrainSceneName);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            sw.Write(Cell(item.PosX.ToString()));
            sw.Write(",");
        
            sw.Write(Cell(item.PosY.ToString()));
            sw.Write(",");
        
            sw.Write(item.GridCountX.ToString());
            sw.Write(",");
        
            sw.Write(item.GridCountZ.ToString());
            sw.Write(",");
        
            sw.Write(item.DropCount.ToString());
            sw.Write(",");
        
            sw.Write(item.LightDegree.ToString());
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.StructureColor.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.StructureColor[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.StructureColor[i].ToString();
                }
            }
            // StructureColor is written without Cell, like the other integer columns, while the
            // float lists below use it.
            sw.Write(strTmp);
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.CamPosLimit.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.CamPosLimit[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.CamPosLimit[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            sw.Write(Cell(item.CamPosLimitOffset.ToString()));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.CamFOV.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.CamFOV[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.CamFOV[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.BattleCamFOV.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.BattleCamFOV[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.BattleCamFOV[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.CamStartPos.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.CamStartPos[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.CamStartPos[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.BattleCamStartPos.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.BattleCamStartPos[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.BattleCamStartPos[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            strTmp = string.Empty;
            for (int i = 0; i < item.ActionCam.Count; i++)
            {
                if (String.IsNullOrEmpty(strTmp))
                {
                    strTmp = item.ActionCam[i].ToString();
                }
                else
                {
                    strTmp = strTmp + "|" + item.ActionCam[i].ToString();
                }
            }
            sw.Write(Cell(strTmp));
            sw.Write(",");

            bExistSpcialChr = item.TownBGM.Contains("\"");
            bExistSpcialChr |= item.TownBGM.Contains(",");
            bExistSpcialChr |= item.TownBGM.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.TownBGM);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            sw.Write(Cell(item.TownBGM_Volume.ToString()));
            sw.Write(",");

            bExistSpcialChr = item.BattleBGM.Contains("\"");
            bExistSpcialChr |= item.BattleBGM.Contains(",");
            bExistSpcialChr |= item.BattleBGM.Contains("'");
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(item.BattleBGM);
            if (bExistSpcialChr)
            {
                sw.Write("\"");
            }
            sw.Write(",");

            // BattleBGM_Volume closes the row, mirroring the last Dequeue in SetData.
            sw.Write(Cell(item.BattleBGM_Volume.ToString()));
            sw.Write("\r\n");
        }

        sw.Close();
    }

    /// <summary>
    /// Number of distinct TIDs held, which can be less than the number of data rows read because
    /// SetData skips duplicates.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
