/*
 * Holds one dialog row: a TID and comment, left and right sets of active, reverse, TID, race, icon
 * and name values, the next dialog's TID, and an initially empty list of lines.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TableDialogData
{
	public UInt32 TID;
	public string Comment;
	public byte ActiveLeft;
	public byte ReverseLeft;
	public UInt32 TIDLeft;
	public byte RaceLeft;
	public string IconLeft;
	public string NameLeft;
	public byte ActiveRight;
	public byte ReverseRight;
	public UInt32 TIDRight;
	public byte RaceRight;
	public string IconRight;
	public string NameRight;
	public UInt32 NextDialogTID;
	public List<string> Dialog = new List<string>();
}
