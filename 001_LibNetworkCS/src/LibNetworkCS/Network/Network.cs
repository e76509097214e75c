/*
 * Runs a TCP server and a UDP endpoint on .NET sockets. AsyncServer binds the configured port and
 * chains asynchronous calls. Each accepted socket becomes a ServerSession, the next accept is
 * posted, and receives loop through Received. Received passes the data to OnHttp when the session
 * reports an HTTP request, and otherwise to OnPacket one packet at a time, until a zero-byte read
 * or an error closes the session and raises OnClosed. UdpSession reads datagrams on its own thread
 * with blocking ReceiveFrom until Close closes the socket and joins that thread.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;

namespace LibNetworkCS.Network
{
	//  Client 접속
	public class ServerSession : Packet_.PacketStream
	{
		/// <summary>
		/// Set once by the constructor. Send and Receive assert and do nothing while it is null.
		/// </summary>
		private Socket m_sock = null;

		public Socket Sock { get { return m_sock; } }

		public ServerSession( Socket sock )
		{
			m_sock = sock;
		}

		public void Send( byte[] buffer, Int32 size, AsyncCallback callback )
		{
			Debug.Assert( m_sock != null );
			if( m_sock == null )
				return;

			// The session itself is the async state, which Sent reads back so it can call EndSend
			// on this socket.
			m_sock.BeginSend( buffer, 0, size, SocketFlags.None, callback, this );
		}

		public void Send( Packet_.Packet p, AsyncCallback callback )
		{
			Send( p.Buffer, p.Size, callback );
		}

		public void Receive( AsyncCallback callback )
		{
			Debug.Assert( m_sock != null );
			if( m_sock == null )
				return;

			// Data is written starting at EndIndex of the inherited stream buffer, so bytes kept
			// from an earlier read stay in front of the new ones.
			m_sock.BeginReceive( Buffer, EndIndex, IndexMax, SocketFlags.None, callback, this );
		}
	}

	// Tcp Server
	public class AsyncServer
	{
		public delegate	void	ServerEventAccpeted( ServerSession session );
		public delegate	void	ServerEventRecvPacket( ServerSession session, Packet_.Packet packet );
		public delegate void ServerEventRecvHttp(ServerSession session, string req);
		public delegate void ServerEventClosed(ServerSession session);

		public ServerEventAccpeted	OnAccpeted;
		/// <summary>
		/// OnPacket is invoked without a null check, so it has to be set before Start whenever
		/// non-HTTP data can arrive.
		/// </summary>
		public ServerEventRecvPacket OnPacket;
		public ServerEventRecvHttp OnHttp;
		public ServerEventClosed OnClosed;

		Socket m_sock;

		/// <summary>
		/// Gives WriteError the signature string of the method that read this property, such as
		/// Received.
		/// </summary>
		string __Function { get {
			System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace();	//	1:caller,	0:__Function_getter_property_self
			return st.GetFrame(1).GetMethod().ToString();
		} }
		public	AsyncServer()
		{
		}

		public void Start()
		{
			m_sock = new Socket( AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp );
			m_sock.Bind( new IPEndPoint( IPAddress.Any, (Int32)ServerInfoConfig.g_StarterPort ) );
			m_sock.Listen( ServerInfoConfig.g_StarterBacklog );
			Accept();

			// Keeps one previous log: an existing ToolStarter.log is renamed to ToolStarter_0.log,
			// replacing any older backup, before a new file is created.
			String logfilename = "ToolStarter.log";
			if (File.Exists(logfilename))
			{
				String backupfilename = "ToolStarter_0.log";
				if( File.Exists( backupfilename ) )
					File.Delete( backupfilename );
				File.Move(logfilename, backupfilename);
			}
			// The listener is added to the global Trace listeners, so every WriteLog and
			// WriteError line in the process goes to this file.
			System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(File.CreateText(logfilename)));

			WriteLog( "AsyncServer Started" );
		}

		public void Stop()
		{
			// Closing the listener ends the pending BeginAccept. Accepted then catches
			// ObjectDisposedException or OperationAborted and posts no new accept. Client sessions
			// stay open.
			m_sock.Close();
		}
		
		private void WriteLog( string msg )
		{
			Trace.WriteLine( string.Format( "[{0:yyyyMMdd:HHmmss}] {1}", DateTime.Now, msg ) );
			Trace.Flush();
		}

		private void WriteError( string func, string msg )
		{
			// In debug builds the assert stops on each error before it is logged. In release
			// builds only the trace line is written.
			Debug.Assert( false, msg );
			Trace.WriteLine( string.Format( "[{0:yyyyMMdd:HHmmss}] {1} : {2}", DateTime.Now, func, msg ) );
			Trace.Flush();
		}

		public void Accept()
		{

			Debug.Assert( m_sock != null );
			if( m_sock == null )
				return;

			try
			{
				// The listening socket is the async state, so Accepted can call EndAccept on it.
				m_sock.BeginAccept(new AsyncCallback(Accepted), m_sock);
			}
			catch (Exception ex)
			{
                WriteError( __Function, ex.Message );
			}
		}

		public void Close( Socket sock )
		{
			try
			{
                // If Disconnect throws, for example because the remote end already dropped, the
                // error is logged and the socket is still closed.
                sock.Disconnect(false);
			}
			catch ( Exception ex )
			{
                WriteError( __Function, ex.Message );
			}
			sock.Close();
		}

		public void Send( ServerSession session, byte[] buffer, Int32 size )
		{
			try
			{
				session.Send( buffer, size, new AsyncCallback( Sent ) );
			}
			catch ( Exception ex )
			{
                WriteError( __Function, ex.Message );
			}
		}

		public void Send( ServerSession session, Packet_.Packet p )
		{
			try
			{
				session.Send( p, new AsyncCallback( Sent ) );
			}
			catch ( Exception ex )
			{
                WriteError( __Function, ex.Message );
			}
		}

		public void Receive(ServerSession session)
		{
			try
			{
				session.Receive(new AsyncCallback(Received));
			}
			catch (Exception ex)
			{
                WriteError( __Function, ex.Message );
			}
		}

		private void Accepted( IAsyncResult result )
		{
			try
			{
				Socket socket = (Socket)result.AsyncState;
				Socket clientSock = socket.EndAccept(result);

				if (clientSock == null)
					return;

				ServerSession session = new ServerSession(clientSock);

				// OnAccpeted runs before the next accept is posted, so new connections wait for
				// this handler. Receiving starts only after the session has been announced.
				if (OnAccpeted != null)
					OnAccpeted(session);

				Accept();
				Receive(session);
			}
			catch (Exception ex) when (ex is ObjectDisposedException || (ex as SocketException)?.SocketErrorCode == SocketError.OperationAborted)
			{
				// Stop closed the listening socket; the pending accept ends here.
			}
			catch (Exception ex)
			{
                WriteError( __Function, ex.Message );
				// One failed connection or a throwing OnAccpeted ends only that connection; the next one is still accepted.
				Accept();
			}
		}

		private void Sent( IAsyncResult result )
		{
			try
			{
				ServerSession session = (ServerSession)result.AsyncState;
				Int32 sendSize = session.Sock.EndSend( result );
			}
			catch ( Exception ex )
			{
                WriteError( __Function, ex.Message );
			}
		}

		private void Received( IAsyncResult result )
		{
			ServerSession session = (ServerSession)result.AsyncState;
			try
			{
				Int32 readSize = session.Sock.EndReceive(result);

				// 읽을 수 없으면(원격 종단)
				if (readSize == 0)
				{
					Close(session.Sock);
					if (OnClosed != null)
						OnClosed(session);
					return;
				}
				// 일부만 읽었으면 패킷 버퍼의 끝 인덱스 변경
				if (session.RemainBuffer())
					readSize += session.EndIndex;

				// An HTTP request (GET) is handed over whole instead of being parsed as packets.
				if (session.IsHTTPRequest())
				{
					if (OnHttp != null)
						OnHttp(session, session.ParseHTTP(readSize));
					// The buffer is reset after each HTTP request, so none of its bytes carry over
					// to the next receive.
					session.Clear();
					Receive(session);
					return;
				}

				do
				{
					// ParsePacket takes readSize by reference, and the loop repeats while it stays
					// above zero. Several packets in one read therefore each reach OnPacket in
					// order, and a null result is skipped.
					Packet_.Packet packet = session.ParsePacket(ref readSize);
					if (packet != null)
						OnPacket(session, packet);
				}
				while (readSize > 0);

				// An incomplete packet is kept so the next Receive appends to it. Otherwise the
				// buffer starts again from its beginning.
				if (!session.RemainBuffer())
					session.Clear();

				Receive(session);
			}
			catch (Exception ex)
			{
                WriteError( __Function, ex.Message );
				// A failed receive or handler ends the session, as a close by the remote end does.
				Close(session.Sock);
				if (OnClosed != null)
					OnClosed(session);
			}
		}
	};

	// Udp
	public class UdpSession
	{
		private Socket m_sock;
		private Thread m_thread;
		private int m_port;

        public delegate void EventRecvPacket(EndPoint ep, Packet_.Packet packet);

        public EventRecvPacket RecvPacket;

        public UdpSession( Int32 port )
		{
			m_port = port;
			m_sock = new Socket( AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp );
			// Binding in the constructor lets Send work before Wait starts the receive thread.
			m_sock.Bind( new IPEndPoint( IPAddress.Any, m_port ) );
		}

		public void Wait()
		{
			// Work runs on a foreground thread, so the process stays alive until Close ends it.
			m_thread = new Thread( new ThreadStart( Work ) );
			m_thread.Start();
		}

        public void Close()
        {
            // Closing the socket makes the blocking ReceiveFrom throw, which ends Work. Join then
            // waits for the thread to finish.
            m_sock.Close();
            m_thread.Join();
        }

		private void Work()
		{
            Packet_.PacketStream packetStream = new Packet_.PacketStream();
            while (true)
            {
                try
                {
                    // ReceiveFrom overwrites ep with the sender's address. Its starting value only
                    // gives the call an IPv4 endpoint to fill.
                    EndPoint ep = new IPEndPoint(IPAddress.None, m_port);
                    // Each datagram is read to the start of the buffer, so it is parsed from there.
                    packetStream.Clear();
                    int readSize = m_sock.ReceiveFrom(packetStream.Buffer, ref ep);
                    if (readSize < 1)
                    {
                        // A zero-length datagram also ends the thread.
                        break;
                    }

                    Packet_.Packet packet = packetStream.ParsePacket(ref readSize);
                    if (packet == null)
                    {
                        continue;
                    }
                    // RecvPacket runs on this receive thread. An exception from the handler is
                    // caught below and the loop continues.
                    RecvPacket(ep, packet);
                }
                catch (Exception ex) when (ex is ObjectDisposedException || (ex as SocketException)?.SocketErrorCode == SocketError.Interrupted)
                {
                    // Close closed the socket; the thread ends here.
                    break;
                }
                catch (Exception ex)
                {
                    // One failed datagram or handler does not end the thread; the next datagram is still received.
                    Debug.Assert(false, ex.Message);
                }
            }
		}

        public void Send(EndPoint ep, Packet_.Packet packet)
        {
            if (m_sock == null)
                return;

            packet.Write();

            // Send runs on the caller's thread and blocks in SendTo. Only socket errors are
            // caught, and they end in an assert.
            try
            {
                m_sock.SendTo(packet.Buffer, ep);
            }
            catch (SocketException ex)
            {
                Debug.Assert(false, ex.Message);
            }
        }

        public void Send(string ip, int port, Packet_.Packet packet)
		{
            // IPAddress.Parse throws FormatException for a malformed ip, and this method does not
            // catch it.
            Send(new IPEndPoint(IPAddress.Parse(ip), port), packet);
		}
	};
}
