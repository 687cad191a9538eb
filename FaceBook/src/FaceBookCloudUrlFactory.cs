/*
 * Builds every Facebook request the other classes send: OAuth login, logout and code-exchange
 * addresses; Graph requests for the user, albums, photos and videos; uploads; and album privacy
 * queries. Each method returns a new CloudUrlData with its address, parameters and method set, and
 * most add the session's Token as access_token. Albums act as root items and their photos as child
 * items. Root uploads go to the user's photo or video feed depending on
 * FaceBookCloudUpDownloadClient.IsPhoto. The addresses are static and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CloudCore.Util;
using CloudCore.SessionDB;
using CloudCore.Data;
using CloudCore.Impl;

namespace FaceBook
{
	public class FaceBookCloudUrlFactory:
        CloudConnectUrlFactoryInterface,
        CloudClientUrlFactoryInterface,
        CloudUpDownloadUrlFactoryInterface,
        CloudShareClientUrlFactoryInterface
    {
        /// <summary>
        /// Computed once, when the type is first used, each through CloudUrlData.GetCloudServerUrl.
        /// The OAuth resolver looks for _redirectUri in navigated addresses, using GetRedirectUrl.
        /// </summary>
        protected static string _redirectUri = CloudUrlData.GetCloudServerUrl("https://www.facebook.com/connect/login_success.html");
        protected static string _loginUri = CloudUrlData.GetCloudServerUrl("https://www.facebook.com/dialog/oauth");
        protected static string _refreshUri = CloudUrlData.GetCloudServerUrl("https://graph.facebook.com/oauth/access_token");
        protected static string _logoutUri = CloudUrlData.GetCloudServerUrl("https://www.facebook.com/logout.php");
        protected static string _apiUri = CloudUrlData.GetCloudServerUrl("https://graph.facebook.com/");

        #region Implement CloudConnectUrlFactoryInterface Interface
        /// <summary>
        /// Asks for response_type token, so the token comes back in the redirect address, where
        /// ResolutionLoginUrlMessage looks for access_token.
        /// </summary>
        public string GetLoginUrl(string appKeyV, string appSecretV, string scopeV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _loginUri;
            cud.AddParameter("client_id", appKeyV);
            cud.AddParameter("redirect_uri", _redirectUri);
            cud.AddParameter("response_type", "token");
            cud.AddParameter("display", "page");
            cud.AddParameter("scope", scopeV);

            return cud.RequestUrl;
        }

        /// <summary>
        /// next points at the same redirect page used by login.
        /// </summary>
        public string GetLogoutUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _logoutUri;
            cud.AddParameter("next", _redirectUri);
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud.RequestUrl;
        }

        /// <summary>
        /// The authorization code is taken from the session's RefreshToken, not from Token. The app
        /// id and secret come from FaceBookCloudConnect statics, and the request is sent as a GET.
        /// </summary>
        public CloudUrlData GetExchangeTokenUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.AddParameter("client_id", FaceBookCloudConnect.GetAppID());
            cud.AddParameter("redirect_uri", _redirectUri);
            cud.AddParameter("client_secret", FaceBookCloudConnect.GetAppSecret());
            cud.AddParameter("code", sessionDbV.RefreshToken);

            cud.RequestUrl = _refreshUri;
            cud.RequestMethod = CloudUrlData.Method.GET;

            return cud;
        }

        /// <summary>
        /// Validation reuses the "me" request; ResolutionValidSessionDbResult then requires a
        /// non-empty id in the reply.
        /// </summary>
        public CloudUrlData GetValidSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            return this.GetUserInfoUrl(sessionDbV);
        }

        public CloudUrlData GetRefreshSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            throw new Exception("此方法未实现");
        }

        /// <summary>
        /// Exposes _redirectUri to FaceBookCloudOAuthMessageResolution without needing an instance.
        /// </summary>
        public static string GetRedirectUrl()
        {
            return _redirectUri;
        }
        #endregion

        #region Implement CloudClientUrlFactoryInterface Interface
        /// <summary>
        /// Root folders are the user's albums.
        /// </summary>
        public CloudUrlData GetAllRootFoldersUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/albums?limit=10000";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        public CloudUrlData GetAllFoldersUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            throw new Exception("此方法未实现");
        }

        /// <summary>
        /// Root files are the user's uploaded videos, not photos.
        /// </summary>
        public CloudUrlData GetAllRootFilesUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/videos/uploaded";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// Files inside a parent are that album's photos; parentItemIdV goes into the path
        /// unchanged.
        /// </summary>
        public CloudUrlData GetAllFilesUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + parentItemIdV + "/photos";
            cud.AddParameter("limit", "60000");
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// Root items are albums; GetAllItemsUrl then lists an album's photos as its children.
        /// </summary>
        public CloudUrlData GetAllRootItemsUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/albums";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("access_token", sessionDbV.Token);
            
            return cud;
        }

        public CloudUrlData GetAllItemsUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + parentItemIdV + "/photos";
            cud.AddParameter("limit", "60000");
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        public CloudUrlData GetCreateItemUrlData(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV)
        {
            return null;
        }

        /// <summary>
        /// New root items are albums created with privacy SELF. GetCreateShareRootItemUrl builds
        /// the same request with a chosen privacy.
        /// </summary>
        public CloudUrlData GetCreateRootItemUrlData(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/albums";
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("name", itemNameV);
            cud.AddParameter("message", itemDesV);
            cud.AddParameter("privacy", "{\"value\":\"SELF\"}");
            cud.RequestMethod = CloudUrlData.Method.POST;

            return cud;
        }

        /// <summary>
        /// Deletion is an HTTP DELETE on the item's own Graph address.
        /// </summary>
        public CloudUrlData GetDeleteItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData cud = new CloudUrlData();                
            cud.RequestUrl = _apiUri + itemIdV;
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.RequestMethod = CloudUrlData.Method.DELETE;

            return cud;
        }

        /// <summary>
        /// No RequestMethod is set, so the CloudUrlData default applies.
        /// FaceBookCloudClient.GetItemDetail sends this request and retries it on 400 errors.
        /// </summary>
        public CloudUrlData GetItemDetailUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + itemIdV;
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// The super root is the user's own "me" object; its id becomes FaceBookCloudClient's
        /// _superRootId.
        /// </summary>
        public CloudUrlData GetSuperRootItemUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me";
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// Renames by posting name and message to the item's own address.
        /// </summary>
        public CloudUrlData GetUpdateItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV, string itemNameV, string itemDesV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + itemIdV;
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("name", itemNameV);
            cud.AddParameter("message", itemDesV);
            cud.RequestMethod = CloudUrlData.Method.POST;

            return cud;
        }

        public CloudUrlData GetUserInfoUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me";
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// Same "me" request as GetUserInfoUrl; FaceBookCloudClient.GetUserQuotaInfo answers
        /// without sending it.
        /// </summary>
        public CloudUrlData GetUserQuotaInfoUrl(CloudSessionDataBase sessionDbV) 
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me";
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }
        #endregion

        #region Implement CloudUpDownloadUrlFactoryInterface Interface
        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV)
        {
            throw new Exception("此方法未实现");
        }

        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            throw new Exception("此方法未实现");
        }

        public CloudUrlData GetUpdateUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV, string fileNameV)
        {
            throw new Exception("此方法未实现");
        }

        /// <summary>
        /// Example: "beach.jpg" posts to me/photos with message "beach". "clip.mp4" posts to
        /// me/videos with title and description "clip". "notes" has no dot, so it keeps its full
        /// name and, not being a photo, goes to me/videos.
        /// </summary>
        public CloudUrlData GetUploadRootUrl(CloudSessionDataBase sessionDbV, string fileNameV)
        {
            string layoutFileName = (fileNameV.LastIndexOf(".") == -1 ? fileNameV : fileNameV.Substring(0, fileNameV.LastIndexOf(".")));
            CloudUrlData cud = new CloudUrlData();
            cud.ContentType = "multipart/form-data";//多媒体上传

            if (FaceBookCloudUpDownloadClient.IsPhoto(fileNameV))
            {
                cud.RequestUrl = _apiUri + "me/photos";
                cud.AddParameter("message", layoutFileName);
            }
            else
            {
                cud.RequestUrl = _apiUri + "me/videos";
                cud.AddParameter("title", layoutFileName);
                cud.AddParameter("description", layoutFileName);
            }

            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("source", "multipart/form-data");
            cud.RequestMethod = CloudUrlData.Method.POST;

            return cud;
        }

        /// <summary>
        /// Strips only the last extension, so "a.b.png" becomes "a.b". It always posts to the
        /// parent's photos endpoint, whatever the file type.
        /// </summary>
        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, string parentItemIdV, string fileNameV)
        {
            fileNameV = (fileNameV.LastIndexOf(".") == -1 ? fileNameV : fileNameV.Substring(0, fileNameV.LastIndexOf(".")));

            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + parentItemIdV + "/photos";
            cud.ContentType = "multipart/form-data";//多媒体上传
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("source", "multipart/form-data");
            cud.AddParameter("message", fileNameV);

            cud.RequestMethod = CloudUrlData.Method.POST;

            return cud;
        }

        /// <summary>
        /// Same request as the id overload, with the id taken from parentItemV.Id.
        /// </summary>
        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo parentItemV, string fileNameV)
        {
            fileNameV = (fileNameV.LastIndexOf(".") == -1 ? fileNameV : fileNameV.Substring(0, fileNameV.LastIndexOf(".")));

            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + parentItemV.Id + "/photos";
            cud.ContentType = "multipart/form-data";//多媒体上传
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("source", "multipart/form-data");
            cud.AddParameter("message", fileNameV);

            cud.RequestMethod = CloudUrlData.Method.POST;

            return cud;
        }
        #endregion

        #region Implement CloudShareClientUrlFactoryInterface Interface
        public CloudUrlData GetAllFriendListInfoUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/friendlists";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        public CloudUrlData GetCreateShareItemUrl(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV, List<CloudFriendListInfo> friendInfoListV)
        {
            throw new Exception("此方法未实现");
        }

        /// <summary>
        /// Privacy value: null info gives SELF, the CUSTOM choice (SOME_FRIENDS) gives CUSTOM plus the allowed friends list,
        /// any other gives the info's IdString.
        /// </summary>
        public CloudUrlData GetCreateShareRootItemUrl(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV, CloudPrivacyInfo privacyInfoV, List<CloudFriendListInfo> friendInfoListV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "me/albums";
            cud.AddParameter("access_token", sessionDbV.Token);
            cud.AddParameter("name", itemNameV);
            cud.AddParameter("message", itemDesV);
            string privacyValue = privacyInfoV == null ? "SELF" 
                : privacyInfoV.Privacy == CloudItemPrivacyType.SOME_FRIENDS ? "CUSTOM" :  privacyInfoV.IdString;
            // Example: SOME_FRIENDS with friend ids 11 and 22 gives
            // {"value":"CUSTOM","friends":"SOME_FRIENDS","allow":"11,22"}, while any other info
            // with IdString X gives {"value":"X"}.
            if (privacyInfoV != null && privacyInfoV.Privacy == CloudItemPrivacyType.SOME_FRIENDS)
                cud.AddParameter("privacy", "{\"value\":\"" + privacyValue + "\"" + this.GetFriendListStr(friendInfoListV)+ "}");
            else
                cud.AddParameter("privacy", "{\"value\":\"" + privacyValue + "\"}");
            cud.RequestMethod = CloudUrlData.Method.POST;
            // RequestData is set to an empty string, and every field is passed as a parameter.
            cud.RequestData = "";

            return cud;
        }

        /// <summary>
        /// Builds the same FQL privacy query as GetItemPrivacyInfoUrl; the id goes through
        /// GetSafeFqlId before it is placed in the query text.
        /// </summary>
        public CloudUrlData GetFriendListInfoUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "fql";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("q", "SELECT value, description, allow FROM privacy WHERE id=" + GetSafeFqlId(itemIdV));
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }

        /// <summary>
        /// Identical to GetFriendListInfoUrl, with itemIdV filtered the same way.
        /// </summary>
        public CloudUrlData GetItemPrivacyInfoUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _apiUri + "fql";
            cud.AddParameter("limit", "10000");
            cud.AddParameter("q", "SELECT value, description, allow FROM privacy WHERE id=" + GetSafeFqlId(itemIdV));
            cud.AddParameter("access_token", sessionDbV.Token);

            return cud;
        }
        #endregion

        #region 辅助方法
        /// <summary>
        /// A null or empty list gives ,"friends":"SOME_FRIENDS","allow":"". Otherwise the ids are
        /// joined by commas, and the trailing comma is removed by shortening the builder. The
        /// output starts with a comma because it is inserted into the privacy JSON after the value
        /// field.
        /// </summary>
        private string GetFriendListStr(List<CloudFriendListInfo> friendInfoListV)
        {
            string friendStr = "";
            StringBuilder sb = new StringBuilder();
            sb.Append(",\"friends\":\"SOME_FRIENDS\",\"allow\":\"");
            if (friendInfoListV != null && friendInfoListV.Count > 0)
            {
                foreach (CloudFriendListInfo friendInfo in friendInfoListV)
                {
                    sb.Append(friendInfo.Id + ",");
                }
                sb.Length -= 1;//删除最后一个逗号
            }
            friendStr = sb.ToString();
            friendStr += "\"";
            return friendStr;
        }

        /// <summary>
        /// Keeps only letters, digits and underscores, so "12_a-b'" becomes "12_ab". Null or empty
        /// input gives "", which leaves the query ending in "id=".
        /// </summary>
        private static string GetSafeFqlId(string itemIdV)
        {
            if (string.IsNullOrEmpty(itemIdV)) return "";
            StringBuilder sb = new StringBuilder();
            foreach (char ch in itemIdV)
            {
                if (char.IsLetterOrDigit(ch) || ch == '_') sb.Append(ch);
            }
            return sb.ToString();
        }
        #endregion
	}
}
