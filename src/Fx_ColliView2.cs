/*
 * Shows the BoxColliders of direct children in two ways: in the editor as translucent gizmo cubes
 * in colorAny, and at runtime as a single quad on each collider's +z face, rendered with mat. Both
 * paths first make the collider size non-negative and write it back to the collider, so the change
 * stays on the component.
 */
using UnityEngine;

public class Fx_ColliView2 : MonoBehaviour 
{
	public Material mat;
	public Color colorAny = new Color(0.1f, 1f, 0f, 0.2f);

	public Fx_ColliView2()
	{
	}

	#region implementation

	public void OnDrawGizmos()
	{
		BoxCollider coll = null;

		for(int i = 0, cnt = transform.childCount; i < cnt; i++)
		{
			Transform child = transform.GetChild(i);
			coll = child.GetComponent<BoxCollider>();
			if(coll == null)
			{
				continue;
			}

			//коллизия не должна иметь отрицательные значения
			Vector3 size = coll.size;
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			size.z = Mathf.Abs(size.z);
			coll.size = size;

			Gizmos.color = colorAny;
			// Using the child's matrix lets the cube follow the child's position, rotation and
			// scale, since center and size are in its local space.
			Gizmos.matrix = child.localToWorldMatrix;
			Gizmos.DrawCube(Vector3.zero + coll.center, coll.size);
		}
	}
	public void Start()
	{
		foreach(Transform go in transform)
		{
			BoxCollider bcoll = go.GetComponent<BoxCollider>();
			if(bcoll == null)
			{
				continue;
			}

			MeshFilter meshF = go.gameObject.GetComponent<MeshFilter>();
			if(meshF == null)
			{
				meshF = go.gameObject.AddComponent(typeof(MeshFilter)) as MeshFilter;
			}

			MeshRenderer meshR = go.gameObject.GetComponent<MeshRenderer>();
			if(meshR == null)
			{
				meshR = go.gameObject.AddComponent(typeof(MeshRenderer)) as MeshRenderer;
			}


			meshR.material = mat;


			Mesh mesh = new Mesh();
			mesh.Clear();

			//коллизия не должна иметь отрицательные значения
			Vector3 size = bcoll.size;
			size.x = Mathf.Abs(size.x);
			size.y = Mathf.Abs(size.y);
			size.z = Mathf.Abs(size.z);
			bcoll.size = size;

			Vector3 center = bcoll.center;

			// Corners sit at z = center.z + size.z/2; for size (2,1,4) and zero center they are
			// (±1, ±0.5, 2).
			mesh.vertices = new Vector3[] {
				new Vector3( 0.5f * size.x + center.x, -0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3( 0.5f * size.x + center.x,  0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3(-0.5f * size.x + center.x, -0.5f * size.y + center.y,  0.5f * size.z + center.z),
				new Vector3(-0.5f * size.x + center.x,  0.5f * size.y + center.y,  0.5f * size.z + center.z)
			};

			// Two triangles sharing the edge between vertices 1 and 2 make up the quad.
			mesh.triangles = new int[] {
				2,1,0,
				3,1,2
			};

			mesh.uv = new Vector2[] {
				new Vector2(1,1),
				new Vector2(1,0),
				new Vector2(0,1),
				new Vector2(0,0)
			};

			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.Optimize();

			meshF.mesh = mesh;
		}
	}

	#endregion
}
