// Stand-in for UnityEngine's math types (Vector2, Vector3, Quaternion, Matrix4x4, Mathf, Color, Color32, Rect, Bounds); plain implementations, not Unity's code.
using System;
using static System.FormattableString;
using static UnityEngine.Mathf;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static readonly Vector2 zero = new(0, 0);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public override string ToString() => Invariant($"({x:F2}, {y:F2})");
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static readonly Vector3 zero = new(0, 0), one = new(1, 1, 1), up = new(0, 1), down = new(0, -1),
            forward = new(0, 0, 1), right = new(1, 0);
        internal N.Vector3 n => new(x, y, z);
        internal static Vector3 V(N.Vector3 v) => new(v.X, v.Y, v.Z);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude < 1e-5f ? zero : this / magnitude;
        public void Normalize() => this = normalized;
        public static Vector3 operator +(Vector3 a, Vector3 b) => V(a.n + b.n);
        public static Vector3 operator -(Vector3 a, Vector3 b) => V(a.n - b.n);
        public static Vector3 operator -(Vector3 a) => V(-a.n);
        public static Vector3 operator *(Vector3 a, float d) => V(a.n * d);
        public static Vector3 operator /(Vector3 a, float d) => V(a.n / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
        public static Vector3 Cross(Vector3 a, Vector3 b) => V(N.Vector3.Cross(a.n, b.n));
        public static Vector3 Min(Vector3 a, Vector3 b) => V(N.Vector3.Min(a.n, b.n));
        public static Vector3 Max(Vector3 a, Vector3 b) => V(N.Vector3.Max(a.n, b.n));
        public static Vector3 Project(Vector3 v, Vector3 n) => n.sqrMagnitude < Epsilon ? zero : n * (Dot(v, n) / n.sqrMagnitude);
        public static Vector3 ProjectOnPlane(Vector3 v, Vector3 n) => v - Project(v, n);
        public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
        public static Vector3 MoveTowards(Vector3 a, Vector3 b, float d) => (b - a).magnitude <= d ? b : a + (b - a).normalized * d;
        public static float Angle(Vector3 a, Vector3 b) => a.sqrMagnitude * b.sqrMagnitude < 1e-30f ? 0
            : Acos(Clamp(Dot(a, b) / Sqrt(a.sqrMagnitude * b.sqrMagnitude), -1, 1)) * Rad2Deg;
        public static float SignedAngle(Vector3 a, Vector3 b, Vector3 axis) => Angle(a, b) * Sign(Dot(axis, Cross(a, b)));
        public override string ToString() => Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        internal N.Quaternion n => new(x, y, z, w);
        static Quaternion Q(N.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
        public static readonly Quaternion identity = new(0, 0, 0, 1);
        public static Quaternion AngleAxis(float angle, Vector3 axis) => Q(N.Quaternion.CreateFromAxisAngle(axis.normalized.n, angle * Deg2Rad));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        public static Quaternion Inverse(Quaternion q) => Q(N.Quaternion.Inverse(q.n));
        public static Quaternion operator *(Quaternion a, Quaternion b) => Q(a.n * b.n);
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.V(N.Vector3.Transform(v.n, q.n));

        public Vector3 eulerAngles
        {
            get
            {
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), cx = Sqrt(m10 * m10 + m11 * m11);
                bool g = cx < 1e-3f; // gimbal: pitch ~ +-90, fold roll into yaw
                return new(Deg(Atan2(2 * (w * x - y * z), cx)),
                    Deg(g ? Atan2(2 * (w * y - x * z), 1 - 2 * (y * y + z * z)) : Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    g ? 0 : Deg(Atan2(m10, m11)));
            }
            set => this = Euler(value);
        }

        static float Deg(float r) => (r * Rad2Deg % 360 + 360) % 360;
        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = forward.normalized;
            // A zero forward vector gives identity silently in this stub, whereas Unity also logs
            // that the look rotation viewing vector is zero.
            if (f.sqrMagnitude == 0) return identity;
            var r = Vector3.Cross(up, f).normalized;
            if (r.sqrMagnitude == 0) r = Vector3.ProjectOnPlane(Abs(f.x) < 0.9f ? Vector3.right : Vector3.forward, f).normalized;
            var u = Vector3.Cross(f, r);
            return Q(N.Quaternion.CreateFromRotationMatrix(new(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1)));
        }
    }

    // Holds the transpose of Unity's column-vector matrix, so System.Numerics' row-vector math applies directly.
    public struct Matrix4x4
    {
        N.Matrix4x4 n;
        Matrix4x4(N.Matrix4x4 n) => this.n = n;
        public float this[int row, int col] { get => n[col, row]; set => n[col, row] = value; }
        public Matrix4x4 inverse => N.Matrix4x4.Invert(n, out var i) ? new(i) : default;
        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new(b.n * a.n);
        public static Matrix4x4 Scale(Vector3 s) => new(N.Matrix4x4.CreateScale(s.n));
        public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s) =>
            new(N.Matrix4x4.CreateScale(s.n) * N.Matrix4x4.CreateFromQuaternion(q.n) * N.Matrix4x4.CreateTranslation(p.n));

        public static Matrix4x4 Perspective(float fov, float aspect, float near, float far)
        {
            float f = 1 / Tan(fov * Deg2Rad / 2), d = near - far;
            var m = new Matrix4x4();
            m[0, 0] = f / aspect; m[1, 1] = f; m[2, 2] = (far + near) / d; m[2, 3] = 2 * far * near / d; m[3, 2] = -1;
            return m;
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Epsilon = float.Epsilon, Infinity = float.PositiveInfinity;
        public static float Sin(float f) => MathF.Sin(f);
        public static float Tan(float f) => MathF.Tan(f);
        public static float Acos(float f) => MathF.Acos(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Pow(float f, float p) => MathF.Pow(f, p);
        public static float Abs(float f) => MathF.Abs(f);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float MoveTowards(float a, float b, float d) => Abs(b - a) <= d ? b : a + Sign(b - a) * d;
        public static float Floor(float f) => MathF.Floor(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static readonly Color red = new(1, 0, 0), green = new(0, 1, 0), blue = new(0, 0, 1),
            white = new(1, 1, 1), clear = new(0, 0, 0, 0);
        public override string ToString() => Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color32(Color c) => new(B(c.r), B(c.g), B(c.b), B(c.a));
        static byte B(float f) => (byte)MathF.Round(Clamp01(f) * 255);
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Contains(Vector3 p) => ClosestPoint(p).Equals(p);
        /// <summary>
        /// Boxes that only touch on a face do not count as intersecting here, since every test is
        /// strict; Unity's Bounds.Intersects uses inclusive comparisons, so touching boxes
        /// intersect there.
        /// </summary>
        public bool Intersects(Bounds o) => min.x < o.max.x && max.x > o.min.x && min.y < o.max.y && max.y > o.min.y && min.z < o.max.z && max.z > o.min.z;
        public Vector3 ClosestPoint(Vector3 p) => Vector3.Min(Vector3.Max(p, min), max);
        public float SqrDistance(Vector3 p) => (ClosestPoint(p) - p).sqrMagnitude;

        public bool IntersectRay(Vector3 origin, Vector3 direction, out float distance)
        {
            Vector3 d = direction.normalized, lo = min - origin, hi = max - origin;
            float t0 = 0, t1 = Infinity;
            foreach (var (l, h, s) in new[] { (lo.x, hi.x, d.x), (lo.y, hi.y, d.y), (lo.z, hi.z, d.z) })
            {
                if (s != 0) { t0 = Max(t0, Min(l / s, h / s)); t1 = Min(t1, Max(l / s, h / s)); }
                else if (l > 0 || h < 0) t1 = -1; // parallel to this slab and outside it
            }
            distance = t0 <= t1 ? t0 : 0;
            return t0 <= t1;
        }
    }
}
