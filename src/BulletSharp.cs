/*
 * Enemy bullet that aims once at the player when spawned and flies on that fixed straight line. It
 * ignores triggers until it has left an Enemy collider, then explodes on an Enemy or Player. It is
 * removed when its life runs out or the game ends.
 */
using UnityEngine;

public class BulletSharp : MonoBehaviour
{
    public Rigidbody2D rb2d;
    public GameObject boom;
    GameController gameController;
    public float speed = 550f;
    public float life = 20f;
    GameObject player;
    float timer;
    Vector2 direction = Vector2.zero;
    bool firing = true;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (firing)
        {
            return;
        }

        if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Player")
        {
            Instantiate(boom, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Enemy")
        {
            if (firing) firing = false;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        gameController = GameObject.FindGameObjectWithTag("GameController").gameObject.GetComponent<GameController>();
        // Aim is taken only here, so the bullet never follows the player after launch.
        direction = (player.transform.position - transform.position).normalized;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        timer += Time.deltaTime;

        if (gameController.over)
        {
            Destroy(gameObject);
            return;
        }

        if (timer < life)
        {
            Moving(player);
        }
        else
        {
            // There is no coasting time here: the bullet is removed as soon as life is reached.
            Destroy(gameObject);
            return;
        }
    }

    void Moving(GameObject player)
    {
        rb2d.velocity = direction * speed * Time.deltaTime;
    }
}
