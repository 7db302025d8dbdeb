// Stand-in for ZPlayerPrefs, the encrypted PlayerPrefs package: each value is stored through
// PlayerPrefs under a hashed key name, encrypted with AES (key derived from the password and salt).
// An absent or unreadable value reads as the default.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class ZPlayerPrefs
{
    static byte[] key;

    public static void Initialize(string password, string salt) =>
        key = Rfc2898DeriveBytes.Pbkdf2(password, Encoding.UTF8.GetBytes(salt), 1000, HashAlgorithmName.SHA256, 32);

    static string Name(string k) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(k)));

    static void Set(string k, string value)
    {
        using Aes aes = Aes.Create();
        aes.Key = key;
        byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);
        PlayerPrefs.SetString(Name(k), Convert.ToBase64String(aes.IV.Concat(data).ToArray()));
    }

    static string Get(string k)
    {
        try
        {
            byte[] all = Convert.FromBase64String(PlayerPrefs.GetString(Name(k)));
            using Aes aes = Aes.Create();
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(all[16..], all[..16]));
        }
        catch (Exception) { return null; }
    }

    public static void SetInt(string k, int value) => Set(k, value.ToString(CultureInfo.InvariantCulture));
    public static void SetFloat(string k, float value) => Set(k, value.ToString("R", CultureInfo.InvariantCulture));
    public static void SetString(string k, string value) => Set(k, value);

    /// <summary>The flag changes nothing here: every value of this stand-in is stored encrypted.</summary>
    public static int GetInt(string k, int defaultValue = 0, bool encrypted = true) =>
        int.TryParse(Get(k), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;

    public static float GetFloat(string k) =>
        float.TryParse(Get(k), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0;

    public static string GetString(string k) => Get(k) ?? "";
}
