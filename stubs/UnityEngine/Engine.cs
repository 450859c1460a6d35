// The stand-in's host API (not Unity's): world reset, the frame loop, gizmos and prefabs - the Unity player's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<ScriptableObject> _scriptables = new List<ScriptableObject>();
    internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
    private static readonly List<SceneData> _prefabs = new List<SceneData>();
    private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
    private static double _time, _fixed_time;

    // --- host hooks

    /// <summary>
    /// An empty world: every object destroyed without messages, no scenes or builds, time at 0,
    /// records cleared, physics, tweens and input reset, and a fresh empty active scene "Untitled".
    /// </summary>
    public static void Reset()
    {
        foreach (var root in SceneManager._loaded.Concat(_prefabs).SelectMany(s_ => s_._roots)) { _Mark(root); }
        _scriptables.ForEach(s_ => s_._destroyed = true);
        _prefabs.Clear();
        _scriptables.Clear();
        _coroutines.Clear();
        _destroys.Clear();
        SceneManager._Reset();
        _time = _fixed_time = 0;
        Time.deltaTime = Time.smoothDeltaTime = Time.time = 0f;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        Time.frameCount = 0;
        Application.isPlaying = true;
        Application.targetFrameRate = -1;
        Debug.drawnLines.Clear();
        Gizmos.drawnLines.Clear();
        Gizmos.drawnSpheres.Clear();
        Graphics.drawnTriangles.Clear();
        Physics2D.ResetWorld();
        DG.Tweening.DOTween.ResetWorld();
        Rewired.ReInput.ResetWorld();
        SceneManager._NewUntitled();
    }

    /// <summary>
    /// One frame: the fixed steps the time owes (Start for new components, FixedUpdate, physics),
    /// Start, Update, coroutines, LateUpdate, tweens, then the destroys that fell due.
    /// </summary>
    public static void Frame(float deltaTime_)
    {
        Debug.drawnLines.Clear();
        float dt = deltaTime_ * Time.timeScale;
        _time += dt;
        Time.time = (float)_time;
        Time.smoothDeltaTime = ++Time.frameCount == 1 ? dt : Time.smoothDeltaTime + (dt - Time.smoothDeltaTime) * 0.2f;
        while (_fixed_time + Time.fixedDeltaTime <= _time + 1e-6)
        {
            _fixed_time += Time.fixedDeltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            _Each("Start");
            _Each("FixedUpdate");
            Physics2D.Simulate(Time.fixedDeltaTime);
        }
        Time.deltaTime = dt;
        _Each("Start");
        _Each("Update");
        _coroutines.ToList().ForEach(c_ => { if (!c_._Tick()) { _coroutines.Remove(c_); } });
        _Each("LateUpdate");
        DG.Tweening.DOTween.ManualUpdate(dt, deltaTime_);
        foreach (var pair in _destroys.ToArray())
        {
            if (pair.Value > _time + 1e-6) { continue; }
            _destroys.Remove(pair);
            _DestroyNow(pair.Key);
        }
    }

    /// <summary>OnDrawGizmos and OnDrawGizmosSelected to every Behaviour active in a loaded scene; the Gizmos records start afresh.</summary>
    public static void DrawGizmos()
    {
        Gizmos.drawnLines.Clear();
        Gizmos.drawnSpheres.Clear();
        foreach (var c in _LiveComponents().OfType<Behaviour>())
        {
            Gizmos.color = Color.white;
            _Send(c, "OnDrawGizmos");
            _Send(c, "OnDrawGizmosSelected");
        }
    }

    /// <summary>A root object in no scene; objects parented under it join it. Its components never get messages.</summary>
    public static GameObject CreatePrefab(string name_)
    {
        var prefab = new SceneData { _prefab = true };
        _prefabs.Add(prefab);
        var go = new GameObject(name_, prefab);
        prefab._roots.Add(go);
        return go;
    }

    // --- world

    private static void _Mark(GameObject go_)
    {
        go_._destroyed = true;
        go_._components.ForEach(c_ => c_._destroyed = true);
        go_.transform._children.ForEach(c_ => _Mark(c_.gameObject));
    }

    // Objects active in hierarchy in loaded scenes: scenes in load order, objects depth first.
    internal static List<GameObject> _LiveObjects()
    {
        var list = new List<GameObject>();
        foreach (var scene in SceneManager._loaded.ToArray()) { scene._roots.ForEach(r_ => _AddTree(r_, list, true)); }
        return list;
    }

    private static void _AddTree(GameObject go_, List<GameObject> list_, bool active_only_)
    {
        if (go_._destroyed || (active_only_ && !go_._active)) { return; }
        list_.Add(go_);
        go_.transform._children.ForEach(c_ => _AddTree(c_.gameObject, list_, active_only_));
    }

    private static List<Component> _LiveComponents() => _LiveObjects().SelectMany(g_ => g_._components).Where(c_ => !(c_ is Transform)).ToList();

    // Start to the enabled components that have not started; the others only after Start.
    private static void _Each(string message_)
    {
        bool start = message_ == "Start";
        foreach (var c in _LiveComponents())
        {
            if (c._on && !c._destroyed && c._started != start)
            {
                c._started = true;
                _Send(c, message_);
            }
        }
    }

    // --- lifecycle: Awake once when first running and active, OnEnable/OnDisable on each change

    internal static void _Sync(GameObject go_)
    {
        if (go_._destroyed) { return; }
        bool live = go_._running && go_.activeInHierarchy;
        foreach (var c in go_._components.ToArray()) { _SyncComponent(c, live); }
        foreach (var child in go_.transform._children.ToArray()) { _Sync(child.gameObject); }
    }

    internal static void _SyncComponent(Component c_, bool live_)
    {
        if (c_._destroyed || c_ is Transform) { return; }
        if (live_ && !c_._awoken)
        {
            c_._awoken = true;
            _Send(c_, "Awake");
        }
        GameObject go = c_._game_object;
        bool on = live_ && !c_._destroyed && c_._enabledSelf && go._running && go.activeInHierarchy;
        if (on == c_._on) { return; }
        c_._on = on;
        _Send(c_, on ? "OnEnable" : "OnDisable");
    }

    // --- destroy: OnDisable, then OnDestroy; a GameObject takes its children and components with it

    internal static void _Schedule(Object obj_, float delay_) => _destroys.Add(new KeyValuePair<Object, double>(obj_, _time + Math.Max(delay_, 0f)));

    internal static void _DestroyNow(Object obj_)
    {
        if (obj_._destroyed || obj_ is Transform) { return; }
        var all = new List<Object> { obj_ };
        if (obj_ is GameObject go)
        {
            var tree = new List<GameObject>();
            _AddTree(go, tree, false);
            all = tree.SelectMany(g_ => g_._components.Cast<Object>().Append(g_)).ToList();
            Transform parent = go.transform._parent;
            if (parent != null) { parent._children.Remove(go.transform); } else { go._scene._roots.Remove(go); }
        }
        foreach (var o in all.Where(o_ => o_._on && !o_._destroyed))
        {
            o._on = false;
            _Send(o, "OnDisable");
        }
        foreach (var o in all.Where(o_ => !o_._destroyed))
        {
            if (o._awoken) { _Send(o, "OnDestroy"); }
            o._destroyed = true;
        }
        if (obj_ is Component c) { c._game_object._components.Remove(c); }
        if (obj_ is ScriptableObject so) { _scriptables.Remove(so); }
    }

    // --- messages: found by name on the class and its bases, private ones too, cached per type

    private static readonly Dictionary<(Type, string, int), MethodInfo> _methods = new Dictionary<(Type, string, int), MethodInfo>();

    private static MethodInfo _Method(Type type_, string name_, int arguments_)
    {
        var key = (type_, name_, arguments_);
        if (_methods.TryGetValue(key, out var found)) { return found; }
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type_; t != null && found == null; t = t.BaseType)
        {
            found = t.GetMethods(all).FirstOrDefault(m_ => m_.Name == name_ && m_.GetParameters().Length == arguments_ && !m_.ContainsGenericParameters);
        }
        return _methods[key] = found;
    }

    /// <summary>A message; out of play mode only [ExecuteInEditMode] classes (and gizmos) get them.</summary>
    internal static void _Send(Object target_, string message_)
    {
        Type type = target_.GetType();
        MethodInfo m = _Method(type, message_, 0);
        bool edit = Application.isPlaying || message_.StartsWith("OnDrawGizmos") || type.IsDefined(typeof(ExecuteInEditMode), true);
        if (m != null && edit) { _Invoke(m, target_, null); }
    }

    // SendMessage: the one-argument method of that name, else the parameterless one.
    internal static void _Call(Object target_, string method_, object value_)
    {
        MethodInfo m = _Method(target_.GetType(), method_, 1);
        if (m != null) { _Invoke(m, target_, new[] { value_ }); }
        else if ((m = _Method(target_.GetType(), method_, 0)) != null) { _Invoke(m, target_, null); }
    }

    // As in Unity, an exception in a message is logged and the frame goes on.
    private static void _Invoke(MethodInfo method_, object target_, object[] arguments_)
    {
        try { method_.Invoke(target_, arguments_); }
        catch (TargetInvocationException e_) { Debug.LogException(e_.InnerException ?? e_); }
    }
}
