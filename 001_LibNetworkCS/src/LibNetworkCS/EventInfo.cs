/*
 * Holds one event entry's Tid, in-use flag, type, kind and value. Every field clears to zero or
 * false, and CopyMember copies each field from another entry.
 */
using System;

namespace LibNetworkCS
{
    namespace GameObject
    {
        public class EventInfo
        {
            public uint _Tid;
            /// <summary>
            /// Clear sets this to false, so a new entry stays unused until a value is set or copied
            /// in.
            /// </summary>
            public bool _Use;
            public byte _Type;
            /// <summary>
            /// 이벤트 종류
            /// </summary>
            public Byte _Kind;
            /// <summary>
            /// 이벤트 값
            /// </summary>
            public UInt32 _Value;

            public EventInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Tid = 0;
                _Use = false;
                _Type = 0;
                _Kind = 0;
                _Value = 0;
            }

            public void CopyMember(EventInfo o)
            {
                _Tid = o._Tid;
                _Use = o._Use;
                _Type = o._Type;
                _Kind = o._Kind;
                _Value = o._Value;
            }
        }
    }
}
