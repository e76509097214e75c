/*
 * Shows rain or snow by loading a particle prefab plus a mist or dust object parented to the main
 * camera, and tears them down when the weather changes. SelectWeather clears any active effect
 * before loading the new one and adjusts the game's saturation, while UnselectWeather destroys
 * whichever objects match the current selection.
 */
using UnityEngine;

public class WeatherMgr
{
    public enum Type
    {
        Sunny = 0,
        Rainy,
        Snowy,
        Max,
    }

    /// <summary>
    /// Rain objects are loaded only when Rainy is selected.
    /// </summary>
    GameObject m_Rain;
    ParticleSystem m_psRain;
    GameObject m_RainMist;

    GameObject m_Snow;
    ParticleSystem m_psSnow;
    GameObject m_SnowDust;

    /// <summary>
    /// Decides which pair UnselectWeather destroys; UnselectWeather itself never changes it.
    /// </summary>
    Type m_Selected = Type.Sunny;

    /// <summary>
    /// Sets each selection in turn so UnselectWeather destroys both the rain and the snow objects,
    /// whatever was active.
    /// </summary>
    public void OnDestroy()
    {
        m_Selected = Type.Rainy;
        UnselectWeather();

        m_Selected = Type.Snowy;
        UnselectWeather();
    }

    /// <summary>
    /// Any active effects are released first, so selecting the weather already active reloads it
    /// without leaving the previous copy behind.
    /// </summary>
    public void SelectWeather(Type type)
    {
        if (m_Selected != Type.Sunny)
        {
            UnselectWeather();
        }

        if (type == Type.Rainy)
        {
            m_Rain = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "Weather/Rain", ResourceMgr.Type.Effect);
            m_psRain = m_Rain.GetComponent<ParticleSystem>();
            m_RainMist = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "Weather/Rain Mist", ResourceMgr.Type.Max);

            // Parenting to the main camera keeps the mist following the view; Camera.main must
            // exist.
            m_RainMist.transform.parent = Camera.main.transform;
        }
        else if (type == Type.Snowy)
        {
            m_Snow = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "Weather/Snow", ResourceMgr.Type.Effect);
            m_psSnow = m_Snow.GetComponent<ParticleSystem>();
            m_SnowDust = GameMgr.Resource.LoadPrefab("Prefab/GameObject/", "Weather/Snow Dust", ResourceMgr.Type.Max);

            m_SnowDust.transform.parent = Camera.main.transform;
        }

        m_Selected = type;
        LoadSettingFromTable();

        // Rain leaves saturation untouched; snow uses 0.65 and sunny 0.85.
        if (type == Type.Rainy) return;

        float fSaturation = Type.Snowy == type ? 0.65f : 0.85f;
        GameMgr.ProcGame.UpdateSaturation( fSaturation );
    }

    public void UnselectWeather()
    {
        if (m_Selected == Type.Rainy)
        {
            // Unity's overloaded bool test is false for never-loaded or already-destroyed objects,
            // so repeated calls skip them.
            if (m_Rain)
            {
                Object.Destroy(m_Rain);
            }
            if (m_RainMist)
            {
                Object.Destroy(m_RainMist);
            }
        }
        else if (m_Selected == Type.Snowy)
        {
            if (m_Snow)
            {
                Object.Destroy(m_Snow);
            }
            if (m_SnowDust)
            {
                Object.Destroy(m_SnowDust);
            }
        }
    }

    void LoadSettingFromTable()
    {
        // The selection is cast to a table index: Sunny 0, Rainy 1, Snowy 2.
        uint nTable = (uint)m_Selected;
    }
}
