/*
 * Forwards both constructors unchanged, and SaveCSV still writes TableBuiltInString.csv, so saving
 * another such table to the same path overwrites it.
 */
using System.Text;

public class TableBuiltInString_ChineseTraditional : TableBuiltInString {
	public TableBuiltInString_ChineseTraditional(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_ChineseTraditional(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
