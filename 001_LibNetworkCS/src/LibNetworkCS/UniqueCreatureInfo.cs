/*
 * Defines a spawn slot, a structure number with the time left before a spawn, and a unique
 * creature record. The record holds a structure, donation counts, Tid, level, state, end time and
 * a fixed array of donating player numbers. Both classes clear structure numbers to
 * ClientDefine.INVALID_STRUCTURE_NO rather than 0, and both copy every field in CopyMember.
 */
using System;

namespace LibNetworkCS
{
    namespace GameObject
    {
        public class SpawnSlotInfo
        {
            public UInt16 _StructureNo;
            public uint _SpawnRemainTime;

            public SpawnSlotInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _StructureNo = ClientDefine.INVALID_STRUCTURE_NO;
                _SpawnRemainTime = 0;
            }

            public void CopyMember(SpawnSlotInfo o)
            {
                _StructureNo = o._StructureNo;
                _SpawnRemainTime = o._SpawnRemainTime;
            }
        }

        public class UniqueCreatureInfo
        {
            public UInt16 _StructureNo;
            public byte _MaxDonatePcCnt;
            public byte _DonatePcCnt;
            public uint _TID;
            public byte _Lv;
            public byte _State;
            public uint _EndTime;
            /// <summary>
            /// Allocated once with DONATE_PC_MAX_CNT slots. Clear fills each slot with
            /// INVALID_PC_NO, and CopyMember copies element by element, so the arrays are never
            /// shared. _DonatePcCnt and _MaxDonatePcCnt are separate fields that are not computed
            /// from this array.
            /// </summary>
            public long[] _DonatePcNo = new long[ServerCommon.DONATE_PC_MAX_CNT];

            public UniqueCreatureInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _StructureNo = ClientDefine.INVALID_STRUCTURE_NO;
                _MaxDonatePcCnt = 0;
                _DonatePcCnt = 0;
                _TID = 0;
                _Lv = 0;
                _State = 0;
                _EndTime = 0;
                for (int i = 0; i < ServerCommon.DONATE_PC_MAX_CNT; ++i)
                    _DonatePcNo[i] = ServerCommon.INVALID_PC_NO;
            }

            public void CopyMember(UniqueCreatureInfo o)
            {
                _StructureNo = o._StructureNo;
                _MaxDonatePcCnt = o._MaxDonatePcCnt;
                _DonatePcCnt = o._DonatePcCnt;
                _TID = o._TID;
                _Lv = o._Lv;
                _State = o._State;
                _EndTime = o._EndTime;
                for (int i = 0; i < ServerCommon.DONATE_PC_MAX_CNT; ++i)
                    _DonatePcNo[i] = o._DonatePcNo[i];
            }
        };
    }
}
