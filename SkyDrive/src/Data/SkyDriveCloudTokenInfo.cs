using System;
using CloudCore.Util;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDriveCloudTokenInfo 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudTokenInfo
    {
        /// <summary>
        /// 令牌
        /// </summary>
        public String access_token
        {
            // Property names are lower-case with underscores so they match the JSON field names
            // for deserialization.
            get;
            set;
        }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public String refresh_token
        {
            get;
            set;
        }

        /// <summary>
        /// token有效时间 以秒为单位
        /// </summary>
        public String expires_in
        {
            // Kept as a string, as received; it has to be converted before it can be used as a
            // number of seconds.
            get;
            set;
        }

        /// <summary>
        /// scope
        /// </summary>
        public String scope
        {
            get;
            set;
        }

        /// <summary>
        /// 令牌类型
        /// </summary>
        public String token_type
        {
            get;
            set;
        }
    }
}
