/*
 * Describes one player in a guild war: number, race, level, hall level, attacks left, the
 * attacking player's number and time, destroy rate, name and a full-support flag. The constructor
 * calls Clear, and CopyMember copies each field by value.
 */
using System.Runtime.InteropServices.ComTypes;

namespace LibNetworkCS
{
    namespace GameObject
    {
        public class GuildWarMember
        {
            public long _PcNo;
            public byte _Race;
            public byte _Level;
            public byte _HallLevel;
            public byte _AttackRemainCnt;
            public long _UnderAttackPcNo;
            /// <summary>
            /// It has no initializer, but as a struct it starts zeroed, and Clear zeroes both
            /// halves again.
            /// </summary>
            public FILETIME _UnderAttackTime;
            public float _DestroyRate;
            public string _PcName;
            public bool _FullSupported;

            public GuildWarMember()
            {
                Clear();
            }

            public void Clear()
            {
                _PcNo = ServerCommon.INVALID_PC_NO;
                _Race = 0;
                // Both levels clear to 1, not 0, and the attacker number clears to INVALID_PC_NO,
                // so a cleared member is level 1 with no attacker number.
                _Level = 1;
                _HallLevel = 1;
                _AttackRemainCnt = 0;
                _UnderAttackPcNo = ServerCommon.INVALID_PC_NO;
                _UnderAttackTime.dwLowDateTime = 0;
                _UnderAttackTime.dwHighDateTime = 0;
                _DestroyRate = 0;
                _PcName = string.Empty;
                _FullSupported = false;
            }

            public void CopyMember(GuildWarMember o)
            {
                _PcNo = o._PcNo;
                _Race = o._Race;
                _Level = o._Level;
                _HallLevel = o._HallLevel;
                _AttackRemainCnt = o._AttackRemainCnt;
                _UnderAttackPcNo = o._UnderAttackPcNo;
                _UnderAttackTime = o._UnderAttackTime;
                _DestroyRate = o._DestroyRate;
                _PcName = o._PcName;
                _FullSupported = o._FullSupported;
            }
        }
    }
}
