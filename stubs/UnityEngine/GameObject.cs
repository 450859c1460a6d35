// Stand-in for UnityEngine.GameObject (Unity is not to be had here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> _components = new List<Component>();
    internal SceneData _scene;
    internal bool _active = true;

    public int layer { get; set; }
    public string tag { get; set; } = "Untagged";
    public Transform transform { get; }

    public GameObject() : this("New Game Object") { }

    /// <summary>Goes to the scene being built, else to the active scene.</summary>
    public GameObject(string name_) : this(name_, SceneManager._Target()) { _scene._roots.Add(this); }

    // In the given scene or prefab, not yet among its roots.
    internal GameObject(string name_, SceneData scene_)
    {
        _name = name_;
        _scene = scene_;
        transform = new Transform { _game_object = this };
        _components.Add(transform);
    }

    public Scene scene => new Scene(_scene._prefab ? null : _scene);
    public bool activeSelf => _active;
    public void SetActive(bool value_)
    {
        if (_active == value_) { return; }
        _active = value_;
        Engine._Sync(this);
    }

    public bool activeInHierarchy => _active && (transform._parent == null || transform._parent.gameObject.activeInHierarchy);
    // In a loaded scene, not a prefab, not destroyed: its components get messages.
    internal bool _running => !_destroyed && _scene._loaded;

    public bool CompareTag(string tag_) => tag == tag_;

    /// <summary>The first object of that name active in a loaded scene.</summary>
    public static GameObject Find(string name_) => Engine._LiveObjects().Find(g_ => g_._name == name_);

    // --- components

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    /// <summary>On a running, active object the component gets Awake and OnEnable at once.</summary>
    public Component AddComponent(Type type_)
    {
        var c = (Component)Activator.CreateInstance(type_, true);
        c._game_object = this;
        _components.Add(c);
        Engine._SyncComponent(c, _running && activeInHierarchy);
        return c;
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type_) => _components.Find(c_ => !c_._destroyed && type_.IsInstanceOfType(c_));
    public T GetComponentInChildren<T>(bool includeInactive_ = false)
    {
        var all = GetComponentsInChildren<T>(includeInactive_);
        return all.Length > 0 ? all[0] : default(T);
    }

    /// <summary>This object's and its children's, depth first.</summary>
    public T[] GetComponentsInChildren<T>(bool includeInactive_ = false)
    {
        var list = new List<T>();
        _Collect(list, includeInactive_);
        return list.ToArray();
    }

    private void _Collect<T>(List<T> list_, bool inactive_)
    {
        if (_destroyed || (!inactive_ && !activeInHierarchy)) { return; }
        foreach (var c in _components)
        {
            if (!c._destroyed && c is T t) { list_.Add(t); }
        }
        foreach (var child in transform._children) { child.gameObject._Collect(list_, inactive_); }
    }

    /// <summary>Calls methodName_ (with value_ if it takes an argument) on every component of this object.</summary>
    public void SendMessage(string methodName_, object value_ = null)
    {
        foreach (var c in _components.ToArray())
        {
            if (!c._destroyed) { Engine._Call(c, methodName_, value_); }
        }
    }
}
