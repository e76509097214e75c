/*
 * Reports game analytics to two trackers: Kochava for login identity and named events, and Tapjoy
 * TrackEvent for indicator events. Awake sets up the Kochava component only when m_bUse is true,
 * and the Kochava methods do nothing while that component is null. Every send path requires the
 * active auth type to be STOVE. The SendIndicator overloads turn an IndicatorType and a kind byte
 * into a category label and a kind label through the static string tables. The money and battle
 * helpers only choose the type, the kind and the parameter strings, then hand them to those
 * overloads.
 */
using UnityEngine;

using System.Collections.Generic;
using TapjoyUnity;

public class IndicatorMgr : MonoBehaviour
{
    /// <summary>
    /// Null unless Awake ran with m_bUse set. The Kochava methods use it only as an on/off check
    /// and send through the static KochavaUnity.Tracker.
    /// </summary>
    private Kochava m_Kochava;

    /// <summary>
    /// Public, so it can be set in the Unity inspector before Awake runs. When it is false, Awake
    /// skips Kochava setup and SendBattleIndicator returns at once, but direct SendIndicator and
    /// SendMoneyIndicator calls still reach Tapjoy.
    /// </summary>
    public bool m_bUse = true;

    void Awake()
    {
        if (m_bUse)
        {
            // Obtains a Kochava component on this game object through UtilGameObject, then assigns
            // the per-platform app GUIDs on it.
            m_Kochava = UtilGameObject.GetComponentForce<Kochava>(gameObject);
            m_Kochava.kochavaAppGUID_iOS = "KOCHAVA_APP_GUID_IOS";
            m_Kochava.kochavaAppGUID_Android = "KOCHAVA_APP_GUID_ANDROID";
        }
    }

    public void KochavaLogin(string id)
    {
        // Skipped when Awake did not set up Kochava.
        if (null == m_Kochava)
            return;

        if (PublisherType.STOVE != GameMgr.Auth.ActivatedAuthType)
            return;

        // The identity link carries a single pair keyed "id" that holds the given value.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("id", id);

        KochavaUnity.Tracker.SendIdentityLink(dic);

        LogMgr.Message("IndicatorMgr::KochavaLogin", id);
    }

    public void KochavaEvent(string name, string data)
    {
        if (null == m_Kochava)
            return;

        if (PublisherType.STOVE != GameMgr.Auth.ActivatedAuthType)
            return;

        KochavaUnity.Tracker.SendEvent(name, data);

        LogMgr.Message("IndicatorMgr::KochavaEvent", name + " - " + data);
    }

    /// <summary>
    /// Value form: the number goes to Tapjoy as its value argument. The kind must be a valid index
    /// into the table that GetIndicatorKindName picks for the type, and (byte)type must index
    /// s_CategoryString; otherwise the array lookup throws IndexOutOfRangeException.
    /// </summary>
    public void SendIndicator(IndicatorType type, byte kind, long value = 0)
    {
        if (PublisherType.STOVE != GameMgr.Auth.ActivatedAuthType)
            return;

        string kindString = GetIndicatorKindName(type, kind);
        LogMgr.Message("IndicatorMgr::SendIndicator", type.ToString() + " - " + kindString + " Value : " + value);
        Tapjoy.TrackEvent(s_CategoryString[(byte)type], kindString, value);
    }

    /// <summary>
    /// One-parameter form: passes param, a null second parameter and a value of 0 to Tapjoy.
    /// </summary>
    public void SendIndicator(IndicatorType type, byte kind, string param)
    {
        if (PublisherType.STOVE != GameMgr.Auth.ActivatedAuthType)
            return;

        string kindString = GetIndicatorKindName(type, kind);
        LogMgr.Message("IndicatorMgr::SendIndicator", type.ToString() + " - " + kindString + "Param : " + param);
        Tapjoy.TrackEvent(s_CategoryString[(byte)type], kindString, param, null, 0);
    }

    /// <summary>
    /// Two-parameter form, used by the money and battle helpers to send a label together with a
    /// level or reason string.
    /// </summary>
    public void SendIndicator(IndicatorType type, byte kind, string param1, string param2)
    {
        if (PublisherType.STOVE != GameMgr.Auth.ActivatedAuthType)
            return;

        string kindString = GetIndicatorKindName(type, kind);
        LogMgr.Message("IndicatorMgr::SendIndicator", type.ToString() + " - " + kindString + "Param : " + param1 + "Param : " + param2);
        Tapjoy.TrackEvent(s_CategoryString[(byte)type], kindString, param1, param2, 0);
    }

    public void SendMoneyIndicator(IMoneyGetUseKind kind, long gapValue, IMoneyGetUseReasonString reason)
    {
        // A gain sends a count event with the level and the reason, plus a value event with the
        // amount. A loss sends the matching use pair with the absolute amount; for example, a
        // gapValue of -300 sends MoneyUseValue with 300. A gapValue of zero sends nothing.
        if (0 < gapValue)
        {
            // The kind, cast to byte, selects the kind label from s_MoneyGetUseString through
            // GetIndicatorKindName. The reason indexes s_MoneyGetUseReasonString, and the
            // AccountLv prefix is joined with the current level.
            SendIndicator(IndicatorType.MoneyGetCount, (byte)kind, s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv, s_MoneyGetUseReasonString[(byte)reason]);
            SendIndicator(IndicatorType.MoneyGetValue, (byte)kind, gapValue);
        }
        else if (0 > gapValue)
        {
            SendIndicator(IndicatorType.MoneyUseCount, (byte)kind, s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv, s_MoneyGetUseReasonString[(byte)reason]);
            SendIndicator(IndicatorType.MoneyUseValue, (byte)kind, (long)Mathf.Abs(gapValue));
        }
    }

    public void SendBattleIndicator(BattleType type, byte kind, uint mapTID = 0)
    {
        if (false == m_bUse)
            return;

        switch (type)
        {
            case BattleType.OCCUPY:
                {
                    // Stays empty if no held occupation lies on mapTID, or if the matching entry's
                    // resource kind is none of the three money types handled below.
                    string resourceShortString = string.Empty;
                    var enumerator = GameMgr.PcOwn.m_BattleOccupationInfoDic.GetEnumerator();
                    // Walks every occupation the player holds and keeps the label of the last one
                    // whose table row is on mapTID. If two entries match, the later one in
                    // dictionary order wins. Entries with no table row are skipped.
                    while (enumerator.MoveNext())
                    {
                        var data = GameMgr.TableBattleOccupation.Get(enumerator.Current.Key);
                        if (null == data)
                            continue;

                        if (data.MapTID != mapTID)
                            continue;
                        
                        // Rune fields use the rune name. Other fields read ResourceKind as a
                        // MoneyType and map it to a localized money name.
                        if ((byte)ResourceFieldType.RUNE == data.ResourceType)
                        {
                            resourceShortString = UIMgr.GetString("&(UI_RUNENAME_RUNE)");
                        }
                        else
                        {
                            switch ((MoneyType)data.ResourceKind)
                            {
                                case MoneyType.GOLD:
                                    resourceShortString = UIMgr.GetString("&(UI_MONEYNAME_GOLD)");
                                    break;

                                case MoneyType.WOOD:
                                    resourceShortString = UIMgr.GetString("&(UI_MONEYNAME_WOOD)");
                                    break;

                                case MoneyType.STONE:
                                    resourceShortString = UIMgr.GetString("&(UI_MONEYNAME_STONE)");
                                    break;
                            }
                        }
                    }

                    // Sent once after the loop, even when no entry matched and the label is empty.
                    SendIndicator(IndicatorType.Occupation, kind, resourceShortString, s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                }
                break;

            case BattleType.VERSUS:
                // Only kind 0 is reported, and it is sent as the TrophiesNum kind with the count
                // from CurrentTrophy[0]. Any other versus kind sends nothing.
                if (kind == 0)
                {
                    SendIndicator(IndicatorType.Versus, (byte)VersusIndex.TrophiesNum, s_ParamString[(byte)IParamString.TrophiesCount] + GameMgr.PcOwn.CurrentTrophy[0]);
                }
                break;

            // Defense and the three event modes send the battle type's enum name as the first
            // parameter and the account level as the second. DAILY, RAID and INFINITIVE share the
            // EventBattle category and differ only in that name.
            case BattleType.DEFENSE:
                SendIndicator(IndicatorType.Defence, kind, BattleType.DEFENSE.ToString(), s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                break;

            case BattleType.DAILY:
                SendIndicator(IndicatorType.EventBattle, kind, BattleType.DAILY.ToString(), s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                break;

            case BattleType.RAID:
                SendIndicator(IndicatorType.EventBattle, kind, BattleType.RAID.ToString(), s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                break;

            case BattleType.INFINITIVE:
                SendIndicator(IndicatorType.EventBattle, kind, BattleType.INFINITIVE.ToString(), s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                break;

            case BattleType.GUILD_WAR:
                SendIndicator(IndicatorType.GuildWar, kind, BattleType.GUILD_WAR.ToString(), s_ParamString[(byte)IParamString.AccountLv] + GameMgr.PcOwn.PcLv);
                break;
        }
    }

    /// <summary>
    /// Picks the kind label table for the indicator type and returns the entry at the kind index.
    /// The four money types share one table. A type not listed here gives an empty string.
    /// </summary>
    string GetIndicatorKindName(IndicatorType eType, byte kind)
    {
        switch (eType)
        {
            case IndicatorType.AccountLevel: return s_AccountLevelString[(byte)kind];
            case IndicatorType.Race: return s_RaceString[(byte)kind];
            case IndicatorType.MoneyGetCount: return s_MoneyGetUseString[(byte)kind];
            case IndicatorType.MoneyGetValue: return s_MoneyGetUseString[(byte)kind];
            case IndicatorType.MoneyUseCount: return s_MoneyGetUseString[(byte)kind];
            case IndicatorType.MoneyUseValue: return s_MoneyGetUseString[(byte)kind];
            case IndicatorType.BaseManager: return s_BaseManageString[(byte)kind];
            case IndicatorType.Occupation: return s_OccupationString[(byte)kind];
            case IndicatorType.Versus: return s_VersusString[(byte)kind];
            case IndicatorType.Defence: return s_DefenceString[(byte)kind];
            case IndicatorType.EventBattle: return s_EventBattleString[(byte)kind];
            case IndicatorType.Hero: return s_HeroString[(byte)kind];
            case IndicatorType.Guild: return s_GuildString[(byte)kind];
            case IndicatorType.GuildWar: return s_GuildWarString[(byte)kind];
            case IndicatorType.GuildRaid: return s_GuildRaidString[(byte)kind];
            case IndicatorType.Mission: return s_MissionString[(byte)kind];
            case IndicatorType.CashShop: return s_CashShopString[(byte)kind];
            case IndicatorType.Funnel: return s_FunnelString[(byte)kind];
            default: break;
        }

        return string.Empty;
    }

    /// <summary>
    /// Category labels sent to Tapjoy, indexed by the numeric IndicatorType value, so their order
    /// here must follow that enum.
    /// </summary>
    public static readonly string[] s_CategoryString = new string[]
    {
        "계정 레벨",
        "종족",
        "재화 획득(횟수)",
        "재화 획득(수량)",
        "재화 소모(횟수)",
        "재화 소모(수량)",
        "기지 관리",
        "점령모드",
        "대전모드",
        "디펜스모드",
        "이벤트전투모드",
        "영웅",
        "연맹 활동",
        "연맹전",
        "연맹 레이드",
        "미션 및 업적",
        "판매 실적",
        "퍼널 분석",
        
    };

    public static readonly string[] s_AccountLevelString = new string[]
    {
        "종족별 계정 레벨업",
        "레벨별 콘텐츠 이용"
    };

    public static readonly string[] s_RaceString = new string[]
    {
        "유저별 종족 보유 수",
        "종족별 선택 순서",
        "종족 추가 시기"
    };
    
    /// <summary>
    /// Shared by all four money indicator types and indexed by the IMoneyGetUseKind value passed to
    /// SendMoneyIndicator.
    /// </summary>
    public static readonly string[] s_MoneyGetUseString = new string[]
    {
        "크리스탈(유료)",
        "크리스탈(무료)",
        "골드",
        "목재",
        "석재",
        "룬",
        "배틀 코인",
        "연맹 훈장",
        "아이템(시간 단축, 부스터, 평화실드 등)"
    };

    public static readonly string[] s_BaseManageString = new string[]
    {
        "일꾼 수",	
        "종족별 모든건물의 건물 레벨업",
        "신전 버프 사용",
        "레벨별 집결지 유닛 생산",
        "훈련소 유닛 훈련",
        "전투시 스킬(종족스킬) 사용 빈도 확인"
    };

    public static readonly string[] s_OccupationString = new string[]
    {
        "점령 모드 플레이",
        "점령 모드 성공",
        "점령지 개수"
    };

    public static readonly string[] s_VersusString = new string[]
    {
        "점령 모드 플레이",	
        "점령 모드 성공",
        "트로피 개수",
        "일별 상대 변경 빈도",
        "일별 퍼펙트 보상 획득 빈도"
    };

    public static readonly string[] s_DefenceString = new string[]
    {
        "디펜스 모드 플레이",
        "디펜스 모드 성공"
    };

    public static readonly string[] s_EventBattleString = new string[]
    {
        "이벤트 모드 플레이",
        "이벤트 모드 성공"
    };

    public static readonly string[] s_HeroString = new string[]
    {
        "종족별 영웅 구입 개수 및 시기",
        "영웅 배치",
        "영웅 레벨"
    };
    
    public static readonly string[] s_GuildString = new string[]
    {
        "연맹 가입 여부 및 시기",
        "연맹 점수",
        "연맹 레벨",
        "연맹원 병력 지원 여부와 현황",
        "연맹 버프"
    };

    public static readonly string[] s_GuildWarString = new string[]
    {
        "연맹전 시작",
        "연맹전 참여 인원",
        "연맹전 획득 별 개수"
    };

    public static readonly string[] s_GuildRaidString = new string[]
    {
        "연맹레이드 시작",
        "연맹레이드 참여 인원",
        "연맹레이드 진행 단계"
    };

    public static readonly string[] s_MissionString = new string[]
    {
        "일일미션 클리어 현황",
        "업적 클리어 현황"
    };

    public static readonly string[] s_CashShopString = new string[]
    {
        "상품별 판매 횟수 확인"
    };

    public static readonly string[] s_FunnelString = new string[]
    {
        "로그인",
        "종족 선택",
        "닉네임 설정",
        "최초 방어 (튜토리얼) 완료",
        "최초 점령모드(튜토리얼) 완료",
        "최초 대전모드(튜토리얼) 완료",
        "최초 디펜스모드(튜토리얼) 완료",
        "최초 연맹 가입"
    };

    /// <summary>
    /// Prefixes for parameter strings, indexed by IParamString. Each ends with a space so that a
    /// number can be appended directly, as with the AccountLv entry plus the player level.
    /// </summary>
    public static readonly string[] s_ParamString = new string[]
    {
        "계정 레벨 ", 		//0
	    "유닛 레벨 ", 		//1
	    "유닛 업그레이드 레벨 ",//2
	    "유닛 종류 ", 		//3
	    "건물 레벨 ", 		//4
	    "건물 종류 ", 		//5
	    "영웅 레벨 ", 		//6
	    "영웅 종류 ", 		//7
	    "연맹 레벨 ",		//8
	    "종족 ", 			//9
	    "종족 스킬 종류 ", 		//10
	    "컨텐츠 종류 ", 		//11
	    "획득 사유 ", 			//12
	    "소모 사유 ", 			//13
	    "획득 별 ", 			//14
	    "버프 종류 ", 			//15
	    "점령지 개수 ", 		//16
	    "점령지 자원 ", 		//17
	    "레이드 종류 ", 		//18
	    "미션 종류 ", 		//19
	    "업적 종류 ", 		//20
	    "로그인 경로 ",		//21
	    "트로피 개수 "      //22
    };

    /// <summary>
    /// Reason labels, indexed by the IMoneyGetUseReasonString value that SendMoneyIndicator
    /// receives.
    /// </summary>
    public static readonly string[] s_MoneyGetUseReasonString = new string[]
    {
        "생산 건물 채취",
        "대전 모드 승리",
        "리그 보상",
        "퍼펙트 보상",
        "점령 모드 승리",
        "점령지 생산",
        "무료 상자",
        "연맹전 보상",
        "연맹레이드 보상",
        "건물 업그레이드",
        "유닛 생산",
        "유닛 업그레이드",
        "스킬 업그레이드",
        "영웅 소환",
        "영웅 업그레이드",
        "알수 없음(서버)",
    };
}
