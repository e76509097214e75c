/*
 * Plain data holder with a TID, text fields, three byte fields and a float Value.
 */
using UnityEngine;
using System;

public class TableGuildBuffData
{
	public uint TID;
	public string Desc;
	public byte GuildLvMin;
	public byte GuildLvMax;
	public byte Type;
	public float Value;
	public string Icon;
	public string Tooltip;
}
