/*
 * Reads client settings from the settings table that GameMgr.Table exposes and caches each one in
 * a field, so the table is looked up at most once per property in the normal case. Each getter
 * tests its field against an "unset" marker (empty string, float.MaxValue, byte.MaxValue, null
 * array or a bool flag). If the marker is still there, it fetches the row for one Type member,
 * converts one of its Value1/Value2/Value3 columns and stores the result. Several properties share
 * a row and read different columns. No property can be read until GameMgr.Table can answer
 * GetClientSettingData.
 */
using System;
using UnityEngine;

public class GameSettingMgr
{
    /// <summary>
    /// Keys passed to GetClientSettingData, one per settings row. A row carries up to three values,
    /// and several properties below read different columns of the same key, such as HUDScaleLimit
    /// for the min and max or WaitForCheckingAlive for three timers.
    /// </summary>
    public enum Type
    {
        ServerIPPort,
        KeepingSessionTime,
        RaceMapTID,
        GridSize,
        CameraTranslateLength,
        CameraWheelSpeed,
        CameraMoveScale,
        CameraSlideTime,
        ColorCharacterDyeing,
        ColorCharacterEnemy,
        TapCriticalLength,
        TapCriticalTime,
        HUDScaleLimit,
        HUDOptionPos,
        HUDBuildTimePos,
        HUDLevelPos,
        HUDMenuPos,
        HUDNamePos,
        HUDActionIconPos,
        HUDHeroIconPos,
        HUDSkillTimerPos,
        HUDHeroDefencePos,
        HUDUpgradePos,
        HUDRaceSkillPos,
        HUDRewardPos,
        HUDSummonPos,
        HUDBattleAlarmPos,
        WaitForCheckingAlive,
        NightPushTime,
        MaxNationEmblem,
    }

    /// <summary>
    /// Empty string marks "not loaded yet". If the table itself holds an empty value, the check
    /// never passes and the table is queried again on every read.
    /// </summary>
    string  m_CachedServerIP = string.Empty;
    string  m_CachedServerPort = string.Empty;
    /// <summary>
    /// float.MaxValue is the "not loaded" marker for this field and for every float cache below. A
    /// setting whose real value is float.MaxValue would be fetched from the table on every access
    /// instead of being cached.
    /// </summary>
    float   m_CachedReconnectTime = float.MaxValue;
    float   m_CachedRequestTime = float.MaxValue;

    public string ServerIP
    {
        get
        {
            if(string.IsNullOrEmpty(m_CachedServerIP) == false)
                return m_CachedServerIP;

            // IP and port come from the same ServerIPPort row, Value1 and Value2, but each is
            // cached on its own, so reading both queries the row twice.
            TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.ServerIPPort);
            m_CachedServerIP = data.Value1;
            return m_CachedServerIP;
        }
    }

    public string ServerPort
    {
        get
        {
            if (string.IsNullOrEmpty(m_CachedServerPort) == false)
                return m_CachedServerPort;

            // Port is kept as the raw string from Value2 and is not parsed to a number here.
            TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.ServerIPPort);
            m_CachedServerPort = data.Value2;
            return m_CachedServerPort;
        }
    }

    /// <summary>
    /// Value1 of the KeepingSessionTime row, parsed as a float. RequestTime reads Value2 of the
    /// same row.
    /// </summary>
    public float RecconectTime
    {
        get
        {
            if (m_CachedReconnectTime != float.MaxValue)
                return m_CachedReconnectTime;
            
            TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.KeepingSessionTime);
            // Convert.ToSingle on a string parses it using the current culture. Text that is not a
            // number throws FormatException, the field keeps float.MaxValue, and the next read
            // tries again.
            m_CachedReconnectTime = Convert.ToSingle(data.Value1);
            return m_CachedReconnectTime;
        }
    }

    public float RequestTime
    {
        get
        {
            if (m_CachedRequestTime != float.MaxValue)
                return m_CachedRequestTime;

            TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.KeepingSessionTime);
            m_CachedRequestTime = Convert.ToSingle(data.Value2);
            return m_CachedRequestTime;
        }
    }

    /// <summary>
    /// Null means not built yet. Once built, the same array instance is handed to every caller, so
    /// a caller writing into it changes the cached values for everyone.
    /// </summary>
    uint[] m_CachedMapTID;
    public uint[] RaceMapTID
    {
        get
        {
            if( m_CachedMapTID == null)
            {
                // Length is MapCreateType.MapCount, but only the Circuit, SigleMap and Arena slots
                // are filled below. Any other index stays 0.
                m_CachedMapTID = new uint[(int)MapCreateType.MapCount];
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.RaceMapTID);

                // Each column is parsed as an unsigned 32-bit id. A negative or too-large value
                // makes Convert.ToUInt32 throw, which leaves m_CachedMapTID holding a partly
                // filled array. Later reads then return that array without retrying.
                m_CachedMapTID[(int)MapCreateType.Circuit] = Convert.ToUInt32(data.Value1);
                m_CachedMapTID[(int)MapCreateType.SigleMap] = Convert.ToUInt32(data.Value2);
                m_CachedMapTID[(int)MapCreateType.Arena] = Convert.ToUInt32(data.Value3);
            }

            return m_CachedMapTID;
        }
    }

    /// <summary>
    /// Same marker scheme as the session times. Here the check wraps only the load, and every path
    /// ends at the single return.
    /// </summary>
    float m_CachedGridSize = float.MaxValue;
    public float GridCellSize
    {
        get
        {
            // The table is consulted only while the field still equals the marker. After one
            // successful parse of any other number, later reads return the field directly.
            if(m_CachedGridSize == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.GridSize);
                m_CachedGridSize = Convert.ToSingle(data.Value1);
            }

            return m_CachedGridSize;
        }
    }

    /// <summary>
    /// Value1 of the CameraTranslateLength row. The next three camera properties each use Value1 of
    /// their own row in the same way.
    /// </summary>
    float m_CachedCameraTranslateLength = float.MaxValue;
    public float CameraTranslateLength
    {
        get
        {
            if(m_CachedCameraTranslateLength == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.CameraTranslateLength);
                m_CachedCameraTranslateLength = Convert.ToSingle(data.Value1);
            }

            return m_CachedCameraTranslateLength;
        }
    }

    float m_CachedCameraWheelSpeed = float.MaxValue;
    public float CameraWheelSpeed
    {
        get
        {
            if (m_CachedCameraWheelSpeed == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.CameraWheelSpeed);
                m_CachedCameraWheelSpeed = Convert.ToSingle(data.Value1);
            }

            return m_CachedCameraWheelSpeed;
        }
    }

    float m_CachedCameraMoveScale = float.MaxValue;
    public float CameraMoveScale
    {
        get
        {
            if (m_CachedCameraMoveScale == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.CameraMoveScale);
                m_CachedCameraMoveScale = Convert.ToSingle(data.Value1);
            }

            return m_CachedCameraMoveScale;
        }
    }

    float m_CachedCameraSlideTime = float.MaxValue;
    public float CameraSlideTime
    {
        get
        {
            if (m_CachedCameraSlideTime == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.CameraSlideTime);
                m_CachedCameraSlideTime = Convert.ToSingle(data.Value1);
            }

            return m_CachedCameraSlideTime;
        }
    }

    /// <summary>
    /// Color is a struct and any RGBA value may be valid, so no colour can act as a marker. A
    /// separate bool records whether the colour was loaded.
    /// </summary>
    bool    m_bCachedColorCharacterDyeing = false;
    Color   m_CachedColorCharacterDyeing;
    public Color ColorCharacterDyeing
    {
        get
        {
            if (m_bCachedColorCharacterDyeing == false)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.ColorCharacterDyeing);
                // Table columns hold 0–255 channel values and are scaled into Unity's 0–1 range.
                // For example, 255, 128, 0 becomes (1, 0.502, 0), and alpha is always set to 1.
                m_CachedColorCharacterDyeing = new Color
                (
                    Convert.ToSingle(data.Value1) / (float)255,
                    Convert.ToSingle(data.Value2) / (float)255,
                    Convert.ToSingle(data.Value3) / (float)255,
                    1
                );
                // The flag is set only after the Color is built. If a column fails to parse, the
                // exception leaves the flag false and the next read retries.
                m_bCachedColorCharacterDyeing = true;
            }

            return m_CachedColorCharacterDyeing;
        }
    }

    /// <summary>
    /// Same load-once pattern and 0–255 scaling as ColorCharacterDyeing, using the
    /// ColorCharacterEnemy row.
    /// </summary>
    bool    m_bCachedColorCharacterEnemy = false;
    Color   m_CachedColorCharacterEnemy;
    public Color ColorCharacterEnemy
    {
        get
        {
            if (m_bCachedColorCharacterEnemy == false)
            {
                TableClientSettingData data  = GameMgr.Table.GetClientSettingData(Type.ColorCharacterEnemy);
                m_CachedColorCharacterEnemy  = new Color
                (
                    Convert.ToSingle(data.Value1) / (float)255,
                    Convert.ToSingle(data.Value2) / (float)255,
                    Convert.ToSingle(data.Value3) / (float)255,
                    1
                );
                m_bCachedColorCharacterEnemy = true;
            }

            return m_CachedColorCharacterEnemy;
        }
    }

    /// <summary>
    /// TapCriticalLength and TapCriticalTime each take Value1 of their own row and are cached
    /// independently.
    /// </summary>
    float m_CachedTapCriticalLength = float.MaxValue;
    public float TapCriticalLength
    {
        get
        {
            if (m_CachedTapCriticalLength == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.TapCriticalLength);
                m_CachedTapCriticalLength = Convert.ToSingle(data.Value1);
            }

            return m_CachedTapCriticalLength;
        }
    }

    float m_CachedTapCriticalTime = float.MaxValue;
    public float TapCriticalTime
    {
        get
        {
            if (m_CachedTapCriticalTime == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.TapCriticalTime);
                m_CachedTapCriticalTime = Convert.ToSingle(data.Value1);
            }

            return m_CachedTapCriticalTime;
        }
    }

    /// <summary>
    /// HUDScaleMin and HUDScaleMax share the HUDScaleLimit row: Value1 is the minimum and Value2
    /// the maximum. Nothing here checks that min is below max.
    /// </summary>
    float m_CachedHUDScaleMin = float.MaxValue;
    public float HUDScaleMin
    {
        get
        {
            if (m_CachedHUDScaleMin == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDScaleLimit);
                m_CachedHUDScaleMin = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDScaleMin;
        }
    }

    float m_CachedHUDScaleMax = float.MaxValue;
    public float HUDScaleMax
    {
        get
        {
            if (m_CachedHUDScaleMax == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDScaleLimit);
                m_CachedHUDScaleMax = Convert.ToSingle(data.Value2);
            }

            return m_CachedHUDScaleMax;
        }
    }

    /// <summary>
    /// The three HUDOptionPos properties read Value1, Value2 and Value3 of the one HUDOptionPos
    /// row, each into its own cache field.
    /// </summary>
    float m_CachedHUDOptionPos1 = float.MaxValue;
    public float HUDOptionPos1
    {
        get
        {
            if (m_CachedHUDOptionPos1 == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDOptionPos);
                m_CachedHUDOptionPos1 = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDOptionPos1;
        }
    }

    float m_CachedHUDOptionPos2 = float.MaxValue;
    public float HUDOptionPos2
    {
        get
        {
            if (m_CachedHUDOptionPos2 == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDOptionPos);
                m_CachedHUDOptionPos2 = Convert.ToSingle(data.Value2);
            }

            return m_CachedHUDOptionPos2;
        }
    }

    float m_CachedHUDOptionPos3 = float.MaxValue;
    public float HUDOptionPos3
    {
        get
        {
            if (m_CachedHUDOptionPos3 == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDOptionPos);
                m_CachedHUDOptionPos3 = Convert.ToSingle(data.Value3);
            }

            return m_CachedHUDOptionPos3;
        }
    }

    /// <summary>
    /// This and the following single-value HUD position properties each read Value1 of the row
    /// named after them. The exception is HUDBattleAlarmDefencePos, which uses the
    /// HUDBattleAlarmPos row.
    /// </summary>
    float m_CachedHUDBuildTimePos = float.MaxValue;
    public float HUDBuildTimePos
    {
        get
        {
            if (m_CachedHUDBuildTimePos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDBuildTimePos);
                m_CachedHUDBuildTimePos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDBuildTimePos;
        }
    }

    float m_CachedHUDLevelPos = float.MaxValue;
    public float HUDLevelPos
    {
        get
        {
            if (m_CachedHUDLevelPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDLevelPos);
                m_CachedHUDLevelPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDLevelPos;
        }
    }

    float m_CachedHUDMenuPos = float.MaxValue;
    public float HUDMenuPos
    {
        get
        {
            if (m_CachedHUDMenuPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDMenuPos);
                m_CachedHUDMenuPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDMenuPos;
        }
    }

    float m_CachedHUDNamePos = float.MaxValue;
    public float HUDNamePos
    {
        get
        {
            if (m_CachedHUDNamePos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDNamePos);
                m_CachedHUDNamePos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDNamePos;
        }
    }

    float m_CachedHUDActionIconPos = float.MaxValue;
    public float HUDActionIconPos
    {
        get
        {
            if (m_CachedHUDActionIconPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDActionIconPos);
                m_CachedHUDActionIconPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDActionIconPos;
        }
    }

    float m_CachedHUDHeroIconPos = float.MaxValue;
    public float HUDHeroIconPos
    {
        get
        {
            if (m_CachedHUDHeroIconPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDHeroIconPos);
                m_CachedHUDHeroIconPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDHeroIconPos;
        }
    }

    float m_CachedHUDSkillTimerPos = float.MaxValue;
    public float HUDSkillTimerPos
    {
        get
        {
            if (m_CachedHUDSkillTimerPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDSkillTimerPos);
                m_CachedHUDSkillTimerPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDSkillTimerPos;
        }
    }

    float m_CachedHUDHeroDefencePos = float.MaxValue;
    public float HUDHeroDefencePos
    {
        get
        {
            if (m_CachedHUDHeroDefencePos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDHeroDefencePos);
                m_CachedHUDHeroDefencePos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDHeroDefencePos;
        }
    }

    float m_CachedHUDUpgradePos = float.MaxValue;
    public float HUDUpgradePos
    {
        get
        {
            if (m_CachedHUDUpgradePos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDUpgradePos);
                m_CachedHUDUpgradePos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDUpgradePos;
        }
    }

    /// <summary>
    /// The HUDRaceSkillPos row holds three columns, read as HUDRaceSkillHPos (Value1),
    /// HUDRaceSkillEPos (Value2) and HUDRaceSkillUPos (Value3).
    /// </summary>
    float m_CachedHUDRaceSkillHPos = float.MaxValue;
    public float HUDRaceSkillHPos
    {
        get
        {
            if (m_CachedHUDRaceSkillHPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDRaceSkillPos);
                m_CachedHUDRaceSkillHPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDRaceSkillHPos;
        }
    }

    /// <summary>
    /// Value2 of the shared HUDRaceSkillPos row.
    /// </summary>
    float m_CachedHUDRaceSkillEPos = float.MaxValue;
    public float HUDRaceSkillEPos
    {
        get
        {
            if (m_CachedHUDRaceSkillEPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDRaceSkillPos);
                m_CachedHUDRaceSkillEPos = Convert.ToSingle(data.Value2);
            }

            return m_CachedHUDRaceSkillEPos;
        }
    }

    /// <summary>
    /// Value3 of the shared HUDRaceSkillPos row.
    /// </summary>
    float m_CachedHUDRaceSkillUPos = float.MaxValue;
    public float HUDRaceSkillUPos
    {
        get
        {
            if (m_CachedHUDRaceSkillUPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDRaceSkillPos);
                m_CachedHUDRaceSkillUPos = Convert.ToSingle(data.Value3);
            }

            return m_CachedHUDRaceSkillUPos;
        }
    }

    float m_CachedHUDRewardPos = float.MaxValue;
    public float HUDRewardPos
    {
        get
        {
            if (m_CachedHUDRewardPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDRewardPos);
                m_CachedHUDRewardPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDRewardPos;
        }
    }

    float m_CachedHUDSummonPos = float.MaxValue;
    public float HUDSummonPos
    {
        get
        {
            if (m_CachedHUDSummonPos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDSummonPos);
                m_CachedHUDSummonPos = Convert.ToSingle(data.Value1);
            }

            return m_CachedHUDSummonPos;
        }
    }

    /// <summary>
    /// Backing field and property name say BattleAlarmDefence, while the table key is
    /// HUDBattleAlarmPos, Value1.
    /// </summary>
    float m_CachedBattleAlarmDefencePos = float.MaxValue;
    public float HUDBattleAlarmDefencePos
    {
        get
        {
            if (m_CachedBattleAlarmDefencePos == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.HUDBattleAlarmPos);
                m_CachedBattleAlarmDefencePos = Convert.ToSingle(data.Value1);
            }

            return m_CachedBattleAlarmDefencePos;
        }
    }

    /// <summary>
    /// TimeWaitMessage, TimeNoResponse and TimeBattleGiveup are Value1, Value2 and Value3 of the
    /// WaitForCheckingAlive row.
    /// </summary>
    float m_CachedTimeWaitMessage = float.MaxValue;
    public float TimeWaitMessage
    {
        get
        {
            if (m_CachedTimeWaitMessage == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.WaitForCheckingAlive);
                m_CachedTimeWaitMessage = Convert.ToSingle(data.Value1);
            }

            return m_CachedTimeWaitMessage;
        }
    }

    /// <summary>
    /// Value2 of the WaitForCheckingAlive row, cached separately from the other two timers.
    /// </summary>
    float m_CachedTimeNoResponse = float.MaxValue;
    public float TimeNoResponse
    {
        get
        {
            if (m_CachedTimeNoResponse == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.WaitForCheckingAlive);
                m_CachedTimeNoResponse = Convert.ToSingle(data.Value2);
            }

            return m_CachedTimeNoResponse;
        }
    }

    /// <summary>
    /// Value3 of the WaitForCheckingAlive row.
    /// </summary>
    float m_CachedTimeBattleGiveup = float.MaxValue;
    public float TimeBattleGiveup
    {
        get
        {
            if (m_CachedTimeBattleGiveup == float.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.WaitForCheckingAlive);
                m_CachedTimeBattleGiveup = Convert.ToSingle(data.Value3);
            }

            return m_CachedTimeBattleGiveup;
        }
    }

    /// <summary>
    /// byte.MaxValue (255) is the "not loaded" marker. A table value of exactly 255 is returned
    /// correctly but is re-read from the table on every access.
    /// </summary>
    byte m_CachedMaxNationEmblem = byte.MaxValue;
    public byte MaxNationEmblem
    {
        get
        {
            if (m_CachedMaxNationEmblem == byte.MaxValue)
            {
                TableClientSettingData data = GameMgr.Table.GetClientSettingData(Type.MaxNationEmblem);
                // Convert.ToByte accepts only 0–255. A larger or negative number throws
                // OverflowException, and the field stays at the marker so later reads retry.
                m_CachedMaxNationEmblem = Convert.ToByte(data.Value1);
            }

            return m_CachedMaxNationEmblem;
        }
    }
}
