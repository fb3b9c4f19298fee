/*
 * Grid cell coordinate with equality on both fields, so cells compare, subtract and hash by their
 * position.
 */
using System;

/// <summary>
/// 戰場格子座標 (x 欄, y 列)
/// </summary>
[Serializable]
public struct GridPos
{
    public int x;
    public int y;

    /// <summary>
    /// 不存在的位置，用來表示沒有目標格子
    /// </summary>
    public static readonly GridPos Null = new GridPos(int.MinValue, int.MinValue);

    public GridPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static bool operator ==(GridPos a, GridPos b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(GridPos a, GridPos b)
    {
        return !(a == b);
    }

    /// <summary>
    /// 兩格的位移，例如 (2,3) - (5,3) = (-3,0)
    /// </summary>
    public static GridPos operator -(GridPos a, GridPos b)
    {
        return new GridPos(a.x - b.x, a.y - b.y);
    }

    public override bool Equals(object obj)
    {
        // Any other type gives false before the cast is tried.
        return obj is GridPos && this == (GridPos)obj;
    }

    public override int GetHashCode()
    {
        // Scaling x by 397 before the XOR keeps mirrored cells apart: (1,2) hashes to 397^2=399
        // and (2,1) to 794^1=795.
        return (x * 397) ^ y;
    }
}
