/*
 * Enemy bullet that homes on the tagged Player each physics step, with a sine wobble added
 * sideways to its heading, then coasts for five seconds and removes itself. It ignores triggers
 * until it has left an Enemy collider. It also removes itself when the GameController reports the
 * game is over.
 */
using UnityEngine;

public class BulletNoise : MonoBehaviour
{
    public Rigidbody2D rb2d;
    public GameObject boom;
    GameController gameController;
    public float speed = 200;
    public float noiseDuration = 1f;
    public float life = 20;
    GameObject player;
    float timer;
    Vector2 direction = Vector2.zero;
    float offset = 45f;
    /// <summary>
    /// Starts true so the bullet, spawned inside the firing enemy, does not explode on that enemy;
    /// it is cleared in OnTriggerExit2D.
    /// </summary>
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
        // Offset ends between 0 and 90 and is used as a phase in radians, so bullets fired
        // together wobble out of step.
        offset += Random.Range(-45f, 45f);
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
            // After life seconds no new velocity is set, so the bullet drifts on its last heading
            // until five more seconds pass.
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
        // Adds the perpendicular (y, -x) scaled by a sine: with direction (1,0) and sine 1 the sum
        // (1,-1) normalizes to a heading 45 degrees off the line to the player.
        direction += new Vector2(direction.y, -direction.x) * Mathf.Sin(Time.timeSinceLevelLoad / noiseDuration + offset);
        direction = direction.normalized;
        Turning();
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
}
