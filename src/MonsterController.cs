/*
 * Walking enemy that moves sideways while play isn't frozen and turns around on other monsters, on
 * boxes not hit from above, and on HideWall triggers. A player contact with negative normal y is
 * treated as a stomp and calls Hit, and any other player contact damages the player. Hit lets a
 * canDie monster drop out. Otherwise, and always in water, the monster becomes a kinematic trigger
 * and revives after timeRestore seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MonsterController : BaseCharacterController
{
    public float speed;

    public bool canDie;
    public float timeRestore;

    private Rigidbody2D rb;
    private Animator animator;

    private bool isDie;

    private float speedUse;

    private Coroutine hitCoroutine;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();

        isDie = false;

        // Starts moving left, matching the initial direction.
        speedUse = -speed;

        currentDirection = Direction.LEFT;
    }

    void FixedUpdate()
    {
        if (!isDie && GameController.instance != null && !GameController.instance.isGameOver) {
            transform.Translate(Vector3.right * speedUse * Time.deltaTime);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (isDie)
        {
            return;
        }

        if (collision.gameObject.CompareTag("Player"))
        {
            if (collision.contacts[0].normal.y < 0)
            {
                Hit();
            } else
            {
                GameController.instance.HitPlayer();
                SwapDirection(0f);
            }
        }
        else if (collision.gameObject.CompareTag("Monster"))
        {
            // The 0.1 value is passed as it stands to SwapDirection.
            SwapDirection(0.1f);
        }
        else if (collision.gameObject.CompareTag("Box"))
        {            
            if (collision.contacts[0].normal.y <= 0)
            {
                SwapDirection(0f);
            }            
        }
        else if (collision.gameObject.CompareTag("Water"))
        {
            Hit(true);
        }
    }

    private void Hit(bool destroy = false)
    {
        isDie = true;
        animator.SetTrigger("Hit");
        SoundController.instance.PlayEnemyHit();
        if (canDie && !destroy)
        {
            // With its collider off and physics on, the body falls through the ground.
            GetComponent<Collider2D>().enabled = false;
            rb.isKinematic = false;
        } else
        {
            GetComponent<Collider2D>().isTrigger = true;
            rb.isKinematic = true;
            // Only one revive timer is pending at a time.
            if (hitCoroutine != null) {
                StopCoroutine(hitCoroutine);
                hitCoroutine = null;
            }
            hitCoroutine = StartCoroutine(WaitToRestore());            
        }
        // Every hit scores 10, including water and revivable hits.
        GameController.instance.AddScore();
    }

    IEnumerator WaitToRestore()
    {
        yield return new WaitForSeconds(timeRestore);
        GetComponent<Collider2D>().isTrigger = false;
        rb.isKinematic = false;
        isDie = false;
        animator.SetTrigger("Idle");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("HideWall"))
        {
            SwapDirection(0f);
        }
    }

    public void KillObject()
    {
        Destroy(gameObject);
    }
}
