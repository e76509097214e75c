/// <summary>
/// Holds a file's name, time, version and size. Clear resets them to empty strings and zero, and
/// CopyMember takes each field from another instance.
/// </summary>
public class ServiceFileInfo
{
	public string FileName; // 파일이름		
	public string FileTime; // 파일시간		
	public string FileVersion; // 파일버전		
	public long FileSize; // 파일크기		

	public ServiceFileInfo()
	{
		Clear();
	}

	public void Clear()
	{
		FileName = string.Empty;
		FileTime = string.Empty;
		FileVersion = string.Empty;
		FileSize = 0;
	}

	public void CopyMember(ServiceFileInfo o)
	{
		FileName = o.FileName;
		FileTime = o.FileTime;
		FileVersion = o.FileVersion;
		FileSize = o.FileSize;
	}
};
