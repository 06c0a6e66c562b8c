// Stand-in for the game engine: vectors, quaternions, Mathf and colours, computed as the engine does.
using System;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>A point or direction in 3D.</summary>
    public struct Vector3
    {
        /// <summary>Components.</summary>
        public float x, y, z;

        /// <summary>Makes a vector.</summary>
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>Makes a vector with z 0.</summary>
        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        /// <summary>(0, 0, 1)</summary>
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        /// <summary>(0, 0, -1)</summary>
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }
        /// <summary>(1, 0, 0)</summary>
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        /// <summary>(-1, 0, 0)</summary>
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        /// <summary>(0, -1, 0)</summary>
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }

        /// <summary>Sum.</summary>
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        /// <summary>Difference.</summary>
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        /// <summary>Scaled.</summary>
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>Divided.</summary>
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

        /// <summary>Equal within 1e-5, as the engine compares.</summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 9.99999944E-11f;
        }

        /// <summary>Not equal.</summary>
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        /// <summary>Exact equality.</summary>
        public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }

        /// <summary>Length.</summary>
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        /// <summary>Distance between two points.</summary>
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

        /// <summary>Dot product.</summary>
        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        /// <summary>Unit vector, or zero for a very short one.</summary>
        public static Vector3 Normalize(Vector3 value)
        {
            float length = value.magnitude;
            return length > 1E-05f ? value / length : new Vector3(0, 0, 0);
        }

        /// <summary>Moves toward the target by at most maxDistanceDelta; gives the target itself when within it.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            if (distance <= maxDistanceDelta || distance == 0f)
            {
                return target;
            }
            return current + toTarget / distance * maxDistanceDelta;
        }

        /// <summary>"(x, y, z)" with one decimal.</summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    /// <summary>A point or direction in 2D.</summary>
    public struct Vector2
    {
        /// <summary>Components.</summary>
        public float x, y;

        /// <summary>Makes a vector.</summary>
        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>Sum.</summary>
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

        /// <summary>Equal within 1e-5, as the engine compares.</summary>
        public static bool operator ==(Vector2 a, Vector2 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            return dx * dx + dy * dy < 9.99999944E-11f;
        }

        /// <summary>Not equal.</summary>
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        /// <summary>Exact equality.</summary>
        public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }

        /// <summary>Hash of the components.</summary>
        public override int GetHashCode() { return HashCode.Combine(x, y); }
    }

    /// <summary>A rotation.</summary>
    public struct Quaternion
    {
        /// <summary>Components.</summary>
        public float x, y, z, w;

        /// <summary>Makes a quaternion.</summary>
        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        /// <summary>No rotation.</summary>
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        /// <summary>Rotation from Euler angles in radians, applied in Z, X, Y order.</summary>
        public static Quaternion EulerAngles(float x, float y, float z)
        {
            Quaternion qx = new Quaternion((float)Math.Sin(x / 2), 0, 0, (float)Math.Cos(x / 2));
            Quaternion qy = new Quaternion(0, (float)Math.Sin(y / 2), 0, (float)Math.Cos(y / 2));
            Quaternion qz = new Quaternion(0, 0, (float)Math.Sin(z / 2), (float)Math.Cos(z / 2));
            return qy * qx * qz;
        }

        /// <summary>Hamilton product: b applied first, then a.</summary>
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
    }

    /// <summary>Float helpers.</summary>
    public static class Mathf
    {
        /// <summary>Positive infinity.</summary>
        public const float Infinity = float.PositiveInfinity;

        /// <summary>The larger of two floats.</summary>
        public static float Max(float a, float b) { return a > b ? a : b; }

        /// <summary>The largest of several floats.</summary>
        public static float Max(params float[] values)
        {
            float max = values[0];
            foreach (float value in values)
            {
                max = value > max ? value : max;
            }
            return max;
        }

        /// <summary>The larger of two ints.</summary>
        public static int Max(int a, int b) { return a > b ? a : b; }

        /// <summary>The value kept within min and max.</summary>
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        /// <summary>Rounded to the nearest whole number, halves to even.</summary>
        public static float Round(float f) { return (float)Math.Round(f); }
    }

    /// <summary>A colour with byte components.</summary>
    public struct Color32
    {
        /// <summary>Components.</summary>
        public byte r, g, b, a;

        /// <summary>Makes a colour.</summary>
        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
