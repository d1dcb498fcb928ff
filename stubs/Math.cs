// A plain stand-in for the Unity engine, not the engine: vectors, rotations and the few math
// helpers the game calls, handing the math on to System.Numerics.
using N = System.Numerics;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 zero => default;
    }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        // As in the engine, a vector too short to normalize gives zero rather than NaN.
        public Vector3 normalized => ((N.Vector3)this).Length() > 1e-5f ? N.Vector3.Normalize(this) : zero;

        public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
        public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
        public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public readonly record struct Quaternion(N.Quaternion value)
    {
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // The engine applies Euler angles about Z, then X, then Y: System.Numerics' roll, pitch, yaw.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion(N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Mathf.Deg2Rad));

        public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.value));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.value * b.value);
        public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q.value);
    }

    public static class Mathf
    {
        public const float Deg2Rad = System.MathF.PI / 180f;
        public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
        public static float Log10(float f) => System.MathF.Log10(f);
    }

    public static class Random
    {
        /// <summary>An int from min (inclusive) to max (exclusive).</summary>
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }
}
