/*
 * Checks the shared helpers one by one: logging to the console and an optional file, the math and
 * geometry routines, Chronos time scaling, flag-state tracking, random ranges, particle cleanup,
 * the rotator, the scriptable singleton, attribute settings and debug drawing. Drawing checks
 * clear the captured Debug, Gizmos or Graphics buffers, call the draw routine, then measure the
 * recorded endpoints or triangles. The small local helpers V, Near, On, Cross, Ends and Drawn turn
 * those buffers into vectors that can be compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Fenvovia;
using UnityEngine;
using Xunit;
using static Xunit.Assert;
using static Fenvovia.Geometry;
using M = System.Math;

public class HelperTests : World
{
    [Flags] public enum F { A = 1, B = 2, C = 4 }
    public class Catalogue : ScriptableSingleton<Catalogue> { }
    static Vector2 V(float x_, float y_) => new Vector2(x_, y_);
    static void Near(Vector2 e_, Vector2 a_) => True((e_ - a_).magnitude < 1e-3f);
    /// <summary>
    /// Every point must lie r_ from c_, to three decimal places.
    /// </summary>
    static void On(IEnumerable<Vector2> p_, Vector2 c_, float r_) => All(p_, x_ => Equal(r_, (x_ - c_).magnitude, 3));
    /// <summary>
    /// Twice the signed area of a triangle. It is positive for counter-clockwise vertices.
    /// </summary>
    static float Cross(Vector2 a_, Vector2 b_, Vector2 c_) => (b_.x - a_.x) * (c_.y - a_.y) - (b_.y - a_.y) * (c_.x - a_.x);
    static Vector2[] Ends(IEnumerable<DrawnLine> l_) => l_.SelectMany(x_ => new[] { (Vector2)x_.start, (Vector2)x_.end }).ToArray();
    static Vector2[] Drawn(Action draw_) { Debug.drawnLines.Clear(); draw_(); return Ends(Debug.drawnLines); }

    [Fact]
    public void DLogsColouredParamsErrorsAndLogFile()
    {
        var types = new List<LogType>();
        Action<string, string, LogType> log = (m_, s_, t_) => types.Add(t_);
        Application.logMessageReceived += log;
        var path = Application.dataPath + "/../dofs_log.txt";
        File.Delete(path);
        // The LogInfo call passed false emits nothing; only four messages reach
        // logMessageReceived.
        D.Log("msg", 1, null); D.LogError("bad"); D.LogInfo(false, "quiet");
        Run(61);
        D.OUTPUT_LOGFILE = true;
        try { D.LogInfo("file", 7, "x"); D.LogWarning("more"); }
        finally { D.OUTPUT_LOGFILE = false; Application.logMessageReceived -= log; }
        // After 61 frames the timestamp reads one second. Each file entry ends with a blank line,
        // and parameters are joined with no separator.
        Equal("[00:00:01] file7x\n\n[00:00:01] more\n\n", File.ReadAllText(path));
        File.Delete(path);
        Equal("<color=green>msg</color> <color=grey>|</color> <color=blue>1</color> <color=grey>|</color> <color=teal>null</color>,<color=red>bad</color>", logs[0] + "," + logs[1]);
        // LogWarning arrives as LogType.Log, not Warning.
        Equal(new[] { LogType.Log, LogType.Error, LogType.Log, LogType.Log }, types);
    }

    [Fact]
    public void MathGeometryAndTimeHelpers()
    {
        // A positive angle turns counter-clockwise, so (0,2) rotated by 90 becomes (-2,0).
        Near(V(-2, 0), V(0, 2).RotateVector2(90));
        // Remap maps 5 from 0..10 onto 100..200, giving 150.
        True(AngleFromVector(V(-1, 1)) == 135 && Fenvovia.Math.Remap(5, 0, 10, 100, 200) == 150);
        var circle = GraphicUtils.CirclePoints(Matrix4x4.TRS(new Vector3(1, 1, 0), Quaternion.identity, Vector3.one), V(0, 0), 2);
        On(circle, V(1, 1), 2);
        // 18 points with the last repeating the first, so the circle closes. The matrix moves its
        // centre to (1,1).
        True(circle.Count == 18 && circle[0] == circle[17]);
        Run(1, 0.25f);
        // Setting the same scale twice keeps previousTimeScale at 1 rather than 0.5.
        Chronos.timeScale = 0.5f; Chronos.timeScale = 0.5f;
        Equal(new[] { 0.25f, 0.5f, 1f, 60 }, new[] { Chronos.deltaTime, Chronos.timeScale, Chronos.previousTimeScale, Chronos.targetFps });
        Application.isPlaying = false; Application.targetFrameRate = 30;
        // Outside play mode, timeScale reads 1 and fixedDeltaTime follows targetFrameRate: 1/30.
        True(Chronos.timeScale == 1 && Chronos.fixedDeltaTime == 1f / 30);
    }

    [Fact]
    public void SegmentIntersectionAndLiangBarsky()
    {
        Vector2 p = default, a = default, b = default;
        // The diagonals of the 2x2 square cross at (1,1).
        True(SegmentIntersection2D(V(0, 0), V(2, 2), V(0, 2), V(2, 0), ref p)); Near(V(1, 1), p);
        True(SegmentIntersection2D(V(1, -1), V(1, 1), V(0, 0), V(2, 0), ref p)); Near(V(1, 0), p);
        // Segments that fall short of each other, and parallel segments, return false.
        False(SegmentIntersection2D(V(0, 0), V(1, 1), V(0, 4), V(4, 0), ref p) || SegmentIntersection2D(V(0, 0), V(2, 0), V(0, 1), V(2, 1), ref p));
        True(SegmentContainsPoint(V(0, 0), V(7, 7), V(1, 1)) && !SegmentContainsPoint(V(0, 0), V(7, 7), V(1, 1.1f)));
        var box = new Bounds(Vector3.zero, new Vector3(2, 2, 0));
        // The box spans -1..1 on both axes, so the diagonal from (-2,-2) is clipped to its
        // corners.
        True(LiangBarsky(box, V(-2, -2), V(2, 2), ref a, ref b)); Near(V(-1, -1), a); Near(V(1, 1), b);
        // A segment that ends inside the box keeps its own end point, (0.5,0.5).
        True(LiangBarsky(box, V(-0.5f, 0), V(0.5f, 0.5f), ref a, ref b)); Near(V(0.5f, 0.5f), b);
        True(LiangBarsky(box, V(-2, 0), V(2, 0), ref a, ref b)); Near(V(-1, 0), a); Near(V(1, 0), b);
        // Lines above the box, past its corner, and below it all miss.
        False(LiangBarsky(box, V(-3, 2), V(3, 2), ref a, ref b) || LiangBarsky(box, V(3, 0), V(0, 3), ref a, ref b) || LiangBarsky(box, V(-2, -3), V(2, -3), ref a, ref b));
    }

    [Fact]
    public void EnumStateIsAndWasAfterAddRemoveToggle()
    {
        // Each change moves the current flags into the previous set, so Was reports the state just
        // before the last change.
        var s = new EnumState<F>(F.A);
        True(s.IsOnly(F.A) && !s.WasAny());
        s.Add(F.B);
        True(s.Is(F.B) && s.Was(F.A) && s.WasOnly(F.A) && !s.Was(F.B) && !s.IsOnly(F.A) && s.count == 2 && s.previousCount == 1);
        s.Remove(F.A);
        True(s.IsOnly(F.B) && s.Was(F.A) && !s.Is(F.A));
        s.Toggle(F.C);
        True(s.Is(F.C) && s.WasOnly(F.B) && !s.Was(F.C));
        // Toggling C|A turns C off and A back on, leaving A|B.
        s.Toggle(F.C | F.A);
        True(s.IsOnly(F.A | F.B) && s.Was(F.C));
        s.Clear();
        True(s.IsNone() && !s.Any() && s.WasAny() && s.Was(F.B));
    }

    [Fact]
    public void RangesKeepConstantAndDrawWithinRange()
    {
        var i = new IntRange(10, 3); var f = new FloatRange(1, 0.5f); var v = new Vector2Range(V(0, 5), V(1, 0));
        // IntRange(10,3) draws 7 through 12, so the top value 13 is never drawn.
        Equal(Enumerable.Range(7, 6), Enumerable.Range(0, 400).Select(_ => i.random).Distinct().OrderBy(x_ => x_));
        // Repeated reads of constant give the same value, while Vector2Range's y spread of 0
        // always yields 5.
        True(Enumerable.Range(0, 100).All(_ => M.Abs(f.random - 1) <= 0.5f && v.random.y == 5 && M.Abs(v.constant.x) <= 1) && f.constant == f.constant);
        i.range = 0; f.value = 5; f.range = 0;
        True(i.constant == 10 && f.constant == 5);
    }

    [Fact]
    public void ParticleEffectDiesAfterItsDuration()
    {
        var fx = Engine.CreatePrefab("Fx");
        ParticleSystem.MainModule main = fx.AddComponent<ParticleSystem>().main;
        main.duration = 0.5f;
        Transform box = Builders.Dynamic().transform, other = new GameObject("Other").transform;
        ParticleSystem Fx(Transform t_, VFXDestroyType d_ = VFXDestroyType.Destroy, GameObject p_ = null) => ParticleSystemUtils.Spawn(p_ ?? fx, t_, V(1, 2), Quaternion.identity, d_);
        // Destroy removes the effect, DestroyContainer also removes its parent, and None keeps it.
        ParticleSystem a = Fx(box), b = Fx(other, VFXDestroyType.DestroyContainer), c = Fx(box, VFXDestroyType.None);
        // A prefab without a ParticleSystem gives null and logs a message.
        Null(Fx(box, 0, Engine.CreatePrefab("Bare")));
        True(a.name == "Fx" && a.transform.parent == box && logs.Last().Contains("no particle system"));
        Run(28); True(a && other);
        // The 0.5 s duration ends between frames 28 and 31.
        Run(3); True(!a && !b && !other && c && box.childCount == 2);
    }

    [Fact]
    public void RotatorTurnsEachFrameAlsoInEditMode()
    {
        var r = new GameObject("R").AddComponent<Rotator>(); r.speed = 90;
        // At 90 degrees per second, 30 frames of 1/60 s turn 45 degrees.
        Run(30); Equal(45f, r.transform.eulerAngles.z, 2);
        Application.isPlaying = false;
        // One edit-mode frame adds a full 90 degrees, taking 45 to 135.
        Run(1); Equal(135f, r.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void ScriptableSingletonCachedFoundOrCreated()
    {
        var made = Catalogue.Instance;
        // The first access creates a hidden HideAndDontSave instance and caches it.
        True(made.hideFlags == HideFlags.HideAndDontSave && made == Catalogue.Instance);
        Engine.Reset();
        // After a reset, an existing instance is found and returned instead of creating a new one.
        True(ScriptableObject.CreateInstance<Catalogue>() == Catalogue.Instance && Catalogue.Instance.hideFlags == HideFlags.None);
    }

    [Fact]
    public void AttributesCarryTheirSettings()
    {
        T A<T>(Type t_, string f_) where T : Attribute => t_.GetField(f_).GetCustomAttribute<T>();
        var s = A<MinMaxSliderAttribute>(typeof(Spawn), "range");
        True(s.min == 0 && s.max == 360 && A<UnityTagAttribute>(typeof(EventTrigger), "triggerTag").allowSelectingNone);
        Equal("falloffDamage", A<ContextAttribute>(typeof(BulletData), "falloffCurve").context);
    }

    [Fact]
    public void DrawsLinesDashesArrowsShapesAndBounds()
    {
        Color r = Color.red;
        // The matrix shifts every drawn point one unit right.
        Draw.mat = Matrix4x4.TRS(new Vector3(1, 0, 0), Quaternion.identity, Vector3.one);
        Equal(new[] { V(1, 0), V(2, 1) }, Drawn(() => Draw.Line(V(0, 0), V(1, 1), r)));
        Draw.mat = Matrix4x4.identity;
        // Dashes 1 long with gaps of 1 over 4.5 units give segments 0-1, 2-3 and 4-4.5.
        Equal(new[] { V(0, 0), V(1, 0), V(2, 0), V(3, 0), V(4, 0), V(4.5f, 0) }, Drawn(() => Draw.LineDashed(V(0, 0), V(4.5f, 0), 1, 1, r)));
        var ar = Drawn(() => Draw.Arrow(V(0, 0), V(2, 0), r));
        // The arrowhead barbs end about 0.433 behind the tip and 0.25 to either side.
        Near(V(1.567f, 0.25f), ar[3]); Near(V(1.567f, -0.25f), ar[5]);
        // The counts are line endpoints, two per line: Range 5 lines, Box 4, Circle 17, Ellipse
        // 17, Cross 2, Point 19.
        Equal(new[] { 10, 8, 34, 34, 4, 38 }, new Action[] { () => Draw.Range(V(0, 0), V(2, 0), r), () => Draw.Box(V(1, 1), V(2, 4), r),
            () => Draw.Circle(V(1, 1), 2, r), () => Draw.Ellipse(V(0, 0), V(2, 1), r), () => Draw.Cross(V(1, 1), 2, r), () => Draw.Point(V(0, 0), r, 1) }.Select(d_ => Drawn(d_).Length));
        On(Drawn(() => Draw.Circle(V(1, 1), 2, r)), V(1, 1), 2);
        var holder = new GameObject("Holder").transform;
        holder.position = new Vector3(5, 0, 0);
        // Every point lies sqrt(2) from the holder at (5,0), so the 2x2 box is drawn around the
        // holder rather than at the bounds' own centre.
        On(Drawn(() => Draw.Bounds(new Bounds(new Vector3(9, 9, 0), Vector3.one * 2), holder, r)), V(5, 0), MathF.Sqrt(2));
        // A zero-length line still records its start point.
        Equal(V(3, 4), Drawn(() => Draw.Line(V(3, 4), V(3, 4), r))[0]);
    }

    [Fact]
    public void HighlightFillsConcavePolygonWithNMinus2Triangles()
    {
        // A U shape with eight vertices: a 3x3 square minus the 1x2 notch, for an area of 7.
        Vector2[] u = { V(0, 0), V(3, 0), V(3, 3), V(2, 3), V(2, 1), V(1, 1), V(1, 3), V(0, 3) };
        var pc = new GameObject("Zone").AddComponent<PolygonCollider2D>();
        pc.transform.position = new Vector3(3, 1, 0);
        foreach (var path in new[] { u, u.Reverse().ToArray() })
        {
            Graphics.drawnTriangles.Clear();
            pc.SetPath(0, path);
            Draw.Highlight(pc, pc.transform, Color.yellow);
            var t = Graphics.drawnTriangles.Select(p_ => (Vector2)p_ - V(3, 1)).ToArray();
            var tri = Enumerable.Range(0, t.Length / 3).Select(i_ => (a: Cross(t[3 * i_], t[3 * i_ + 1], t[3 * i_ + 2]), c: (t[3 * i_] + t[3 * i_ + 1] + t[3 * i_ + 2]) / 3)).ToList();
            // Either winding gives 6 triangles (n-2), all clockwise, with signed areas summing to
            // -14 (twice the area of 7), and none centred inside the notch.
            True(tri.Count == 6 && M.Abs(tri.Sum(x_ => x_.a) + 14) < 1e-4f && tri.All(x_ => x_.a < 0 && !(x_.c.x > 1 && x_.c.x < 2 && x_.c.y > 1)));
        }
    }

    [Fact]
    public void SpawnGizmoDrawsItsArcAndPoints()
    {
        Builders.Dynamic();
        var s = new GameObject("Spawner").AddComponent<Spawn>();
        s.transform.position = new Vector3(1, 1, 0);
        s.amount = 4; s.radius = 2; s.range = V(0, 90);
        Engine.DrawGizmos();
        var g = Gizmos.drawnLines;
        var arc = Ends(g.Take(8));
        // 8 arc lines plus 18 lines for each of the 4 points, 80 lines in all.
        Equal(8 + 4 * 18, g.Count);
        On(arc, V(1, 1), 2);
        // The arc runs from angle 0 at (3,1) to 90 at (1,3).
        Near(V(3, 1), arc[0]); Near(V(1, 3), arc[15]);
        // Four points spread evenly over 0..90 degrees, ends included, so one lands every 30
        // degrees at radius 2.
        foreach (float d in new[] { 0f, 30, 60, 90 })
            Contains(g, l_ => ((Vector2)(l_.start + l_.end) / 2 - V(1, 1) - 2 * VectorFromAngle(d)).magnitude < 1e-3f);
    }

    [Fact]
    public void PlayerEnemyTriggerGizmosDrawRanges()
    {
        Builders.Game(Builders.Player(), new[] { new[] { V(30, 30) } });
        Run(5);
        var enemy = UnityEngine.Object.Instantiate(Builders.Enemy(EnemyType.Shooter));
        enemy.drawDebug = true; enemy.Spawn(V(4, 0));
        new GameObject("Hum").AddComponent<AudioEventTrigger>().transform.position = new Vector3(0, 5, 0);
        Debug.drawnLines.Clear();
        Engine.DrawGizmos();
        // 32 lines, all at radius 12 around the player, which is the arena range.
        Equal(32, Gizmos.drawnLines.Count);
        On(Ends(Gizmos.drawnLines), V(0, 0), 12);
        // The trigger at y=5 draws a cyan sphere of radius 10 and a blue one of radius 12.
        Equal(new[] { (Color.cyan, 10f, 5f), (Color.blue, 12f, 5f) }, Gizmos.drawnSpheres.Select(s_ => (s_.color, s_.radius, s_.center.y)));
        var e = enemy.enemy;
        // Every 17th debug line starts at the enemy's distance limits, measured from its spawn
        // point (4,0).
        Equal(new[] { e.searchDistance, e.targetDistance, e.targetCloseDistance }, Debug.drawnLines.Where((_, i_) => i_ % 17 == 0).Select(l_ => (l_.start - new Vector3(4, 0, 0)).magnitude), (a_, b_) => M.Abs(a_ - b_) < 1e-3f);
    }
}
