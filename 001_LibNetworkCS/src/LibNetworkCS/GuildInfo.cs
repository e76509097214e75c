/*
 * Defines the guild data objects: guild identity with an emblem, an extended guild record,
 * members, history entries, buffs, unit donations, and raid state, history, records and rewards.
 * Every class here follows one pattern: the constructor calls Clear, Clear puts each field at its
 * empty value, and CopyMember fills this instance from another. Empty values are INVALID_PC_NO for
 * player numbers, INVALID_GUILD_NO for the guild number, string.Empty for text and zero for
 * FILETIME halves. Single nested objects are copied in place through their own CopyMember, while
 * the raid base and reward arrays are copied with Array.CopyTo.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;

namespace LibNetworkCS
{
    namespace GameObject
    {
        // 길드 정보
        public class GuildInfo
        {
            /// <summary>
            /// Clears to ServerCommon.INVALID_GUILD_NO rather than 0, so a cleared GuildInfo holds
            /// that constant.
            /// </summary>
            public uint _GuildNo;
            public string _GuildNm;
            /// <summary>
            /// Created once per instance and reset or overwritten in place, so two GuildInfo
            /// objects never end up sharing one emblem through CopyMember.
            /// </summary>
            public GuildEmblem _Emblem = new GuildEmblem();

            public GuildInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _GuildNo = ServerCommon.INVALID_GUILD_NO;
                _GuildNm = string.Empty;
                _Emblem.Clear();
            }

            public void CopyMember(GuildInfo o)
            {
                _GuildNo = o._GuildNo;
                _GuildNm = o._GuildNm;
                _Emblem.CopyMember(o._Emblem);
            }
        }

        /// <summary>
        /// Adds creation time, join type, medals, guild experience, level, ranking, member counts,
        /// intro text, required trophy and a medal gift time to the base guild identity.
        /// </summary>
        public class GuildInfoEx : GuildInfo
        {
            public FILETIME _CreateTime = new FILETIME();
            public byte _JoinType;
            public int _Medal;
            public int _Point;  // 길드 경험치
            public byte _Lv;
            public uint _Ranking;
            public byte _MemberCnt;
            public byte _MemberMaxCnt;
            public string _Intro;
            public int _NeedPcTrophy;
            public FILETIME _MedalGiftTime = new FILETIME();

            /// <summary>
            /// The GuildInfo constructor runs first and calls GuildInfo.Clear; this one then calls
            /// GuildInfoEx.Clear, which clears the base fields a second time.
            /// </summary>
            public GuildInfoEx()
            {
                Clear();
            }

            /// <summary>
            /// Declared with new, so it hides GuildInfo.Clear rather than overriding it: a call
            /// through a GuildInfo-typed reference runs only the base reset and leaves these extra
            /// fields unchanged.
            /// </summary>
            public new void Clear()
            {
                base.Clear();
                _CreateTime.dwHighDateTime = 0;
                _CreateTime.dwLowDateTime = 0;
                // A cleared record uses the PublicAccept join type rather than a raw zero.
                _JoinType = (byte)ClientDefine.eGuildJoinType.PublicAccept;
                _Medal = 0;
                _Point = 0;
                _Lv = 0;
                _Ranking = 0;
                _MemberCnt = 0;
                _MemberMaxCnt = 0;
                _Intro = string.Empty;
                _NeedPcTrophy = 0;
                _MedalGiftTime.dwHighDateTime = 0;
                _MedalGiftTime.dwLowDateTime = 0;
            }

            /// <summary>
            /// This also hides the base method. base.CopyMember(o) accepts o because a GuildInfoEx
            /// is a GuildInfo, and it copies number, name and emblem before the extra fields;
            /// through a GuildInfo reference only those three are copied.
            /// </summary>
            public new void CopyMember(GuildInfoEx o)
            {
                base.CopyMember(o);
                // FILETIME is a struct, so these assignments copy the time values.
                _CreateTime = o._CreateTime;
                _JoinType = o._JoinType;
                _Medal = o._Medal;
                _Point = o._Point;
                _Lv = o._Lv;
                _Ranking = o._Ranking;
                _MemberCnt = o._MemberCnt;
                _MemberMaxCnt = o._MemberMaxCnt;
                _Intro = o._Intro;
                _NeedPcTrophy = o._NeedPcTrophy;
                _MedalGiftTime = o._MedalGiftTime;
            }
        }

        /// <summary>
        /// One guild member's entry: identity, race, level, main hero, trophy, rank, online state,
        /// logout time, guild grade, donation totals and guild-war participation.
        /// </summary>
        public class GuildMemberInfo
        {
            public long _PcNo;
            public string _Name;
            public byte _Race;
            public byte _Lv;
            public uint _MainHeroTid;
            public int _Trophy;
            public byte _Rank;
            public byte _State;		// 온라인, 오프라인
            public FILETIME _LogoutTime = new FILETIME();
            public byte _Grade;
            public uint _DonatedUnit;
            public int _DonatedMedal;
            public int _DonatedPoint;
            public bool _GuildWarParticipate;   // 길드전 참여여부

            public GuildMemberInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _PcNo = ServerCommon.INVALID_PC_NO;
                _Name = string.Empty;
                _Race = 0;
                // Unlike most fields, level clears to 1 and _GuildWarParticipate to true, while
                // state and grade clear to Offline and Member, so a cleared member is a level-1
                // offline member who takes part in guild wars.
                _Lv = 1;
                _MainHeroTid = 0;
                _Trophy = 0;
                _Rank = 0;
                _State = (byte)ClientDefine.eGuildMemberState.Offline;
                _Grade = (byte)ClientDefine.eGuildUserGrade.Member;
                _DonatedUnit = 0;
                _DonatedMedal = 0;
                _DonatedPoint = 0;
                _LogoutTime.dwHighDateTime = 0;
                _LogoutTime.dwLowDateTime = 0;
                _GuildWarParticipate = true;
            }

            public void CopyMember(GuildMemberInfo o)
            {
                _PcNo = o._PcNo;
                _Name = o._Name;
                _Race = o._Race;
                _Lv = o._Lv;
                _MainHeroTid = o._MainHeroTid;
                _Trophy = o._Trophy;
                _Rank = o._Rank;
                _State = o._State;
                _Grade = o._Grade;
                _DonatedUnit = o._DonatedUnit;
                _DonatedMedal = o._DonatedMedal;
                _DonatedPoint = o._DonatedPoint;
                // Struct assignment copies the logout time by value.
                _LogoutTime = o._LogoutTime;
                _GuildWarParticipate = o._GuildWarParticipate;
            }
        }

        /// <summary>
        /// One guild history event: its time, type, the player involved with race, main hero and
        /// rank, and a 64-bit value _BigIntVal.
        /// </summary>
        public class GuildHistoryInfo
        {
            public FILETIME _Time = new FILETIME();
            public byte _Type;
            public long _PcNo;
            public String _PcNm;
            public byte _Race;
            public uint _MainHeroTid;
            public byte _Rank;
            public long _BigIntVal;
            	
            public GuildHistoryInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Time.dwLowDateTime = 0;
                _Time.dwHighDateTime = 0;
                // A cleared entry has type Join and rank eGuildRank.None instead of raw zeros.
                _Type = (byte)ClientDefine.eGuildHistory.Join;
                _PcNo = ServerCommon.INVALID_PC_NO;
                _PcNm = string.Empty;
                _Race = 0;
                _MainHeroTid = 0;
                _Rank = (byte)ClientDefine.eGuildRank.None;
                _BigIntVal = 0;
            }

            public void CopyMember(GuildHistoryInfo o)
            {
                _Time = o._Time;
                _Type = o._Type;
                _PcNo = o._PcNo;
                _PcNm = o._PcNm;
                _Race = o._Race;
                _MainHeroTid = o._MainHeroTid;
                _Rank = o._Rank;
                _BigIntVal = o._BigIntVal;
            }
        }

        /// <summary>
        /// A guild buff as a Tid and the seconds left; both clear to 0.
        /// </summary>
        public class GuildBuffInfo
        {
            public uint _Tid;
            public uint _RemainTimeSec;

            public GuildBuffInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Tid = 0;
                _RemainTimeSec = 0;
            }

            public void CopyMember(GuildBuffInfo o)
            {
                _Tid = o._Tid;
                _RemainTimeSec = o._RemainTimeSec;
            }
        }

        /// <summary>
        /// Tracks a donation: maximum and current counts plus a fixed array of DONATE_PC_MAX_CNT
        /// player numbers.
        /// </summary>
        public class UnitDonateInfo
        {
            public byte _Max; // 최대 기부 횟수
            public byte _Curr;	// 현재 기부 횟수
            /// <summary>
            /// Allocated once. Clear fills every slot with INVALID_PC_NO, so an unused slot holds
            /// that constant rather than 0, and CopyMember copies element by element, so the two
            /// arrays stay separate.
            /// </summary>
            public long[] _DonateEndPcNo = new long[ServerCommon.DONATE_PC_MAX_CNT];	// 기부 끝내준 플레이어 no

            public UnitDonateInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Max = 0;
                _Curr = 0;
                for (int i = 0; i < ServerCommon.DONATE_PC_MAX_CNT; ++i)
                    _DonateEndPcNo[i] = ServerCommon.INVALID_PC_NO;
            }

            public void CopyMember(UnitDonateInfo o)
            {
                _Max = o._Max;
                _Curr = o._Curr;
                for (int i = 0; i < ServerCommon.DONATE_PC_MAX_CNT; ++i)
                    _DonateEndPcNo[i] = o._DonateEndPcNo[i];
            }
        }

        /// <summary>
        /// A raid memo: message text, the last editor's name and the update time.
        /// </summary>
        public class GuildRaidMemo
        {
            public string _Msg;
            public string _LastModifyPcNm;
            public FILETIME _UpdateTime = new FILETIME();

            public GuildRaidMemo()
            {
                Clear();
            }

            public void Clear()
            {
                _Msg = string.Empty;
                _LastModifyPcNm = string.Empty;
                // Zeroing both FILETIME halves gives a time value of 0.
                _UpdateTime.dwLowDateTime = _UpdateTime.dwHighDateTime = 0;
            }

            public void CopyMember(GuildRaidMemo o)
            {
                _Msg = o._Msg;
                _LastModifyPcNm = o._LastModifyPcNm;
                _UpdateTime = o._UpdateTime;
            }
        }

        /// <summary>
        /// One raid base: Tid, state, attacker name, memo and remaining structure count. The memo
        /// object is reused and filled through its own CopyMember.
        /// </summary>
        public class GuildRaidBase
        {
            public uint _Tid;
            public byte _State;
            public string _AtkPcNm;
            public GuildRaidMemo _Memo = new GuildRaidMemo();
            public UInt16 _RemainStructureCnt;

            public GuildRaidBase()
            {
                Clear();
            }

            public void Clear()
            {
                _Tid = 0;
                _State = 0;
                _AtkPcNm = string.Empty;
                _RemainStructureCnt = 0;
                _Memo.Clear();
            }

            public void CopyMember(GuildRaidBase o)
            {
                _Tid = o._Tid;
                _State = o._State;
                _AtkPcNm = o._AtkPcNm;
                _RemainStructureCnt = o._RemainStructureCnt;
                _Memo.CopyMember(o._Memo);
            }
        }

        /// <summary>
        /// A raid field: remaining personal and guild attack counts, seconds until expiry, this
        /// player's points and participation, and GUILD_RAID_BASE_CNT base slots.
        /// </summary>
        public class GuildRaidField
        {
            public ulong _RaidKey;
            public UInt32 _Tid;
            public byte _RemainAttackCnt;
            public byte _RemainGuildAttackCnt;
            public UInt32 _RemainTimeSec;	// 시간만료까지 남은 초  
            public int _MyPoint;        // 내점수 추가
            public bool _Participation; // 참여여부
            /// <summary>
            /// No constructor fills these slots, so they start null, and Clear resets only slots
            /// that hold an object.
            /// </summary>
            public GuildRaidBase[] _Base = new GuildRaidBase[ServerCommon.GUILD_RAID_BASE_CNT];

            public GuildRaidField()
            {
                Clear();
            }

            public void Clear()
            {
                _Tid = 0;
                _RemainAttackCnt = 0;
                _RemainGuildAttackCnt = 0;
                _RemainTimeSec = 0;
                _MyPoint = 0;
                _Participation = false;
                // The counter is a byte, so this loop relies on GUILD_RAID_BASE_CNT being at most
                // 255; a larger value would wrap the counter from 255 to 0 and never end the loop.
                for (byte i = 0; i < ServerCommon.GUILD_RAID_BASE_CNT; ++i)
                {
                    if (_Base[i] != null)
                        _Base[i].Clear();
                }
            }

            public void CopyMember(GuildRaidField o)
            {
                _Tid = o._Tid;
                _RemainAttackCnt = o._RemainAttackCnt;
                _RemainGuildAttackCnt = o._RemainGuildAttackCnt;
                _RemainTimeSec = o._RemainTimeSec;
                _MyPoint = o._MyPoint;
                _Participation = o._Participation;
                // Array.CopyTo copies the slot references, so afterwards both fields point at the
                // same GuildRaidBase objects.
                o._Base.CopyTo(_Base, (int)0);
            }
        }

        /// <summary>
        /// A finished raid's key, Tid, points, maximum points and end time.
        /// </summary>
        public class GuildRaidHistory
        {
            public ulong _RaidKey;
            public uint _Tid;
            public int _Point;
            public int _PointMax;
            public FILETIME _EndTime = new FILETIME();

            public GuildRaidHistory()
            {
                Clear();
            }

            public void Clear()
            {
                _RaidKey = 0;
                _Tid = 0;
                _Point = 0;
                _PointMax = 0;
                _EndTime.dwLowDateTime = _EndTime.dwHighDateTime = 0;
            }

            public void CopyMember(GuildRaidHistory o)
            {
                _RaidKey = o._RaidKey;
                _Tid = o._Tid;
                _Point = o._Point;
                _PointMax = o._PointMax;
                _EndTime = o._EndTime;
            }
        }

        /// <summary>
        /// One player's raid battle entry: number, name, race, level, grade, main hero, points, a
        /// battle info key and end time. Race and grade clear to their None values rather than raw
        /// zeros.
        /// </summary>
        public class GuildRaidBattleHistory
        {
            public long _PcNo;
            public string _PcNm;
            public byte _Race;
            public byte _Lv;
            public byte _Grade;
            public uint _MainHeroTid;
            public int _Point;
            public ulong _BattleInfoKey;
            public FILETIME _EndTime = new FILETIME();

            public GuildRaidBattleHistory()
            {
                Clear();
            }

            public void Clear()
            {
                _PcNo = ServerCommon.INVALID_PC_NO;
                _PcNm = string.Empty;
                _Race = (byte)ClientDefine.eRace.eNone;
                _Lv = 0;
                _Grade = (byte)ClientDefine.eGuildUserGrade.None;
                _MainHeroTid = 0;
                _Point = 0;
                _BattleInfoKey = 0;
                _EndTime.dwLowDateTime = _EndTime.dwHighDateTime = 0;
            }

            public void CopyMember(GuildRaidBattleHistory o)
            {
                _PcNo = o._PcNo;
                _PcNm = o._PcNm;
                _Race = o._Race;
                _Lv = o._Lv;
                _Grade = o._Grade;
                _MainHeroTid = o._MainHeroTid;
                _Point = o._Point;
                _BattleInfoKey = o._BattleInfoKey;
                _EndTime = o._EndTime;
            }
        }

        /// <summary>
        /// Raid summary figures: points, ranking, play count, a float completion rate, and the
        /// most-played and last-played Tids.
        /// </summary>
        public class GuildRaidRecord
        {
            public int _Point;
            public int _Ranking;
            public int _PlayCnt;
            public float _CompleteRate;
            public uint _MostPlayTid;
            public uint _LastPlayTid;

            public GuildRaidRecord()
            {
                Clear();
            }

            public void Clear()
            {
                _Point = 0;
                _Ranking = 0;
                _PlayCnt = 0;
                _CompleteRate = 0;
                _MostPlayTid = 0;
                _LastPlayTid = 0;
            }

            public void CopyMember(GuildRaidRecord o)
            {
                _Point = o._Point;
                _Ranking = o._Ranking;
                _PlayCnt = o._PlayCnt;
                _CompleteRate = o._CompleteRate;
                _MostPlayTid = o._MostPlayTid;
                _LastPlayTid = o._LastPlayTid;
            }
        }

        /// <summary>
        /// A raid participant's number, attack count and points.
        /// </summary>
        public class GuildRaidMember
        {
            public long _PcNo;
            public byte _AttackCnt;
            public int _Point;

            public GuildRaidMember()
            {
                Clear();
            }

            public void Clear()
            {
                _PcNo = ServerCommon.INVALID_PC_NO;
                _AttackCnt = 0;
                _Point = 0;
            }

            public void CopyMember(GuildRaidMember o)
            {
                _PcNo = o._PcNo;
                _AttackCnt = o._AttackCnt;
                _Point = o._Point;
            }
        }

        /// <summary>
        /// Attendance and non-attendance counts for one member, keyed by player number and name.
        /// </summary>
        public class GuildRaidMemberStats
        {
            public long _PcNo;
            public string _PcNm;
            public uint _AttendanceCnt;
            public uint _NonattendanceCnt;

            public GuildRaidMemberStats()
            {
                Clear();
            }

            public void Clear()
            {
                _PcNo = ServerCommon.INVALID_PC_NO;
                _PcNm = string.Empty;
                _AttendanceCnt = 0;
                _NonattendanceCnt = 0;
            }

            public void CopyMember(GuildRaidMemberStats o)
            {
                _PcNo = o._PcNo;
                _PcNm = o._PcNm;
                _AttendanceCnt = o._AttendanceCnt;
                _NonattendanceCnt = o._NonattendanceCnt;
            }
        }

        /// <summary>
        /// A marking byte attached to a structure number; both clear to 0.
        /// </summary>
        public class GuildRaidMarking
        {
            public UInt16 _StructureNo;
            public byte _Marking;

            public GuildRaidMarking()
            {
                Clear();
            }

            public void Clear()
            {
                _StructureNo = 0;
                _Marking = 0;
            }

            public void CopyMember(GuildRaidMarking o)
            {
                _StructureNo = o._StructureNo;
                _Marking = o._Marking;
            }
        }

        /// <summary>
        /// One reward resource: a type that clears to eResourceType.None, a kind, and three 64-bit
        /// amounts in _Value, _MVPValue and _ContributionValue.
        /// </summary>
        public class GuildRaidRewardResource
        {
            public byte _Type;
            public byte _Kind;
            public ulong _Value;
            public ulong _MVPValue;
            public ulong _ContributionValue;

            public GuildRaidRewardResource()
            {
                Clear();
            }

            public void Clear()
            {
                _Type = (byte)ClientDefine.eResourceType.None;
                _Kind = 0;
                _Value = 0;
                _MVPValue = 0;
                _ContributionValue = 0;
            }

            public void CopyMember(GuildRaidRewardResource o)
            {
                _Type = o._Type;
                _Kind = o._Kind;
                _Value = o._Value;
                _MVPValue = o._MVPValue;
                _ContributionValue = o._ContributionValue;
            }
        }

        /// <summary>
        /// Raid reward summary: this player's points, the MVP's name and points, and
        /// GUILD_REWARD_CNT resource slots.
        /// </summary>
        public class GuildRaidReward
        {
            public int _MyPoint;
            public string _MVPName;
            public int _MVPPoint;
            /// <summary>
            /// Slots start null and Clear skips null slots; the byte loop counter in Clear also
            /// needs GUILD_REWARD_CNT to be at most 255.
            /// </summary>
            public GuildRaidRewardResource[] _Resources = new GuildRaidRewardResource[ServerCommon.GUILD_REWARD_CNT];

            public GuildRaidReward()
            {
                Clear();
            }

            public void Clear()
            {
                _MyPoint = 0;
                _MVPName = string.Empty;
                _MVPPoint = 0;
                for (byte i = 0; i < ServerCommon.GUILD_REWARD_CNT; ++i)
                {
                    if (_Resources[i] != null)
                        _Resources[i].Clear();
                }
            }

            public void CopyMember(GuildRaidReward o)
            {
                _MyPoint = o._MyPoint;
                _MVPName = o._MVPName;
                _MVPPoint = o._MVPPoint;
                // Copies references, so afterwards both rewards share the same resource objects.
                o._Resources.CopyTo(_Resources, (int)0);
            }
        }
    }
}
