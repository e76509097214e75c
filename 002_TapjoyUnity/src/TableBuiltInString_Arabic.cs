/*
 * Only forwards both constructors to TableBuiltInString, so loading, lookup and saving work
 * exactly as in the base class.
 */
using System.Text;

public class TableBuiltInString_Arabic : TableBuiltInString {
	public TableBuiltInString_Arabic(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_Arabic(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
