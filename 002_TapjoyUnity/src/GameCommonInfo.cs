/*
 * Keeps per-race flags for the hero request dialog in memory, using a GameCommonInfoJson that it
 * creates and loads in Awake and writes back on pause, on destroy and after each change. Lookups
 * and updates first narrow the shared list to the current player's race, then match on occupation
 * and request ids. Entries in the narrowed list are the same objects as in the stored list.
 * Changing a flag on one of them therefore changes the stored data, and removing one from the
 * stored list by reference works.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCommonInfo : MonoBehaviour
{
    public GameCommonInfoJson m_GameCommonJson = null;

    void Awake()
    {
        // Load has to run before anything else here, because the json object's Save writes nothing
        // until Load has set its file path.
        m_GameCommonJson = new GameCommonInfoJson();
        m_GameCommonJson.Load();
    }

    private void OnDestroy()
    {
        if (m_GameCommonJson != null)
        {
            m_GameCommonJson.Save();
        }
    }

    void OnApplicationPause()
    {
        if (m_GameCommonJson != null)
        {
            m_GameCommonJson.Save();
        }
    }

    public void Save()
    {
        if (m_GameCommonJson != null)
        {
            m_GameCommonJson.Save();
        }
    }

    public bool IsShowHeroRequestDialog(uint occupationTid, uint requestTid)
    {
        // Returns the stored flag of the first entry of this race whose occupation and request ids
        // both match, or false when there is no such entry.
        List<GameCommonInfoJson.HeroRequestDialog> commonInfoList = ConvertRequestList2RaceType(GameMgr.PcOwn.Race);

        for (int i = 0; i < commonInfoList.Count; i++)
        {
            if (commonInfoList[i].m_OccupationTid == occupationTid && commonInfoList[i].m_RequestTid == requestTid)
            {
                return commonInfoList[i].m_bShowDialog;
            }
        }
        return false;
    }

    // 종족에 해당된 리스트 반환
    List<GameCommonInfoJson.HeroRequestDialog> ConvertRequestList2RaceType(RaceType type)
    {
        // A new list is built on each call, but its entries are shared with
        // m_HeroRequestDialogList, so edits made through it reach the saved data.
        List<GameCommonInfoJson.HeroRequestDialog> tempInfoList = new List<GameCommonInfoJson.HeroRequestDialog>();

        for (int i = 0; i < m_GameCommonJson.m_HeroRequestDialogList.Count; i++)
        {
            GameCommonInfoJson.HeroRequestDialog info = m_GameCommonJson.m_HeroRequestDialogList[i];
            if (info.m_RaceType == type)
            {
                tempInfoList.Add(info);
            }
        }

        return tempInfoList;
    }

    // pcOwn RequestDic Count
    public bool IsNewRequestList(HeroRequest[] requestArray)
    {
        // The set counts as new when the sizes differ, when a request's _Tid is missing from the
        // player's dictionary, or when its occupation changed. For example, with two on each side
        // and one _Tid missing, requestCount ends at 1 and the result is true.
        if (GameMgr.PcOwn.m_BattleOccupationHeroReqDic.Count != requestArray.Length)
        {
            return true;
        }

        int requestCount = 0;
        for (int i = 0; i < requestArray.Length; ++i)
        {
            HeroRequest data;
            if (GameMgr.PcOwn.m_BattleOccupationHeroReqDic.TryGetValue(requestArray[i]._Tid, out data))
            {
                if (data._OccupationTid != requestArray[i]._OccupationTid)
                {
                    return true;
                }
                ++requestCount;
            }
        }

        return requestCount != requestArray.Length;
    }

    // 리스트 업데이트 1. 직업일치 및 요청 id 여부  2. 직업일치 요청 id 변경  3. 직업변경인가? -> 지우고 추가 또는 추가
    public void UpdateRequestList(HeroRequest info, bool bShow, bool bRemove = false)
    {
        bool bChanged = false;
        List<GameCommonInfoJson.HeroRequestDialog> commonInfoList = ConvertRequestList2RaceType(GameMgr.PcOwn.Race);
        bool bMatch = true;

        // Only the first entry of this race with the same occupation is handled. With the same
        // request id, the entry is either removed (bRemove) or its flag is only lowered from true
        // to false, never raised. With a different request id, the old entry is removed and the
        // add below replaces it. Example: stored (occupation 3, request 10, shown) and a call with
        // request 11 removes it and adds (3, 11, bShow).
        for (int i = 0; i < commonInfoList.Count; i++)
        {
            GameCommonInfoJson.HeroRequestDialog commonInfo = commonInfoList[i];

            // 직업 일치
            if (commonInfo.m_OccupationTid == info._OccupationTid)
            {
                // 요청 id 일치
                if (commonInfo.m_RequestTid == info._Tid)
                {
                    if (bRemove)
                    {
                        m_GameCommonJson.m_HeroRequestDialogList.Remove(commonInfo);
                        bMatch = false;
                        bChanged = true;
                        break;
                    }

                    if (bShow == false && commonInfo.m_bShowDialog == true)
                    {
                        commonInfo.m_bShowDialog = bShow;
                    }
                    bMatch = false;
                    bChanged = true;
                    break;
                }
                else
                {
                    // 요청 id 변경
                    m_GameCommonJson.m_HeroRequestDialogList.Remove(commonInfo);
                    bChanged = true;
                    break;
                }
            }
        }

        // 직업 요청 미존재
        if (bMatch)
        {
            // Reached when this race has no entry for the occupation or the request id differed.
            // It is also reached with bRemove set when nothing matched, in which case an entry is
            // added.
            GameCommonInfoJson.HeroRequestDialog tempData = new GameCommonInfoJson.HeroRequestDialog();
            tempData.m_RaceType = GameMgr.PcOwn.Race;
            tempData.m_RequestTid = info._Tid;
            tempData.m_OccupationTid = info._OccupationTid;
            tempData.m_bShowDialog = bShow;
            m_GameCommonJson.m_HeroRequestDialogList.Add(tempData);
            bChanged = true;
        }

        // bChanged is set on every matched path, even when the flag was already false, so those
        // calls still rewrite the file.
        if (bChanged)
        {
            Save();
        }
    }
}
