/*
 * Tints and fades the meshes under this GameObject in one of two ways, chosen once in Awake. When
 * a SkinnedMeshRenderer is found, it writes the _Factor and _Alpha floats on every child renderer
 * material; otherwise it overwrites the vertex colors of every child MeshFilter mesh. StartFlicker
 * arms Update, which ramps toward m_Color (or factor 1) and back on a repeating cycle of twice
 * m_Tick. EndFlicker stops the flicker and restores the unflickered state.
 */
using System.Collections.Generic;
using U = UnityEngine;

public class ObjectColor : U.MonoBehaviour
{
    public bool m_Start = false;
    public float m_Duration;
    public float m_Tick = 0.5f;
    public U.Color m_Color = U.Color.gray;
    
    private float m_FlickeringTime;
    private float m_LerpValue;
    /// <summary>
    /// Filled in Awake from MeshFilter.mesh, which Unity hands out as per-filter instances, so
    /// SetVertexColor changes this object's meshes only.
    /// </summary>
    List<U.Mesh> m_MeshList = new List<U.Mesh>();
    U.Renderer[] m_Renderers;

    public U.Color m_OriginalColors;

    /// <summary>
    /// True selects the material-float path and false the vertex-color path; Awake sets it from
    /// whether any child has a SkinnedMeshRenderer.
    /// </summary>
    bool m_ColorFactor = true;

    // Use this for initialization 
    void Awake()
    {
        U.MeshFilter[] filters = gameObject.GetComponentsInChildren<U.MeshFilter>();

        for (int i = 0; i < filters.Length; i++)
        {
            U.Mesh mesh = filters[i].mesh;

            if(mesh == null)
                continue;

            m_MeshList.Add(mesh);
        }

        U.SkinnedMeshRenderer skinned = gameObject.GetComponentInChildren<U.SkinnedMeshRenderer>();
        if (skinned)
            m_ColorFactor = true;
        else
            m_ColorFactor = false;

        m_Renderers = gameObject.GetComponentsInChildren<U.Renderer>();
    }

    public void SetAlpha(float value, bool bVertexColor = false)
    {
        if (!m_ColorFactor)
        {
            // Keeps the original RGB and scales only its alpha, so value 0.5 on an original alpha
            // of 1 gives 0.5.
            SetVertexColor(new U.Color(m_OriginalColors.r, m_OriginalColors.g, m_OriginalColors.b, m_OriginalColors.a * value));
        }
        else
        {
            if (m_Renderers == null)
                m_Renderers = gameObject.GetComponentsInChildren<U.Renderer>();

            for (int ia = 0; ia < m_Renderers.Length; ia++)
            {
                if (null == m_Renderers[ia])
                    continue;

                foreach (U.Material material in m_Renderers[ia].materials)
                {
                    if (material == null)
                    {
                        LogMgr.Message("SetAlpha", gameObject.name + " Material is null");
                        continue;
                    }

                    material.SetFloat("_Alpha", value);
                }
            }
        }
    }

    public void StartFlicker(U.Color kColor, float fDuration = 0f, float fFlickerTick = 0.5f)
    {
        m_Start = true;
        m_Color = kColor;
        m_Duration = fDuration;
        m_Tick = fFlickerTick;

        m_FlickeringTime = 0.0f;
        m_LerpValue = 0.0f;
    }

    public void EndFlicker()
    {
        m_Start = false;

        if (m_ColorFactor)
        {
            if (m_Renderers == null)
                return;

            for (int ia = 0; ia < m_Renderers.Length; ia++)
            {
                if (null == m_Renderers[ia])
                    continue;

                foreach (U.Material material in m_Renderers[ia].materials)
                {
                    if (material == null)
                    {
                        LogMgr.Message("EndFlicker", gameObject.name + " Material is null");
                        continue;
                    }

                    material.SetFloat("_Factor", 0f);
                }
            }
        }
        else
        {
            SetVertexColor(m_OriginalColors);
        }
    }

    void Update()
    {
        if (!m_Start || m_Renderers == null)
            return;

        // With m_Tick 0.5, at 0.25 seconds m_LerpValue is 0.5 and the first branch ramps up
        // halfway; at 0.75 seconds it is 1.5, and the second branch uses 0.5 to ramp back down
        // halfway. Lerp clamps its t, so any overshoot past a boundary pins the end value.
        m_LerpValue = m_FlickeringTime / m_Tick;

        if (m_FlickeringTime < m_Tick)
        {
            if (m_ColorFactor)
            {
                for (int ia = 0; ia < m_Renderers.Length; ia++)
                {
                    for (int ib = 0; ib < m_Renderers[ia].materials.Length; ib++)
                    {
                       m_Renderers[ia].materials[ib].SetFloat("_Factor", U.Mathf.Lerp(0f, 1f, m_LerpValue));
                    }
                }
            }
            else
            {
                SetVertexColor(U.Color.Lerp(m_OriginalColors, m_Color, m_LerpValue));
            }
        }
        else
        {
            if (m_ColorFactor)
            {
                for (int ia = 0; ia < m_Renderers.Length; ia++)
                {
                    for (int ib = 0; ib < m_Renderers[ia].materials.Length; ib++)
                    {
                        m_Renderers[ia].materials[ib].SetFloat("_Factor", U.Mathf.Lerp(1f, 0f, m_LerpValue - 1f));
                    }
                }
            }
            else
            {
                SetVertexColor(U.Color.Lerp(m_Color, m_OriginalColors, m_LerpValue - 1f));
            }
        }

        m_FlickeringTime += U.Time.deltaTime;

        // Once both the up and the down halves have elapsed the cycle restarts from zero, so the
        // flicker repeats until EndFlicker clears m_Start.
        if (m_FlickeringTime > (m_Tick * 2f) )
        {
            m_FlickeringTime = 0f;
        }

    }

    public void SetVertexColor(U.Color clr)
    {
        for (int ia = 0; ia < m_MeshList.Count; ia++)
        {
            U.Mesh mesh = m_MeshList[ia];
            // One entry per vertex, since Mesh.SetColors expects a color list that matches the
            // mesh's vertex count.
            List<U.Color> cls = new List<U.Color>();

            for (int ib = 0; ib < mesh.vertexCount; ib++)
            {
                cls.Add(clr);
            }

            mesh.SetColors(cls);            
        }
    }
}
