/*
 * Holds the fields read from the Drive about reply. The root folder id and the quota counts arrive
 * as strings and are not parsed here.
 */
using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 帳號資訊 (about 回覆)：根目錄與配額
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudAboutInfo
    {
        public string name { get; set; }
        public string rootFolderId { get; set; }
        public string quotaBytesTotal { get; set; }
        public string quotaBytesUsed { get; set; }
        public string quotaBytesUsedInTrash { get; set; }
    }
}
