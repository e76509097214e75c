/*
 * Defines the request, acknowledgement and notification packets of a server-management channel:
 * server lists, server status checks, option updates, notices, error messages, Windows service
 * checks, starts and stops, machine load figures and service file updates. Each class passes its
 * fixed message ID to the Packet base constructor. Each class also overrides Size, Write and Read.
 * Write and Read call the base first, so the base part always comes before the body, then move the
 * body fields with matching helpers in the same order. Fields carry no tags, so a change to the
 * order or width in one method must be made in the other and in Size as well. String fields take
 * fixed slots whose length is passed to the Unicode or ASCII helpers.
 */
using System;

namespace LibNetworkCS.Network.Packet_
{
    /// <summary>
    /// 서버 리스트 전송 패킷(5304)
    /// </summary>
    public class TrServerListAck : Packet
    {
        /// <summary>
        /// Number of valid entries at the front of ServerList; Write and Read loop exactly this
        /// many times and ignore the remaining slots.
        /// </summary>
        public byte ServerCnt;                                  // byte				전송한 서버 수
        /// <summary>
        /// Fixed-capacity array of g_ServerInfoMAX entries; only the first ServerCnt entries are
        /// meaningful.
        /// </summary>
        public CServerInfoEx[] ServerList;                      // CServerInfo(array)	서버 정보(Max 20개)

        /// <summary>
        /// Every slot is filled with a new CServerInfoEx up front, so Read can assign fields into
        /// existing entries and Write can read any slot below ServerCnt without null checks.
        /// </summary>
        public TrServerListAck()
            : base(5304)
        {
            ServerList = new CServerInfoEx[ServerInfoConfig.g_ServerInfoMAX];
            for (int i = 0; i < ServerInfoConfig.g_ServerInfoMAX; ++i)
                ServerList[i] = new CServerInfoEx();
        }

        /// <summary>
        /// Size counts the body at full capacity: an Int32 width, the count byte and
        /// g_ServerInfoSize bytes for each of the g_ServerInfoMAX slots, whatever ServerCnt
        /// currently holds.
        /// </summary>
        public override short Size
        {
            get
            {
                return (short)(base.Size +
                    sizeof(Int32) +
                    sizeof(byte) +
                    ServerInfoConfig.g_ServerInfoSize * ServerInfoConfig.g_ServerInfoMAX);
            }
        }

        public override void Write()
        {
            base.Write();

            // The count byte goes first so the reader knows how many entries follow. Each entry is
            // number, type, a Unicode name in a g_NameSize slot, then an ASCII IP in a g_IPSize
            // slot.
            WriteByte(ServerCnt);
            // ServerList[i] is indexed directly, so ServerCnt must not exceed ServerList.Length
            // when Write is called.
            for (byte i = 0; i < ServerCnt; ++i)
            {
                WriteInt32(ServerList[i].m_sNo);
                WriteInt32(ServerList[i].m_sType);
                WriteStringToUnicode(ServerList[i].m_szName, ServerInfoConfig.g_NameSize);
                WriteStringToAscii(ServerList[i].m_szIP, ServerInfoConfig.g_IPSize);
            }
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            ServerCnt = ReadByte();
            // The count read from the wire is capped at the array capacity so the loop below
            // cannot index past ServerList. For example, with a capacity of 20 and a received
            // count of 25, only 20 entries are read, and the bytes of the other five are left
            // unread.
            if (ServerCnt > ServerInfoConfig.g_ServerInfoMAX)
                ServerCnt = (byte)ServerInfoConfig.g_ServerInfoMAX;
            for (byte i = 0; i < ServerCnt; ++i)
            {
                // Fields are taken in the same order and with the same slot widths that Write
                // emits them.
                ServerList[i].m_sNo = ReadInt32();
                ServerList[i].m_sType = ReadInt32();
                ServerList[i].m_szName = ReadUnicodeToString(ServerInfoConfig.g_NameSize);
                ServerList[i].m_szIP = ReadAsciiToString(ServerInfoConfig.g_IPSize);
            }
        }
    }

    /// <summary>
    /// 서버 상태 체크 요청 패킷(5305)
    /// </summary>
    public class TrServerCheckReq : Packet
    {
        public Int32 Tick;

        public TrServerCheckReq()
            : base(5305)
        {
        }

        public override short Size
        {
            get { return (short)(base.Size + sizeof(Int32)); }
        }

        public override void Write()
        {
            base.Write();

            WriteInt32(Tick);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            Tick = ReadInt32();
        }
    }

    /// <summary>
    /// 서버 상태 체크 전송 패킷(5306)
    /// </summary>
    public class TrServerCheckAck : Packet
    {
        /// <summary>
        /// Both info objects are created at construction, so Read can fill them in place and Write
        /// finds them non-null unless a caller replaces them.
        /// </summary>
        public ServerDiceInfo m_DiceInfo = new ServerDiceInfo();

        public ServerGameInfo m_GameInfo = new ServerGameInfo();

        public TrServerCheckAck()
            : base(5306)
        {
        }

        public override short Size
        {
            // Worked count: 18 ints are the 13 m_DiceInfo values, the 4 race counts and GameNpc
            // (72 bytes). 14 shorts are the 4 thread values, the 7 Game values from GameEntity to
            // GameTrade, and the 3 dungeon and war values (28 bytes). The body is 100 bytes.
            get { return (short)(base.Size + (sizeof(int) * 18) + (sizeof(short) * 14)); }
        }

        public override void Write()
        {
            base.Write();

            // All m_DiceInfo values go out before any m_GameInfo value.
            WriteInt32(m_DiceInfo.Ping);
            WriteInt32(m_DiceInfo.UserCnt);
            WriteInt32(m_DiceInfo.ServerTime);

            WriteInt32(m_DiceInfo.SessionTotal);
            WriteInt32(m_DiceInfo.SessionFree);
            WriteInt32(m_DiceInfo.SendTotal);
            WriteInt32(m_DiceInfo.SendFree);
            WriteInt32(m_DiceInfo.BoomTotal);
            WriteInt32(m_DiceInfo.BoomFree);
            WriteInt32(m_DiceInfo.QoolLogTotal);
            WriteInt32(m_DiceInfo.QoolLogFree);
            WriteInt32(m_DiceInfo.QoolDbTotal);
            WriteInt32(m_DiceInfo.QoolDbFree);

            WriteInt16(m_GameInfo.ThdNetworkBusy);
            WriteInt16(m_GameInfo.ThdDbBusy);
            WriteInt16(m_GameInfo.ThdLogBusy);
            WriteInt16(m_GameInfo.ThdAIBusy);

            WriteInt32(m_GameInfo.RaceHumanCnt);
            WriteInt32(m_GameInfo.RaceElfCnt);
            WriteInt32(m_GameInfo.RaceUndeadCnt);
            WriteInt32(m_GameInfo.RaceOrcCnt);

            // GameNpc is written as Int32 while the Game fields around it are Int16. Each field's
            // write helper width must match the read helper used for it.
            WriteInt32(m_GameInfo.GameNpc);
            WriteInt16(m_GameInfo.GameEntity);
            WriteInt16(m_GameInfo.GameSummon);
            WriteInt16(m_GameInfo.GamePartyUnit);
            WriteInt16(m_GameInfo.GamePartyGroup);
            WriteInt16(m_GameInfo.GamePartyMatch);
            WriteInt16(m_GameInfo.GameGuild);
            WriteInt16(m_GameInfo.GameTrade);

            WriteInt16(m_GameInfo.GameDungeon);
            WriteInt16(m_GameInfo.GameRacewar);
            WriteInt16(m_GameInfo.GameTeamwar);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            // Read mirrors Write field for field; reading any value with a different width would
            // shift every later field.
            m_DiceInfo.Ping  = ReadInt32();
            m_DiceInfo.UserCnt   = ReadInt32();
            m_DiceInfo.ServerTime    = ReadInt32();

            m_DiceInfo.SessionTotal    = ReadInt32();
            m_DiceInfo.SessionFree = ReadInt32();
            m_DiceInfo.SendTotal   = ReadInt32();
            m_DiceInfo.SendFree    = ReadInt32();
            m_DiceInfo.BoomTotal   = ReadInt32();
            m_DiceInfo.BoomFree    = ReadInt32();
            m_DiceInfo.QoolLogTotal    = ReadInt32();
            m_DiceInfo.QoolLogFree = ReadInt32();
            m_DiceInfo.QoolDbTotal = ReadInt32();
            m_DiceInfo.QoolDbFree  = ReadInt32();

            m_GameInfo.ThdNetworkBusy    = ReadInt16();
            m_GameInfo.ThdDbBusy = ReadInt16();
            m_GameInfo.ThdLogBusy    = ReadInt16();
            m_GameInfo.ThdAIBusy = ReadInt16();

            m_GameInfo.RaceHumanCnt  = ReadInt32();
            m_GameInfo.RaceElfCnt    = ReadInt32();
            m_GameInfo.RaceUndeadCnt = ReadInt32();
            m_GameInfo.RaceOrcCnt    = ReadInt32();

            m_GameInfo.GameNpc   = ReadInt32();
            m_GameInfo.GameEntity    = ReadInt16();
            m_GameInfo.GameSummon    = ReadInt16();
            m_GameInfo.GamePartyUnit = ReadInt16();
            m_GameInfo.GamePartyGroup    = ReadInt16();
            m_GameInfo.GamePartyMatch    = ReadInt16();
            m_GameInfo.GameGuild = ReadInt16();
            m_GameInfo.GameTrade = ReadInt16();

            m_GameInfo.GameDungeon   = ReadInt16();
            m_GameInfo.GameRacewar   = ReadInt16();
            m_GameInfo.GameTeamwar   = ReadInt16();
        }
    }

    /// <summary>
    /// 서버 옵션 갱신 알림 패킷(5307)
    /// </summary>
    public class TrServerOptionNtf : Packet
    {
        public ServerOptionInfo m_Info = new ServerOptionInfo();

        public TrServerOptionNtf()
            : base(5307)
        {
        }

        public override short Size
        {
            // Seven ints (UserMaxCnt plus six RaceWar limits) give 28 bytes, and four one-byte
            // race creation values give 4, so the body is 32 bytes.
            get { return (short)(base.Size + (sizeof(int) * 7) + (sizeof(byte) * 4)); }
        }

        public override void Write()
        {
            base.Write();

            WriteInt32(m_Info.UserMaxCnt);
            // The four race creation values are single bytes, placed between UserMaxCnt and the
            // RaceWar limits.
            WriteByte(m_Info.RaceHumanCreate);
            WriteByte(m_Info.RaceMoonElfCreate);
            WriteByte(m_Info.RaceDragonScionCreate);
            WriteByte(m_Info.RaceOrcCreate);
            WriteInt32(m_Info.RaceWarHeroMaxPerson);
            WriteInt32(m_Info.RaceWarOccupMaxPerson);
            WriteInt32(m_Info.RaceWarAssMaxPerson);
            WriteInt32(m_Info.RaceWarCityMaxPerson);
            WriteInt32(m_Info.RaceWarArchonMaxPerson);
            WriteInt32(m_Info.RaceWarMassiveMaxPerson);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            m_Info.UserMaxCnt = ReadInt32();
            m_Info.RaceHumanCreate = ReadByte();
            m_Info.RaceMoonElfCreate = ReadByte();
            m_Info.RaceDragonScionCreate = ReadByte();
            m_Info.RaceOrcCreate = ReadByte();
            m_Info.RaceWarHeroMaxPerson = ReadInt32();
            m_Info.RaceWarOccupMaxPerson = ReadInt32();
            m_Info.RaceWarAssMaxPerson = ReadInt32();
            m_Info.RaceWarCityMaxPerson = ReadInt32();
            m_Info.RaceWarArchonMaxPerson = ReadInt32();
            m_Info.RaceWarMassiveMaxPerson = ReadInt32();
        }
    }

    /// <summary>
    /// 서버 NOTICE 전송 요청 패킷(5308)
    /// </summary>
    public class TrServerNoticeReq : Packet
    {
        public string Message;

        public TrServerNoticeReq()
            : base(5308)
        {
        }

        public override short Size
        {
            get
            {
                // The message slot is 64 chars of 2 bytes each, 128 bytes, the same length passed
                // to WriteStringToUnicode and ReadUnicodeToString.
                return (short)(base.Size +
                    (sizeof(char) * 64));
            }
        }

        public override void Write()
        {
            base.Write();

            WriteStringToUnicode(Message, 64);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            Message = ReadUnicodeToString(64);
        }
    }

    /// <summary>
    /// 서버 NOTICE 응답 패킷(5309)
    /// </summary>
    public class TrServerNoticeAck : Packet
    {
        public int Result;
        public string Message;

        public TrServerNoticeAck()
            : base(5309)
        {
        }

        public override short Size
        {
            get
            {
                return (short)(base.Size 
                    + sizeof(int) 
                    + (sizeof(char) * 64));
            }
        }

        public override void Write()
        {
            base.Write();

            // Result precedes the 64-char message, so Read takes the Int32 first.
            WriteInt32(Result);
            WriteStringToUnicode(Message, 64);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            Result = ReadInt32();
            Message = ReadUnicodeToString(64);
        }
    }

    /// <summary>
    /// 서버 Error 알림 패킷(5310)
    /// </summary>
    public class TrServerErrorNtf : Packet
    {
        public string Message;

        public TrServerErrorNtf()
            : base(5310)
        {
        }

        public override short Size
        {
            get
            {
                // The 1024-char slot is 2048 bytes, the largest string slot in this set. The sum
                // is cast to short like the other sizes.
                return (short)(base.Size +
                    (sizeof(char) * 1024));
            }
        }

        public override void Write()
        {
            base.Write();

            WriteStringToUnicode(Message, 1024);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            Message = ReadUnicodeToString(1024);
        }
    }

    /// <summary>
    /// 윈도우 서비스 상태 체크 요청 패킷(5311)
    /// </summary>
    public class TrServiceCheckReq : Packet
    {
        public string ServiceName;

        public TrServiceCheckReq()
            : base(5311)
        {
        }

        public override short Size
        {
            // The 32-char service name slot is 64 bytes; the other service packets here use the
            // same width for their names.
            get { return (short)(base.Size + sizeof(char) * 32); }
        }

        public override void Write()
        {
            base.Write();

			WriteStringToUnicode(ServiceName, 32);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

			ServiceName = ReadUnicodeToString(32);
        }
    }

    /// <summary>
    /// 윈도우 서비스 상태 체크 전송 패킷(5312)
    /// </summary>
    public class TrServiceCheckAck : Packet
    {
        public string ServiceName;
		/// <summary>
		/// Status of the named service as an Int32; its values are not defined in this class.
		/// </summary>
		public int ServiceStatus;
		/// <summary>
		/// Both file records are preallocated so Read can fill their fields in place.
		/// </summary>
		public ServiceFileInfo ExeFile = new ServiceFileInfo();
		public ServiceFileInfo PdbFile = new ServiceFileInfo();

        public TrServiceCheckAck()
            : base(5312)
        {
        }

        public override short Size
        {
            // Worked count: seven 32-char strings take 7 × 64 = 448 bytes, plus 4 for
            // ServiceStatus and 2 × 8 for the two Int64 sizes, giving a 468-byte body.
            get { return (short)(base.Size + (sizeof(char) * 32) + (sizeof(int)) + (sizeof(char) * 32) + (sizeof(char) * 32) + (sizeof(char) * 32) + (sizeof(Int64)) + (sizeof(char) * 32) + (sizeof(char) * 32) + (sizeof(char) * 32) + (sizeof(Int64))); }
        }

        public override void Write()
        {
            base.Write();

			// The layout is name and status, then the exe record (name, time, version, size), then
			// the pdb record in the same layout.
			WriteStringToUnicode(ServiceName, 32);
			WriteInt32(this.ServiceStatus);
			WriteStringToUnicode(ExeFile.FileName, 32);
			WriteStringToUnicode(ExeFile.FileTime, 32);
			WriteStringToUnicode(ExeFile.FileVersion, 32);
			WriteInt64(ExeFile.FileSize);
			WriteStringToUnicode(PdbFile.FileName, 32);
			WriteStringToUnicode(PdbFile.FileTime, 32);
			WriteStringToUnicode(PdbFile.FileVersion, 32);
			WriteInt64(PdbFile.FileSize);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

			// Read follows the same sequence as Write so each record's strings and Int64 size land
			// in the right object.
			ServiceName = ReadUnicodeToString(32);
			this.ServiceStatus = ReadInt32();
			ExeFile.FileName = ReadUnicodeToString(32);
			ExeFile.FileTime = ReadUnicodeToString(32);
			ExeFile.FileVersion = ReadUnicodeToString(32);
			ExeFile.FileSize = ReadInt64();
			PdbFile.FileName = ReadUnicodeToString(32);
			PdbFile.FileTime = ReadUnicodeToString(32);
			PdbFile.FileVersion = ReadUnicodeToString(32);
			PdbFile.FileSize = ReadInt64();
        }
    }


    /// <summary>
    /// 윈도우 서비스 시작 요청 패킷(5313)
    /// </summary>
    public class TrServiceStartReq : Packet
    {
        public string ServiceName;      // 서비스명

        public TrServiceStartReq()
            : base(5313)
        {
        }

        public override short Size
        {
            get { return (short)(base.Size + sizeof(char) * 32); }
        }

        public override void Write()
        {
            base.Write();

            WriteStringToUnicode(ServiceName, 32);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            ServiceName = ReadUnicodeToString(32);
        }
    }

    /// <summary>
    /// 윈도우 서비스 시작 응답 패킷(5314)
    /// </summary>
    public class TrServiceStartAck : Packet
    {
        // 서비스 시작 결과 값
        public enum ResultValue
        {
            Success = 0,            // 성공

            StartFail = 1,          // 시작 실패

            AlreadyStarted = 2,     // 이미 시작됨(영향 없음)
            NotInstalled = 3,       // 서비스 설치되어 있지 않음

            ControlError = 4        // 컨트롤 실패
        }

        public string ServiceName;  // 서비스명
        /// <summary>
        /// The result is an Int32 on the wire; a ResultValue is stored by casting it to int, so
        /// AlreadyStarted goes out as 2.
        /// </summary>
        public Int32 Result;        // 처리 결과(0 : 성공, 1 : 실패, 2:이미 동작함, 3:설치 되어 있지 않음, 4:제어 실패)

        public TrServiceStartAck()
            : base(5314)
        {
        }

        public override short Size
        {
            // The 64-byte name plus the 4-byte result gives a 68-byte body.
            get { return (short)(base.Size + sizeof(char) * 32 + sizeof(int)); }
        }

        public override void Write()
        {
            base.Write();

            // The name goes before the result; Read expects this order.
            WriteStringToUnicode(ServiceName, 32);
            WriteInt32(Result);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            ServiceName = ReadUnicodeToString(32);
            Result = ReadInt32();
        }
    }

    /// <summary>
    /// 윈도우 서비스 종료 요청 패킷(5315)
    /// </summary>
    public class TrServiceStopReq : Packet
    {
        public string ServiceName;  // 서비스명

        public TrServiceStopReq()
            : base(5315)
        {
        }

        public override short Size
        {
            get { return (short)(base.Size + sizeof(char) * 32); }
        }

        public override void Write()
        {
            base.Write();

            WriteStringToUnicode(ServiceName, 32);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            ServiceName = ReadUnicodeToString(32);
        }
    }

    /// <summary>
    /// 윈도우 서비스 종료 응답 패킷(5316)
    /// </summary>
    public class TrServiceStopAck : Packet
    {
        // 서비스 종료 결과 값
        public enum ResultValue
        {
            Success = 0,            // 성공

            StopFail = 1,           // 종료 실패

            AlreadyStopped = 2,     // 이미 종료됨(영향 없음)
            NotInstalled = 3,       // 서비스 설치되어 있지 않음

            ControlError = 4        // 컨트롤 실패
        }

        public string ServiceName;  // 서비스명
        /// <summary>
        /// As in the start reply, Result holds a ResultValue cast to int, so AlreadyStopped is sent
        /// as 2.
        /// </summary>
        public Int32 Result;        // 처리 결과(0 : 성공, 1 : 실패, 2:이미 중지됨, 3:설치 되어 있지 않음, 4:제어 실패)

        public TrServiceStopAck()
            : base(5316)
        {
        }

        public override short Size
        {
            // The 64-byte name plus the 4-byte result gives a 68-byte body, the same layout as the
            // start reply.
            get { return (short)(base.Size + sizeof(char) * 32 + sizeof(int)); }
        }

        public override void Write()
        {
            base.Write();

            WriteStringToUnicode(ServiceName, 32);
            WriteInt32(Result);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            ServiceName = ReadUnicodeToString(32);
            Result = ReadInt32();
        }
    }

    /// <summary>
    /// 머신의 CPU, Memory, Network 정보 요청 패킷(5317)
    /// </summary>
    public class TrServiceMachineReq : Packet
    {
        public TrServiceMachineReq()
            : base(5317)
        {
        }

        public override short Size
        {
            // The request has no body, so Size equals base.Size, and Write and Read handle only
            // the base part.
            get { return (short)(base.Size + 0); }
        }

        public override void Write()
        {
            base.Write();
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);
        }
    }

    /// <summary>
    /// 머신의 CPU, Memory, Network 정보 응답 패킷(5318)
    /// </summary>
    public class TrServiceMachineAck : Packet
    {
        public Int32 CPU;           // CPU
        public Int32 Memory;        // Memory
        public Int32 Recv;          // 다운로드
        public Int32 Sent;          // 업로드

        public TrServiceMachineAck()
            : base(5318)
        {
        }

        public override short Size
        {
            // Four Int32 values make a 16-byte body.
            get { return (short)(base.Size + sizeof(int) + sizeof(int) + sizeof(int) + sizeof(int)); }
        }

        public override void Write()
        {
            base.Write();

            // The order is CPU, Memory, Recv, Sent; their units are not set in this class.
            WriteInt32(CPU);
            WriteInt32(Memory);
            WriteInt32(Recv);
            WriteInt32(Sent);
        }

        public override void Read(byte[] bytes, int index, int count)
        {
            base.Read(bytes, index, count);

            CPU = ReadInt32();
            Memory = ReadInt32();
            Recv = ReadInt32();
            Sent = ReadInt32();
        }
    }

	/// <summary>
	/// 서비스 파일 업데이트 요청 패킷(5319)
	/// </summary>
	public class TrServiceUpdateReq : Packet
	{
		public string ServiceName;
		public string FileName;
		public int FileIndex;
		public int FileSize;
		public int SendSize;
		/// <summary>
		/// Each instance allocates a 10240-byte buffer, and Size reserves that full width whatever
		/// SendSize says.
		/// </summary>
		public byte[] SendBinary = new byte[10240];

		public TrServiceUpdateReq()
			: base(5319)
		{
		}

		public override short Size
		{
			// Worked count: two 32-char names of 64 bytes each, three ints of 12 bytes, and 10240
			// bytes of buffer give a 10380-byte body added to base.Size before the cast to short.
			get { return (short)(base.Size + sizeof(char) * 32 + sizeof(char) * 32 + sizeof(int) + sizeof(int) + sizeof(int) + 10240); }
		}

		public override void Write()
		{
			base.Write();

			WriteStringToUnicode(ServiceName, 32);
			WriteStringToUnicode(FileName, 32);
			WriteInt32(FileIndex);
			WriteInt32(FileSize);
			// SendSize is written ahead of the binary so the reader knows how many payload bytes
			// to take; FileIndex and FileSize precede it.
			WriteInt32(SendSize);


			// WriteBinary receives the whole SendBinary array; SendSize does not limit what is
			// passed here.
			WriteBinary(SendBinary);
		}

		public override void Read(byte[] bytes, int index, int count)
		{
			base.Read(bytes, index, count);
			ServiceName = ReadUnicodeToString(32);
			FileName = ReadUnicodeToString(32);
			FileIndex = ReadInt32();
			FileSize = ReadInt32();
			SendSize = ReadInt32();

			// Read uses SendSize, read just before, as the byte count and replaces the
			// preallocated buffer with the array ReadBinary returns.
			SendBinary = ReadBinary(SendSize);
		}
	}

	/// <summary>
	/// 서비스 파일 업데이트 응답 패킷(5320)
	/// </summary>
	public class TrServiceUpdateAck : Packet
	{
		public string ServiceName;
		public string FileName;
		public int FileIndex;

		public TrServiceUpdateAck()
			: base(5320)
		{
		}

		public override short Size
		{
			// Two 64-byte name slots plus a 4-byte index give a 132-byte body.
			get { return (short)(base.Size + sizeof(char) * 32 + sizeof(char) * 32 + sizeof(int)); }
		}

		public override void Write()
		{
			base.Write();

			// These are the first three fields of TrServiceUpdateReq, with the same order and
			// widths.
			WriteStringToUnicode(ServiceName, 32);
			WriteStringToUnicode(FileName, 32);
			WriteInt32(FileIndex);
		}

		public override void Read(byte[] bytes, int index, int count)
		{
			base.Read(bytes, index, count);

			ServiceName = ReadUnicodeToString(32);
			FileName = ReadUnicodeToString(32);
			FileIndex = ReadInt32();
		}
	}
}
