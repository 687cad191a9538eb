using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDriveCloudUserInfo 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudUserInfo : SkyDriveCloudUserBase
    {
        /// <summary>
        /// 名字
        /// </summary>
        public String first_name
        {
            // All profile fields stay strings; only id is checked anywhere to decide validity.
            get;
            set;
        }

        /// <summary>
        /// 姓氏
        /// </summary>
        public String last_name
        {
            get;
            set;
        }

        /// <summary>
        /// 连接地址
        /// </summary>
        public String link
        {
            get;
            set;
        }

        /// <summary>
        /// 性别
        /// </summary>
        public String gender
        {
            get;
            set;
        }

        /// <summary>
        /// 位置
        /// </summary>
        public String locale
        {
            get;
            set;
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        public String updated_time
        {
            get;
            set;
        }
    }
}
