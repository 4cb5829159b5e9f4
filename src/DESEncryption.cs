using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES in CBC mode; the key and IV are the two halves of the MD5 of the password. Text goes out as
/// Base64.
/// </summary>
public class DESEncryption
{
    private static DES Create(string password)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(password));
        DES des = DES.Create();
        des.Key = hash[..8];
        des.IV = hash[8..];
        return des;
    }

    public string Encrypt(string value, string password)
    {
        using (DES des = Create(password))
        {
            byte[] plain = Encoding.UTF8.GetBytes(value);
            return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length));
        }
    }

    /// <summary>
    /// Gives false and "" when the text does not decrypt under this password.
    /// </summary>
    public bool TryDecrypt(string text, string password, out string value)
    {
        try
        {
            using (DES des = Create(password))
            {
                byte[] cipher = Convert.FromBase64String(text);
                value = Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(cipher, 0, cipher.Length));
                return true;
            }
        }
        catch (Exception)
        {
            value = "";
            return false;
        }
    }
}
