// Stand-in for the Nc* effect scripts (NcEffectAniBehaviour, NcCurveAnimation): effect animations that restart from their beginning on ResetAnimation.
using UnityEngine;

public class NcEffectAniBehaviour : MonoBehaviour
{
    protected float m_fStartTime;

    /// <summary>Restarts the animation from now.</summary>
    public virtual void ResetAnimation()
    {
        m_fStartTime = Time.time;
        if (!enabled) enabled = true;
    }
}

public class NcCurveAnimation : NcEffectAniBehaviour
{
}
