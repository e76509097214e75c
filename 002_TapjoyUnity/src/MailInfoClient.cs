/// <summary>
/// Holds a MailInfo together with a float receive-time value.
/// </summary>
public class MailInfoClient
{
    public MailInfo m_MailInfo;
    public float m_fReciveTime;
}
