/*
 * Tests for the network library's low-level rules: loopback connects, the packet cipher, the ack
 * lock on a repeated request, ring-buffer wrap-around, chunked big packets and monitor packet
 * parsing. Tests that talk over a socket use the LibNetworkJobTests helpers: Connect gives a
 * manager and its stream, ReadPacket reads one packet, and WaitFor polls a condition. The other
 * tests feed bytes straight into a reader, buffer or stream and check what comes out.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using LibNetworkCS.Network.Packet_;
using Xunit;

namespace Tests.LibNetwork
{
    // Rules the jobs rest on: the connect, the cipher, the ack lock, the ring buffer and the size fields.
    public class LibNetworkRuleTests
    {
        // A loopback connect now and then completes at once, with no completion event; each must still
        // reach Done, which some thousand opens show (the old Open missed it in most runs).
        [Fact]
        public void Open_ToALoopbackListener_AlwaysReachesDone()
        {
            // Four rounds of a thousand sessions give the rare instant completion many chances to
            // happen.
            for (int round = 0; round < 4; round++)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                // Port 0 lets the system pick a free port, and a backlog of 1000 queues every
                // session's connect although nothing calls Accept.
                listener.Start(1000);
                string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
                var sessions = Enumerable.Range(0, 1000).Select(_ => new TcpSession(true, "127.0.0.1", port)).ToList();
                sessions.ForEach(s => s.Open());

                LibNetworkJobTests.WaitFor(() => sessions.All(s => s.GetState() == TcpSession.ConnectState.Done));
                sessions.ForEach(s => s.Close());
                listener.Stop();
            }
        }

        [Fact]
        public void Cipher_RoundTrip_KeepsSizeAndRestoresIdAndBody_PlainPacketReadsAsIs()
        {
            var plain = new PacketWriter();
            // The second argument is the body size, here 8 for the Int64 written next.
            plain.Write(7700, 8);
            plain._Writer.Write(123456789L);
            // A copy of the plain bytes, taken before the twin packet is encrypted, to compare
            // against.
            byte[] before = (byte[])plain._Data.Clone();
            var ciphered = new PacketWriter();
            ciphered.Write(7700, 8);
            ciphered._Writer.Write(123456789L);
            ciphered.Encrypt();

            // Bytes 0 and 1 must stay as they were and byte 2 must read 1, while every byte from 3
            // on must differ.
            Assert.Equal(before[..2], ciphered._Data[..2]);
            Assert.Equal(1, ciphered._Data[2]);
            Assert.NotEqual(before[3..], ciphered._Data[3..]);
            // The same reader takes both packets and must give id 7700 and the long either way.
            foreach (var data in new[] { ciphered._Data, plain._Data })
            {
                var reader = new PacketReader();
                reader.Read(data, data.Length);
                Assert.Equal(7700, reader._ID);
                Assert.Equal(123456789L, reader._Reader.ReadInt64());
            }
        }

        [Fact]
        public void AckLock_DropsSameRequestUntilItsAckIsHandled()
        {
            var receive = new ReceiveBase();
            bool acked = false;
            receive.AddEventReceive((ushort)SgTrGameGuild.eSgTrGameGuildNoticeSetAck, (s, p) => acked = true);
            var (mgr, stream) = LibNetworkJobTests.Connect(receive);
            string Next()
            {
                var reader = new PacketReader();
                byte[] raw = LibNetworkJobTests.ReadPacket(stream);
                reader.Read(raw, raw.Length);
                // The notice is a fixed field of GUILD_NOTICE_LEN_MAX UTF-16 characters, two bytes
                // each; TrimEnd strips the zero padding after the text.
                return Encoding.Unicode.GetString(reader._Reader.ReadBytes(Define.GUILD_NOTICE_LEN_MAX * 2)).TrimEnd('\0');
            }

            // The second send goes out before any ack, so the lock drops it and Next reads only
            // "first".
            mgr.SendGuildNoticeSet(2, "first");
            mgr.SendGuildNoticeSet(2, "dropped");
            Assert.Equal("first", Next());
            var ack = new PacketWriter();
            // An ack with an empty body, written straight onto the stream.
            ack.Write((ushort)SgTrGameGuild.eSgTrGameGuildNoticeSetAck, 0);
            stream.Write(ack._Data, 0, ack._Size);
            // Update runs between checks so the received ack is dispatched and the lock released.
            LibNetworkJobTests.WaitFor(() => acked, mgr.Update);
            mgr.SendGuildNoticeSet(2, "after ack");
            Assert.Equal("after ack", Next());
            mgr.Destroy();
        }

        [Fact]
        public void ReadBuffer_JoinsSizeHeaderAndPacketAcrossTheRingEnd()
        {
            var buffer = new PacketReadBuffer(16);
            buffer.PushBuffer(new byte[15], 15);
            // After 15 bytes in and out of the 16-byte ring, the next packet starts on its last
            // byte, so even its two-byte size header is split across the end.
            buffer.PopBuffer(15);
            // The first two bytes, 7 and 0, read little-endian as size 7, the whole packet's
            // length.
            byte[] packet = { 7, 0, 0, 1, 2, 3, 4 };

            Assert.True(buffer.PushBuffer(packet, packet.Length));
            Assert.Equal(7, buffer.GetPacketSize());
            Assert.Equal(packet, buffer.PopBuffer(7));
            // 17 bytes are more than the ring holds, so the push is refused.
            Assert.False(buffer.PushBuffer(new byte[17], 17));
        }

        [Fact]
        public void BigTr_ChunksAreJoinedAndDispatchedUnderTheInnerId()
        {
            var receive = new ReceiveBase();
            receive.SetTcpSession(new TcpSession(true, "127.0.0.1", "1"));
            int value = 0;
            receive.AddEventReceive(1006, (s, p) => false);
            receive.AddEventReceive(6503, (s, p) => { value = p._Reader.ReadInt32(); return true; });
            // A six-byte inner packet: id 6503 as a ushort, then the int 77; it is sent as two
            // 3-byte chunks at offsets 0 and 3.
            byte[] inner = BitConverter.GetBytes((ushort)6503).Concat(BitConverter.GetBytes(77)).ToArray();
            foreach (var (pos, size) in new[] { (0, 3), (3, 3) })
            {
                var chunk = new PacketWriter();
                // Twelve bytes for three uints (total length, offset, chunk size), plus the
                // chunk's own bytes.
                chunk.Write(1006, 12 + size);
                chunk._Writer.Write((uint)inner.Length);
                chunk._Writer.Write((uint)pos);
                chunk._Writer.Write((uint)size);
                chunk._Writer.Write(inner, pos, size);
                receive.Excute(chunk._Data, chunk._Size);
            }

            receive.Update();
            Assert.Equal(77, value);
        }

        [Fact]
        public void MonitorPacket_SizeCoversItsFields_AndStreamParsesItByKey()
        {
            var check = new TrServiceCheckReq { ServiceName = "GameServer" };
            check.Write();
            var stream = new PacketStream();
            // The stream parses from its buffer; length starts at the bytes held and must drop to
            // 0 once the one packet is consumed.
            Buffer.BlockCopy(check.Buffer, 0, stream.Buffer, 0, check.Size);
            int length = check.Size;

            var parsed = Assert.IsType<TrServiceCheckReq>(stream.ParsePacket(ref length));
            Assert.Equal("GameServer", parsed.ServiceName);
            Assert.Equal(0, length);

            // The reply reads its two file records into the ones the packet holds.
            var ack = new TrServiceCheckAck { ServiceName = "GameServer", ServiceStatus = 4 };
            ack.ExeFile = new ServiceFileInfo { FileName = "GameServer.exe", FileVersion = "1.0.2", FileSize = 4096 };
            ack.PdbFile = new ServiceFileInfo { FileName = "GameServer.pdb", FileSize = 8192 };
            ack.Write();
            stream = new PacketStream();
            Buffer.BlockCopy(ack.Buffer, 0, stream.Buffer, 0, ack.Size);
            length = ack.Size;

            var reply = Assert.IsType<TrServiceCheckAck>(stream.ParsePacket(ref length));
            Assert.Equal(4, reply.ServiceStatus);
            Assert.Equal("GameServer.exe", reply.ExeFile.FileName);
            Assert.Equal("1.0.2", reply.ExeFile.FileVersion);
            Assert.Equal(8192, reply.PdbFile.FileSize);
            Assert.Equal(0, length);
        }
    }
}
