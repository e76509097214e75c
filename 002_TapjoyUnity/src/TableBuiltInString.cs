/*
 * Loads a two-column string table, Key and Local, into a dictionary keyed by the Key text, and can
 * save it as CSV. SetData takes the two cells of each row queue, and the first row for a given key
 * wins. Get looks up by exact, case-sensitive key. The SaveCSV overloads write four header rows
 * from _arrContext and then one Key,Local line per record, quoting either cell when it contains a
 * double quote, comma or single quote.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class TableBuiltInStringData {
	public string Key;
	public string Local;
}

public class TableBuiltInString : TableBase {
	/// <summary>
	/// Uses the default string comparer, so "Ok" and "ok" are different keys.
	/// </summary>
	public Dictionary<string, TableBuiltInStringData> _dicData = new Dictionary<string, TableBuiltInStringData>();
	
	public TableBuiltInString(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
	
	public override void SetData() {
		// Rows before the TableContextKind.DATATYPE index are not read as data.
		for(int i = (int)TableBase.TableContextKind.DATATYPE; i < _alistString.Count; i++) {
			Queue strdata = (Queue)_alistString[i];
			
			TableBuiltInStringData data = new TableBuiltInStringData();
			// Cells are taken as text without conversion, so an empty cell gives an empty Key or
			// Local, never a number.
			data.Key	= (string)strdata.Dequeue();
			data.Local	= (string)strdata.Dequeue();
			
			// A repeated key, including a repeated empty key, keeps the first row's Local text.
			if(_dicData.ContainsKey(data.Key)) {
				continue;
			}
			
			_dicData.Add(data.Key, data);
		}
	}
	
	/// <summary>
	/// Returns null when the key is absent; a null key makes TryGetValue throw
	/// ArgumentNullException.
	/// </summary>
	public TableBuiltInStringData Get(string tid) {
		TableBuiltInStringData ret;
		
		_dicData.TryGetValue(tid, out ret);
		
		return ret;
	}
	
	public Dictionary<string, TableBuiltInStringData>.Enumerator GetEnumerator() {
		return _dicData.GetEnumerator();
	}
	
	public void SaveCSV(string path) {
		SaveCSV(path, Encoding.Default);
	}
	
	/// <summary>
	/// Writes to &lt;path&gt;/TableBuiltInString.csv, creating the directory if it is missing.
	/// </summary>
	public void SaveCSV(string path, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBuiltInString.csv", path));
		
		SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);
		
		for(byte ui = 0; ui < 4; ui++) {
			Array context = _arrContext[ui];
			
			for(int i = 0; i < context.Length - 1; i++) {
				bool option = ((string)context.GetValue(i)).Contains("\"");
				option |= ((string)context.GetValue(i)).Contains(",");
				option |= ((string)context.GetValue(i)).Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write((string)context.GetValue(i));
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			writer.Write((string)context.GetValue(context.Length - 1));
			writer.Write("\r\n");
		}
		
		// Key ends with a comma; Local is the last column, so it is followed only by CRLF.
		for(Dictionary<string, TableBuiltInStringData>.Enumerator it = _dicData.GetEnumerator();it.MoveNext();) {
			{
				bool option = it.Current.Value.Key.Contains("\"");
				option |= it.Current.Value.Key.Contains(",");
				option |= it.Current.Value.Key.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Current.Value.Key);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			{
				bool option = it.Current.Value.Local.Contains("\"");
				option |= it.Current.Value.Local.Contains(",");
				option |= it.Current.Value.Local.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Current.Value.Local);
				
				if(option) {
					writer.Write("\"");
				}
			}
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	public void SaveCSV(string path, string tid, List<TableBuiltInStringData> listTbl) {
		SaveCSV(path, tid, listTbl, Encoding.Default);
	}
	
	/// <summary>
	/// Writes listTbl, not the loaded dictionary, to TableBuiltInString_&lt;tid&gt;.csv, so tid
	/// only names the file.
	/// </summary>
	public void SaveCSV(string path, string tid, List<TableBuiltInStringData> listTbl, System.Text.Encoding encoding) {
		if(!System.IO.Directory.Exists( path )) {
			System.IO.Directory.CreateDirectory( path );
		}
		
		string filename = string.Concat(string.Format("{0}/TableBuiltInString_{1}.csv", path, tid));
		
		SimpleCSVWriter writer = new SimpleCSVWriter(filename, false, encoding);
		
		for(byte ui = 0; ui < 4; ui++) {
			Array context = _arrContext[ui];
			
			for(int i = 0; i < context.Length - 1; i++) {
				bool option = ((string)context.GetValue(i)).Contains("\"");
				option |= ((string)context.GetValue(i)).Contains(",");
				option |= ((string)context.GetValue(i)).Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write((string)context.GetValue(i));
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			writer.Write((string)context.GetValue(context.Length - 1));
			writer.Write("\r\n");
		}
		
		// Each list entry becomes one line, in list order.
		for(int i = 0;i < listTbl.Count;i++) {
			TableBuiltInStringData it = listTbl[i];
			
			{
				bool option = it.Key.Contains("\"");
				option |= it.Key.Contains(",");
				option |= it.Key.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Key);
				
				if(option) {
					writer.Write("\"");
				}
				writer.Write(",");
			}
			
			{
				bool option = it.Local.Contains("\"");
				option |= it.Local.Contains(",");
				option |= it.Local.Contains("'");
				
				if(option) {
					writer.Write("\"");
				}
				
				writer.Write(it.Local);
				
				if(option) {
					writer.Write("\"");
				}
			}
			
			writer.Write("\r\n");
		}
		
		writer.Close();
	}
	
	/// <summary>
	/// Counts distinct keys kept by SetData.
	/// </summary>
	public int Count() {
		return _dicData.Count;
	}
}
