using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace PowerMobileLib
{
    /// <summary>
    /// The mobile library's message cipher and verb parsers, shared by the app and its server.
    /// Both ciphers are AES-256-CBC with a fresh IV in front of the cipher text, written as Base64
    /// (plain XML text with no braces); the key is the SHA-256 of the key phrase or serial and
    /// the key text, so only a peer that passes the same arguments can read a message.
    /// </summary>
    public class PowerMobile
    {
        public enum cryptoAction
        {
            actionEncrypt,
            Encrypt = actionEncrypt,
            A_Encrypt = actionEncrypt,
            actionDecrypt,
            A_Decrypt = actionDecrypt,
            cryptDecrypt = actionDecrypt,
        }

        /// <summary>Cipher of the web-service messages, keyed by the serial and the connect key text.</summary>
        public static string MBFuncMWCrypto(string text, cryptoAction action, string keyText, int mode, string serial)
        {
            return Crypt(text, action, serial + "|" + keyText);
        }

        /// <summary>Cipher of the document socket, keyed by the key phrase and the key text.</summary>
        public static string MBFuncDirectCrypto(string text, cryptoAction action, string keyText, int mode, string salt, string keyPhrase)
        {
            return Crypt(text, action, keyPhrase + "|" + keyText + "|" + salt);
        }

        static string Crypt(string text, cryptoAction action, string keyMaterial)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(keyMaterial));
                if (action == cryptoAction.actionEncrypt)
                {
                    aes.GenerateIV();
                    byte[] plain = Encoding.UTF8.GetBytes(text ?? "");
                    byte[] cipher = aes.EncryptCbc(plain, aes.IV);
                    byte[] all = new byte[aes.IV.Length + cipher.Length];
                    aes.IV.CopyTo(all, 0);
                    cipher.CopyTo(all, aes.IV.Length);
                    return Convert.ToBase64String(all);
                }
                byte[] data = Convert.FromBase64String((text ?? "").Trim());
                byte[] iv = new byte[16];
                Array.Copy(data, iv, 16);
                return Encoding.UTF8.GetString(aes.DecryptCbc(new ReadOnlySpan<byte>(data, 16, data.Length - 16), iv));
            }
        }

        /// <summary>
        /// The body of the n-th (1-based) <c>verb[...]</c> in src, with its nested brackets kept;
        /// "" when there is none.
        /// </summary>
        public string FuncGetVerbArgStr(string src, string verb, string open, string close, int n)
        {
            if (string.IsNullOrEmpty(src)) return "";
            int at = -1;
            for (int i = 0; i < n; i++)
            {
                at = src.IndexOf(verb + open, at + 1, StringComparison.Ordinal);
                if (at < 0) return "";
            }
            int start = at + verb.Length + open.Length;
            int depth = 1;
            for (int i = start; i < src.Length; i++)
            {
                if (string.CompareOrdinal(src, i, open, 0, open.Length) == 0) depth++;
                else if (string.CompareOrdinal(src, i, close, 0, close.Length) == 0 && --depth == 0)
                    return src.Substring(start, i - start);
            }
            return src.Substring(start);
        }

        /// <summary>The top-level comma-separated arguments of the n-th <c>verb[...]</c> in src.</summary>
        public string[] FuncGetVerbArg(string src, string verb, string open, string close, int n)
        {
            string body = FuncGetVerbArgStr(src, verb, open, close, n);
            var args = new List<string>();
            int depth = 0, from = 0;
            for (int i = 0; i < body.Length; i++)
            {
                if (string.CompareOrdinal(body, i, open, 0, open.Length) == 0) depth++;
                else if (string.CompareOrdinal(body, i, close, 0, close.Length) == 0) depth--;
                else if (body[i] == ',' && depth == 0)
                {
                    args.Add(body.Substring(from, i - from));
                    from = i + 1;
                }
            }
            args.Add(body.Substring(from));
            return args.ToArray();
        }
    }
}
