// Stand-in for the Unity engine: its objects, components, transform hierarchy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
	public virtual string name { get; set; }
}

public class GameObject : Object
{
	internal readonly List<Component> components = new List<Component>();

	public GameObject(string name)
	{
		this.name = name;
		transform = AddComponent<Transform>();
	}

	public Transform transform { get; }
	public bool activeSelf { get; private set; } = true;

	// made inactive, its behaviours stop their coroutines and hear OnDisable
	public void SetActive(bool value)
	{
		// Activating sends no OnEnable, unlike Unity.
		MonoBehaviour[] disabled = value ? new MonoBehaviour[0] : transform.GetComponentsInChildren<MonoBehaviour>();
		activeSelf = value;
		PlayerLoop.Disable(disabled);
	}

	// a component of T or of a type derived from it
	public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

	public Component AddComponent(Type type)
	{
		// Unity sends Awake and OnEnable as a component is added to an active object; this stub
		// sends neither.
		Component component = (Component)Activator.CreateInstance(type);
		component.gameObject = this;
		components.Add(component);
		return component;
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

	public void SendMessage(string methodName)
	{
		// A message that no component has is dropped silently, whereas Unity's SendMessage logs an
		// error by default when nothing receives it.
		components.ToList().ForEach(component => Call(component, methodName));
	}

	// calls the method of that name, public or not, on the component, where it has one
	internal static void Call(Component component, string methodName)
	{
		component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(component, null);
	}
}

public class Component : Object
{
	public GameObject gameObject { get; internal set; }
	public Transform transform => gameObject.transform;
	public Renderer renderer => GetComponent<Renderer>();
	public Rigidbody rigidbody => GetComponent<Rigidbody>();

	public override string name
	{
		get => gameObject.name;
		set => gameObject.name = value;
	}

	public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

	// those of this object, then those of every object under it; inactive ones only when asked
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
	{
		if(!includeInactive && !gameObject.activeSelf)
		{
			return new T[0];
		}

		List<T> found = gameObject.components.OfType<T>().ToList();

		foreach(Transform child in transform)
		{
			found.AddRange(child.GetComponentsInChildren<T>(includeInactive));
		}

		return found.ToArray();
	}
}

public class Transform : Component, IEnumerable
{
	private Transform parentTransform;
	private readonly List<Transform> children = new List<Transform>();
	private Quaternion localRotation = Quaternion.identity;

	public Vector3 localPosition { get; set; }

	public Vector3 position
	{
		// The parents' scale plays no part here, since this Transform has none.
		get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
		set => localPosition = parent == null ? value : parent.InverseRotation * (value - parent.position);
	}

	public Quaternion rotation
	{
		get => parent == null ? localRotation : parent.rotation * localRotation;
		set => localRotation = parent == null ? value : parent.InverseRotation * value;
	}

	private Quaternion InverseRotation => new Quaternion(N.Quaternion.Inverse(rotation.numerics));

	// keeps the world position and rotation
	public Transform parent
	{
		get => parentTransform;
		set
		{
			Vector3 p = position;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
			position = p;
			rotation = r;
		}
	}

	public int childCount => children.Count;
	public int GetChildCount() => children.Count;
	public Transform GetChild(int index) => children[index];
	public Transform FindChild(string name) => children.Find(child => child.name == name);
	public Matrix4x4 localToWorldMatrix => new Matrix4x4 { numerics = N.Matrix4x4.CreateFromQuaternion(rotation.numerics) * N.Matrix4x4.CreateTranslation(position.numerics) };
	public IEnumerator GetEnumerator() => children.GetEnumerator();
}

public class MonoBehaviour : Component
{
	// runs the routine at once up to its first yield; the player loop resumes it
	public void StartCoroutine(IEnumerator routine)
	{
		PlayerLoop.Resume(this, routine);
	}
}

public class WaitForSeconds
{
	internal readonly float seconds;

	public WaitForSeconds(float seconds)
	{
		this.seconds = seconds;
	}
}

public class Renderer : Component
{
	public bool enabled { get; set; } = true;
}

public class MeshRenderer : Renderer
{
	public Material material { get; set; }
}

public class MeshFilter : Component
{
	public Mesh mesh { get; set; }
}

public class Material : Object
{
}

// keeps what it is given; the rest is the renderer's work, and does nothing here
public class Mesh : Object
{
	public Vector3[] vertices { get; set; }
	public int[] triangles { get; set; }
	public Vector2[] uv { get; set; }

	public void Clear()
	{
		vertices = new Vector3[0];
		triangles = new int[0];
		uv = new Vector2[0];
	}

	public void RecalculateBounds()
	{
	}

	public void RecalculateNormals()
	{
	}

	public void Optimize()
	{
	}
}

public class BoxCollider : Component
{
	public Vector3 size { get; set; } = new Vector3(1, 1, 1);
	public Vector3 center { get; set; }
}

// its position and rotation are its transform's
public class Rigidbody : Component
{
	public Vector3 position
	{
		get => transform.position;
		set => transform.position = value;
	}

	public Quaternion rotation
	{
		get => transform.rotation;
		set => transform.rotation = value;
	}

	public void MovePosition(Vector3 position)
	{
		// Moves at once, where Unity moves the body at the next physics step; no gravity or other
		// physics ever moves it here.
		this.position = position;
	}

	public void MoveRotation(Quaternion rotation)
	{
		this.rotation = rotation;
	}
}
