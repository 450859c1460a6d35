// The start: a short console host that does Unity's part and no more. It builds what Unity would
// read from the scene and asset files (blank clips and sprites stand for the missing art), sets
// the physics layer matrix, feeds the controller from standard input and runs the frame loop.
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using Rewired;
using TMPro;

public static class Program
{
    // --- layers (Unity's project settings) ---
    const int PLAYER = 8, ENEMY = 9, PLAYER_BULLET = 10, ENEMY_BULLET = 11, SENSOR = 12, ZONE = 13, WALL = 14;
    /// <summary>
    /// Every Engine.Frame call gets this step, so an input line asking for 60 frames hands the
    /// engine 60 × 1/60 = 1 second in total.
    /// </summary>
    const float FRAME_TIME = 1.0f / 60.0f;

    /// <summary>
    /// Filled by _MakeAssets, which therefore has to run before the prefabs are made and before any
    /// scene loads.
    /// </summary>
    static AudioManagerData _audio;
    static AudioThemeData _calm, _battle;
    /// <summary>
    /// Set by _MakePrefabs and read by the level builders only when their scene loads, not when the
    /// lambdas are registered, so they are filled by then.
    /// </summary>
    static Enemy _enemy_blueprint, _bomb_blueprint;
    static string _level = "-";
    static int _frame;

    public static int Main()
    {
        // State is cleared before anything is created, and the fixed seed gives Random the same
        // sequence on every run, so the same input can replay the same game.
        Engine.Reset();
        UnityEngine.Random.InitState(1);
        _SetLayerMatrix();
        _MakeAssets();

        PlayerController player_blueprint = _MakePrefabs();
        // Each scene is a builder callback that runs when its path is loaded, not now; Main gets
        // the player prefab through this closure rather than through a field.
        SceneManager.AddToBuild("Scenes/Main", () => _BuildMain(player_blueprint));
        SceneManager.AddToBuild("Scenes/Title", () => new GameObject("Title").AddComponent<Rotator>());
        // Level1: hexagons at (4, 0) and (4, 4), trigger zone at (-4, 0), shooter spawner at (-9,
        // 3), calm theme.
        SceneManager.AddToBuild("Scenes/Level1", () => _BuildLevel("Level1",
            new[] { new Vector2(4, 0), new Vector2(4, 4) }, new Vector2(-4, 0), new Vector2(-9, 3), _enemy_blueprint, _calm));
        SceneManager.AddToBuild("Scenes/Level2", () => _BuildLevel("Level2",
            new[] { new Vector2(0, -4), new Vector2(-4, -4) }, new Vector2(0, 5), new Vector2(0, 10), _bomb_blueprint, _battle));
        SceneManager.LoadScene("Scenes/Main");

        // Each line's four values go to player 0's axes 0 to 3 in the order MOVE_X, MOVE_Y,
        // FIRE_X, FIRE_Y.
        Player input = ReInput.players.GetPlayer(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null separator splits on any whitespace and RemoveEmptyEntries drops the gaps, so
            // extra spaces or tabs don't shift fields; blank lines and lines starting with # are
            // skipped silently.
            string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#")) continue;
            float[] values = new float[5];
            // Exactly five numbers are required, and parsing stops at the first failure;
            // InvariantCulture reads "0.5" the same under any locale.
            bool ok = parts.Length == 5;
            for (int i = 0; ok && i < 5; ++i)
                ok = float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]);
            // A rejected line, such as one with a negative frame count, changes nothing: the axes
            // keep their old values and no frames run.
            if (!ok || values[0] < 0)
            {
                Console.WriteLine("bad input line (want FRAMES MOVE_X MOVE_Y FIRE_X FIRE_Y): " + line);
                continue;
            }
            for (int i = 1; i < 5; ++i)
                input.SetAxis(i - 1, values[i]);
            // The cast truncates, so "2.9 1 0 0 0" runs 2 frames, and "0 1 0 0 0" runs none but
            // still sets the axes and prints a state line.
            for (int i = 0; i < (int)values[0]; ++i, ++_frame)
                Engine.Frame(FRAME_TIME);
            _PrintState();
        }
        return 0;
    }

    // ------------------------------------------------------------------------

    static void _PrintState()
    {
        GameManager game = GameManager.Instance;
        PlayerController player = game.player;
        // Uses the engine's bool test on objects, so a missing or destroyed player prints "none"
        // instead of throwing.
        string where = player ? player.body.position.ToString() : "none";
        // Only alpha is checked: any value above 0, even 0.01, prints "shown"; the text starts as
        // Color.clear, whose alpha is 0.
        bool won = game.winText.color.a > 0.0f;
        // FindObjectsOfType counts only enemies and bullets that are live in loaded scenes.
        Console.WriteLine(string.Format("state frame={0} level={1} player={2} enemies={3} bullets={4} win={5}",
            _frame, _level, where, UnityEngine.Object.FindObjectsOfType<Enemy>().Length, UnityEngine.Object.FindObjectsOfType<Bullet>().Length,
            won ? "shown" : "hidden"));
    }

    /// <summary>
    /// Pairs not listed keep colliding: player bullets still meet enemies and the wall, enemy
    /// bullets the player and the wall, the player meets zones, and sensors meet enemies.
    /// </summary>
    static void _SetLayerMatrix()
    {
        foreach (int bullet in new[] { PLAYER_BULLET, ENEMY_BULLET })
        {
            foreach (int other in new[] { PLAYER_BULLET, ENEMY_BULLET, SENSOR, ZONE })
                Physics2D.IgnoreLayerCollision(bullet, other, true);
        }
        Physics2D.IgnoreLayerCollision(PLAYER_BULLET, PLAYER, true);
        Physics2D.IgnoreLayerCollision(ENEMY_BULLET, ENEMY, true);
        Physics2D.IgnoreLayerCollision(SENSOR, ZONE, true);
        Physics2D.IgnoreLayerCollision(SENSOR, PLAYER, true);
        Physics2D.IgnoreLayerCollision(SENSOR, WALL, true);
    }

    static void _MakeAssets()
    {
        _audio = ScriptableObject.CreateInstance<AudioManagerData>();
        foreach (string sound in new[] { "music", "spawn", "shot", "hit", "hum" })
            _audio.Add(sound);
        _calm = ScriptableObject.CreateInstance<AudioThemeData>();
        _calm.name = "Calm";
        _battle = ScriptableObject.CreateInstance<AudioThemeData>();
        _battle.name = "Battle";
    }

    static AudioClip _Clip(string name_, float seconds_)
    {
        // The length counts samples per channel at 44100 Hz, so 0.5 seconds gives (int)(44100 ×
        // 0.5) = 22050.
        return AudioClip.Create(name_, (int)(44100 * seconds_), 2, 44100, false);
    }

    static T _Add<T>(GameObject go_) where T : Component
    {
        return go_.AddComponent<T>();
    }

    static void _Circle(GameObject go_, float radius_, bool trigger_)
    {
        CircleCollider2D collider = _Add<CircleCollider2D>(go_);
        collider.radius = radius_;
        collider.isTrigger = trigger_;
    }

    static GameObject _Child(GameObject parent_, string name_)
    {
        GameObject go = new GameObject(name_);
        go.transform.parent = parent_.transform;
        return go;
    }

    /// <summary>Sets a [SerializeField] private field, as Unity's scene loader does.</summary>
    static void _Set(object target_, string field_, object value_)
    {
        // These flags find only non-public instance fields, and not private ones declared in base
        // classes; a misspelt name gives null and SetValue then throws NullReferenceException.
        target_.GetType().GetField(field_, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target_, value_);
    }

    // --- prefabs ------------------------------------------------------------

    static PlayerController _MakePrefabs()
    {
        GameObject death = Engine.CreatePrefab("DeathEffect");
        // In Unity MainModule is a struct whose setters write through to the particle system, so
        // setting duration on this copy still changes the prefab.
        ParticleSystem.MainModule main = _Add<ParticleSystem>(death).main;
        main.duration = 1.0f;

        // After the layer come speed, range, damage and the damageLayers mask: player shots get
        // ENEMY (1 << 9 = 512), enemy shots get PLAYER (1 << 8 = 256).
        Bullet player_bullet = _MakeBullet("PlayerBullet", PLAYER_BULLET, 0.4f, 8.0f, 0.25f, 1 << ENEMY, death);
        Bullet enemy_bullet = _MakeBullet("EnemyBullet", ENEMY_BULLET, 0.2f, 8.0f, 0.2f, 1 << PLAYER, death);
        // Speed 0 and range 3; the falloff curve runs from 1 at 0 to 0 at 1, so 0.5 midway. Each
        // bullet has its own BulletData, so this touches no other bullet.
        Bullet blast = _MakeBullet("Blast", ENEMY_BULLET, 0.0f, 3.0f, 1.0f, 1 << PLAYER, death);
        blast.data.falloffDamage = true;
        blast.data.falloffCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

        ActorData actor = ScriptableObject.CreateInstance<ActorData>();
        actor.spawnSFX = _audio.Get("spawn");
        actor.acceleration = 1.0f;
        actor.arenaRange = 12.0f;
        PlayerData player_data = ScriptableObject.CreateInstance<PlayerData>();

        GameObject go = Engine.CreatePrefab("Player");
        go.layer = PLAYER;
        // The zone's triggerTag in _BuildLevel uses this same "Player" string.
        go.tag = "Player";
        SpriteRenderer sprite = _Add<SpriteRenderer>(go);
        _Circle(go, 0.5f, false);
        _Add<Rigidbody2D>(go);
        _Add<PlayerInput>(go);
        Health health = _Add<Health>(go);
        health.shake = true;
        health.takeDamage = _audio.Get("hit");
        PlayerController player = _Add<PlayerController>(go);
        player.actor = actor;
        player.player = player_data;
        player.renderers = new[] { sprite };
        player.bulletBlueprint = player_bullet;
        player.deathSystem = death;

        _enemy_blueprint = _MakeEnemy("Enemy", EnemyType.Shooter, enemy_bullet, death);
        // Each _MakeEnemy call makes its own EnemyData, so this targetDistance of 2 changes bombs
        // only, not shooters.
        _bomb_blueprint = _MakeEnemy("Bomb", EnemyType.Bomb, blast, death);
        _bomb_blueprint.enemy.targetDistance = 2.0f;
        return player;
    }

    static Bullet _MakeBullet(string name_, int layer_, float speed_, float range_, float damage_, int damage_layers_, GameObject death_)
    {
        GameObject go = Engine.CreatePrefab(name_);
        go.layer = layer_;
        _Circle(go, 0.1f, true);
        _Add<Rigidbody2D>(go);
        Bullet bullet = _Add<Bullet>(go);
        bullet.data = ScriptableObject.CreateInstance<BulletData>();
        bullet.data.speed = speed_;
        bullet.data.range = range_;
        bullet.data.damage = damage_;
        bullet.data.damageLayers = damage_layers_;
        bullet.shoot = _audio.Get("shot");
        bullet.deathSystem = death_;
        return bullet;
    }

    static Enemy _MakeEnemy(string name_, EnemyType type_, Bullet bullet_, GameObject death_)
    {
        ActorData actor = ScriptableObject.CreateInstance<ActorData>();
        actor.spawnSFX = _audio.Get("spawn");
        actor.speed = 0.05f;
        actor.arenaRange = 14.0f;
        EnemyData data = ScriptableObject.CreateInstance<EnemyData>();
        data.type = type_;
        data.wallLayer.index = WALL;
        // pursueLayers holds PLAYER (1 << 8 = 256) and dontShoot holds WALL (1 << 14 = 16384),
        // while wallLayer takes the plain index 14.
        data.pursueLayers = 1 << PLAYER;
        data.dontShoot = 1 << WALL;

        GameObject go = Engine.CreatePrefab(name_);
        go.layer = ENEMY;
        SpriteRenderer sprite = _Add<SpriteRenderer>(go);
        _Circle(go, 0.5f, false);
        _Add<Rigidbody2D>(go);
        Health health = _Add<Health>(go);
        health.takeDamage = _audio.Get("hit");

        // On SENSOR with a 1.5 trigger, three times the body's 0.5; the layer matrix keeps it out
        // of contact with the player, zones, walls and bullets.
        GameObject sensor_go = _Child(go, "Sensor");
        sensor_go.layer = SENSOR;
        _Circle(sensor_go, 1.5f, true);
        ActorSensor sensor = _Add<ActorSensor>(sensor_go);
        sensor.layers = 1 << ENEMY;

        Enemy enemy = _Add<Enemy>(go);
        enemy.actor = actor;
        enemy.enemy = data;
        enemy.bulletBlueprint = bullet_;
        enemy.avoidSensor = sensor;
        enemy.renderers = new[] { sprite };
        enemy.deathSystem = death_;
        return enemy;
    }

    // --- scenes -------------------------------------------------------------

    static void _BuildMain(PlayerController player_blueprint_)
    {
        GameObject audio_go = new GameObject("AudioManager");
        AudioManager audio = _Add<AudioManager>(audio_go);
        // AudioManager's data field is private, so it is set by reflection under the name _data.
        _Set(audio, "_data", _audio);
        audio.masterMixer = new AudioMixer();
        audio.sfxMixer = new AudioMixer();
        audio.ambMixer = new AudioMixer();
        audio.mxMixer = new AudioMixer();

        // Arguments are sound, loop, spatial and clips: music and hum loop and so get a 0.5 s
        // fade-out, and hit alone is spatial and gets a 0.1 s fade-in.
        _Listener(audio_go, "music", true, false, _Clip("MainTheme", 60));
        _Listener(audio_go, "spawn", false, false, _Clip("Spawn", 0.5f));
        _Listener(audio_go, "shot", false, false, _Clip("Shot1", 0.2f), _Clip("Shot2", 0.2f));
        _Listener(audio_go, "hit", false, true, _Clip("Hit", 0.3f));
        _Listener(audio_go, "hum", true, false, _Clip("Hum", 4));

        GameObject soundtrack_go = new GameObject("Soundtrack");
        AudioSoundtrack soundtrack = _Add<AudioSoundtrack>(soundtrack_go);
        soundtrack.outputInfo = true;
        AudioTheme calm = _Theme(soundtrack_go, _calm, true, _Clip("Calm1", 30), _Clip("Calm2", 30));
        AudioTheme battle = _Theme(soundtrack_go, _battle, false, _Clip("Battle1", 20), _Clip("Battle2", 20));
        // One transition, calm to battle, with the spawn sound as its stinger; none leads back
        // from battle to calm.
        AudioThemeTransition transition = new AudioThemeTransition();
        transition.from = calm;
        transition.to = battle;
        transition.stingerEvent = _audio.Get("spawn");
        soundtrack.transitions = new[] { transition };

        GameObject rig = new GameObject("CameraRig");
        CameraController camera_controller = _Add<CameraController>(rig);
        camera_controller.duration = 0.3f;
        GameObject camera_go = _Child(rig, "Main Camera");
        camera_go.tag = "MainCamera";
        _Add<Camera>(camera_go);

        new GameObject("Dynamic Objects");

        GameObject capture_go = new GameObject("CapturePoint");
        CapturePoint capture = _Add<CapturePoint>(capture_go);
        capture.OnBegin += e_ => Console.WriteLine("capture point begins");

        GameObject win_go = new GameObject("WinText");
        TextMeshPro win = _Add<TextMeshPro>(win_go);
        win.text = "You win!";
        win.color = Color.clear;

        GameObject game_go = new GameObject("GameManager");
        GameManager game = _Add<GameManager>(game_go);
        game.playerBlueprint = player_blueprint_;
        // These paths must match the keys given to SceneManager.AddToBuild in Main.
        game.titleScene = new UnityScene { path = "Scenes/Title" };
        game.levelScenes = new[] { new UnityScene { path = "Scenes/Level1" }, new UnityScene { path = "Scenes/Level2" } };
        game.capturePoint = capture;
        game.mainMX = _audio.Get("music");
        game.winText = win;
        game.OnGameReset += e_ => Console.WriteLine("game reset");
    }

    static void _Listener(GameObject parent_, string sound_, bool loop_, bool spatial_, params AudioClip[] clips_)
    {
        AudioEventListener listener = _Add<AudioEventListener>(_Child(parent_, "Listener_" + sound_));
        listener.outputInfo = true;
        listener.loop = loop_;
        listener.isSpatial = spatial_;
        listener.fadeInTime = spatial_ ? 0.1f : 0.0f;
        listener.fadeOutTime = loop_ ? 0.5f : 0.0f;
        listener.eventId = _audio.Get(sound_);
        // _audio_clips is private, so it goes through _Set as a new List holding the params clips.
        _Set(listener, "_audio_clips", new System.Collections.Generic.List<AudioClip>(clips_));
    }

    static AudioTheme _Theme(GameObject parent_, AudioThemeData data_, bool loop_, params AudioClip[] clips_)
    {
        AudioTheme theme = _Add<AudioTheme>(_Child(parent_, data_.name));
        theme.outputInfo = true;
        theme.audioThemeData = data_;
        theme.loop = loop_;
        theme.clips = clips_;
        theme.replayDelay = 10.0f;
        return theme;
    }

    static void _BuildLevel(string name_, Vector2[] hexagons_, Vector2 zone_, Vector2 spawn_, Enemy blueprint_, AudioThemeData theme_)
    {
        _level = name_;
        Console.WriteLine(name_ + " loads: hexagons at " + string.Join(" ", Array.ConvertAll(hexagons_, h_ => h_.ToString()))
            + ", zone at " + zone_ + ", spawner at " + spawn_);

        GameObject hex_root = new GameObject("Hexagons");
        // Each position becomes a Hexagon under one Hexagons root, on ZONE with a trigger circle
        // of radius 1.
        foreach (Vector2 position in hexagons_)
        {
            GameObject go = _Child(hex_root, "Hexagon");
            go.layer = ZONE;
            go.transform.position = position;
            _Circle(go, 1.0f, true);
            Hexagon hex = _Add<Hexagon>(go);
            hex.OnCompleted += e_ => Console.WriteLine("hexagon at " + (Vector2)e_.origin.transform.position + " completed");
        }

        GameObject spawn_go = new GameObject("Spawner");
        spawn_go.transform.position = spawn_;
        Spawn spawn = _Add<Spawn>(spawn_go);
        // Spawn gets amount 3 and radius 1.5 here; it starts only through Begin, which the zone's
        // trigger calls.
        spawn.amount = 3;
        spawn.radius = 1.5f;
        spawn.blueprint = blueprint_;

        GameObject zone = new GameObject("Zone");
        zone.layer = ZONE;
        zone.transform.position = zone_;
        _Circle(zone, 1.5f, true);
        EventTrigger trigger = _Add<EventTrigger>(zone);
        trigger.triggerTag = "Player";
        // Four handlers are added to this one trigger: spawning, the spawn sound, the theme gate
        // and the hum.
        trigger.OnEvent += spawn.Begin;
        AudioEventDispatch dispatch = _Add<AudioEventDispatch>(zone);
        dispatch.audioEvent = _audio.Get("spawn");
        trigger.OnEvent += dispatch.OnEvent;
        AudioThemeGate gate = _Add<AudioThemeGate>(zone);
        gate.audioTheme = theme_;
        trigger.OnEvent += gate.OnEvent;

        GameObject hum_go = new GameObject("Hum");
        hum_go.transform.position = spawn_;
        AudioEventTrigger hum = _Add<AudioEventTrigger>(hum_go);
        hum.behaviour = AudioEventTrigger.BehaviourType.ToggleOnAndOff;
        hum.audioData = _audio.Get("hum");
        hum.minRange = 3.0f;
        hum.maxRange = 8.0f;
        trigger.OnEvent += e_ => hum.Activate();

        GameObject wall = new GameObject("Wall");
        wall.layer = WALL;
        wall.transform.position = new Vector3(0, -8, 0);
        // A 16 by 1 box centred at (0, -8), so it spans x from -8 to 8; bullets of both sides
        // still collide with it, sensors do not.
        _Add<BoxCollider2D>(wall).size = new Vector2(16, 1);
    }
}
