/*
 * Moves a projectile by a velocity set once in Init and settles its first trigger contact.
 * Friendly shots pass through the player and damage enemies. Hostile shots pass through enemies
 * and damage the player. Any other contact removes the bullet, so Init must run right after the
 * bullet is created or it never moves.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    Vector3 direction;
    float speed;

    Rigidbody2D _rigidbody;
    bool isFriendly;
    int damage;

    public void Init(Vector2 direction, float speed, bool isFriendly, int damage) 
    {
        this.direction = direction;
        this.speed = speed;
        this.isFriendly = isFriendly;
        this.damage = damage;
        _rigidbody = GetComponent<Rigidbody2D>();
        // Setting velocity once means the bullet keeps its initial speed and direction until
        // physics changes it; nothing in Update steers it.
        _rigidbody.velocity = direction * speed;
    }

    public void DestroyBullet() 
    {   
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D other) 
    {
        if (isFriendly && other.gameObject.tag == "Player") 
        {
            return;
        } 

        if (other.gameObject.tag == "Enemy") 
        {
            if (isFriendly == false) 
            {
                return;
            }
            other.gameObject.GetComponent<Enemy>().GetHit(damage);
            Destroy(gameObject);
        }

        if (other.gameObject.tag == "Player" && !isFriendly) 
        {
            other.gameObject.GetComponent<Player>().GetHit(damage, Vector3.zero);
            Destroy(gameObject);
        }

        // Reached for every collider not skipped by an early return, so walls and other triggers
        // also remove the bullet.
        Destroy(gameObject);
    }
}
