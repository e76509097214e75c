/*
 * Only forwards both constructors; reading, Get and SaveCSV all come unchanged from
 * TableBuiltInString.
 */
using System.Text;

public class TableBuiltInString_English : TableBuiltInString {
	public TableBuiltInString_English(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_English(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
