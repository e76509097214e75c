// Stands in for the game server: accepts the client on 127.0.0.1, splits and deciphers its packets
// with the library's own header and cipher, and hands each request to the handler registered for its id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

namespace GameServerStandIn
{
    public delegate void Handler(Client client, PacketReader request);

    /// <summary>One area of the protocol (account, PC, village, ...); every IArea in this assembly is registered.</summary>
    public interface IArea
    {
        void Register(Dictionary<ushort, Handler> handlers);
    }

    public class GameServer
    {
        public readonly World World = new World();
        public readonly Dictionary<ushort, Handler> Handlers = new Dictionary<ushort, Handler>();
        public Action<string> Log = Console.WriteLine;
        public int Port { get; private set; }
        /// <summary>Account logins answered so far.</summary>
        public int Logins;

        TcpListener m_Listener;
        readonly List<Client> m_Clients = new List<Client>();
        static readonly Dictionary<ushort, string> s_Names = BuildNames();

        static GameServer s_Default;
        /// <summary>Starts a server on 127.0.0.1 (port 0 picks a free one) and returns the bound port.</summary>
        public static int Start(int port, string dataFile = null)
        {
            s_Default = new GameServer();
            s_Default.World.DataFile = dataFile;
            s_Default.World.Load();
            return s_Default.Listen(port);
        }
        public static GameServer Default => s_Default;

        public GameServer()
        {
            World.Log = s => Log("[server] " + s);
            foreach (Type t in typeof(GameServer).Assembly.GetTypes().Where(t => typeof(IArea).IsAssignableFrom(t) && !t.IsAbstract))
                ((IArea)Activator.CreateInstance(t)).Register(Handlers);
        }

        public int Listen(int port)
        {
            m_Listener = new TcpListener(IPAddress.Loopback, port);
            m_Listener.Start();
            Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
            Log($"[server] listening on 127.0.0.1:{Port} ({Handlers.Count} request handlers)");
            new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer.Accept" }.Start();
            return Port;
        }

        public void Stop()
        {
            try { m_Listener?.Stop(); } catch (SocketException) { }
            lock (m_Clients) foreach (Client c in m_Clients.ToArray()) c.Close();
        }

        /// <summary>Closes every client connection, as a server going down would.</summary>
        public void DropClients()
        {
            lock (m_Clients) foreach (Client c in m_Clients.ToArray()) c.Close();
        }

        public List<Client> ClientsOf(Account a) { lock (m_Clients) return m_Clients.Where(c => c.Account == a).ToList(); }

        public int ClientCount { get { lock (m_Clients) return m_Clients.Count; } }

        void AcceptLoop()
        {
            while (true)
            {
                Socket s;
                try { s = m_Listener.AcceptSocket(); }
                catch (Exception) { return; }
                Client c = new Client(this, s);
                lock (m_Clients) m_Clients.Add(c);
                Log($"[server] client connected from {s.RemoteEndPoint}");
                new Thread(c.ReceiveLoop) { IsBackground = true, Name = "GameServer.Client" }.Start();
            }
        }

        internal void Remove(Client c) { lock (m_Clients) m_Clients.Remove(c); }

        public static string Name(ushort id) => s_Names.TryGetValue(id, out string n) ? n : id.ToString();

        static Dictionary<ushort, string> BuildNames()
        {
            var d = new Dictionary<ushort, string>();
            foreach (Type t in typeof(PacketWriter).Assembly.GetTypes().Where(t => t.IsEnum && t.Name.StartsWith("SgTr") && Enum.GetUnderlyingType(t) == typeof(ushort)))
                foreach (object v in Enum.GetValues(t))
                    d.TryAdd(Convert.ToUInt16(v), v.ToString());
            return d;
        }

        internal void Dispatch(Client c, PacketReader r)
        {
            if (!Handlers.TryGetValue(r._ID, out Handler h))
            {
                Log($"[server] <- {Name(r._ID)} ({r._ID}): no handler, not answered");
                return;
            }
            Log($"[server] <- {Name(r._ID)}");
            lock (World.Lock) { h(c, r); World.Save(); }
        }
    }

    /// <summary>One connected client: the receive side uses the library's PacketReadBuffer and PacketReader.</summary>
    public class Client
    {
        public readonly GameServer Server;
        public Account Account;            // set by the login
        public Pc Pc;                      // the PC in play
        readonly Socket m_Socket;
        readonly object m_SendLock = new object();
        bool m_Closed;

        public World World => Server.World;

        public Client(GameServer server, Socket s) { Server = server; m_Socket = s; }

        internal void ReceiveLoop()
        {
            PacketReadBuffer buffer = new PacketReadBuffer(1 << 20);
            byte[] chunk = new byte[32768];
            try
            {
                while (true)
                {
                    int n = m_Socket.Receive(chunk);
                    if (n <= 0) break;
                    if (!buffer.PushBuffer(chunk, n)) throw new InvalidDataException("receive buffer full");
                    while (buffer._Size >= PacketBase.s_HeaderSize)
                    {
                        int size = buffer.GetPacketSize();
                        if (size < PacketBase.s_HeaderSize) throw new InvalidDataException("bad packet size " + size);
                        if (size > buffer._Size) break;
                        PacketReader r = new PacketReader();
                        r.Read(buffer.PopBuffer(size), size);
                        Server.Dispatch(this, r);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidDataException)
            {
                if (!m_Closed) Server.Log("[server] client error: " + e.Message);
            }
            Close();
        }

        public void Close()
        {
            if (m_Closed) return;
            m_Closed = true;
            try { m_Socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
            m_Socket.Close();
            Server.Remove(this);
            Server.Log("[server] client disconnected" + (Account != null ? " (account " + Account.Key + ")" : ""));
        }

        /// <summary>Sends one reply: body laid out by <paramref name="body"/>, header and cipher by PacketWriter.</summary>
        public void Send(ushort id, Action<BinaryWriter> body = null)
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms, Encoding.Unicode, true)) body?.Invoke(w);
            byte[] data = ms.ToArray();
            if (data.Length + PacketBase.s_HeaderSize > short.MaxValue)
            {
                SendBig(id, data);
                return;
            }
            PacketWriter p = new PacketWriter();
            p.Write(id, data.Length);
            p._Writer.Write(data);
            p.Encrypt();
            Server.Log($"[server] -> {GameServer.Name(id)} ({data.Length} bytes)");
            Raw(p._Data, p._Size);
        }

        /// <summary>Answers a request: the reply id is the request id + 1 (the client frees its ack lock on it).</summary>
        public void Reply(PacketReader request, Action<BinaryWriter> body = null) => Send((ushort)(request._ID + 1), body);

        /// <summary>Too big for one packet: pieces of [id][body] in eCTrTransmitBigTrReq packets, as ReceiveBase.ProcessBigTr joins them.</summary>
        void SendBig(ushort id, byte[] body)
        {
            byte[] all = new byte[body.Length + 2];
            BitConverter.GetBytes(id).CopyTo(all, 0);
            body.CopyTo(all, 2);
            const int piece = 30000;
            for (int pos = 0; pos < all.Length; pos += piece)
            {
                int n = Math.Min(piece, all.Length - pos);
                PacketWriter p = new PacketWriter();
                p.Write((ushort)SgTrDice.eCTrTransmitBigTrReq, 12 + n);
                p._Writer.Write((uint)all.Length); p._Writer.Write((uint)pos); p._Writer.Write((uint)n);
                p._Writer.Write(all, pos, n);
                p.Encrypt();
                Raw(p._Data, p._Size);
            }
            Server.Log($"[server] -> {GameServer.Name(id)} ({body.Length} bytes in pieces)");
        }

        void Raw(byte[] data, int size)
        {
            lock (m_SendLock)
            {
                if (m_Closed) return;
                try { m_Socket.Send(data, 0, size, SocketFlags.None); }
                catch (SocketException) { }
            }
        }

        /// <summary>The refusal the client's Nak handler reads: the reply id it would have got, an error code, a sub number.</summary>
        public void Nak(ushort request, uint errorCode, long subNo = 0)
        {
            Send((ushort)SgTrDice.eCTrNak, w => { w.Write((ushort)(request + 1)); w.Write(errorCode); w.Write(subNo); });
        }
    }
}
