/*
 * Storage quota reply with total and available amounts kept as strings. Its helpers parse them
 * into longs for SkyDriveCloudResultDataParse.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDriveCloudUserQuotaInfo 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudUserQuotaInfo
    {
        /// <summary>
        /// 总量
        /// </summary>
        public String quota
        {
            get;
            set;
        }
        /// <summary>
        /// 剩余量
        /// </summary>
        public String available
        {
            get;
            set;
        }

        /// <summary>
        /// 总量的换算
        /// </summary>
        /// <returns>返回总量</returns>
        public long GetQuotaByte()
        {
            // Null or empty gives 0 instead of throwing. A numeric string like "5368709120" parses
            // to that long, and non-numeric text makes long.Parse throw.
            if (!String.IsNullOrEmpty(quota))
            {
                return long.Parse(quota);
            }
            return 0;
        }

        /// <summary>
        /// 剩余量的换算
        /// </summary>
        /// <returns>返回剩余量</returns>
        public long GetAvailableByte()
        {
            if (!String.IsNullOrEmpty(available))
            {
                return long.Parse(available);
            }
            return 0;
        }
    }
}
