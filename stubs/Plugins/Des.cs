// Stand-in for the DesModule library (a port of the C Des_Go routine): single DES in ECB mode over
// whole 8-byte blocks, no padding, done by the framework's DES.
using System;
using System.Security.Cryptography;

namespace DesModule
{
    public class Des
    {
        public const int DES_ENCRYPT = 0;
        public const int DES_DECRYPT = 1;

        // Encrypts or decrypts `datalen` bytes of `In` (rounded up to whole blocks, missing bytes taken
        // as zero) into `Out`. The key is its first `keylen` bytes (at most 8), zero-padded to 8.
        public bool Des_Go(byte[] Out, byte[] In, long datalen, byte[] Key, int keylen, int Type)
        {
            if (Out == null || In == null || Key == null || datalen <= 0) return false;
            int len = (int)((datalen + 7) / 8 * 8);
            if (Out.Length < len) return false;
            byte[] data = new byte[len];
            Array.Copy(In, data, Math.Min(In.Length, len));
            byte[] key = new byte[8];
            Array.Copy(Key, key, Math.Min(Math.Min(keylen, 8), Key.Length));

            using (DES des = DES.Create())
            {
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.None;
                byte[] iv = new byte[8];
                using (ICryptoTransform t = Type == DES_ENCRYPT ? des.CreateEncryptor(key, iv) : des.CreateDecryptor(key, iv))
                    t.TransformBlock(data, 0, len, Out, 0);
            }
            return true;
        }
    }
}
