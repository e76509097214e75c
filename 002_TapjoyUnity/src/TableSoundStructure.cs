/*
 * Loads a sound table from rows of strings into a dictionary keyed by TID, then writes it back out
 * as CSV. SetData walks the inherited _alistString from index 4 on and dequeues 26 cells per row
 * in a fixed column order. It turns empty numeric cells into 0 and keeps the first row seen for
 * each TID. Get, GetEnumerator and Count read that dictionary. The SaveCSV overloads first copy
 * the four rows held in _arrContext, then write one line per record in the order SetData reads the
 * columns, so a saved file lines up with what SetData expects.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

public class TableSoundStructure : TableBase
{
    /// <summary>
    /// Records keyed by TID. SetData fills it, and because it is public a caller can also add or
    /// replace records, which the full-table SaveCSV then writes out.
    /// </summary>
    public Dictionary<System.UInt32, TableSoundStructureData>   _dicData = new Dictionary<System.UInt32, TableSoundStructureData>();

    /// <summary>
    /// Both constructors pass their input straight to TableBase; neither fills _dicData here, which
    /// is the job of SetData.
    /// </summary>
    public TableSoundStructure(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableSoundStructure(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Adds to _dicData without clearing it first, so a second call keeps the earlier records and
    /// skips any row whose TID is already present.
    /// </summary>
    public override void SetData()
    {
        // Starting at 4 skips the first four rows, the same count that SaveCSV copies from
        // _arrContext ahead of the data lines.
        for (int nLoop = 4; nLoop < _alistString.Count; nLoop++)
        {
            // Each row is a queue of cell strings taken from the front, so the Dequeue order below
            // must match the column order exactly. A row with fewer than 26 cells makes Dequeue
            // throw InvalidOperationException.
            System.Collections.Queue    queueString = (System.Collections.Queue)_alistString[nLoop];

            TableSoundStructureData  tdInfo = new TableSoundStructureData();

			string	strTID = (string)queueString.Dequeue();
			// An empty cell gives TID 0. Text that is not a whole number in the UInt32 range makes
			// Convert.ToUInt32 throw: for example, "-1" throws OverflowException and "abc" throws
			// FormatException.
			tdInfo.TID = strTID.Length == 0 ? System.Convert.ToUInt32(0) : System.Convert.ToUInt32(strTID);

			tdInfo.Comment = (string)queueString.Dequeue();
			// Each event (Create, Complete, Destroy, Select, Remove, Fire, Hit, Resource) is read
			// as a group of three cells: a string, then a volume and a delay parsed as floats.
			tdInfo.Create = (string)queueString.Dequeue();

			string	strCreateVolume = (string)queueString.Dequeue();
			// Convert.ToSingle parses with the current culture, so the decimal mark expected in
			// the cell depends on the machine; an empty cell becomes 0.
			tdInfo.CreateVolume = strCreateVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strCreateVolume);

			string	strCreateDelay = (string)queueString.Dequeue();
			tdInfo.CreateDelay = strCreateDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strCreateDelay);

			tdInfo.Complete = (string)queueString.Dequeue();

			string	strCompleteVolume = (string)queueString.Dequeue();
			tdInfo.CompleteVolume = strCompleteVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strCompleteVolume);

			string	strCompleteDelay = (string)queueString.Dequeue();
			tdInfo.CompleteDelay = strCompleteDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strCompleteDelay);

			tdInfo.Destroy = (string)queueString.Dequeue();

			string	strDestroyVolume = (string)queueString.Dequeue();
			tdInfo.DestroyVolume = strDestroyVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strDestroyVolume);

			string	strDestroyDelay = (string)queueString.Dequeue();
			tdInfo.DestroyDelay = strDestroyDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strDestroyDelay);

			tdInfo.Select = (string)queueString.Dequeue();

			string	strSelectVolume = (string)queueString.Dequeue();
			tdInfo.SelectVolume = strSelectVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSelectVolume);

			string	strSelectDelay = (string)queueString.Dequeue();
			tdInfo.SelectDelay = strSelectDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strSelectDelay);

			tdInfo.Remove = (string)queueString.Dequeue();

			string	strRemoveVolume = (string)queueString.Dequeue();
			tdInfo.RemoveVolume = strRemoveVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strRemoveVolume);

			string	strRemoveDelay = (string)queueString.Dequeue();
			tdInfo.RemoveDelay = strRemoveDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strRemoveDelay);

			tdInfo.Fire = (string)queueString.Dequeue();

			string	strFireVolume = (string)queueString.Dequeue();
			tdInfo.FireVolume = strFireVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireVolume);

			string	strFireDelay = (string)queueString.Dequeue();
			tdInfo.FireDelay = strFireDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strFireDelay);

			tdInfo.Hit = (string)queueString.Dequeue();

			string	strHitVolume = (string)queueString.Dequeue();
			tdInfo.HitVolume = strHitVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitVolume);

			string	strHitDelay = (string)queueString.Dequeue();
			tdInfo.HitDelay = strHitDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strHitDelay);

			tdInfo.Resource = (string)queueString.Dequeue();

			string	strResourceVolume = (string)queueString.Dequeue();
			tdInfo.ResourceVolume = strResourceVolume.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strResourceVolume);

			string	strResourceDelay = (string)queueString.Dequeue();
			// Resource is the last group read, and any cells left in the queue after it are
			// ignored.
			tdInfo.ResourceDelay = strResourceDelay.Length == 0 ? System.Convert.ToSingle(0) : System.Convert.ToSingle(strResourceDelay);



            // Duplicate TIDs keep the first row. For example, two rows with TID 12, or two rows
            // with an empty TID (both 0), leave only the earlier one.
            if (_dicData.ContainsKey(tdInfo.TID) == true)
            {
                continue;
            }

            _dicData.Add(tdInfo.TID, tdInfo);
        }
    }

    /// <summary>
    /// Returns the record for tid, or the default of TableSoundStructureData when the key is
    /// absent, because TryGetValue sets outData to default on a miss.
    /// </summary>
    public TableSoundStructureData Get(System.UInt32 tid)
    {
        _dicData.TryGetValue(tid, out TableSoundStructureData  outData);

        return outData;
    }

    /// <summary>
    /// A public GetEnumerator lets callers foreach over the table directly; each item is a
    /// KeyValuePair with the TID as its key.
    /// </summary>
    public Dictionary<uint, TableSoundStructureData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

	/// <summary>
	/// Uses Encoding.Default, which depends on the runtime and the system, so files saved on
	/// different machines can differ byte for byte.
	/// </summary>
	public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

	/// <summary>
	/// Writes the whole dictionary to path/TableSoundStructure.csv. The folder is created if
	/// missing and the four header rows from _arrContext go first. Then comes one line per record
	/// in dictionary enumeration order, which Dictionary does not promise to match load order.
	/// </summary>
	public void SaveCSV(string path, Encoding encoding)
    {
        // 폴더 없으면 생성
        if (false == Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // The path is joined with '/': for example, path "Out" gives
        // "Out/TableSoundStructure.csv".
        string      newPath = string.Format("{0}/TableSoundStructure.csv", path);

		// 덮어쓰기
        SimpleCSVWriter     csvWriter = new SimpleCSVWriter(newPath, false, encoding);
        bool bCheck;
        // Copies back the four rows SetData skipped, so the saved file keeps the same layout and
        // the loader's start index of 4 still lines up.
        for (byte nLoop = 0; nLoop < 4; nLoop++)
        {
            System.Array contextEntity = _arrContext[nLoop];

            // Every cell except the last is wrapped in double quotes when it contains a double
            // quote, comma or single quote, so a,b becomes "a,b". The last cell is written as is
            // and followed by the line break instead of a comma.
            for (int i = 0; i < contextEntity.Length - 1; i++)
            {
                bCheck = ((string)contextEntity.GetValue(i)).Contains("\"");
                bCheck |= ((string)contextEntity.GetValue(i)).Contains(",");
                bCheck |= ((string)contextEntity.GetValue(i)).Contains("'");

                if (bCheck) csvWriter.Write("\"");
                csvWriter.Write((string)contextEntity.GetValue(i));
                if (bCheck) csvWriter.Write("\"");

                csvWriter.Write(",");
            }

            csvWriter.Write((string)contextEntity.GetValue(contextEntity.Length - 1));
            csvWriter.Write("\r\n");
        }

        // Field order here mirrors the Dequeue order in SetData. Adding or moving a column means
        // changing SetData and both record-writing SaveCSV methods together.
        foreach (var kv in _dicData)
        {
            // The TID is written as plain digits and never quoted.
            csvWriter.Write(kv.Value.TID.ToString());
            csvWriter.Write(",");
            
            // String columns get the same three-character quoting check used for the header cells.
            bCheck = kv.Value.Comment.Contains("\"");
            bCheck |= kv.Value.Comment.Contains(",");
            bCheck |= kv.Value.Comment.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Comment);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            bCheck = kv.Value.Create.Contains("\"");
            bCheck |= kv.Value.Create.Contains(",");
            bCheck |= kv.Value.Create.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Create);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            // float.ToString uses the current culture, so in a culture with a comma decimal mark,
            // 0.5 is written as 0,5 and is wrapped in quotes so it stays one column.
            csvWriter.Write(FloatCell(kv.Value.CreateVolume));
            csvWriter.Write(",");
            
            // Each delay is formatted the same way as the volume before it.
            csvWriter.Write(FloatCell(kv.Value.CreateDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Complete.Contains("\"");
            bCheck |= kv.Value.Complete.Contains(",");
            bCheck |= kv.Value.Complete.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Complete);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.CompleteVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.CompleteDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Destroy.Contains("\"");
            bCheck |= kv.Value.Destroy.Contains(",");
            bCheck |= kv.Value.Destroy.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Destroy);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            // Every event group writes string, volume, delay in that order, each followed by a
            // comma.
            csvWriter.Write(FloatCell(kv.Value.DestroyVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.DestroyDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Select.Contains("\"");
            bCheck |= kv.Value.Select.Contains(",");
            bCheck |= kv.Value.Select.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Select);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.SelectVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.SelectDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Remove.Contains("\"");
            bCheck |= kv.Value.Remove.Contains(",");
            bCheck |= kv.Value.Remove.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Remove);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.RemoveVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.RemoveDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Fire.Contains("\"");
            bCheck |= kv.Value.Fire.Contains(",");
            bCheck |= kv.Value.Fire.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Fire);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.FireVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.FireDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Hit.Contains("\"");
            bCheck |= kv.Value.Hit.Contains(",");
            bCheck |= kv.Value.Hit.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Hit);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.HitVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.HitDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Value.Resource.Contains("\"");
            bCheck |= kv.Value.Resource.Contains(",");
            bCheck |= kv.Value.Resource.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.Resource);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.Value.ResourceVolume));
            csvWriter.Write(",");
            
            // The Resource delay ends the line with "\r\n" instead of a comma, giving 26 cells per
            // record.
            csvWriter.Write(FloatCell(kv.Value.ResourceDelay));
			csvWriter.Write("\r\n");
        }
        csvWriter.Close();
    }

	/// <summary>
	/// Saves a caller-supplied list instead of _dicData, using Encoding.Default.
	/// </summary>
	public void SaveCSV(string path, System.UInt32 tid, List<TableSoundStructureData>  listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes listTbl to path/TableSoundStructure_{tid}.csv, so tid 7 gives
    /// "TableSoundStructure_7.csv". The tid only names the file and is not checked against the
    /// records. Header rows still come from this table's _arrContext, and rows follow the list's
    /// order, with duplicates in the list all written because no dictionary is involved.
    /// </summary>
    public void SaveCSV(string path, System.UInt32 tid, List<TableSoundStructureData> listTbl, Encoding encoding)
    {
        // 폴더 없으면 생성
        if (false == Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string      newPath = string.Format("{0}/TableSoundStructure_{1}.csv", path, tid);

		// 덮어쓰기
        SimpleCSVWriter     csvWriter = new SimpleCSVWriter(newPath, false, encoding);
        bool bCheck;
        // Same header copy as the full-table save, so both outputs share the layout SetData
        // expects.
        for (byte nLoop = 0; nLoop < 4; nLoop++)
        {
            System.Array contextEntity = _arrContext[nLoop];

            for (int i = 0; i < contextEntity.Length - 1; i++)
            {
                bCheck = ((string)contextEntity.GetValue(i)).Contains("\"");
                bCheck |= ((string)contextEntity.GetValue(i)).Contains(",");
                bCheck |= ((string)contextEntity.GetValue(i)).Contains("'");

                if (bCheck) csvWriter.Write("\"");
                csvWriter.Write((string)contextEntity.GetValue(i));
                if (bCheck) csvWriter.Write("\"");

                csvWriter.Write(",");
            }

            csvWriter.Write((string)contextEntity.GetValue(contextEntity.Length - 1));
            csvWriter.Write("\r\n");
        }

        // Columns and quoting match the full-table save one for one; keep the two loops in step
        // when changing either.
        foreach (var kv in listTbl)
        {
            // Here kv is a TableSoundStructureData itself, not a key/value pair, so its fields are
            // read directly.
            csvWriter.Write(kv.TID.ToString());
            csvWriter.Write(",");
            
            bCheck = kv.Comment.Contains("\"");
            bCheck |= kv.Comment.Contains(",");
            bCheck |= kv.Comment.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Comment);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            bCheck = kv.Create.Contains("\"");
            bCheck |= kv.Create.Contains(",");
            bCheck |= kv.Create.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Create);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.CreateVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.CreateDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Complete.Contains("\"");
            bCheck |= kv.Complete.Contains(",");
            bCheck |= kv.Complete.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Complete);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.CompleteVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.CompleteDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Destroy.Contains("\"");
            bCheck |= kv.Destroy.Contains(",");
            bCheck |= kv.Destroy.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Destroy);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.DestroyVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.DestroyDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Select.Contains("\"");
            bCheck |= kv.Select.Contains(",");
            bCheck |= kv.Select.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Select);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.SelectVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.SelectDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Remove.Contains("\"");
            bCheck |= kv.Remove.Contains(",");
            bCheck |= kv.Remove.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Remove);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.RemoveVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.RemoveDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Fire.Contains("\"");
            bCheck |= kv.Fire.Contains(",");
            bCheck |= kv.Fire.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Fire);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.FireVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.FireDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Hit.Contains("\"");
            bCheck |= kv.Hit.Contains(",");
            bCheck |= kv.Hit.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Hit);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.HitVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.HitDelay));
            csvWriter.Write(",");
            
            bCheck = kv.Resource.Contains("\"");
            bCheck |= kv.Resource.Contains(",");
            bCheck |= kv.Resource.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Resource);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.ResourceVolume));
            csvWriter.Write(",");
            
            csvWriter.Write(FloatCell(kv.ResourceDelay));
			// Each record line ends after the Resource delay, matching the full-table save.
			csvWriter.Write("\r\n");
        }
        csvWriter.Close();
    }

    /// <summary>
    /// Counts the distinct TIDs in _dicData, not the rows read: skipped duplicates are not counted,
    /// and records added by callers are.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
