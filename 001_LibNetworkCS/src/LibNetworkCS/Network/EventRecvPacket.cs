/*
 * Callback signature for a received packet together with the endpoint it came from.
 */
namespace LibNetworkCS.Network
{
    public delegate void EventRecvPacket( System.Net.EndPoint ep, Packet_.Packet packet );
}
