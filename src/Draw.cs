/*
 * Draws debug shapes in 2D through Debug.DrawLine and can fill a collider's outline as a mesh.
 * Most shapes pass their points through the shared static matrix mat, which starts as identity.
 * The overloads taking a transform set mat to that transform's position, rotation and scale, draw
 * a shape in its local space, then set it back to identity. Highlight triangulates a box or
 * polygon collider and draws it at once with a mesh, shader and material created on first use and
 * reused after.
 */
using System;
using UnityEngine;
using Fenvovia;
using Math = System.Math;


public static class Draw
{
	/// <summary>
	/// Shared state: any caller that replaces it must restore identity, or later shapes are drawn
	/// through the old transform.
	/// </summary>
	public static Matrix4x4 mat = Matrix4x4.identity;

	public static void Line(Vector2 point0_, Vector2 point1_, Color color_)
	{
		// Each Vector2 becomes a Vector3 with z of 0 before mat moves it.
		Debug.DrawLine(mat.MultiplyPoint3x4(point0_), mat.MultiplyPoint3x4(point1_), color_);
	}

	/// <summary>
	/// Points are given before mat; Line applies it to each dash, so it is not applied here as well.
	/// </summary>
	public static void LineDashed(Vector2 point0_, Vector2 point1_, float segment_size_, float blank_size_, Color color_)
	{
		float   temp_dist = 0f;
		float   total_dist = Vector2.Distance(point0_, point1_);
		Vector2 current_point = point0_;
		Vector2 dir = (point1_ - point0_).normalized;

		// Example: from (0,0) to (5,0) with segment 2 and blank 2 draws 0 to 2 and 4 to 5; the
		// last dash is cut to the 1 unit left. Equal points give zero length and draw nothing.
		while(temp_dist < total_dist)
		{
			float size = segment_size_;
			if(temp_dist + segment_size_ > total_dist)
			{
				size = total_dist - temp_dist;
			}

			Vector2 segment_point = current_point + (dir * size);

			Line(current_point, segment_point, color_);

			// The gap is skipped by moving past it, and distance is remeasured from the start; a
			// gap that runs past the end just stops the loop.
			current_point = segment_point + (dir * blank_size_);
			temp_dist     = Vector2.Distance(current_point, point0_);
		}
	}

	public static void Arrow(Vector2 point0_, Vector2 point1_, Color color_, float multiplier_ = .5f)
	{
		Vector2 p0  = mat.MultiplyPoint3x4(point0_);
		Vector2 p1  = mat.MultiplyPoint3x4(point1_);

		Vector2 c   = (p1 - p0).normalized;

		// The head is the shaft direction rotated by 150 and -150 through RotateVector2; since it
		// is built after mat is applied, multiplier_ is a world-space length.
		Vector2 c0  = c.RotateVector2( 150) * multiplier_;
		Vector2 c1  = c.RotateVector2(-150) * multiplier_;

		Debug.DrawLine(p0, p1, color_);
		Debug.DrawLine(p1, p1 + c0, color_);
		Debug.DrawLine(p1, p1 + c1, color_);
	}

	public static void Range(Vector2 point0_, Vector2 point1_, Color color_, float multiplier_ = .5f)
	{
		Vector2 p0  = mat.MultiplyPoint3x4(point0_);
		Vector2 p1  = mat.MultiplyPoint3x4(point1_);

		Vector2 c   = (p1 - p0).normalized;

		// Turning the direction by 90 and -90 puts a short cross tick at both ends, each half
		// multiplier_ long, like a measuring line.
		Vector2 c0  = c.RotateVector2( 90) * multiplier_;
		Vector2 c1  = c.RotateVector2(-90) * multiplier_;

		Debug.DrawLine(p0, p1, color_);
		Debug.DrawLine(p0, p0 + c0, color_);
		Debug.DrawLine(p0, p0 + c1, color_);

		Debug.DrawLine(p1, p1 + c0, color_);
		Debug.DrawLine(p1, p1 + c1, color_);
	}

	public static void Lines(Vector2 offset_, Vector2[] list_, Color color_)
	{
		// Fewer than two points draw nothing; n points draw n-1 connected segments, with no
		// closing edge back to the first.
		if(list_.Length < 2)  { return; }

		for(int i = 1; i < list_.Length; i++)
		{
			Line(offset_ + list_[i - 1], offset_ + list_[i], color_);
		}
	}

	public static void Box(Vector2 center_, Vector2 size_, Color color_)
	{
		// Edges run right, bottom, left, then top, each corner passing through mat so the box
		// follows its rotation and scale.
		Vector2 half_size = size_ * .5f;

		Debug.DrawLine(mat.MultiplyPoint3x4(center_ + new Vector2( half_size.x, half_size.y)), mat.MultiplyPoint3x4(center_ + new Vector2( half_size.x, -half_size.y)), color_);
		Debug.DrawLine(mat.MultiplyPoint3x4(center_ + new Vector2( half_size.x, -half_size.y)), mat.MultiplyPoint3x4(center_ + new Vector2(-half_size.x, -half_size.y)), color_);
		Debug.DrawLine(mat.MultiplyPoint3x4(center_ + new Vector2(-half_size.x, -half_size.y)), mat.MultiplyPoint3x4(center_ + new Vector2(-half_size.x,  half_size.y)), color_);
		Debug.DrawLine(mat.MultiplyPoint3x4(center_ + new Vector2(-half_size.x,  half_size.y)), mat.MultiplyPoint3x4(center_ + new Vector2( half_size.x,  half_size.y)), color_);
	}

	public static void BoxDashed(Vector2 center_, Vector2 size_, Color color_, float segment_size_ = .5f, float spacing_ = .5f)
	{
		// Corners go to LineDashed untransformed, because Line applies mat to each dash.
		Vector2 half_size = size_ * .5f;

		LineDashed(center_ + new Vector2( half_size.x, half_size.y), center_ + new Vector2( half_size.x, -half_size.y), segment_size_, spacing_, color_);
		LineDashed(center_ + new Vector2( half_size.x, -half_size.y), center_ + new Vector2(-half_size.x, -half_size.y), segment_size_, spacing_, color_);
		LineDashed(center_ + new Vector2(-half_size.x, -half_size.y), center_ + new Vector2(-half_size.x,  half_size.y), segment_size_, spacing_, color_);
		LineDashed(center_ + new Vector2(-half_size.x,  half_size.y), center_ + new Vector2( half_size.x,  half_size.y), segment_size_, spacing_, color_);
	}

	public static void Circle(Vector2 center_, float radius_, Color color_, float segments_ = 16)
	{
		// With 16 segments the step is 2π/16. The first pass draws a zero-length line from the
		// start to itself, the next 15 passes draw chords, and the line after the loop closes the
		// ring at angle 2π, giving 16 visible chords.
		float   step  = (2.0f * (float)Math.PI) / segments_;
		float   cur   = 0f;
	
		Vector2 temp0 = Vector2.zero;
		Vector2 temp1 = center_ + new Vector2((float)Math.Cos(cur) * radius_, (float)Math.Sin(cur) * radius_);

		for(int i = 0; i < segments_; ++i)
		{
			temp0 = center_ + new Vector2((float)Math.Cos(cur) * radius_, (float)Math.Sin(cur) * radius_);
			Debug.DrawLine(mat.MultiplyPoint3x4(temp1), mat.MultiplyPoint3x4(temp0), color_);
		
			cur  += step;
			temp1 = temp0;
		}
	
		temp0 = center_ + new Vector2((float)Math.Cos(cur) * radius_, (float)Math.Sin(cur) * radius_);
		Debug.DrawLine(mat.MultiplyPoint3x4(temp1), mat.MultiplyPoint3x4(temp0), color_);
	}

	public static void Ellipse(Vector2 center_, Vector2 radius_, Color color_, float segments_ = 16)
	{
		// Same stepping as Circle, with the x and y radii along the local axes before mat is
		// applied.
		float   step  = (2.0f * (float)Math.PI) / segments_;
		float   cur   = 0f;
	
		Vector2 temp0 = Vector2.zero;
		Vector2 temp1 = center_ + new Vector2((float)Math.Cos(cur) * radius_.x, (float)Math.Sin(cur) * radius_.y);

		for(int i = 0; i < segments_; ++i)
		{
			temp0 = center_ + new Vector2((float)Math.Cos(cur) * radius_.x, (float)Math.Sin(cur) * radius_.y);
			Debug.DrawLine(mat.MultiplyPoint3x4(temp1), mat.MultiplyPoint3x4(temp0), color_);
		
			cur  += step;
			temp1 = temp0;
		}
	
		temp0 = center_ + new Vector2((float)Math.Cos(cur) * radius_.x, (float)Math.Sin(cur) * radius_.y);
		Debug.DrawLine(mat.MultiplyPoint3x4(temp1), mat.MultiplyPoint3x4(temp0), color_);
	}

	public static void Cross(Vector2 center_, float size_, Color color_)
	{
		float hs = size_ * .5f;
		// Only the centre goes through mat; the arms stay axis-aligned and unscaled in world
		// space.
		Vector2 center = mat.MultiplyPoint3x4(center_);

		Debug.DrawLine(center - new Vector2(hs, 0), center + new Vector2(hs, 0), color_);
		Debug.DrawLine(center - new Vector2(0, hs), center + new Vector2(0, hs), color_);
	}

	public static void Vec2Array(Vector2[] path_, Transform transform_, Color color_)
	{
		// Path points are taken as local to transform_.
		mat = Matrix4x4.TRS(transform_.position, transform_.rotation, transform_.localScale);

		Lines(Vector2.zero, path_, color_);

		mat = Matrix4x4.identity;
	}


	public static void Bounds(Bounds bounds_, Transform transform_, Color color_)
	{
		mat = Matrix4x4.TRS(transform_.position, transform_.rotation, transform_.localScale);
		// This overload uses only the size and centres the box on the transform's origin;
		// bounds_.center is not read.
		Box(Vector2.zero, bounds_.size, color_);
		mat = Matrix4x4.identity;
	}

	public static void Bounds(Bounds bounds_, Color color_)
	{
		Box(bounds_.center, bounds_.size, color_);
	}

	public static void BoundsDashed(Bounds bounds_, Color color_, float segment_size_ = .5f, float spacing_ = .5f)
	{
		BoxDashed(bounds_.center, bounds_.size, color_, segment_size_, spacing_);
	}

	public static void Rect(Rect rect_, Transform transform_, Color color_)
	{
		mat = Matrix4x4.TRS(transform_.position, transform_.rotation, transform_.localScale);
		// The rect's position is not read; only its size is drawn, centred on the transform's
		// origin.
		Box(Vector2.zero, rect_.size, color_);
		mat = Matrix4x4.identity;
	}


	public static void Point(Vector2 point_, float size_ = .5f)  { Point(point_, Color.white, size_); }
	public static void Point(Vector2 point_, Color color_, float size_ = .5f)
	{
		// With an identity mat the circle's radius equals the arm half-length, so it passes
		// through the ends of the cross.
		float hs = size_ * .5f;

		Circle(point_, hs, color_, 16);
		Cross (point_, size_, color_);
	}

	public static void Highlight(Collider2D collider_, Transform transform_, Color color_)
	{
		if(collider_ == null)
		{
			return;
		}

		// SetPass(0) activates the material for the immediate draw below, so the colour has to be
		// set before it.
		Material material = _GetMaterial();
		material.SetColor("_Color", color_);
		material.SetPass(0);
		
		// The collider offset goes through the full transform to place the mesh, but the mesh
		// itself gets only position and rotation, so the fill is drawn at the collider's unscaled
		// size.
		Vector3 position = transform_.TransformPoint(collider_.offset);
		// Exact type checks: subclasses and other collider kinds, such as circles, draw nothing.
		if(collider_.GetType() == typeof(PolygonCollider2D))
		{
			PolygonCollider2D pc = (collider_ as PolygonCollider2D);
			if(pc.pathCount > 0)
			{			
				// Only the first path is filled; any further paths are not drawn.
				Vector2[] points = pc.GetPath(0);
				
				_DrawMesh(points, position, transform_.rotation);
			}
		}
		else if(collider_.GetType() == typeof(BoxCollider2D))
		{
			Vector2 size = (collider_ as BoxCollider2D).size * .5f;
			

			// Corners are listed counterclockwise around the origin, since the offset is already
			// in position.
			Vector2[] points = new Vector2[] { new Vector2(-size.x, -size.y), 
											   new Vector2( size.x, -size.y), 
											   new Vector2( size.x,  size.y), 
											   new Vector2(-size.x,  size.y) };
				
			_DrawMesh(points, position, transform_.rotation);
		}	
	}

	#region private functions
	private static Mesh     m_Mesh;
	private static Shader   m_Shader;
	private static Material m_Material;

	private static void _DrawMesh(Vector2[] polyline_, Vector3 position_, Quaternion rotation_)
	{
		// Fewer than three points cannot form a triangle, so nothing is drawn.
		if(polyline_ == null || polyline_.Length < 3)  { return; }

		Triangulator tl = new Triangulator(polyline_);

		Vector3[] verts = new Vector3[polyline_.Length];

		for(int i = 0; i < verts.Length; i++)
		{

			verts[i].x = polyline_[i].x;
			verts[i].y = polyline_[i].y;
			verts[i].z = 0;
		}

		// A single mesh is reused for all highlights and rebuilt on each call.
		var mesh = _GetMesh();
		mesh.Clear();
		mesh.vertices  = verts;
		mesh.triangles = tl.Triangulate();
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();

		Graphics.DrawMeshNow(mesh, position_, rotation_);
	}


	private static Mesh _GetMesh()
	{
		if(m_Mesh == null)
		{
			m_Mesh          = new Mesh();
			// DontSave keeps this helper mesh out of saved scenes.
			m_Mesh.hideFlags = HideFlags.DontSave;
		}

		return m_Mesh;
	}

	private static Shader _GetShader()
	{
		if(m_Shader == null)
		{
			m_Shader           = Shader.Find("Hidden/DebugHighlight");
			m_Shader.hideFlags = HideFlags.DontSave;
		}

		return m_Shader;
	}

	private static Material _GetMaterial()
	{
		if(m_Material == null)
		{
			m_Material           = new Material(_GetShader());
			// HideAndDontSave keeps the material out of the hierarchy and out of saved scenes.
			m_Material.hideFlags = HideFlags.HideAndDontSave;
		}

		return m_Material;
	}

	#endregion
}
