using System;

/// <summary>
/// The protocol's time stamp and its keyed encoding of Base64 text: each Base64 character moves
/// key places along the Base64 alphabet ('=' padding stays), and SlatDecrypt moves it back.
/// </summary>
public static class Slat {
    const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789+/";

    /// <summary>
    /// Seconds since the Unix epoch, as text.
    /// </summary>
    public static string GetTimeStamp() {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }

    public static string SlatEncrypt(string str, int key) {
        return Shift(str, key);
    }

    public static string SlatDecrypt(string str, int key) {
        return Shift(str, -key);
    }

    static string Shift(string str, int key) {
        char[] chars = str.ToCharArray();
        for (int i = 0; i < chars.Length; i++) {
            int index = Alphabet.IndexOf(chars[i]);
            if (index >= 0) {
                chars[i] = Alphabet[((index + key) % Alphabet.Length + Alphabet.Length) % Alphabet.Length];
            }
        }
        return new string(chars);
    }
}
