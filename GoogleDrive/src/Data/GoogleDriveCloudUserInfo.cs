/*
 * Holds the userinfo reply. The message resolution accepts a session as valid only when id is
 * non-empty.
 */
using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 使用者資訊 (userinfo 回覆)
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudUserInfo
    {
        public string id { get; set; }
        public string name { get; set; }
        public string given_name { get; set; }
        public string family_name { get; set; }
        public string email { get; set; }
        public string gender { get; set; }
    }
}
