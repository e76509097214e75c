/*
 * Plain record of fifteen public fields with no behaviour; each byte field holds only 0 to 255, so
 * values outside that range do not fit.
 */
using System;

public class TableBulletData {
	public uint TID;
	public string Desc;
	public byte Type;
	public string BulletName;
	public float Scale;
	public float Speed;
	public byte AccelType;
	public byte Angle;
	public byte NoneTarget;
	public float NoneTargetRand;
	public byte DontRotate;
	public string FireNodeName;
	public float Delay;
	public byte BulletCount;
	public byte DistanceAngle;
}
