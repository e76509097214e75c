// Stands in for the game server: the wire side, fixed-width fields and the records the client's ReceiveGame reads.
using System;
using System.IO;
using System.Text;

namespace GameServerStandIn
{
    /// <summary>Field helpers in the client's own layout: little-endian numbers, UTF-16 strings in fixed slots.</summary>
    public static class Wire
    {
        /// <summary>Writes a string into a slot of <paramref name="chars"/> UTF-16 characters, keeping room for the terminator.</summary>
        public static void Str(this BinaryWriter w, string s, int chars)
        {
            byte[] b = new byte[chars * 2];
            s = s ?? string.Empty;
            Encoding.Unicode.GetBytes(s, 0, Math.Min(s.Length, chars - 1), b, 0);
            w.Write(b);
        }

        /// <summary>Reads a fixed slot of <paramref name="chars"/> UTF-16 characters up to the first terminator.</summary>
        public static string Str(this BinaryReader r, int chars)
        {
            if (r == null) return string.Empty;
            string s = Encoding.Unicode.GetString(r.ReadBytes(chars * 2));
            int end = s.IndexOf('\0');
            return end < 0 ? s : s.Substring(0, end);
        }

        /// <summary>A FILETIME as the client reads it: low, then high 32 bits.</summary>
        public static void FileTime(this BinaryWriter w, DateTime t)
        {
            long ft = t == DateTime.MinValue ? 0 : t.ToFileTimeUtc();
            w.Write((int)(ft & 0xFFFFFFFF));
            w.Write((int)(ft >> 32));
        }

        /// <summary>ReadPcInfo: base block of one PC; an empty slot carries PC number -1.</summary>
        public static void PcInfo(this BinaryWriter w, Pc pc)
        {
            w.Write(pc == null ? -1L : pc.No);
            w.Write(pc == null ? (byte)0 : pc.Race);
            w.Str(pc?.Name, 17);
            w.Write(pc == null ? (byte)0 : pc.Lv);
            w.Write(pc == null ? 0 : pc.Exp);
            w.Write(pc == null ? 0u : pc.AttackHeroTid);
            w.Write(pc == null ? 0u : pc.MainHeroTid);
            for (int i = 0; i < 4; i++) w.Write(pc == null ? 0 : pc.Trophy[i]);
            w.Write(pc == null ? (byte)0 : pc.Rank);
            w.Write(pc == null ? 0u : pc.Account.Cash);
            for (int i = 0; i < 3; i++) w.Write(pc == null ? 0ul : pc.Money[i]);
            for (int i = 0; i < 3; i++) w.Write(pc == null ? 0ul : pc.MoneyMax[i]);
            for (int i = 0; i < 5; i++) w.Write(pc == null ? 0u : pc.Rune[i]);
            for (int i = 0; i < 2; i++) w.Write(pc == null ? 0u : pc.BattleStone[i]);
            for (int i = 0; i < 5; i++) w.Write(pc == null ? 0u : pc.AncientItem[i]);
            w.Write(pc == null ? 0L : pc.No); // publisher character number: the PC number itself
        }

        /// <summary>ReadStructureInfo with its job and storage.</summary>
        public static void StructureInfo(this BinaryWriter w, Structure s, long masterNo)
        {
            w.Write(s.Tid);
            w.Write(s.Lv);
            w.Write(s.Id);
            w.Write(masterNo);
            w.Write(s.StateFlag);
            w.Write(s.X);
            w.Write(s.Z);
            w.Write(s.BuildRemainSec);
            w.Write(s.ElapsedSec);
            w.Write(VillageArea.Remain(s.KeepUntil));   // deleted remain: a made tower's keep time left
            w.Write(s.ParentTid);   // parent tid
            w.Write(s.ParentId);    // parent id
            w.Write(s.JobType); w.Write(s.JobTid); w.Write(s.JobCnt); w.Write(s.JobRemainSec);
            w.Write(s.StorageTid); w.Write(s.StorageCnt);
        }

        /// <summary>ReadHeroInfo: a fixed 20-byte record; tid 0 is no hero.</summary>
        public static void HeroInfo(this BinaryWriter w, Hero h)
        {
            w.Write(h == null ? 0u : h.Tid);
            w.Write(h == null ? (byte)0 : h.Lv);
            w.Write(h == null ? 0u : h.Piece);
            w.Write((byte)0); w.Write((byte)0); // sp, total sp
            w.Write(h == null ? (byte)0 : h.State);
            w.Write(h == null ? 0u : VillageArea.Remain(h.RevivalEnd));   // revival time left
            for (int i = 0; i < 4; i++) w.Write(h == null ? (byte)0 : h.SkillLv[i]);
            w.Write(h == null || h.DefenceStructureNo == 0 ? (ushort)65535 : h.DefenceStructureNo);   // 65535: on no tower
        }
    }
}
