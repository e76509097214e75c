/*
 * Only forwards both constructors to TableBuiltInString; every other member comes from the base
 * class.
 */
using System.Text;

public class TableBuiltInString_Korean : TableBuiltInString {
	public TableBuiltInString_Korean(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_Korean(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
