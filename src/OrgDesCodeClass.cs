/*
 * Encrypts a string under three chained DES layers and reverses them, where the middle layer's key
 * and IV come from a timestamp. Both public methods rebuild the same three key/IV pairs. Two pairs
 * are fixed literals. The middle pair is sliced from the hex of the timestamp's seconds count,
 * encrypted under the first pair. Decryption only round-trips with the same date string and the
 * same local time zone used for encryption.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace MiRenderOption
{
    class OrgDesCodeClass
    {
        public static string OrgEncryptText(string str, string date)
        {
            // First Key
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes("<KEY1__>");
            // First IV
            byte[] bIV = System.Text.Encoding.UTF8.GetBytes("<IV1___>");

            // First Crypt. Crypt target is custom number, Key and IV are fix value.
            byte[] bCrypt1 = System.Text.Encoding.UTF8.GetBytes(SetTimeData(date));
            // The seconds count as text, e.g. "10", pads to one 8-byte block, giving 16 hex chars,
            // so both 8-char slices below always exist.
            byte[] Crypt1Done = EncryptText(bCrypt1, bKey, bIV);

            // To Hex ASCII String
            string Crypt1DoneHex = ToHexString(Crypt1Done);

            // Second Key
            byte[] bKey2 = System.Text.Encoding.UTF8.GetBytes(Crypt1DoneHex.Substring(Crypt1DoneHex.Length - 8, 8));
            // Second IV
            byte[] bIV2 = System.Text.Encoding.UTF8.GetBytes(Crypt1DoneHex.Substring(0, 8));

            // Third Key
            byte[] bKey3 = System.Text.Encoding.UTF8.GetBytes("<KEY3__>");
            // Third IV
            byte[] bIV3 = System.Text.Encoding.UTF8.GetBytes("<IV3___>");

            // Second Crypt. Crypt target is str, encrypted with the first, second and third Key and IV in turn.
            byte[] bWord = System.Text.Encoding.UTF8.GetBytes(str);
            // Each layer adds 1 to 8 bytes of PKCS7 padding, so a 20-byte str grows to 24, 32,
            // then 40 bytes, returned as 80 hex chars.
            byte[] Crypt2Done = EncryptText(bWord, bKey, bIV);
            byte[] Crypt3Done = EncryptText(Crypt2Done, bKey2, bIV2);
            byte[] Crypt4Done = EncryptText(Crypt3Done, bKey3, bIV3);

            // To Hex ASCII String
            return ToHexString(Crypt4Done);
        }

        public static string OrgDecryptText(string str, string date)
        {
            // An odd trailing hex char is dropped and a non-hex pair throws FormatException.
            byte[] FirstByteStr = FromHexString(str);

            // First Key
            byte[] bKey = System.Text.Encoding.UTF8.GetBytes("<KEY1__>");
            // First IV
            byte[] bIV = System.Text.Encoding.UTF8.GetBytes("<IV1___>");

            // First Crypt. Crypt target is custom number, Key and IV are fix value.
            byte[] bCrypt1 = System.Text.Encoding.UTF8.GetBytes(SetTimeData(date));
            byte[] Crypt1Done = EncryptText(bCrypt1, bKey, bIV);

            // To Hex ASCII String
            string Crypt1DoneHex = ToHexString(Crypt1Done);

            // Second Key
            byte[] bKey2 = System.Text.Encoding.UTF8.GetBytes(Crypt1DoneHex.Substring(Crypt1DoneHex.Length - 8, 8));
            // Second IV
            byte[] bIV2 = System.Text.Encoding.UTF8.GetBytes(Crypt1DoneHex.Substring(0, 8));
            
            // Third Key
            byte[] bKey3 = System.Text.Encoding.UTF8.GetBytes("<KEY3__>");
            // Third IV
            byte[] bIV3 = System.Text.Encoding.UTF8.GetBytes("<IV3___>");

            // Decrypt str with the third, second and first Key and IV in turn.
            byte[] Crypt2Done = DecryptText(FirstByteStr, bKey3, bIV3);
            byte[] Crypt3Done = DecryptText(Crypt2Done, bKey2, bIV2);
            byte[] Crypt4Done = DecryptText(Crypt3Done, bKey, bIV);

            // Layers are removed in reverse order of encryption; a different date gives a
            // different middle key, so the text does not round-trip.
            return System.Text.Encoding.UTF8.GetString(Crypt4Done);
        }

        /// <summary>
        /// Local time to whole seconds, with the invariant culture keeping the separators literal;
        /// SetTimeData parses exactly this format.
        /// </summary>
        public static string GetTimeData()
        {
            DateTime NowTimeData = DateTime.Now;
            string dateString = "yyyy/MM/dd-HH:mm:ss";

            return NowTimeData.ToString(dateString, System.Globalization.CultureInfo.InvariantCulture);
        }

        private static string SetTimeData(string date)
        {
            string dateString = "yyyy/MM/dd-HH:mm:ss";

            // Throws FormatException unless date matches the format exactly; the parsed value has
            // Unspecified kind, so ToUniversalTime treats it as local time.
            DateTime d = DateTime.ParseExact(date, dateString, System.Globalization.CultureInfo.InvariantCulture);
            // Whole seconds since the Unix epoch, truncated toward zero; e.g. ten seconds past the
            // epoch in a UTC zone yields "10".
            long since = (d.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerSecond;

            return since.ToString();
        }

        /// <summary>
        /// DES needs an 8-byte Key and IV, so every literal and hex slice passed here must encode
        /// to exactly 8 UTF-8 bytes; the default mode is CBC with PKCS7 padding.
        /// </summary>
        private static byte[] EncryptText(byte[] bcrypt, byte[] Key, byte[] IV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Key;
            des.IV = IV;

            ICryptoTransform encryptor = des.CreateEncryptor();
            byte[] returnByte = encryptor.TransformFinalBlock(bcrypt, 0, bcrypt.Length);
            encryptor.Dispose();
            des.Dispose();

            return returnByte;
        }

        private static byte[] DecryptText(byte[] bcrypt, byte[] Key, byte[] IV)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = Key;
            des.IV = IV;

            ICryptoTransform decryptor = des.CreateDecryptor();
            byte[] returnByte = decryptor.TransformFinalBlock(bcrypt, 0, bcrypt.Length);
            decryptor.Dispose();
            des.Dispose();

            return returnByte;
        }

        private static string ToHexString(byte[] bytes)
        {
            StringBuilder ReturnStr = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                if (b < 16)
                {
                    ReturnStr.Append('0');
                }
                // Bytes below 16 get a leading zero so each byte takes two lowercase hex chars,
                // e.g. 10 becomes "0a"; FromHexString relies on this fixed width.
                ReturnStr.Append(Convert.ToString(b, 16));
            }

            return ReturnStr.ToString();
        }

        private static byte[] FromHexString(string str)
        {
            int StrLength = str.Length / 2;
            byte[] b = new byte[StrLength];
            int index = 0;
            for (int i = 0; i < StrLength; ++i)
            {
                b[i] = System.Convert.ToByte(str.Substring(index, 2), 16);
                index += 2;
            }

            return b;
        }

    }
}
