// A stand-in for the Unity engine: vectors, rotations, colours, curves and random numbers.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x;
    public float y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero { get { return new Vector2(0.0f, 0.0f); } }
    public static Vector2 one { get { return new Vector2(1.0f, 1.0f); } }
    public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

    public void Normalize()
    {
        float length = magnitude;
        this = length > 1e-5f ? new Vector2(x / length, y / length) : zero;
    }

    /// <summary>
    /// Exact comparison of both parts, unlike Unity, where == is true for vectors that are only
    /// approximately equal.
    /// </summary>
    public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public override bool Equals(object other) { return other is Vector2 v && this == v; }
    public override int GetHashCode() { return HashCode.Combine(x, y); }
}

public struct Vector3
{
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    internal Vector3(Numerics.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal Numerics.Vector3 numerics { get { return new Numerics.Vector3(x, y, z); } }

    public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }
    public static Vector3 up { get { return new Vector3(0.0f, 1.0f, 0.0f); } }
    public float magnitude { get { return numerics.Length(); } }
    public Vector3 normalized { get { return magnitude > 1e-5f ? this * (1.0f / magnitude) : zero; } }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.numerics + b.numerics); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.numerics - b.numerics); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.numerics * d); }
    public static Vector3 operator *(float d, Vector3 a) { return a * d; }

    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }
}

public struct Quaternion
{
    public float x;
    public float y;
    public float z;
    public float w;

    internal Quaternion(Numerics.Quaternion q)
    {
        x = q.X;
        y = q.Y;
        z = q.Z;
        w = q.W;
    }

    internal Numerics.Quaternion numerics { get { return new Numerics.Quaternion(x, y, z, w); } }

    public static Quaternion identity { get { return new Quaternion(Numerics.Quaternion.Identity); } }

    /// <summary>
    /// The rotation that turns +z to forward, with y as near to upwards as it can be.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        // A zero forward vector normalizes to NaN here and yields a NaN rotation, while Unity logs
        // a warning and returns the identity.
        Numerics.Vector3 f = Numerics.Vector3.Normalize(forward.numerics);
        Numerics.Vector3 r = Numerics.Vector3.Normalize(Numerics.Vector3.Cross(upwards.numerics, f));
        Numerics.Vector3 u = Numerics.Vector3.Cross(f, r);
        return new Quaternion(Numerics.Quaternion.CreateFromRotationMatrix(
            new Numerics.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        return new Quaternion(Numerics.Quaternion.Slerp(a.numerics, b.numerics, Mathf.Clamp01(t)));
    }

    public static Quaternion Inverse(Quaternion rotation) { return new Quaternion(Numerics.Quaternion.Inverse(rotation.numerics)); }
    public static Quaternion operator *(Quaternion a, Quaternion b) { return new Quaternion(a.numerics * b.numerics); }
    public static Vector3 operator *(Quaternion rotation, Vector3 point) { return new Vector3(Numerics.Vector3.Transform(point.numerics, rotation.numerics)); }
}

public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color red { get { return new Color(1.0f, 0.0f, 0.0f, 1.0f); } }
    public static Color yellow { get { return new Color(1.0f, 0.92f, 0.016f, 1.0f); } }

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
}

public static class Mathf
{
    public static float Abs(float f) { return Math.Abs(f); }
    public static int Clamp(int value, int min, int max) { return Math.Clamp(value, min, max); }
    public static float Clamp01(float value) { return Math.Clamp(value, 0.0f, 1.0f); }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float Pow(float f, float p) { return MathF.Pow(f, p); }
    public static int Max(int a, int b) { return Math.Max(a, b); }
    public static int RoundToInt(float f) { return (int)Math.Round(f); }
}

public static class Random
{
    private static System.Random random = new System.Random();

    public static void InitState(int seed)
    {
        random = new System.Random(seed);
    }

    public static float value { get { return (float)random.NextDouble(); } }

    /// <summary>
    /// NextDouble stays below 1, so the upper bound is never reached in this stub, unlike Unity,
    /// where it is inclusive.
    /// </summary>
    public static float Range(float minInclusive, float maxInclusive)
    {
        return minInclusive + (maxInclusive - minInclusive) * value;
    }

    /// <summary>
    /// The upper bound is excluded.
    /// </summary>
    public static int Range(int minInclusive, int maxExclusive)
    {
        return random.Next(minInclusive, maxExclusive);
    }
}

/// <summary>
/// With no keys it evaluates to 0; EaseInOut eases between its two keys.
/// </summary>
public class AnimationCurve
{
    private bool hasKeys = false;
    private float timeStart, valueStart, timeEnd, valueEnd;

    public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve { hasKeys = true, timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
    }

    public float Evaluate(float time)
    {
        if (!hasKeys)
            return 0.0f;
        float s = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
        return valueStart + (valueEnd - valueStart) * s * s * (3.0f - 2.0f * s);
    }
}
