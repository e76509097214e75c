/*
 * Builds a flat quad mesh in Start, and each frame sets this transform's world rotation to the yaw
 * about the world up axis chosen by SetDegree.
 */
using UnityEngine;

public class Shadow : MonoBehaviour 
{
	private MeshFilter m_Mesh;
	private Transform m_Transform;
	private Quaternion m_Rotator;
	private float m_Degree;

	void Start () 
	{
		m_Mesh			= gameObject.AddComponent<MeshFilter>() as MeshFilter;

		// The quad lies at y 0 and spans x from -0.7 to 0.7 and z from 0.35 to -1.15, so it
		// reaches further toward -z than +z.
		Vector3[] 	vertices 	= new Vector3[4];
		vertices[0]				= new Vector3(-0.7f,0f,0.35f);
		vertices[1]				= new Vector3(0.7f,0f,0.35f);
		vertices[2]				= new Vector3(-0.7f,0f,-1.15f);
		vertices[3]				= new Vector3(0.7f,0f,-1.15f);

		Vector2[]	uvs			= new Vector2[4];
		int			i			= 0;
		uvs[i++]				= new Vector2(0,0);
		uvs[i++]				= new Vector2(1,0);
		uvs[i++]				= new Vector2(0,1);
		uvs[i++]				= new Vector2(1,1);	

		int[] 		triangles	= new int[6];
		// Two triangles, 2-0-1 and 2-1-3, cover the four corners.
		triangles[0] 			= 2;
		triangles[1]			= 0;
		triangles[2]			= 1;
		triangles[3]			= 2;
		triangles[4]			= 1;
		triangles[5]			= 3;
		
		Mesh 		mesh 		= new Mesh();
		mesh.name				= "ShadowMesh";
		mesh.vertices			= vertices;
		mesh.uv					= uvs;
		mesh.triangles			= triangles;
		m_Mesh.mesh 			= mesh;

		m_Transform				= this.transform;
	}

	void Update () 
	{
		m_Transform.rotation = m_Rotator;
	}

	public void SetDegree(float fDegree)
	{
		m_Degree = fDegree;
		m_Rotator = Quaternion.AngleAxis(m_Degree,Vector3.up);
	}
}
