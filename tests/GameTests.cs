/*
 * Drives the whole game through Play.Command, just as typed input would, and checks what the
 * scripts leave in the scene. xUnit makes a new GameTests for each test, so the constructor
 * rebuilds the scene every time. Objects are read back with GameObject.Find, which only sees live
 * scene objects, so a destroyed object, or one still held only in a prefab, gives null. Every wait
 * runs frames of 1/60 s, so the timings below are counted in whole frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the scene of example/ afresh and plays it with the mouse, clicks, keys and
/// frames, then reads what the game shows or holds.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        Play.BuildScene();
    }

    static void Do(string lines)
    {
        foreach (string line in lines.Split('\n'))
        {
            Play.Command(line);
        }
    }

    /// <summary>
    /// Each shot is a click followed by three frames; for example, Shots(2) is click, wait 0.05,
    /// click, wait 0.05. TrimEnd drops the last newline so that Do runs no empty line.
    /// </summary>
    static string Shots(int count) => string.Concat(Enumerable.Repeat("click\nwait 0.05\n", count)).TrimEnd();

    /// <summary>
    /// A missing object makes Find return null and the call throw, which fails the test.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    static Vector3 Position(string name) => GameObject.Find(name).transform.position;

    static float Bar() => GameObject.Find("Slider").transform.localScale.x;

    static string[] Hearts() => new[] { "Heart 1", "Heart 2", "Heart 3" }.Select(heart => Get<Image>(heart).sprite.name).ToArray();

    [Fact]
    public void StartLoadsTheMapAndEquipsTheBeam()
    {
        // One frame is enough for Awake and Start to run.
        Do("wait 0.02");
        Vector2[] points = Get<EdgeCollider2D>("Map").points;
        Assert.Equal(new[] { -25f, 20, -25, -20, 25, -20, 25, 20, -25, 20 }, points.SelectMany(point => new[] { point.x, point.y }));
        Assert.Equal("background", Get<SpriteRenderer>("Map").sprite.name);

        Do("mouse 700 300\nclick\nwait 0.02");
        Assert.Equal(0, Get<Player>("Player")._weaponEquiped.ID_);
        Assert.Equal(1, Get<SpriteRenderer>("Beam").color.a);
        Assert.Null(GameObject.Find("Bullet"));
    }

    [Fact]
    public void AimFlipsTheSpritesAndTurnsTheWeapon()
    {
        Do("mouse 100 300\nwait 0.05");
        Assert.True(Get<SpriteRenderer>("Player").flipX);
        Assert.True(Get<SpriteRenderer>("Weapon").flipY);
        // Aiming straight left is 180°, so the stored z is sin(90°) = 1.
        Assert.Equal(1, GameObject.Find("Weapon").transform.rotation.z, 3);

        Do("mouse 700 600\nwait 0.05");
        Assert.False(Get<SpriteRenderer>("Player").flipX);
        Assert.False(Get<SpriteRenderer>("Weapon").flipY);
        // Mouse (700, 600) is 300 pixels right of and 300 pixels above the centre, which is 45°,
        // so z is sin(22.5°) ≈ 0.3827.
        Assert.Equal(0.3827, GameObject.Find("Weapon").transform.rotation.z, 3);
    }

    [Fact]
    public void BeamHitsTheFirstThingOnTheAimLineAndPushesThePlayerBack()
    {
        // Mouse 760 300 is 6 units right of the player at the origin, on the line through the
        // Static Shooter at x 4.
        Do("key R\nmouse 760 300\nwait 1.8");
        Enemy shooter = Get<Enemy>("Static Shooter");
        Assert.NotNull(GameObject.Find("Bullet"));

        Do("click\nwait 0.02");
        // The first beam stops at the enemy's bullet in flight, so the shooter keeps its 3 health.
        Assert.Null(GameObject.Find("Bullet"));
        Assert.Equal(3, shooter.health);
        Assert.Equal(1, Get<SpriteRenderer>("Beam").color.a);
        Assert.True(Position("Player").x < 0);
        Assert.Equal(0, Position("Player").y);

        Do("click\nwait 0.02");
        Assert.Equal(2, shooter.health);
        Assert.Equal(0.5, Get<SpriteRenderer>("Static Shooter").color.g);
        Do("wait 0.25");
        Assert.True(Get<SpriteRenderer>("Beam").color.a <= 0);
    }

    [Fact]
    public void BulletPistolFiresBulletsThatHitEnemiesAndStopAtTheMapEdge()
    {
        Do("key Alpha2\nmouse 400 600\nwait 0.02\nclick\nwait 0.02");
        GameObject shot = GameObject.Find("Bullet");
        Assert.Equal(0, shot.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(9, shot.GetComponent<Rigidbody2D>().velocity.y, 3);
        // At 9 units a second the bullet is near y 18 after about 2 s, still short of the map's
        // top edge at y 20; half a second later it has met that edge.
        Do("wait 2");
        Assert.True(shot != null);
        Do("wait 0.5");
        Assert.True(shot == null);

        Do("key R\nmouse 760 300\nwait 0.1\nclick\nwait 0.6");
        Assert.Equal(2, Get<Enemy>("Static Shooter").health);
        Assert.Null(GameObject.Find("Bullet"));
    }

    [Fact]
    public void EnemiesMoveByTheirPatternShootAfterTheirDowntimeAndDieAtZeroHealth()
    {
        Do("key R\nmouse 760 300\nwait 0.5");
        Assert.Null(GameObject.Find("Bullet"));
        Do("wait 1.3");
        // The static pattern leaves the shooter where the Spawner stood, at x 4.
        Assert.Equal(4, Position("Static Shooter").x, 3);
        Assert.True(Get<Rigidbody2D>("Bullet").velocity.x < 0);

        Do(Shots(4));
        Assert.Null(GameObject.Find("Static Shooter"));
        Do("wait 0.5");
        Assert.True(Position("Chaser").x < 3.5);

        Do(Shots(2) + "\nwait 0.5");
        Assert.True(Position("Fleeing Shooter").x > 4.2);
    }

    [Fact]
    public void PlayerLosesHealthToBulletsAndContactAndTheHeartsShowIt()
    {
        Do("key R\nwait 2.8");
        Assert.Equal(new[] { "heart 3", "heart 4", "heart 4" }, Hearts());
        Assert.Equal(Vector3.zero, Position("Player"));
        Assert.Equal(1, Get<SpriteRenderer>("Player").color.g);

        Do("wait 1.85");
        Assert.Equal(new[] { "heart 1", "heart 4", "heart 4" }, Hearts());
        Assert.True(Position("Player").x < -0.3);
        Assert.Equal(0.5, Get<SpriteRenderer>("Player").color.g);

        Do("wait 30");
        Assert.Equal(new[] { "heart 0", "heart 0", "heart 0" }, Hearts());
    }

    [Fact]
    public void SpawnerReleasesItsWaveAndEnds()
    {
        Do("key R\nmouse 760 300\nwait 0.05");
        Assert.NotNull(GameObject.Find("Static Shooter"));
        // The bar falls by a quarter as each of the four enemy prefabs is released, and the
        // Spawner is gone once the last one is out.
        Assert.Equal(0.75, Bar(), 3);

        Do(Shots(3));
        Assert.NotNull(GameObject.Find("Chaser"));
        Assert.Equal(0.5, Bar(), 3);

        Do("wait 3");
        Assert.NotNull(GameObject.Find("Chaser"));
        Assert.NotNull(GameObject.Find("Fleeing Shooter"));
        Assert.Equal(0.25, Bar(), 3);

        Do("wait 3");
        Assert.NotNull(GameObject.Find("Fast Chaser"));
        Assert.Null(GameObject.Find("Spawner"));
        Assert.Equal(0, Bar(), 3);
    }

    [Fact]
    public void DebugModeShowsFpsSwitchesWeaponsAndRestartsThePlaytest()
    {
        Do("key R\nmouse 400 600\nwait 2.8");
        Assert.Equal("FPS : 59", Get<Text>("FPS").text);
        Assert.NotEqual(new[] { "heart 4", "heart 4", "heart 4" }, Hearts());

        Do("key Alpha2\nwait 0.02\nclick\nwait 0.02");
        Assert.Equal("Current Weapon : bullet", Get<Text>("Weapon Text").text);
        Assert.NotNull(GameObject.Find("Bullet"));
        Do("key Alpha1\nwait 0.02\nclick\nwait 0.02");
        Assert.Equal("Current Weapon : hitscan", Get<Text>("Weapon Text").text);
        Assert.Equal(1, Get<SpriteRenderer>("Beam").color.a);

        Do("wait 1.1");
        Assert.True(Position("Player").y < -1);
        Do("key R\nwait 0.02");
        // Key R puts the player back at y 0 and refills the hearts.
        Assert.Equal(0, Position("Player").y, 2);
        Assert.Equal(new[] { "heart 4", "heart 4", "heart 4" }, Hearts());
    }
}
