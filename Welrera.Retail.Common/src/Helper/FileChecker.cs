/*
 * Computes the MD5 and SHA-1 hashes of a file and either returns both as uppercase hex or compares
 * them with expected values. Both hashes are read from one open stream, which is rewound in
 * between. Any failure is rethrown as a plain Exception that carries only the original message.
 */
using System;
using System.Linq;
using System.Text;

using System.Windows.Forms;
using System.IO;
using System.Data.SqlClient;
using System.Security.Cryptography;
namespace Welrera.Retail.Common.Helper
{
    /// <summary>
    /// 文件校验
    /// </summary>
    public class FileChecker
    {
        public static bool CheckFileHash(string filePath, string md5Str, string sha1Str)
        {
            try
            {
                FileStream file = new FileStream(filePath, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                byte[] retVal = md5.ComputeHash(file);
                string actualMd5Str = GetHashStr(retVal).ToUpper();
                // The rewind is required, because after MD5 the stream sits at its end and SHA-1
                // would hash zero bytes.
                file.Seek(0, System.IO.SeekOrigin.Begin);
                System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                byte[] sha1ret = sha1.ComputeHash(file);
                string actualSha1Str = GetHashStr(sha1ret).ToUpper();
                file.Close();
                // An empty or null expected value skips that check, so passing neither returns
                // true for any readable file. Both sides go through ToUpper, so the comparison
                // ignores case.
                if (!string.IsNullOrEmpty(md5Str))
                {
                    if (!actualMd5Str.Equals(md5Str.ToUpper()))
                    {
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(sha1Str))
                {
                    if (!actualSha1Str.Equals(sha1Str.ToUpper()))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                // The wrapper keeps the message text but not the original exception type.
                throw new Exception("文件校验失败,error:" + ex.Message);
            }
        }

        public static string GetHashStr(byte[] retVal)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // "x2" gives two lowercase hex digits per byte, so {0x0A, 0xFF} becomes "0aff".
                // MD5 yields 32 characters and SHA-1 yields 40.
                sb.Append(retVal[i].ToString("x2"));

            }
            return sb.ToString();
        }

        public static Tuple<string, string> GetFileHash(string filePath)
        {
            try
            {
                FileStream file = new FileStream(filePath, System.IO.FileMode.Open);
                System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                System.Security.Cryptography.SHA1 sha1 = new System.Security.Cryptography.SHA1CryptoServiceProvider();
                byte[] md5Hash = md5.ComputeHash(file);
                file.Seek(0, System.IO.SeekOrigin.Begin);
                byte[] sha1Hash = sha1.ComputeHash(file);
                file.Close();
                string actualMd5Str = GetHashStr(md5Hash).ToUpper();
                string actualSha1Str = GetHashStr(sha1Hash).ToUpper();
                // Item1 is the MD5 string and Item2 is the SHA-1 string.
                return new Tuple<string, string>(actualMd5Str, actualSha1Str);

            }
            catch (Exception ex)
            {
                throw new Exception("获取文件Hash失败,error:" + ex.Message);
            }
        }
    }
}
