/*
 * Plays whole games through the Builders scenes: capturing hexagons, advancing levels, showing the
 * win text, dying, resetting and respawning, and the camera rig following the player. Each case
 * calls Game, waits four frames for the player to appear at the origin, then moves the player with
 * Teleport or Axes and counts manager and capture-point events across Run calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using B = Builders;

public class GameFlowTests : World
{
    /// <summary>
    /// Level scenes load alongside Title, so a level only counts as loaded when both scenes are.
    /// </summary>
    static bool Loaded(string level_) => SceneManager.GetSceneByPath("Scenes/Title").isLoaded && SceneManager.GetSceneByPath("Scenes/" + level_).isLoaded;

    static Vector2 V(float x_, float y_) => new Vector2(x_, y_);

    [Fact]
    public void LevelFlowUntilTheWinText()
    {
        GameManager game = B.Game(B.Player(), new[] { new[] { V(4, 0), V(-4, 0) }, new[] { V(0, 4) } });
        int begun = 0, completed = 0;
        game.capturePoint.OnBegin += e_ => ++begun;
        Run(4);
        PlayerController first = game.player;
        Assert.True(Loaded("Level1") && first.body.position == Vector2.zero);
        Object.FindObjectsOfType<Hexagon>()[0].OnCompleted += e_ => ++completed;
        Object.Instantiate(B.Enemy(EnemyType.Shooter), V(-4, 0), Quaternion.identity);
        // Stepping on the free hexagon, off it, then on again completes it twice. The capture
        // point has not begun at this stage.
        foreach (Vector2 at in new[] { V(4, 0), V(0, 0), V(4, 0) })
        {
            first.Teleport(at);
            Run(3);
        }
        Assert.True(completed == 2 && first && begun == 0);
        first.Teleport(V(-4, 0));
        Run(5);
        // Touching the enemy-held hexagon begins the capture once, removes the first player, and
        // swaps Level1 for Level2.
        Assert.True(begun == 1 && !first && Loaded("Level2") && !Loaded("Level1"));
        Run(70);
        game.player.Teleport(V(0, 4));
        Run(30);
        Assert.True(begun == 2 && game.player && Loaded("Level2"));
        // Winning turns the win text from clear to black. A later death still respawns the player
        // and does not begin another capture.
        Assert.Equal(Color.black, game.winText.color);
        game.player.GetComponent<Health>().Damage(1.0f);
        Run(80);
        Assert.True(begun == 2 && game.player);
    }

    [Fact]
    public void PlayerDeathResetsAndRespawns()
    {
        GameManager game = B.Game(B.Player(), new[] { new[] { V(8, 8) } });
        int resets = 0;
        game.OnGameReset += e_ => ++resets;
        Run(4);
        PlayerController first = game.player;
        GameObject hexagons = GameObject.Find("Hexagons");
        // The new player starts nearly transparent and is fully opaque after 60 frames.
        Assert.True(first.body.position == Vector2.zero && first.renderers[0].color.a < 0.1f);
        Enemy enemy = Object.Instantiate(B.Enemy(EnemyType.Shooter), V(-10, 5), Quaternion.identity);
        Run(60);
        Assert.Equal(1.0f, first.renderers[0].color.a);
        first.GetComponent<Health>().Damage(1.0f);
        Run(1);
        Transform effects = GameObject.Find("Dynamic Objects").transform;
        // The death also removes the enemy, fires one reset, and leaves two death effects under
        // Dynamic Objects, the second at the enemy's position.
        Assert.True(!first && !enemy && resets == 1 && effects.childCount == 2);
        Assert.Equal(new Vector3(-10, 5, 0), effects.GetChild(1).position);
        Assert.True(Camera.main.transform.localPosition.magnitude > 0.5f);
        Run(55);
        // The level reloads with a new Hexagons root before the player is back; the respawn
        // follows about 1 s after the death.
        Assert.True(game.player == null && !hexagons && GameObject.Find("Hexagons"));
        Run(10);
        Assert.True(game.player && game.player.body.position == Vector2.zero);
    }

    [Fact]
    public void CameraFollowsLeansEasesDrifts()
    {
        GameManager game = B.Game(B.Player(), new[] { new[] { V(8, 8) } });
        // A respawn time of 100 keeps the player dead for the rest of this case, so only the drift
        // back is observed.
        game.respawnTime = 100;
        CameraController rig = CameraController.Instance;
        rig.maxSpeed = 1000;
        Run(4);
        game.player.Teleport(V(3, 1));
        B.Axes(0, 0, 1, 0);
        Run(120);
        // Aiming +x from (3,1) leans the rig one unit ahead, to (4,1), at z -100.
        Assert.True((rig.transform.position - new Vector3(4, 1, -100)).magnitude < 0.001f);
        B.Axes(0, 0, 0, 0);
        rig.Shake(1);
        Run(3);
        rig.Shake(1);
        Run(1);
        Assert.True(Camera.main.transform.localPosition.magnitude > 0.1f);
        Run(120);
        Assert.True(Camera.main.transform.localPosition.magnitude < 0.01f);
        game.player.Die(game.player.body.position);
        Run(120);
        Assert.True((rig.transform.position - new Vector3(0, 0, -100)).magnitude < 0.001f);
    }
}
