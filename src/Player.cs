/*
 * Controls the player character. InputsHandler supplies the mouse screen position each frame, and
 * the player turns it into an aim direction. That direction drives weapon rotation, sprite
 * flipping, firing and recoil. Bullet type 1 raycasts instantly and flashes a beam sprite that
 * fades out; type 2 spawns friendly Bullet objects. Damage and healing report health through
 * GameLogic, so PassGameLogic must run first, which GameLogic does in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{

    private static float physicDmgKnockBack = 9f;
    private static float _beamSpriteFadeSpeed = 5f;
    private static float hurtFlashLenght = 0.15f;
    private static Color flashColor = new Color(1f, 0.5f, 0.5f, 1f);
    private static int maxHealth = 12;

    [SerializeField] Camera mainCamera;
    [SerializeField] GameObject bulletPrefab;

    GameLogic _gameLogic;

    SpriteRenderer _spriteRenderer;
    Rigidbody2D _rigidbody2D;

    [HideInInspector] public WeaponData _weaponEquiped;

    [SerializeField] GameObject weaponObject;
    [SerializeField] GameObject beamObject;
    SpriteRenderer weaponSprite;
    SpriteRenderer _beamRenderer;

    float hurtFlashTimer;

    Vector3 _mousePos;
    Vector2 _mouseDirection;

    int health;

    // Start is called before the first frame update
    void Start()
    {
        InitComponents();

        // Starting the timer at full length makes the first frames count down and then set the
        // sprite color to white.
        hurtFlashTimer = hurtFlashLenght;

        health = maxHealth;
    }

    void InitComponents() 
    {
        _rigidbody2D = GetComponent<Rigidbody2D>();
        _spriteRenderer = GetComponent<SpriteRenderer>();

        weaponSprite = weaponObject.GetComponent<SpriteRenderer>();
        _beamRenderer = beamObject.GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        SpriteUpdates();

        Color _beamObjColor = _beamRenderer.color;
        // Alpha drops 5 per second, so a full flash fades in 0.2 s. With another weapon equipped,
        // the fade stops at its current alpha.
        if (_weaponEquiped.BulletType_ == 1 && _beamObjColor.a > 0) 
        {
            _beamRenderer.color = new Color(1, 1, 1, _beamObjColor.a - (Time.deltaTime * _beamSpriteFadeSpeed));
        }
    }

    public void PassGameLogic(GameLogic gameLogic) 
    {
        _gameLogic = gameLogic;
    }

    public void Fire() 
    {
        // The recoil impulse pushes opposite the aim, scaled by the weapon's Knockback. It is
        // applied before the type check, so every weapon gets it.
        _rigidbody2D.AddForce(- _mouseDirection * _weaponEquiped.Knockback_, ForceMode2D.Impulse);

        //Some hardcoded hell but whatever
        if (_weaponEquiped.BulletType_ == 1) 
        {
            _beamRenderer.color = Color.white;
            LayerMask mask = LayerMask.GetMask("Hittable");
            // The ray runs 100 units from the player and only hits colliders on the Hittable
            // layer. An Enemy hit takes floored weapon damage (1.0 gives 1), and a Bullet-tagged
            // hit is destroyed.
            RaycastHit2D hitscanBullet = Physics2D.Raycast(transform.position, _mouseDirection, 100, mask);
            if (hitscanBullet) 
            {
                if (hitscanBullet.transform.gameObject.tag == "Enemy") 
                {
                    hitscanBullet.transform.gameObject.GetComponent<Enemy>().GetHit((int)Math.Floor(_weaponEquiped.Damage_));
                }

                if (hitscanBullet.transform.gameObject.tag == "Bullet") 
                {
                    Destroy(hitscanBullet.transform.gameObject);
                }
            }

            return;
        } 

        if (_weaponEquiped.BulletType_ == 2) 
        {
            GameObject newBullet = Instantiate(bulletPrefab, transform.position, weaponObject.transform.rotation);
            // Speed 9 and damage 1 are fixed here, not taken from WeaponData. The bullet's
            // rotation copies the weapon object's.
            newBullet.GetComponent<Bullet>().Init(_mouseDirection, 9f, true, 1);
            return;
        } 
    }

    void SpriteUpdates()
    {

        // Aiming left mirrors the body horizontally. The rotated weapon sprite is mirrored
        // vertically instead, so it does not show upside down.
        if (_mouseDirection.x < 0)
        {
            weaponSprite.flipY = true;
            _spriteRenderer.flipX = true;
        }
        else 
        {
            weaponSprite.flipY = false;
            _spriteRenderer.flipX = false;
        }

        if (hurtFlashTimer > 0)
        {
            hurtFlashTimer -= Time.deltaTime;
            if (hurtFlashTimer <= 0f)
            {
                _spriteRenderer.color = Color.white;
            }
        }
    }

    public void GetHit(int damage, Vector3 knockback)
    {
        health -= damage;

        // Health is reported before the knockback check. Hits with zero knockback, as bullets
        // send, still update the hearts but skip the push and the red flash.
        _gameLogic.UpdatePlayerHP(health);
        

        if (knockback == Vector3.zero) 
        {
            return;
        }

        // Zeroing velocity first makes the knockback a fixed 9-unit impulse, whatever the current
        // motion.
        _rigidbody2D.velocity = Vector2.zero;
        _rigidbody2D.AddForce(knockback.normalized * physicDmgKnockBack, ForceMode2D.Impulse);

        _spriteRenderer.color = flashColor;
        hurtFlashTimer = hurtFlashLenght;
    }

    public void Heal(int amount) 
    {
        // Health is clamped to maxHealth; for example, 10 plus 5 gives 12.
        if (health + amount > maxHealth)
        {
            health = maxHealth;
        }
        else 
        {
            health += amount;
        }

        _gameLogic.UpdatePlayerHP(health);
    }

    public void UpdateMousePos(Vector3 newMousePos) 
    {
        _mousePos = newMousePos;
        // Both points are in screen space, so the aim is the offset from the player's screen
        // position to the cursor.
        _mouseDirection = (_mousePos - mainCamera.WorldToScreenPoint(transform.position)).normalized;
        weaponObject.transform.right = _mouseDirection;
    }
}
