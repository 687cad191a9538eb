/*
 * Answers the core's questions about OAuth replies for Google Drive. A login URL always yields
 * null and a logout URL always counts as success, so sign-in depends on the dialog. A session
 * check deserializes a userinfo reply, and session data comes from a token reply converted into a
 * session.
 */
using System;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;
using GoogleDrive.Data;

namespace GoogleDrive
{
    /// <summary>
    /// Google Drive 的回覆解析。授權碼由登入視窗從頁面標題讀取，網址本身不帶登入結果。
    /// </summary>
    public class GoogleDriveCloudOAuthMessageResolution : CloudOAuthMessageResolutionInterface
    {
        public CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV)
        {
            return null;
        }

        public bool ResolutionLogoutUrlMessage(Uri uriV)
        {
            return true;
        }

        //userinfo 回覆帶有 id 才算有效
        public bool ResolutionValidSessionDbResult(string resultDataV)
        {
            GoogleDriveCloudUserInfo userInfo = CloudJSONDeserializer.GetDeserialize<GoogleDriveCloudUserInfo>(resultDataV);
            return userInfo != null && !string.IsNullOrEmpty(userInfo.id);
        }

        public CloudSessionDataBase ResolutionSessionInfo(string resultDataV)
        {
            return GoogleDriveCloudDataConvert.CloudSessionConvert(CloudJSONDeserializer.GetDeserialize<GoogleDriveCloudTokenInfo>(resultDataV));
        }
    }
}
