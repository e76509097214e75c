// Clears the trails of a pooled effect when it is shown again, so no streak runs from where it was last shown.
using System.Collections;
using UnityEngine;

public class TrailRendererReset : MonoBehaviour
{
    private TrailRenderer[] m_Trails;
    private float[] m_Times;

    void Awake()
    {
        m_Trails = gameObject.GetComponentsInChildren<TrailRenderer>(true);
        m_Times = new float[m_Trails.Length];
        for (int i = 0; i < m_Trails.Length; ++i)
        {
            m_Times[i] = m_Trails[i].time;
        }
    }

    void OnEnable()
    {
        if (null != m_Trails)
        {
            StartCoroutine(CoReset());
        }
    }

    // A trail time of 0 for one frame drops the old points; the prefab's time comes back after it.
    IEnumerator CoReset()
    {
        for (int i = 0; i < m_Trails.Length; ++i)
        {
            m_Trails[i].time = 0f;
        }
        yield return null;
        for (int i = 0; i < m_Trails.Length; ++i)
        {
            m_Trails[i].time = m_Times[i];
        }
    }
}
