/*
 * Enemy bullet that steers straight at the player each physics step for life seconds, turning its
 * sprite to match. After that it coasts on its last velocity for five seconds and is removed.
 * Contact is ignored until it has left an Enemy collider.
 */
using UnityEngine;

public class BulletSmall : MonoBehaviour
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
            if (timer > life + 5)
            {
                Destroy(gameObject);
                return;
            }
        }
    }

    void Moving(GameObject player)
    {
        direction = (player.transform.position - transform.position).normalized;
        Turning();
        // Time.deltaTime inside FixedUpdate is the fixed step, so speed 550 at the default 0.02 s
        // step gives a velocity of 11 units per second.
        rb2d.velocity = direction * speed * Time.deltaTime;
    }

    void Turning()
    {
        // Vector2.Angle is unsigned (0 to 180), so the sign comes from x: heading (1,0) gives
        // angle 90 and z = -90, which turns the sprite's up toward the right.
        if (direction.x > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.up, direction));
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, Vector2.Angle(Vector2.up, direction));
        }
    }
}
