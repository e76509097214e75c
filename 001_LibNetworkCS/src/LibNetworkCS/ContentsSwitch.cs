/*
 * Pairs a menu-position value with an on/off flag. A new or cleared switch holds
 * VillageExternal_Spy and is open, and CopyMember copies both fields.
 */
using System;

namespace LibNetworkCS
{
	namespace GameObject
	{
		// 컨텐츠 온오프 관리
		public class ContentsSwitch
		{
			public UInt32 _Type;	// eMenuPos
			public bool _Open;

			public ContentsSwitch()
			{
				Clear();
			}

			public void Clear()
			{
				_Type = (uint)ClientDefine.eMenuPos.VillageExternal_Spy;
				_Open = true;
			}

			public void CopyMember(ContentsSwitch o)
			{
				_Type = o._Type;
				_Open = o._Open;
			}
		}
	}
}
