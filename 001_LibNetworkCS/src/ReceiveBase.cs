/*
 * Collects packets from a TCP stream on the receiving thread and dispatches them later on
 * whichever thread calls Update. Excute splits incoming bytes into packets and queues
 * PacketReaders under a lock. Update drains the queue under the same lock: it releases the
 * session's send lock for each reply, applies the optional ignore check, and calls the handler
 * registered for the ID. Chunked big-TR packets are reassembled by ProcessBigTr and queued
 * separately.
 */
using System;
using System.Collections.Generic;

public class ReceiveBase : PacketReadBuffer
{
	public delegate bool IgnoreChecker(UInt16 id);

	object m_LockObject = new object();

	public List<PacketReader> m_listPacketReader = new List<PacketReader>();

	public delegate bool Receive(TcpSession session, PacketReader packet);

	public List<PacketReader> m_listBigTrPacketReader = new List<PacketReader>();

	public Dictionary<UInt16, ReceiveBase.Receive> m_dicEventReceive = new Dictionary<UInt16, ReceiveBase.Receive>();

	/// <summary>
	/// Reassembly buffer; chunks are stored from offset 3, so the first chunk's bytes land where
	/// PacketReader.Read takes the ID.
	/// </summary>
	public byte[] m_BigTrData = new byte[1024000];

	/// <summary>
	/// Bytes of the big TR received so far; the next chunk must start exactly here.
	/// </summary>
	public uint m_BigTrDataEndPos = 0;

	TcpSession m_Session = null;

	IgnoreChecker m_IgnoreCheck = null;

	public ReceiveBase() : base(1024000) { }

	public void SetTcpSession(TcpSession session)
	{
		m_Session = session;
	}

	public void SetIgnoreChecker(IgnoreChecker ignoreChecker)
	{
		m_IgnoreCheck = ignoreChecker;
	}

	public void Update()
	{
		lock (m_LockObject)
		{

			// Only IDs with a registered handler are handled; the rest are dropped when the list
			// is cleared.
			foreach (PacketReader r in m_listPacketReader)
			{
				if (m_dicEventReceive.ContainsKey(r._ID))
				{
					// The send lock released is the one keyed by this reply's ID minus one.
					m_Session.RemoveLock((ushort)(r._ID - 1));

					if (m_IgnoreCheck != null)
					{
						if (m_IgnoreCheck(r._ID))
							continue;
					}

					if (m_Session.m_Log != null)
						m_Session.m_Log(r._ID);

					// ProcessBigTr runs inside this lock. C# locks are reentrant, so ExcuteBigTr
					// can queue the finished packet, and the loop below dispatches it in this same
					// call.
					if (r._ID == (ushort)SgTrDice.eCTrTransmitBigTrReq)
						ProcessBigTr(r);
					else
						m_dicEventReceive[r._ID](m_Session, r);
				}
			}
			m_listPacketReader.Clear();

			foreach (PacketReader r in m_listBigTrPacketReader)
			{
				m_Session.RemoveLock((ushort)(r._ID - 1));

				if (m_IgnoreCheck != null)
				{
					if (m_IgnoreCheck(r._ID))
						continue;
				}

				if (m_Session.m_Log != null)
					m_Session.m_Log(r._ID);

				if (m_dicEventReceive.ContainsKey(r._ID))
					m_dicEventReceive[r._ID](m_Session, r);
			}
			m_listBigTrPacketReader.Clear();
		}
	}

	public bool Excute(byte[] buffer, int size)
	{
		PushBuffer(buffer, size);

		// Loops while at least a header's worth is held. A non-positive packet size returns false,
		// and a size above what is held waits for the next call.
		while (_Size >= PacketBase.s_HeaderSize)
		{
			int pktSize = GetPacketSize();
			if (pktSize <= 0)
				return false;
			if (pktSize > _Size)
				break;

			byte[] packet = PopBuffer(pktSize);

			PacketReader packetReader = new PacketReader();
			packetReader.Read(packet, pktSize);

			lock (m_LockObject)
			{
				m_listPacketReader.Add(packetReader);
			}
		}

		return true;
	}

	public bool ExcuteBigTr(byte[] buffer, int size)
	{
		PacketReader packetReader = new PacketReader();
		packetReader.Read(buffer, size);

		lock (m_LockObject)
		{
			m_listBigTrPacketReader.Add(packetReader);
		}

		return true;
	}

	public bool AddEventReceive(UInt16 tr, ReceiveBase.Receive receive)
	{
		// Returns false and keeps the existing handler when tr is already registered;
		// SetEventReceive replaces the handler instead.
		if (m_dicEventReceive.ContainsKey(tr)) return false;

		m_dicEventReceive.Add(tr, receive);
		return true;
	}

	public void SetEventReceive(UInt16 tr, ReceiveBase.Receive receive)
	{
		if (m_dicEventReceive.ContainsKey(tr))
			m_dicEventReceive[tr] = receive;
		else
			m_dicEventReceive.Add(tr, receive);
	}

	public bool DiceWelcome(PacketReader packet)
	{
		return true;
	}

	public static bool Nak(TcpSession session, PacketReader packet)
	{
		UInt16 tr = packet._Reader.ReadUInt16();
		UInt32 errorcode = packet._Reader.ReadUInt32();
		Int64 guid = packet._Reader.ReadInt64();

		// Releases the lock keyed by the reported ID minus one, as Update does for replies.
		session.RemoveLock((ushort)(tr - 1));

		return true;
	}

	public static bool GameCommonErrorNtf(TcpSession session, PacketReader packet)
	{
		UInt16 tr = packet._Reader.ReadUInt16();
		UInt32 errorcode = packet._Reader.ReadUInt32();
		Int64 guid = packet._Reader.ReadInt64();

		session.RemoveLock((ushort)(tr - 1));

		return true;
	}

	public void ProcessBigTr(PacketReader packet)
	{
		// Each chunk carries the total size, its position and its length. Two 1000-byte chunks for
		// a total of 2000 are copied to offsets 3 and 1003. After the second, EndPos is 2000,
		// which reaches the total, so 2003 bytes are queued as one packet and EndPos returns to 0.
		uint totalSize = packet._Reader.ReadUInt32();
		uint nowPos = packet._Reader.ReadUInt32();
		uint nowSize = packet._Reader.ReadUInt32();
		if (nowSize > m_BigTrData.Length)
		{
			m_BigTrDataEndPos = 0;
			return;
		}
		byte[] wantPacket = packet._Reader.ReadBytes((int)nowSize);

		long offset = (long)nowPos + PacketBase.s_HeaderSize - PacketBase.s_IDSize;

		// A chunk that arrives out of order, or one that would overflow the buffer, discards the
		// partial assembly.
		if (nowPos != m_BigTrDataEndPos || offset + nowSize > m_BigTrData.Length)
			m_BigTrDataEndPos = 0;
		else
		{
			wantPacket.CopyTo(m_BigTrData, (nowPos + PacketBase.s_HeaderSize - PacketBase.s_IDSize));
			m_BigTrDataEndPos = (nowPos + nowSize);

			if (totalSize <= (nowPos + nowSize))
			{
				ExcuteBigTr(m_BigTrData, (int)(nowPos + nowSize + PacketBase.s_HeaderSize - PacketBase.s_IDSize));
				m_BigTrDataEndPos = 0;
			}
		}
	}
};
