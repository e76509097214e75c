/*
 * Holds one random-box row: a TID, description, box type and ten numbered Reward and Rate fields,
 * 01 through 10, with no parsing or logic of its own.
 */
using UnityEngine;


public class TableRandomBoxData
{
	public uint TID;
	public string Desc;
	public byte BoxType;
	public uint Reward_01;
	public uint Rate_01;
	public uint Reward_02;
	public uint Rate_02;
	public uint Reward_03;
	public uint Rate_03;
	public uint Reward_04;
	public uint Rate_04;
	public uint Reward_05;
	public uint Rate_05;
	public uint Reward_06;
	public uint Rate_06;
	public uint Reward_07;
	public uint Rate_07;
	public uint Reward_08;
	public uint Rate_08;
	public uint Reward_09;
	public uint Rate_09;
	public uint Reward_10;
	public uint Rate_10;
}
