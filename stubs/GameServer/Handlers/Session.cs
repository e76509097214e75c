// Stands in for the game server: what its operators send to everyone in play (the urgent notice).
using System.Linq;

namespace GameServerStandIn
{
    public static class Operator
    {
        public const int NoticeLanguages = 14, NoticeChars = 250;

        /// <summary>An urgent notice in every language slot to every client in play; returns how many got it.</summary>
        public static int Notice(GameServer server, string text)
        {
            var clients = server.World.Accounts.Values.SelectMany(a => server.ClientsOf(a)).Where(c => c.Pc != null).ToList();
            foreach (Client c in clients)
                c.Send((ushort)SgTrGameService.eSgTrGameServiceNoticeNtf, w =>
                {
                    w.Write((byte)0); w.Write((byte)0);
                    for (int i = 0; i < NoticeLanguages; i++) w.Str(text, NoticeChars);
                });
            return clients.Count;
        }
    }
}
