// Stands in for the game server: account requests (login, agreement, race select, contents switch).
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServerStandIn
{
    public class AccountArea : IArea
    {
        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Account_OnProtocol_Login] = Login;
            h[PacketID.Protocol_Account_OnProtocol_Client_AgreementRealTime] = Agreement;
            h[PacketID.Protocol_Account_OnProtocol_Client_SystemInfo] = SystemInfo;
            h[PacketID.Protocol_Account_OnProtocol_Client_PlayRaceSelect] = PlayRaceSelect;
            h[PacketID.Protocol_Service_OnProtocol_Service_ContentsSwitch] = ContentsSwitch;
            h[PacketID.Protocol_Account_OnProtocol_Account_Delete] = (c, r) => Delete(c, r, true);
            h[PacketID.Protocol_Account_OnProtocol_Account_DeleteCancel] = (c, r) => Delete(c, r, false);
        }

        /// <summary>Login: the account is keyed by the sign-in member number, or by the device id when there is none.</summary>
        static void Login(Client c, PacketReader r)
        {
            BinaryReader b = r._Reader;
            b.ReadUInt32(); b.ReadUInt32(); b.ReadUInt32();         // client version
            byte publisher = b.ReadByte();
            string deviceId = b.Str(100);
            string language = b.Str(32);
            b.Str(255);                                             // token
            long memberNo = b.ReadInt64();
            string key = memberNo > 0 ? "member:" + memberNo : deviceId;

            Account a = c.World.GetOrCreateAccount(key, out bool created);
            c.Server.Logins++;
            c.Server.Log($"[server] login {key} ({(created ? "new account" : "known account")}, language {language})");

            // One session per account: an earlier client of the same account is told, and dropped once it had the time to
            // read the notice (a client reads only while its connection is up).
            foreach (Client other in c.Server.ClientsOf(a).Where(o => o != c))
            {
                other.Send((ushort)SgTrGameCommon.eSgTrGameCommonErrorNtf, w => { w.Write((ushort)(PacketID.Protocol_Account_OnProtocol_Login + 1)); w.Write(ErrorCode.UserDuplication); });
                System.Threading.Tasks.Task.Delay(DuplicateNoticeGraceMs).ContinueWith(_ => { lock (c.World.Lock) other.Close(); });
            }
            c.Pc = null;

            uint deleteRemain = VillageArea.Remain(a.DeleteAt);
            if (a.DeleteAt != System.DateTime.MinValue && deleteRemain == 0)
            {
                c.World.Accounts.Remove(a.Key);                     // grace time over: the account is gone, a new one starts
                a = c.World.GetOrCreateAccount(key, out created);
            }
            c.Account = a;
            uint result = a.Blocked ? ResultBlocked : deleteRemain > 0 ? ResultReadyForDelete : ResultSuccess;
            c.Send((ushort)SgTrGameAccount.eSgTrGameAccountLoginAck, w =>
            {
                w.Write(a.Auth); w.Write((byte)0); w.Write((byte)0);    // auth, sex, age
                for (int i = 0; i < 5; i++) w.Str("", 100);             // linked SNS ids: none
                w.Write(publisher);
                w.Write(0u);                                            // account cash: the server's cash is all the PC's (the client adds the two)
                w.Write(a.Agreed);                                      // read by the client as "agreement done"
                w.Write(a.LastRace);                                    // last race played, >= 4 for none
                for (int i = 0; i < World.ContentsOptionCount; i++) w.Write(c.World.ContentsOptions[i]);
                w.Write(result);
                w.Write(a.Blocked ? VillageArea.Remain(a.BlockedUntil) : deleteRemain);
                w.Str(a.Blocked ? a.BlockReason : "", 100);
            });
        }

        /// <summary>How long a client told of a second login stays connected to read the notice.</summary>
        const int DuplicateNoticeGraceMs = 2000;

        /// <summary>Login results as the client's LoginResult reads them.</summary>
        const uint ResultSuccess = 0, ResultReadyForDelete = 1, ResultBlocked = 2;

        /// <summary>Deleting an account waits out a grace time, in which a login may cancel it.</summary>
        static void Delete(Client c, PacketReader r, bool delete)
        {
            if (c.Account == null) { c.Nak(r._ID, ErrorCode.NotLoggedIn); return; }
            c.Account.DeleteAt = delete ? System.DateTime.UtcNow.AddSeconds(World.DeleteGraceSec) : System.DateTime.MinValue;
            c.Reply(r);
        }

        static void Agreement(Client c, PacketReader r)
        {
            if (c.Account == null) { c.Nak(r._ID, ErrorCode.NotLoggedIn); return; }
            c.Account.Agreed = true;
            c.Send((ushort)SgTrGameAccount.eSgTrGameAccountAgreementAck);
        }

        /// <summary>Device description (client notice, no reply).</summary>
        static void SystemInfo(Client c, PacketReader r)
        {
            c.Server.Log($"[server] device: {r._Reader.Str(128)} / {r._Reader.Str(128)}");
        }

        /// <summary>Enters the game with the PC of a race: the answer, then the PC's total info that starts the village.</summary>
        static void PlayRaceSelect(Client c, PacketReader r)
        {
            BinaryReader b = r._Reader;
            b.ReadUInt32(); b.ReadUInt32(); b.ReadUInt32();
            byte race = b.ReadByte();
            b.ReadBoolean();                                        // battle state on reconnect

            Pc pc = null;
            uint state = 0;
            if (c.Account == null) state = ErrorCode.NotLoggedIn;
            else if (!c.Account.Pcs.TryGetValue(race, out pc)) state = ErrorCode.PcNotFound;

            c.Send((ushort)SgTrGameAccount.eSgTrGameAccountPlayRaceSelectAck, w => { w.Write(race); w.Write(state); w.Write(0u); });
            if (state != 0) return;

            c.Account.LastRace = race;
            Economy.Of(c.World).CountCalendarDay(c, pc);            // mailed before the PC is in play: the village's mail list brings it
            c.Pc = pc;
            PcArea.SendTotalInfo(c, pc);
        }

        /// <summary>Which contents are open: the server's switch list.</summary>
        static void ContentsSwitch(Client c, PacketReader r)
        {
            var list = c.World.ContentsSwitches;
            c.Send((ushort)SgTrGameService.eSgTrGameContentsSwitchNtf, w =>
            {
                w.Write((byte)list.Count);
                foreach (var kv in list) { w.Write(kv.Key); w.Write(kv.Value); }
            });
        }
    }

    /// <summary>The error numbers this server answers with (each area keeps its own range: account 1.., structures 100..,
    /// battles 200.., army 300.., economy 400.., social 500..); the client shows TableStringError's row ERROR_&lt;n&gt;, or the name Error.GetString gives the number.</summary>
    public static class ErrorCode
    {
        public const uint NotLoggedIn = 1;
        public const uint UserDuplication = 2;
        public const uint PcNotFound = 3;
        public const uint PcNameInvalid = 4;
        public const uint PcNameTaken = 5;
        public const uint PcExists = 6;
    }
}
