/*
 * Drives one enemy each frame. A countdown fires an aimed bullet at the player every
 * attackDowntime seconds when shoots is set. The pattern moves it straight toward or away from the
 * player, and a short red tint marks each hit. The player is looked up once by tag in Start, so
 * movement, attacks and contact damage all depend on that object. When health reaches zero or
 * below, the enemy is destroyed.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int health;
    [SerializeField] float attackDowntime;
    [SerializeField] float MovementSpeed;
    [SerializeField] enemyPattern pattern;
    private GameObject playerObj;
    float attackDowntimeTimer;
    [SerializeField] bool shoots;
    [SerializeField] GameObject bulletPrefab;
    SpriteRenderer _spriteRenderer;
    private static float hurtFlashLenght = 0.15f;
    private static Color flashColor = new Color(1f, 0.5f, 0.5f, 1f);
    float hurtFlashTimer;



    void Start()
    {
        // Starting the countdown at the full downtime delays the first shot by one interval
        // instead of firing on the first frame.
        attackDowntimeTimer = attackDowntime;
        playerObj = GameObject.FindGameObjectWithTag("Player");
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        AttackDowntimeLoop();
        Mouvement();

        if (hurtFlashTimer > 0)
        {
            hurtFlashTimer -= Time.deltaTime;
            if (hurtFlashTimer <= 0f)
            {
                _spriteRenderer.color = Color.white;
            }
        }
    }

    void AttackDowntimeLoop()
    {
        attackDowntimeTimer -= Time.deltaTime;
        if(attackDowntimeTimer <= 0) 
        {
            Attack();
            attackDowntimeTimer = attackDowntime;
        }
    }

    void Mouvement() 
    {
        // Only TOWARDS and FLEE move. RANDOM and SPECIAL fall to the default case and stand still
        // like STATIC.
        if (pattern == enemyPattern.STATIC) {
            return;
        }
        switch (pattern)
        {
            case enemyPattern.TOWARDS:
                // Normalizing the offset keeps the step at MovementSpeed units per second whatever
                // the distance. FLEE subtracts the same step to move away.
                transform.position += (playerObj.transform.position - transform.position).normalized * MovementSpeed * Time.deltaTime;
            break;
            case enemyPattern.FLEE:
                transform.position -= (playerObj.transform.position - transform.position).normalized * MovementSpeed * Time.deltaTime;
            break;
            default :
            break;
        }
    }

    void Attack() 
    {
        if (shoots == false) {
            return;
        }

        Vector3 direction = playerObj.transform.position - transform.position;

        GameObject bullet = Instantiate(bulletPrefab, transform.position, transform.rotation);
        // Points the bullet's x-axis at the player. Init then gets the unit direction, speed 3,
        // hostile flag and 1 damage.
        bullet.transform.right = direction;
        bullet.GetComponent<Bullet>().Init(direction.normalized, 3f, false, 1);


    }

    public void GetHit(int damage) 
    {
        health -= damage;

        _spriteRenderer.color = flashColor;
        hurtFlashTimer = hurtFlashLenght;
        
        if (health <= 0) 
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D other) 
    {
        if (other.tag == "Player") {
            // Contact deals 1 damage and passes the enemy-to-player offset as knockback, so
            // Player.GetHit pushes the player away from this enemy.
            playerObj.GetComponent<Player>().GetHit(1, playerObj.transform.position - transform.position);
        }
    }
}

enum enemyPattern {
    STATIC,
    TOWARDS,
    RANDOM,
    FLEE,
    SPECIAL
}
