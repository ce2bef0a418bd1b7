/*
 * Runs one play session: spawns single enemies at random points just off-screen on a shrinking
 * interval, and each wave drops a hole prefab with a group of enemies inside the screen. It also
 * keeps the score text and shows the game-over canvas. The public over flag, set by GameOver, is
 * what bullets and enemies poll to remove themselves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public List<GameObject> Enemies;
    public List<GameObject> Holes;
    public Text scoreText;
    public Text overScore;
    public Canvas gameOver;
    public bool over;
    float timer;
    public float maxDuration = 5;
    public float minDuration = 3;
    public float waveDuration = 20;
    float waveTimer;
    float playTime;
    int score;
    public void GainScore(int s)
    {
        score += s;
        scoreText.text = "Score: " + score.ToString();
    }    

    public void GameOver()
    {
        over = true;
        gameOver.enabled = true;
        overScore.text = "Score: " + score.ToString();
        scoreText.enabled = false;
    }

    void LoadNextScene()
    {
        // Loads the scene after the active one in build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);


       
    }

    // Start is called before the first frame update
    void Start()
    {
        gameOver.enabled = false;
        Vector3 startPos = RandomOuterStartPosition();
        CreateEnemy(startPos);
        // Adding zero only writes the initial score text.
        GainScore(0);
        over = false;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        if (over) return;
        timer += Time.deltaTime;
        playTime += Time.deltaTime;
        waveTimer += Time.deltaTime;

        // The interval is (max - min) / playTime + min: with 5 and 3 it is 4 s at two seconds of
        // play and 3.1 s at twenty, falling toward minDuration.
        if (timer >= ((maxDuration - minDuration) / playTime + minDuration))
        {
            Vector3 startPos = RandomOuterStartPosition();
            CreateEnemy(startPos);
            timer = 0;
        }

        if (waveTimer >= waveDuration)
        {
            waveTimer = 0;
            CreateWave();
        }
    }

    void CreateWave()
    {
        Vector3 startPos = RandomInnerStartPosition();
        Instantiate(Holes[Random.Range(0, Holes.Count)], startPos, transform.rotation);
        // Group size is log2 of the score, truncated: score 1 gives none, 8 gives three, and 12
        // still gives three.
        int n = (int)Mathf.Log(score, 2);
        for(int i=0; i<n; ++i)
        {
            Instantiate(Enemies[Random.Range(0, Enemies.Count)], startPos, transform.rotation);
        }
    }

    void CreateEnemy(Vector3 position)
    {
        Instantiate(Enemies[Random.Range(0, Enemies.Count)], position, transform.rotation);
    }

    Vector3 RandomOuterStartPosition()
    {
        Vector3 startPosition = Vector3.zero;
        // Integer Random.Range excludes its upper bound, so this picks one of four sides: x = ±12
        // with y in [-9, 9], or y = ±9 with x in [-12, 12].
        switch (Random.Range(0, 4))
        {
            case 0:
                startPosition = CreateX(12);
                break;
            case 1:
                startPosition = CreateX(-12);
                break;
            case 2:
                startPosition = CreateY(9);
                break;
            case 3:
                startPosition = CreateY(-9);
                break;
        }
        return startPosition;
    }

    Vector3 RandomInnerStartPosition()
    {
        Vector3 startPosition = Vector3.zero;
        startPosition.x = Random.Range(-8f, 8f);
        startPosition.y = Random.Range(-4f, 4f);
        return startPosition;
    }

    Vector3 CreateY(float y)
    {
        Vector3 startPosition = Vector3.zero;
        startPosition.y = y;
        startPosition.x = Random.Range(-12f, 12f);
        return startPosition;
    }

    Vector3 CreateX(float x)
    {
        Vector3 startPosition = Vector3.zero;
        startPosition.x = x;
        startPosition.y = Random.Range(-9f, 9f);
        return startPosition;
    }

}
