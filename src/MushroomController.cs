/*
 * Level goal: touching it as the player plays Hide and calls GameController.Win, which ignores
 * repeat calls.
 */
using UnityEngine;

public class MushroomController : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }
	
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            animator.SetTrigger("Hide");
            GameController.instance.Win();
        }
    }
}
