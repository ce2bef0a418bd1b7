/*
 * Runs the game from text commands. An optional first argument seeds Random, the scene builders
 * are registered and the start menu (build index 0) is loaded. Each standard-input line is then
 * handled until input ends or Application.quitRequested is set: "mouse X Y" moves the pointer,
 * "wait S" advances round(S × 50) engine frames and prints a one-line summary of the screen, and
 * "click NAME" calls a handler that Buttons() offers for the current screen. Screen() and Click()
 * both rebuild that button map on each call, so they agree on what can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads the start menu, then runs frames and clicks from the commands on standard input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        if (args.Length > 0)
        {
            // int.Parse throws on a seed that is not a number; the same seed gives the same random
            // sequence on each run.
            UnityEngine.Random.InitState(int.Parse(args[0]));
        }
        // Register must come first, because LoadScene looks up the builder for the index in
        // SceneManager.scenes.
        Scenes.Register();
        SceneManager.LoadScene(0);
        string line;
        // The quit flag is checked before the next line is read, so after "click Quit" the rest of
        // the input is left unread and nothing more is printed.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces give no empty words, so "wait  1" still has two words.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 3 && words[0] == "mouse" && Number(words[1], out float x) && Number(words[2], out float y))
            {
                Input.mousePosition = new Vector3(x, y, 0);
            }
            else if (words.Length == 2 && words[0] == "wait" && Number(words[1], out float seconds))
            {
                // One frame per fiftieth of a second: "wait 0.02" runs 1 frame and "wait 1" runs
                // 50; a negative time runs none but still prints the screen.
                for (int i = 0; i < Math.Round(seconds * 50); ++i)
                {
                    Engine.Frame();
                }
                Console.WriteLine(Screen());
            }
            else if (words.Length == 2 && words[0] == "click")
            {
                Click(words[1]);
            }
            else
            {
                Console.WriteLine("commands: mouse X Y | wait SECONDS | click BUTTON");
            }
        }
    }

    static bool Number(string word, out float number)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    }

    // The buttons on screen, each calling its script's method as Unity's Button would.
    static Dictionary<string, Action> Buttons()
    {
        Dictionary<string, Action> buttons = new Dictionary<string, Action>();
        // Build index 0 is the start menu. In the game only the game-over canvas offers buttons,
        // so during play the map is empty and every click reports no button.
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            buttons["Start"] = Scenes.menu.StartGame;
            buttons["Quit"] = Scenes.menu.Quit;
        }
        else if (Scenes.gameController.gameOver.enabled)
        {
            buttons["Restart"] = Scenes.gameOverMenu.Restart;
            buttons["Quit"] = Scenes.gameOverMenu.Quit;
        }
        return buttons;
    }

    static void Click(string name)
    {
        if (Buttons().TryGetValue(name, out Action click))
        {
            click();
        }
        else
        {
            Console.WriteLine("no button " + name + " on screen");
        }
    }

    static string Screen()
    {
        string screen = "scene " + SceneManager.GetActiveScene().buildIndex;
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            // For example "scene 0 | buttons Start Quit".
            return screen + " | buttons " + string.Join(" ", Buttons().Keys);
        }
        GameController game = Scenes.gameController;
        PlayerController player = Scenes.player;
        // The score is left out once its text has been disabled.
        if (game.scoreText.enabled)
        {
            screen += " | " + game.scoreText.text;
        }
        // The bars start at width 1; the shield bar is seen only while the shield canvas is.
        screen += string.Format(CultureInfo.InvariantCulture, " | health {0:0}% shield {1:0}% | ship ({2:0.0}, {3:0.0})",
            player.healthBar.rectTransform.localScale.x * 100, player.shield.enabled ? player.shieldBar.rectTransform.localScale.x * 100 : 0,
            player.transform.position.x, player.transform.position.y);
        screen += string.Format(" | enemies {0} warnings {1} bullets {2} pickups {3} booms {4}", Count("Enemy"), Count("Warning"),
            Count("Bullet"), Count("ShieldSmall") + Count("ShieldBig"), Count("Boom"));
        if (game.gameOver.enabled)
        {
            screen += " | game over " + game.overScore.text + " | buttons " + string.Join(" ", Buttons().Keys);
        }
        return screen;
    }

    static int Count(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }
}
