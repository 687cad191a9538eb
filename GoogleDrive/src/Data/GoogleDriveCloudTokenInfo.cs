/*
 * Holds the token endpoint's JSON reply for both code exchange and refresh. expires_in stays a
 * string.
 */
using System;

namespace GoogleDrive.Data
{
    /// <summary>
    /// 令牌回覆
    /// </summary>
    [Serializable]
    public class GoogleDriveCloudTokenInfo
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string expires_in { get; set; }
        public string token_type { get; set; }
    }
}
