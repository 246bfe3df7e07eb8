/*
 * Returns the MD5 digest of a string's ASCII bytes as 32 uppercase hexadecimal characters.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Melbevex.CrossCutting.Services
{
    public class MD5Services : IDisposable
    {
        public void Dispose()
        {
        }

        public string Gerar(string text)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            // ASCII encoding turns each non-ASCII character into '?', so inputs differing only
            // there hash alike.
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            md5.ComputeHash(bytes);
            byte[] hash = md5.Hash;
            md5.Dispose();
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" writes each byte as two zero-padded hex digits, e.g. byte 10 becomes "0a",
                // uppercased to "0A" on return.
                builder.Append(hash[i].ToString("x2"));
            }
            return builder.ToString().ToUpper();
        }
    }
}
