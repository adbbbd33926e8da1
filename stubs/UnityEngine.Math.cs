// A stand-in for Unity's Vector3, Quaternion and Mathf (UnityEngine), not the engine: computed with
// System.Numerics, in Unity's conventions (degrees; Euler turns about z, then x, then y).
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        /// <summary>
        /// Normalizing a zero vector gives NaN components here, as System.Numerics does, whereas
        /// Unity's normalized returns the zero vector.
        /// </summary>
        public Vector3 normalized { get { return From(Numerics.Vector3.Normalize(ToNumerics())); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        internal Numerics.Vector3 ToNumerics() { return new Numerics.Vector3(x, y, z); }
        internal static Vector3 From(Numerics.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public static Quaternion identity { get { return From(Numerics.Quaternion.Identity); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return From(Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return From(Numerics.Quaternion.Slerp(a.ToNumerics(), b.ToNumerics(), Math.Clamp(t, 0f, 1f)));
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) { return From(a.ToNumerics() * b.ToNumerics()); }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            return Vector3.From(Numerics.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));
        }

        private Numerics.Quaternion ToNumerics() { return new Numerics.Quaternion(x, y, z, w); }
        private static Quaternion From(Numerics.Quaternion q) { return new Quaternion { x = q.X, y = q.Y, z = q.Z, w = q.W }; }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
    }
}
