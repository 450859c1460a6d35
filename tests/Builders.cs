// Builders: prefabs and main scene as example/Program.cs builds them.
//  Layers PLAYER..WALL, Matrix(): layer matrix. Dynamic(): "Dynamic Objects". Death(): effect prefab.
//  Zone(pos, r): ZONE trigger. Prefabs: Bullet(layer, speed, range, damage, damage_layers),
//  Player(bullet = null) (tag "Player", arena 12), Enemy(type, bullet = null) (child "Sensor": ActorSensor).
//  Game(player, levels, main = null, level = null): loads Scenes/Main (camera rig, Dynamic Objects, CapturePoint,
//  WinText, GameManager, main()) with Scenes/Title and Scenes/Level{i+1} (root "Hexagons" with a hexagon at
//  each levels[i], level(i)); returns the GameManager; player in after Run(4), respawn after 1 s.
//  Axes(move_x, move_y, fire_x, fire_y): Rewired player 0. Set/Get(target, field): private fields.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public static class Builders
{
    /// <summary>
    /// Layer indices. Masks are built as 1 &lt;&lt; layer, so 1 &lt;&lt; ENEMY is 512.
    /// </summary>
    public const int PLAYER = 8, ENEMY = 9, PLAYER_BULLET = 10, ENEMY_BULLET = 11, SENSOR = 12, ZONE = 13, WALL = 14;
    /// <summary>
    /// NonPublic is included so Set and Get can reach private fields. Private fields are found only
    /// when declared on the object's runtime type itself, not on a base class.
    /// </summary>
    private const BindingFlags FIELD = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

    public static void Matrix()
    {
        // In each row, the first layer stops colliding with every later entry. So bullets ignore
        // their own kind, sensors, zones and their shooter's layer, and sensors also ignore zones,
        // the player and walls.
        int[][] pairs = { new[] { PLAYER_BULLET, PLAYER_BULLET, ENEMY_BULLET, SENSOR, ZONE, PLAYER },
            new[] { ENEMY_BULLET, ENEMY_BULLET, SENSOR, ZONE, ENEMY }, new[] { SENSOR, ZONE, PLAYER, WALL } };
        foreach (int[] pair in pairs)
            for (int i = 1; i < pair.Length; ++i)
                Physics2D.IgnoreLayerCollision(pair[0], pair[i], true);
    }

    public static GameObject Dynamic() => new GameObject("Dynamic Objects");

    public static GameObject Death() => Engine.CreatePrefab("Death").AddComponent<ParticleSystem>().gameObject;

    public static Bullet Bullet(int layer_, float speed_, float range_, float damage_, int damage_layers_)
    {
        // A bullet is a small trigger, radius 0.1, with a Rigidbody2D so it moves under physics.
        Bullet bullet = _Body(Engine.CreatePrefab("Bullet"), layer_, 0.1f, true, true).AddComponent<Bullet>();
        bullet.data = ScriptableObject.CreateInstance<BulletData>();
        (bullet.data.speed, bullet.data.range, bullet.data.damage, bullet.data.damageLayers) = (speed_, range_, damage_, damage_layers_);
        bullet.deathSystem = Death();
        return bullet;
    }

    public static PlayerController Player(Bullet bullet_ = null)
    {
        GameObject go = _Actor("Player", PLAYER);
        go.tag = "Player";
        go.AddComponent<PlayerInput>();
        PlayerController player = go.AddComponent<PlayerController>();
        // Acceleration 1, speed 0.2, arena range 12. The arena circle drawn in gizmo checks has
        // radius 12.
        player.actor = _Data(1.0f, 0.2f, 12.0f);
        player.player = ScriptableObject.CreateInstance<PlayerData>();
        player.renderers = new[] { go.GetComponent<SpriteRenderer>() };
        // The default player bullet damages only the ENEMY layer.
        player.bulletBlueprint = bullet_ ?? Bullet(PLAYER_BULLET, 0.4f, 8.0f, 0.25f, 1 << ENEMY);
        player.deathSystem = Death();
        return player;
    }

    public static Enemy Enemy(EnemyType type_, Bullet bullet_ = null)
    {
        GameObject go = _Actor("Enemy", ENEMY);
        Enemy enemy = go.AddComponent<Enemy>();
        // The sensor is a trigger of radius 1.5 with no body of its own, parented to the enemy,
        // and it detects only other enemies.
        enemy.avoidSensor = _Body(new GameObject("Sensor"), SENSOR, 1.5f, true, false).AddComponent<ActorSensor>();
        enemy.avoidSensor.transform.parent = go.transform;
        enemy.avoidSensor.layers = 1 << ENEMY;
        enemy.actor = _Data(0.2f, 0.05f, 100.0f);
        enemy.enemy = ScriptableObject.CreateInstance<EnemyData>();
        (enemy.enemy.type, enemy.enemy.wallLayer.index, enemy.enemy.pursueLayers, enemy.enemy.dontShoot) = (type_, WALL, 1 << PLAYER, 1 << WALL);
        enemy.bulletBlueprint = bullet_ ?? Bullet(ENEMY_BULLET, 0.2f, 8.0f, 0.2f, 1 << PLAYER);
        enemy.renderers = new[] { go.GetComponent<SpriteRenderer>() };
        enemy.deathSystem = Death();
        return enemy;
    }

    public static GameObject Zone(Vector2 position_, float radius_)
    {
        // A zone is a trigger without a Rigidbody2D.
        GameObject go = _Body(new GameObject("Zone"), ZONE, radius_, true, false);
        go.transform.position = position_;
        return go;
    }

    public static GameManager Game(PlayerController player_, Vector2[][] levels_, Action main_ = null, Action<int> level_ = null)
    {
        Matrix();
        // This same array becomes GameManager.levelScenes. The loop below fills it before
        // LoadScene runs, so the manager sees every level path.
        var scenes = new UnityScene[levels_.Length];
        SceneManager.AddToBuild("Scenes/Main", () =>
        {
            CameraController rig = new GameObject("CameraRig").AddComponent<CameraController>();
            rig.duration = 0.3f;
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().transform.parent = rig.transform;
            Dynamic();
            GameManager game = new GameObject("GameManager").AddComponent<GameManager>();
            (game.playerBlueprint, game.respawnTime) = (player_, 1.0f);
            game.capturePoint = new GameObject("CapturePoint").AddComponent<CapturePoint>();
            game.winText = new GameObject("WinText").AddComponent<TextMeshPro>();
            game.winText.color = Color.clear;
            game.titleScene = new UnityScene { path = "Scenes/Title" };
            game.levelScenes = scenes;
            main_?.Invoke();
        });
        SceneManager.AddToBuild("Scenes/Title", () => new GameObject("Title"));
        for (int i = 0; i < levels_.Length; ++i)
        {
            // Lambdas capture variables, and a for-loop variable is shared by all of them. Without
            // this copy, every level callback would read levels_.Length and index past the end.
            int index = i;
            scenes[i] = new UnityScene { path = "Scenes/Level" + (i + 1) };
            SceneManager.AddToBuild(scenes[i].path, () =>
            {
                Transform root = new GameObject("Hexagons").transform;
                foreach (Vector2 position in levels_[index])
                    Zone(position, 1.0f).AddComponent<Hexagon>().transform.parent = root;
                level_?.Invoke(index);
            });
        }
        // Instance is read right after LoadScene, so this relies on the Main callback having
        // created the GameManager by then.
        SceneManager.LoadScene("Scenes/Main");
        return GameManager.Instance;
    }

    public static void Axes(float move_x_, float move_y_, float fire_x_, float fire_y_)
    {
        float[] values = { move_x_, move_y_, fire_x_, fire_y_ };
        for (int i = 0; i < 4; ++i)
            Rewired.ReInput.players.GetPlayer(0).SetAxis(i, values[i]);
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field throws a
    /// NullReferenceException here rather than failing quietly.
    /// </summary>
    public static void Set(object target_, string field_, object value_) => target_.GetType().GetField(field_, FIELD).SetValue(target_, value_);

    public static T Get<T>(object target_, string field_) => (T)target_.GetType().GetField(field_, FIELD).GetValue(target_);

    /// <summary>
    /// trigger_ sets isTrigger. body_ adds a Rigidbody2D, which bullets and actors need and sensors
    /// and zones do not.
    /// </summary>
    private static GameObject _Body(GameObject go_, int layer_, float radius_, bool trigger_, bool body_)
    {
        go_.layer = layer_;
        CircleCollider2D collider = go_.AddComponent<CircleCollider2D>();
        collider.radius = radius_;
        collider.isTrigger = trigger_;
        if (body_)
            go_.AddComponent<Rigidbody2D>();
        return go_;
    }

    private static GameObject _Actor(string name_, int layer_)
    {
        // Actors get a solid 0.5-radius collider with a body, plus a SpriteRenderer and Health.
        GameObject go = _Body(Engine.CreatePrefab(name_), layer_, 0.5f, false, true);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Health>();
        return go;
    }

    private static ActorData _Data(float acceleration_, float speed_, float arena_range_)
    {
        ActorData data = ScriptableObject.CreateInstance<ActorData>();
        (data.acceleration, data.speed, data.arenaRange) = (acceleration_, speed_, arena_range_);
        return data;
    }
}
