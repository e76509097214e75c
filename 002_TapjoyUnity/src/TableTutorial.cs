/*
 * Loads tutorial rows from a table parsed by the base class into a dictionary keyed by TID, and
 * writes rows back out as CSV text. SetData walks the base class's row list from row 4 on,
 * dequeuing each row's cells in a fixed column order and turning empty cells into zero. Get and
 * GetEnumerator read that dictionary. The SaveCSV overloads first copy four rows from _arrContext,
 * then write one line per record in the same column order SetData reads, so a saved file can be
 * parsed again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

public class TableTutorial : TableBase
{
	/// <summary>
	/// Filled only by SetData. An empty TID cell becomes key 0, and when two rows share a TID, only
	/// the first one read is kept.
	/// </summary>
	public Dictionary<uint, TableTutorialData> _dicData = new Dictionary<uint, TableTutorialData>();

	public TableTutorial(string filename, Encoding _Encoding) : base(filename, _Encoding)
	{
	}

	public TableTutorial(byte[] buffer, int size, Encoding _Encoding) : base(buffer, size, _Encoding)
	{
	}

	public override void SetData()
	{
		// Rows 0 to 3 are skipped, and each later row is a Queue of cell strings. The order of the
		// Dequeue calls below is the column order, and it must match the write order in both
		// SaveCSV methods. A row with fewer cells makes Dequeue throw InvalidOperationException.
		for (int i = 4; i < _alistString.Count; i++)
		{
			Queue queue = (Queue)_alistString[i];
			TableTutorialData tableTutorialData = new TableTutorialData();
			string text = (string)queue.Dequeue();
			// An empty cell gives 0 instead of going to Convert, which would throw FormatException
			// on text that is not a number and OverflowException on values out of range.
			tableTutorialData.TID = ((text.Length != 0) ? Convert.ToUInt32(text) : 0u);
			tableTutorialData.Comment = (string)queue.Dequeue();
			string text2 = (string)queue.Dequeue();
			tableTutorialData.Race = ((text2.Length != 0) ? Convert.ToByte(text2) : (byte)0);
			string text3 = (string)queue.Dequeue();
			tableTutorialData.Type = ((text3.Length != 0) ? Convert.ToByte(text3) : (byte)0);
			string text4 = (string)queue.Dequeue();
			tableTutorialData.TypeCondition = ((text4.Length != 0) ? Convert.ToUInt32(text4) : 0u);
			string text5 = (string)queue.Dequeue();
			tableTutorialData.Kind = ((text5.Length != 0) ? Convert.ToByte(text5) : (byte)0);
			string text6 = (string)queue.Dequeue();
			tableTutorialData.Step = ((text6.Length != 0) ? Convert.ToByte(text6) : (byte)0);
			string text7 = (string)queue.Dequeue();
			tableTutorialData.StartDialog = ((text7.Length != 0) ? Convert.ToUInt32(text7) : 0u);
			string text8 = (string)queue.Dequeue();
			tableTutorialData.EndDialog = ((text8.Length != 0) ? Convert.ToUInt32(text8) : 0u);
			string text9 = (string)queue.Dequeue();
			// The cell holds '|'-separated dialog ids: "12|34|" splits into "12", "34" and "", the
			// empty part is skipped, and the list becomes [12, 34]. An empty cell leaves the list
			// empty.
			string[] array = text9.Split('|');
			foreach (string text10 in array)
			{
				if (text10.Length != 0)
				{
					tableTutorialData.EventDialog.Add(Convert.ToUInt32(text10));
				}
			}
			string text11 = (string)queue.Dequeue();
			string[] array2 = text11.Split('|');
			foreach (string text12 in array2)
			{
				if (text12.Length != 0)
				{
					// '|' is the separator here too, so a message that contains '|' comes back as
					// two entries, and empty messages are never added.
					tableTutorialData.GuideMessage.Add(text12);
				}
			}
			string text13 = (string)queue.Dequeue();
			tableTutorialData.TutorialTID = ((text13.Length != 0) ? Convert.ToUInt32(text13) : 0u);
			string text14 = (string)queue.Dequeue();
			tableTutorialData.TutorialValue = ((text14.Length != 0) ? Convert.ToUInt32(text14) : 0u);
			string text15 = (string)queue.Dequeue();
			// Convert.ToSingle parses with the current culture, and SaveCSV writes with
			// float.ToString; the saves quote such a cell so a comma-decimal culture keeps the
			// column split.
			tableTutorialData.PosX = ((text15.Length != 0) ? Convert.ToSingle(text15) : 0f);
			string text16 = (string)queue.Dequeue();
			tableTutorialData.PosZ = ((text16.Length != 0) ? Convert.ToSingle(text16) : 0f);
			string text17 = (string)queue.Dequeue();
			tableTutorialData.StartUI = ((text17.Length != 0) ? Convert.ToByte(text17) : (byte)0);
			// A repeated TID keeps the first row read and drops the later one without any error.
			if (!_dicData.ContainsKey(tableTutorialData.TID))
			{
				_dicData.Add(tableTutorialData.TID, tableTutorialData);
			}
		}
	}

	public TableTutorialData Get(uint tid)
	{
		// When the TID is missing, TryGetValue leaves value at its default, so the caller gets
		// that default and no exception.
		_dicData.TryGetValue(tid, out TableTutorialData value);
		return value;
	}

	/// <summary>
	/// Returns the dictionary's struct enumerator, which lets foreach run over the table directly.
	/// Changing _dicData during such a loop makes the enumerator throw.
	/// </summary>
	public Dictionary<uint, TableTutorialData>.Enumerator GetEnumerator()
	{
		return _dicData.GetEnumerator();
	}

	public void SaveCSV(string path)
	{
		// Encoding.Default is the platform's default encoding, so the same table can be written
		// with different bytes on different runtimes.
		SaveCSV(path, Encoding.Default);
	}

	public void SaveCSV(string path, Encoding encoding)
	{
		// path names a directory, and the file name inside it is fixed, so each call overwrites
		// TableTutorial.csv (append is false).
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		string path2 = $"{path}/TableTutorial.csv";
		SimpleCSVWriter simpleCSVWriter = new SimpleCSVWriter(path2, append: false, encoding);
		// Copies the four rows kept in _arrContext. A cell that contains a double quote, comma or
		// apostrophe is wrapped in double quotes and written as is. Cells are joined by commas,
		// and each row ends in CRLF.
		for (byte b = 0; b < 4; b++)
		{
			Array array = _arrContext[b];
			// The last cell is written after the loop, at 124, so the row gets no trailing comma;
			// that last cell is never wrapped in quotes.
			for (int i = 0; i < array.Length - 1; i++)
			{
				bool flag = ((string)array.GetValue(i)).Contains("\"");
				flag |= ((string)array.GetValue(i)).Contains(",");
				flag |= ((string)array.GetValue(i)).Contains("'");
				if (flag)
				{
					simpleCSVWriter.Write("\"");
				}
				simpleCSVWriter.Write((string)array.GetValue(i));
				if (flag)
				{
					simpleCSVWriter.Write("\"");
				}
				simpleCSVWriter.Write(",");
			}
			simpleCSVWriter.Write((string)array.GetValue(array.Length - 1));
			simpleCSVWriter.Write("\r\n");
		}
		// Rows follow the dictionary's enumeration order, with the columns in SetData's read
		// order.
		foreach (KeyValuePair<uint, TableTutorialData> item in _dicData)
		{
			simpleCSVWriter.Write(item.Value.TID.ToString());
			simpleCSVWriter.Write(",");
			bool flag2 = item.Value.Comment.Contains("\"");
			flag2 |= item.Value.Comment.Contains(",");
			flag2 |= item.Value.Comment.Contains("'");
			if (flag2)
			{
				simpleCSVWriter.Write("\"");
			}
			simpleCSVWriter.Write(item.Value.Comment);
			if (flag2)
			{
				simpleCSVWriter.Write("\"");
			}
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.Race.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.Type.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.TypeCondition.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.Kind.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.Step.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.StartDialog.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.EndDialog.ToString());
			simpleCSVWriter.Write(",");
			// Joins the ids with '|': for [12, 34], the first pass sets "12" and the second
			// appends "|34", giving "12|34". SetData's split reads this back as the same list.
			string text = string.Empty;
			List<uint> eventDialog = item.Value.EventDialog;
			for (int j = 0; j < eventDialog.Count; j++)
			{
				if (string.IsNullOrEmpty(text))
				{
					text = eventDialog[j].ToString();
				}
				else
				{
					text = text + "|" + eventDialog[j].ToString();
				}
			}
			simpleCSVWriter.Write(text);
			simpleCSVWriter.Write(",");
			text = string.Empty;
			List<string> guideMessage = item.Value.GuideMessage;
			for (int k = 0; k < guideMessage.Count; k++)
			{
				if (string.IsNullOrEmpty(text))
				{
					text = guideMessage[k].ToString();
				}
				else
				{
					text = text + "|" + guideMessage[k].ToString();
				}
			}
			// The joined messages form one cell, so a single comma or quote in any message wraps
			// the whole cell in quotes.
			bool flag3 = text.Contains("\"") || text.Contains(",") || text.Contains("'");
			simpleCSVWriter.Write(flag3 ? ("\"" + text + "\"") : text);
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.TutorialTID.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.TutorialValue.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(FloatCell(item.Value.PosX));
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(FloatCell(item.Value.PosZ));
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Value.StartUI.ToString());
			simpleCSVWriter.Write("\r\n");
		}
		// The file is complete only after Close.
		simpleCSVWriter.Close();
	}

	public void SaveCSV(string path, uint tid, List<TableTutorialData> listTbl)
	{
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}

	/// <summary>
	/// Same format as the other SaveCSV, but the rows come from listTbl in list order rather than
	/// from _dicData. Duplicate TIDs in the list are all written. The file name carries tid, so tid
	/// 7 writes TableTutorial_7.csv in path.
	/// </summary>
	public void SaveCSV(string path, uint tid, List<TableTutorialData> listTbl, Encoding encoding)
	{
		if (!Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		string path2 = $"{path}/TableTutorial_{tid}.csv";
		SimpleCSVWriter simpleCSVWriter = new SimpleCSVWriter(path2, append: false, encoding);
		for (byte b = 0; b < 4; b++)
		{
			Array array = _arrContext[b];
			for (int i = 0; i < array.Length - 1; i++)
			{
				bool flag = ((string)array.GetValue(i)).Contains("\"");
				flag |= ((string)array.GetValue(i)).Contains(",");
				flag |= ((string)array.GetValue(i)).Contains("'");
				if (flag)
				{
					simpleCSVWriter.Write("\"");
				}
				simpleCSVWriter.Write((string)array.GetValue(i));
				if (flag)
				{
					simpleCSVWriter.Write("\"");
				}
				simpleCSVWriter.Write(",");
			}
			simpleCSVWriter.Write((string)array.GetValue(array.Length - 1));
			simpleCSVWriter.Write("\r\n");
		}
		foreach (TableTutorialData item in listTbl)
		{
			simpleCSVWriter.Write(item.TID.ToString());
			simpleCSVWriter.Write(",");
			bool flag2 = item.Comment.Contains("\"");
			flag2 |= item.Comment.Contains(",");
			flag2 |= item.Comment.Contains("'");
			if (flag2)
			{
				simpleCSVWriter.Write("\"");
			}
			simpleCSVWriter.Write(item.Comment);
			if (flag2)
			{
				simpleCSVWriter.Write("\"");
			}
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Race.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Type.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.TypeCondition.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Kind.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.Step.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.StartDialog.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.EndDialog.ToString());
			simpleCSVWriter.Write(",");
			string text = string.Empty;
			List<uint> eventDialog = item.EventDialog;
			for (int j = 0; j < eventDialog.Count; j++)
			{
				if (string.IsNullOrEmpty(text))
				{
					text = eventDialog[j].ToString();
				}
				else
				{
					text = text + "|" + eventDialog[j].ToString();
				}
			}
			simpleCSVWriter.Write(text);
			simpleCSVWriter.Write(",");
			text = string.Empty;
			List<string> guideMessage = item.GuideMessage;
			for (int k = 0; k < guideMessage.Count; k++)
			{
				if (string.IsNullOrEmpty(text))
				{
					text = guideMessage[k].ToString();
				}
				else
				{
					text = text + "|" + guideMessage[k].ToString();
				}
			}
			bool flag3 = text.Contains("\"") || text.Contains(",") || text.Contains("'");
			simpleCSVWriter.Write(flag3 ? ("\"" + text + "\"") : text);
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.TutorialTID.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.TutorialValue.ToString());
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(FloatCell(item.PosX));
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(FloatCell(item.PosZ));
			simpleCSVWriter.Write(",");
			simpleCSVWriter.Write(item.StartUI.ToString());
			simpleCSVWriter.Write("\r\n");
		}
		simpleCSVWriter.Close();
	}

	/// <summary>
	/// The number of distinct TIDs kept by SetData.
	/// </summary>
	public int Count()
	{
		return _dicData.Count;
	}
}
