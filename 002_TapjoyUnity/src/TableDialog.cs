/*
 * Turns the rows of a dialog table into TableDialogData records keyed by TID and writes them back
 * out as CSV. SetData reads each row from index 4 on as a queue of cell strings, takes the cells
 * in strict column order, and keeps only the first record per TID. Get, the enumerator and Count
 * all read the _dicData dictionary that SetData fills. Both SaveCSV forms write the four header
 * rows held in _arrContext, then one comma-separated line per record in the same column order
 * SetData reads.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

public class TableDialog : TableBase
{
	public Dictionary<uint, TableDialogData> _dicData = new Dictionary<uint, TableDialogData>();
	
	public TableDialog(string filename, Encoding _Encoding): base(filename, _Encoding) {}
	public TableDialog(byte[] buffer, int size, Encoding _Encoding): base(buffer, size, _Encoding) {}

	public override void SetData()
	{
		// Indexes 0 to 3 are skipped, matching the four _arrContext rows that SaveCSV writes ahead
		// of the records; a table with four or fewer rows leaves the dictionary empty.
		for (int y = 4; y < _alistString.Count; ++y)
		{
			// Every Dequeue takes the next cell, so the order of the reads below must match the
			// column order exactly; a row with fewer than the 16 cells read here makes Dequeue
			// throw InvalidOperationException, and extra cells are ignored.
			Queue ps = (Queue)_alistString[y];

			TableDialogData data = new TableDialogData();
			string TID = (string)ps.Dequeue();
			// An empty cell becomes 0; other text goes through Convert.ToUInt32, which throws
			// FormatException for text such as "abc" and OverflowException for "-1" or anything
			// above 4294967295.
			data.TID = TID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(TID);
			data.Comment = (string)ps.Dequeue();
			string ActiveLeft = (string)ps.Dequeue();
			// Byte columns use the same empty-means-0 rule but overflow sooner: "255" parses,
			// "256" throws.
			data.ActiveLeft = ActiveLeft.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(ActiveLeft);
			string ReverseLeft = (string)ps.Dequeue();
			data.ReverseLeft = ReverseLeft.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(ReverseLeft);
			string TIDLeft = (string)ps.Dequeue();
			data.TIDLeft = TIDLeft.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(TIDLeft);
			string RaceLeft = (string)ps.Dequeue();
			data.RaceLeft = RaceLeft.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(RaceLeft);
			data.IconLeft = (string)ps.Dequeue();
			data.NameLeft = (string)ps.Dequeue();
			string ActiveRight = (string)ps.Dequeue();
			data.ActiveRight = ActiveRight.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(ActiveRight);
			string ReverseRight = (string)ps.Dequeue();
			data.ReverseRight = ReverseRight.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(ReverseRight);
			string TIDRight = (string)ps.Dequeue();
			data.TIDRight = TIDRight.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(TIDRight);
			string RaceRight = (string)ps.Dequeue();
			data.RaceRight = RaceRight.Length == 0 ? Convert.ToByte(0) : Convert.ToByte(RaceRight);
			data.IconRight = (string)ps.Dequeue();
			data.NameRight = (string)ps.Dequeue();
			string DialogSplit = (string)ps.Dequeue();
			// Dialog lines share one cell, separated by '|'; "Hello|Bye||" splits into "Hello",
			// "Bye", "", "", and the empty pieces are dropped, so two lines are added.
			string[] Dialog = DialogSplit.Split('|');
			foreach (string Str in Dialog)
			{
				if (Str.Length == 0) continue;
				data.Dialog.Add(Str);
			}
			string NextDialogTID = (string)ps.Dequeue();
			data.NextDialogTID = NextDialogTID.Length == 0 ? Convert.ToUInt32(0) : Convert.ToUInt32(NextDialogTID);

			// With a repeated TID the first row wins; the later row is still fully parsed, so it
			// can still throw, and is then discarded.
			if (_dicData.ContainsKey(data.TID))
				continue;
			
			_dicData.Add(data.TID, data);
		}
	}
	
	/// <summary>
	/// When tid was never loaded, TryGetValue leaves data at its default, which is what gets
	/// returned, so callers must handle a missing entry.
	/// </summary>
	public TableDialogData Get(uint tid)
	{
		TableDialogData data;
		_dicData.TryGetValue(tid, out data);
		return data;
	}
	
	/// <summary>
	/// Having this method lets foreach run directly over the table and yield KeyValuePair entries;
	/// adding to _dicData during such a loop makes the enumerator throw.
	/// </summary>
	public Dictionary<uint, TableDialogData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		// Encoding.Default depends on the machine running the export, so the bytes on disk can
		// differ between systems.
		this.SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		string saveFilename = string.Format("{0}/{1}", path, "TableDialog.csv");
		SimpleCSVWriter writer = new SimpleCSVWriter(saveFilename, false, encoding);
		
		
		
		// 설명 부분을 쓴다
		for (byte i = 0; i < 4; ++i)
		{
			// Each header row is an Array of strings; an empty array would make the
			// GetValue(Length - 1) below throw, so each of the four rows needs at least one value.
			Array arrTB = _arrContext[i];
			
			for (int j = 0; j < arrTB.Length - 1; ++j)
			{
				// A header cell is wrapped in double quotes when it holds a double quote, a comma
				// or an apostrophe; anything inside is written unchanged.
				bool Comma = ((string)(arrTB.GetValue(j))).Contains("\"");
				Comma |= ((string)(arrTB.GetValue(j))).Contains(",");
				Comma |= ((string)(arrTB.GetValue(j))).Contains("'");
				
				if (Comma) writer.Write("\"");
				writer.Write((string)(arrTB.GetValue(j)));
				if (Comma) writer.Write("\"");
				
				writer.Write(",");
			}
			
			writer.Write((string)(arrTB.GetValue(arrTB.Length - 1)));
			writer.Write("\r\n");
		}
		
		
		
		
		// 내용을 쓴다.
		foreach(KeyValuePair<uint, TableDialogData> pair in _dicData )
		{
			// Columns go out in the same 16-column order SetData reads them; a null text field
			// throws NullReferenceException at its Contains check.
			writer.Write(pair.Value.TID.ToString());
			writer.Write(",");
			// Example of the quote rule: a Comment of Hi, there is written as "Hi, there", while
			// Hello stays bare.
			bool _Comma = pair.Value.Comment.Contains("\"");
			_Comma |= pair.Value.Comment.Contains(",");
			_Comma |= pair.Value.Comment.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.Comment);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.ActiveLeft.ToString());
			writer.Write(",");
			writer.Write(pair.Value.ReverseLeft.ToString());
			writer.Write(",");
			writer.Write(pair.Value.TIDLeft.ToString());
			writer.Write(",");
			writer.Write(pair.Value.RaceLeft.ToString());
			writer.Write(",");
			_Comma = pair.Value.IconLeft.Contains("\"");
			_Comma |= pair.Value.IconLeft.Contains(",");
			_Comma |= pair.Value.IconLeft.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.IconLeft);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			_Comma = pair.Value.NameLeft.Contains("\"");
			_Comma |= pair.Value.NameLeft.Contains(",");
			_Comma |= pair.Value.NameLeft.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.NameLeft);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.ActiveRight.ToString());
			writer.Write(",");
			writer.Write(pair.Value.ReverseRight.ToString());
			writer.Write(",");
			writer.Write(pair.Value.TIDRight.ToString());
			writer.Write(",");
			writer.Write(pair.Value.RaceRight.ToString());
			writer.Write(",");
			_Comma = pair.Value.IconRight.Contains("\"");
			_Comma |= pair.Value.IconRight.Contains(",");
			_Comma |= pair.Value.IconRight.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.IconRight);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			_Comma = pair.Value.NameRight.Contains("\"");
			_Comma |= pair.Value.NameRight.Contains(",");
			_Comma |= pair.Value.NameRight.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Value.NameRight);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			// Rejoins the lines with '|', the reverse of the split in SetData: the lines "Hello"
			// and "Bye" become Hello|Bye, and an empty list gives an empty cell.
			string DialogSplit = string.Empty;
			foreach (string Str in pair.Value.Dialog)
			{
				if (string.IsNullOrEmpty(DialogSplit))
					DialogSplit = Str.ToString();
				else
					DialogSplit += "|" + Str.ToString();
			}
			// The joined dialog text is quoted like the other text columns when it contains a
			// double quote, a comma or an apostrophe.
			_Comma = DialogSplit.Contains("\"");
			_Comma |= DialogSplit.Contains(",");
			_Comma |= DialogSplit.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(DialogSplit);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.Value.NextDialogTID.ToString());
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}

	
	
	/// <summary>
	/// Writes listTbl rather than _dicData, in list order and with any repeated TIDs kept; tid only
	/// names the file, so tid 12 with path "Out" gives "Out/TableDialog_12.csv".
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableDialogData> listTbl)
	{
		this.SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	public void SaveCSV(string path, uint tid, List<TableDialogData> listTbl, Encoding encoding)
	{
		if (System.IO.Directory.Exists(path) == false)
		{
			System.IO.Directory.CreateDirectory(path);
		}

		string saveFilename = string.Format("{0}/TableDialog_{1}.csv", path, tid.ToString());
		SimpleCSVWriter writer = new SimpleCSVWriter(saveFilename, false, encoding);
		
		
		
		// 설명 부분을 쓴다
		for (byte i = 0; i < 4; ++i)
		{
			Array arrTB = _arrContext[i];
			
			for (int j = 0; j < arrTB.Length - 1; ++j)
			{
				bool Comma = ((string)(arrTB.GetValue(j))).Contains("\"");
				Comma |= ((string)(arrTB.GetValue(j))).Contains(",");
				Comma |= ((string)(arrTB.GetValue(j))).Contains("'");
				
				if (Comma) writer.Write("\"");
				writer.Write((string)(arrTB.GetValue(j)));
				if (Comma) writer.Write("\"");
				
				writer.Write(",");
			}
			
			writer.Write((string)(arrTB.GetValue(arrTB.Length - 1)));
			writer.Write("\r\n");
		}
		
		
		
		
		// 내용을 쓴다.
		foreach(TableDialogData pair in listTbl )
		{
			writer.Write(pair.TID.ToString());
			writer.Write(",");
			bool _Comma = pair.Comment.Contains("\"");
			_Comma |= pair.Comment.Contains(",");
			_Comma |= pair.Comment.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.Comment);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.ActiveLeft.ToString());
			writer.Write(",");
			writer.Write(pair.ReverseLeft.ToString());
			writer.Write(",");
			writer.Write(pair.TIDLeft.ToString());
			writer.Write(",");
			writer.Write(pair.RaceLeft.ToString());
			writer.Write(",");
			_Comma = pair.IconLeft.Contains("\"");
			_Comma |= pair.IconLeft.Contains(",");
			_Comma |= pair.IconLeft.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.IconLeft);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			_Comma = pair.NameLeft.Contains("\"");
			_Comma |= pair.NameLeft.Contains(",");
			_Comma |= pair.NameLeft.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.NameLeft);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.ActiveRight.ToString());
			writer.Write(",");
			writer.Write(pair.ReverseRight.ToString());
			writer.Write(",");
			writer.Write(pair.TIDRight.ToString());
			writer.Write(",");
			writer.Write(pair.RaceRight.ToString());
			writer.Write(",");
			_Comma = pair.IconRight.Contains("\"");
			_Comma |= pair.IconRight.Contains(",");
			_Comma |= pair.IconRight.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.IconRight);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			_Comma = pair.NameRight.Contains("\"");
			_Comma |= pair.NameRight.Contains(",");
			_Comma |= pair.NameRight.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(pair.NameRight);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			string DialogSplit = string.Empty;
			foreach (string Str in pair.Dialog)
			{
				if (string.IsNullOrEmpty(DialogSplit))
					DialogSplit = Str.ToString();
				else
					DialogSplit += "|" + Str.ToString();
			}
			_Comma = DialogSplit.Contains("\"");
			_Comma |= DialogSplit.Contains(",");
			_Comma |= DialogSplit.Contains("'");
			if (_Comma) writer.Write("\"");
			writer.Write(DialogSplit);
			if (_Comma) writer.Write("\"");
			writer.Write(",");
			writer.Write(pair.NextDialogTID.ToString());
			writer.Write("\r\n");
		}
	
		
		writer.Close();
	}
	
	
	/// <summary>
	/// Counts the distinct TIDs kept by SetData, not the rows read, because repeated TIDs are
	/// dropped.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
