/*
 * Keeps int and string settings in two in-memory dictionaries behind a lazily created singleton
 * and persists them as one DES-encrypted string under the PlayerPrefs key "GameData". The
 * constructor decrypts and parses that string; each setter updates a dictionary, marks the data
 * dirty and calls Save, which rebuilds the whole string and writes it. The key is the first eight
 * characters of the device's unique identifier, which ties the stored string to that identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ClassEncrypt;

/// <summary>
/// 存取游戏数据，可放置到应用沙箱中方便管理数据.
/// 注：PS,其实是保存到Preferences，与Unity PlayerPrefs一致
/// 
/// json:{"intkey1":value,"strkey2":value2}
/// "1|#|intkey1|#|int值|*|2|#|strkey2|#|string值" 
/// 1代表int,2代表string
/// </summary>
public class GameData
{
    private static GameData s_Instance = null;
    private Dictionary<string, int> _dictIntData;
    private Dictionary<string, string> _dictStrData;
    private string _encryptKey;//加密key

    private bool _needSave;
    private const string _key = "GameData";
    private const string _bigDelimiter = "|*|";
    /// <summary>
    /// Records are joined by "|*|" and fields by "|#|", so keys and string values must not contain
    /// either delimiter or the record will not load back.
    /// </summary>
    private const string _smallDelimiter = "|#|";

    public static GameData Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new GameData();
            }

            return s_Instance;
        }
    }

    private GameData()
    {
        _encryptKey = SystemInfo.deviceUniqueIdentifier.Substring(0, 8);
        string cipherText = StringEncryption.DecryptDES(PlayerPrefs.GetString(_key, null), _encryptKey);
        _dictIntData = new Dictionary<string, int>();
        _dictStrData = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(cipherText))
        {
            string[] data = cipherText.Split(new string[] { _bigDelimiter }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < data.Length; ++i)
            {
                string[] desc = data[i].Split(new string[] { _smallDelimiter }, StringSplitOptions.RemoveEmptyEntries);
                // Only records with exactly three fields load; since empty entries are dropped, a
                // string saved as "" splits into two parts and is skipped, and unknown type tags
                // are ignored.
                if (desc.Length == 3)
                {
                    if (desc[0] == "1")
                    {
                        _dictIntData.Add(desc[1], int.Parse(desc[2]));
                    }
                    else if (desc[0] == "2")
                    {
                        _dictStrData.Add(desc[1], desc[2]);
                    }
                }
            }
        }
    }

    public void Save()
    {
        // Returns without writing until a setter has set _needSave.
        if (!_needSave)
        {
            return;
        }

        string plainText = "";
        if (_dictIntData != null)
        {
            foreach (var pair in _dictIntData)
            {
                if (!string.IsNullOrEmpty(plainText))
                {
                    plainText += _bigDelimiter;
                }
                // Int records come first, tagged "1", then string records tagged "2", giving for
                // example "1|#|coins|#|5|*|2|#|lang|#|en".
                plainText += "1" + _smallDelimiter + pair.Key + _smallDelimiter + pair.Value.ToString();
            }
        }


        if (_dictStrData != null)
        {
            foreach (var pair in _dictStrData)
            {
                if (!string.IsNullOrEmpty(plainText))
                {
                    plainText += _bigDelimiter;
                }
                plainText += "2" + _smallDelimiter + pair.Key + _smallDelimiter + pair.Value;
            }
        }

        string cipherText = StringEncryption.EncryptDES(plainText, _encryptKey);
        PlayerPrefs.SetString(_key, cipherText);

        PlayerPrefs.Save();

        Debug.Log("TODO:    进行刷新");
    }

    public void SetInt(string key, int value)
    {
        if (_dictIntData.ContainsKey(key))
        {
            _dictIntData[key] = value;
        }
        else
        {
            _dictIntData.Add(key, value);
        }
        _needSave = true;
        Save();
    }

    public int GetInt(string key, int defaultValue)
    {
        int value = defaultValue;
        if (_dictIntData.ContainsKey(key))
        {
            value = _dictIntData[key];
        }
        return value;
    }

    public void SetString(string key, string value)
    {
        if (_dictStrData.ContainsKey(key))
        {
            _dictStrData[key] = value;
        }
        else
        {
            _dictStrData.Add(key, value);
        }
        _needSave = true;
        Save();
    }

    public string GetString(string key, string defaultValue)
    {
        string value = defaultValue;
        if (_dictStrData.ContainsKey(key))
        {
            value = _dictStrData[key];
        }
        return value;
    }
    
    //清除所有数据
    public void ClearData()
    {
        // Deletes every PlayerPrefs key, including the PlayerPrefsKeys settings, and empties the
        // in-memory dictionaries, so the next Save writes none of the old records back.
        PlayerPrefs.DeleteAll();
        _dictIntData.Clear();
        _dictStrData.Clear();
    }

    public void SetBool(string key, bool value)
    {
        // Booleans share the string dictionary, stored as "True" or "False", so SetString and
        // SetBool on one key overwrite each other.
        _dictStrData[key] = value.ToString();
        _needSave = true;
        Save();
    }

    public bool GetBool(string key, bool defauleValue = false)
    {
        return GetBool2(key, defauleValue);
    }

    public bool GetBool2(string key, bool defauleValue = false)
    {
        string valueStr = null;
        if (_dictStrData.TryGetValue(key, out valueStr))
        {
            // bool.Parse accepts "True" or "False" in any case and throws on other text, so a key
            // holding some other text from SetString cannot be read here.
            return bool.Parse(valueStr);
        }
        return defauleValue;
    }

    //---------------------------Dic--------------------------

    public void SetDicData()
    {

    }
}
