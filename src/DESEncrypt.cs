/*
 * Encrypts and decrypts text with a shared string key, using Rijndael in CFB mode with PKCS7
 * padding and a fixed all-zero IV, and passes ciphertext around as Base64. Decrypt reverses
 * Encrypt only while the key, mode, padding and IV stay the same on both sides. Because the IV
 * never changes, the same text and key always give the same Base64, and LockHardware's file check
 * relies on that.
 */
using System;
using System.Security.Cryptography;
using System.Text;
public class DataEncryption
{
    //本身是一个类，但是声明这个类里面还有一个DESEncrypt类，return值为string
    //text：要加密的字符串，sKey加密的密钥，前后端统一密钥key
    //对称加密机制：用key加密，用key解密
    public class DESEncrypt
    {
        //文本加密
        public static string Encrypt(string Text, string sKey)
        {
            //System.Text.Encoding.UTF8.GetBytes(sKey)用UTF8编码去读取key
            byte[] byKey = System.Text.Encoding.UTF8.GetBytes(sKey);
            RijndaelManaged Aes = new RijndaelManaged();
            // The UTF-8 bytes of sKey are used directly as the key, so they must come to 16, 24 or
            // 32 bytes or this assignment throws. A 32-character ASCII key gives 32 bytes.
            Aes.Key = byKey;
            Aes.Mode = CipherMode.CFB;
            Aes.Padding = PaddingMode.PKCS7;
            Aes.IV = new byte[16];//固定IV，与解密一致，相同明文得到相同密文
            //创建一个加密器
            var encryptor = Aes.CreateEncryptor();

            //输入需要加密的string类型text，并将其转化为二进制文件
            byte[] bySource = System.Text.Encoding.UTF8.GetBytes(Text);

            //对字节数组进行加密，此时得到的是二进制密文
            byte[] resultArray = encryptor.TransformFinalBlock(bySource, 0, bySource.Length);

            //将加密后的字节数组转化为base64，并返回一个string
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }
        //文本解密
        public static string Decrypt(string Text, string sKey)
        {
            try
            {
                byte[] byKey = System.Text.Encoding.UTF8.GetBytes(sKey);
                RijndaelManaged Aes = new RijndaelManaged();
                Aes.Key = byKey;
                Aes.Mode = CipherMode.CFB;
                Aes.Padding = PaddingMode.PKCS7;
                Aes.IV = new byte[16];//固定IV，与加密一致
                var decryptor = Aes.CreateDecryptor();
                byte[] inputByteArray = Convert.FromBase64String(Text);
                byte[] resultArray = decryptor.TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
                return System.Text.Encoding.UTF8.GetString(resultArray);
            }
            catch
            {
                // Any failure returns this fixed text instead of throwing, whether from malformed
                // Base64, a bad key length or invalid padding.
                return "解密错误";
            }
        }
    }
}
