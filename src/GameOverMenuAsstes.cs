/*
 * Button handlers for the game-over canvas: reload the current scene, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameOverMenuAsstes : MonoBehaviour
{
    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
