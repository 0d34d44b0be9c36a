// Stand-in for Unity.Mathematics (Unity package): int3, the 3-component int vector.
using System;

namespace Unity.Mathematics
{
    [Serializable]
    public struct int3 : IEquatable<int3>
    {
        public int x;
        public int y;
        public int z;

        public int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }

        public static int3 operator +(int3 a, int3 b) { return new int3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public bool Equals(int3 other) { return x == other.x && y == other.y && z == other.z; }
        public override bool Equals(object o) { return o is int3 v && Equals(v); }
        /// <summary>
        /// HashCode.Combine is seeded per process, so hashes change between runs, unlike Unity's
        /// fixed int3 hash.
        /// </summary>
        public override int GetHashCode() { return HashCode.Combine(x, y, z); }
        public override string ToString() { return "int3(" + x + ", " + y + ", " + z + ")"; }
    }
}
