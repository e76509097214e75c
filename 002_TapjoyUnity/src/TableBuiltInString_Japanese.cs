/*
 * A separate type with no members of its own; both constructors pass their arguments straight to
 * TableBuiltInString.
 */
using System.Text;

public class TableBuiltInString_Japanese : TableBuiltInString {
	public TableBuiltInString_Japanese(string filename, Encoding _Encoding)
		: base(filename, _Encoding)
	{}
	
	public TableBuiltInString_Japanese(byte[] buffer, int size, Encoding _Encoding)
		: base(buffer, size, _Encoding)
	{}
}
