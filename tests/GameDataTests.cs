/*
 * Checks GameData's encrypted save store. Values given to the typed setters are written as one
 * DES-encrypted Base64 PlayerPrefs entry named GameData, keyed by the first eight characters of
 * the device identifier. They are read back after TestGame.Start restarts the game on the same
 * folder. ClearData drops that entry and other prefs, and later saves hold only records written
 * after it.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Xunit;

public class GameDataTests
{
    /// <summary>
    /// Undoes the save encoding in three steps: Base64 to bytes, DES with the UTF-8 key bytes as
    /// both key and IV, then UTF-8 text. The key string must give 8 bytes, the size DES needs.
    /// </summary>
    static string DecryptDes(string cipher, string key)
    {
        using var des = DES.Create();
        var k = Encoding.UTF8.GetBytes(key);
        var data = Convert.FromBase64String(cipher);
        return Encoding.UTF8.GetString(des.CreateDecryptor(k, k).TransformFinalBlock(data, 0, data.Length));
    }

    [Fact]
    public void SettersSaveDesTextUnderTheDeviceKeyAndGettersReadItBackAfterARestart()
    {
        var folder = TestGame.Start();
        var data = GameData.Instance;
        Assert.Equal(7, data.GetInt("level", 7));
        Assert.Equal("none", data.GetString("name", "none"));
        Assert.True(data.GetBool("music", true));
        // Reading with defaults does not create the entry; only the setters write it.
        Assert.False(PlayerPrefs.HasKey("GameData"));

        data.SetInt("level", 3);
        data.SetString("name", "bunny");
        data.SetBool("music", false);

        string key = SystemInfo.deviceUniqueIdentifier.Substring(0, 8);
        // A record is its type code, name and value joined by |#|, and records are joined by |*|
        // in the order they were first set. The bool is stored with code 2 and the text False,
        // which is why GetString reads "False" below.
        Assert.Equal("1|#|level|#|3|*|2|#|name|#|bunny|*|2|#|music|#|False", DecryptDes(PlayerPrefs.GetString("GameData"), key));

        TestGame.Start(folder);
        Assert.Equal(3, GameData.Instance.GetInt("level", 0));
        Assert.Equal("bunny", GameData.Instance.GetString("name", ""));
        Assert.False(GameData.Instance.GetBool("music", true));
        Assert.Equal("False", GameData.Instance.GetString("music", ""));
    }

    [Fact]
    public void ClearDataEmptiesThePrefsAndTheRecordsSoTheNextSaveWritesOnlyNewOnes()
    {
        TestGame.Start();
        GameData.Instance.SetInt("coins", 5);
        PlayerPrefs.SetInt(PlayerPrefsKeys.Music_on, 0);
        // Clears both GameData's own entry and unrelated keys such as Music_on.
        GameData.Instance.ClearData();
        Assert.False(PlayerPrefs.HasKey("GameData"));
        Assert.False(PlayerPrefs.HasKey(PlayerPrefsKeys.Music_on));
        Assert.Equal(0, GameData.Instance.GetInt("coins", 0));
        GameData.Instance.SetInt("gems", 1);
        string key = SystemInfo.deviceUniqueIdentifier.Substring(0, 8);
        // Only the gems record is present, so the cleared coins record is not written again.
        Assert.Equal("1|#|gems|#|1", DecryptDes(PlayerPrefs.GetString("GameData"), key));
    }
}
