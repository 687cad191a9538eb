/*
 * Defines serializable string-based shapes for Drive labels, quota and users, plus a static
 * converter that turns Drive item records into CloudItemInfo and token records into
 * CloudSessionDataBase. Conversion filters each item by the requested kind and drops trashed
 * items, returning null for anything filtered out. The array path runs the same filter twice:
 * GetFolderCount sizes the output, then ItemInfoConvert fills it, so both must agree on which
 * items are visible.
 */
using System;
using System.IO;
using CloudCore.Util;
using CloudCore.SessionDB;
using CloudCore.Data;

namespace GoogleDrive.Data
{
    /// <summary>
    /// All fields are kept as strings. Only trashed is read in this file, by bool.Parse in
    /// IsVisable, so any non-empty value other than true or false (case and surrounding spaces
    /// ignored) throws FormatException.
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudLabel
    {
        //我加星的檔案或資料夾
        public string starred { get; set; }
        //是否隱

        public string hidden { get; set; }
        //被拉到垃圾桶
        public string trashed { get; set; }
        //有限制
        public string restricted { get; set; }
        //是否已看過
        public string viewed { get; set; }
    }

    /// <summary>
    /// Values are kept as unparsed strings and nothing in this file reads them.
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudUserQuotaInfo
    {
        //這邊可以判斷已使用的量
        public string shared { get; set; }
        public string quota { get; set; }
        public string normal { get; set; }
    }

    [Serializable]
    public class GoogleDriveCloudUserBase
    {
        //user id
        public string id { get; set; }
        public string name { get; set; }
    }

    public class GoogleDriveCloudDataConvert
    {
        //Google Drive Data Convert to CloudItemInfo
        public static CloudItemInfo ItemInfoConvert(GoogleDriveCloudItemInfo gdciiV, CloudItemInfo.CloudItemType type)
        {
            // Stays null for null input, and is also returned as null when IsVisable rejects the
            // item, so callers must null-check even for non-null input.
            CloudItemInfo result = null;

            if (gdciiV != null)
            {
                if (!IsVisable(gdciiV, type)) { return null; }

                //確認是否為folder
                bool isFolder = ("application/vnd.google-apps.folder".Equals(gdciiV.mimeType));

                // Folders are detected only by the Drive folder mime type; every other mime type
                // is treated as a file.
                result = new CloudItemInfo();

                //原有設定
                result.Id = gdciiV.id;
                result.Name = gdciiV.title;
                result.Description = gdciiV.description;
                // Only the first parent is kept; items without parents get an empty string, not
                // null.
                result.ParentId = (gdciiV.parents == null || gdciiV.parents.Length < 1 ? "" : gdciiV.parents[0].id);
                // Folders are reported as ALL rather than FOLDER, while files are reported as
                // FILE.
                result.Type = (isFolder ? CloudItemInfo.CloudItemType.ALL : CloudItemInfo.CloudItemType.FILE);

                result.CreatedTime = GetStandardDateTimeStr(gdciiV.createdDate);
                result.UpdatedTime = GetStandardDateTimeStr(gdciiV.modifiedDate);
                result.Source = gdciiV.downloadUrl;
                // A fixed marker (1 for folders, 0 for files), not a count of children.
                result.Count = (isFolder ? 1 : 0);
                // A null or empty fileSize yields 0; any other non-numeric text makes long.Parse
                // throw.
                result.Size = (string.IsNullOrEmpty(gdciiV.fileSize) ? 0 : long.Parse(gdciiV.fileSize));
                result.IsFolder = isFolder;
                result.Link = gdciiV.selfLink;
                // Every converted item gets the same move, update, delete and upload flags,
                // whether it is a file or a folder.
                result.EditType = CloudItemInfo.IS_CAN_MOVE | CloudItemInfo.IS_CAN_UPDATE | CloudItemInfo.IS_CAN_DELETE | CloudItemInfo.IS_CAN_UPLOAD;
            }

            return result;
        }

        public static CloudItemInfo[] ItemInfoArrayConvert(GoogleDriveCloudItemInfo[] gdciiArrV, CloudItemInfo.CloudItemType type)
        {
            // Stays null for null input; an input where nothing is visible gives a zero-length
            // array instead.
            CloudItemInfo[] result = null;

            if (gdciiArrV != null)
            {
                //計算出正確數量
                int count = GetFolderCount(gdciiArrV, type);
                //宣告物件
                result = new CloudItemInfo[count];
                //計數
                int folderI = 0;

                CloudItemInfo cii;
                foreach (GoogleDriveCloudItemInfo tmpGdcii in gdciiArrV)
                {
                    cii = ItemInfoConvert(tmpGdcii, type);
                    if (cii != null)
                    {
                        result[folderI] = cii;
                        folderI++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Null input gives null; otherwise both tokens are copied and expires_in and token_type
        /// are kept as extra session parameters.
        /// </summary>
        public static CloudSessionDataBase CloudSessionConvert(GoogleDriveCloudTokenInfo tokenInfoV)
        {
            CloudSessionDataBase result = null;

            if (tokenInfoV != null)
            {
                result = new CloudSessionDataBase();
                result.Token = tokenInfoV.access_token;
                result.RefreshToken = tokenInfoV.refresh_token;
                result.AddParameter("expires_in", tokenInfoV.expires_in);
                result.AddParameter("token_type", tokenInfoV.token_type);
            }

            return result;
        }

        //確認需要的Type長度
        private static int GetFolderCount(GoogleDriveCloudItemInfo[] gdciiArrV, CloudItemInfo.CloudItemType type)
        {
            // Counts with the same IsVisable test that ItemInfoConvert applies, which keeps the
            // array length equal to the number of non-null conversions.
            int result = 0;

            if (gdciiArrV != null)
            {
                foreach (GoogleDriveCloudItemInfo tmpGdcii in gdciiArrV)
                {
                    if (IsVisable(tmpGdcii, type))
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        //確認回傳item是否可見
        private static bool IsVisable(GoogleDriveCloudItemInfo dbcii, CloudItemInfo.CloudItemType type)
        {
            bool isFolder = ("application/vnd.google-apps.folder".Equals(dbcii.mimeType));

            // FILE requests drop folders, FOLDER requests drop files, and ALL keeps both.
            if (isFolder)
            {
                //外部需尋找檔案，及允許folder時
                if (type == CloudItemInfo.CloudItemType.FILE) { return false; }
            }
            else
            {
                //外部需尋找資料夾，及允許file時
                if (type == CloudItemInfo.CloudItemType.FOLDER) { return false; }
            }

            //在垃圾桶的內容都不顯示
            if (!string.IsNullOrEmpty(dbcii.labels.trashed) && bool.Parse(dbcii.labels.trashed)) { return false; }

            // Reached only when the kind matched and trashed was empty or false; labels must be
            // set, since trashed is read from it directly.
            return true;
        }

        /// <summary>
        /// Returns the parsed time rendered by DateTime.ToString, so the output format follows the
        /// current culture.
        /// </summary>
        private static string GetStandardDateTimeStr(string oldDateTimeStrV)
        {
            DateTime tmpTime = DateTime.Now;

            // On failure TryParse sets tmpTime to DateTime.MinValue, so the DateTime.Now default
            // never survives an unparsable or null input.
            DateTime.TryParse(oldDateTimeStrV, out tmpTime);

            return tmpTime.ToString();
        }
    }
}
