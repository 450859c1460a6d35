// Stand-in for UnityEngine.Object (Unity is not to be had here): Unity's null, Destroy, Find, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public class Object
{
    private static int _next_id;
    [NonSerialized] private int _id;
    [NonSerialized] internal string _name = "";
    // Engine's state: destroyed; Awake sent; OnEnable sent (no OnDisable since); Start sent.
    [NonSerialized] internal bool _destroyed, _awoken, _on, _started;

    public HideFlags hideFlags { get; set; }

    public string name
    {
        get => this is Component c ? c.gameObject._name : _name;
        set { if (this is Component c) { c.gameObject._name = value; } else { _name = value; } }
    }

    /// <summary>
    /// Ids here are handed out on first request, in call order; Unity gives each object its id when
    /// it is created.
    /// </summary>
    public int GetInstanceID() => _id != 0 ? _id : (_id = ++_next_id);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // --- a destroyed object equals null and is false

    private static bool _IsNull(Object o_) => (object)o_ == null || o_._destroyed;
    public static bool operator ==(Object a_, Object b_) => _IsNull(a_) || _IsNull(b_) ? _IsNull(a_) && _IsNull(b_) : ReferenceEquals(a_, b_);
    public static bool operator !=(Object a_, Object b_) => !(a_ == b_);
    public static implicit operator bool(Object o_) => !_IsNull(o_);
    public override bool Equals(object other_) => other_ is Object o ? this == o : other_ == null && _destroyed;
    public override int GetHashCode() => GetInstanceID();

    // --- destroy and find

    /// <summary>At the end of this frame, or of the frame that reaches t_ seconds from now.</summary>
    public static void Destroy(Object obj_, float t_ = 0f)
    {
        if (!_IsNull(obj_)) { Engine._Schedule(obj_, t_); }
    }

    public static T FindObjectOfType<T>() where T : Object
    {
        var all = FindObjectsOfType<T>();
        return all.Length > 0 ? all[0] : null;
    }

    public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o_ => (T)o_);

    /// <summary>Objects and components active in hierarchy in loaded scenes, then live ScriptableObjects.</summary>
    public static Object[] FindObjectsOfType(Type type_)
    {
        var found = new List<Object>();
        foreach (var go in Engine._LiveObjects())
        {
            if (type_.IsInstanceOfType(go)) { found.Add(go); }
            found.AddRange(go._components.FindAll(c_ => !c_._destroyed && type_.IsInstanceOfType(c_)));
        }
        found.AddRange(Engine._scriptables.FindAll(s_ => type_.IsInstanceOfType(s_)));
        return found.ToArray();
    }

    // --- instantiate: the copy runs in the active scene (or the scene being built)

    public static T Instantiate<T>(T original_) where T : Object => (T)_Instantiate(original_, null, null);
    /// <summary>
    /// No overloads with a parent Transform here; Unity's Instantiate also takes one.
    /// </summary>
    public static T Instantiate<T>(T original_, Vector3 position_, Quaternion rotation_) where T : Object => (T)_Instantiate(original_, position_, rotation_);

    // A GameObject's hierarchy, or the one of a component's object.
    private static Object _Instantiate(Object original_, Vector3? position_, Quaternion? rotation_)
    {
        if (_IsNull(original_)) { throw new ArgumentException("The Object you want to instantiate is null."); }
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        // Only a GameObject or a component can be copied here, anything else fails this cast;
        // Unity's Instantiate also clones a ScriptableObject.
        GameObject source = original_ as GameObject ?? ((Component)original_).gameObject;
        GameObject root = _Clone(source, SceneManager._Target(), map);
        root._name = source._name + "(Clone)";
        foreach (var pair in map)
        {
            if (pair.Key is Component && !(pair.Key is Transform)) { _CopyFields(pair.Key, pair.Value, map, 0); }
        }
        root.transform._local_position = position_ ?? source.transform.position;
        root.transform._local_rotation = rotation_ ?? source.transform.rotation;
        root._scene._roots.Add(root);
        Engine._Sync(root);
        return map[original_];
    }

    // The hierarchy's objects, components and transforms, without messages; fields come after.
    private static GameObject _Clone(GameObject source_, SceneData scene_, Dictionary<Object, Object> map_)
    {
        var go = new GameObject(source_._name, scene_) { _active = source_._active, layer = source_.layer, tag = source_.tag, hideFlags = source_.hideFlags };
        Transform s = source_.transform, t = go.transform;
        map_[source_] = go;
        map_[s] = t;
        t._local_position = s._local_position;
        t._local_rotation = s._local_rotation;
        t._local_scale = s._local_scale;
        foreach (var c in source_._components)
        {
            if (c is Transform || c._destroyed) { continue; }
            var n = (Component)_New(c.GetType());
            n._game_object = go;
            if (c is Behaviour b) { ((Behaviour)n)._enabled = b._enabled; }
            go._components.Add(n);
            map_[c] = n;
        }
        foreach (var child in s._children)
        {
            var copy = _Clone(child.gameObject, scene_, map_).transform;
            copy._parent = t;
            t._children.Add(copy);
        }
        return go;
    }

    // --- serialized fields: public or [SerializeField], not [NonSerialized]/readonly/delegates;
    // the stand-in's own types copy all their fields but [NonSerialized] ones (Unity copies native state).

    private static readonly object _skip = new object();
    private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
    private static readonly Type[] _core = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(object) };

    private static bool _IsStandIn(Type type_) => type_.Assembly == typeof(Object).Assembly;

    private static FieldInfo[] _Fields(Type type_)
    {
        if (_fields.TryGetValue(type_, out var cached)) { return cached; }
        var list = new List<FieldInfo>();
        for (Type k = type_; k != null && Array.IndexOf(_core, k) < 0; k = k.BaseType)
        {
            foreach (var f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) { continue; }
                if (f.IsPublic || f.IsDefined(typeof(SerializeField)) || _IsStandIn(k)) { list.Add(f); }
            }
        }
        return _fields[type_] = list.ToArray();
    }

    private static void _CopyFields(object source_, object target_, Dictionary<Object, Object> map_, int depth_)
    {
        foreach (var f in _Fields(source_.GetType()))
        {
            object value = _Copy(f.GetValue(source_), map_, depth_);
            if (value != _skip) { f.SetValue(target_, value); }
        }
    }

    // Inner references remapped, other objects shared; arrays, lists and [Serializable] classes copied.
    private static object _Copy(object value_, Dictionary<Object, Object> map_, int depth_)
    {
        // A null stays null here; Unity fills a null field of a [Serializable] class type with a
        // new instance when it copies.
        if (value_ == null) { return null; }
        if (value_ is Object o) { return map_.TryGetValue(o, out var copy) ? copy : o; }
        Type type = value_.GetType();
        if (type.IsValueType || value_ is string) { return value_; }
        if (depth_ > 10) { return _skip; }
        if (value_ is Array array)
        {
            var result = Array.CreateInstance(type.GetElementType(), array.Length);
            for (int i = 0; i < array.Length; ++i)
            {
                object e = _Copy(array.GetValue(i), map_, depth_ + 1);
                if (e != _skip) { result.SetValue(e, i); }
            }
            return result;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var result = (IList)Activator.CreateInstance(type);
            foreach (var item in (IList)value_)
            {
                object e = _Copy(item, map_, depth_ + 1);
                result.Add(e == _skip ? null : e);
            }
            return result;
        }
        bool serializable = (type.Attributes & TypeAttributes.Serializable) != 0 && type.Assembly != typeof(object).Assembly;
        if (!serializable && !_IsStandIn(type)) { return _skip; }
        object n = _New(type);
        _CopyFields(value_, n, map_, depth_ + 1);
        return n;
    }

    // Constructor and field initializers run, as when Unity creates an object before filling it.
    private static object _New(Type type_)
    {
        bool ctor = type_.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null;
        return ctor ? Activator.CreateInstance(type_, true) : RuntimeHelpers.GetUninitializedObject(type_);
    }
}
