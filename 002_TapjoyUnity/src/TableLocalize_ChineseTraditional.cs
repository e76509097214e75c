/*
 * Adds nothing to TableLocalize; its two constructors simply forward filename or buffer, size and
 * encoding to it.
 */
using UnityEngine;

public class TableLocalize_ChineseTraditional : TableLocalize
{
	public TableLocalize_ChineseTraditional( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
	public TableLocalize_ChineseTraditional( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}
}
