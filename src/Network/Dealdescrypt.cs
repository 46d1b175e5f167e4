/*
 * Builds a 65535-entry RC4-style keystream from a byte key and XORs buffers with it. Encrypt and
 * descrypt are the same operation, and every call starts again at keystream index 0.
 */
using System.Text;
using XLua;
namespace Network
{
    [LuaCallCSharp, Hotfix]
    public class Dealdescrypt
    {
        public const int Max_Key_Length = 256;
        public const int Max_Text_Length = 0xFFFF;

        public byte[] m_key;
        /// <summary>
        /// Filled by setkey with one keystream value per byte position, so it covers buffers up to
        /// 65535 bytes.
        /// </summary>
        public int[] m_destKey = new int[0xFFFF];
        public Dealdescrypt()
        {
            string keyStr = "DESCRYPT_KEY_PLACEHOLDER";
            byte[] key = Encoding.Default.GetBytes(keyStr);
            setkey(key);
        }

      

        public void setkey(byte[] key)
        {
            
            int i;
            m_key = key;
            int[] box = new int[Max_Key_Length];
            int[] m_K = new int[Max_Key_Length];
            for (i = 0; i < Max_Key_Length; i++)
            {
                m_K[i] = i;
                // Repeats the key cyclically, so a 3-byte key fills box with k0, k1, k2, k0, and
                // so on; an empty key makes the modulo throw DivideByZeroException.
                box[i] = m_key[i % m_key.Length];

            }
            int j = 0;


            for (i = 0; i < Max_Key_Length; i++)
            {

                j = (j + m_K[i] + box[i]) % Max_Key_Length;
                int temp = m_K[i];
                m_K[i] = m_K[j];
                m_K[j] = temp;

            }
            int q, p;
            q = p = 0;
            for (i = 0; i < Max_Text_Length; i++)
            {
                q = (q + 1) % Max_Key_Length;
                p = (p + m_K[p]) % Max_Key_Length;

                int temp = m_K[q];
                m_K[q] = m_K[p];
                m_K[p] = temp;
                int t = (m_K[q] + m_K[p]) % Max_Key_Length;
                // Each value is an entry of the 0..255 permutation, so the byte cast in encrypt
                // and descrypt loses nothing.
                m_destKey[i] = m_K[t];
                
            }
        }

        public void encrypt(byte[] p, int len)
        {
            // len must not exceed p.Length or 65535, or indexing throws.
            for (int i = 0; i < len; i++)
            {
                p[i] = (byte)((int)p[i] ^ m_destKey[i]);
            }
        }
        public void descrypt(byte[] p, int len)
        {
            for (int i = 0; i < len; i++)
            {
                p[i] = (byte)((int)p[i] ^ m_destKey[i]);
            }
        }
    }
}
