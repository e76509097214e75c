
public enum MailSenderType : byte
{
    Manager  = 0, // 관리자
    Guild    = 1, // 길드
	
    /// <summary>
    /// Max is the count of sender types (2), not a real sender.
    /// </summary>
    Max			= 2,
}
