/// <summary>
/// Builds a lookup of skill-value records keyed by TID from rows parsed by the base class, and
/// writes them back out as CSV. SetData skips the first four entries of _alistString and reads each
/// later entry as a queue of cell strings in fixed column order, turning empty cells into zero.
/// Only SetData fills _dicData, and Get, GetEnumerator and Count read it. The SaveCSV overloads
/// first copy four header rows from _arrContext. They then write one line per record in the column
/// order SetData reads, taken either from the whole dictionary or from a list the caller supplies.
/// </summary>
public class TableSkillValue : TableBase {
    /// <summary>
    /// Holds one record per distinct TID; it is public, so outside code can add or remove entries
    /// directly.
    /// </summary>
    public System.Collections.Generic.Dictionary<uint, TableSkillValueData>
        _dicData = new System.Collections.Generic.Dictionary<uint,TableSkillValueData>();
    public TableSkillValue(string filename, System.Text.Encoding _Encoding):base(filename, _Encoding) {}
    public TableSkillValue(byte[]  buffer, int size, System.Text.Encoding _Encoding):base(buffer,size,_Encoding) {}
    public override void SetData() {
        // Index 4 is the first data row; the four entries before it are skipped, matching the four
        // rows that SaveCSV copies from _arrContext.
        for ( int i = 4; i < _alistString.Count; ++i)
        {
            // Each Dequeue takes the next column, so the order of the statements below is the
            // column order. A row with too few cells makes Dequeue throw
            // InvalidOperationException.
            System.Collections.Queue queue = (System.Collections.Queue)_alistString[i];
            TableSkillValueData newData = new TableSkillValueData();
            { string str = (string)queue.Dequeue(); newData.TID = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }
            // Name is stored as read, with no empty-cell handling, so an empty cell stays an empty
            // string.
            newData.Name = (string)queue.Dequeue();
            { string str = (string)queue.Dequeue(); newData.HitType = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.Range = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.HitRange = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.HitAngle = (str.Length == 0) ? System.Convert.ToInt32(0) : System.Convert.ToInt32(str); }
            { string str = (string)queue.Dequeue(); newData.HitRate = (str.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(str); }
            { string str = (string)queue.Dequeue(); newData.Value = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.KindValue = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.AffectTime = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.AffectCount = (str.Length == 0) ? System.Convert.ToUInt16(0) : System.Convert.ToUInt16(str); }
            { string str = (string)queue.Dequeue(); newData.MaxCount = (str.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(str); }
            { string str = (string)queue.Dequeue(); newData.UseCount = (str.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(str); }
            { string str = (string)queue.Dequeue(); newData.CoolTime = (str.Length == 0) ? System.Convert.ToSingle(0) : System.Convert.ToSingle(str); }
            { string str = (string)queue.Dequeue(); newData.BulletTID = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }
            { string str = (string)queue.Dequeue(); newData.ReqMoney = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }
            { string str = (string)queue.Dequeue(); newData.ReqRuneType = (str.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(str); }
            { string str = (string)queue.Dequeue(); newData.ReqRuneValue = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }
            { string str = (string)queue.Dequeue(); newData.UpgradeLimitLv = (str.Length == 0) ? System.Convert.ToByte(0) : System.Convert.ToByte(str); }
            { string str = (string)queue.Dequeue(); newData.UpgradeTime = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }
            { string str = (string)queue.Dequeue(); newData.Exp = (str.Length == 0) ? System.Convert.ToInt32(0) : System.Convert.ToInt32(str); }
            { string str = (string)queue.Dequeue(); newData.ReqHeroPiece = (str.Length == 0) ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(str); }

            // Duplicate TIDs keep the first row and silently drop later ones, so Count can be
            // smaller than the number of data rows.
            if (!_dicData.ContainsKey(newData.TID)) {
                _dicData.Add(newData.TID, newData);
            }
        }
    }
    public TableSkillValueData Get(uint tid)
    {
        // TryGetValue sets value to null when tid is absent, so callers must handle a null result.
        TableSkillValueData value = (TableSkillValueData)null;
        _dicData.TryGetValue(tid, out value);
        return value;
    }
    /// <summary>
    /// Returns the dictionary's struct enumerator; adding or removing entries in _dicData while it
    /// is in use makes the next MoveNext throw.
    /// </summary>
    public System.Collections.Generic.Dictionary<uint, TableSkillValueData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }
    public void SaveCSV(string path)
    {
        // Uses the platform default encoding, which can differ between machines.
        SaveCSV(path, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, System.Text.Encoding encoding)
    {
        // path is a directory, and the file name inside it is fixed, so each call overwrites the
        // previous export.
        if (!System.IO.Directory.Exists(path)) {
            System.IO.Directory.CreateDirectory(path);
        }

        string csvFileName = string.Format("{0}/TableSkillValue.csv", path);
        SimpleCSVWriter csv = new SimpleCSVWriter(csvFileName, false, encoding);
        bool bHit;
        // Copies the four header rows back out unchanged, with cells joined by commas and no comma
        // after the last cell.
        for (byte i = 0; i < 4; ++i)
        {
            System.Array arrData = _arrContext[i];
            for ( int j = 0; j < arrData.Length-1; ++j)
            {
                // A cell containing a double quote, comma or single quote is wrapped in double
                // quotes as it stands, so a,b is written as "a,b".
                bHit = ((string)arrData.GetValue(j)).Contains("\"");
                bHit |= ((string)arrData.GetValue(j)).Contains(",");
                bHit |= ((string)arrData.GetValue(j)).Contains("\'");
                if( bHit ) csv.Write("\"");
                csv.Write((string)arrData.GetValue(j) );
                if( bHit ) csv.Write("\"");
                csv.Write( ",");
            }
            // The last header cell goes through no quote check before it ends the row.
            csv.Write((string)arrData.GetValue(arrData.Length - 1));
            csv.Write("\r\n");
        }
        // Rows come out in dictionary enumeration order, which is not sorted by TID.
        foreach (System.Collections.Generic.KeyValuePair<uint, TableSkillValueData> entry in _dicData)
        {
            csv.Write(entry.Value.TID.ToString());
            csv.Write(",");
            // Name gets the same quoting test as the header cells, so a name like Fire, Ice keeps
            // its comma inside one cell.
            bHit = entry.Value.Name.Contains("\"");
            bHit |= entry.Value.Name.Contains(",");
            bHit |= entry.Value.Name.Contains("\'");
                
            if (bHit) csv.Write("\"");
            csv.Write(entry.Value.Name);
            if (bHit) csv.Write("\"");
            csv.Write(",");
            // Columns must follow the same order as the Dequeue calls in SetData. Floats use the
            // current culture, as SetData reads them; FloatCell quotes one such as 1,5 so it stays
            // one cell.
            csv.Write(FloatCell(entry.Value.HitType));
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.Range));
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.HitRange));
            csv.Write(",");
            // HitAngle is a signed int and may be written with a leading minus sign.
            csv.Write(entry.Value.HitAngle.ToString());
            csv.Write(",");
            csv.Write(entry.Value.HitRate.ToString());
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.Value));
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.KindValue));
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.AffectTime));
            csv.Write(",");
            csv.Write(entry.Value.AffectCount.ToString());
            csv.Write(",");
            csv.Write(entry.Value.MaxCount.ToString());
            csv.Write(",");
            csv.Write(entry.Value.UseCount.ToString());
            csv.Write(",");
            csv.Write(FloatCell(entry.Value.CoolTime));
            csv.Write(",");
            csv.Write(entry.Value.BulletTID.ToString());
            csv.Write(",");
            csv.Write(entry.Value.ReqMoney.ToString());
            csv.Write(",");
            csv.Write(entry.Value.ReqRuneType.ToString());
            csv.Write(",");
            csv.Write(entry.Value.ReqRuneValue.ToString());
            csv.Write(",");
            csv.Write(entry.Value.UpgradeLimitLv.ToString());
            csv.Write(",");
            csv.Write(entry.Value.UpgradeTime.ToString());
            csv.Write(",");
            csv.Write(entry.Value.Exp.ToString());
            csv.Write(",");
            csv.Write(entry.Value.ReqHeroPiece.ToString());
            // Every record line ends in CRLF, the same as the header rows.
            csv.Write("\r\n");
        }
        
        // Nothing reaches the writer after Close, so any new column must be written before this
        // call.
        csv.Close();
    }
    /// <summary>
    /// Writes listTbl instead of _dicData; tid only names the file, so tid 1001 gives
    /// TableSkillValue_1001.csv, and the list is not filtered by it.
    /// </summary>
    public void SaveCSV(string path, uint tid, System.Collections.Generic.List<TableSkillValueData> listTbl)
    {
        SaveCSV(path, tid, listTbl, System.Text.Encoding.Default);
    }
    public void SaveCSV(string path, uint tid, System.Collections.Generic.List<TableSkillValueData> listTbl, System.Text.Encoding encoding)
    {
        if (!System.IO.Directory.Exists(path)) {
            System.IO.Directory.CreateDirectory(path);
        }
        
        // Files for different tid values sit side by side in the same directory.
        string csvFileName = string.Format("{0}/TableSkillValue_{1}.csv", path, tid);
        SimpleCSVWriter csv = new SimpleCSVWriter(csvFileName, false, encoding);
        bool bHit;
        for (byte i = 0; i < 4; ++i)
        {
            // The header rows come from this table's own _arrContext, even though the records come
            // from the caller's list.
            System.Array arrData = _arrContext[i];
            for ( int j = 0; j < arrData.Length-1; ++j)
            {
                bHit = ((string)arrData.GetValue(j)).Contains("\"");
                bHit |= ((string)arrData.GetValue(j)).Contains(",");
                bHit |= ((string)arrData.GetValue(j)).Contains("\'");
                if( bHit ) csv.Write("\"");
                csv.Write((string)arrData.GetValue(j) );
                if( bHit ) csv.Write("\"");
                csv.Write( ",");
            }
            csv.Write((string)arrData.GetValue(arrData.Length - 1));
            csv.Write("\r\n");
        }
        // List order and any duplicate TIDs are kept exactly as given, and a null entry throws
        // NullReferenceException on its first field.
        foreach (TableSkillValueData val in listTbl )
        {
            csv.Write(val.TID.ToString());
            csv.Write(",");
            bHit = val.Name.Contains("\"");
            bHit |= val.Name.Contains(",");
            bHit |= val.Name.Contains("\'");
                
            if (bHit) csv.Write("\"");
            csv.Write(val.Name);
            if (bHit) csv.Write("\"");
            csv.Write(",");
            // The column order here must match the full-table overload and SetData, or the file
            // will not read back correctly.
            csv.Write(FloatCell(val.HitType));
            csv.Write(",");
            csv.Write(FloatCell(val.Range));
            csv.Write(",");
            csv.Write(FloatCell(val.HitRange));
            csv.Write(",");
            csv.Write(val.HitAngle.ToString());
            csv.Write(",");
            csv.Write(val.HitRate.ToString());
            csv.Write(",");
            csv.Write(FloatCell(val.Value));
            csv.Write(",");
            csv.Write(FloatCell(val.KindValue));
            csv.Write(",");
            csv.Write(FloatCell(val.AffectTime));
            csv.Write(",");
            csv.Write(val.AffectCount.ToString());
            csv.Write(",");
            csv.Write(val.MaxCount.ToString());
            csv.Write(",");
            csv.Write(val.UseCount.ToString());
            csv.Write(",");
            csv.Write(FloatCell(val.CoolTime));
            csv.Write(",");
            csv.Write(val.BulletTID.ToString());
            csv.Write(",");
            csv.Write(val.ReqMoney.ToString());
            csv.Write(",");
            csv.Write(val.ReqRuneType.ToString());
            csv.Write(",");
            csv.Write(val.ReqRuneValue.ToString());
            csv.Write(",");
            csv.Write(val.UpgradeLimitLv.ToString());
            csv.Write(",");
            csv.Write(val.UpgradeTime.ToString());
            csv.Write(",");
            csv.Write(val.Exp.ToString());
            csv.Write(",");
            csv.Write(val.ReqHeroPiece.ToString());
            csv.Write("\r\n");
        }
        
        csv.Close();
    }
    /// <summary>
    /// Counts distinct TIDs loaded, not data rows read.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
