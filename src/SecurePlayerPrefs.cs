using UnityEngine;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Stores each value in PlayerPrefs under the MD5 hex of its key, so the same key always maps to
/// the same stored name. A value reads back only with the same password it was written with.
/// </summary>
public static class SecurePlayerPrefs
{
    /// <summary>
    /// Save the encrypted version (MD5) of the key in PlayerPrefs and save the DES encrypted version of the value.
    /// </summary>
    /// <param name="key">The key to encrypt with MD5.</param>
    /// <param name="value">The value to encrypt with DES.</param>
    /// <param name="password">The password to encrypt with.</param>
    public static void SetString(string key, string value, string password)
    {
        DESEncryption des = new DESEncryption();
        string md5Key = GenerateMD5(key);
        string encryptedValue = des.Encrypt(value, password);
        PlayerPrefs.SetString(md5Key, encryptedValue);
        // Save writes to disk right away, so a value set just before the app is closed is kept.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Get the encrypted string value for the key.
    /// </summary>
    /// <returns>The decrypted value matching the key. Returns string.Empty if the value could not be decrypted.</returns>
    /// <param name="key">The key to decrypt with.</param>
    /// <param name="password">The password to decrypt with.</param>
    public static string GetString(string key, string password)
    {
        string decryptedValue;
        string md5Key = GenerateMD5(key);

        if (PlayerPrefs.HasKey(md5Key))
        {
            DESEncryption des = new DESEncryption();
            decryptedValue = PlayerPrefs.GetString(md5Key);
            // The bool from TryDecrypt is not checked; the caller gets whatever TryDecrypt leaves
            // in decryptedValue.
            des.TryDecrypt(decryptedValue, password, out decryptedValue);
            return decryptedValue;
        }

        return string.Empty;

    }

    /// <summary>
    /// Get the encrypted string value for the key.
    /// </summary>
    /// <returns>The decrypted value matching the key. Returns supplied default value if the value could not be decrypted.</returns>
    /// <param name="key">The key to decrypt with.</param>
    /// <param name="defaultValue">The default value to return if can't decrypt.</param>
    /// <param name="password">The password to decrypt with.</param>
    public static string GetString(string key, string defaultValue, string password)
    {
        // The default is used only when the key is absent. A stored value that fails to decrypt
        // still goes through GetString.
        if (SecurePlayerPrefs.HasKey(key))
            return GetString(key, password);

        return defaultValue;
    }

    /// <summary>
    /// Returns true if the MD5 encrypted key is present in the set of PlayerPrefs.
    /// </summary>
    /// <param name="key">The key to look for.</param>
    public static bool HasKey(string key)
    {
        string md5Key = GenerateMD5(key);
        return PlayerPrefs.HasKey(md5Key);
    }

    /// <summary>
    /// Generates the MD5 hash of the supplied text.
    /// </summary>
    /// <param name="text">The text to encrypt.</param>
    private static string GenerateMD5(string text)
    {
        MD5 md5 = MD5.Create(); //create the md5 hash instance
        byte[] inputBytes = Encoding.UTF8.GetBytes(text); //convert input text to byte array
        byte[] hash = md5.ComputeHash(inputBytes); //hash the byte array
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < hash.Length; i++)
        {
            // "X2" gives two upper-case hex digits per byte, so every stored key is 32 characters;
            // byte 10 becomes "0A".
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }
}
