// Stand-in for UnityEngine's Component, Behaviour, MonoBehaviour and ScriptableObject (Unity is not to be had here).
using System;
using System.Collections;

namespace UnityEngine;

public class Component : Object
{
    [NonSerialized] internal GameObject _game_object;

    public GameObject gameObject => _game_object;
    public Transform transform => _game_object.transform;

    public bool CompareTag(string tag_) => _game_object.CompareTag(tag_);
    public T GetComponent<T>() => _game_object.GetComponent<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive_ = false) => _game_object.GetComponentsInChildren<T>(includeInactive_);

    internal virtual bool _enabledSelf => true;
}

public class Behaviour : Component
{
    [NonSerialized] internal bool _enabled = true;

    /// <summary>A change sends OnEnable or OnDisable when the object runs and is active.</summary>
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) { return; }
            _enabled = value;
            Engine._SyncComponent(this, _game_object._running && _game_object.activeInHierarchy);
        }
    }

    internal override bool _enabledSelf => _enabled;
}

public class MonoBehaviour : Behaviour
{
    /// <summary>Runs to the first yield at once, the rest in the frames' coroutine steps, while the object is active.</summary>
    public Coroutine StartCoroutine(IEnumerator routine_)
    {
        if (!_game_object._running || !_game_object.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
            return null;
        }
        var co = new Coroutine(this, routine_);
        Engine._coroutines.Add(co);
        co._Step();
        return co;
    }
}

public class ScriptableObject : Object
{
    public ScriptableObject() { Engine._scriptables.Add(this); }

    /// <summary>A new instance that has had Awake and OnEnable.</summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

    public static ScriptableObject CreateInstance(Type type_)
    {
        var so = (ScriptableObject)Activator.CreateInstance(type_, true);
        _Start(so);
        return so;
    }

    internal static void _Start(ScriptableObject so_)
    {
        so_._awoken = so_._on = true;
        Engine._Send(so_, "Awake");
        Engine._Send(so_, "OnEnable");
    }
}
