/*
 * Builds a closed Catmull-Rom curve through this object's children, taken in name order and spaced
 * evenly in time over duration. OnDrawGizmos samples the curve density times and draws it, unless
 * a child named SPLINES_BOX exists; in that case it draws that box's children as a polyline.
 * CreateSpline bakes the same samples into empty objects under a new SPLINES_BOX child, whose
 * positions fx_splineMove uses as waypoints.
 */
using UnityEngine;
using System.Collections.Generic;

public class fx_spline : MonoBehaviour 
{
	public static readonly string SPLINES_BOX = "Spline Box";

	public float density = 100;
	private float duration = 10;
	
	private bool autoStart = true;
	private bool autoClose = true;

	public fx_spline()
	{
	}

	#region implementation

	public void CreateSpline()
	{
		Transform [] children = GetTransforms();

		if (children.Length < 2)
			return;

		// Each call adds a new box; GetTransforms skips children with this name, so earlier boxes
		// never become control points.
		GameObject splineBox = new GameObject(SPLINES_BOX);

		splineBox.transform.parent = transform;
		splineBox.transform.position = transform.position;
		
		List<SplineNode> nodes = new List<SplineNode>();
		
		// autoClose is always true here, so n points get n equal segments; with 4 points and
		// duration 10, nodes sit at 0, 2.5, 5 and 7.5.
		float newDuration = (autoClose)? duration / children.Length : duration / (children.Length - 1);
		
		int i = 0;

		for (; i < children.Length; i++)
		{
			nodes.Add(new SplineNode(children[i].position, children[i].rotation, newDuration * i, new Vector2(0, 1)));
		}
		
		// A separate copy of the first node closes the loop at time duration; copying keeps the
		// time change off nodes[0].
		nodes.Add(new SplineNode(nodes[0]));
		nodes[nodes.Count - 1].time = newDuration * i;
		
		Vector3 p0p1 = (nodes[1].point - nodes[0].point).normalized;
		Vector3 pn1pn = (nodes[nodes.Count-2].point - nodes[nodes.Count-1].point).normalized;
		
		float dist0 = (nodes[1].point - nodes[0].point).magnitude;
		float dist1 = (nodes[nodes.Count-2].point - nodes[nodes.Count-1].point).magnitude;
		
		// Phantom end nodes give GetHermiteInternal a neighbour on both sides: p0 lies from the
		// first point toward the last point, and p1 from the first point toward the second. This
		// makes the closing tangents follow the real loop.
		SplineNode p0 = new SplineNode(nodes[0]);
		p0.point = nodes[0].point + pn1pn * dist0;
		SplineNode p1 = new SplineNode(nodes[nodes.Count-1]);
		p1.point = nodes[0].point + p0p1 * dist1;
		
		nodes.Insert(0, p0);
		nodes.Add(p1);
	
		float t = 0;
		Vector3 p;
		Transform parent = splineBox.transform;
		GameObject go = null;

		// Samples run from duration/density to duration; the final one returns the closing node,
		// which equals the first point.
		for (i = 1; i <= density; i++)
		{
			t = i * duration / density;
			p = GetHermiteAtTime(nodes, t);
			
			go = new GameObject("x_" + i);
			go.transform.parent = parent;
			go.transform.position = p;
		}
	}

	public void OnDrawGizmos()
	{
		Transform box = transform.FindChild(SPLINES_BOX);
	
		if(box != null)
		{
			// Starting from the first child makes the first line zero-length; later lines join
			// consecutive baked points.
			Transform start = box.GetChild(0);

			foreach(Transform child in box)
			{
				Gizmos.color = Color.cyan;
				Gizmos.DrawLine(start.position, child.position);
				start = child;

				Gizmos.color = Color.green;
				Gizmos.DrawWireSphere(child.position, 0.1f);
			}

			return;
		}

		Transform [] children = GetTransforms();
		
		if (children.Length < 2)
			return;
		
		List<SplineNode> nodes = new List<SplineNode>();
		
		float newDuration = (autoClose)? duration / children.Length : duration / (children.Length - 1);
		
		int i = 0;

		for (; i < children.Length; i++)
		{
			nodes.Add(new SplineNode(children[i].position, children[i].rotation, newDuration * i, new Vector2(0, 1)));
		}
		
		nodes.Add(new SplineNode(nodes[0]));
		nodes[nodes.Count - 1].time = newDuration * i;
		
		Vector3 p0p1 = (nodes[1].point - nodes[0].point).normalized;
		Vector3 pn1pn = (nodes[nodes.Count-2].point - nodes[nodes.Count-1].point).normalized;
		
		float dist0 = (nodes[1].point - nodes[0].point).magnitude;
		float dist1 = (nodes[nodes.Count-2].point - nodes[nodes.Count-1].point).magnitude;
		
		SplineNode p0 = new SplineNode(nodes[0]);
		p0.point = nodes[0].point + pn1pn * dist0;
		SplineNode p1 = new SplineNode(nodes[nodes.Count-1]);
		p1.point = nodes[0].point + p0p1 * dist1;
		
		nodes.Insert(0, p0);
		nodes.Add(p1);
		
		
		float t = 0;
		Vector3 p = nodes[0].point;
		Vector3 pos = children[0].position;

		for (i = 1; i <= density; i++)
		{
			t = i * duration / density;
			p = GetHermiteAtTime(nodes, t);
			
			Gizmos.color = Color.red;
			Gizmos.DrawLine(pos, p);
			
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(pos, 0.04f);
			
			pos = p;
		}

		Gizmos.color = Color.blue;
		foreach (Transform child in children)
			Gizmos.DrawSphere(child.position, 0.07f);

		Gizmos.color = Color.red;
		Gizmos.DrawRay(transform.position, Vector3.up);
		Gizmos.DrawRay(transform.position, Vector3.right);
		Gizmos.DrawRay(transform.position, Vector3.forward);
	}

	public static Vector3 GetHermiteAtTime(List<SplineNode> nodes, float timeParam)
	{
		// Times at or past the closing node return its point.
		if (timeParam >= nodes[nodes.Count - 2].time)
			return nodes[nodes.Count - 2].point;
		

  		int i = 1;
  		
		// Finds the first node after timeParam. With 4 points, timeParam 3 stops at the node with
		// time 5, so the segment starts at the 2.5 node and t = (3-2.5)/(5-2.5) = 0.2.
		for(; i < nodes.Count - 2; i++)
		{
			if (nodes[i].time > timeParam)
    			break;
		}
		
		int firstPointIndex = i - 1;
		
		
    	float t =  (timeParam - nodes[firstPointIndex].time)/(nodes[firstPointIndex+1].time - nodes[firstPointIndex].time);
		t = QuatMath.Ease(t, nodes[firstPointIndex].easeIO.x, nodes[firstPointIndex].easeIO.y);

    	return GetHermiteInternal(nodes,firstPointIndex,t);
	}

	/// Gets position in hermite curve at value t [0...1].
	public static Vector3 GetHermiteInternal(List<SplineNode> nodes, int firstPointIndex, float t)
	{
		// Tangents are half the difference of the neighbouring points, so indices
		// firstPointIndex-1 through +2 must exist; at t=0 the result is P2 and at t=1 it is P3.
		float t2 =  t * t;
		float t3 = t2 * t;

		Vector3 P1 = nodes[firstPointIndex - 1].point;
		Vector3 P2 = nodes[firstPointIndex].point;
		Vector3 P3 = nodes[firstPointIndex + 1].point;
		Vector3 P4 = nodes[firstPointIndex + 2].point;

		float a = 0.5f;
        Vector3 T1 = a * (P3 - P1);
		Vector3 T2 = a * (P4 - P2);

        float h1 =  2 * t3 - 3 * t2 + 1;          // calculate basis function 1
        float h2 = -2 * t3 + 3 * t2;              // calculate basis function 2
        float h3 =   t3 - 2 * t2 + t;         // calculate basis function 3
        float h4 =   t3 -   t2;              // calculate basis function 4
        
		return h1 * P2 +                    // multiply and sum all functions
			   h2 * P3 +                    // together to build the interpolated
			   h3 * T1 +                    // point along the curve.
			   h4 * T2;
	}
	
	private Transform[] GetTransforms()
	{
		List<Transform> list = new List<Transform>();
		Transform trans = transform;
		Transform child = null;
		int len = trans.GetChildCount();

		for (int i = 0; i < len; i++)
		{
			child = trans.GetChild(i);

			if(child.name == SPLINES_BOX)
			{
				continue;
			}

			list.Add(child);
		}

		// CompareTo orders names as strings, so "p10" comes before "p2".
		list.Sort((a, b) => a.name.CompareTo(b.name));

		return list.ToArray();
	} 

	/// Узел сплайна
	public class SplineNode
	{
		public Vector3 point;
		public Quaternion rotation;
		public float time;
		public Vector2 easeIO;

		public SplineNode(Vector3 p, Quaternion q, float t, Vector2 io)
		{
			this.point = p;
			rotation = q;
			this.time = t;
			this.easeIO = io;
		}

		/// <summary>
		/// SplineNode is a class, so this copy constructor is needed: edits to the copy's point or
		/// time leave the source node unchanged.
		/// </summary>
		public SplineNode(SplineNode o)
		{
			this.point = o.point;
			rotation = o.rotation;
			time = o.time;
			easeIO = o.easeIO;
		}
	}
	#endregion
}
