/*
 * Scrolls the renderer's main texture offset by fSpeed_U and fSpeed_V per second on its own
 * material instance, wrapping each axis past its max: with fMax_U 100, an offset of 100.3 becomes
 * 0.3.
 */
using UnityEngine;

public class SimpleUVAnimation : MonoBehaviour 
{
	public float fSpeed_U;
	public float fSpeed_V;

	public float fMax_U = 100f;
	public float fMax_V = 100f;

	Vector2 TextureOffset = new Vector2();

	Material Target;

	void Start()
	{
		Renderer  RendertMaterial = gameObject.GetComponent<Renderer>();
		if(RendertMaterial)
		{
			Target = gameObject.GetComponent<Renderer>().material;
			Target.shader = Shader.Find (Target.shader.name);
		}
	}

	void Update()
	{
		if(Target == null)
			return;

		TextureOffset.x += Time.deltaTime * fSpeed_U;
		TextureOffset.y += Time.deltaTime * fSpeed_V;

		if(TextureOffset.x > fMax_U)
		{
			TextureOffset.x -= fMax_U;
		}
		if(TextureOffset.y > fMax_V)
		{
			TextureOffset.y -= fMax_V;
		}

		Target.SetTextureOffset ("_MainTex", TextureOffset);
	}
}
