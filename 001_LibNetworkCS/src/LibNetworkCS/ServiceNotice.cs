/*
 * Holds a service notice as a type, an OS byte and ONE_SERVICE_NOTICE_ROW_MAX text rows. Clear
 * sets every row to an empty string. CopyMember copies row by row into this instance's own array,
 * so two notices never share an array.
 */
using System;

namespace LibNetworkCS
{
	namespace GameObject
	{
		// 서비스 공지 
		public class ServiceNotice
		{
			public Byte _Type;	// eServicNoticeType			
			public Byte _OS;	// eLanguage
			public string[] _Msg = new string[ServerCommon.ONE_SERVICE_NOTICE_ROW_MAX];		// 512 Byte한칸에 512Byte

			public ServiceNotice()
			{
				Clear();
			}

			public void Clear()
			{
				_Type = (byte)ClientDefine.eServicNoticeType.Contents;
                _OS = (byte)ClientDefine.eLanguage.None;
				for (int i = 0; i < ServerCommon.ONE_SERVICE_NOTICE_ROW_MAX; ++i)
					_Msg[i] = string.Empty;
			}

			public void CopyMember(ServiceNotice o)
			{
				_Type = o._Type;
				_OS = o._OS;
				for (int i = 0; i < ServerCommon.ONE_SERVICE_NOTICE_ROW_MAX; ++i)
					_Msg[i] = o._Msg[i];
			}
		}
	}
}
