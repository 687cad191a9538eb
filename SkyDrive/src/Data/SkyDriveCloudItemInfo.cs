/*
 * Extends the base item with count, size and comment fields, all kept as strings. GetCount and
 * GetSize turn count and size into numbers for callers.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDriveCloudItemInfo 对象类
    /// </summary>
    [Serializable]
    public class SkyDriveCloudItemInfo : SkyDriveCloudItemBase
    {
        public String count
        {
            get;
            set;
        }
        public String size
        {
            get;
            set;
        }
        public String source
        {
            get;
            set;
        }
        public String comments_count
        {
            get;
            set;
        }
        public String comments_enabled
        {
            get;
            set;
        }

        public int GetCount()
        {
            // Null or empty gives 0. For example "12" gives 12, while text that is not a whole
            // number makes int.Parse throw.
            if (!String.IsNullOrEmpty(count))
            {
                return int.Parse(count);
            }
            return 0;
        }

        public long GetSize()
        {
            // Same rule with long, so sizes beyond int range such as "5000000000" still parse.
            if (!String.IsNullOrEmpty(size))
            {
                return long.Parse(size);
            }
            return 0;
        }
    }
}
