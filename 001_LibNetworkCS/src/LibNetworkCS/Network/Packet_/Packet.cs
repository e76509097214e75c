/*
 * Frames, parses and serializes the binary packets used by the network code. Every packet starts
 * with a five-byte header: a two-byte total size, a one-byte flag, and a two-byte key at offset 3.
 * PacketStream keeps a receive buffer with a start index and an end index. ParsePacket reads the
 * header at the start index and returns a typed packet from GetPacket when the whole packet is
 * present; otherwise it moves the partial packet to the front to wait for more bytes. Packet
 * writes or reads the header, and subclasses extend Size, Write and Read with their fields in the
 * same order.
 */
using System;
using System.IO;
using System.Diagnostics;

namespace LibNetworkCS.Network.Packet_
{
    public class PacketStream
    {
        private byte[] m_buffer;
        /// <summary>
        /// Start is the first unparsed byte and end is where the next receive writes; equal indices
        /// mean nothing is pending.
        /// </summary>
        private Int32 m_startIndex;
        private Int32 m_endIndex;

        public byte[] Buffer { get { return m_buffer; } }
        public Int32 EndIndex { get { return m_endIndex; } }
        public Int32 IndexMax { get { return m_buffer.Length - EndIndex; } }

        public PacketStream()
        {
            // g_BufferSize bounds both a single packet's size and how much can be held between
            // receives.
            m_buffer = new byte[ServerInfoConfig.g_BufferSize];
            m_startIndex = 0;
            m_endIndex = 0;
        }

        public void Clear()
        {
            m_startIndex = 0;
            m_endIndex = 0;
        }

        public bool RemainBuffer()
        {
            if (m_startIndex == m_endIndex)
                return false;

            return true;
        }

        /// <summary>
        /// The size is the first two header bytes, decoded in the machine's byte order by
        /// BitConverter.
        /// </summary>
        private Int16 ParseSize()
        {
            Byte[] bytes = new Byte[2];
            bytes[0] = m_buffer[m_startIndex];
            bytes[1] = m_buffer[m_startIndex + 1];

            return System.BitConverter.ToInt16(bytes, 0);
        }

        /// <summary>
        /// Reads the key at HeaderKeyPos from the start index, in the same byte order as ParseSize.
        /// </summary>
        private Int16 ParseKey()
        {
            Byte[] bytes = new Byte[2];
            bytes[0] = m_buffer[m_startIndex + Packet.HeaderKeyPos];
            bytes[1] = m_buffer[m_startIndex + Packet.HeaderKeyPos + 1];

            return System.BitConverter.ToInt16(bytes, 0);
        }

        /// <summary>
        /// Only the first three bytes at index 0 are checked, whatever the start index is, and they
        /// must spell GET exactly.
        /// </summary>
        public bool IsHTTPRequest()
        {
            String str = System.Text.Encoding.UTF8.GetString(m_buffer, 0, 3);
            if (str == "GET")
                return true;

            return false;
        }
        public String ParseHTTP(Int32 length)
        {
            // Decodes length bytes from index 0 as UTF-8.
            return System.Text.Encoding.UTF8.GetString(m_buffer, 0, length);
        }

        /// <summary>
        /// Consumes one packet at the start index and subtracts its header size from length, which
        /// the caller sets to the unparsed byte count. Take 23 bytes holding packets of 12 and 8
        /// bytes plus 3 bytes of a 10-byte one. The first two calls return packets, moving start to
        /// 12 and then 20 while length drops to 11 and then 3. The third call moves the 3 bytes to
        /// index 0, sets end to 3 and leaves length at -7.
        /// </summary>
        public Packet ParsePacket(ref Int32 length)
        {
            Debug.Assert(length > 0);
            if (length == 0)
                return null;

            Debug.Assert(m_endIndex < m_buffer.Length);
            if (m_endIndex > m_buffer.Length)
            {
                length = 0;
                return null;
            }
            Int16 size = ParseSize();
            // A size below the header or above the buffer cannot be framed, so all buffered data
            // is dropped and length is zeroed to end the caller's loop.
            if (size < Packet.HeaderSize || size > m_buffer.Length)
            {
                Clear();
                length = 0;
                return null;
            }
            Int16 key = ParseKey();

            Packet pk = null;
            if (length < size)
            {
                // The partial bytes are moved to the front through a temporary buffer so the next
                // receive can append right after them; at start 0 they are already in place.
                if (m_startIndex != 0)
                {
                    byte[] tempbuff = new byte[ServerInfoConfig.g_BufferSize];
                    System.Buffer.BlockCopy(m_buffer, m_startIndex, tempbuff, 0, length);

                    System.Buffer.BlockCopy(tempbuff, 0, m_buffer, 0, tempbuff.Length);
                }

                m_startIndex = 0;
                m_endIndex = length;
            }
            else
            {
                // An unknown key gives null, but its bytes are still skipped because the start
                // index advances regardless.
                pk = GetPacket(key, size);
                if (pk != null)
                    pk.Read(m_buffer, m_startIndex, size);

                m_startIndex += size;
                // End follows start, so RemainBuffer reports false once every byte has been
                // parsed.
                m_endIndex = m_startIndex;
            }

            length -= size;
            return pk;
        }

        public Packet GetPacket(Int16 packetkey, Int16 packetsize)
        {
            Packet pk = null;
            // The signed key is reinterpreted as unsigned before the cast, and any key without a
            // case returns null.
            switch ((SgTrManager)(UInt16)packetkey)
            {
                case SgTrManager.eSgTrMonitorLoginReq:
                    pk = new TrServerLoginReq();
                    break;
                case SgTrManager.eSgTrMonitorLoginAck:
                    pk = new TrServerLoginAck();
                    break;
                case SgTrManager.eSgTrServerListReq:
                    pk = new TrServerListReq();
                    break;
                case SgTrManager.eSgTrServerListAck:
                    pk = new TrServerListAck();
                    break;
                case SgTrManager.eSgTrServerCheckReq:
                    pk = new TrServerCheckReq();
                    break;
                case SgTrManager.eSgTrServerCheckAck:
                    pk = new TrServerCheckAck();
                    break;
                case SgTrManager.eSgTrServerOptionNtf:
                    pk = new TrServerOptionNtf();
                    break;
                case SgTrManager.eSgTrServerNoticeReq:
                    pk = new TrServerNoticeReq();
                    break;
                case SgTrManager.eSgTrServerNoticeAck:
                    pk = new TrServerNoticeAck();
                    break;
                case SgTrManager.eSgTrServerErrorNtf:
                    pk = new TrServerErrorNtf();
                    break;
                case SgTrManager.eSgTrServiceCheckReq:
                    pk = new TrServiceCheckReq();
                    break;
                case SgTrManager.eSgTrServiceCheckAck:
                    pk = new TrServiceCheckAck();
                    break;
                case SgTrManager.eSgTrServiceStartReq:
                    pk = new TrServiceStartReq();
                    break;
                case SgTrManager.eSgTrServiceStartAck:
                    pk = new TrServiceStartAck();
                    break;
                case SgTrManager.eSgTrServiceStopReq:
                    pk = new TrServiceStopReq();
                    break;
                case SgTrManager.eSgTrServiceStopAck:
                    pk = new TrServiceStopAck();
                    break;
                case SgTrManager.eSgTrServiceMachineReq:
                    pk = new TrServiceMachineReq();
                    break;
                case SgTrManager.eSgTrServiceMachineAck:
                    pk = new TrServiceMachineAck();
                    break;
                case SgTrManager.eSgTrServiceUpdateReq:
                    pk = new TrServiceUpdateReq();
                    break;
                case SgTrManager.eSgTrServiceUpdateAck:
                    pk = new TrServiceUpdateAck();
                    break;
            }

            return pk;
        }
    }

    public class Packet
	{
		Int16 m_size = 0;
		Byte m_flag = 0;
		Int16 m_key;

		Byte[] m_buffer;
		BinaryWriter m_writer;
		BinaryReader m_reader;

        public static Int16 HeaderSize = 5;
        public static Int16 HeaderKeyPos = 3;
        public static Int16 StringSize = 32;

        /// <summary>
        /// Subclasses add their payload length; Write allocates exactly this many bytes, so Size
        /// must equal what the overrides write.
        /// </summary>
        public virtual Int16 Size
		{
            get { return HeaderSize; }
		}

        public Int16 Key
        {
            get { return this.m_key; }
        }

        public Byte[] Buffer
        {
            get { return m_buffer; }
        }

        public Packet(Int16 key)
		{
			m_key = key;
			m_flag = 0;
		}
	
		public virtual void Write()
		{
			// The header is written first; an override calls this and then writes its fields into
			// the remaining bytes.
			m_size = Size;
			m_buffer = new Byte[m_size];
			m_writer = new BinaryWriter(new MemoryStream(m_buffer, true));

            WriteInt16(m_size);
			WriteByte(m_flag);
			WriteInt16(m_key);
		}

		public virtual void Read(Byte[] bytes, Int32 index, Int32 count)
		{
			// The reader covers only count bytes from index, so reading past the packet's end
			// throws instead of reading into the next packet.
			m_reader = new BinaryReader(new MemoryStream(bytes, index, count, false));
			m_size = ReadInt16();
			m_flag = ReadByte();
			m_key = ReadInt16();
		}

		protected void WriteByte(Byte value)
		{
			Debug.Assert(m_writer != null);
			m_writer.Write(value);
		}

		protected void WriteInt16(Int16 value)
		{
			Debug.Assert(m_writer != null);
			m_writer.Write(value);
		}

		protected void WriteInt32(Int32 value)
		{
			Debug.Assert(m_writer != null);
			m_writer.Write(value);
		}

		protected void WriteInt64(Int64 value)
		{
			Debug.Assert(m_writer != null);
			m_writer.Write(value);
		}

		protected void WriteStringToUnicode(String value, Int32 length)
		{
			Debug.Assert(m_writer != null);

			// The field always takes length*2 bytes, and unused bytes stay zero, which
			// ReadUnicodeToString uses to trim. value must not be null and must fit in length
			// UTF-16 units, or GetBytes throws.
			Byte[] bytes = new Byte[length * 2];
			System.Text.Encoding.Unicode.GetBytes(value, 0, value.Length, bytes, 0);
			m_writer.Write(bytes);
		}

		protected void WriteStringToAscii(String value, Int32 length)
		{
			Debug.Assert(m_writer != null);

			// Same fixed-width layout with one byte per character; characters outside ASCII are
			// encoded as '?'.
			Byte[] bytes = new Byte[length];
			System.Text.Encoding.ASCII.GetBytes(value, 0, value.Length, bytes, 0);
			m_writer.Write(bytes);
		}

		protected void WriteBinary(Byte[] binary)
		{
			Debug.Assert(m_writer != null);

			m_writer.Write(binary);
		}

		protected Byte ReadByte()
		{
			Debug.Assert(m_reader != null);
			return m_reader.ReadByte();
		}

		protected Int16 ReadInt16()
		{
			Debug.Assert(m_reader != null);
			return m_reader.ReadInt16();
		}

		protected Int32 ReadInt32()
		{
			Debug.Assert(m_reader != null);
			return m_reader.ReadInt32();
		}

		protected Int64 ReadInt64()
		{
			Debug.Assert(m_reader != null);
			return m_reader.ReadInt64();
		}

		protected String ReadUnicodeToString(Int32 length)
		{
			Debug.Assert(m_reader != null);

			// Reads the full fixed width and cuts at the first NUL: "ab" in a 4-character field
			// arrives as a,0,b,0 followed by four zero bytes and comes back as "ab".
			Byte[] bytes = m_reader.ReadBytes(length * 2);
			String str = System.Text.Encoding.Unicode.GetString(bytes);

			int index = str.IndexOf('\0');
			if (index != -1)
				str = str.Substring(0, index);

			return str;
		}

		protected String ReadAsciiToString(Int32 length)
		{
			Debug.Assert(m_reader != null);

			Byte[] bytes = m_reader.ReadBytes(length);
			String str = System.Text.Encoding.ASCII.GetString(bytes);

			int index = str.IndexOf('\0');
			if (index != -1)
				str = str.Substring(0, index);

			return str;
		}

		protected Byte[] ReadBinary(Int32 size)
		{
			Byte[] bytes = new Byte[size];
			// Read can return fewer bytes than requested near the end of the packet; the rest of
			// the array stays zero.
			m_reader.Read(bytes, 0, size);
			return bytes;
		}
	};
}
