using System;
using UnityEngine;

/// <summary>
/// An integer cell position or direction on the stage grid.
/// </summary>
[Serializable]
public struct Int3
{
    public int x;
    public int y;
    public int z;

    public Int3(int x, int y, int z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// Rounds each component to the nearest cell, so a drag of 1.9 cells gives 2.
    /// </summary>
    public Int3(Vector3 v)
    {
        x = Mathf.RoundToInt(v.x);
        y = Mathf.RoundToInt(v.y);
        z = Mathf.RoundToInt(v.z);
    }

    /// <summary>
    /// Another name for x, used where the first component is an index rather than a position.
    /// </summary>
    public int i { get { return x; } }

    public static Int3 Zero { get { return new Int3(0, 0, 0); } }
    public static Int3 One { get { return new Int3(1, 1, 1); } }

    public static Int3 Min(Int3 a, Int3 b)
    {
        return new Int3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    }

    public static int Dot(Int3 a, Int3 b)
    {
        return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public Vector3 ToVec3()
    {
        return new Vector3(x, y, z);
    }

    public static Int3 operator +(Int3 a, Int3 b)
    {
        return new Int3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Int3 operator -(Int3 a, Int3 b)
    {
        return new Int3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Int3 operator -(Int3 a)
    {
        return new Int3(-a.x, -a.y, -a.z);
    }

    public static Int3 operator *(Int3 a, int d)
    {
        return new Int3(a.x * d, a.y * d, a.z * d);
    }

    public static Int3 operator *(int d, Int3 a)
    {
        return new Int3(a.x * d, a.y * d, a.z * d);
    }

    public static bool operator ==(Int3 a, Int3 b)
    {
        return a.x == b.x && a.y == b.y && a.z == b.z;
    }

    public static bool operator !=(Int3 a, Int3 b)
    {
        return !(a == b);
    }

    public override bool Equals(object o)
    {
        return o is Int3 && this == (Int3)o;
    }

    public override int GetHashCode()
    {
        return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791);
    }

    public override string ToString()
    {
        return string.Format("({0}, {1}, {2})", x, y, z);
    }
}
