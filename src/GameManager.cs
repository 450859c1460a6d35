/*
 * Runs the level loop. It loads the title scene and the current level additively, counts the
 * level's Hexagon objects, and advances once each has reported completion. Start and every player
 * death go through _DoLoad, which keeps _loaded false until loading ends; Update does nothing
 * meanwhile. Advancing calls Die on the player, whose death handler reloads with the next level
 * index; after the last level only the win text is shown. While no player exists, Update counts
 * respawnTime down and then creates one at the origin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Fenvovia;

public class GameManager : Singleton<GameManager>
{
    public PlayerController playerBlueprint;
    public float respawnTime = 6.0f;
    public UnityScene titleScene;
    public UnityScene[] levelScenes;
    public CapturePoint capturePoint;
    public AudioData mainMX;
    public TextMeshPro winText;

    [CategoryHeader("Events")]
    public EventHook OnGameReset;

    private float _respawn_time;
    private PlayerController _player;
    private bool _loaded;
    private int _level;
    private Scene _current_level;
    private int _hex_count;

    public PlayerController player
    {
        get { return _player; }
    }

    //---------------------------------------------------------

    void OnEnable()
    {
    }

    void Start()
    {
        if (AudioManager.HasInstance)
        {
            AudioManager.Instance.Trigger(gameObject, mainMX);
        }
        StartCoroutine(_DoLoad());
    }

    void OnDisable()
    {
    }

    void Update()
    {
        if (_loaded == false) return;

        if (_player)
        {
            // Once the last level is won, _level stays past it and this runs no more.
            if (_hex_count <= 0 && _level < levelScenes.Length)
            {
                capturePoint.Begin();
                _level++;
                if (_level < levelScenes.Length)
                {
                    _player.Die(_player.body.position);
                }
                else
                {
                    winText.color = Color.black;
                }
            }
        }
        else
        {
            // The countdown runs only after loading ends, because Update returns early before
            // that. _respawn_time starts at 0, so the first player appears on the first loaded
            // frame.
            _respawn_time -= Chronos.deltaTime;
            if (_respawn_time <= 0.0f)
            {
                _player = Instantiate(playerBlueprint);
                _player.Teleport(Vector2.zero);
                // Attached to each new instance, since every respawn creates a fresh player.
                _player.OnDeath += _OnPlayerDeath;
                capturePoint.Restart();
            }
        }
    }


    //---------------------------------------------------------

    void _OnPlayerDeath(EventBase e_)
    {
        _player = null;
        _respawn_time = respawnTime;
        // Clearing _loaded stops Update from spawning or advancing until _DoLoad finishes.
        _loaded = false;
        OnGameReset?.Invoke(null);
        StartCoroutine(_DoLoad());
    }

    void _OnHexCompleted(EventBase e_)
    {
        _hex_count--;
        Hexagon hex = e_.origin.GetComponent<Hexagon>();
        // Unsubscribing makes each hexagon count once; e_.origin must carry a Hexagon component.
        hex.OnCompleted -= _OnHexCompleted;
    }

    IEnumerator _Unload(Scene scene_)
    {
        if (scene_.isLoaded)
        {
            yield return SceneManager.UnloadSceneAsync(scene_.buildIndex);
        }
    }

    IEnumerator _DoLoad()
    {
        Scene title_scene = SceneManager.GetSceneByPath(titleScene.path);
        // Both scenes are unloaded before loading. _Unload skips a scene that isn't loaded, which
        // covers the first run, when no level has been stored yet.
        yield return _Unload(title_scene);
        yield return _Unload(_current_level);

        // Past the last level nothing is loaded, but _loaded is still set.
        if (_level < levelScenes.Length)
        {
            yield return SceneManager.LoadSceneAsync(titleScene.path, LoadSceneMode.Additive);
            string level_path = levelScenes[_level].path;
            yield return SceneManager.LoadSceneAsync(level_path, LoadSceneMode.Additive);
            _current_level = SceneManager.GetSceneByPath(level_path);
            if (_current_level.isLoaded)
            {
                var roots = _current_level.GetRootGameObjects();
                if (roots.Length > 0)
                {
                    // Only hexagons under the level's first root object are counted and
                    // subscribed.
                    Hexagon[] hexes = roots[0].GetComponentsInChildren<Hexagon>();
                    _hex_count = hexes.Length;
                    foreach (var hex in hexes)
                    {
                        hex.OnCompleted += _OnHexCompleted;
                    }
                }
            }
        }

        _loaded = true;
    }
}
