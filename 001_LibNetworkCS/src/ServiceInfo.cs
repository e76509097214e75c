/// <summary>
/// Holds a service's name, status and exe and pdb file records. The constructor creates both file
/// objects before calling Clear, which clears them in place; Clear and CopyMember never replace
/// them.
/// </summary>
public class ServiceInfo
{
    public string Name;
    public ServiceStatus Status;
    public ServiceFileInfo ExeFile;
    public ServiceFileInfo PdbFile;
    public ServiceInfo() 
    {
		ExeFile = new ServiceFileInfo();
		PdbFile = new ServiceFileInfo();
        Clear();
    }
    public void Clear() 
    {
        Name = string.Empty;
        Status = ServiceStatus.NotInstalled;
        ExeFile.Clear();
        PdbFile.Clear();
    }
    public void CopyMember(ServiceInfo o) 
    {
        Name = o.Name;
        Status = o.Status;
        ExeFile.CopyMember(o.ExeFile);
        PdbFile.CopyMember(o.PdbFile);
    }
}
