// The scene's parts, as a scene file would hold them, and the player's frames: the example's and the tests'.
using System;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// The frame length in seconds: Play(0.5f) runs 50 frames and Play(dt) runs one.
	/// </summary>
	public const float dt = 0.01f;

	public static GameObject Create(string name, GameObject parent, Vector3 position)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the root. The position is in world space, because the
		// setter converts it into the parent's frame.
		go.transform.parent = parent == null ? null : parent.transform;
		go.transform.position = position;
		return go;
	}

	public static Button AddButton(string name, GameObject parent, Button.ButtonType type)
	{
		Button button = Create(name, parent, Vector3.zero).AddComponent<Button>();
		// The tests read renderer.enabled, and a MeshRenderer answers the renderer lookup because
		// GetComponent matches derived types.
		button.gameObject.AddComponent<MeshRenderer>();
		button.type = type;
		// Starts empty rather than null; callers replace it with the objects a press should hide.
		button.closeWhenShow = new GameObject[0];
		return button;
	}

	// markers "1" and "2" (the first number found), from a platform at x = 10 to x = 14
	public static fxMove CreatePlatform()
	{
		fxMove move = Create("Platform", null, new Vector3(10, 0, 0)).AddComponent<fxMove>();
		move.timeToMove = 0.5f;
		// The body sits at x 7, outside the markers' span; the markers lie at local x 0 and 4
		// under the platform at 10.
		Create("Body", move.gameObject, new Vector3(7, 0, 0)).AddComponent<Rigidbody>();
		// Marker "2" is added before "1", so the child order does not follow the marker order.
		Create("2", move.gameObject, new Vector3(14, 0, 0));
		Create("1", move.gameObject, new Vector3(10, 0, 0));
		return move;
	}

	// nodes named out of order round a square of side 4
	public static fx_spline CreateSpline(float density)
	{
		// The tests expect the baked path to follow the names a, b, c, d rather than this creation
		// order.
		fx_spline spline = Create("Spline", null, Vector3.zero).AddComponent<fx_spline>();
		spline.density = density;
		Create("d", spline.gameObject, new Vector3(0, 0, 4));
		Create("b", spline.gameObject, new Vector3(4, 0, 0));
		Create("a", spline.gameObject, new Vector3(0, 0, 0));
		Create("c", spline.gameObject, new Vector3(4, 0, 4));
		return spline;
	}

	// a child with no collider, and a box collider of negative width at x = 3
	public static Fx_ColliView2 CreateView()
	{
		Fx_ColliView2 view = Create("View", null, Vector3.zero).AddComponent<Fx_ColliView2>();
		// The tests expect this material on the MeshRenderer the view gives the collider.
		view.mat = new Material();
		Create("Plain", view.gameObject, Vector3.zero);
		BoxCollider coll = Create("Box", view.gameObject, new Vector3(3, 0, 0)).AddComponent<BoxCollider>();
		// A width of -2, which the tests expect Start to turn into 2.
		coll.size = new Vector3(-2, 1, 4);
		coll.center = new Vector3(0, 1, 1);
		return view;
	}

	/// <summary>
	/// With no objects, frames only move the waiting coroutines along; no behaviour gets Start or
	/// Update.
	/// </summary>
	public static void Play(float seconds, params GameObject[] objects)
	{
		// Rounding rather than truncating keeps a float quotient that falls just under a whole
		// number from losing a frame.
		for(int i = 0; i < Math.Round(seconds / dt); i++)
		{
			PlayerLoop.Frame(dt, objects);
		}
	}
}
