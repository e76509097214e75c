/*
 * Adds nothing to TableLocalize; both constructors hand their arguments unchanged to the base
 * class.
 */
using UnityEngine;

public class TableLocalize_ChineseSimplified : TableLocalize
{
	public TableLocalize_ChineseSimplified( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
	public TableLocalize_ChineseSimplified( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}
}
