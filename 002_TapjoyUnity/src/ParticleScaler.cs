/*
 * Puts an effect hierarchy on a render layer and scales it. SetEffectScale first calls
 * SetEffectlayer, which caches the child renderers, particle systems, trails and Nc animation
 * components on first use. It then moves them to the layer, restarts the animations and, when
 * trails exist, re-enables the renderers. Scaling then sets the transform scale and multiplies
 * particle start values and trail widths by the ratio of the new scale to the previous one.
 * Because of this, the effect follows the latest requested scale instead of compounding.
 */
using U = UnityEngine;
using EM = EffectMgr;

public class ParticleScaler : U.MonoBehaviour 
{
	public bool m_NoneScale = false;
	public EM.EffectPosType m_ePosType;
	public float m_fParticleScale = 1.0f;
	/// <summary>
	/// Scale already applied to particles and trails; the next scale factor is taken relative to
	/// it.
	/// </summary>
	private float m_fPrevScale = 1.0f;
	private U.SkinnedMeshRenderer[] m_arrSkinnedMeshRenderer;
	private U.MeshRenderer[] m_arrMeshRenderer;
	private U.ParticleSystem[] m_arrParticleSystem;
	private U.TrailRenderer[] m_arrTrailRenderer;
	private NcEffectAniBehaviour[] m_arrEffectAni;
	private NcCurveAnimation[] m_arrCurveAni;
	/// <summary>
	/// Each trail's time as first seen by SetTrailBulletEnable(false), used to restore it when
	/// enabled again.
	/// </summary>
	private System.Collections.Generic.Dictionary<U.TrailRenderer, float> m_dicTrailTime = new System.Collections.Generic.Dictionary<U.TrailRenderer, float>();

	public void SetEffectScale(float fScale, int nLayer, float fMeshScale = 0f)
	{
		SetEffectlayer(nLayer);

		if (m_NoneScale)
			return;

		m_fParticleScale = fScale;

		// A zero or negative scale is treated as 1.
		if (m_fParticleScale <= 0)
			m_fParticleScale = 1.0f;

		// fMeshScale only overrides the transform scale; particle and trail scaling below still
		// follow fScale.
		if (fMeshScale > 0)
			gameObject.transform.localScale = new U.Vector3(fMeshScale, fMeshScale, fMeshScale);
		else
			gameObject.transform.localScale = new U.Vector3(m_fParticleScale, m_fParticleScale, m_fParticleScale);

		if( m_fPrevScale != m_fParticleScale && m_fParticleScale > 0.0f )
		{
			// With a previous scale of 1, a call with 2 gives factor 2; a later call with 1 gives
			// 0.5, which brings sizes back to their starting values.
			float fScaleFactor = m_fParticleScale;

			fScaleFactor = m_fParticleScale / m_fPrevScale;

			ScaleShurikenSystems(fScaleFactor);

			ScaleTrailRenderers(fScaleFactor);

			m_fPrevScale = m_fParticleScale;
		}
	}

	public void SetEffectlayer(int nLayer)
	{
		// Each array is fetched only on the first call, so children added later are not picked up
		// here until SetTrailBulletEnable refetches the renderer and particle arrays.
		if(m_arrSkinnedMeshRenderer == null)
			m_arrSkinnedMeshRenderer = gameObject.GetComponentsInChildren<U.SkinnedMeshRenderer>();

		for(int i = 0 ; i < m_arrSkinnedMeshRenderer.Length ; i++)
		{
			m_arrSkinnedMeshRenderer[i].gameObject.layer = nLayer;
		}

		if(m_arrMeshRenderer == null)
			m_arrMeshRenderer = gameObject.GetComponentsInChildren<U.MeshRenderer>();

		for(int i = 0 ; i < m_arrMeshRenderer.Length ; i++)
		{
			m_arrMeshRenderer[i].gameObject.layer = nLayer;
		}

		if(m_arrParticleSystem == null)
			m_arrParticleSystem = gameObject.GetComponentsInChildren<U.ParticleSystem>(true);

		for(int i = 0 ; i < m_arrParticleSystem.Length ; i++)
		{
			m_arrParticleSystem[i].gameObject.layer = nLayer;
		}

		if(m_arrTrailRenderer == null)
			m_arrTrailRenderer = gameObject.GetComponentsInChildren<U.TrailRenderer>();

		for(int i = 0 ; i < m_arrTrailRenderer.Length ; i++)
		{
			m_arrTrailRenderer[i].gameObject.layer = nLayer;
		}

		if(m_arrEffectAni == null)
			m_arrEffectAni = gameObject.GetComponentsInChildren<NcEffectAniBehaviour>(true);

		for (int i = 0; i < m_arrEffectAni.Length; i++)
		{
			m_arrEffectAni[i].ResetAnimation();
		}

		if(m_arrCurveAni == null)
			m_arrCurveAni = gameObject.GetComponentsInChildren<NcCurveAnimation>(true);

		for (int i = 0; i < m_arrCurveAni.Length; i++)
		{
			m_arrCurveAni[i].ResetAnimation();
		}


		if (m_arrTrailRenderer != null && m_arrTrailRenderer.Length > 0)
		{
			SetTrailBulletEnable(true);
		}
	}
	
	private void ScaleShurikenSystems(float scaleFactor)
	{
		if(m_arrParticleSystem == null)
			return;

		for (int i = 0; i < m_arrParticleSystem.Length; i++)
		{
			m_arrParticleSystem[i].startSpeed *= scaleFactor;
			m_arrParticleSystem[i].startSize *= scaleFactor;
			m_arrParticleSystem[i].gravityModifier *= scaleFactor;
			// Simulating zero seconds with Unity's default restart resets the system, and Play
			// starts it again with the new start values.
			m_arrParticleSystem[i].Simulate(0.0f);
			m_arrParticleSystem[i].Play();
		}
	}
	private void ScaleTrailRenderers(float scaleFactor)
	{
		if(m_arrTrailRenderer == null)
			return;

		for (int i = 0; i < m_arrTrailRenderer.Length; i++)
		{
			m_arrTrailRenderer[i].startWidth *= scaleFactor;
			m_arrTrailRenderer[i].endWidth *= scaleFactor;
		}
	}
	
	public void SetTrailBulletEnable(bool bEnable)
	{
		// These null checks skip any array that SetEffectlayer has not yet cached; once an array
		// is cached, it is refetched here so current children are covered.
		if(m_arrSkinnedMeshRenderer != null)
		{
			m_arrSkinnedMeshRenderer = gameObject.GetComponentsInChildren<U.SkinnedMeshRenderer>();

			for(int i = 0 ; i < m_arrSkinnedMeshRenderer.Length ; i++)
			{
				m_arrSkinnedMeshRenderer[i].enabled = bEnable;
			}
		}

		if(m_arrMeshRenderer != null)
		{
			m_arrMeshRenderer = gameObject.GetComponentsInChildren<U.MeshRenderer>();

			for(int i = 0 ; i < m_arrMeshRenderer.Length ; i++)
			{
				m_arrMeshRenderer[i].enabled = bEnable;
			}
		}

		if(m_arrParticleSystem != null)
		{
			m_arrParticleSystem = gameObject.GetComponentsInChildren<U.ParticleSystem>(true);

			for(int i = 0 ; i < m_arrParticleSystem.Length ; i++)
			{
				m_arrParticleSystem[i].GetComponent<U.Renderer>().enabled = bEnable;
			}
		}

		if (bEnable == false)
		{
			if (m_arrTrailRenderer != null)
			{
				U.TrailRenderer[] arrTrailRenderer = gameObject.GetComponentsInChildren<U.TrailRenderer>();

				for (int i = 0; i < arrTrailRenderer.Length; i++)
				{
					// Halves the original trail time while disabled; enabling restores it.
					float fTime;
					// Because only the first-seen time is stored, a trail with time 1.0 stays at
					// 0.5 over repeated disables instead of halving again.
					if (!m_dicTrailTime.TryGetValue(arrTrailRenderer[i], out fTime))
					{
						fTime = arrTrailRenderer[i].time;
						m_dicTrailTime[arrTrailRenderer[i]] = fTime;
					}
					arrTrailRenderer[i].time = fTime * 0.5f;
				}
			}
		}
		else
		{
			U.TrailRenderer[] arrTrailRenderer = gameObject.GetComponentsInChildren<U.TrailRenderer>();

			for (int i = 0; i < arrTrailRenderer.Length; i++)
			{
				float fTime;
				if (m_dicTrailTime.TryGetValue(arrTrailRenderer[i], out fTime))
					arrTrailRenderer[i].time = fTime;
			}
		}
	}
}
