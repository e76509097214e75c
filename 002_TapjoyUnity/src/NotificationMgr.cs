/*
 * Keeps pending local pushes in a dictionary keyed by push ID, persists them as JSON in the
 * temporary cache folder, and hands them to the platform notificator only on pause or destroy.
 * Game code adds entries through the LocalNotification overloads or the Update helpers, which
 * first cancel a matching entry. On pause, Save refreshes the comeback pushes, drops expired
 * entries, schedules the rest under the player's push option, the night filter and race, and
 * writes the file. On resume, Load merges the file back in and cancels every OS push.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class NotificationMgr
{
    /// <summary>
    /// File name joined to Application.temporaryCachePath in Init.
    /// </summary>
    public static string s_FileName = "WR_PushInfo.json";
    /// <summary>
    /// Load ignores a file whose saved version differs, so raising this number discards previously
    /// saved pushes.
    /// </summary>
    private static int s_Version = 3;

    // The hero-request return push, a Normal push (PushNormalKind.EndHeroRequest).
    public enum Notification_Index { NOTIFICATION_INDEX_HERORETURN = (int)PushNormalKind.EndHeroRequest }
    /// <summary>
    /// PushType.Fix pushes are scheduled for any race, while Normal pushes are scheduled and
    /// cancelled only for their saved race. This enum is separate from the global PushType option
    /// read in Save.
    /// </summary>
    public enum PushType
    {
        Fix = 0,
        Normal = 1
    }

    public enum PushFixKind
    {
        ComeBack = 0,
    }

    public enum PushNormalKind
    {
        BuildStructure = 0,
        UpgradeStructure = 1,
        UpgradeHero = 2,
        UpgradeRaceSkill = 3,
        UpgradeGlobalBuff = 4,
        TrainUnit = 5,
        EndHeroRequest = 6,
        FreeBox = 7,
        AncientTower = 8,
    }

    public enum PushContentsKind
    {
        BattleDefence = 0,
        BattlePvP = 1,
        ReadyForGuildWar = 2,
        ReadyForGuildWarTime = 3,
        EndGuildWar = 4,
        StartGuildRaid = 5,
        EndGuildRaid = 6,
        BattleRelay = 7,
        BattleSingleRaid = 8,
        BattleStair = 9,
    }

    public enum PushResourceKind
    {
        UseResource = 0,        // 자원 꽉 찼을 경우
    }

    public enum PushAppKind
    {
        ComeOn = 0,
        NotifyUpdate = 1,
        UpdateComplete = 2,
    }

    /// <summary>
    /// Matching key for CancelNotification: type, kind, key and value must all be equal. mRaceType
    /// here is not compared; the current race is used instead.
    /// </summary>
    public class NotificationCancelParam
    {
        public int mRaceType;
        public int mType;
        public int mKind;
        public ulong mParamKey;
        public ulong mParamValue;
    }

    /// <summary>
    /// Adds the text and the due time; the delay overloads of LocalNotification fill mDateTime and
    /// mRaceType themselves.
    /// </summary>
    public class NotificationParam : NotificationMgr.NotificationCancelParam
    {
        public string mTitle;
        public string mBody;
        public string mSlide;
        public DateTime mDateTime;
    }

    /// <summary>
    /// Serializable copy held in the dictionary and written to the JSON file.
    /// </summary>
    [Serializable]
    public struct NotificationInfo
    {
        public int mPushID;
        public int mRaceType;
        public int mType;
        public int mKind;
        public ulong mParamKey;
        public ulong mParamValue;
        public string mTitle;
        public string mBody;
        public string mSlide;
        /// <summary>
        /// Due time kept as DateTime.ToString() text so JsonUtility can write it; every comparison
        /// reads it back with Convert.ToDateTime.
        /// </summary>
        public string mDateTime;

        public NotificationInfo(int pushID, NotificationParam param)
        {
            this.mPushID = pushID;
            this.mRaceType = param.mRaceType;
            this.mType = param.mType;
            this.mKind = param.mKind;
            this.mParamKey = param.mParamKey;
            this.mParamValue = param.mParamValue;
            // A null or empty title falls back to a fixed default.
            this.mTitle = String.IsNullOrEmpty(param.mTitle) ? "WarReign" : param.mTitle;
            this.mBody = param.mBody;
            this.mSlide = param.mSlide;
            this.mDateTime = param.mDateTime.ToString();
        }
    };

    /// <summary>
    /// File root; Load accepts the entries only when version and user number match the current
    /// ones.
    /// </summary>
    [Serializable]
    public class NotificationJson
    {
        public int mVersion;
        public int mUserNo;
        public NotificationInfo[] mInfo;
    }

    //////////////////////////////////////////////////////////////////////////

    public const int INVALID_PUSH_ID = -1;

    public string m_FullPath;

    private bool m_bInit;
    private NotificationBase m_Notificator;
    /// <summary>
    /// Next candidate push ID; LocalNotification moves past IDs already in the dictionary,
    /// including IDs restored by Load.
    /// </summary>
    private int m_ID;
    /// <summary>
    /// Pending pushes by push ID, the set that Save schedules and writes.
    /// </summary>
    private Dictionary<int, NotificationInfo> m_NotificationDic = new Dictionary<int, NotificationInfo>();
    public NotificationJson m_NotificationJson = new NotificationJson();

    //////////////////////////////////////////////////////////////////////////
    public void Save()
    {
        //유저객체가 준비되지 않았을 경우
        if (IsReady() == false)
            return;

        // Comeback pushes are re-added before expired entries are removed, so they are saved with
        // due times counted from this save.
        UpdateComebackNotice();

        ClearPastData();

        int index = 0;
        m_NotificationJson.mVersion = s_Version;
        m_NotificationJson.mUserNo = (int)GameMgr.Auth.GetUserNo();
        m_NotificationJson.mInfo = new NotificationInfo[m_NotificationDic.Count];
        Dictionary<int, NotificationInfo>.Enumerator iter = m_NotificationDic.GetEnumerator();
        while (iter.MoveNext())
        {
            m_NotificationJson.mInfo[index] = iter.Current.Value;

            // When the option is Off nothing is scheduled, but the entries are still written to
            // the file.
            global::PushType pushType = GameMgr.InGameOption.m_Push;
            if (pushType != global::PushType.Off)
            {
                if (null != m_Notificator)
                {
                    int curRaceType = GameMgr.ProcGame != null ? (int)GameMgr.PcOwn.Race : (int)RaceType.Max;
                    bool PushSet = true;

                    // JustDaytime skips pushes due between 21:00 and 07:59 (see IsNightTime);
                    // those stay in the file.
                    if (pushType == global::PushType.JustDaytime)
                    {
                        if (IsNightTime(Convert.ToDateTime(iter.Current.Value.mDateTime)))
                            PushSet = false;
                    }
                    // Normal pushes made under another race are kept but not scheduled. Without a
                    // running game the current race is RaceType.Max.
                    if (iter.Current.Value.mType == (int)NotificationMgr.PushType.Normal)
                    {
                        if (iter.Current.Value.mRaceType != curRaceType)
                            PushSet = false;
                    }

                    if (PushSet)
                        m_Notificator.LocalNotification(iter.Current.Value.mPushID, iter.Current.Value.mTitle, iter.Current.Value.mBody, iter.Current.Value.mSlide, Convert.ToDateTime(iter.Current.Value.mDateTime));
                }
            }

            ++index;
        }

        // Overwrites the whole file with the entries that remain.
        System.IO.File.WriteAllText(m_FullPath, JsonUtility.ToJson(m_NotificationJson));
        Debug.Log("Notification info has been saved.");
    }

    /// <summary>
    /// Removes entries due now or earlier. Keys are gathered first because a Dictionary cannot be
    /// changed while it is being enumerated.
    /// </summary>
    private void ClearPastData()
    {
        List<int> pastKeyList = new List<int>();

        Dictionary<int, NotificationInfo>.Enumerator notifications = m_NotificationDic.GetEnumerator();
        while (notifications.MoveNext())
        {
            System.DateTime time = Convert.ToDateTime(notifications.Current.Value.mDateTime);
            if (time <= System.DateTime.Now)
            {
                pastKeyList.Add(notifications.Current.Key);
            }
        }

        for (int i = 0; i < pastKeyList.Count; ++i)
        {
            m_NotificationDic.Remove(pastKeyList[i]);
        }

        pastKeyList.Clear();
        pastKeyList = null;
    }

    public void Load()
    {
        //유저객체가 준비되지 않았을 경우
        if (IsReady() == false)
        {
            return;
        }

        // A missing file is created from the current in-memory data instead of being read.
        if (System.IO.File.Exists(m_FullPath))
        {
            using (StreamReader streamReader = new StreamReader(m_FullPath))
            {
                try
                {
                    string jsonData = streamReader.ReadToEnd();

                    // A null result from JsonUtility is replaced with an empty object so the
                    // checks below can run.
                    m_NotificationJson = JsonUtility.FromJson<NotificationJson>(jsonData);

                    if (null == m_NotificationJson)
                    {
                        m_NotificationJson = new NotificationJson();
                    }

                    int curUserNo = (int)GameMgr.Auth.GetUserNo();

                    // Entries are merged only when version, user number and array all match;
                    // otherwise the file is read but nothing is added.
                    if (s_Version == m_NotificationJson.mVersion &&
                        curUserNo == m_NotificationJson.mUserNo &&
                        null != m_NotificationJson.mInfo)
                    {
                        for (int i = 0; i < m_NotificationJson.mInfo.Length; ++i)
                        {
                            DateTime time = Convert.ToDateTime(m_NotificationJson.mInfo[i].mDateTime);
                            // Expired entries are dropped; for a push ID already present, the
                            // file's entry replaces the one in memory.
                            if (time <= System.DateTime.Now)
                            {
                                continue;
                            }

                            if (m_NotificationDic.ContainsKey(m_NotificationJson.mInfo[i].mPushID))
                            {
                                m_NotificationDic[m_NotificationJson.mInfo[i].mPushID] = m_NotificationJson.mInfo[i];
                            }
                            else
                            {
                                m_NotificationDic.Add(m_NotificationJson.mInfo[i].mPushID, m_NotificationJson.mInfo[i]);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read, parse or date-conversion failure is logged, and Load goes on to
                    // cancel OS pushes.
                    LogMgr.Message("NotificationMgr", e.Message);
                    LogMgr.Message("NotificationMgr", e.StackTrace);
                    LogMgr.Error("NotificationMgr", "Failed to load a JsonNotification!!!!");
                }

                streamReader.Close();
            }
        }
        else
        {
            System.IO.File.WriteAllText(m_FullPath, JsonUtility.ToJson(m_NotificationJson));
        }

        // Runs whenever the user is ready, so after a resume no push scheduled by Save stays with
        // the OS; the next Save schedules them again.
        CancelAllNotification();

        Debug.Log("Notification info has been loaded.");
    }

    //유저객체가 준비되었는지 확인
    bool IsReady()
    {
        //유저객체가 초기화 되지 않았을 경우
        if (GameMgr.Auth == null || GameMgr.Auth.Initialized == false)
        {
            return false;
        }

        // For this one publisher auth type, readiness also needs m_AccountAuth of at least 1;
        // other types need only an initialized Auth.
        if (GameMgr.Auth.ActivatedAuthType == PublisherType.Stove)
        {//설정 Off 상태 아닌지
            return GameMgr.Instance.m_AccountAuth >= 1;
        }

        return true;
    }

    //초기화
    public bool Init()
    {
        // 각 플랫폼에 알림 생성
        this.m_Notificator = new NotificationAndroid();

        // An Android notificator is created here on every platform; its Init reads the API level.
        if (null != m_Notificator)
        {
            m_Notificator.Init();
        }

        // Save and Load both use this path, so Init must run before either of them.
        m_FullPath = string.Format("{0}/{1}", Application.temporaryCachePath, s_FileName);

        // 푸쉬 설정 
        m_bInit = true;

        return true;
    }

    /// <summary>
    /// Pausing schedules the pending pushes with the OS and saves them; resuming reloads the file
    /// and cancels the OS pushes.
    /// </summary>
    public void ApplicationPause( bool pause )
    {
        if(pause)
        {
            Save();
        }
        else
        {
            Load();
        }
    } 

    //제거
    public void Destroy()
    {
        // Only a manager whose Init has run saves on destroy, and saving also schedules the
        // pushes.
        if (m_bInit)
        {
            Save();
        }

        if (null != m_Notificator)
        {
            m_Notificator.Destroy();
            m_Notificator = null;
        }
    }

    //정리
    public void Clear()
    {

    }

    //업데이트
    public void Update()
    {
    }

    /// <summary>
    /// Stores the push under the lowest free ID at or above m_ID; nothing reaches the OS until
    /// Save. Example: with IDs 0 and 1 taken and m_ID at 0, the loop stops at 2.
    /// </summary>
    public bool LocalNotification(NotificationParam notiInfo)
    {
        while (m_NotificationDic.ContainsKey(m_ID))
        {
            ++m_ID;
        }

        m_NotificationDic.Add(m_ID, new NotificationInfo(m_ID, notiInfo));
        Debug.LogFormat("Push has been reserved. ID : {0}({1})", m_ID, notiInfo.mDateTime);

        return true;
    }

    public bool LocalNotification(NotificationParam notiInfo, int delaySecond)
    {
        // Due time is now plus the delay. The current race is stamped so that Save and
        // CancelNotification can match Normal pushes by race.
        notiInfo.mDateTime = System.DateTime.Now + System.TimeSpan.FromSeconds(delaySecond);
        notiInfo.mRaceType = GameMgr.ProcGame != null ? (int)GameMgr.PcOwn.Race : (int)RaceType.Max;

        return LocalNotification(notiInfo);
    }

    /// <summary>
    /// Same as the seconds overload but with a fractional hour delay, e.g. 1.5 gives 90 minutes.
    /// </summary>
    public bool LocalNotification(NotificationParam notiInfo, double delayHours)
    {
        notiInfo.mDateTime = System.DateTime.Now + System.TimeSpan.FromHours(delayHours);
        notiInfo.mRaceType = GameMgr.ProcGame != null ? (int)GameMgr.PcOwn.Race : (int)RaceType.Max;

        return LocalNotification(notiInfo);
    }

    public void CancelAllNotification()
    {
        if (null == m_Notificator)
            return;

        m_Notificator.CancelAllNotification();
    }

    /// <summary>
    /// Finds the first entry that matches type, kind, key and value, plus the current race for
    /// Normal pushes. It removes that entry from the dictionary and cancels its OS push; each call
    /// removes at most one entry.
    /// </summary>
    public void CancelNotification(NotificationCancelParam cancelInfo)
    {
        int cancelID = INVALID_PUSH_ID;

        int curRaceType = GameMgr.ProcGame != null ? (int)GameMgr.PcOwn.Race : (int)RaceType.Max;

        Dictionary<int, NotificationInfo>.Enumerator notifications = m_NotificationDic.GetEnumerator();
        while (notifications.MoveNext())
        {
            if (cancelInfo.mType != notifications.Current.Value.mType)
            {
                continue;
            }

            if (cancelInfo.mKind != notifications.Current.Value.mKind)
            {
                continue;
            }

            if (cancelInfo.mParamKey != notifications.Current.Value.mParamKey)
            {
                continue;
            }

            if (cancelInfo.mParamValue != notifications.Current.Value.mParamValue)
            {
                continue;
            }
            if (cancelInfo.mType == (int)NotificationMgr.PushType.Normal)
            {
                if (curRaceType != notifications.Current.Value.mRaceType)
                    continue;
            }

            cancelID = notifications.Current.Key;
            break;
        }

        // When nothing matches, the dictionary is left unchanged and only a message is logged.
        if (cancelID != INVALID_PUSH_ID)
        {
            m_NotificationDic.Remove(cancelID);
            CancelNotification(cancelID);
        }
        else
        {
            Debug.Log("Cannot find notification info.");
        }
    }

    void CancelNotification(int id)
    {
        Debug.LogFormat("Push has been canceled. ID : {0}", id);

        if (null == m_Notificator)
            return;

        m_Notificator.CancelNotification(id);
    }

    /// <summary>
    /// Replaces the completion push for a timed job keyed by tID. Any reserved push of the job's
    /// kind with the same tID is cancelled. A new one is then added only when the table data exists
    /// and time is positive. Job types not listed here do nothing.
    /// </summary>
    public void UpdateNoticeData(StructureJobType type, uint tID, int time)
    {
        switch (type)
        {
            case StructureJobType.Upgrade:
                {
                    // HaveReservedInfo checks the kind only; the cancel itself also matches tID,
                    // so pushes for other heroes stay.
                    if (HaveReservedInfo(PushType.Normal, (int)PushNormalKind.UpgradeHero) == true)
                    {
                        NotificationCancelParam cancelParam = new NotificationCancelParam()
                        {
                            mType = (int)PushType.Normal,
                            mKind = (int)PushNormalKind.UpgradeHero,
                            mParamKey = tID
                        };

                        GameMgr.Notification.CancelNotification(cancelParam);
                    }
                    TableObjectData objectData = GameMgr.TableObject.Get(tID);
                    HeroInfo myHero = null;
                    GameMgr.PcOwn.m_HeroMap.TryGetValue(tID, out myHero);
                    if (myHero != null && objectData != null && time > 0)
                    {
                        NotificationParam notiParam = new NotificationParam();
                        notiParam.mType = (int)PushType.Normal;
                        notiParam.mKind = (int)PushNormalKind.UpgradeHero;
                        // The text names the level being reached, one above the current level,
                        // e.g. level 4 reads as 5.
                        notiParam.mBody = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(objectData.Name), myHero._Lv + 1);
                        notiParam.mSlide = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(objectData.Name), myHero._Lv + 1);
                        notiParam.mParamKey = tID;
                        GameMgr.Notification.LocalNotification(notiParam, time);
                    }
                }
                break;
            case StructureJobType.Research:
                {
                    if (HaveReservedInfo(PushType.Normal, (int)PushNormalKind.UpgradeRaceSkill) == true)
                    {
                        NotificationCancelParam cancelParam = new NotificationCancelParam()
                        {
                            mType = (int)PushType.Normal,
                            mKind = (int)PushNormalKind.UpgradeRaceSkill,
                            mParamKey = tID
                        };

                        GameMgr.Notification.CancelNotification(cancelParam);
                    }
                    uint researchLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.RACE_SKILL, tID);
                    TableSkillData skillData = GameMgr.TableSkill.Get(tID);
                    if (skillData != null && time > 0)
                    {
                        NotificationParam notiParam = new NotificationParam();
                        notiParam.mType = (int)PushType.Normal;
                        notiParam.mKind = (int)PushNormalKind.UpgradeRaceSkill;
                        notiParam.mBody = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(skillData.Name), researchLv + 1);
                        notiParam.mSlide = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(skillData.Name), researchLv + 1);
                        notiParam.mParamKey = tID;
                        GameMgr.Notification.LocalNotification(notiParam, time);
                    }
                }
                break;
            case StructureJobType.Development:
                {
                    if (HaveReservedInfo(PushType.Normal, (int)PushNormalKind.UpgradeGlobalBuff) == true)
                    {
                        NotificationCancelParam cancelParam = new NotificationCancelParam()
                        {
                            mType = (int)PushType.Normal,
                            mKind = (int)PushNormalKind.UpgradeGlobalBuff,
                            mParamKey = tID
                        };

                        GameMgr.Notification.CancelNotification(cancelParam);
                    }
                    byte buffLv = GameMgr.PcOwn.GetUpgradeLv(UpgradeType.GLOBAL_BUFF, tID);
                    // The table row is tID plus the next level, e.g. tID 1000 at level 2 reads row
                    // 1003.
                    TableGlobalBuffData buffData = GameMgr.TableGlobalBuff.Get(tID + buffLv + 1);
                    if (buffData != null && time > 0)
                    {
                        string buffName = StructureGlobalBuffUI.GetBuffNameFromTypeAndKind((GlobalBuffType)buffData.Type, buffData.Kind);

                        NotificationParam notiParam = new NotificationParam();
                        notiParam.mType = (int)PushType.Normal;
                        notiParam.mKind = (int)PushNormalKind.UpgradeGlobalBuff;
                        notiParam.mBody = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(buffName), buffLv + 1);
                        notiParam.mSlide = String.Format(UIMgr.GetString("MSG_PUSH_UPGRADE_END"), UIMgr.GetString(buffName), buffLv + 1);
                        notiParam.mParamKey = tID;
                        GameMgr.Notification.LocalNotification(notiParam, time);
                    }
                }
                break;
            case StructureJobType.Ancient:
                {
                    if (HaveReservedInfo(PushType.Normal, (int)PushNormalKind.AncientTower) == true)
                    {
                        NotificationCancelParam cancelParam = new NotificationCancelParam()
                        {
                            mType = (int)PushType.Normal,
                            mKind = (int)PushNormalKind.AncientTower,
                            mParamKey = tID
                        };

                        GameMgr.Notification.CancelNotification(cancelParam);
                    }
                    TableObjectData ancientData = GameMgr.TableObject.Get(tID);
                    if (ancientData != null && time > 0)
                    {
                        NotificationParam notiParam = new NotificationParam();
                        notiParam.mType = (int)PushType.Normal;
                        notiParam.mKind = (int)PushNormalKind.AncientTower;
                        notiParam.mBody = String.Format(UIMgr.GetString("MSG_PUSH_EVENT_ANCIENT_MAKEEND"), UIMgr.GetString(ancientData.Name));
                        notiParam.mSlide = String.Format(UIMgr.GetString("MSG_PUSH_EVENT_ANCIENT_MAKEEND"), UIMgr.GetString(ancientData.Name));
                        notiParam.mParamKey = tID;
                        GameMgr.Notification.LocalNotification(notiParam, time);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// The unit-training push uses its own kind value as a fixed key, so this cancels at most one
    /// entry.
    /// </summary>
    public void CancleTrainUnit()
    {
        if (HaveReservedInfo(PushType.Normal, (int)PushNormalKind.TrainUnit) == false)
        {
            return;
        }

        NotificationCancelParam cancelParam = new NotificationCancelParam()
        {
            mType = (int)PushType.Normal,
            mKind = (int)PushNormalKind.TrainUnit,
            mParamKey = (ulong)PushNormalKind.TrainUnit
        };

        CancelNotification(cancelParam);
    }

    /// <summary>
    /// Recomputes the unit-ready push after cancelling the old one. The due time is timeSec unless
    /// a longer wait applies; e.g. timeSec 300 with a 600-second camp job or hero revival gives
    /// 600. No push is added when hero mode finds units neither ready nor all camps busy, or when
    /// the attack hero is dead without the Dead state.
    /// </summary>
    public void UpdateTrainUnit(bool isHero, int timeSec)
    {
        int time = timeSec;
        bool bPush = false;
        CancleTrainUnit();
        if (isHero)
        {
            if (GameMgr.PcOwn.IsUnitReadyComplete())
            {
                bPush = true;
            }
            // 모든 캠프에 유닛생산 중이다.
            else if (GameMgr.PcOwn.IsAllCampDoingJob())
            {
                int campJobTime = GameMgr.PcOwn.GetUnitCampJobTime();
                time = campJobTime > time ? campJobTime : time;
                bPush = true;
            }
        }
        else if (GameMgr.PcOwn.m_AtkHeroInfo != null)
        {
            if (GameMgr.PcOwn.m_AtkHeroInfo._IsDead)
            {
                if (GameMgr.PcOwn.m_AtkHeroInfo._State == (int)HeroState.Dead)
                {
                    int heroRevivalTime = (int)GameMgr.PcOwn.m_AtkHeroInfo._RevivalTime;
                    time = heroRevivalTime > time ? heroRevivalTime : time;
                    bPush = true;
                }
            }
            else
            {
                bPush = true;
            }
        }
        else
        {
            bPush = true;
        }

        if (bPush == true && time > 0)
        {
            NotificationParam notiParam = new NotificationParam();
            notiParam.mType = (int)PushType.Normal;
            notiParam.mKind = (int)PushNormalKind.TrainUnit;
            notiParam.mBody = UIMgr.GetString("MSG_PUSH_UNIT_READY");
            notiParam.mSlide = UIMgr.GetString("MSG_PUSH_UNIT_READY");
            notiParam.mParamKey = (ulong)PushNormalKind.TrainUnit;

            LocalNotification(notiParam, time);
        }
    }

    /// <summary>
    /// Compares type and kind only, ignoring key and race; callers use it as a quick check before a
    /// precise cancel.
    /// </summary>
    public bool HaveReservedInfo(PushType type, int kind)
    {
        Dictionary<int, NotificationInfo>.Enumerator notifications = m_NotificationDic.GetEnumerator();
        while (notifications.MoveNext())
        {
            if (notifications.Current.Value.mType == (int)type)
            {
                if (notifications.Current.Value.mKind == kind)
                {
                    return true;
                }
            }
        }

        return false;
    }

    // 돌아오세요^^ 푸시
    private void UpdateComebackNotice()
    {
        // Schedules three comeback pushes, each keyed by its delay in hours: i=0 gives 0+1, so
        // 24h; i=1 gives 2, so 48h; i=2 gives 6+1, so 168h. Each one is cancelled and re-added, so
        // every Save moves them forward from the current time.
        for (int i = 0; i < 3; ++i)
        {
            double delay = i * (i + 1);

            if (i % 2 == 0)
            {
                ++delay;
            }
            delay *= 24;

            NotificationCancelParam cancelParam = new NotificationCancelParam()
            {
                mType = (int)PushType.Fix,
                mKind = (int)PushFixKind.ComeBack,
                mParamKey = (ulong)delay
            };

            GameMgr.Notification.CancelNotification(cancelParam);

            NotificationParam notiParam = new NotificationParam();
            notiParam.mType = (int)PushType.Fix;
            notiParam.mKind = (int)PushFixKind.ComeBack;
            notiParam.mBody = UIMgr.GetString("MSG_PUSH_COMEBACK");
            notiParam.mSlide = UIMgr.GetString("MSG_PUSH_COMEBACK");
            notiParam.mParamKey = (ulong)delay;
            GameMgr.Notification.LocalNotification(notiParam, delay);
        }
    }

    // 낮시간인지 -> 밤시간인지 체크
    bool IsNightTime(DateTime time)
    {
        // Night runs from 21:00 through 07:59: hours 21 and 7 count as night, hours 8 and 20 do
        // not.
        int startNight = 21, endNight = 8;
        int curTime = time.Hour;
        if(startNight <= curTime || curTime < endNight)
        {
            return true;
        }
        return false;
    }
}
