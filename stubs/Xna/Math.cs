// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): vector, matrix and quaternion math, computed for real
// with XNA's conventions (right-handed, row vectors, Forward = -Z).
using System;

namespace Microsoft.Xna.Framework
{
	[Serializable]
	public struct Vector2
	{
		public float X, Y;

		public Vector2(float x, float y) { X = x; Y = y; }

		public static Vector2 Zero { get { return new Vector2(); } }
		public static Vector2 One { get { return new Vector2(1, 1); } }
		public static Vector2 UnitY { get { return new Vector2(0, 1); } }

		public float Length() { return (float)Math.Sqrt(X * X + Y * Y); }
		public float LengthSquared() { return X * X + Y * Y; }
		public void Normalize() { this = Normalize(this); }
		public static Vector2 Normalize(Vector2 v) { return v / v.Length(); }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).Length(); }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
		public static Vector2 SmoothStep(Vector2 a, Vector2 b, float t) { return Lerp(a, b, MathHelper.SmoothStep(0f, 1f, t)); }

		public static Vector2 Hermite(Vector2 p1, Vector2 t1, Vector2 p2, Vector2 t2, float s)
		{
			float s2 = s * s, s3 = s2 * s;
			return p1 * (2 * s3 - 3 * s2 + 1) + p2 * (3 * s2 - 2 * s3) + t1 * (s3 - 2 * s2 + s) + t2 * (s3 - s2);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.X, -a.Y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.X * f, a.Y * f); }
		public static Vector2 operator *(float f, Vector2 a) { return a * f; }
		public static Vector2 operator /(Vector2 a, float f) { return new Vector2(a.X / f, a.Y / f); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 && (Vector2)o == this; }
		public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 31; }
		public override string ToString() { return "{X:" + X + " Y:" + Y + "}"; }
	}

	[Serializable]
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public Vector3(Vector2 v, float z) { X = v.X; Y = v.Y; Z = z; }

		public static Vector3 Zero { get { return new Vector3(); } }
		public static Vector3 UnitX { get { return new Vector3(1, 0, 0); } }
		public static Vector3 UnitY { get { return new Vector3(0, 1, 0); } }
		public static Vector3 UnitZ { get { return new Vector3(0, 0, 1); } }
		public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 Down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 Right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 Left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 Forward { get { return new Vector3(0, 0, -1); } }
		public static Vector3 Backward { get { return new Vector3(0, 0, 1); } }

		public float Length() { return (float)Math.Sqrt(LengthSquared()); }
		public float LengthSquared() { return X * X + Y * Y + Z * Z; }
		public void Normalize() { this = Normalize(this); }
		public static Vector3 Normalize(Vector3 v) { return v / v.Length(); }
		public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).Length(); }
		public static float DistanceSquared(Vector3 a, Vector3 b) { return (a - b).LengthSquared(); }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }

		public static Vector3 Transform(Vector3 v, Matrix m)
		{
			return new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41, v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42,
				v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43);
		}

		/// <summary>Rotates v by q (q v q*).</summary>
		public static Vector3 Transform(Vector3 v, Quaternion q)
		{
			Vector3 u = new Vector3(q.X, q.Y, q.Z);
			Vector3 t = Cross(u, v) * 2f;
			return v + t * q.W + Cross(u, t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.X * f, a.Y * f, a.Z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.X / f, a.Y / f, a.Z / f); }
		public static bool operator ==(Vector3 a, Vector3 b) { return a.X == b.X && a.Y == b.Y && a.Z == b.Z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && (Vector3)o == this; }
		public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() * 31 ^ Z.GetHashCode() * 961; }
		public override string ToString() { return "{X:" + X + " Y:" + Y + " Z:" + Z + "}"; }
	}

	[Serializable]
	public struct Quaternion
	{
		public float X, Y, Z, W;

		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
		public Quaternion(Vector3 v, float w) { X = v.X; Y = v.Y; Z = v.Z; W = w; }

		public static Quaternion Identity { get { return new Quaternion(0, 0, 0, 1); } }

		/// <summary>
		/// Normalize and Dot are private in this stub, whereas XNA's Quaternion offers both as
		/// public static methods.
		/// </summary>
		private static Quaternion Normalize(Quaternion q) { float l = 1f / (float)Math.Sqrt(Dot(q, q)); return new Quaternion(q.X * l, q.Y * l, q.Z * l, q.W * l); }
		private static float Dot(Quaternion a, Quaternion b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z + a.W * b.W; }

		public static Quaternion Inverse(Quaternion q)
		{
			float l = 1f / Dot(q, q);
			return new Quaternion(-q.X * l, -q.Y * l, -q.Z * l, q.W * l);
		}

		public static Quaternion CreateFromAxisAngle(Vector3 axis, float angle)
		{
			return new Quaternion(axis * (float)Math.Sin(angle * 0.5f), (float)Math.Cos(angle * 0.5f));
		}

		/// <summary>Roll about Z, then pitch about X, then yaw about Y.</summary>
		public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
		{
			float sy = (float)Math.Sin(yaw * 0.5f), cy = (float)Math.Cos(yaw * 0.5f);
			float sp = (float)Math.Sin(pitch * 0.5f), cp = (float)Math.Cos(pitch * 0.5f);
			float sr = (float)Math.Sin(roll * 0.5f), cr = (float)Math.Cos(roll * 0.5f);
			return new Quaternion(cy * sp * cr + sy * cp * sr, sy * cp * cr - cy * sp * sr, cy * cp * sr - sy * sp * cr, cy * cp * cr + sy * sp * sr);
		}

		public static void CreateFromYawPitchRoll(float yaw, float pitch, float roll, out Quaternion result)
		{
			result = CreateFromYawPitchRoll(yaw, pitch, roll);
		}

		/// <summary>Rotation a followed by rotation b.</summary>
		public static Quaternion Concatenate(Quaternion a, Quaternion b) { return b * a; }

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0)
				b = new Quaternion(-b.X, -b.Y, -b.Z, -b.W);
			return Normalize(new Quaternion(a.X + (b.X - a.X) * t, a.Y + (b.Y - a.Y) * t, a.Z + (b.Z - a.Z) * t, a.W + (b.W - a.W) * t));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y, a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
				a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W, a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
		}
	}

	/// <summary>4x4 matrix for row vectors (v * M); the translation is in M41..M43.</summary>
	[Serializable]
	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
			float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14; M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34; M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		public static Matrix Identity { get { return new Matrix(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); } }

		/// <summary>
		/// Translation is read-only here; XNA's Matrix.Translation also has a setter that writes
		/// M41..M43.
		/// </summary>
		public Vector3 Translation { get { return new Vector3(M41, M42, M43); } }

		public static Matrix CreateTranslation(float x, float y, float z) { Matrix m = Identity; m.M41 = x; m.M42 = y; m.M43 = z; return m; }
		public static Matrix CreateTranslation(Vector3 v) { return CreateTranslation(v.X, v.Y, v.Z); }
		public static Matrix CreateScale(float s) { Matrix m = Identity; m.M11 = m.M22 = m.M33 = s; return m; }

		public static Matrix CreateFromQuaternion(Quaternion q)
		{
			float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z, xy = q.X * q.Y, xz = q.X * q.Z, yz = q.Y * q.Z, xw = q.X * q.W, yw = q.Y * q.W, zw = q.Z * q.W;
			return new Matrix(1 - 2 * (yy + zz), 2 * (xy + zw), 2 * (xz - yw), 0, 2 * (xy - zw), 1 - 2 * (xx + zz), 2 * (yz + xw), 0,
				2 * (xz + yw), 2 * (yz - xw), 1 - 2 * (xx + yy), 0, 0, 0, 0, 1);
		}

		public static Matrix CreateLookAt(Vector3 position, Vector3 target, Vector3 up)
		{
			Vector3 z = Vector3.Normalize(position - target), x = Vector3.Normalize(Vector3.Cross(up, z)), y = Vector3.Cross(z, x);
			return new Matrix(x.X, y.X, z.X, 0, x.Y, y.Y, z.Y, 0, x.Z, y.Z, z.Z, 0,
				-Vector3.Dot(x, position), -Vector3.Dot(y, position), -Vector3.Dot(z, position), 1);
		}

		public static Matrix CreatePerspectiveFieldOfView(float fov, float aspect, float near, float far)
		{
			// This stub checks none of its arguments. XNA throws ArgumentOutOfRangeException when
			// fov is not strictly between 0 and π, when near or far is not positive, or when near
			// is not less than far.
			float ys = 1f / (float)Math.Tan(fov * 0.5f);
			return new Matrix(ys / aspect, 0, 0, 0, 0, ys, 0, 0, 0, 0, far / (near - far), -1, 0, 0, near * far / (near - far), 0);
		}

		public static Matrix CreateOrthographic(float width, float height, float near, float far)
		{
			return new Matrix(2f / width, 0, 0, 0, 0, 2f / height, 0, 0, 0, 0, 1f / (near - far), 0, 0, 0, near / (near - far), 1);
		}

		private float[] ToArray() { return new[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 }; }

		private static Matrix FromArray(float[] a)
		{
			return new Matrix(a[0], a[1], a[2], a[3], a[4], a[5], a[6], a[7], a[8], a[9], a[10], a[11], a[12], a[13], a[14], a[15]);
		}

		/// <summary>Inverse by Gauss-Jordan elimination with partial pivoting.</summary>
		public static Matrix Invert(Matrix matrix)
		{
			float[] a = matrix.ToArray(), r = Identity.ToArray();
			for (int c = 0; c < 4; c++)
			{
				int p = c;
				for (int i = c + 1; i < 4; i++)
					if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[p * 4 + c])) p = i;
				for (int k = 0; k < 4; k++)
				{
					float t = a[c * 4 + k]; a[c * 4 + k] = a[p * 4 + k]; a[p * 4 + k] = t;
					t = r[c * 4 + k]; r[c * 4 + k] = r[p * 4 + k]; r[p * 4 + k] = t;
				}
				float d = 1f / a[c * 4 + c];
				for (int k = 0; k < 4; k++) { a[c * 4 + k] *= d; r[c * 4 + k] *= d; }
				for (int i = 0; i < 4; i++)
				{
					float f = a[i * 4 + c];
					if (i == c || f == 0) continue;
					for (int k = 0; k < 4; k++) { a[i * 4 + k] -= f * a[c * 4 + k]; r[i * 4 + k] -= f * r[c * 4 + k]; }
				}
			}
			return FromArray(r);
		}

		public static Matrix operator *(Matrix x, Matrix y)
		{
			float[] a = x.ToArray(), b = y.ToArray(), r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r[i * 4 + j] = a[i * 4] * b[j] + a[i * 4 + 1] * b[4 + j] + a[i * 4 + 2] * b[8 + j] + a[i * 4 + 3] * b[12 + j];
			return FromArray(r);
		}
	}

	[Serializable]
	public struct Point
	{
		public int X, Y;

		public Point(int x, int y) { X = x; Y = y; }

		/// <summary>
		/// This Point defines no == or != operators and no Equals override, unlike XNA's Point, so
		/// two Points cannot be compared with == here.
		/// </summary>
		public static Point Zero { get { return new Point(); } }
	}

	[Serializable]
	public struct Rectangle
	{
		public int X, Y, Width, Height;

		public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

		public static Rectangle Empty { get { return new Rectangle(); } }
		public int Left { get { return X; } }
		public int Right { get { return X + Width; } }
		public int Top { get { return Y; } }
		public int Bottom { get { return Y + Height; } }

		public bool Contains(Point p) { return p.X >= X && p.X < Right && p.Y >= Y && p.Y < Bottom; }
		public void Offset(int dx, int dy) { X += dx; Y += dy; }

		public static bool operator ==(Rectangle a, Rectangle b) { return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height; }
		public static bool operator !=(Rectangle a, Rectangle b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rectangle && (Rectangle)o == this; }
		public override int GetHashCode() { return X ^ Y * 31 ^ Width * 961 ^ Height * 29791; }
	}

	public struct BoundingSphere
	{
		public Vector3 Center;
		public float Radius;

		public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }
	}

	public struct Ray
	{
		public Vector3 Position, Direction;

		public Ray(Vector3 position, Vector3 direction) { Position = position; Direction = direction; }

		/// <summary>Distance along the ray (in units of Direction) to the sphere, 0 from inside, null on a miss.</summary>
		public float? Intersects(BoundingSphere sphere)
		{
			Vector3 d = sphere.Center - Position;
			float r2 = sphere.Radius * sphere.Radius, dd = d.LengthSquared();
			if (dd <= r2)
				return 0f;
			float dl = Direction.LengthSquared(), b = Vector3.Dot(d, Direction) / dl;
			float disc = b * b - (dd - r2) / dl;
			if (b < 0 || disc < 0)
				return null;
			return b - (float)Math.Sqrt(disc);
		}
	}

	public static class MathHelper
	{
		public const float Pi = (float)Math.PI, TwoPi = Pi * 2, PiOver2 = Pi / 2, PiOver4 = Pi / 4;

		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		public static float SmoothStep(float a, float b, float t) { t = Clamp(t, 0f, 1f); return Lerp(a, b, t * t * (3 - 2 * t)); }
		public static float ToRadians(float deg) { return deg * (Pi / 180f); }
	}
}
