/// <summary>
/// Tracks storage load for one structure: how many units are loaded, their creature cost, and a
/// battle flag.
/// </summary>
public class StorageInfo
{
    public byte m_GroupIndex;
    public ushort m_StructureID;
    public bool m_BattleStart;
    public uint m_LoadCnt;
    public byte m_CreatureCost;
    public StructureStorage m_Storage;

    public StorageInfo()
    {
    }

    public void Clear()
    {
        m_BattleStart = false;
        m_LoadCnt = 0;
        m_Storage.Clear();
        m_CreatureCost = 0;
    }

    public bool IsFull(int uCapacity)

    {
        // A cost of zero is never full.
        if (m_CreatureCost == 0)
            return false;
        // With load 3, cost 2 and capacity 7, this gives 4*2=8 > 7, so true.
        return ((m_LoadCnt + 1) * m_CreatureCost > uCapacity);
    }
}
