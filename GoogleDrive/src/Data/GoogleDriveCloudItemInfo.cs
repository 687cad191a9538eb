/*
 * Holds one file or folder from a files reply. Folders are created with the folder MIME type, so
 * mimeType is what tells a folder from a file. All dates, sizes and links stay strings.
 */
using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 檔案或資料夾 (files 回覆)
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudItemInfo
    {
        public string id { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string mimeType { get; set; }
        public GoogleDriveCloudParentInfo[] parents { get; set; }
        public string createdDate { get; set; }
        public string modifiedDate { get; set; }
        public string downloadUrl { get; set; }
        public string fileSize { get; set; }
        public string selfLink { get; set; }
        public GoogleDriveCloudLabel labels { get; set; }
    }
}
