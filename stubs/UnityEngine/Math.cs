// Stand-in for the game engine's math types (UnityEngine 4.x): vectors, quaternions, colours,
// Mathf and Random, left-handed, in degrees, Euler angles applied Z, then X, then Y.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float aX, float aY) { x = aX; y = aY; }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float aX, float aY, float aZ) { x = aX; y = aY; z = aZ; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized
		{
			get
			{
				float tM = magnitude;
				return tM > 1e-5f ? this / tM : zero;
			}
		}
		public void Normalize() { this = normalized; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		/// <summary>
		/// Equals uses the same tolerance as ==, so nearly equal vectors count as equal. Unity's
		/// Equals compares each component exactly.
		/// </summary>
		public override bool Equals(object aOther) { return aOther is Vector3 && this == (Vector3)aOther; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public static float Angle(Vector3 aFrom, Vector3 aTo)
		{
			float tDen = aFrom.magnitude * aTo.magnitude;
			if (tDen < 1e-15f) return 0;
			return (float)(Math.Acos(Mathf.Clamp(Dot(aFrom, aTo) / tDen, -1, 1)) * Mathf.Rad2Deg);
		}
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }
		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float aX, float aY, float aZ, float aW) { x = aX; y = aY; z = aZ; w = aW; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion AxisAngle(Vector3 aAxis, float aDegrees)
		{
			double tHalf = aDegrees * Mathf.Deg2Rad * 0.5;
			float tS = (float)Math.Sin(tHalf);
			return new Quaternion(aAxis.x * tS, aAxis.y * tS, aAxis.z * tS, (float)Math.Cos(tHalf));
		}

		public static Quaternion Euler(float aX, float aY, float aZ)
		{
			return AxisAngle(Vector3.up, aY) * AxisAngle(Vector3.right, aX) * AxisAngle(Vector3.forward, aZ);
		}
		public static Quaternion Euler(Vector3 aEuler) { return Euler(aEuler.x, aEuler.y, aEuler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				// Inverse of Euler: rotation matrix elements read for the Y * X * Z order.
				Vector3 tF = this * Vector3.forward, tU = this * Vector3.up, tR = this * Vector3.right;
				float tX = (float)Math.Asin(Mathf.Clamp(-tF.y, -1, 1));
				float tY, tZ;
				if (Math.Abs(tF.y) < 0.9999f)
				{
					tY = (float)Math.Atan2(tF.x, tF.z);
					tZ = (float)Math.Atan2(tR.y, tU.y);
				}
				else
				{
					tY = (float)Math.Atan2(-tR.z, tR.x);
					tZ = 0;
				}
				return new Vector3(Repeat360(tX * Mathf.Rad2Deg), Repeat360(tY * Mathf.Rad2Deg), Repeat360(tZ * Mathf.Rad2Deg));
			}
		}
		static float Repeat360(float a) { a %= 360; return a < 0 ? a + 360 : a; }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 tQ = new Vector3(q.x, q.y, q.z);
			Vector3 tT = Vector3.Cross(tQ, v) * 2;
			return v + tT * q.w + Vector3.Cross(tQ, tT);
		}
		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			t = Mathf.Clamp01(t);
			if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			Quaternion tR = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
			float tM = (float)Math.Sqrt(tR.x * tR.x + tR.y * tR.y + tR.z * tR.z + tR.w * tR.w);
			return new Quaternion(tR.x / tM, tR.y / tM, tR.z / tM, tR.w / tM);
		}
		public static Quaternion LookRotation(Vector3 aForward)
		{
			// A zero vector gives identity here without a message. Unity also returns identity but
			// logs that the viewing vector is zero.
			if (aForward.sqrMagnitude < 1e-10f) return identity;
			Vector3 tF = aForward.normalized;
			float tYaw = (float)Math.Atan2(tF.x, tF.z) * Mathf.Rad2Deg;
			float tPitch = (float)Math.Asin(Mathf.Clamp(-tF.y, -1, 1)) * Mathf.Rad2Deg;
			return Euler(tPitch, tYaw, 0);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float aR, float aG, float aB, float aA) { r = aR; g = aG; b = aB; a = aA; }
		public Color(float aR, float aG, float aB) : this(aR, aG, aB, 1) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
		public static Color blue { get { return new Color(0, 0, 1, 1); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1); } }
		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Abs(float f) { return Math.Abs(f); }
		public static float Clamp(float v, float aMin, float aMax) { return v < aMin ? aMin : (v > aMax ? aMax : v); }
		public static int Clamp(int v, int aMin, int aMax) { return v < aMin ? aMin : (v > aMax ? aMax : v); }
		public static float Clamp01(float v) { return Clamp(v, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		static System.Random sRandom = new System.Random();
		internal static void Reset(int aSeed) { sRandom = new System.Random(aSeed); }
		/// <summary>Whole numbers: aMax is excluded.</summary>
		public static int Range(int aMin, int aMax) { return aMax <= aMin ? aMin : sRandom.Next(aMin, aMax); }
		/// <summary>Floats: aMax is included.</summary>
		public static float Range(float aMin, float aMax) { return aMin + (aMax - aMin) * value; }
		public static float value { get { return (float)sRandom.Next(0, 1 << 24) / ((1 << 24) - 1); } }
		public static Vector3 onUnitSphere
		{
			get
			{
				double tZ = sRandom.NextDouble() * 2 - 1, tA = sRandom.NextDouble() * Math.PI * 2, tR = Math.Sqrt(1 - tZ * tZ);
				return new Vector3((float)(tR * Math.Cos(tA)), (float)(tR * Math.Sin(tA)), (float)tZ);
			}
		}
	}
}
