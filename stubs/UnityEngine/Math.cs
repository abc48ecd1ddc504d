// Stand-in for the Unity engine: its vectors, rotations, colours and Mathf, handing the math on to System.Numerics.
using System;
using System.Globalization;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
	public float x, y;

	public Vector2(float x, float y)
	{
		this.x = x;
		this.y = y;
	}
}

public struct Vector3
{
	public float x, y, z;

	public Vector3(float x, float y, float z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z)
	{
	}

	internal N.Vector3 numerics => new N.Vector3(x, y, z);

	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 right => new Vector3(1, 0, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);

	public float magnitude => numerics.Length();

	// a vector with no length has no direction: zero
	public Vector3 normalized => magnitude > 1e-5f ? this * (1f / magnitude) : zero;

	public void Normalize()
	{
		this = normalized;
	}

	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(N.Vector3.Cross(a.numerics, b.numerics));

	// in degrees
	public static float Angle(Vector3 from, Vector3 to) => MathF.Acos(Math.Clamp(N.Vector3.Dot(from.numerics, to.numerics) / (from.magnitude * to.magnitude), -1f, 1f)) * 180f / Mathf.PI;

	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(N.Vector3.Lerp(a.numerics, b.numerics, Math.Clamp(t, 0f, 1f)));

	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.numerics + b.numerics);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.numerics - b.numerics);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.numerics * d);
	public static Vector3 operator *(float d, Vector3 a) => a * d;

	/// <summary>
	/// Prints at most three decimals and drops trailing zeros, where Unity prints a fixed count;
	/// the tests' expected strings rely on this format.
	/// </summary>
	public override string ToString() => Mathf.Format(x, y, z);
}

public struct Quaternion
{
	internal N.Quaternion numerics;

	internal Quaternion(N.Quaternion q)
	{
		numerics = q;
	}

	public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

	// in degrees, turned about z, then x, then y
	public static Quaternion Euler(Vector3 euler) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(euler.y * Mathf.PI / 180f, euler.x * Mathf.PI / 180f, euler.z * Mathf.PI / 180f));

	// the shortest turn from one direction to the other; none where a vector has no length
	public static Quaternion FromToRotation(Vector3 from, Vector3 to)
	{
		from.Normalize();
		to.Normalize();
		float w = 1f + N.Vector3.Dot(from.numerics, to.numerics);

		if(w < 1e-6f)
		{
			// opposite directions: half a turn about an axis across them
			return new Quaternion(new N.Quaternion(Vector3.Cross(from, Mathf.Abs(from.x) < 0.9f ? Vector3.right : Vector3.up).normalized.numerics, 0));
		}

		return new Quaternion(N.Quaternion.Normalize(new N.Quaternion(Vector3.Cross(from, to).numerics, w)));
	}

	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.numerics * b.numerics);
	public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(N.Vector3.Transform(v.numerics, q.numerics));
}

public struct Matrix4x4
{
	internal N.Matrix4x4 numerics;

	internal Vector3 MultiplyPoint(Vector3 point) => new Vector3(N.Vector3.Transform(point.numerics, numerics));
}

public struct Color
{
	public float r, g, b, a;

	public Color(float r, float g, float b, float a)
	{
		this.r = r;
		this.g = g;
		this.b = b;
		this.a = a;
	}

	public static Color white => new Color(1, 1, 1, 1);
	public static Color red => new Color(1, 0, 0, 1);
	public static Color green => new Color(0, 1, 0, 1);
	public static Color blue => new Color(0, 0, 1, 1);
	public static Color cyan => new Color(0, 1, 1, 1);
	public static Color yellow => new Color(1, 1, 0, 1);

	/// <summary>
	/// Uses the same trimmed format, while Unity prints colours with fixed decimals.
	/// </summary>
	public override string ToString() => "RGBA" + Mathf.Format(r, g, b, a);
}

public static class Mathf
{
	public const float PI = MathF.PI;

	public static float Abs(float f) => MathF.Abs(f);
	public static float Sin(float f) => MathF.Sin(f);
	public static float Cos(float f) => MathF.Cos(f);
	public static float Min(float a, float b) => MathF.Min(a, b);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);

	// t goes up to length and back down, again and again
	public static float PingPong(float t, float length)
	{
		float cycle = t - MathF.Floor(t / (2f * length)) * 2f * length;
		return length - MathF.Abs(cycle - length);
	}

	internal static string Format(params float[] values) => "(" + string.Join(", ", values.Select(v => v.ToString("0.###", CultureInfo.InvariantCulture))) + ")";
}
