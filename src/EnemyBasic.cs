/*
 * Enemy that flies in to a random point inside the play area, then stays there turning toward the
 * player and firing on a timer. While it is outside a 20 by 12 box centred on the origin, a
 * warning marker follows it, clamped to the screen edge. The marker is removed when the enemy
 * enters the box, dies or the game ends. Bullet hits add to the score and may drop a shield
 * pickup.
 */
using UnityEngine;

public class EnemyBasic : MonoBehaviour
{
    public Rigidbody2D rb2d;
    public float speed = 500;
    public GameObject bullet;
    public GameObject boom;
    public float duration = 1f;
    public int score = 1;
    public int bulletNum = 1;
    public GameObject warning;
    public GameObject shieldSmall;
    public GameObject shieldBig;
    GameController gameController;
    GameObject displayedWarning;
    bool ready = false;
    float timer;
    Vector2 distance = Vector2.zero;
    Vector2 direction = Vector2.zero;
    Vector2 endPosition = Vector2.zero;
    bool warningDisplay = true;

    GameObject player;

    /// <summary>
    /// Set when it fires so its own bullets, spawned at its centre, don't kill it; cleared when a
    /// Bullet leaves its collider.
    /// </summary>
    bool firing = false;

    //when hit by bullet or player, destory itself
    void OnTriggerEnter2D(Collider2D collision)
    {
        //get hit by bullet
        if (collision.gameObject.tag == "Bullet")
        {
            if (!firing)
            {
                Destroy(collision.gameObject);
                Instantiate(boom, transform.position, transform.rotation);
                // Destroy takes effect at the end of the frame, so the warning, scoring and drop
                // code below still runs.
                Destroy(gameObject);
                if (warningDisplay)
                {
                    displayedWarning.GetComponent<DestoryObject>().destoryObject();
                }
                gameController.GainScore(score);
                // One roll picks the drop: below 0.1 a small shield (10%), above 0.95 a big one
                // (5%), otherwise nothing.
                float dropRoll = Random.Range(0f, 1f);
                if(dropRoll < 0.1f)
                {
                    Instantiate(shieldSmall, transform.position, Quaternion.Euler(0, 0, 0));
                }
                else if(dropRoll > 0.95f)
                {
                    Instantiate(shieldBig, transform.position, Quaternion.Euler(0, 0, 0));
                }
                
            }
        }
        //get hit by player
        else if (collision.gameObject.tag == "Player")
        {
            // A collision with the player adds no score.
            Destroy(gameObject);
            Instantiate(boom, transform.position, transform.rotation);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Bullet")
        {
            if (firing) firing = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // The destination lies inside the 10 by 6 box checked in Moving, so by the step the enemy
        // arrives its warning has been removed.
        endPosition.x = Random.Range(-5f, 5f);
        endPosition.y = Random.Range(-3f, 3f);
        player = GameObject.FindGameObjectWithTag("Player");
        gameController = GameObject.FindGameObjectWithTag("GameController").gameObject.GetComponent<GameController>();

        DisplayWarning();
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        if (gameController.over)
        {
            Destroy(gameObject);
            if (warningDisplay)
            {
                displayedWarning.GetComponent<DestoryObject>().destoryObject();
            }
            return;
        }

        if (ready)
        {
            Targeting(player);
        }
        else
        {
            Moving(endPosition);
        }
    }

    void Targeting(GameObject player)
    {
        direction = (player.transform.position - transform.position).normalized;
        Turning();
        timer += Time.deltaTime;
        // duration is the firing interval; with bulletNum above 1, all bullets spawn at once at
        // the same point and rotation.
        if (timer >= duration)
        {
            firing = true;
            for (int i = 0; i < bulletNum; ++i)
                Fire();
            timer = 0;
        }
    }

    void Fire()
    {
        Instantiate(bullet, transform.position, transform.rotation);
    }

    void Moving(Vector2 position)
    {

        // Once inside this box the warning is destroyed a single time; while outside, the marker
        // is moved to track the enemy.
        if (transform.position.x < 10 && transform.position.x > -10 && transform.position.y < 6 && transform.position.y > -6)
        {
            if (warningDisplay)
            {
                displayedWarning.GetComponent<DestoryObject>().destoryObject();
                warningDisplay = false;
            }
        }
        else
        {
            MoveWarning();
        }

        distance = position - (Vector2)transform.position;
        // Within 0.1 units it snaps onto the target, stops and switches to targeting for good, as
        // ready is never cleared.
        if (distance.magnitude < 0.1f)
        {
            transform.position = position;
            ready = true;
            rb2d.velocity = Vector2.zero;
            return;
        }
        direction = distance.normalized;
        Turning();
        // Within 1 unit the speed shrinks by distance squared, so the enemy eases onto the target.
        if (distance.magnitude < 1)
        {
            direction = direction * Mathf.Pow(distance.magnitude, 2f);
        }
        rb2d.velocity = direction * speed * Time.deltaTime;
    }

    void Turning()
    {
        if (direction.x > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.up, direction));
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, Vector2.Angle(Vector2.up, direction));
        }
    }

    void DisplayWarning()
    {
        Vector3 pos = transform.position;
        // Clamps the marker into [-8.5, 8.5] by [-4.5, 4.5]; an enemy at (12, 2) gets its warning
        // at (8.5, 2).
        if (pos.x < -8.5)
        {
            pos.x = -8.5f;
        }
        else if (pos.x > 8.5)
        {
            pos.x = 8.5f;
        }
        if (pos.y < -4.5)
        {
            pos.y = -4.5f;
        }
        else if (pos.y > 4.5)
        {
            pos.y = 4.5f;
        }
        displayedWarning = Instantiate(warning, pos, Quaternion.Euler(0, 0, 0));
    }

    void MoveWarning()
    {
        Vector3 pos = transform.position;
        if (pos.x < -8.5)
        {
            pos.x = -8.5f;
        }
        else if (pos.x > 8.5)
        {
            pos.x = 8.5f;
        }
        if (pos.y < -4.5)
        {
            pos.y = -4.5f;

        }
        else if (pos.y > 4.5)
        {
            pos.y = 4.5f;
        }
        displayedWarning.transform.position = pos;
    }

}
