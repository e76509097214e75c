/*
 * Holds client options and server-driven switches. It creates and loads GameOptionJson in Awake
 * and saves it on pause and on destroy. It also keeps a 400-slot table of content option values, a
 * dictionary of content on/off switches filled from server data, and a table of supported
 * languages built on first use from GameMgr.TableSupportLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOption : MonoBehaviour
{
    public GameOptionJson m_GameOptionJson = null;

    public float[] m_aContentsOptionValue = new float[400];

    // Switches among the contents options (1: on), after the server's kinds, and their off value.
    public enum Options { CONSTELLATION_UI_ENABLE = 391, GUILD_BOSSBATTLE_ENABLE = 392 }
    public enum ContentsOption { Off = 0, On = 1 }

    // Contents Switch
    private Dictionary<ContentsSwitchType, bool> m_ContentsSwitch = new Dictionary<ContentsSwitchType, bool>();

    // Option Effect
    public EffectOptionLevel m_eEffectLevel = EffectOptionLevel.Medium;

    // Multiple language
    Dictionary<SystemLanguage, string> m_SupportLanguageTable = new Dictionary<SystemLanguage, string>();

    void Awake()
    {
        m_GameOptionJson = new GameOptionJson();
        m_GameOptionJson.Load();
    }

    void OnDestroy()
    {
        if (m_GameOptionJson != null)
        {
            m_GameOptionJson.Save();
        }
    }

    void OnApplicationPause()
    {
        m_GameOptionJson.Save();
    }

    public float GetContentsOption(int pos)
    {
        // Positions of 400 or more return 0 instead of indexing past the array.
        if (pos < 400)
        {
            return m_aContentsOptionValue[pos];
        }
        return 0.0f;
    }

    public GameOptionJson.Option GetOption()
    {
        return m_GameOptionJson.m_Option;
    }

    // Translate languages
    public void InitSupportLanguage()
    {
        // Only rows with a nonzero Support are kept, each mapping its language code to its Local
        // string. Add throws ArgumentException if the same language code appears twice.
        foreach (var iter in GameMgr.TableSupportLanguage)
        {
            TableSupportLanguageData data = iter.Value;
            if (data.Support == 0)
            {
                continue;
            }
            m_SupportLanguageTable.Add((SystemLanguage)data.LanguageCode, data.Local);
        }
    }

    public string GetSupportLanguage(SystemLanguage lang)
    {
        // The table is built on first use. If no language is supported it stays empty, and each
        // call rebuilds it.
        if (m_SupportLanguageTable.Count == 0)
        {
            InitSupportLanguage();
        }
        // The Dictionary indexer throws KeyNotFoundException for a language missing from the
        // table; IsSupportLanguage answers that question without throwing.
        return m_SupportLanguageTable[lang];
    }

    public bool IsSupportLanguage(SystemLanguage lang)
    {
        if (m_SupportLanguageTable.Count == 0)
        {
            InitSupportLanguage();
        }

        return m_SupportLanguageTable.ContainsKey(lang);
    }

    // 컨텐츠가 꺼지는 경우가 발생할수 있으므로 알림이 필요하여 제작함
    public void SetContentsSwitch(ContentsSwitch[] contents)
    {
        // Inserts or overwrites each server entry; switch types missing from the array keep their
        // earlier value.
        for (int i = 0; i < contents.Length; ++i)
        {
            if (m_ContentsSwitch.ContainsKey((ContentsSwitchType)contents[i]._Type))
            {
                m_ContentsSwitch[(ContentsSwitchType)contents[i]._Type] = contents[i]._Open;
            }
            else
            {
                m_ContentsSwitch.Add((ContentsSwitchType)contents[i]._Type, contents[i]._Open);
            }
        }
    }

    public bool GetContentsSwitch(ContentsSwitchType type)
    {
        // Types never received from the server count as off.
        if (m_ContentsSwitch.ContainsKey(type))
        {
            return m_ContentsSwitch[type];
        }
        return false;
    }

    public bool CheckContentsSwitch(ContentsSwitchType type)
    {
        // When the content is off, shows the contents-off message box and returns false.
        if (GetContentsSwitch(type) == true)
            return true;
        GameMgr.Message.SimpleMsgBox(UIMgr.GetString("MSG_CONTENTS_SWITCH_TITLE_OFF"), UIMgr.GetString("MSG_CONTENTS_SWITCH_TEXT_OFF"));
        return false;
    }
}
