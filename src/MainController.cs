using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Survives scene loads and carries the chosen level from the menu into the Game scene.
/// </summary>
public class MainController : MonoBehaviour
{
    public string packageName;

    public TextAsset[] levelAssets;
    [HideInInspector]
    public TextAsset levelChoose;

    private int currentLevel;
    [HideInInspector]
    public bool selectedLevel = false;

    private IAdsense ads;

    /// <summary>   
    /// Singleton Pattern
    /// </summary>
    public static MainController instance = null;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A duplicate destroys its own object, so the first instance keeps its levelChoose and
            // currentLevel.
            Destroy(gameObject);
        }

        ads = AdmobAdsense.GetInstance();

        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start()
    {
        ads.ShowBanner();
    }

    /// <summary>
    /// Goes the game.
    /// </summary>
    /// <param name="level">Level.</param>
    public void GoGame(int level)
    {
        if (!selectedLevel)
        {
            selectedLevel = true;
        }
        currentLevel = level;
        // Levels are 1-based: level 1 loads levelAssets[0], so level must be between 1 and
        // levelAssets.Length.
        levelChoose = levelAssets[level - 1];
        SceneManager.LoadScene("Game");
    }

	/// <summary>
	/// Determines whether this instance has next level.
	/// </summary>
	/// <returns><c>true</c> if this instance has next level; otherwise, <c>false</c>.</returns>
	public bool HasNextLevel()
	{
        // With 5 level assets this is true through level 4 and false on level 5.
        return (currentLevel + 1) <= levelAssets.Length;
    }

	/// <summary>
	/// Goes the next level.
	/// </summary>
	public void GoNextLevel()
	{
		if(HasNextLevel()){
			GoGame (currentLevel + 1);
		}
	}

	public void SaveLevelStars(int star)
	{
        // Only a better result is saved, so replaying for fewer stars keeps the best count.
        if (GamePrefs.GetLevelStar(currentLevel) < star)
        {
            GamePrefs.SetLevelStar(currentLevel, star);
        }       
	}

	/// <summary>
	/// Adds the coin.
	/// </summary>
	/// <param name="coin">Coin.</param>
	public void AddCoin(int coin)
	{
		GamePrefs.AddCoin (coin);
	}

	/// <summary>
	/// Gets the coin.
	/// </summary>
	/// <returns>The coin.</returns>
	public int GetCoin()
	{
		return GamePrefs.GetCoin ();
	}
}
