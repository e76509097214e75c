/// <summary>
/// Worker object message codes: list request/acknowledge at 8500/8501 and the update notification
/// at 8502.
/// </summary>
public enum SgTrGameWorkerObj : ushort
{
	//Payload - WorkerObj
	eSgTrGameWorkerObjListReq = 8500,
	eSgTrGameWorkerObjListAck = 8501,
	eSgTrGameWorkerObjUpdateNty = 8502,

	eSgTrGameWorkerObjMax
}
