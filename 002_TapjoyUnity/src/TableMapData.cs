/*
 * Holds one map's settings as public fields: name strings, grid and drop counts, positions,
 * volumes, and several float and uint lists that start empty rather than null. No parsing or
 * behaviour is defined here.
 */
using UnityEngine;
using System.Collections.Generic;


public class TableMapData
{
	public uint TID;
	public string Name;
	public string BundleName;
	public string TerrainSceneName;
	public List<uint> StructureColor = new List<uint>();
	public float PosX;
	public float PosY;
	public byte GridCountX;
	public byte GridCountZ;
	public byte DropCount;
	public uint LightDegree;
	public List<float> CamPosLimit = new List<float>();
	public float CamPosLimitOffset;
	public List<float> CamFOV = new List<float>();
	public List<float> BattleCamFOV = new List<float>();
	public List<float> CamStartPos = new List<float>();
	public List<float> BattleCamStartPos = new List<float>();
	public List<float> ActionCam = new List<float>();
	public string TownBGM;
	public float TownBGM_Volume;
	public string BattleBGM;
	public float BattleBGM_Volume;
}
