/*
 * Player ship that flies toward the mouse cursor with capped acceleration, takes damage from
 * enemies and bullets, and collects shield pickups. The shield absorbs damage before health, and
 * any overflow passes on to health. Each hit grants half a second of blinking invulnerability.
 * Health and shield are drawn as bars scaled from their starting widths. At zero health the ship
 * hides itself, stops updating and calls GameController.GameOver.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    public Rigidbody2D rb2d;
    public GameObject boom;
    public GameController gameController;
    public SpriteRenderer spriteRenderer;
    public Canvas status;
    public float maxSpeed = 5f;
    public float acceleration = 5f;
    float invensibleDuration = 0.1f;
    Quaternion targetRotation;
    Vector2 currentSpeedVector = Vector2.zero;
    Vector2 targetSpeedVector = Vector2.zero;
    Vector2 direction = Vector2.zero;
    public Canvas shield;
    public Image healthBar;
    float healthBarWidth;
    public Image shieldBar;
    float shieldBarWidth;
    float invensibleTimer;
    PlayerStatus playerStatus = new PlayerStatus();
    

    /// <summary>
    /// Damage state; health and shield use a 100-point scale that the bar widths are divided by.
    /// </summary>
    public class PlayerStatus
    {
        public float health = 100;
        public float shield = 0;
        public float invensibleTime = 0;
        public bool invensible = false;
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        //get shield
        if (collision.gameObject.tag == "ShieldSmall")
        {
            // The shield canvas is shown only when the shield was empty before this pickup.
            if(playerStatus.shield <= 0)
            {
                shield.enabled = true;
            }
            playerStatus.shield += 20;
            if(playerStatus.shield > 100)
            {
                playerStatus.shield = 100;
            }
            Destroy(collision.gameObject);
        }
        else if (collision.gameObject.tag == "ShieldBig")
        {
            if (playerStatus.shield <= 0)
            {
                shield.enabled = true;
            }
            playerStatus.shield += 50;
            if (playerStatus.shield > 100)
            {
                playerStatus.shield = 100;
            }
            Destroy(collision.gameObject);
        }
        //get hit by bullet
        else if (collision.gameObject.tag == "Bullet")
        {
            if (!playerStatus.invensible)
            {
                // Bullets are told apart by instance name, which Unity forms as the prefab name
                // plus "(Clone)". Damage is 40 for BulletSharp, 10 for BulletNoise and 20 for any
                // other bullet.
                if (collision.gameObject.name == "BulletSharp(Clone)")
                {
                    if (playerStatus.shield <= 0)
                    {
                        playerStatus.health -= 40;
                    }
                    else
                    {
                        playerStatus.shield -= 40;
                        // A negative shield is overflow: a shield of 10 hit for 40 leaves -30, so
                        // health loses 30 and the shield is emptied and hidden.
                        if (playerStatus.shield < 0)
                        {
                            playerStatus.health += playerStatus.shield;
                            playerStatus.shield = 0;
                            shield.enabled = false;
                        }
                    }
                }
                else if (collision.gameObject.name == "BulletNoise(Clone)")
                {
                    if (playerStatus.shield <= 0)
                    {
                        playerStatus.health -= 10;
                    }
                    else
                    {
                        playerStatus.shield -= 10;
                        if (playerStatus.shield < 0)
                        {
                            playerStatus.health += playerStatus.shield;
                            playerStatus.shield = 0;
                            shield.enabled = false;
                        }
                    }
                }
                else
                {
                    if (playerStatus.shield <= 0)
                    {
                        playerStatus.health -= 20;
                    }
                    else
                    {
                        playerStatus.shield -= 20;
                        if (playerStatus.shield < 0)
                        {
                            playerStatus.health += playerStatus.shield;
                            playerStatus.shield = 0;
                            shield.enabled = false;
                        }
                    }
                }
                    
                // Pickups are not gated by invulnerability; only bullet and enemy hits are ignored
                // for the next 0.5 s.
                StartInvensible(0.5f);
            }
            

        }
        //get hit by enemy
        else if (collision.gameObject.tag == "Enemy")
        {
            if (!playerStatus.invensible)
            {
                if (playerStatus.shield <= 0)
                {
                    playerStatus.health -= 30;
                }
                else
                {
                    playerStatus.shield -= 30;
                    if (playerStatus.shield < 0)
                    {
                        playerStatus.health += playerStatus.shield;
                        playerStatus.shield = 0;
                        shield.enabled = false;
                    }
                }
                StartInvensible(0.5f);
            }
            
        }

        // Bars are rescaled on every trigger, pickups included, to width times value / 100; health
        // 60 on a bar of width 2 gives 1.2.
        healthBar.rectTransform.localScale = new Vector3(
                healthBarWidth * playerStatus.health/100,
                healthBar.rectTransform.localScale.y,
                healthBar.rectTransform.localScale.z
            );
        shieldBar.rectTransform.localScale = new Vector3(
        shieldBarWidth * playerStatus.shield / 100,
        shieldBar.rectTransform.localScale.y,
        shieldBar.rectTransform.localScale.z
        );
    }

    void StartInvensible(float time)
    {
        playerStatus.invensible = true;
        playerStatus.invensibleTime = time;
        Color spriteColor = spriteRenderer.color;
        spriteColor.a = 0.5f;
        spriteRenderer.color = spriteColor;
    }

    void InvensibleCountDown(float time)
    {
        playerStatus.invensibleTime -= time;
        // Alpha toggles between 0.5 and 1 every invensibleDuration (0.1 s), making the sprite
        // blink while invulnerable.
        invensibleTimer += Time.deltaTime;
        if (invensibleTimer >= invensibleDuration)
        {
            invensibleTimer = 0;
            Color spriteColor = spriteRenderer.color;
            if (spriteColor.a == 0.5f)
            {
                spriteColor.a = 1f;
            }
            else
            {
                spriteColor.a = 0.5f;
            }
            spriteRenderer.color = spriteColor;
        }
        // At the end the sprite is left fully opaque, whatever the blink phase was.
        if (playerStatus.invensibleTime <= 0 )
        {
            playerStatus.invensibleTime = 0;
            playerStatus.invensible = false;
            Color spriteColor = spriteRenderer.color;
            spriteColor.a = 1f;
            spriteRenderer.color = spriteColor;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Starting x scales are treated as the widths for 100 points.
        healthBarWidth = healthBar.rectTransform.localScale.x;
        shieldBarWidth = shieldBar.rectTransform.localScale.x;
        shield.enabled = false;
    }

    // FixedUpdate is called once per physics step
    void FixedUpdate()
    {
        if (playerStatus.invensible)
            InvensibleCountDown(Time.deltaTime);
        if (playerStatus.health <= 0)
        {
            status.enabled = false;
            spriteRenderer.enabled = false;
            // Disabling the component stops later FixedUpdate calls, but the rest of this step
            // still runs.
            enabled = false;
            Instantiate(boom, transform.position, transform.rotation);
            gameController.GameOver();
        }
        // Adding 10 on z converts the cursor to the world plane 10 units in front of the camera.
        direction = (Camera.main.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, 10)) - transform.position);
        if (direction.magnitude < 0.1f)
        {
            targetSpeedVector = Vector2.zero;
        }
        else
        {
            targetSpeedVector = direction.normalized;
        }
        // Within 1 unit the target speed scales by distance squared, so at 0.5 units it is a
        // quarter of full speed.
        if (direction.magnitude < 1)
        {
            targetSpeedVector = targetSpeedVector * Mathf.Pow(direction.magnitude, 2f);
        }
        Vector2 a = targetSpeedVector - currentSpeedVector;
        // Velocity changes by at most acceleration / maxSpeed * deltaTime per step. With both at 5
        // and a 0.02 s step that is 0.02, so going from rest to full speed takes 50 steps.
        if (a.magnitude < acceleration / maxSpeed * Time.deltaTime)
        {
            currentSpeedVector = targetSpeedVector;
        }
        else
        {
            currentSpeedVector += (targetSpeedVector - currentSpeedVector).normalized * acceleration / maxSpeed * Time.deltaTime;
        }
        // Heading follows the current velocity, not the cursor, and stays unchanged while the
        // cursor is within 0.1 units.
        if (direction.magnitude > 0.1f)
        {
            Turning();
        }

        // currentSpeedVector never exceeds length 1, so maxSpeed * deltaTime sets the top speed.
        rb2d.velocity = currentSpeedVector * maxSpeed * Time.deltaTime;

    }

    void Turning()
    {
        if (currentSpeedVector.x > 0)
        {
            transform.rotation = Quaternion.Euler(0, 0, -Vector2.Angle(Vector2.up, currentSpeedVector));
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 0, Vector2.Angle(Vector2.up, currentSpeedVector));
        }
    }
}
