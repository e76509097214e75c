/*
 * Holds the owner's number and name, a unit state, an end time, a Tid and a level. A cleared
 * instance has INVALID_PC_NO as owner, an empty name, state eUnitState.Idle, and zero time, Tid
 * and level. CopyMember copies each field from another instance.
 */
namespace LibNetworkCS
{
    namespace GameObject
    {
        /// <summary>
        /// 시설의 기부를 받는 제작소, 공방 등이 가지고 있는 클래스
        /// </summary>
        public class WorkerDonateInfo
        {
            public long _OwnerPcNo;
            public string _OwnerPcName;
            public byte _State; // ClientDefine.eUnitState 
            public uint _EndTime;
            public uint _TID;
            public byte _Lv;

            public WorkerDonateInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _OwnerPcNo = ServerCommon.INVALID_PC_NO;
                _OwnerPcName = string.Empty;
                _State = (byte)ClientDefine.eUnitState.Idle;
                _EndTime = 0;
                _TID = 0;
                _Lv = 0;
            }

            public void CopyMember(WorkerDonateInfo o)
            {
                _OwnerPcNo = o._OwnerPcNo;
                _OwnerPcName = o._OwnerPcName;
                _State = o._State;
                _EndTime = o._EndTime;
                _TID = o._TID;
                _Lv = o._Lv;
            }
        }
    }
}
