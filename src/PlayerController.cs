using System.Collections;
using UnityEngine;

/// <summary>
/// The player of the Player tile. Walks the way it faces, as MonsterController does, while a move
/// button is held, bounded by minX and maxX from GameController.LoadLevel. Picks up the coins it
/// touches.
/// </summary>
public class PlayerController : BaseCharacterController
{
    public float speed = 3f;
    public float jumpVelocity = 7f;
    public float flashTime = 2f;

    [HideInInspector]
    public float minX;
    [HideInInspector]
    public float maxX;
    [HideInInspector]
    public bool isFlash = false;

    private Rigidbody2D rb;
    private Animator animator;

    private bool isMoving;
    private bool isDie;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        animator = GetComponent<Animator>();
    }

    void FixedUpdate()
    {
        if (isMoving && !isDie && !GameController.instance.isGameOver)
        {
            transform.Translate(Vector3.left * speed * Time.deltaTime);
            Vector3 position = transform.position;
            transform.position = new Vector3(Mathf.Clamp(position.x, minX, maxX), position.y, position.z);
        }
    }

    public void MoveLeft()
    {
        Move(Direction.LEFT);
    }

    public void MoveRight()
    {
        Move(Direction.RIGHT);
    }

    private void Move(Direction direction)
    {
        if (currentDirection != direction)
        {
            SwapDirection(0f);
        }
        isMoving = true;
    }

    public void MoveStop()
    {
        isMoving = false;
    }

    public void Jump()
    {
        if (!isDie)
        {
            rb.velocity = new Vector2(rb.velocity.x, jumpVelocity);
        }
    }

    /// <summary>
    /// Flashes for flashTime; GameController.HitPlayer takes no life meanwhile.
    /// </summary>
    public void PlayerHit()
    {
        StartCoroutine(Flash());
    }

    IEnumerator Flash()
    {
        isFlash = true;
        yield return new WaitForSeconds(flashTime);
        isFlash = false;
    }

    public void Die()
    {
        isDie = true;
        isMoving = false;
        animator.SetTrigger("Die");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Coin"))
        {
            GameController.instance.AddCoin();
            Destroy(collision.gameObject);
        }
    }
}
