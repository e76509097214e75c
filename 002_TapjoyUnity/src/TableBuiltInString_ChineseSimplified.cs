/*
 * Adds no behaviour; it only passes file or buffer input to TableBuiltInString, giving callers a
 * separate type.
 */
using System.Text;

public class TableBuiltInString_ChineseSimplified : TableBuiltInString {
	public TableBuiltInString_ChineseSimplified(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_ChineseSimplified(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
