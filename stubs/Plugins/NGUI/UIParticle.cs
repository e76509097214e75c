// Stand-in for the NGUI particle add-on (UIParticle, UIParticleSystem): the particle base the game's particle kinds derive from.
using UnityEngine;

/// <summary>Emitter settings the particles read.</summary>
public class UIParticleSystem : MonoBehaviour
{
    public float Angle, AngleVariance;
    public float Speed, SpeedVariance;
    public float RadialAcceleration, RadialAccelVariance;
    public float TangentialAcceleration, TangentialAccelVariance;
    public bool RotationIsDir;
    public Vector2 Gravity;
    public float StartRadius, StartRadiusVariance;
    public float FinishRadius = -1f, FinishRadiusVariance;
    public float RotatePerSecond, RotatePerSecondVariance;
}

/// <summary>One particle: position, rotation and life; Setup starts it, Activate moves it each frame.</summary>
public class UIParticle
{
    public Vector2 Pos;
    public float Rotation;
    public float TimeToLive = 1f;

    public UIParticleSystem ParticleSystem { get; set; }

    protected virtual void Setup()
    {
        Pos = Vector2.zero;
        Rotation = 0f;
    }

    protected virtual void Activate()
    {
        TimeToLive -= Time.deltaTime;
    }

    /// <summary>value plus a uniform random amount in [-variance, variance].</summary>
    protected float Random(float value, float variance)
    {
        return value + variance * UnityEngine.Random.Range(-1f, 1f);
    }
}
