// The one instance of a MonoBehaviour manager (GameMgr derives from it).
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T s_Instance;

    /// <summary>
    /// The live instance: the cached one, else the one found in the scene, else a new GameObject
    /// named after T with T added (its Awake runs then, as on any AddComponent).
    /// </summary>
    public static T Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = (T)Object.FindObjectOfType(typeof(T));
                if (s_Instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    s_Instance = go.AddComponent<T>();
                }
            }
            return s_Instance;
        }
    }
}
