/*
 * Loads a banned-word table keyed by the word itself and writes it back as CSV. Each row holds the
 * word and two '|'-separated lists of small numbers, which SetData turns into set bits in two
 * 32-bit BitArray fields. SaveCSV turns the set bits back into the same list form, so a loaded
 * table can be saved and loaded again. The first four rows are skipped on load and are copied from
 * _arrContext on save.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// One banned word plus two bit sets, where bit n is set when the number n appeared in that
/// column's list.
/// </summary>
public class TableStringBanData
{
    public string BanWord;

	/// <summary>
	/// Holds bits 0 to 31. SetData never sets bit 0, and a listed number of 32 or more makes
	/// BitArray.Set throw ArgumentOutOfRangeException.
	/// </summary>
	public BitArray Type				= new BitArray(32);

	public BitArray CheckType			= new BitArray(32);

}

public class TableStringBan : TableBase
{
    /// <summary>
    /// Keyed by BanWord with the default string comparer, which is ordinal and case-sensitive, so
    /// "Foo" and "foo" are separate entries.
    /// </summary>
    public Dictionary<string, TableStringBanData>   _dicData = new Dictionary<string, TableStringBanData>();

    public TableStringBan(string filename, System.Text.Encoding _Encoding)
        : base(filename, _Encoding)
    {
    }

    public TableStringBan(byte[] buffer, int size, System.Text.Encoding _Encoding)
        : base(buffer, size, _Encoding)
    {
    }

    /// <summary>
    /// Each row yields three cells in order: the word, the Type list and the CheckType list. Like
    /// the other tables, it adds to _dicData without clearing it.
    /// </summary>
    public override void SetData()
    {
        for (int nLoop = 4; nLoop < _alistString.Count; nLoop++)
        {
            System.Collections.Queue    queueString = (System.Collections.Queue)_alistString[nLoop];

            TableStringBanData  tdInfo = new TableStringBanData();

			tdInfo.BanWord = (string)queueString.Dequeue();

			string	strType = (string)queueString.Dequeue();
			if (strType.Length != 0)
			{
				// For example, "3|5|" splits into "3", "5" and "", which sets bits 3 and 5 and
				// skips the empty piece. A non-numeric piece, or one above 65535, makes
				// Convert.ToUInt16 throw.
				string[] strList = strType.Split('|');
				foreach(string strKey in strList)
				{
					if (strKey.Length == 0)
					{
						continue;
					}

					System.UInt16 nKey = System.Convert.ToUInt16(strKey);
					// Zero is dropped, so "0" or "0|0" leaves every bit clear, the same as an
					// empty cell.
					if (nKey == 0)
					{
						continue;
					}

				    tdInfo.Type.Set(nKey, true);
				}
			}

			string	strCheckType = (string)queueString.Dequeue();
			if (strCheckType.Length != 0)
			{
				string[] strList = strCheckType.Split('|');
				foreach(string strKey in strList)
				{
					if (strKey.Length == 0)
					{
						continue;
					}

					System.UInt16 nKey = System.Convert.ToUInt16(strKey);
					if (nKey == 0)
					{
						continue;
					}

				    // CheckType follows the same parsing rules as Type.
				    tdInfo.CheckType.Set(nKey, true);
				}
			}



            // Duplicate words keep the first row; later rows with the same word are ignored.
            if (_dicData.ContainsKey(tdInfo.BanWord) == true)
            {
                continue;
            }

            _dicData.Add(tdInfo.BanWord, tdInfo);
        }
    }

    /// <summary>
    /// Returns the entry for an exact word match, or null when there is none, since
    /// TableStringBanData is a class and TryGetValue leaves the default on a miss.
    /// </summary>
    public TableStringBanData Get(string tid)
    {
        _dicData.TryGetValue(tid, out TableStringBanData  outData);

        return outData;
    }

    public Dictionary<string, TableStringBanData>.Enumerator GetEnumerator()
    {
        return _dicData.GetEnumerator();
    }

	public void SaveCSV(string path)
    {
        SaveCSV(path, Encoding.Default);
    }

	/// <summary>
	/// Writes every entry to path/TableStringBan.csv after the four _arrContext rows, quoting the
	/// word by the same rule as header cells.
	/// </summary>
	public void SaveCSV(string path, Encoding encoding)
    {
        // 폴더 없으면 생성
        if (false == Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string      newPath = string.Format("{0}/TableStringBan.csv", path);

		// 덮어쓰기
        SimpleCSVWriter     csvWriter = new SimpleCSVWriter(newPath, false, encoding);
        string sType;
        bool bCheck;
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

        foreach (var kv in _dicData)
        {
            bCheck = kv.Value.BanWord.Contains("\"");
            bCheck |= kv.Value.BanWord.Contains(",");
            bCheck |= kv.Value.BanWord.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.Value.BanWord);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
			
			// Rebuilds the list from the set bits in ascending order: bits 3 and 5 give "3|5", and
			// no set bits give an empty cell, which SetData reads back as no bits. The result
			// holds only digits and '|', so it is written without quoting.
			sType = string.Empty;
			BitArray TypebitArray = kv.Value.Type;
			for (int nIndex = 0; nIndex < TypebitArray.Count; nIndex++)
			{
				if (TypebitArray[nIndex] == false)
				{
					continue;
				}

				if (string.IsNullOrEmpty(sType))
				{
					sType = nIndex.ToString();
				}
				else
				{
					sType += "|" + nIndex.ToString();
				}
			}
			csvWriter.Write(sType);
            
			csvWriter.Write(",");
			
			// sType is reset here because both columns share it.
			sType = string.Empty;
			BitArray CheckTypebitArray = kv.Value.CheckType;
			for (int nIndex = 0; nIndex < CheckTypebitArray.Count; nIndex++)
			{
				if (CheckTypebitArray[nIndex] == false)
				{
					continue;
				}

				if (string.IsNullOrEmpty(sType))
				{
					sType = nIndex.ToString();
				}
				else
				{
					sType += "|" + nIndex.ToString();
				}
			}
			csvWriter.Write(sType);
			csvWriter.Write("\r\n");
        }
        csvWriter.Close();
    }

	public void SaveCSV(string path, string tid, List<TableStringBanData>  listTbl)
    {
        SaveCSV(path, tid, listTbl, Encoding.Default);
    }

    /// <summary>
    /// Writes listTbl to path/TableStringBan_{tid}.csv, so tid "chat" gives
    /// "TableStringBan_chat.csv". The tid is used only in the file name, and rows follow the list's
    /// order.
    /// </summary>
    public void SaveCSV(string path, string tid, List<TableStringBanData> listTbl, Encoding encoding)
    {
        // 폴더 없으면 생성
        if (false == Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        string      newPath = string.Format("{0}/TableStringBan_{1}.csv", path, tid);

		// 덮어쓰기
        SimpleCSVWriter     csvWriter = new SimpleCSVWriter(newPath, false, encoding);
        string sType;
        bool bCheck;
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

        foreach (var kv in listTbl)
        {
            bCheck = kv.BanWord.Contains("\"");
            bCheck |= kv.BanWord.Contains(",");
            bCheck |= kv.BanWord.Contains("'");

            if (bCheck) csvWriter.Write("\"");
            csvWriter.Write(kv.BanWord);
            if (bCheck) csvWriter.Write("\"");

            csvWriter.Write(",");
			
			sType = string.Empty;
			BitArray TypebitArray = kv.Type;
			for (int nIndex = 0; nIndex < TypebitArray.Count; nIndex++)
			{
				if (TypebitArray[nIndex] == false)
				{
					continue;
				}

				if (string.IsNullOrEmpty(sType))
				{
					sType = nIndex.ToString();
				}
				else
				{
					sType += "|" + nIndex.ToString();
				}
			}
			csvWriter.Write(sType);
            
			csvWriter.Write(",");
			
			sType = string.Empty;
			BitArray CheckTypebitArray = kv.CheckType;
			for (int nIndex = 0; nIndex < CheckTypebitArray.Count; nIndex++)
			{
				if (CheckTypebitArray[nIndex] == false)
				{
					continue;
				}

				if (string.IsNullOrEmpty(sType))
				{
					sType = nIndex.ToString();
				}
				else
				{
					sType += "|" + nIndex.ToString();
				}
			}
			csvWriter.Write(sType);
			csvWriter.Write("\r\n");
        }
        csvWriter.Close();
    }

    /// <summary>
    /// Number of distinct ban words in _dicData.
    /// </summary>
    public int Count()
    {
        return _dicData.Count;
    }
}
