/*
 * Maps a race type to its map table ID from game settings.
 */
using UnityEngine;

public class MapBase
{
    static public uint GetRaceMapDataID(RaceType type)
    {
        return GameMgr.GameSetting.RaceMapTID[(int)type];
    }
}
