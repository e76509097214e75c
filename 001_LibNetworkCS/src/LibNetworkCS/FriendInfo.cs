/*
 * Describes one friend-list entry and one page of such entries. FriendInfo owns a 1024-element
 * icon array that Clear zeroes and CopyMember refills in place. FriendInfoList holds up to
 * FRIENDLIST_PAGE_MEMBER_CNT entries plus a count byte.
 */
using System;
using System.Collections.Generic;

namespace LibNetworkCS
{
    namespace GameObject
    {
        public class FriendInfo
        {
            public byte _Type;			// 1 Byte ClientDefine.eFriendListType
            public UInt16[] _Icon = new UInt16[1024];
            public string _Name;
            public string _GuildName;
            public byte _Rank;
            public uint _OccupationPos;

            public FriendInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Type = 0;
                for (int i = 0; i < _Icon.Length; ++i)
                    _Icon[i] = 0;
                _Name = string.Empty;
                _GuildName = string.Empty;
                _Rank = 0;
                _OccupationPos = 0;
            }

            public void CopyMember(FriendInfo o)
            {
                _Type = o._Type;
                // Array.CopyTo copies the ushort values into this instance's own array, so the
                // arrays stay separate; o._Icon must fit in 1024 slots.
                o._Icon.CopyTo(_Icon, (int)0);
                _Name = o._Name;
                _GuildName = o._GuildName;
                _Rank = o._Rank;
                _OccupationPos = o._OccupationPos;
            }
        }

        public class FriendInfoList
        {
            public byte _Count;
            /// <summary>
            /// No constructor fills these slots, so they start null, and Clear therefore skips null
            /// slots.
            /// </summary>
            public FriendInfo[] _FriendInfo = new FriendInfo[ServerCommon.FRIENDLIST_PAGE_MEMBER_CNT];

            public FriendInfoList()
            {
                Clear();
            }

            void Clear()
            {
                _Count = 0;
                for (int i = 0; i < ServerCommon.FRIENDLIST_PAGE_MEMBER_CNT; ++i)
                {
                    if (_FriendInfo[i] != null)
                        _FriendInfo[i].Clear();
                }
            }

            void CopyMember(FriendInfoList o)
            {
                _Count = o._Count;
                // CopyTo on a reference array copies references, so both lists then point at the
                // same FriendInfo objects, nulls included.
                o._FriendInfo.CopyTo(_FriendInfo, (int)0);
            }
        }
    }
}
