/*
 * Describes one attendance reward: Tid, day, shop Tid and a GiftInfo. The gift object is created
 * with the instance and is reset or filled in place through its own methods, so a copy never
 * shares the source's gift.
 */
namespace LibNetworkCS
{
    namespace GameObject
    {
        public class GMToolAttendanceEventReward
        {
            public GiftInfo _Gift = new GiftInfo();
            public uint _Tid;
            public byte _Day;
            public uint _ShopTid;

            public void Clear()
            {
                _Tid = 0;
                _Day = 0;
                _ShopTid = 0;
                _Gift.Clear();
            }

            public void CopyMember(GMToolAttendanceEventReward o)
            {
                _Tid = o._Tid;
                _Day = o._Day;
                _ShopTid = o._ShopTid;
                _Gift.CopyMember(o._Gift);
            }
        }
    }
}
