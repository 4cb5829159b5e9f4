/*
 * Checks the save layer: coin totals that add up and take away, default values, the MD5 hex key
 * and values encrypted with the device identifier. Each test starts from an empty save.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void CoinsAddUpAndANegativeAmountTakesAway()
    {
        GamePrefs.AddCoin(30);
        GamePrefs.AddCoin(25);
        GamePrefs.AddCoin(-50);
        // 30 + 25 - 50 leaves 5.
        Assert.Equal(5, GamePrefs.GetCoin());
    }

    [Fact]
    public void StarsAndPlayersReadBack()
    {
        // With an empty save the selected player defaults to 1.
        Assert.Equal(1, GamePrefs.GetSelectPlayer());
        GamePrefs.SetLevelStar(2, 3);
        GamePrefs.ShopPlayer(2);
        GamePrefs.SetSelectPlayer(2);
        Assert.Equal(3, GamePrefs.GetLevelStar(2));
        Assert.Equal(0, GamePrefs.GetLevelStar(1));
        Assert.True(GamePrefs.GetShopPlayer(2));
        Assert.False(GamePrefs.GetShopPlayer(3));
        Assert.Equal(2, GamePrefs.GetSelectPlayer());
    }

    [Fact]
    public void TheKeyIsStoredAsItsMd5AndTheValueEncrypted()
    {
        GamePrefs.AddCoin(42);
        // Convert.ToHexString writes the MD5 of the UTF-8 bytes as uppercase hex.
        string key = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes("coin")));
        Assert.True(PlayerPrefs.HasKey(key));
        Assert.DoesNotContain("42", PlayerPrefs.GetString(key));
        Assert.Equal("42", SecurePlayerPrefs.GetString("coin", SystemInfo.deviceUniqueIdentifier));
    }

    [Fact]
    public void AValueStoredUnderAnotherPasswordReadsBackEmpty()
    {
        SecurePlayerPrefs.SetString("coin", "42", "another device");
        // A read with the wrong password returns neither the value nor the given default, and
        // GetCoin counts this as 0.
        Assert.Equal("", SecurePlayerPrefs.GetString("coin", "0", SystemInfo.deviceUniqueIdentifier));
        Assert.Equal(0, GamePrefs.GetCoin());
    }
}
