/*
 * RC4 stream cipher over strings: Encrypt gives Base64 of the enciphered UTF-8 bytes, Decrypt
 * takes that Base64 back to the text.
 */
using System;
using System.Text;

/// <summary>
/// Encrypt and Decrypt share apply, which XORs the data with an RC4 keystream, so Decrypt with the
/// same key gives back the text.
/// </summary>
public static class RC4
{
    public static string Encrypt(string key, string text)
    {
        return Convert.ToBase64String(apply(key, Encoding.UTF8.GetBytes(text)));
    }

    public static string Decrypt(string key, string text)
    {
        return Encoding.UTF8.GetString(apply(key, Convert.FromBase64String(text)));
    }

    private static byte[] apply(string key, byte[] data)
    {
        byte[] k = Encoding.UTF8.GetBytes(key);
        byte[] s = new byte[256];
        for (int n = 0; n < 256; n++) s[n] = (byte)n;

        for (int n = 0, j = 0; n < 256; n++)
        {
            // Key scheduling mixes the key bytes in cyclically; the key must not be empty, since
            // its length is the divisor.
            j = (j + s[n] + k[n % k.Length]) & 255;
            byte t = s[n]; s[n] = s[j]; s[j] = t;
        }

        byte[] result = new byte[data.Length];
        for (int n = 0, i = 0, j = 0; n < data.Length; n++)
        {
            i = (i + 1) & 255;
            j = (j + s[i]) & 255;
            byte t = s[i]; s[i] = s[j]; s[j] = t;
            // Each output byte is the input XORed with the state byte at s[i] + s[j], taken after
            // this step's swap.
            result[n] = (byte)(data[n] ^ s[(s[i] + s[j]) & 255]);
        }
        return result;
    }
}
