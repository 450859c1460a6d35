using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Splits a simple polygon (no holes, edges do not cross) into triangles by ear clipping. The
/// points may go either way round; n points give n-2 triangles.
/// </summary>
public class Triangulator
{
	private Vector2[] _points;

	public Triangulator(Vector2[] points_)
	{
		_points = points_;
	}

	/// <summary>
	/// Indices into the points, three per triangle, each triangle wound clockwise (Unity's front
	/// face). Fewer than three points give none.
	/// </summary>
	public int[] Triangulate()
	{
		List<int> indices = new List<int>();

		int count = _points == null ? 0 : _points.Length;
		if(count < 3)  { return indices.ToArray(); }

		// The working polygon is kept counterclockwise, so a convex corner turns left.
		List<int> polygon = new List<int>(count);
		bool      ccw     = _SignedArea() >= 0f;
		for(int i = 0; i < count; ++i)
		{
			polygon.Add(ccw ? i : count - 1 - i);
		}

		while(polygon.Count > 3)
		{
			int ear = _FindEar(polygon);
			if(ear < 0)
			{
				// Only a polygon that is not simple has no ear left; what is left is not filled.
				break;
			}

			int n = polygon.Count;
			int prev = polygon[(ear + n - 1) % n];
			int curr = polygon[ear];
			int next = polygon[(ear + 1) % n];

			_AddTriangle(indices, prev, curr, next);
			polygon.RemoveAt(ear);
		}

		if(polygon.Count == 3)
		{
			_AddTriangle(indices, polygon[0], polygon[1], polygon[2]);
		}

		return indices.ToArray();
	}

	#region private functions
	private static void _AddTriangle(List<int> indices_, int a_, int b_, int c_)
	{
		// a, b, c run counterclockwise; they are stored the other way round.
		indices_.Add(c_);
		indices_.Add(b_);
		indices_.Add(a_);
	}

	/// <summary>
	/// Position in polygon_ of a corner that can be cut off: convex, with no other corner inside
	/// or on its triangle. Failing that, a straight corner (three points on a line), whose cut adds
	/// an empty triangle. -1 when there is neither.
	/// </summary>
	private int _FindEar(List<int> polygon_)
	{
		int n        = polygon_.Count;
		int straight = -1;

		for(int i = 0; i < n; ++i)
		{
			Vector2 a = _points[polygon_[(i + n - 1) % n]];
			Vector2 b = _points[polygon_[i]];
			Vector2 c = _points[polygon_[(i + 1) % n]];

			float turn = _Cross(b - a, c - b);
			if(turn == 0f)
			{
				if(straight < 0)  { straight = i; }
				continue;
			}

			if(turn < 0f)  { continue; }

			bool empty = true;
			for(int j = 0; j < n && empty; ++j)
			{
				// The triangle's own corners are skipped by position in the polygon.
				if(j == i || j == (i + n - 1) % n || j == (i + 1) % n)  { continue; }

				empty = !_InTriangle(_points[polygon_[j]], a, b, c);
			}

			if(empty)  { return i; }
		}

		return straight;
	}

	/// <summary>
	/// Twice the signed area (shoelace); positive when the points go counterclockwise.
	/// </summary>
	private float _SignedArea()
	{
		float   area = 0f;
		Vector2 p    = _points[_points.Length - 1];

		for(int i = 0; i < _points.Length; ++i)
		{
			Vector2 q = _points[i];
			area += p.x * q.y - q.x * p.y;
			p = q;
		}

		return area;
	}

	private static float _Cross(Vector2 u_, Vector2 v_)
	{
		return u_.x * v_.y - u_.y * v_.x;
	}

	/// <summary>
	/// Inside or on the edge of the counterclockwise triangle a, b, c.
	/// </summary>
	private static bool _InTriangle(Vector2 p_, Vector2 a_, Vector2 b_, Vector2 c_)
	{
		return _Cross(b_ - a_, p_ - a_) >= 0f &&
		       _Cross(c_ - b_, p_ - b_) >= 0f &&
		       _Cross(a_ - c_, p_ - c_) >= 0f;
	}
	#endregion
}
