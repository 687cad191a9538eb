/*
 * Converts session values to and from Base64 for storage in the session file; null or empty input
 * gives an empty string in both directions.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Security;

namespace CloudCore.SessionDB
{
    /// <summary>
    /// 会话信息数据库字符串编辑工具类
    /// </summary>
    public class CloudSessionDBInfoStringEdit
    {
        /// <summary>
        /// Base64编码
        /// </summary>
        /// <param name="str">数据库会话值</param>
        /// <returns></returns>
        public static string EncodingDBStr(string str)
        {
            string rs = "";

            if (!string.IsNullOrEmpty(str))
            {
                // The bytes come from Encoding.Default, so a value reads back unchanged only when
                // it is decoded under the same default encoding.
                byte[] temBytes = Encoding.Default.GetBytes(str);
                rs = Convert.ToBase64String(temBytes);
            }

            return rs;
        }

        /// <summary>
        /// Base64解码
        /// </summary>
        /// <param name="str">数据库会话值</param>
        /// <returns></returns>
        public static string DecodingDBStr(string str)
        {
            string rs = "";

            if (!string.IsNullOrEmpty(str))
            {
                // FromBase64String throws FormatException on text that is not valid Base64, and
                // nothing here catches it.
                byte[] temBytes = Convert.FromBase64String(str);
                rs = Encoding.Default.GetString(temBytes);
            }

            return rs;
        }

        protected static byte key = 0xA5;
    }
}
