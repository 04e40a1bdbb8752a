/*
 * Encrypts text to Base64 and decrypts it back with AES-128 in CBC mode with PKCS7 padding, using
 * a fixed key and IV held as constants. EnCrypt encodes the text as UTF-8, writes it through a
 * CryptoStream into memory and Base64-encodes the bytes. Decrypt reverses each step, so it only
 * round-trips text made by EnCrypt with the same constants.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Security.Cryptography;
using System.Text;
using System.IO;

public class AES : MonoBehaviour
{
    /// <summary>
    /// The UTF-8 bytes of AesIV and AesKey become the IV and key, so each must encode to exactly 16
    /// bytes to fit the 128-bit sizes set in both methods.
    /// </summary>
    private const string AesIV = "YOUR_AES_IV_16BY";
    private const string AesKey = "YOUR_AES_KEY_16B";

    static public string EnCrypt(string text)
    {
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.BlockSize = 128;
        rijndaelManaged.KeySize = 128;
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.Key = Encoding.UTF8.GetBytes(AesKey);
        rijndaelManaged.IV = Encoding.UTF8.GetBytes(AesIV);
        ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor();
        MemoryStream memoryStream = new MemoryStream();
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
        byte[] data = Encoding.UTF8.GetBytes(text);
        cryptoStream.Write(data, 0, data.Length);
        // FlushFinalBlock pads and writes the last block; without it the trailing bytes would be
        // missing from memoryStream.
        cryptoStream.FlushFinalBlock();
        byte[] encryptBytes = memoryStream.ToArray();
        string encryptText = System.Convert.ToBase64String(encryptBytes);
        return encryptText;
    }

    static public string Decrypt(string cryptText)
    {
        RijndaelManaged rijndaelManaged = new RijndaelManaged();
        rijndaelManaged.BlockSize = 128;
        rijndaelManaged.KeySize = 128;
        rijndaelManaged.Padding = PaddingMode.PKCS7;
        rijndaelManaged.Mode = CipherMode.CBC;
        rijndaelManaged.Key = Encoding.UTF8.GetBytes(AesKey);
        rijndaelManaged.IV = Encoding.UTF8.GetBytes(AesIV);
        ICryptoTransform decryptor = rijndaelManaged.CreateDecryptor();
        // Input that isn't valid Base64 throws here, before any decryption.
        byte[] cryptBytes = System.Convert.FromBase64String(cryptText);
        // Sized to the ciphertext, which is always at least the plaintext length; only the bytes
        // read are decoded.
        byte[] decryptBytes = new byte[cryptBytes.Length];
        MemoryStream memoryStream = new MemoryStream(cryptBytes);
        CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
        // Reads until the stream ends, since one Read call may return only part of the text.
        int readCount = 0;
        int read;
        while ((read = cryptoStream.Read(decryptBytes, readCount, decryptBytes.Length - readCount)) > 0)
        {
            readCount += read;
        }
        string decryptText = Encoding.UTF8.GetString(decryptBytes, 0, readCount);
        return decryptText;
    }
}
