// A pool of copies of one template object, reused instead of created and destroyed each time.
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool
{
    GameObject m_Template;
    int m_nMaxCount;
    int m_nCreated;
    Stack<GameObject> m_Free = new Stack<GameObject>();

    /// <summary>At most maxCount copies of template exist at once.</summary>
    public GameObjectPool(GameObject template, int maxCount)
    {
        m_Template = template;
        m_nMaxCount = maxCount;
    }

    /// <summary>
    /// A free copy (or a new one) placed under parent with the given local position, rotation and
    /// scale, and activated; null when all maxCount copies are in use.
    /// </summary>
    public GameObject Spawn(Transform parent, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
    {
        GameObject go = null;
        while (m_Free.Count > 0 && go == null)
        {
            go = m_Free.Pop();
        }
        if (go == null)
        {
            if (m_nCreated >= m_nMaxCount)
            {
                return null;
            }
            go = (GameObject)Object.Instantiate(m_Template);
            ++m_nCreated;
        }

        Transform tr = go.transform;
        tr.parent = parent;
        tr.localPosition = localPosition;
        tr.localRotation = localRotation;
        tr.localScale = localScale;
        go.SetActive(true);
        return go;
    }

    /// <summary>Deactivates go and keeps it for the next Spawn.</summary>
    public void Unspawn(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        go.SetActive(false);
        m_Free.Push(go);
    }
}
