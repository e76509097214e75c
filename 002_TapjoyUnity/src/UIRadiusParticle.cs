using UnityEngine;

/** @class UIRadiusParticle
* Class that extends UIParticle adding variable radius support
*/
public class UIRadiusParticle : UIParticle
{
	public float Angle;
	public float DegreesPerSecond;
	public float Radius;
	public float DeltaRadius;
		
	protected override void Setup ()
	{
		base.Setup ();
		UIParticleSystem system = ParticleSystem;
		
		// Get the start radius
		Radius = Random(system.StartRadius, system.StartRadiusVariance);
		
		// Check if the end radius is -1
		if(Mathf.Approximately(system.FinishRadius, -1))
		{
			DeltaRadius = 0;
		}
		else
		{
			// Calculate the end radius and get the delta radius
			float endRadius = Random(system.FinishRadius, system.FinishRadiusVariance);		
			// Radius change per second; start 100, end 40 and a life of 2 give -30.
			DeltaRadius = ( endRadius - Radius ) / TimeToLive;
		}
		
		// Set the angle and degrees per second
		Angle = Random(system.Angle, system.AngleVariance) * Mathf.PI / 180f;
		// Stored in radians per second.
		DegreesPerSecond = Random(system.RotatePerSecond, system.RotatePerSecondVariance) * Mathf.PI / 180f;
	}
	
	protected override void Activate ()
	{
		base.Activate();
		
		// Update the angle and radius
		Angle += DegreesPerSecond * Time.deltaTime;
		Radius += DeltaRadius * Time.deltaTime;

		// Update the position
		Pos.x = -Mathf.Cos(Angle) * Radius;
		Pos.y = -Mathf.Sin(Angle) * Radius;
	}
}
