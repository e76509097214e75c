/*
 * Holds an attendance event's Tid and its start and end times as FILETIME values. There is no
 * constructor, but the fields default to zero anyway. CopyMember copies the two structs by value.
 */
using System.Runtime.InteropServices.ComTypes;

namespace LibNetworkCS
{
    namespace GameObject
    {
        public class GMToolAttendanceEventBase
        {
            public uint _Tid;
            public FILETIME _StartDate = new FILETIME();
            public FILETIME _EndDate = new FILETIME();

            public void Clear()
            {
                _Tid = 0;
                _StartDate.dwLowDateTime = _StartDate.dwHighDateTime = 0;
                _EndDate.dwLowDateTime = _EndDate.dwHighDateTime = 0;
            }

            public void CopyMember(GMToolAttendanceEventBase o)
            {
                _Tid = o._Tid;
                _StartDate = o._StartDate;
                _EndDate = o._EndDate;
            }
        }
    }
}
