// Stand-in for the Unity engine: time, PlayerPrefs, the player, the editor's gizmos and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

public static class Time
{
	public static float deltaTime { get; internal set; }
}

// kept in memory for the run
public static class PlayerPrefs
{
	private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

	public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int value) ? value : defaultValue;

	public static void SetInt(string key, int value)
	{
		values[key] = value;
	}
}

// scenes and the player itself are not here: each call prints what was asked
public static class Application
{
	public static void Quit()
	{
		Console.WriteLine("Application.Quit");
	}

	public static void LoadLevel(string name)
	{
		Console.WriteLine("Application.LoadLevel " + name);
	}
}

// the editor's drawing is not rebuilt: each call prints its name, its points and the colour
public static class Gizmos
{
	public static Color color = Color.white;
	/// <summary>
	/// Only DrawCube sends its centre through this matrix, whereas Unity applies Gizmos.matrix to
	/// every gizmo.
	/// </summary>
	public static Matrix4x4 matrix;

	public static void DrawCube(Vector3 center, Vector3 size) => Print("DrawCube", matrix.MultiplyPoint(center), size);
	public static void DrawSphere(Vector3 center, float radius) => Print("DrawSphere", center, radius);
	public static void DrawWireSphere(Vector3 center, float radius) => Print("DrawWireSphere", center, radius);
	public static void DrawLine(Vector3 from, Vector3 to) => Print("DrawLine", from, to);
	public static void DrawRay(Vector3 from, Vector3 direction) => Print("DrawRay", from, direction);

	private static void Print(string name, params object[] values)
	{
		Console.WriteLine("Gizmos." + name + " " + string.Join(" ", values.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture))) + " " + color);
	}
}

// the host's part that Unity plays and no script calls
public static class PlayerLoop
{
	private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
	private static readonly List<(MonoBehaviour owner, IEnumerator routine, float wait)> waiting = new List<(MonoBehaviour, IEnumerator, float)>();

	// one frame of dt seconds over the objects and their children
	public static void Frame(float dt, params GameObject[] objects)
	{
		Time.deltaTime = dt;
		List<MonoBehaviour> behaviours = objects.SelectMany(o => o.transform.GetComponentsInChildren<MonoBehaviour>()).ToList();

		foreach(MonoBehaviour behaviour in behaviours)
		{
			if(started.Add(behaviour))
			{
				GameObject.Call(behaviour, "Start");
			}
		}

		// FixedUpdate runs exactly once per frame here, where Unity runs it on its own fixed step,
		// zero or more times a frame. Awake and OnEnable are never sent.
		behaviours.ForEach(behaviour => GameObject.Call(behaviour, "FixedUpdate"));
		behaviours.ForEach(behaviour => GameObject.Call(behaviour, "Update"));

		// those waiting, unless stopped meanwhile
		foreach((MonoBehaviour owner, IEnumerator routine, float wait) in waiting.ToArray())
		{
			if(!waiting.Remove((owner, routine, wait)))
			{
				continue;
			}

			if(wait - dt > 1e-4f)
			{
				waiting.Add((owner, routine, wait - dt));
			}
			else
			{
				Resume(owner, routine);
			}
		}
	}

	// runs the routine up to its next yield, and keeps it while it waits
	internal static void Resume(MonoBehaviour owner, IEnumerator routine)
	{
		if(routine.MoveNext())
		{
			waiting.Add((owner, routine, (routine.Current as WaitForSeconds)?.seconds ?? 0f));
		}
	}

	internal static void Disable(MonoBehaviour[] behaviours)
	{
		waiting.RemoveAll(entry => behaviours.Contains(entry.owner));
		Array.ForEach(behaviours, behaviour => GameObject.Call(behaviour, "OnDisable"));
	}
}
