/*
 * Holds the location value read from a download-link reply by
 * SkyDriveCloudResultDataParse.GetParseDownloadReallyLink.
 */
using System;

namespace SkyDrive.Data
{
    /// <summary>
    /// 文件实际的连接信息
    /// </summary>
    [Serializable]
    public class ItemReallyLink
    {
        public String location
        {
            get;
            set;
        }
    }
}
