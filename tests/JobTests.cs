/*
 * Checks the game with xUnit by driving the UnityEngine classes directly; only the first test goes
 * through Program. A typical test reseeds Random and loads the game scene with NewGame, then calls
 * Quiet to clear the first enemy and push later waves out of reach. It places prefab clones with
 * Place or Hit, steps frames with Run at 50 a second, and asserts positions, counts by tag, bar
 * widths and texts. Game and Ship read the static fields in Scenes, so they point at the latest
 * loaded scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    static GameController Game
    {
        get { return Scenes.gameController; }
    }

    static PlayerController Ship
    {
        get { return Scenes.player; }
    }

    // The game scene after its first frame, with the ship held at the centre.
    static void NewGame(int seed)
    {
        Random.InitState(seed);
        // The screen centre maps to world (0, 0), where the ship starts, so the ship has nowhere
        // to fly.
        Input.mousePosition = new Vector3(800, 450, 0);
        Scenes.Register();
        // Loading clears whatever the previous test left live.
        SceneManager.LoadScene(1);
        // One frame, so that every new object runs Start before the test looks at it.
        Engine.Frame();
    }

    // Only what the test places: the first enemy and its warning go, and no other enemy comes.
    static void Quiet()
    {
        // This frame brings the game's first enemy and its warning, as the waves test shows.
        Engine.Frame();
        foreach (GameObject o in GameObject.FindGameObjectsWithTag("Enemy").Concat(GameObject.FindGameObjectsWithTag("Warning")))
        {
            Object.Destroy(o);
        }
        // With both ends at 1000, the interval formula in the waves test gives about 1000 s until
        // the next wave.
        Game.maxDuration = Game.minDuration = 1000;
        // Destroyed objects leave only at the end of a frame, so this frame clears them before
        // anything is placed.
        Engine.Frame();
    }

    static void Run(float seconds)
    {
        // Seconds become frames at 50 a second, rounded: Run(0.1f) is 5 frames, Run(0.46f) is 23
        // and Run(0) is none.
        for (int i = 0; i < Math.Round(seconds * 50); ++i)
        {
            Engine.Frame();
        }
    }

    static GameObject Place(GameObject prefab, Vector3 position)
    {
        // The clone is live from the next frame, and its rotation starts at zero.
        return Object.Instantiate(prefab, position, Quaternion.Euler(0, 0, 0));
    }

    static EnemyBasic Enemy(int kind)
    {
        // Indexes 0, 1 and 2 are the enemies that fire BulletSmall, BulletSharp and BulletNoise;
        // the script's fields give the prefabs of each kind.
        return Game.Enemies[kind].GetComponent<EnemyBasic>();
    }

    // Placed on the ship for one frame, then taken away.
    static void Hit(GameObject prefab)
    {
        GameObject o = Place(prefab, Ship.transform.position);
        // This frame starts the clone and tests it against the ship, so the touch happens here.
        Engine.Frame();
        // The clone is only marked here; it is removed at the end of the next frame the test runs.
        Object.Destroy(o);
    }

    static bool Live(GameObject o)
    {
        // True until the frame after Destroy has ended, since removal happens only then.
        return GameObject.FindGameObjectsWithTag(o.tag).Contains(o);
    }

    static int Count(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }

    static float Bar(UnityEngine.UI.Image bar)
    {
        // Rounded to 3 places, so that a width such as 1 − 0.3 compares equal to 0.7.
        return (float)Math.Round(bar.rectTransform.localScale.x, 3);
    }

    // The rotation that turns up toward the heading.
    static float Facing(Vector2 heading)
    {
        // Moving right, (1, 0), gives −90; moving up, (0, 1), gives 0.
        return (float)(Math.Atan2(-heading.x, heading.y) * 180 / Math.PI);
    }

    [Fact]
    public void StartMenuStartsTheGameAndQuits()
    {
        Application.quitRequested = false;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // Restart is not on the start menu and "jump" is no command. One frame shows the menu,
        // Start loads the game, and one more frame shows the game.
        Console.SetIn(new StringReader("click Restart\njump\nwait 0.02\nclick Start\nwait 0.02\n"));
        Program.Main(new[] { "1" });
        string[] lines = output.ToString().Split('\n');
        Assert.Equal("no button Restart on screen", lines[0]);
        Assert.StartsWith("commands: mouse X Y", lines[1]);
        Assert.Equal("scene 0 | buttons Start Quit", lines[2]);
        Assert.StartsWith("scene 1 | Score: 0 | health 100% shield 0% | ship (0.0, 0.0)", lines[3]);
        Assert.NotNull(GameObject.FindGameObjectWithTag("GameController"));

        // Main loads the start menu again, so Quit is there; the loop then stops before reading
        // "wait 1", so nothing is printed.
        Console.SetIn(new StringReader("click Quit\nwait 1\n"));
        output.GetStringBuilder().Clear();
        Program.Main(new string[0]);
        Assert.True(Application.quitRequested);
        Assert.Equal("", output.ToString());
    }

    [Fact]
    public void EnemiesComeFromBeyondTheEdgesAndInWaves()
    {
        NewGame(1);
        Engine.Frame();
        Vector3 enemy = GameObject.FindGameObjectWithTag("Enemy").transform.position;
        Vector3 warning = GameObject.FindGameObjectWithTag("Warning").transform.position;
        // The enemy starts off screen, beyond 11.7 or 8.7 from the centre; its warning sits on the
        // edge of the 8.5 by 4.5 box.
        Assert.True(Math.Abs(enemy.x) > 11.7f || Math.Abs(enemy.y) > 8.7f);
        Assert.True(Math.Abs(warning.x) <= 8.5f && Math.Abs(warning.y) <= 4.5f);
        Assert.True(Math.Abs(warning.x) == 8.5f || Math.Abs(warning.y) == 4.5f);
        // The interval is (maxDuration - minDuration) / playTime + minDuration: the second comes at 3.56 s.
        Run(3.5f);
        // After 177 frames (3.54 s) since loading there is still one enemy; after 5 more frames
        // (3.64 s) the second has come.
        Assert.Equal(1, Count("Enemy"));
        Run(0.1f);
        Assert.Equal(2, Count("Enemy"));

        // With 8 points a hole opens with three enemies on it; with 1 point it opens with none.
        foreach (int score in new[] { 8, 1 })
        {
            NewGame(1);
            Quiet();
            Game.GainScore(score);
            // Waits up to 1100 frames, or 22 s, for the hole.
            for (int i = 0; i < 1100 && Count("Hole") == 0; ++i)
            {
                Engine.Frame();
            }
            Vector3 hole = GameObject.FindGameObjectWithTag("Hole").transform.position;
            Assert.Equal(score == 8 ? 3 : 0, GameObject.FindGameObjectsWithTag("Enemy").Count(e => e.transform.position.Equals(hole)));
            Assert.True(Math.Abs(hole.x) <= 8 && Math.Abs(hole.y) <= 4);
        }
    }

    [Fact]
    public void EnemyFliesInSlowsSettlesFacesTheShipAndFires()
    {
        NewGame(2);
        Quiet();
        Input.mousePosition = Vector3.zero;
        // The BulletNoise enemy flies in from the right; with the mouse at the bottom left, the
        // ship moves away from the centre.
        GameObject enemy = Place(Game.Enemies[2], new Vector3(12, 0, 0));
        List<Vector3> path = new List<Vector3>();
        // Stops once two frames in a row leave the enemy in the same place, or after 200 frames.
        for (int i = 0; i < 200 && (path.Count < 2 || !path[path.Count - 1].Equals(path[path.Count - 2])); ++i)
        {
            // A warning shows exactly while the enemy was still at x ≥ 10 before the frame.
            bool outside = enemy.transform.position.x >= 10;
            Engine.Frame();
            path.Add(enemy.transform.position);
            Assert.Equal(outside ? 1 : 0, Count("Warning"));
        }
        Vector2 end = path[path.Count - 1];
        // Full speed is 0.2 a frame; within 1 unit of its point it falls with the distance squared.
        for (int i = 1; i < path.Count - 2; ++i)
        {
            float distance = (end - (Vector2)path[i - 1]).magnitude;
            Assert.Equal(0.2f * Math.Min(1, distance * distance), ((Vector2)(path[i] - path[i - 1])).magnitude, 3);
        }

        Vector2 aim = Ship.transform.position - enemy.transform.position;
        Engine.Frame();
        // The facing is checked to one decimal place against the ship's direction taken before the
        // frame.
        Assert.Equal(Facing(aim), enemy.transform.rotation.eulerAngles.z, 1);
        List<int> volleys = new List<int>();
        for (int frame = 0; frame < 160; ++frame)
        {
            Engine.Frame();
            // New shots still sit exactly on their stopped enemy in the frame they appear, and
            // that is how a volley is counted.
            int fired = GameObject.FindGameObjectsWithTag("Bullet").Count(b => b.transform.position.Equals(enemy.transform.position));
            if (fired > 0)
            {
                Assert.Equal(3, fired);
                volleys.Add(frame);
            }
        }
        Assert.Equal(3, volleys.Count);
        // The first volley comes 45 to 50 frames after the enemy faces the ship, and volleys come
        // about 1 s apart.
        Assert.InRange(volleys[0], 45, 50);
        Assert.InRange(volleys[2] - volleys[1], 50, 51);
    }

    // An enemy of the kind flown in from the right, until its first shot.
    static GameObject FirstShot(int kind, out GameObject enemy)
    {
        NewGame(3);
        Quiet();
        enemy = Place(Game.Enemies[kind], new Vector3(12, 0, 0));
        // Up to 300 frames, or 6 s, for the first shot.
        for (int i = 0; i < 300 && Count("Bullet") == 0; ++i)
        {
            Engine.Frame();
        }
        return GameObject.FindGameObjectWithTag("Bullet");
    }

    [Fact]
    public void ShotsSteerArmOnLeavingTheirEnemyAndExplode()
    {
        NewGame(4);
        Quiet();
        Vector3 start = new Vector3(0, 4, 0);
        GameObject small = Place(Enemy(0).bullet, start);
        GameObject sharp = Place(Enemy(1).bullet, start);
        GameObject noise = Place(Enemy(2).bullet, start);
        Engine.Frame();
        Vector2 sharpVelocity = sharp.GetComponent<Rigidbody2D>().velocity;
        // Placed straight above the ship at the origin, the BulletSharp shot heads straight down.
        Assert.Equal(-1, sharpVelocity.normalized.y, 3);
        // The ship now flies to the right edge, so only a steering shot keeps aiming at it.
        Input.mousePosition = new Vector3(1600, 450, 0);
        float swerve = 0;
        for (int i = 0; i < 50; ++i)
        {
            Vector2 ship = Ship.transform.position;
            Vector2 smallAim = ship - (Vector2)small.transform.position;
            Vector2 noiseAim = ship - (Vector2)noise.transform.position;
            Engine.Frame();
            // For its first 15 frames, BulletSmall heads straight at where the ship was before the
            // frame.
            if (i < 15)
            {
                Vector2 heading = small.GetComponent<Rigidbody2D>().velocity.normalized;
                Assert.Equal(smallAim.normalized.x, heading.x, 3);
                Assert.Equal(smallAim.normalized.y, heading.y, 3);
            }
            // BulletSharp's velocity stays the same in every frame of this loop.
            Assert.Equal(sharpVelocity, sharp.GetComponent<Rigidbody2D>().velocity);
            swerve = Math.Max(swerve, Vector2.Angle(noise.GetComponent<Rigidbody2D>().velocity, noiseAim));
        }
        Assert.True(Ship.transform.position.x > 4);
        // At its furthest, BulletNoise swerves between 20° and 45.1° off the ship's direction.
        Assert.InRange(swerve, 20, 45.1f);
        Assert.Equal(0, Count("Boom"));

        // Each is gone after its life; Small and Noise coast 5 s more first.
        foreach (GameObject placed in new[] { small, sharp, noise })
        {
            Object.Destroy(placed);
        }
        start = new Vector3(-8, 0, 0);
        small = Place(Enemy(0).bullet, start);
        // life is set on each clone, not on the prefab.
        small.GetComponent<BulletSmall>().life = 1;
        sharp = Place(Enemy(1).bullet, start);
        sharp.GetComponent<BulletSharp>().life = 1;
        noise = Place(Enemy(2).bullet, start);
        noise.GetComponent<BulletNoise>().life = 1;
        // At 45 frames BulletSharp is still there and at 55 it is gone; the other two are checked
        // at 295 and 305 frames.
        Run(0.9f);
        Assert.True(Live(sharp));
        Run(0.2f);
        Assert.False(Live(sharp));
        Run(4.8f);
        Assert.True(Live(small) && Live(noise));
        Run(0.2f);
        Assert.False(Live(small) || Live(noise));

        // Fired from inside its enemy, it is harmless until it has left it, then explodes on the ship.
        GameObject shot = FirstShot(1, out GameObject enemy);
        while (((Vector2)(shot.transform.position - enemy.transform.position)).magnitude < 0.5f)
        {
            Engine.Frame();
            Assert.True(Live(enemy) && Live(shot) && Count("Boom") == 0);
        }
        for (int i = 0; i < 300 && Live(shot); ++i)
        {
            Engine.Frame();
        }
        Assert.Equal(1, Count("Boom"));
        // A BulletSharp hit takes 40, so the health bar falls from 1 to 0.6.
        Assert.Equal(0.6f, Bar(Ship.healthBar));
    }

    [Fact]
    public void ArmedShotDestroysAnEnemyAndScores()
    {
        GameObject shot = FirstShot(1, out GameObject enemy);
        while (((Vector2)(shot.transform.position - enemy.transform.position)).magnitude < 0.5f)
        {
            Engine.Frame();
            Assert.True(Live(shot));
        }
        // A BulletSmall enemy is placed on the armed shot.
        GameObject target = Place(Game.Enemies[0], shot.transform.position);
        // Two frames: one for the touch and one for the removal.
        Run(0.04f);
        Assert.False(Live(target) || Live(shot));
        Assert.True(Live(enemy));
        Assert.Equal("Score: 1", Game.scoreText.text);
        Assert.True(Count("Boom") > 0);

        // A small shield drops one time in ten, a big one one in twenty.
        for (int i = 0; i < 100; ++i)
        {
            Place(Game.Enemies[0], new Vector3(0, 3, 0));
            Place(Enemy(0).bullet, new Vector3(0, 3, 0));
            Engine.Frame();
        }
        // Each of the 100 frames kills one enemy, so the score is 1 + 100.
        Assert.Equal("Score: 101", Game.scoreText.text);
        // About 10 small and 5 big shields are expected from about 100 kills; the ranges allow for
        // chance with seed 3.
        Assert.InRange(Count("ShieldSmall"), 4, 18);
        Assert.InRange(Count("ShieldBig"), 1, 10);

        // Hit before it has come on screen, it takes its edge warning with it.
        Place(Game.Enemies[0], new Vector3(12, 0, 0));
        Place(Enemy(0).bullet, new Vector3(12, 0, 0));
        Run(0.04f);
        Assert.Equal("Score: 102", Game.scoreText.text);
        Assert.Equal(0, Count("Warning"));
    }

    [Fact]
    public void ShipFollowsTheMouseFacingItsWayAndStopsOnIt()
    {
        NewGame(5);
        Quiet();
        // The right edge is at world x (1600 − 800) / 90 ≈ 8.89.
        Input.mousePosition = new Vector3(1600, 450, 0);
        Run(0.1f);
        Assert.True(Ship.transform.position.x > 0);
        Assert.Equal(-90, Ship.transform.rotation.eulerAngles.z, 3);
        Run(3);
        Vector3 stop = Ship.transform.position;
        // The ship stops 0.05 to 0.15 short of 8.89.
        Assert.InRange(1600 / 90f - 800 / 90f - stop.x, 0.05f, 0.15f);
        Run(0.5f);
        Assert.Equal(stop, Ship.transform.position);
    }

    [Fact]
    public void HitsTakeTheShieldFirstThenHealthWithAPauseBetween()
    {
        NewGame(6);
        Quiet();
        // An enemy's body costs 30, and the ship shows alpha 0.5 during the pause after a hit.
        Hit(Game.Enemies[0]);
        Assert.Equal(0.7f, Bar(Ship.healthBar));
        Assert.Equal(0.5f, Ship.spriteRenderer.color.a);
        // A hit during the pause costs nothing.
        Hit(Enemy(1).bullet);
        Assert.Equal(0.7f, Bar(Ship.healthBar));
        Run(0.6f);
        Assert.Equal(1, Ship.spriteRenderer.color.a);

        // The BulletNoise hit costs 10; the BulletSmall hit right after it falls in the pause.
        Hit(Enemy(2).bullet);
        Hit(Enemy(0).bullet);
        Assert.Equal(0.6f, Bar(Ship.healthBar));
        Run(0.6f);
        // A BulletSmall hit costs 20.
        Hit(Enemy(0).bullet);
        Assert.Equal(0.4f, Bar(Ship.healthBar));
        Run(0.6f);
        Hit(Enemy(0).shieldSmall);
        // The 0.2 shield takes the first 20 of the 40, and health takes the rest, from 0.4 to 0.2.
        Hit(Enemy(1).bullet);
        Assert.Equal(0.2f, Bar(Ship.healthBar));
        Assert.Equal(0, Bar(Ship.shieldBar));
        Assert.False(Ship.shield.enabled);
    }

    [Fact]
    public void ShieldPickupsFillTheShieldUpToFull()
    {
        NewGame(7);
        Quiet();
        Hit(Enemy(0).shieldSmall);
        // A small pickup adds 0.2 and a big one 0.5, capped at 1, so the bar reads 0.2, 0.7, 1 and
        // 1.
        Assert.Equal(0.2f, Bar(Ship.shieldBar));
        Assert.True(Ship.shield.enabled);
        Hit(Enemy(0).shieldBig);
        Assert.Equal(0.7f, Bar(Ship.shieldBar));
        Hit(Enemy(0).shieldBig);
        Assert.Equal(1, Bar(Ship.shieldBar));
        Hit(Enemy(0).shieldSmall);
        Assert.Equal(1, Bar(Ship.shieldBar));
        // One more frame removes the last pickup clone, so none remain.
        Engine.Frame();
        Assert.Equal(0, Count("ShieldSmall") + Count("ShieldBig"));
    }

    // Three straight shots, 40 each, each after the pause that follows a hit.
    static void Die()
    {
        for (int i = 0; i < 3; ++i)
        {
            // Run(0) runs no frame, so the first shot comes at once; the others follow the 0.6 s
            // pause.
            Run(i == 0 ? 0 : 0.6f);
            Hit(Enemy(1).bullet);
        }
        Run(0.1f);
    }

    [Fact]
    public void GameEndsAtNoHealth()
    {
        NewGame(8);
        Game.GainScore(3);
        // An enemy far off screen, which the test then expects to be gone as well.
        Place(Game.Enemies[2], new Vector3(40, 0, 0));
        Die();
        Assert.True(Game.over);
        Assert.True(Game.gameOver.enabled);
        Assert.Equal("Score: 3", Game.overScore.text);
        Assert.False(Game.scoreText.enabled || Ship.status.enabled || Ship.spriteRenderer.enabled);
        // The ship's one boom: GameOver came once.
        Assert.Equal(1, Count("Boom"));
        Assert.Equal(0, Count("Enemy") + Count("Warning") + Count("Bullet"));
    }

    [Fact]
    public void GameOverMenuRestartsAndQuits()
    {
        NewGame(9);
        Game.GainScore(2);
        Die();
        Scenes.gameOverMenu.Restart();
        Engine.Frame();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("Score: 0", Game.scoreText.text);
        Assert.False(Game.gameOver.enabled || Game.over);
        Hit(Enemy(0).shieldSmall);
        // Health is full again in the new game, and a pickup does not change it.
        Assert.Equal(1, Bar(Ship.healthBar));

        // The flag is static and may have been left set by another test.
        Application.quitRequested = false;
        Scenes.gameOverMenu.Quit();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BoomsFadeAndTheStatusFollowsTheShip()
    {
        NewGame(10);
        Quiet();
        GameObject boom = Place(Enemy(0).boom, Vector3.zero);
        // After 23 frames the boom remains; after 27 it is gone.
        Run(0.46f);
        Assert.True(Live(boom));
        Run(0.08f);
        Assert.False(Live(boom));

        Vector3 offset = Ship.status.transform.position - Ship.transform.position;
        Assert.True(offset.y > 0);
        // The mouse at (100, 800) is world (−7.78, 3.89), up and to the left.
        Input.mousePosition = new Vector3(100, 800, 0);
        Run(0.5f);
        Assert.True(Ship.transform.position.x < -2);
        // The status keeps its offset from the ship to 4 decimal places.
        Assert.Equal(offset.x, Ship.status.transform.position.x - Ship.transform.position.x, 4);
        Assert.Equal(offset.y, Ship.status.transform.position.y - Ship.transform.position.y, 4);
    }
}
