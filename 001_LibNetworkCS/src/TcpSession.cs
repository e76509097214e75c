/*
 * Client TCP session built on SuperSocket's AsyncTcpSession. It connects itself, passes received
 * bytes to its ReceiveBase, and tracks connect state, byte counts, per-ID send locks and the time
 * of the oldest unanswered send. Open connects, or marks the state Done when already connected.
 * fpConnected then sends any packets held in m_listPacketBackup. State changes come from the
 * library events wired in the constructor.
 */
using System;
using System.Collections.Generic;
using SuperSocket.ClientEngine;
using System.Net;
using System.Net.Sockets;
using LibNetworkCS;

public class TcpSession : AsyncTcpSession
{
	public string GetIP()
	{
		return m_IP;
	}

	public string GetPort()
	{
		return m_Port;
	}

	public long GetSentPacketSize()
	{
		return m_SentPacketSize;
	}

	public long GetReceivedPacketSize()
	{
		return m_ReceivedPacketSize;
	}

	public enum ConnectState : byte
	{
		Try = 0,
		Done,
		Fail,
		/// <summary>
		/// fpClosed sets Max, so this value also marks a closed session.
		/// </summary>
		Max
	};

	public delegate void DisConnected();
	public delegate void Log(ushort id);

	ConnectState m_State;

	object m_lockObject = new object();
	object m_locklistPacketBackup = new object();
	public List<PacketWriter> m_listPacketBackup = new List<PacketWriter>();
	public ReceiveBase m_Receive = null;
	/// <summary>
	/// Used as a set of IDs; the float value is always 0 here.
	/// </summary>
	Dictionary<UInt16, float> m_dicSendLock = new Dictionary<UInt16, float>();

	public Log m_Log = null;

	public object m_UserData = null;

	DisConnected m_OnDisconnected = null;

	bool m_IsIP;
	string m_IP;
	string m_Port;

	/// <summary>
	/// TickCount in milliseconds of the first send since the last reply or connect; 0 means nothing
	/// is outstanding.
	/// </summary>
	public int m_SendTime = 0;

	long m_SentPacketSize = 0;
	long m_ReceivedPacketSize = 0;

	// SuperSocket 0.9 takes the end point at Connect, so the constructor keeps it for Open.
	EndPoint m_EndPoint;

	TcpSession(EndPoint endPoint, int receiveBufferSize)
	{
		m_EndPoint = endPoint;
		ReceiveBufferSize = receiveBufferSize;
	}

	/// <summary>
	/// When isIP is false, strIP is resolved through DNS and the first address is used; strPort
	/// must be a decimal number.
	/// </summary>
	public TcpSession(bool isIP, string strIP, string strPort, DisConnected onDisConnected = null, int receiveBufferSize = 32768) :
		this(new IPEndPoint(isIP ? IPAddress.Parse(strIP) : Dns.GetHostEntry(strIP).AddressList[0],
		Convert.ToInt32(strPort)),
		receiveBufferSize)
	{
		m_IsIP = isIP;
		m_IP = strIP;
		m_Port = strPort;

		m_OnDisconnected = onDisConnected;

		Connected += new EventHandler(this.fpConnected);
		Closed += new EventHandler(this.fpClosed);
		DataReceived += new EventHandler<DataEventArgs>(this.fpDataReceived);
		Error += new EventHandler<ErrorEventArgs>(this.fpError);
	}

	~TcpSession() {
	}

	public void ClearBuff()
	{
		m_Receive.Clear();
	}

	public bool Open()
	{
		// Send locks from an earlier connection are dropped before connecting.
		m_dicSendLock.Clear();

		if (!this.IsConnected)
		{
			SetState(ConnectState.Try);
			ConnectEndPoint();
		}
		else
		{
			SetState(ConnectState.Done);
		}

		return true;
	}

	// SuperSocket 0.9's Connect drops a connect that completes at once (Socket.ConnectAsync returns
	// false and raises no Completed event), as a loopback connect often does; so Open connects here
	// and hands the socket to the library either way.
	void ConnectEndPoint()
	{
		SocketAsyncEventArgs e = new SocketAsyncEventArgs();
		e.RemoteEndPoint = m_EndPoint;
		e.Completed += fpConnectCompleted;
		if (!Socket.ConnectAsync(SocketType.Stream, ProtocolType.Tcp, e))
			fpConnectCompleted(null, e);
	}

	void fpConnectCompleted(System.Object sender, SocketAsyncEventArgs e)
	{
		// The handler is removed so these args raise nothing further; the synchronous and
		// asynchronous outcomes both reach the library's ProcessConnect here.
		e.Completed -= fpConnectCompleted;
		ProcessConnect(e.ConnectSocket, null, e, null);
	}

	public bool Send(PacketWriter packetWriter)
	{
		if (!this.IsConnected)
		{
			return false;
		}

		// Only the first send after a reset records the time, so IsDelay measures from the oldest
		// unanswered send.
		if (m_SendTime == 0)
			m_SendTime = System.Environment.TickCount;

		this.Send(packetWriter._Data, 0, packetWriter._Size);

		m_SentPacketSize += packetWriter._Size;

		return true;
	}

	void fpConnected(System.Object sender, System.EventArgs e)
	{
		m_SendTime = 0;

		if (this.IsConnected)
		{
			lock (m_locklistPacketBackup)
			{
				// Packets held in the backup list are sent in order as soon as the connection is
				// up.
				foreach (PacketWriter w in m_listPacketBackup)
					this.Send(w._Data, 0, w._Size);
				m_listPacketBackup.Clear();
			}
			SetState(ConnectState.Done);
		}
		else
		{
			SetState(ConnectState.Fail);
		}
	}

	void fpDataReceived(System.Object sender, DataEventArgs e)
	{
		m_SendTime = 0;

		m_ReceivedPacketSize += e.Length;

		// Bytes go to m_Receive in both cases; with no ReceiveBase set, they are counted and
		// dropped.
		if (base.IsConnected)
		{
			if (m_Receive != null) m_Receive.Excute(e.Data, e.Length);
		}
		else
		{
			if (m_Receive != null) m_Receive.Excute(e.Data, e.Length);
		}
	}

	void fpClosed(System.Object sender, EventArgs e)
	{
		SetState(ConnectState.Max);

		if (m_OnDisconnected != null) m_OnDisconnected();
	}

	void fpError(System.Object sender, ErrorEventArgs e)
	{
		SetState(ConnectState.Fail);
	}

	public void SetState(ConnectState state)
	{
		lock (m_lockObject)
		{
			m_State = state;
		}
	}

	public ConnectState GetState()
	{
		lock (m_lockObject)
		{
			return m_State;
		}
	}

	public bool IsLock(UInt16 ID)
	{
		return m_dicSendLock.ContainsKey(ID);
	}

	public void AddLock(UInt16 ID)
	{
		if (!IsLock(ID))
			m_dicSendLock.Add((UInt16)ID, 0);
	}

	public void RemoveLock(UInt16 ID)
	{
		if (IsLock(ID))
			m_dicSendLock.Remove((UInt16)ID);
	}

	/// <summary>
	/// With a send at tick 10000 and time 3000, a call at tick 13500 returns true. With bReset it
	/// also clears the timer, so the next delay is measured from the next send.
	/// </summary>
	public bool IsDelay(int time, bool bReset = true)
	{
		if (m_SendTime == 0) return false;

		if (bReset)
		{
			if (System.Environment.TickCount - m_SendTime > time)
			{
				m_SendTime = 0;
				return true;
			}
			else
				return false;
		}

		return (System.Environment.TickCount - m_SendTime > time);
	}
}
