// Stand-in for UnityEngine.SceneManagement (Unity is not to be had here): scenes are built by code the host registers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single, Additive }

// A scene (loaded, or once loaded), or a prefab's container (never loaded).
internal sealed class SceneData
{
    public string _path = "";
    public int _build_index = -1;
    public bool _loaded, _prefab;
    public readonly List<GameObject> _roots = new List<GameObject>();
}

public struct Scene
{
    internal readonly SceneData _data;

    internal Scene(SceneData data_) { _data = data_; }

    public string path => _data?._path;
    public int buildIndex => _data?._build_index ?? -1;
    public bool isLoaded => _data != null && _data._loaded;
    /// <summary>The root objects in creation order.</summary>
    public GameObject[] GetRootGameObjects() => _data?._roots.ToArray() ?? new GameObject[0];
}

public static class SceneManager
{
    private static readonly List<KeyValuePair<string, Action>> _builds = new List<KeyValuePair<string, Action>>();
    internal static readonly List<SceneData> _loaded = new List<SceneData>();
    private static SceneData _active, _building;

    // --- the host's part (not Unity's)

    /// <summary>Registers a scene in build order (index 0, 1, ...); build_ makes its root objects with new GameObject.</summary>
    public static void AddToBuild(string path_, Action build_) => _builds.Add(new KeyValuePair<string, Action>(path_, build_));

    /// <summary>Loads at once in place of every loaded scene; it becomes the active scene.</summary>
    public static void LoadScene(string path_) => _Load(path_, LoadSceneMode.Single);

    // --- Unity's

    /// <summary>Does the work at once and returns a done operation (a coroutine that yields it resumes next frame).</summary>
    public static AsyncOperation LoadSceneAsync(string path_, LoadSceneMode mode_ = LoadSceneMode.Single)
    {
        return _Load(path_, mode_) ? new AsyncOperation() : null;
    }

    /// <summary>Destroys the objects of the loaded scene with that build index (OnDisable, OnDestroy) at once.</summary>
    public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex_)
    {
        SceneData scene = _loaded.Find(s_ => s_._build_index == sceneBuildIndex_);
        if (scene == null) { return null; }
        _Unload(scene);
        return new AsyncOperation();
    }

    /// <summary>The loaded scene of that path, else an invalid one that is not loaded.</summary>
    public static Scene GetSceneByPath(string scenePath_) => new Scene(_loaded.Find(s_ => s_._path == scenePath_));

    // --- inside the stand-in

    // Where new objects go: the scene being built, else the active scene.
    internal static SceneData _Target() => _building ?? _active ?? _NewUntitled();

    internal static void _Reset()
    {
        _builds.Clear();
        _loaded.Clear();
        _active = _building = null;
    }

    internal static SceneData _NewUntitled()
    {
        _active = new SceneData { _loaded = true };
        _loaded.Add(_active);
        return _active;
    }

    // The objects of a scene being built get Awake and OnEnable once the whole scene exists.
    private static bool _Load(string path_, LoadSceneMode mode_)
    {
        int index = _builds.FindIndex(b_ => b_.Key == path_ || Path.GetFileNameWithoutExtension(b_.Key) == path_);
        if (index < 0)
        {
            Debug.LogError("Scene '" + path_ + "' couldn't be loaded because it has not been added to the build settings.");
            return false;
        }
        if (mode_ == LoadSceneMode.Single) { _loaded.ToList().ForEach(_Unload); }
        string path = _builds[index].Key;
        var scene = new SceneData { _path = path, _build_index = index };
        SceneData previous = _building;
        _building = scene;
        try { _builds[index].Value(); }
        finally { _building = previous; }
        scene._loaded = true;
        _loaded.Add(scene);
        if (mode_ == LoadSceneMode.Single || _active == null) { _active = scene; }
        scene._roots.ToList().ForEach(Engine._Sync);
        return true;
    }

    private static void _Unload(SceneData scene_)
    {
        scene_._roots.ToList().ForEach(Engine._DestroyNow);
        scene_._loaded = false;
        _loaded.Remove(scene_);
        if (_active == scene_) { _active = _loaded.Count > 0 ? _loaded[0] : null; }
    }
}
