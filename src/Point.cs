using UnityEngine;
using System;

/// <summary>
/// A cell on the game grid: x is the column, y the row (rows grow downward).
/// </summary>
public struct Point : IEquatable<Point>
{
	public int x;
	public int y;

	public Point(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static Point zero
	{
		get { return new Point(0, 0); }
	}

	public static Point operator +(Point a, Point b)
	{
		return new Point(a.x + b.x, a.y + b.y);
	}

	public static Point operator -(Point a, Point b)
	{
		return new Point(a.x - b.x, a.y - b.y);
	}

	public static bool operator ==(Point a, Point b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Point a, Point b)
	{
		return !(a == b);
	}

	public bool Equals(Point other)
	{
		return this == other;
	}

	public override bool Equals(object obj)
	{
		return obj is Point && this == (Point)obj;
	}

	public override int GetHashCode()
	{
		return (x * 397) ^ y;
	}

	public static implicit operator Vector2(Point p)
	{
		return new Vector2(p.x, p.y);
	}
}

/// <summary>
/// One step on the grid. Rows grow downward, so up is -y.
/// </summary>
public static class GridDirection
{
	public static readonly Point up = new Point(0, -1);
	public static readonly Point down = new Point(0, 1);
	public static readonly Point left = new Point(-1, 0);
	public static readonly Point right = new Point(1, 0);
}
