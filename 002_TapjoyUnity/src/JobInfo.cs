/// <summary>
/// Wraps a StructureJob and reports it done once _RemainSec reaches zero.
/// </summary>
public class JobInfo
{
    public StructureJob m_StructureJob;

    public JobInfo()
    {
    }

    public bool IsDone()
    {
        return m_StructureJob._RemainSec == 0;
    }
}
