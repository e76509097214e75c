/*
 * Stores the list of HeroRequestDialog entries as JSON in Unity's temporary cache folder. Load
 * reads the file into the list, or writes the current, empty list when no file exists. Save
 * overwrites the file but does nothing until Load has set the path. Arrays go through the
 * ItemArray wrapper because JsonUtility only serializes an object at the top level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class GameCommonInfoJson
{
    public static string s_FileName = "WR_GameCommonInfo.json";
    string m_FullPath = "";

    [Serializable]
    public class HeroRequestDialog
    {
        public RaceType m_RaceType;
        public uint m_OccupationTid;    // 영웅 직업
        public uint m_RequestTid;       // 요청 id
        public bool m_bShowDialog;      // 다이얼로그 확인 여부

        public HeroRequestDialog()
        {
            m_RaceType = RaceType.None;
            m_OccupationTid = 0;
            m_RequestTid = 0;
            m_bShowDialog = false;
        }
    }

    // 공유 데이터 - 영웅 모집 다이얼 팝업
    public List<HeroRequestDialog> m_HeroRequestDialogList;


    public GameCommonInfoJson()
    {
        m_HeroRequestDialogList = new List<HeroRequestDialog>();
    }

    public void Load()
    {
        // 해당 캐쉬 폴더이다.
        m_FullPath = string.Format("{0}/{1}", Application.temporaryCachePath, s_FileName);

        // File의 존재 여부에 따라서 분기
        if (File.Exists(m_FullPath))
        {
            using (StreamReader reader = new StreamReader(m_FullPath))
            {
                try
                {
                    string Json = reader.ReadToEnd();
                    // Entries are appended, so Load relies on the list still being empty from the
                    // constructor. If reading or parsing fails, the error is logged and the list
                    // stays unchanged, because entries are only added after the whole array is
                    // parsed.
                    HeroRequestDialog[] dataArray = ArrayFromJson<HeroRequestDialog>(Json);

                    for (int i = 0; i < dataArray.Length; ++i)
                    {
                        m_HeroRequestDialogList.Add(dataArray[i]);
                    }
                }
                catch (System.Exception ex)
                {
                    LogMgr.Message("GameCommonJson", ex.Message);
                    LogMgr.Message("GameCommonJson", ex.StackTrace);
                    LogMgr.Error("GameCommonJson", "Loading a GameCommonJson failed!!!!");
                }
                reader.Close();
            }
        }
        else
        {
            // 파일이 없을 경우에는 기본 옵션 데이터를 Local에 기록해 놓는다.
            string Json = ArrayToJson<HeroRequestDialog>(m_HeroRequestDialogList.ToArray(), false);
            File.WriteAllText(m_FullPath, Json);
        }
    }

    public void Save()
    {
        // m_FullPath stays empty until Load runs, so a Save before that writes nothing.
        if (string.IsNullOrEmpty(m_FullPath) == false)
        {
            string Json = ArrayToJson<HeroRequestDialog>(m_HeroRequestDialogList.ToArray(), false);
            File.WriteAllText(m_FullPath, Json);
        }
    }

    [Serializable]
    private class ItemArray<T>
    {
        public T[] m_Items;
    }

    public string ArrayToJson<T>(T[] array, bool prettyPrint)
    {
        // The JSON takes the form of an object with one m_Items field holding the array, and
        // ArrayFromJson expects exactly that shape back.
        ItemArray<T> wrapper = new ItemArray<T> { m_Items = array };
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    public T[] ArrayFromJson<T>(string json)
    {
        ItemArray<T> wrapper = JsonUtility.FromJson<ItemArray<T>>(json);
        return wrapper.m_Items;
    }
}
