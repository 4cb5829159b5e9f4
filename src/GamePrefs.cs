using UnityEngine;

/// <summary>
/// Every value goes through SecurePlayerPrefs with the device unique identifier as password, so
/// saves read back only under that same identifier.
/// </summary>
public class GamePrefs : MonoBehaviour
{
    private const  string KEY_LEVEL = "starlevel";
    private const string KEY_COIN = "coin";
    private const string KEY_PLAYER = "player";
    private const string KEY_PLAYER_SELECT = "player_select";

    private static string PASSWORD_PREFS = SystemInfo.deviceUniqueIdentifier;

	/// <summary>
	/// Sets the level star.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="star">Star.</param>
    public static void SetLevelStar( int level, int star)
	{		
        // The key is "starlevel" plus the level number, for example "starlevel3".
        SecurePlayerPrefs.SetString(KEY_LEVEL + level, star.ToString(), PASSWORD_PREFS);
    }


	/// <summary>
	/// Gets the level star.
	/// </summary>
	/// <returns>The level star.</returns>
	/// <param name="level">Level.</param>
    public static int GetLevelStar( int level)
	{
		// A missing key gives "0". A value that is not an integer lands in the catch and counts as
		// 0.
		try {
            return int.Parse(SecurePlayerPrefs.GetString (KEY_LEVEL + level, "0", PASSWORD_PREFS));
		} catch {
			return 0;
		}
    }

	/// <summary>
	/// Gets the coin.
	/// </summary>
	/// <returns>The coin.</returns>
	public static int GetCoin()
	{
		try {
            return int.Parse(SecurePlayerPrefs.GetString (KEY_COIN, "0", PASSWORD_PREFS));
		} catch {
			return 0;
		}
	}

	/// <summary>
	/// Adds the coin.
	/// </summary>
	/// <param name="coinAdd">Coin add.</param>
	public static void AddCoin(int coinAdd)
	{
		// Read, add, then write. A negative coinAdd subtracts, and no lower bound is applied here.
		int coin = GetCoin ();
		coin += coinAdd;
        SecurePlayerPrefs.SetString(KEY_COIN, coin.ToString(), PASSWORD_PREFS);
    }

    /// <summary>
    /// Shops the player.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public static void ShopPlayer(int id)
    {
        SecurePlayerPrefs.SetString(KEY_PLAYER + id, "true", PASSWORD_PREFS);
    }

    /// <summary>
    /// Gets the shop player.
    /// </summary>
    /// <returns><c>true</c> if has shop player; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    public static bool GetShopPlayer(int id)
    {
        // Only the exact string "true" counts as owned; the default "0" reads as not owned.
        return SecurePlayerPrefs.GetString(KEY_PLAYER + id, "0", PASSWORD_PREFS).Equals("true");        
    }

    /// <summary>
    /// Sets the select player.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public static void SetSelectPlayer(int id)
    {
        SecurePlayerPrefs.SetString(KEY_PLAYER_SELECT, id.ToString(), PASSWORD_PREFS);
    }

    /// <summary>
    /// Gets the select player.
    /// </summary>
    /// <returns>The select player.</returns>
    public static int GetSelectPlayer()
    {
        // The default "1" is used only when the key is absent. A stored value that is not an
        // integer makes int.Parse throw.
        return int.Parse(SecurePlayerPrefs.GetString(KEY_PLAYER_SELECT,"1", PASSWORD_PREFS));
    }
}
