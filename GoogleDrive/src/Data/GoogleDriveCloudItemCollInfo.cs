using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 檔案清單 (files 清單回覆)
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudItemCollInfo
    {
        public GoogleDriveCloudItemInfo[] items { get; set; }
    }
}
