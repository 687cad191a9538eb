using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDriveCloudPageItemInfo 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudPageItemInfo
    {
        /// <summary>
        /// 数据分页
        /// </summary>
        public String previous
        {
            get;
            set;
        }

        /// <summary>
        /// 数据分页
        /// </summary>
        public String next
        {
            get;
            set;
        }
    }
    /// <summary>
    /// SkyDriveCloudItemInfoCollData 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudItemCollData
    {
        /// <summary>
        /// 数据
        /// </summary>
        public SkyDriveCloudItemInfo[] data
        {
            // Null if the response has no data field; the converter receives the array as is.
            get;
            set;
        }
        /// <summary>
        /// 分页信息
        /// </summary>
        public SkyDriveCloudPageItemInfo paging
        {
            // Paging links are deserialized but are not followed, so only the first page is read.
            get;
            set;
        }
    }
}
