// Stand-in for the crash reporter component (ReportCrash): keeps the facts a crash report would carry; no report is sent.
using UnityEngine;

public class ReportCrash : MonoBehaviour
{
    public string NetLibVersion;
    public string AppBuildTime;
    public string Publisher;
    public string PcName;
    public string ID;
}
