/*
 * Holds what a mail gift carries: type, kind, value, sender type, icon and name. Clear sets the
 * type from eBuyType.DC and the sender to eMailFrom.eSystem, zeroes kind and value, and empties
 * both strings. CopyMember copies each field from another gift.
 */
using System;

namespace LibNetworkCS
{
    namespace GameObject
    {
        // 우편에 사용하는 정보 
        public class GiftInfo
        {
            public byte _Type;	// 전 Byte ClientDefine.eResourceType			
            public UInt32 _Kind;	// 전 UInt32 TID ( 가챠인 경우는 GachaDefine.eGachaKind )
            public UInt32 _Value;	// 전 UInt32		
            public byte _FromType;	// ClientDefine.eMailFrom
            public string _Icon;	// 최대 32 Byte
            public string _Name;

            public GiftInfo()
            {
                Clear();
            }

            public void Clear()
            {
                _Type = (byte)ClientDefine.eBuyType.DC;
                _Kind = 0;
                _Value = 0;
                _FromType = (byte)ClientDefine.eMailFrom.eSystem;
                _Icon = string.Empty;
                _Name = string.Empty;
            }

            public void CopyMember(GiftInfo o)
            {
                _Type = o._Type;
                _Kind = o._Kind;
                _Value = o._Value;
                _FromType = o._FromType;
                _Icon = o._Icon;
                _Name = o._Name;
            }
        }
    }
}
