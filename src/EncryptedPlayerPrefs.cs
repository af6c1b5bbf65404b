using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// Saved settings, kept through PlayerPrefs but not in plain text: each key is stored as a hash,
/// each value masked and signed with a check made from its key. A value edited outside the game
/// fails its check and counts as missing.
/// </summary>
public static class EncryptedPlayerPrefs
{
    private static readonly byte[] secret = Encoding.UTF8.GetBytes("Saved settings of the game");

    public static bool HasKey(string key)
    {
        return Read(key) != null;
    }

    // A missing or edited value reads as 0, 0f or false.
    public static int GetInt(string key)
    {
        int value;
        return int.TryParse(Read(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    public static void SetInt(string key, int value)
    {
        Write(key, value.ToString(CultureInfo.InvariantCulture));
    }

    public static float GetFloat(string key)
    {
        float value;
        return float.TryParse(Read(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    public static void SetFloat(string key, float value)
    {
        Write(key, value.ToString("R", CultureInfo.InvariantCulture));
    }

    public static bool GetBool(string key)
    {
        return GetInt(key) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        SetInt(key, value ? 1 : 0);
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static byte[] Hash(string text)
    {
        return HMACSHA256.HashData(secret, Encoding.UTF8.GetBytes(text));
    }

    private static string StoredKey(string key)
    {
        return Convert.ToHexString(Hash("key:" + key), 0, 16);
    }

    private static string Check(string key, string maskedValue)
    {
        return Convert.ToHexString(Hash("check:" + key + ":" + maskedValue), 0, 8);
    }

    // XOR with a key-derived stream: applying it twice gives back the original bytes.
    private static byte[] Mask(string key, byte[] bytes)
    {
        byte[] stream = Hash("mask:" + key);
        byte[] masked = new byte[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            masked[i] = (byte)(bytes[i] ^ stream[i % stream.Length]);
        }
        return masked;
    }

    // Stored as "<masked value in base64>.<check>".
    private static void Write(string key, string value)
    {
        string maskedValue = Convert.ToBase64String(Mask(key, Encoding.UTF8.GetBytes(value)));
        PlayerPrefs.SetString(StoredKey(key), maskedValue + "." + Check(key, maskedValue));
    }

    // The value as written, or null when it is missing or fails its check.
    private static string Read(string key)
    {
        string storedKey = StoredKey(key);
        if (!PlayerPrefs.HasKey(storedKey))
        {
            return null;
        }
        string stored = PlayerPrefs.GetString(storedKey);
        int dot = stored.LastIndexOf('.');
        if (dot < 0 || stored.Substring(dot + 1) != Check(key, stored.Substring(0, dot)))
        {
            return null;
        }
        return Encoding.UTF8.GetString(Mask(key, Convert.FromBase64String(stored.Substring(0, dot))));
    }
}
