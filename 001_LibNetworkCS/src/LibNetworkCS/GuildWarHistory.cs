/*
 * Records one guild war from both sides: a war key, state and state time, member count, and for
 * the left and right guild a GuildInfo, star count, average destroy rate and points. The two
 * GuildInfo objects are created with the instance and are reset or filled in place through their
 * own Clear and CopyMember, so a copy never shares the source's guild objects. Every other field
 * is a plain value assignment.
 */
using System.Runtime.InteropServices.ComTypes;

namespace LibNetworkCS
{   
    namespace GameObject
    {
        public class GuildWarHistory
        {
            public ulong _WarKey;
            public byte _State;
            public FILETIME _StateTime = new FILETIME();
            public byte _MemberCnt;
            public GuildInfo _LGuild = new GuildInfo();
            public byte _LStar;
            public float _LAvgDestroyRate;
            public int _LPoint;
            public GuildInfo _RGuild = new GuildInfo();
            public byte _RStar;
            public float _RAvgDestroyRate;
            public int _RPoint;

            public GuildWarHistory()
            {
                Clear();
            }

            public void Clear()
            {
                _WarKey = 0;
                _State = 0;
                // Zeroing both halves of the FILETIME gives a state time of 0.
                _StateTime.dwLowDateTime = 0;
                _StateTime.dwHighDateTime = 0;
                _MemberCnt = 0;
                _LGuild.Clear();
                _LStar = 0;
                _LAvgDestroyRate = 0;
                _LPoint = 0;
                _RGuild.Clear();
                _RStar = 0;
                _RAvgDestroyRate = 0;
                _RPoint = 0;
            }

            public void CopyMember(GuildWarHistory o)
            {
                _WarKey = o._WarKey;
                _State = o._State;
                _StateTime = o._StateTime;
                _MemberCnt = o._MemberCnt;
                _LGuild.CopyMember(o._LGuild);
                _LStar = o._LStar;
                _LAvgDestroyRate = o._LAvgDestroyRate;
                _LPoint = o._LPoint;
                _RGuild.CopyMember(o._RGuild);
                _RStar = o._RStar;
                _RAvgDestroyRate = o._RAvgDestroyRate;
                _RPoint = o._RPoint;
            }
        }
    }
}
