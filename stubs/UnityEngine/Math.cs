// Stand-in for the Unity engine: vectors, rotations, colours and the maths helpers the game's
// scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0.0f, 0.0f); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1.0f, 1.0f); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y); }
        }

        public void Normalize()
        {
            float length = magnitude;
            this = length > 1e-5f ? new Vector2(x / length, y / length) : zero;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static bool operator ==(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude < 1e-5f;
        }

        public static bool operator !=(Vector2 a, Vector2 b)
        {
            return !(a == b);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0.0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 v && this == v;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2;
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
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

        public Vector3(float x, float y) : this(x, y, 0.0f)
        {
        }

        public static Vector3 zero
        {
            get { return new Vector3(0.0f, 0.0f, 0.0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1.0f, 1.0f, 1.0f); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public void Normalize()
        {
            float length = magnitude;
            this = length > 1e-5f ? this * (1.0f / length) : zero;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return a + (b - a) * t;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static bool operator ==(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude < 1e-5f;
        }

        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
        }

        public override string ToString()
        {
            // Prints each component in full; Unity's default ToString rounds each to a fixed
            // number of decimals.
            return "(" + x + ", " + y + ", " + z + ")";
        }
    }

    /// <summary>
    /// A rotation kept as its Euler angles, each in 0..360.
    /// </summary>
    public struct Quaternion
    {
        Vector3 Angles;

        public Vector3 eulerAngles
        {
            get { return Angles; }
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion rotation = new Quaternion();
            // The angles are kept as given, only wrapped into 0..360; Unity turns them into a
            // quaternion, so its eulerAngles can read back as another triple for the same
            // rotation.
            rotation.Angles = new Vector3(Wrap(x), Wrap(y), Wrap(z));
            return rotation;
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        static float Wrap(float angle)
        {
            angle %= 360.0f;
            return angle < 0.0f ? angle + 360.0f : angle;
        }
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

        public Color(float r, float g, float b) : this(r, g, b, 1.0f)
        {
        }

        public static Color red
        {
            get { return new Color(1.0f, 0.0f, 0.0f); }
        }

        public static Color green
        {
            get { return new Color(0.0f, 1.0f, 0.0f); }
        }

        public static Color white
        {
            get { return new Color(1.0f, 1.0f, 1.0f); }
        }

        public static Color black
        {
            get { return new Color(0.0f, 0.0f, 0.0f); }
        }

        public static Color yellow
        {
            get { return new Color(1.0f, 0.92f, 0.016f); }
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Color c && this == c;
        }

        public override int GetHashCode()
        {
            return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1;
        }

        public override string ToString()
        {
            // Prints each channel in full; Unity's default ToString rounds each to a fixed number
            // of decimals.
            return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255.0f, c.g / 255.0f, c.b / 255.0f, c.a / 255.0f);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Clamp(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0.0f, 1.0f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        /// <summary>
        /// Lerps between two angles in degrees the short way round.
        /// </summary>
        public static float LerpAngle(float a, float b, float t)
        {
            float delta = (b - a) % 360.0f;
            if (delta < 0.0f)
            {
                delta += 360.0f;
            }
            if (delta > 180.0f)
            {
                delta -= 360.0f;
            }
            return a + delta * Clamp01(t);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        /// <summary>
        /// The upper bound is left out; an empty range gives min.
        /// </summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : Source.Next(min, max);
        }

        /// <summary>
        /// Both bounds are included.
        /// </summary>
        public static float Range(float min, float max)
        {
            double t = Source.Next() / (double)(int.MaxValue - 1);
            return (float)(min + (max - min) * t);
        }
    }
}
