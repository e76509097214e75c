/*
 * Adds nothing to TableLocalize; both constructors pass their arguments straight to it.
 */
using UnityEngine;

public class TableLocalize_Japanese : TableLocalize
{
	public TableLocalize_Japanese( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
	public TableLocalize_Japanese( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}
}
