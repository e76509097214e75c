// The login's patch step: finds out whether assets must be downloaded before the game starts.
using System.Collections;
using UnityEngine;

public class Patcher : MonoBehaviour
{
    /// <summary>Steps of the check. Error is the value of LastErrorStep while no step has failed.</summary>
    public enum PatchReadyStep
    {
        Error = 0,
        MakeLocalList,
        DownloadList,
        Start_Done,
    }

    public enum PatchDownloadStep
    {
        None = 0,
        Download,
        Done,
    }

    public PatchReadyStep m_ReadyStep = PatchReadyStep.Error;
    public PatchDownloadStep m_DownloadStep = PatchDownloadStep.None;
    public int m_DownloadCount = 0;
    public int m_DownloadMax = 0;
    public string AppStoreURL = string.Empty;

    long m_DownloadBytes = 0;

    /// <summary>The step that failed last; Error while none has.</summary>
    public PatchReadyStep LastErrorStep { get; private set; }

    public float DownloadCapcityToMB
    {
        get { return m_DownloadBytes / (1024f * 1024f); }
    }

    public void Init()
    {
        m_ReadyStep = PatchReadyStep.Error;
        m_DownloadStep = PatchDownloadStep.None;
        LastErrorStep = PatchReadyStep.Error;
        m_DownloadCount = 0;
        m_DownloadMax = 0;
        m_DownloadBytes = 0;
    }

    /// <summary>True when files are waiting to be downloaded.</summary>
    public bool IsPatch()
    {
        return m_DownloadMax > m_DownloadCount;
    }

    /// <summary>
    /// Prepares the download list for the version from the patch address. This build carries its
    /// files, so the list stays empty and the step ends at Start_Done.
    /// </summary>
    public IEnumerator CoReadyStart(string patchPath, string version)
    {
        m_ReadyStep = PatchReadyStep.MakeLocalList;
        yield return null;
        m_DownloadCount = 0;
        m_DownloadMax = 0;
        m_ReadyStep = PatchReadyStep.Start_Done;
    }

    /// <summary>Downloads the listed files (none in this build) and ends at Done.</summary>
    public IEnumerator CoDownloadStart()
    {
        m_DownloadStep = PatchDownloadStep.Download;
        while (IsPatch())
        {
            ++m_DownloadCount;
            yield return null;
        }
        m_DownloadStep = PatchDownloadStep.Done;
    }
}
