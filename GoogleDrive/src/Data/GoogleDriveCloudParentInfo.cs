/*
 * One entry of an item's parents array, holding only the folder id.
 */
using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 上層資料夾
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudParentInfo
    {
        public string id { get; set; }
    }
}
