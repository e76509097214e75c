using UnityEngine;

/// <summary>
/// Plain data record with no logic; the byte state flag starts at GatherState.Push.
/// </summary>
public class GatherInfo
{
    public ObjectInfo m_Info;		//어떤 객체가, 
    public ObjectType m_Type;	//무슨 타입인지 
    public GatherType m_GatherType;             //이방식으로 채집
    public uint m_GatherLeftTime;				//어느시간 남았는지? (1초단위)
    public uint m_GatherTime;		//총 얼마나 채집했는지.?
    public bool m_CanStarted;         //채취시작중 인지 아닌지.
    public uint[] m_RewardTIDs;		//보상아이템
    public byte m_StateFlag = (byte)GatherState.Push; //주워야한다 or 획득

    public GatherInfo() {}
}
