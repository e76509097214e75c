// Stands in for the game server: service requests (alive ping, json).
using System.Collections.Generic;

namespace GameServerStandIn
{
    public class ServiceArea : IArea
    {
        public void Register(Dictionary<ushort, Handler> h)
        {
            h[PacketID.Protocol_Service_OnProtocol_Service_ServiceAlive] = (c, r) => c.Send((ushort)SgTrGameService.eSgTrGameServiceAliveAck);
            h[PacketID.Protocol_Account_OnProtocol_Json] = (c, r) => c.Send((ushort)SgTrGameCommon.eSgTrGameCommonJsonAck);
        }
    }
}
