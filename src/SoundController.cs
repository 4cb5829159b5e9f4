/*
 * Plays one clip per game event through PlayOneShot on this object's AudioSource, and other
 * scripts reach it through the static instance. Awake keeps the first copy as instance, destroys
 * any later one, and marks the object to outlast scene loads.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds, each from its own clip. Kept across scene loads like MainController.
/// </summary>
public class SoundController : MonoBehaviour
{
    public AudioClip buttonHit;
    public AudioClip gameOver;
    public AudioClip levelComplete;
    public AudioClip starHit;
    public AudioClip coinPurchase;
    public AudioClip enemyHit;

    private AudioSource audioSource;

    /// <summary>
    /// Singleton Pattern
    /// </summary>
    public static SoundController instance = null;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        // Needs an AudioSource already on this object. Destroy above does not end Awake, so a copy
        // being destroyed still runs these lines.
        audioSource = GetComponent<AudioSource>();

        DontDestroyOnLoad(gameObject);
    }

    public void PlayButtonHit()
    {
        audioSource.PlayOneShot(buttonHit);
    }

    public void PlayGameOver()
    {
        audioSource.PlayOneShot(gameOver);
    }

    public void PlayLevelComplete()
    {
        audioSource.PlayOneShot(levelComplete);
    }

    public void PlayStarHit()
    {
        audioSource.PlayOneShot(starHit);
    }

    public void PlayCoinPurchase()
    {
        audioSource.PlayOneShot(coinPurchase);
    }

    public void PlayEnemyHit()
    {
        audioSource.PlayOneShot(enemyHit);
    }
}
