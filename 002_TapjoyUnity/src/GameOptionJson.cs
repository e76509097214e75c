/*
 * Saves the player's options as one JSON object in Unity's temporary cache folder. Load first
 * moves a file with the old name to the new name, then either reads it or, when no file exists,
 * writes the defaults. After reading, each array field is resized to the length of the matching
 * array in m_DefaultOption, which this code uses only for those lengths. Load ends by setting
 * Localization.language from the loaded language, and Save overwrites the file once Load has set
 * the path.
 */
using System;
using System.IO;
using UnityEngine;

public class GameOptionJson
{
    public static string s_OldFileName = "ProjectS_GameOption.json";
    public static string s_FileName = "WR_GameOption.json";
    string m_OldFullPath = "";
    string m_FullPath = "";

    [Serializable]
    public class Option
    {
        public string[] m_Accounts;
        public bool m_BGM = true;
        public bool m_EFM = true;

        public ResolutionOptionLevel m_Resolution;

        public QualityOptionLevel m_Quality;

        public PushType m_Push = PushType.On;

        public SystemLanguage m_Localization;

        public bool m_ShowWholeChat = true;

        public bool m_ShowGuildChat = true;

        /// <summary>
        /// Indexed by the integer value of SystemLanguage, with one slot for each value below
        /// Unknown; the constructor turns every filter on.
        /// </summary>
        public bool[] m_LangFilter = new bool[(int)SystemLanguage.Unknown];
        public ulong[] m_LastMoney = new ulong[3];
        public uint[] m_LastRune = new uint[5];
        public uint[] m_LastAncientItem = new uint[5];

        public Option()
        {
            // SystemLanguage 초기화
            m_Localization = Application.systemLanguage;

            m_Resolution = ResolutionOptionLevel.Medium;
            m_Quality = QualityOptionLevel.Simple;


            // init language filters
            for (var i = SystemLanguage.Afrikaans; i < SystemLanguage.Unknown; ++i)
                m_LangFilter[(int)i] = true;
        }

        public bool IsValidAccount(PublisherType type)
        {
            if (m_Accounts == null)
            {
                return false;
            }
            // Indexed by the integer value of the publisher type; a null or empty entry counts as
            // no account.
            return string.IsNullOrEmpty(m_Accounts[(int)type]) ? false : true;
        }
    }

    public Option m_Option = new Option();
    public Option m_DefaultOption = new Option();


    public GameOptionJson()
    {
    }

    public void Load()
    {
        // 해당 캐쉬 폴더이다.
        m_FullPath = string.Format("{0}/{1}", Application.temporaryCachePath, s_FileName);
        m_OldFullPath = string.Format("{0}/{1}", Application.temporaryCachePath, s_OldFileName);

        if (File.Exists(m_OldFullPath))
        {
            // Copying and then deleting moves the old file, so the read below picks up its
            // contents under the new name.
            File.Copy(m_OldFullPath, m_FullPath);
            File.Delete(m_OldFullPath);
        }

        // File의 존재 여부에 따라서 분기
        if (File.Exists(m_FullPath))
        {
            using (StreamReader reader = new StreamReader(m_FullPath))
            {
                try
                {
                    string Jsonstring = reader.ReadToEnd();
                    m_Option = JsonUtility.FromJson<Option>(Jsonstring);
                }
                catch (System.Exception ex)
                {
                    LogMgr.Message("Option", ex.Message);
                    LogMgr.Message("Option", ex.StackTrace);
                    LogMgr.Error("Option", "Loading a JsonOption failed!!!!");
                    // An unreadable file falls back to a fresh default Option; the file on disk is
                    // only rewritten on the next Save.
                    m_Option = new Option();
                }
                reader.Close();
            }

            // Resizing keeps saves with shorter or longer arrays usable. For example, a saved
            // m_LastRune of 3 becomes 5 entries, with the last two set to 0.
            CheckValidOptionFileArray<bool>(ref m_Option.m_LangFilter, m_DefaultOption.m_LangFilter);
            CheckValidOptionFileArray<ulong>(ref m_Option.m_LastMoney, m_DefaultOption.m_LastMoney);
            CheckValidOptionFileArray<uint>(ref m_Option.m_LastRune, m_DefaultOption.m_LastRune);
            CheckValidOptionFileArray<uint>(ref m_Option.m_LastAncientItem, m_DefaultOption.m_LastAncientItem);
        }
        else
        {
            // 파일이 없을 경우에는 기본 옵션 데이터를 Local에 기록해 놓는다.
            string Jsonstring = JsonUtility.ToJson(m_Option);
            File.WriteAllText(m_FullPath, Jsonstring);
        }

        // Runs on both branches, so the language is always applied after Load.
        Localization.language = m_Option.m_Localization.ToString();
    }

    public void Save()
    {
        if (string.IsNullOrEmpty(m_FullPath) == false)
        {
            string Jsonstring = JsonUtility.ToJson(m_Option);
            File.WriteAllText(m_FullPath, Jsonstring);
        }
    }

    private void CheckValidOptionFileArray<T>(ref T[] arrFile, T[] arrDefault)
    {
        // Only the length of arrDefault is used. Copied values keep their index, extra slots get
        // default(T) (false or 0), and surplus saved values are dropped. Arrays that already have
        // the right length are left untouched.
        if (arrFile == null || arrFile.Length != arrDefault.Length)
        {
            T[] tempArray = new T[arrDefault.Length];

            if (arrFile != null)
            {
                for (int i = 0; i < arrFile.Length && i < tempArray.Length; i++)
                {
                    tempArray[i] = arrFile[i];
                }
            }

            arrFile = tempArray;
        }
    }
}
