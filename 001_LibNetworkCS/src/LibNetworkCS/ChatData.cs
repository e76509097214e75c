/*
 * Carries one chat line: type, kind, sender grade, language, elapsed time, sender number, trophy,
 * rank, guild, name, message, and attached donation and unique-creature data. The guild, donation
 * and creature objects are created once with the instance and reused. Clear and CopyMember reset
 * or fill them in place through their own methods, while numbers and strings are plain
 * assignments.
 */
using System;
using System.Runtime.InteropServices.ComTypes;

namespace LibNetworkCS
{
    namespace GameObject
    {
        // 채팅
        public class ChatData
        {
            public byte _Type;			// ChatDefine.eChatType			 
            public byte _Kind;            // ClientDefine.eChatKind
            public byte _Grade;		// ClientDefine.eGrade			
            public UInt16 _Language;		// ClientDefine.eWorldChatLanguage	
            public uint _ElaspedTime;    // 얼마나 시간이 지났는지
            public long _PcNo;
            public int _Trophy;
            public byte _Rank;
            public GuildInfo _GuildInfo = new GuildInfo();			
            public string _Name;
            public string _Message;
            public UnitDonateInfo _DonateInfo = new UnitDonateInfo();
            public UniqueCreatureInfo _UniqueCreature = new UniqueCreatureInfo();

            public ChatData()
            {
                Clear();
            }

            public void Clear()
            {
                // Defaults describe a normal local message from an ordinary user, and the sender
                // number becomes INVALID_PC_NO rather than 0.
                _Type = ChatDefine.CHAT_TYPE_NORMAL;
                _Kind = (byte)ClientDefine.eChatKind.Local;
                _Grade = (byte)ClientDefine.eGrade.eUser;
                _Language = (byte)ClientDefine.eWorldChatVillage.eLocal;
                _ElaspedTime = 0;
                _PcNo = ServerCommon.INVALID_PC_NO;
                _Trophy = 0;    
                _Rank = 0;
                _GuildInfo.Clear();
                _Name = string.Empty;
                _Message = string.Empty;
                _DonateInfo.Clear();
                _UniqueCreature.Clear();
            }

            public void CopyMember(ChatData o)
            {
                _Type = o._Type;
                _Kind = o._Kind;
                _Grade = o._Grade;
                _Language = o._Language;
                _ElaspedTime = o._ElaspedTime;
                _PcNo = o._PcNo;
                _Trophy = o._Trophy;   
                _Rank = o._Rank;
                // Nested objects are filled in place instead of taking the source's instances, so
                // later changes to o do not reach this copy.
                _GuildInfo.CopyMember(o._GuildInfo);
                _Name = o._Name;
                _Message = o._Message;
                _DonateInfo.CopyMember(o._DonateInfo);
                _UniqueCreature.CopyMember(o._UniqueCreature);
            }
        }
    }
}
