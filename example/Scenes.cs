/*
 * Builds the game's objects. The static constructor makes the prefabs once, outside the live
 * scene: a boom, a hole, a warning, two shield pickups, three bullet kinds and one enemy per
 * bullet kind, with each script wired through its public fields. Register maps build index 0 to
 * StartMenu and 1 to Game. LoadScene clears the live objects and calls one of these builders,
 * which makes a new camera and scene objects and overwrites the static fields that Program and the
 * tests read. The prefabs and the enemies list outlive every load, so all games share them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Unity's part: the prefabs and the two scenes in build order, with the scripts joined to them.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Reassigned on each load of its scene; after a reload the old references still exist, but
    /// their objects are no longer in the scene.
    /// </summary>
    public static StartMenuAssets menu;
    public static GameController gameController;
    public static GameOverMenuAsstes gameOverMenu;
    public static PlayerController player;
    /// <summary>
    /// Passing true makes these prefabs, so they get no messages themselves; their clones keep the
    /// tag, and the counts by tag see those clones.
    /// </summary>
    static GameObject boom = new GameObject("Boom", true) { tag = "Boom" };
    static GameObject hole = new GameObject("Hole", true) { tag = "Hole" };
    /// <summary>
    /// Filled in bullet order, so index 0 fires BulletSmall, 1 BulletSharp and 2 BulletNoise; the
    /// tests rely on these indexes.
    /// </summary>
    static List<GameObject> enemies = new List<GameObject>();

    // Prefabs are made once and are never live themselves.
    static Scenes()
    {
        boom.AddComponent<DelayDestory>();
        hole.AddComponent<DelayDestory>();
        GameObject warning = new GameObject("Warning", true) { tag = "Warning" };
        warning.AddComponent<DestoryObject>();
        GameObject shieldSmall = Solid("ShieldSmall", "ShieldSmall", 0.3f, true);
        GameObject shieldBig = Solid("ShieldBig", "ShieldBig", 0.3f, true);

        BulletSmall small = Solid("BulletSmall", "Bullet", 0.1f, true).AddComponent<BulletSmall>();
        // Scripts reach their body and prefabs through fields. When a clone is made, a field that
        // points at a component of the original is redirected to the clone's own component, while
        // boom stays the shared prefab.
        small.rb2d = small.gameObject.AddComponent<Rigidbody2D>();
        small.boom = boom;
        BulletSharp sharp = Solid("BulletSharp", "Bullet", 0.1f, true).AddComponent<BulletSharp>();
        sharp.rb2d = sharp.gameObject.AddComponent<Rigidbody2D>();
        sharp.boom = boom;
        BulletNoise noise = Solid("BulletNoise", "Bullet", 0.1f, true).AddComponent<BulletNoise>();
        noise.rb2d = noise.gameObject.AddComponent<Rigidbody2D>();
        noise.boom = boom;

        foreach (GameObject bullet in new[] { small.gameObject, sharp.gameObject, noise.gameObject })
        {
            GameObject enemy = Solid("Enemy" + bullet.name, "Enemy", 0.4f, true);
            EnemyBasic script = enemy.AddComponent<EnemyBasic>();
            script.rb2d = enemy.AddComponent<Rigidbody2D>();
            script.bullet = bullet;
            script.boom = boom;
            script.warning = warning;
            script.shieldSmall = shieldSmall;
            script.shieldBig = shieldBig;
            // The BulletNoise enemy gets bulletNum 3 and the others get 1; the tests see its
            // volleys as three shots at once.
            script.bulletNum = bullet == noise.gameObject ? 3 : 1;
            enemies.Add(enemy);
        }
    }

    public static void Register()
    {
        SceneManager.scenes[0] = StartMenu;
        SceneManager.scenes[1] = Game;
    }

    static void StartMenu()
    {
        MainCamera();
        menu = new GameObject("StartMenu").AddComponent<StartMenuAssets>();
    }

    static void Game()
    {
        MainCamera();
        gameController = new GameObject("GameController") { tag = "GameController" }.AddComponent<GameController>();
        gameController.Enemies = enemies;
        gameController.Holes = new List<GameObject> { hole };
        gameController.scoreText = new GameObject("ScoreText").AddComponent<Text>();
        GameObject gameOver = new GameObject("GameOver");
        // The Canvas, the Text and the menu script share one object; Program shows Restart and
        // Quit only while this Canvas is enabled.
        gameController.gameOver = gameOver.AddComponent<Canvas>();
        gameController.overScore = gameOver.AddComponent<Text>();
        gameOverMenu = gameOver.AddComponent<GameOverMenuAsstes>();
        // Saved hidden, so that its buttons are not there before the game has started.
        gameController.gameOver.enabled = false;

        GameObject ship = Solid("Ship", "Player", 0.4f, false);
        player = ship.AddComponent<PlayerController>();
        player.rb2d = ship.AddComponent<Rigidbody2D>();
        player.spriteRenderer = ship.AddComponent<SpriteRenderer>();
        player.boom = boom;
        player.gameController = gameController;
        // Velocity is scaled by deltaTime: 450 is 9 units a second, reached in 0.2 s.
        player.maxSpeed = 450;
        player.acceleration = 2250;

        GameObject status = new GameObject("Status");
        status.transform.position = new Vector3(0, 0.8f, 0);
        status.AddComponent<PlayerFollower>().player = ship;
        player.status = status.AddComponent<Canvas>();
        player.healthBar = new GameObject("HealthBar").AddComponent<Image>();
        player.shieldBar = new GameObject("ShieldBar").AddComponent<Image>();
        player.shield = new GameObject("Shield").AddComponent<Canvas>();
    }

    static void MainCamera()
    {
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        // The camera sits at 0 in x and y, so ScreenToWorldPoint maps the screen centre (800, 450)
        // to world (0, 0).
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();
    }

    static GameObject Solid(string name, string tag, float radius, bool prefab)
    {
        GameObject solid = new GameObject(name, prefab) { tag = tag };
        solid.AddComponent<Collider2D>().radius = radius;
        return solid;
    }
}
