/*
 * Defines the server login and server-list packets. Each one fixes its key in the constructor and
 * its wire size in Size, and Write and Read handle the same fields in the same order after the
 * header.
 */
using System;

namespace LibNetworkCS.Network.Packet_
{
    public class TrServerLoginReq : Packet
    {
        public String ID;
        public String Password;

        public TrServerLoginReq() : base(5301) { }

        public override Int16 Size
        {
            // 5 header bytes plus fixed fields of 100 and 20 UTF-16 characters: 5 + 200 + 40 = 245
            // bytes.
            get { return (Int16)(base.Size + 100 * 2 + 20 * 2); }
        }
        public override void Write()
        {
            base.Write();
            WriteStringToUnicode(ID, 100);
            WriteStringToUnicode(Password, 20);
        }
        public override void Read(Byte[] bytes, Int32 index, Int32 count)
        {
            base.Read(bytes, index, count);
            ID = ReadUnicodeToString(100);
            Password = ReadUnicodeToString(20);
        }
    }

    public class TrServerLoginAck : Packet
    {
        public Int32 Result;
        public Byte Auth;

        public TrServerLoginAck() : base(5302) { }

        public override Int16 Size
        {
            // The header, an Int32 and a byte: 5 + 4 + 1 = 10 bytes.
            get { return (Int16)(base.Size + 4 + 1); }
        }
        public override void Write()
        {
            base.Write();
            WriteInt32(Result);
            WriteByte(Auth);
        }
        public override void Read(Byte[] bytes, Int32 index, Int32 count)
        {
            base.Read(bytes, index, count);
            Result = ReadInt32();
            Auth = ReadByte();
        }
    }

    public class TrServerListReq : Packet
    {
        public TrServerListReq() : base(5303) { }

        public override Int16 Size
        {
            // Header only, so the packet is 5 bytes.
            get { return (Int16)(base.Size); }
        }
        public override void Write()
        {
            base.Write();
        }
        public override void Read(Byte[] bytes, Int32 index, Int32 count)
        {
            base.Read(bytes, index, count);
        }
    }
}
