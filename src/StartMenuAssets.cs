/*
 * Start menu buttons: load the scene after this one in build order, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartMenuAssets : MonoBehaviour
{
    public void StartGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
