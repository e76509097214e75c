using System;
using UnityEngine;

/** @class UIGravityParticle
* Class that extends UIParticle adding gravity properties
*/
public class UIGravityParticle : UIParticle
{
	public Vector2 Dir;
	public float RadialAccel;
	public float TangentialAccel;

	protected override void Setup ()
	{
		base.Setup();
		UIParticleSystem system = ParticleSystem;

		// We randomly set the particle angle using the emitter variance
		float angle = Random(system.Angle, system.AngleVariance) * Mathf.PI / 180f;
		
		// Calculate the particle direction vector using the angle
		Vector2 vector = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
		
		// Calculate the particle speed using the emitter variance
		float speed = Random(system.Speed, system.SpeedVariance);
		
		// The particle directional speed is defined by the angle multiplied by the speed
		Dir = vector * speed;

		// Gravity attributes of the emitter is set to the particle
		RadialAccel = Random(system.RadialAcceleration, system.RadialAccelVariance);
		TangentialAccel = Random(system.TangentialAcceleration, system.TangentialAccelVariance);

		// The default rotation is in the direction
		if(system.RotationIsDir)
			Rotation = -( Mathf.Atan2(Dir.y, Dir.x) * 180f / Mathf.PI );
	}
	
	protected override void Activate ()
	{
		base.Activate();
		
		// For gravity type, the gravity of the emitter affects each particle
		Vector2 temp;
		
		Vector2 radial = Vector2.zero;

		// A particle at the origin has no outward direction, so it gets no radial or tangential
		// pull, only emitter gravity.
		if( Pos.x != 0 || Pos.y != 0 )
			radial = Pos.normalized;

		// The tangent is the unit radial vector turned 90 degrees counterclockwise, (x, y) to (-y,
		// x); for example (1, 0) becomes (0, 1).
		Vector2 tangential = radial;
		radial *= RadialAccel;
		
		float newy = tangential.x;
		tangential.x = -tangential.y;
		tangential.y = newy;

		tangential *= TangentialAccel;
		
		temp = radial + tangential + ParticleSystem.Gravity;
		temp *= Time.deltaTime;
		
		// Velocity is updated before position, so this frame's acceleration already moves the
		// particle.
		Dir = Dir + temp;
		
		temp = Dir * Time.deltaTime;
		Pos = Pos + temp;
	}
}
