// Stand-in for Unity's vector and rotation types (UnityEngine.Vector2, Vector3, Quaternion).
// Unity is not on this machine; these lean on System.Numerics and keep Unity's member names.
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float magnitude => System.MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : default;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => System.MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : default;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * System.Math.Clamp(t, 0f, 1f);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float m = d.magnitude;
            return m <= maxDistanceDelta || m == 0 ? target : current + d / m * maxDistanceDelta;
        }

        internal N.Vector3 N => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        /// <summary>Rotates z degrees about Z, then x about X, then y about Y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const float r = System.MathF.PI / 180;
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * r, x * r, z * r));
        }

        /// <summary>The rotation that turns +Z toward forward, keeping Y up; identity for a zero vector.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.magnitude < 1e-5f) return identity;
            Vector3 f = forward.normalized;
            return new Quaternion(N.Quaternion.CreateFromYawPitchRoll(System.MathF.Atan2(f.x, f.z), -System.MathF.Asin(f.y), 0));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.q, b.q, System.Math.Clamp(t, 0f, 1f)));

        public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));

        public static float Angle(Quaternion a, Quaternion b)
        {
            // Unity's Quaternion.Angle returns exactly 0 when the dot product is within a small
            // epsilon of 1; this stub has no such snap, so two nearly equal rotations give a small
            // nonzero angle here.
            float d = System.MathF.Min(System.MathF.Abs(N.Quaternion.Dot(a.q, b.q)), 1f);
            return 2 * System.MathF.Acos(d) * 180 / System.MathF.PI;
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            float angle = Angle(from, to);
            return angle == 0 ? to : new Quaternion(N.Quaternion.Slerp(from.q, to.q, System.MathF.Min(1f, maxDegreesDelta / angle)));
        }

        /// <summary>
        /// This stub normalizes the product; Unity's quaternion multiplication returns the raw
        /// product without normalizing.
        /// </summary>
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(N.Quaternion.Normalize(a.q * b.q));
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.N, a.q));
    }
}
