// Base of the platform file checks run during login (SecurityAndroid/SecurityIOS derive from it).
using System.Collections;
using UnityEngine;

public class SecurityBase : MonoBehaviour
{
    public bool m_CheckComplete = false;
    public bool m_CheckOK = false;

    /// <summary>
    /// Checks the local files against the list under path. The base class has no list to check
    /// against, so the check completes and fails.
    /// </summary>
    public virtual IEnumerator CoCheck(string path)
    {
        m_CheckComplete = false;
        m_CheckOK = false;
        yield return null;
        m_CheckComplete = true;
    }

    /// <summary>Writes the list of local files a later check reads; the base class has none.</summary>
    public virtual IEnumerator CoGenderatorLocalFile()
    {
        yield break;
    }
}
