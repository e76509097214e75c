// Build settings of the game: which server, publisher and asset folders a build uses.
using UnityEngine;

public class BuildSetting : MonoBehaviour
{
    /// <summary>
    /// Server slot of a build. The values index the address arrays of ConnectionMgr, so every slot
    /// lies below MAX.
    /// </summary>
    public enum BuildServerType
    {
        LIVE = 0,
        INNERTEST_1,
        INNERTEST_0,
        Trunk,
        Dev,
        External,
        Release,
        Live,
        Patch,

        MAX,
    }

    public BuildServerType m_BuildServerType = BuildServerType.Live;
    public PublisherType m_PublisherType;
    /// <summary>Folder of the asset bundles under the streaming assets.</summary>
    public string m_StreamingAssets = string.Empty;
    /// <summary>Folder of the table bundle under the streaming assets.</summary>
    public string m_StreamingAssetsTables = string.Empty;
    public string m_BuildTime = string.Empty;
    /// <summary>True when the build carries its assets (no patch download).</summary>
    public bool m_Streaming = true;

    /// <summary>
    /// Game server address and port for m_BuildServerType. When set, they are handed to
    /// ConnectionMgr at Start, so a run can point the game at a server of its choice.
    /// </summary>
    public string m_ServerURL = string.Empty;
    public string m_ServerPort = string.Empty;

    public bool IsStreaming()
    {
        return m_Streaming;
    }

    void Start()
    {
        if (string.IsNullOrEmpty(m_ServerURL) || string.IsNullOrEmpty(m_ServerPort))
        {
            return;
        }
        // Only a running GameMgr is asked; none is created from here.
        if (Object.FindObjectOfType<GameMgr>() == null || GameMgr.Connection == null)
        {
            return;
        }
        GameMgr.Connection.SetServerInfo(m_BuildServerType, m_ServerURL, m_ServerPort);
    }
}
