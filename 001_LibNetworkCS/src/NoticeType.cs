
/// <summary>
/// Notice target: URL 0 or UI 1, with Max implicitly 2.
/// </summary>
public enum NoticeType : byte
{
	URL = 0,
	UI = 1,
	
	Max,
}
