/*
 * Checks the player, bullets, enemies, spawners and trigger zones by building objects in a scene
 * and stepping frames with Run, which comes from World along with the logs list. xUnit makes a new
 * instance for every test, so the constructor's setup runs before each one. The helpers place
 * Health targets on a chosen layer, enemies and bullets from prefabs, and spawners that record
 * their spawn events in a list. Results are read back from body positions, the private _health
 * field and the ordered children of the Dynamic Objects object.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using B = Builders;

public class ActorTests : World
{
    public ActorTests()
    {
        B.Matrix();
        B.Dynamic();
    }

    static Vector2 V(float x_, float y_) => new Vector2(x_, y_);

    /// <summary>
    /// The Rigidbody2D keeps Physics2D.Simulate from skipping this zone's pairs with bodiless
    /// colliders, and the Health gives a value to read back.
    /// </summary>
    static Health Target(float x_, float y_, int layer_)
    {
        GameObject go = B.Zone(V(x_, y_), 0.5f);
        go.layer = layer_;
        go.AddComponent<Rigidbody2D>();
        return go.AddComponent<Health>();
    }

    static float Hp(Component c_) => B.Get<float>(c_.GetComponent<Health>(), "_health");

    /// <summary>
    /// The prefab defaults to a Shooter; away_ moves only the body after instantiation, so the body
    /// starts off from where the object was placed.
    /// </summary>
    static Enemy Enemy(float x_, float y_, Enemy prefab_ = null, Vector2 away_ = default)
    {
        Enemy enemy = Object.Instantiate(prefab_ ?? B.Enemy(EnemyType.Shooter), V(x_, y_), Quaternion.identity);
        enemy.body.position += away_;
        return enemy;
    }

    static Bullet Fire(Bullet prefab_, Vector2 from_, Vector2 direction_)
    {
        Bullet bullet = Object.Instantiate(prefab_);
        bullet.Fire(from_, direction_);
        return bullet;
    }

    /// <summary>
    /// Spawned effects and enemies are read as this object's children, in the order they were
    /// added.
    /// </summary>
    static Transform Effects => GameObject.Find("Dynamic Objects").transform;

    /// <summary>
    /// The Vector3 becomes a Vector2 by dropping z, so only x and y are compared, within 1e-4.
    /// </summary>
    static bool Near(Vector2 a_, Vector3 b_) => Vector2.Distance(a_, b_) < 1e-4f;

    [Fact]
    public void PlayerMovement()
    {
        B.Axes(1, 0, 0, 0);
        PlayerController player = Object.Instantiate(B.Player());
        player.actor.acceleration = 0.5f;
        Run(6);
        Assert.Equal(0.2f * (0.5f + 0.55f + 0.555f + 0.5555f + 0.55555f), player.body.position.x, 5);
        player.actor.acceleration = 1.0f;
        B.Axes(1, 1, 0, 0);
        Run(6);
        // On the diagonal the y share of a unit speed is 0.7071, the sine of 45 degrees, so each
        // of the last three frames adds 0.2 * 0.7071 after two slower ones.
        Assert.Equal(0.2f * (0.68775f + 0.70586f + 3 * 0.7071f), player.body.position.y, 4);
        Assert.Equal(45.0f, player.body.rotation, 2);
        B.Axes(1, 1, -1, 0);
        Run(3);
        Assert.Equal(180.0f, player.body.rotation, 2);
        B.Axes(0, 1, 0, 0);
        Run(300);
        Assert.Equal(12.0f, player.body.position.magnitude, 4);
    }

    [Fact]
    public void PlayerShooting()
    {
        GameManager game = B.Game(B.Player(B.Bullet(B.PLAYER_BULLET, 0.1f, 100, 0, 0)), new[] { new[] { V(8, 8) } });
        Run(4);
        game.player.player.fireRate = 0.09f;
        B.Axes(0, 0, 0, 1);
        Run(1);
        Bullet first = Object.FindObjectOfType<Bullet>();
        Assert.True(first.body.position == V(0, 0.35f) && Camera.main.transform.localPosition.magnitude > 0.01f);
        Run(29);
        Bullet[] bullets = Object.FindObjectsOfType<Bullet>();
        // At fireRate 0.09, thirty frames of fire leave five bullets spaced 0.5 apart in y: the
        // first at 2.75, the next at 2.25.
        Assert.True(bullets.Length == 5 && Near(V(0, 2.75f), first.body.position) && Near(V(0, 2.25f), bullets[1].body.position));
    }

    [Fact]
    public void BulletHitsOnlyTheEnemyBody()
    {
        Enemy enemy = Enemy(4, 0);
        B.Zone(V(1.5f, 0), 1).AddComponent<Hexagon>();
        Bullet bullet = Fire(B.Bullet(B.PLAYER_BULLET, 0.4f, 8, 0.25f, 1 << B.ENEMY), V(0, 0), V(1, 0));
        Run(3);
        Assert.Equal(0.8f, bullet.body.position.x, 5);
        Run(30);
        // Only the enemy is hit: its health is left at 0.75, and the first effect sits at x 3.6 in
        // front of the enemy at 4, not at the Hexagon zone at 1.5 that the bullet passed through.
        Assert.True(!bullet && Hp(enemy) == 0.75f && Near(V(3.6f, 0), Effects.GetChild(0).position));
    }

    [Fact]
    public void BulletRangeTriggerBlastFalloff()
    {
        // far flies up +y, where nothing stands; blocked flies along +x into a wall-layer target
        // at 5 that its enemy-only mask leaves out.
        Bullet far = Fire(B.Bullet(B.PLAYER_BULLET, 0.4f, 7.9f, 1, 1 << B.ENEMY), V(0, 0), V(0, 1));
        Health wall = Target(5, 0, B.WALL);
        Bullet blocked = Fire(B.Bullet(B.PLAYER_BULLET, 0.4f, 8, 1, 1 << B.ENEMY), V(0, 0), V(1, 0));
        Health[] hit = { Target(21, 0, B.ENEMY), Target(20, 3.2f, B.PLAYER), Target(19, 0, B.WALL), Target(20, -3.6f, B.ENEMY) };
        Bullet blast = B.Bullet(B.ENEMY_BULLET, 0, 3, 1, (1 << B.PLAYER) | (1 << B.ENEMY));
        blast.data.falloffDamage = true;
        blast.data.falloffCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        blast = Fire(blast, V(20, 0), V(1, 0));
        Run(1);
        Assert.False(blast);
        // Rounded health after the blast: the enemy 1 away is emptied, the player 3.2 away keeps
        // 0.4, the wall-layer target is outside the mask, and the enemy 3.6 away is out of reach.
        Assert.Equal(new[] { 0, 0.4f, 1, 1 }, System.Array.ConvertAll(hit, h_ => (float)System.Math.Round(Hp(h_), 4)));
        Run(22);
        // The wall stops blocked without losing health, since its layer is not in the bullet's
        // mask.
        Assert.True(Near(V(0, 7.6f), far.body.position) && !blocked && Hp(wall) == 1);
        Run(1);
        // far ends on the next frame, and its end effect is child 2, at y 8.
        Assert.True(!far && Near(V(0, 8), Effects.GetChild(2).position));
    }

    [Fact]
    public void EnemyPursuesFiresDies()
    {
        Health player = Target(0, 0, B.PLAYER);
        Enemy enemy = Enemy(6, 0);
        Run(330);
        Assert.True(enemy.hasTarget && enemy.body.position.x < 5.1f && Hp(player) < 0.81f);
        enemy.GetComponent<Health>().Damage(1);
        Run(1);
        // The death effect is the newest child of Dynamic Objects, placed at the enemy body's last
        // position.
        Assert.True(!enemy && Near(enemy.body.position, Effects.GetChild(Effects.childCount - 1).position));
    }

    [Fact]
    public void EnemyHeadingsAndAvoidance()
    {
        // The bodies of the outer enemies start at -57 and 65, and the players stand at -30, 0 and
        // 30.
        Enemy[] enemies = { Enemy(-60, 0, null, V(3, 0)), Enemy(-22, 0), Enemy(3.5f, 0), Enemy(31.5f, 0), Enemy(60, 0, null, V(5, 0)) };
        Enemy neighbour = Enemy(63.5f, 0);
        foreach (float x in new[] { -30f, 0, 30 })
            Target(x, 0, B.PLAYER);
        // Gives each enemy's unit displacement over 10 frames.
        Vector2[] Headings()
        {
            Vector2[] from = System.Array.ConvertAll(enemies, e_ => e_.body.position);
            Run(10);
            for (int i = 0; i < from.Length; ++i)
                from[i] = (enemies[i].body.position - from[i]).normalized;
            return from;
        }
        Run(2);
        // Only four headings are checked here: the two western enemies go -x, the one 3.5 from the
        // centre player goes -y, and the one 1.5 past the player at 30 goes +x.
        Vector2[] first = Headings(), expected = { V(-1, 0), V(-1, 0), V(0, -1), V(1, 0) };
        for (int i = 0; i < 4; ++i)
            Assert.True(Vector2.Dot(expected[i], first[i]) > 0.999f);
        Run(30);
        // The fifth enemy, 1.5 from its neighbour at 63.5, heads down-left; once the neighbour is
        // destroyed, it heads straight along -x.
        Assert.True(Vector2.Dot(V(-1, -1).normalized, Headings()[4]) > 0.99f);
        Object.Destroy(neighbour.gameObject);
        Run(30);
        Assert.True(Vector2.Dot(V(-1, 0), Headings()[4]) > 0.99f);
    }

    [Fact]
    public void EnemyWallBlocksFireAndSlides()
    {
        GameObject Wall(float x_, float y_, float width_, float height_)
        {
            GameObject go = new GameObject("Wall") { layer = B.WALL };
            go.transform.position = V(x_, y_);
            go.AddComponent<BoxCollider2D>().size = V(width_, height_);
            return go;
        }
        // The 1 by 40 wall at x 2 stands between the player at 0 and the enemy at 4; the second
        // wall spans x 30 to 50 and y -2.5 to -1.5.
        GameObject wall = Wall(2, 0, 1, 40);
        Wall(40, -2, 20, 1);
        Health player = Target(0, 0, B.PLAYER);
        Enemy(4, 0);
        Enemy slider = Enemy(40, -6, null, V(0, 4.95f));
        Run(60);
        // The slider's body starts at (40, -1.05), just above that wall, and should stay near y -1
        // while it drifts to x 39.0 to 39.6.
        Assert.InRange(slider.body.position.x, 39.0f, 39.6f);
        Assert.InRange(slider.body.position.y, -1.01f, -0.99f);
        Run(180);
        Assert.True(Hp(player) == 1 && Object.FindObjectsOfType<Bullet>().Length == 0);
        Object.Destroy(wall);
        Run(300);
        Assert.True(Hp(player) < 0.81f);
    }

    [Fact]
    public void BombDiesInOneBlast()
    {
        Health player = Target(0, 0, B.PLAYER);
        Enemy bomb = Enemy(3, 0, B.Enemy(EnemyType.Bomb, B.Bullet(B.ENEMY_BULLET, 0, 3, 1, 1 << B.PLAYER)));
        Run(1, 0.1f); // several physics steps in the frame it dies
        Run(2);
        Assert.False(bomb);
        Assert.Equal(0, Hp(player));
        // There are exactly two effects, despite the several physics steps in the frame in which
        // the bomb died.
        Assert.Equal(2, Effects.childCount);
    }

    [Fact]
    public void MissingComponentReported()
    {
        Enemy prefab = B.Enemy(EnemyType.Shooter);
        Object.Destroy(prefab.GetComponent<CircleCollider2D>());
        // Unity's Destroy waits for the end of the frame, so one frame runs before the clone is
        // made without the collider.
        Run(1);
        Enemy(0, 0, prefab);
        Run(2);
        Assert.Contains("<color=red>Missing CircleCollider2D on 'Enemy(Clone)'</color>", logs);
    }

    /// <summary>
    /// range_ holds the arc's start and end angles in degrees, and each spawn event is added to
    /// events_.
    /// </summary>
    static Spawn Spawner(float x_, int amount_, List<EventBase> events_, float from_ = 0, float to_ = 360)
    {
        Spawn spawn = new GameObject("Spawner").AddComponent<Spawn>();
        spawn.transform.position = V(x_, 5);
        (spawn.amount, spawn.spawnRate, spawn.range, spawn.blueprint) = (amount_, 0, V(from_, to_), B.Enemy(EnemyType.Shooter));
        spawn.OnSpawn += events_.Add;
        return spawn;
    }

    static Vector2 Polar(float x_, float degrees_) => V(x_, 5) + 2 * V(Mathf.Cos(degrees_ * Mathf.Deg2Rad), Mathf.Sin(degrees_ * Mathf.Deg2Rad));

    [Fact]
    public void SpawnerAmountRateCircle()
    {
        var events = new List<EventBase>();
        Spawn spawn = Spawner(5, 3, events);
        spawn.spawnRate = 0.2f;
        spawn.Begin(null);
        Run(1);
        spawn.Begin(null);
        Run(10);
        Assert.Single(events);
        Run(4);
        Assert.Equal(2, events.Count);
        Run(60);
        Assert.Equal(3, Effects.childCount);
        // Three spawns over 360 degrees are 120 apart, at 120, 240 and 360, and 360 is the same
        // point as 0.
        float[] angles = { 120, 240, 0 };
        for (int i = 0; i < 3; ++i)
            Assert.True(events[i].origin == spawn.gameObject && events[i].target == Effects.GetChild(i).gameObject
                && Near(Polar(5, angles[i]), events[i].position) && Near(events[i].position, Effects.GetChild(i).position));
    }

    [Fact]
    public void SpawnPartialArc()
    {
        var events = new List<EventBase>();
        Spawner(20, 4, events, 0, 90).Begin(null);
        Spawner(40, 1, events, 45, 90).Begin(null);
        Run(5);
        // Four spawns over 0 to 90 land 30 apart with both ends used (0, 30, 60, 90), and the
        // single spawn on 45 to 90 lands at 45; the second spawner's event follows the first
        // spawner's first.
        Vector2[] expected = { Polar(20, 0), Polar(40, 45), Polar(20, 30), Polar(20, 60), Polar(20, 90) };
        Assert.Equal(5, events.Count);
        for (int i = 0; i < 5; ++i)
            Assert.True(Near(expected[i], events[i].position));
    }

    [Fact]
    public void ZoneStartsSpawnerSoundTheme()
    {
        var heard = new List<string>();
        AudioManager audio = new GameObject("Audio").AddComponent<AudioManager>();
        audio.OnAudioEvent += e_ => heard.Add(e_.data.id + " " + e_.target.name + " " + e_.position);
        audio.OnAudioThemeEvent += (theme_, intensity_) => heard.Add(theme_.name + " " + intensity_);
        GameObject zone = B.Zone(V(3, 0), 1);
        EventTrigger trigger = zone.AddComponent<EventTrigger>();
        trigger.triggerTag = "Player";
        AudioThemeGate gate = zone.AddComponent<AudioThemeGate>();
        gate.audioTheme = ScriptableObject.CreateInstance<AudioThemeData>();
        gate.audioTheme.name = "Calm";
        trigger.OnEvent += Spawner(20, 1, new List<EventBase>()).Begin;
        trigger.OnEvent += zone.AddComponent<AudioEventDispatch>().OnEvent;
        zone.GetComponent<AudioEventDispatch>().audioEvent = new AudioData { id = 3 };
        trigger.OnEvent += gate.OnEvent;
        trigger.OnEvent += e_ => heard.Add(e_.origin.name + " " + e_.target.name + " " + e_.position);
        // This enemy-layer target sits inside the zone but sets nothing off, since the trigger
        // waits for the Player tag.
        Target(3, 0.5f, B.ENEMY);
        B.Axes(1, 0, 0, 0);
        Object.Instantiate(B.Player());
        Run(30);
        // Each handler runs once in the order it subscribed, even though the player stays in the
        // zone for 30 frames: the audio event with id 3 at the zone, the Calm theme at intensity
        // 1, then the test's own line.
        Assert.Equal(new[] { "3 Zone (3.00, 0.00)", "Calm 1", "Zone Player(Clone) (3.00, 0.00)" }, heard);
        // Only the spawner made an Enemy; the target at (3, 0.5) has Health but no Enemy.
        Assert.Single(Object.FindObjectsOfType<Enemy>());
    }
}
