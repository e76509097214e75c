using System.Collections.Concurrent;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using LibNetworkCS.Network;
using LibNetworkCS.Network.Packet_;
using Xunit;

namespace Tests.LibNetwork
{
    // The network library's jobs (request writing, receiving, tool server), each over a real loopback socket.
    public class LibNetworkJobTests
    {
        const int Id = 2;

        // Loopback work takes milliseconds; the bound is wide for a machine busy with the Player's tests (a connect
        // once took over 5 s there).
        internal static void WaitFor(Func<bool> done, Action step = null)
        {
            var until = DateTime.UtcNow.AddSeconds(15);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < until, "timed out");
                step?.Invoke();
                Thread.Sleep(10);
            }
        }

        // A NetworkMgr session connected to a listener on 127.0.0.1, and the server's end of it.
        internal static (NetworkMgr, NetworkStream) Connect(ReceiveBase receive)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var mgr = new NetworkMgr();
            mgr.Connect(Id, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port.ToString(), receive);
            var server = listener.AcceptTcpClient();
            listener.Stop();
            WaitFor(() => mgr.IsConnected(Id));
            return (mgr, server.GetStream());
        }

        // Reads one packet as the server sees it: the 2-byte size first, then the rest.
        internal static byte[] ReadPacket(NetworkStream stream)
        {
            stream.ReadTimeout = 5000;
            var head = new byte[2];
            stream.ReadExactly(head);
            var packet = new byte[BitConverter.ToInt16(head, 0)];
            head.CopyTo(packet, 0);
            stream.ReadExactly(packet, 2, packet.Length - 2);
            return packet;
        }

        [Fact]
        public void SendRequest_ArrivesWithHeaderAndCipheredBody()
        {
            var (mgr, stream) = Connect(new ReceiveBase());

            mgr.SendChat(Id, 7, "hello");
            byte[] raw = ReadPacket(stream);

            Assert.Equal(PacketBase.s_HeaderSize + 2 + Const.CHAT_MSG_LEN * 2, BitConverter.ToInt16(raw, 0));
            Assert.Equal(1, raw[2]);
            Assert.NotEqual(PacketID.Protocol_Chat_OnChat, BitConverter.ToUInt16(raw, 3));
            var reader = new PacketReader();
            reader.Read(raw, raw.Length);
            Assert.Equal((ushort)SgTrGameChat.eSgTrGameChatReq, reader._ID);
            Assert.Equal(7, reader._Reader.ReadUInt16());
            Assert.Equal("hello", Encoding.Unicode.GetString(reader._Reader.ReadBytes(Const.CHAT_MSG_LEN * 2)).TrimEnd('\0'));
            mgr.Destroy();
        }

        [Fact]
        public void ReceivedPieces_AreSplitDecipheredAndDispatched_UnlessIgnored()
        {
            var receive = new ReceiveBase();
            var values = new List<int>();
            var ignored = new List<ushort>();
            receive.AddEventReceive(6503, (s, p) => { values.Add(-1); return true; });
            receive.AddEventReceive(6101, (s, p) => { values.Add(p._Reader.ReadInt32()); return true; });
            receive.SetIgnoreChecker(id => { if (id != 6503) return false; ignored.Add(id); return true; });
            var (mgr, stream) = Connect(receive);

            var refused = new PacketWriter();
            refused.Write(6503, 4);
            refused._Writer.Write(1);
            var accepted = new PacketWriter();
            accepted.Write(6101, 4);
            accepted._Writer.Write(42);
            accepted.Encrypt();
            byte[] bytes = refused._Data.Concat(accepted._Data).ToArray();
            foreach (var (from, to) in new[] { (0, 3), (3, 11), (11, bytes.Length) })
            {
                stream.Write(bytes, from, to - from);
                stream.Flush();
                Thread.Sleep(30);
            }

            WaitFor(() => values.Count > 0, mgr.Update);
            Assert.Equal(new[] { 42 }, values);
            Assert.Equal(new ushort[] { 6503 }, ignored);
            mgr.Destroy();
        }

        // Ports of the tool server are Int16 settings, so the test picks a free one below 32768.
        static int FreeToolPort()
        {
            for (int port = 20000 + Random.Shared.Next(10000); ; ++port)
            {
                try
                {
                    var probe = new TcpListener(IPAddress.Any, port);
                    probe.Start();
                    probe.Stop();
                    return port;
                }
                catch (SocketException) { }
            }
        }

        // The library's error paths assert before they log, and the test host turns a failed assert into an exception
        // that would end the process from a socket callback; run as a release build does, where they only log.
        static void WithoutAsserts(Action run)
        {
            var listeners = new TraceListener[Trace.Listeners.Count];
            Trace.Listeners.CopyTo(listeners, 0);
            Trace.Listeners.Clear();
            try
            {
                run();
            }
            finally
            {
                Trace.Listeners.Clear();
                Trace.Listeners.AddRange(listeners);
            }
        }

        [Fact]
        public void AsyncServer_ServesMonitorLoginAndGet_ClosesEndedOrFailedSessions_AndKeepsAccepting()
        {
            int port = FreeToolPort();
            ServerInfoConfig.g_StarterPort = (short)port;
            var packets = new BlockingCollection<Packet>();
            var requests = new BlockingCollection<string>();
            var closed = new BlockingCollection<ServerSession>();
            bool refuse = false;
            var server = new AsyncServer();
            server.OnAccpeted = s => { if (refuse) { refuse = false; throw new InvalidOperationException("refused"); } };
            server.OnPacket = (s, p) => { if (p is TrServerCheckReq) throw new InvalidOperationException("not served"); packets.Add(p); };
            server.OnHttp = (s, req) => requests.Add(req);
            server.OnClosed = s => closed.Add(s);
            server.Start();

            var login = new TrServerLoginReq { ID = "monitor", Password = "pw" };
            login.Write();
            using (var client = new TcpClient("127.0.0.1", port))
            {
                client.GetStream().Write(login.Buffer, 0, 10);
                Thread.Sleep(30);
                client.GetStream().Write(login.Buffer, 10, login.Size - 10);
                Assert.True(packets.TryTake(out var packet, 5000));
                var got = Assert.IsType<TrServerLoginReq>(packet);
                Assert.Equal("monitor", got.ID);
                Assert.Equal("pw", got.Password);
            }
            // The client's close is seen: OnClosed is raised, and the server's socket of the session is closed too.
            Assert.True(closed.TryTake(out var session, 5000));
            Assert.True(session.Sock.SafeHandle.IsClosed);
            using (var client = new TcpClient("127.0.0.1", port))
            {
                client.GetStream().Write(Encoding.UTF8.GetBytes("GET /status HTTP/1.1\r\nHost: 127.0.0.1\r\n\r\n"));
                Assert.True(requests.TryTake(out var request, 5000));
                Assert.StartsWith("GET /status HTTP/1.1", request);
            }
            WithoutAsserts(() =>
            {
                // A handler that throws on a request ends that session: the client sees it closed, and OnClosed is raised.
                var check = new TrServerCheckReq { Tick = 1 };
                check.Write();
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    client.GetStream().Write(check.Buffer, 0, check.Size);
                    client.GetStream().ReadTimeout = 5000;
                    Assert.Equal(0, client.GetStream().Read(new byte[1]));
                }
                WaitFor(() => closed.Count == 2);   // the HTTP client above, and this one

                // OnAccpeted throwing for one connection does not stop the server: the next client is still served.
                refuse = true;
                using (var refused = new TcpClient("127.0.0.1", port))
                {
                    WaitFor(() => !refuse);
                    using (var client = new TcpClient("127.0.0.1", port))
                    {
                        client.GetStream().Write(login.Buffer, 0, login.Size);
                        Assert.True(packets.TryTake(out var packet, 5000));
                        Assert.IsType<TrServerLoginReq>(packet);
                    }
                }
            });
            server.Stop();
            Thread.Sleep(50);
        }

        [Fact]
        public void UdpSession_HandsEveryDatagramToRecvPacket_AfterAFailedOne_UntilClosed()
        {
            int port;
            using (var probe = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                probe.Bind(new IPEndPoint(IPAddress.Any, 0));
                port = ((IPEndPoint)probe.LocalEndPoint).Port;
            }
            var ticks = new BlockingCollection<int>();
            var udp = new UdpSession(port);
            udp.RecvPacket = (ep, p) =>
            {
                int tick = ((TrServerCheckReq)p).Tick;
                if (tick < 0)
                    throw new InvalidOperationException("not served");
                ticks.Add(tick);
            };
            udp.Wait();

            WithoutAsserts(() =>
            {
                // A handler that throws on one datagram does not end the receiving: the next ones still arrive.
                udp.Send("127.0.0.1", port, new TrServerCheckReq { Tick = -1 });
                for (int tick = 1; tick <= 3; ++tick)
                    udp.Send("127.0.0.1", port, new TrServerCheckReq { Tick = tick });
                for (int tick = 1; tick <= 3; ++tick)
                {
                    Assert.True(ticks.TryTake(out var got, 5000));
                    Assert.Equal(tick, got);
                }
            });
            // Close ends the receive thread quietly, with no assert in a debug build.
            udp.Close();
        }
    }
}
