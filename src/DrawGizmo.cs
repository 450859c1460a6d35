using UnityEngine;


/// <summary>
/// Gizmo counterpart of Draw: the same shapes drawn with Gizmos.DrawLine, for OnDrawGizmos.
/// </summary>
public static class DrawGizmo
{
	/// <summary>
	/// Segments per full turn of an arc.
	/// </summary>
	private const int ARC_SEGMENTS = 32;

	public static void Circle(Vector2 center_, float radius_, Color color_, int segments_)
	{
		_Arc(center_, radius_, 0f, 2f * Mathf.PI, color_, segments_);
	}

	/// <summary>
	/// Arc from angle from_ to angle to_, in radians counterclockwise from +x; 0 to 2π is the
	/// whole circle.
	/// </summary>
	public static void Circle(Vector2 center_, float radius_, float from_, float to_, Color color_)
	{
		float turns    = Mathf.Abs(to_ - from_) / (2f * Mathf.PI);
		int   segments = Mathf.Max(1, Mathf.CeilToInt(turns * ARC_SEGMENTS));

		_Arc(center_, radius_, from_, to_, color_, segments);
	}

	/// <summary>
	/// Same mark as Draw.Point: a circle of diameter size_ with a cross through it.
	/// </summary>
	public static void Point(Vector2 point_, float size_, Color color_)
	{
		float hs = size_ * .5f;

		Circle(point_, hs, color_, 16);

		Gizmos.color = color_;
		Gizmos.DrawLine(point_ - new Vector2(hs, 0), point_ + new Vector2(hs, 0));
		Gizmos.DrawLine(point_ - new Vector2(0, hs), point_ + new Vector2(0, hs));
	}

	#region private functions
	private static void _Arc(Vector2 center_, float radius_, float from_, float to_, Color color_, int segments_)
	{
		if(segments_ < 1)  { return; }

		float   step  = (to_ - from_) / segments_;
		Vector2 temp1 = center_ + new Vector2(Mathf.Cos(from_), Mathf.Sin(from_)) * radius_;

		Gizmos.color = color_;

		for(int i = 1; i <= segments_; ++i)
		{
			float   cur   = from_ + step * i;
			Vector2 temp0 = center_ + new Vector2(Mathf.Cos(cur), Mathf.Sin(cur)) * radius_;

			Gizmos.DrawLine(temp1, temp0);

			temp1 = temp0;
		}
	}
	#endregion
}
