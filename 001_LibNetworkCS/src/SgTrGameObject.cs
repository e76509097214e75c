/// <summary>
/// Object list request 6600, its reply 6601, and Max 6602.
/// </summary>
public enum SgTrGameObject : ushort
{
	eSgTrGameObjectListInfoReq = 6600,
	eSgTrGameObjectListInfoAck,
    eSgTrGameObjectMax,
};
