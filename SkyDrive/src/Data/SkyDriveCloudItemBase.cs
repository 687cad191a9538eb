/*
 * Holds the common item fields filled from service JSON by CloudJSONDeserializer, including the
 * owner as a nested user object and sharing access as a nested object. Every scalar stays a
 * string, even times, sizes and flags, so callers parse only what they need. SkyDriveCloudItemInfo
 * extends it with count and size fields.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// SkyDrive 基础Item对象
    /// </summary>
    [Serializable]
    public class SkyDriveCloudItemBase
    {
        public String id
        {
            get;
            set;
        }
        public SkyDriveCloudUserBase from
        {
            get;
            set;
        }
        public String name
        {
            get;
            set;
        }
        public String description
        {
            get;
            set;
        }
        public String link
        {
            get;
            set;
        }
        public String parent_id
        {
            get;
            set;
        }
        public String type
        {
            get;
            set;
        }
        public String upload_location
        {
            get;
            set;
        }
        public String is_embeddable
        {
            get;
            set;
        }
        public String created_time
        {
            get;
            set;
        }
        public String updated_time
        {
            get;
            set;
        }
        /// <summary>
        /// 分享的对象信息
        /// </summary>
        public SkyDriveCloudItemSharedInfo shared_with
        {
            get;
            set;
        }
    }
}
