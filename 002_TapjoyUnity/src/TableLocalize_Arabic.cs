/*
 * Adds nothing to TableLocalize; both constructors pass their arguments straight to it.
 */
using UnityEngine;

public class TableLocalize_Arabic : TableLocalize
{
	public TableLocalize_Arabic( string filename, System.Text.Encoding _Encoding ) : base( filename, _Encoding ){}
	public TableLocalize_Arabic( byte[] buffer, int size, System.Text.Encoding _Encoding ) : base( buffer, size, _Encoding ){}
}
