/*
 * Drives a shield shader with one impact ripple at a time. Add stores the impact point in local
 * space on a ShieldEffectNode and activates the GameObject. Update advances the node and writes
 * _Position, _Intensity and _Radius to the material instance each frame. Once the node is idle,
 * Update zeroes the radius and intensity and deactivates the GameObject until the next Add. Update
 * also holds the world rotation at identity.
 */
using UnityEngine;

public class ShieldEffect : MonoBehaviour
{
    public class ShieldEffectNode
    {
        public float TimeStep = 0f;
        public float Speed = 0;
        public Vector3 Pos = Vector3.zero;
        public float StartIntensity = 2f;
        public float MinRadius = 1f;
        public float MaxRadius = 3f;
        public float MaxLifeTime = 1f;

        public void Step(float deltaT)
        {
            // Advances at half of Speed: with Speed 2 and MaxLifeTime 1 the node goes idle after
            // one second, and with Speed 0 it never does.
            TimeStep += deltaT * (Speed * 0.5f);
        }

        public float Intensity
        {
            // Falls linearly from StartIntensity to 0 while Radius grows from MinRadius to
            // MaxRadius over the same lifetime; Lerp clamps, so both hold their end values
            // afterward.
            get { return Mathf.Lerp(StartIntensity, 0, (TimeStep / MaxLifeTime)); }
        }

        public float Radius
        {
            get { return Mathf.Lerp(MinRadius, MaxRadius, TimeStep / MaxLifeTime); }
        }

        public bool Idle
        {
            get { return TimeStep >= MaxLifeTime; }
        }
    }

    [SerializeField]
    MeshRenderer MeshRenderer;
    
    private Material m_ShieldMaterial = null;

    private float m_Instensity;
    private float m_Radius;
    Vector4 m_Position = Vector4.zero;

    private ShieldEffectNode m_ImpactedNode = null;

    private GameObject m_GameObject;
    private Transform m_Transform;
    
    void Awake()
    {
        m_GameObject = gameObject;
        m_Transform = transform;
        
        m_ShieldMaterial = MeshRenderer.material;
    }

    void Update()
    {
        if (m_ShieldMaterial == null || GameMgr.ProcGame == null)
        {
            return;
        }

        Vector3 Position = GameMgr.ProcGame.m_trfMainCamera.position;

        if (m_ImpactedNode != null)
        {
            if (m_ImpactedNode.Idle == false)
            {
                m_ImpactedNode.Step(Time.deltaTime);
                m_Position = new Vector4(m_ImpactedNode.Pos.x, m_ImpactedNode.Pos.y, m_ImpactedNode.Pos.z, 1f);

                m_Radius = m_ImpactedNode.Radius;
                m_Instensity = m_ImpactedNode.Intensity;
            }
            else
            {
                m_ImpactedNode = null;

                m_Position = new Vector4(Position.x, Position.y, Position.z, 1f);
                m_Radius = 0;
                m_Instensity = 0;

                // The zeroed values below are still written to the material this frame, before the
                // object stops updating.
                m_GameObject.SetActive(false);
            }
        }

        m_ShieldMaterial.SetVector("_Position", m_Position);
        m_ShieldMaterial.SetFloat("_Intensity", m_Instensity);
        m_ShieldMaterial.SetFloat("_Radius", m_Radius);

        m_Transform.rotation = Quaternion.identity;
    }

    public void Add(Vector3 impactPosition, float maxIntensity, float radius, float maxLifeTime, float speed)
    {
        if (m_ImpactedNode == null)
            m_ImpactedNode = new ShieldEffectNode();
        else
        {
            // An impact that arrives while the current one is still running is dropped.
            if (!m_ImpactedNode.Idle)
            {
                return;
            }
        }

        if(m_ImpactedNode != null)
        {
            m_GameObject.SetActive(true);

            m_ImpactedNode.Pos = m_Transform.InverseTransformPoint(impactPosition);
            m_ImpactedNode.MaxRadius = radius;
            m_ImpactedNode.Speed = speed;
            // Each ripple starts from radius 0 rather than from the node's default MinRadius.
            m_ImpactedNode.MinRadius = 0;
            m_ImpactedNode.TimeStep = 0;
            m_ImpactedNode.MaxLifeTime = maxLifeTime;
            m_ImpactedNode.StartIntensity = maxIntensity;
        }
    }
}
