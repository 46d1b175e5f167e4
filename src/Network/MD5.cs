/*
 * Hashes a string's bytes, in the platform default encoding, with MD5 and returns the 16-byte
 * digest as 32 lowercase hex characters.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Network
{
    public class MD5
    {
        public MD5()
        {

        }
        public string to_md5(string str)
        {
            System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
            byte[] s = md5.ComputeHash(Encoding.Default.GetBytes(str.ToCharArray()));
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                sb.Append(s[i].ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
