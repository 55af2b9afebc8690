/*
 * Encrypts a string with a key string, by DES or by AES-256, and returns Base64 text. Both classes
 * hash the UTF-8 form of the key string through CryptoKey.Hash to get key and IV bytes. They then
 * pass these to CryptoKey.Transform, which sets CBC mode and PKCS7 padding and runs a single
 * final-block encryption.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Focus.Common
{
    /// <summary>
    /// DES加密：用给定密钥加密字符串，返回Base64。
    /// </summary>
    public class DEC
    {
        /// <summary>
        /// DES加密字符串（CBC、PKCS7填充）。密钥与初始向量分别取密钥字符串MD5值的前8字节和后8字节。
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <param name="encryptKey">密钥</param>
        /// <returns>Base64编码的密文</returns>
        public static string Encrypt(string encryptString, string encryptKey)
        {
            // MD5 yields 16 bytes. Bytes 0–7 become the 8-byte DES key and bytes 8–15 the 8-byte
            // IV, so the same key string always gives the same key and IV pair.
            byte[] hash = CryptoKey.Hash(MD5.Create(), encryptKey);
            byte[] key = new byte[8], iv = new byte[8];
            Array.Copy(hash, 0, key, 0, 8);
            Array.Copy(hash, 8, iv, 0, 8);
            using (DES des = DES.Create())
            {
                return CryptoKey.Transform(des, key, iv, encryptString);
            }
        }
    }

    /// <summary>
    /// AES加密：用给定密钥加密字符串，返回Base64。
    /// </summary>
    public class AES
    {
        /// <summary>
        /// AES-256加密字符串（CBC、PKCS7填充）。密钥取密钥字符串的SHA256值，初始向量取其MD5值。
        /// </summary>
        /// <param name="encryptString">待加密的字符串</param>
        /// <param name="encryptKey">密钥</param>
        /// <returns>Base64编码的密文</returns>
        public static string Encode(string encryptString, string encryptKey)
        {
            // SHA-256 gives 32 bytes, which is the AES-256 key size. MD5 gives 16 bytes, which
            // matches the AES block size the IV must have.
            byte[] key = CryptoKey.Hash(SHA256.Create(), encryptKey);
            byte[] iv = CryptoKey.Hash(MD5.Create(), encryptKey);
            using (Aes aes = Aes.Create())
            {
                return CryptoKey.Transform(aes, key, iv, encryptString);
            }
        }
    }

    /// <summary>
    /// 对称加密的公用部分。
    /// </summary>
    internal static class CryptoKey
    {
        /// <summary>
        /// 计算密钥字符串（UTF-8）的散列值。
        /// </summary>
        internal static byte[] Hash(HashAlgorithm algorithm, string key)
        {
            // The using block disposes the algorithm passed in, so callers hand over a fresh
            // instance, as the Create() calls do, and must not reuse it.
            using (algorithm)
            {
                return algorithm.ComputeHash(Encoding.UTF8.GetBytes(key ?? ""));
            }
        }

        /// <summary>
        /// 用给定算法、密钥与初始向量加密UTF-8字符串，返回Base64。
        /// </summary>
        internal static string Transform(SymmetricAlgorithm algorithm, byte[] key, byte[] iv, string text)
        {
            // Mode and padding are set before CreateEncryptor so that the encryptor is built with
            // them. PKCS7 always adds padding, so a 5-byte input under DES becomes one 8-byte
            // block, which is 12 Base64 characters, and empty input still gives one full block.
            algorithm.Mode = CipherMode.CBC;
            algorithm.Padding = PaddingMode.PKCS7;
            byte[] input = Encoding.UTF8.GetBytes(text ?? "");
            using (ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv))
            {
                return Convert.ToBase64String(encryptor.TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}
