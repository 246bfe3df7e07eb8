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

        /// <summary>
        /// Returns the MD5 of the ASCII bytes as 32 uppercase hex characters. Non-ASCII characters
        /// become '?' before hashing; null input throws.
        /// </summary>
        public string Gerar(string text)
        {
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] bs = Encoding.ASCII.GetBytes(text);
            x.ComputeHash(bs);
            byte[] s = x.Hash;
            x.Dispose();
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                builder.Append(s[i].ToString("x2"));
            }
            return builder.ToString().ToUpper();
        }
    }
}
