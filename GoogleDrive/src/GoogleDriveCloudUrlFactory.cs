/*
 * Builds every Drive v2 request the core sends, as CloudUrlData objects: sign-in, revoke, token
 * exchange and refresh, userinfo and about, child listings, folder create, rename and delete, and
 * upload, update and download. One helper puts the access token in an Authorization header on each
 * API request. Another puts the app id and secret in the body of each token request. Many
 * interface methods fold onto a few: every listing becomes one children query, and quota and
 * super-root both read the about reply.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using CloudCore.Data;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace GoogleDrive
{
    /// <summary>
    /// 建立 Google Drive (v2) 的所有請求：登入、令牌、使用者、檔案與上傳下載。
    /// </summary>
    public class GoogleDriveCloudUrlFactory :
        CloudConnectUrlFactoryInterface,
        CloudClientUrlFactoryInterface,
        CloudUpDownloadUrlFactoryInterface
    {
        //安裝程式的回傳網址：授權碼顯示在頁面標題 "Success code=..."
        protected static string _redirectUri = "urn:ietf:wg:oauth:2.0:oob";
        /// <summary>
        /// Each address goes through CloudUrlData.GetCloudServerUrl once, when the type is first
        /// used, and the requests below start from these fields.
        /// </summary>
        protected static string _loginUri = CloudUrlData.GetCloudServerUrl("https://accounts.google.com/o/oauth2/auth");
        protected static string _tokenUri = CloudUrlData.GetCloudServerUrl("https://accounts.google.com/o/oauth2/token");
        protected static string _logoutUri = CloudUrlData.GetCloudServerUrl("https://accounts.google.com/o/oauth2/revoke");
        protected static string _userInfoUri = CloudUrlData.GetCloudServerUrl("https://www.googleapis.com/oauth2/v1/userinfo");
        /// <summary>
        /// Ends in a slash, so resource names such as about or files/ID can be appended directly.
        /// </summary>
        protected static string _apiUri = CloudUrlData.GetCloudServerUrl("https://www.googleapis.com/drive/v2/");
        protected static string _uploadUri = CloudUrlData.GetCloudServerUrl("https://www.googleapis.com/upload/drive/v2/files");
        protected const string _folderMimeType = "application/vnd.google-apps.folder";

        #region CloudConnectUrlFactoryInterface
        public string GetLoginUrl(string appKeyV, string appSecretV, string scopeV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _loginUri;
            // Asks for an authorization code rather than a token, so a later GetExchangeTokenUrl
            // request must trade it in. The secret is not sent at this step.
            cud.AddParameter("response_type", "code");
            cud.AddParameter("client_id", appKeyV);
            cud.AddParameter("redirect_uri", _redirectUri);
            cud.AddParameter("scope", scopeV);
            return cud.RequestUrl;
        }

        public string GetLogoutUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _logoutUri;
            cud.AddParameter("token", sessionDbV.Token);
            return cud.RequestUrl;
        }

        /// <summary>
        /// 以授權碼換取令牌
        /// </summary>
        public CloudUrlData GetExchangeTokenUrl(string codeV)
        {
            CloudUrlData cud = GetTokenUrlData();
            // The token endpoint takes these as body fields. redirect_uri must equal the one sent
            // at sign-in, or the exchange is refused.
            cud.AddParameter("code", codeV, CloudUrlParameter.ParameterType.REQUESTBODY, true);
            cud.AddParameter("redirect_uri", _redirectUri, CloudUrlParameter.ParameterType.REQUESTBODY, true);
            cud.AddParameter("grant_type", "authorization_code", CloudUrlParameter.ParameterType.REQUESTBODY, true);
            return cud;
        }

        public CloudUrlData GetRefreshSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = GetTokenUrlData();
            cud.AddParameter("refresh_token", sessionDbV.RefreshToken, CloudUrlParameter.ParameterType.REQUESTBODY, true);
            // grant_type selects refresh instead of code exchange; the client id and secret still
            // come from GetTokenUrlData.
            cud.AddParameter("grant_type", "refresh_token", CloudUrlParameter.ParameterType.REQUESTBODY, true);
            return cud;
        }

        public CloudUrlData GetValidSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            // Validity is tested with a userinfo call, whose reply ResolutionValidSessionDbResult
            // accepts only when it carries an id.
            return GetUserInfoUrl(sessionDbV);
        }
        #endregion

        #region CloudClientUrlFactoryInterface
        public CloudUrlData GetUserInfoUrl(CloudSessionDataBase sessionDbV)
        {
            return GetApiUrlData(sessionDbV, _userInfoUri, CloudUrlData.Method.GET);
        }

        public CloudUrlData GetUserQuotaInfoUrl(CloudSessionDataBase sessionDbV)
        {
            // Quota and super-root share the about request, which returns both the quota counts
            // and the root folder id.
            return GetAboutInfoUrl(sessionDbV);
        }

        /// <summary>
        /// about 回覆帶有根目錄 Id 與配額
        /// </summary>
        public static CloudUrlData GetAboutInfoUrl(CloudSessionDataBase sessionDbV)
        {
            return GetApiUrlData(sessionDbV, _apiUri + "about", CloudUrlData.Method.GET);
        }

        public CloudUrlData GetSuperRootItemUrl(CloudSessionDataBase sessionDbV)
        {
            return GetAboutInfoUrl(sessionDbV);
        }

        public CloudUrlData GetAllRootFoldersUrl(CloudSessionDataBase sessionDbV)
        {
            // Drive accepts root as an alias for the user's root folder id, so no about lookup is
            // needed first.
            return GetAllItemsUrl(sessionDbV, "root");
        }

        public CloudUrlData GetAllFoldersUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            return GetAllItemsUrl(sessionDbV, parentItemIdV);
        }

        public CloudUrlData GetAllRootFilesUrl(CloudSessionDataBase sessionDbV)
        {
            return GetAllItemsUrl(sessionDbV, "root");
        }

        public CloudUrlData GetAllFilesUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            return GetAllItemsUrl(sessionDbV, parentItemIdV);
        }

        public CloudUrlData GetAllRootItemsUrl(CloudSessionDataBase sessionDbV)
        {
            return GetAllItemsUrl(sessionDbV, "root");
        }

        /// <summary>
        /// 資料夾與檔案都列出 (含垃圾桶)，由解析時依類型與垃圾桶狀態過濾
        /// </summary>
        public CloudUrlData GetAllItemsUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            CloudUrlData cud = GetApiUrlData(sessionDbV, _apiUri + "files", CloudUrlData.Method.GET);
            // Uses the Drive search syntax for direct children. For example, parent root gives q =
            // 'root' in parents.
            cud.AddParameter("q", "'" + parentItemIdV + "' in parents");
            return cud;
        }

        public CloudUrlData GetItemDetailUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            return GetApiUrlData(sessionDbV, _apiUri + "files/" + itemIdV, CloudUrlData.Method.GET);
        }

        public CloudUrlData GetCreateRootItemUrlData(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV)
        {
            return GetCreateItemUrlData(sessionDbV, "root", itemNameV, itemDesV);
        }

        public CloudUrlData GetCreateItemUrlData(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV)
        {
            // A POST to files with only JSON metadata creates an item with no content. The folder
            // MIME type makes that item a folder under parentItemIdV.
            CloudUrlData cud = GetApiUrlData(sessionDbV, _apiUri + "files", CloudUrlData.Method.POST);
            cud.ContentType = "application/json";
            // For example, name A with an empty description under root gives
            // {"title":"A","description":"","mimeType":"application/vnd.google-apps.folder","parents":[{"id":"root"}]}.
            // The empty description is still sent, because only null values are left out.
            cud.RequestData = GetJson(itemNameV, itemDesV, _folderMimeType, parentItemIdV);
            return cud;
        }

        public CloudUrlData GetUpdateItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV, string itemNameV, string itemDesV)
        {
            // Type and parent are passed as null, so GetJson sends only the title and description.
            CloudUrlData cud = GetApiUrlData(sessionDbV, _apiUri + "files/" + itemIdV, CloudUrlData.Method.PUT);
            cud.ContentType = "application/json";
            cud.RequestData = GetJson(itemNameV, itemDesV, null, null);
            return cud;
        }

        public CloudUrlData GetDeleteItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            // A Drive v2 DELETE removes the item permanently instead of moving it to the trash.
            return GetApiUrlData(sessionDbV, _apiUri + "files/" + itemIdV, CloudUrlData.Method.DELETE);
        }
        #endregion

        #region CloudUpDownloadUrlFactoryInterface
        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo parentItemV, string fileNameV)
        {
            return GetUploadUrl(sessionDbV, parentItemV.Id, fileNameV);
        }

        /// <summary>
        /// multipart/related：先是 JSON 的檔案資訊，再是檔案內容
        /// </summary>
        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, string parentItemIdV, string fileNameV)
        {
            CloudUrlData cud = GetApiUrlData(sessionDbV, _uploadUri, CloudUrlData.Method.POST);
            // uploadType=multipart tells the upload endpoint that metadata and content arrive in
            // one request.
            cud.AddParameter("uploadType", "multipart");
            cud.ContentType = "multipart/related";
            // The metadata part carries only the title and the parent. For example, file name
            // a.txt uploaded to root gives {"title":"a.txt","parents":[{"id":"root"}]}.
            cud.AddParameter(new CloudUrlBodyParmeter()
            {
                Type = CloudUrlParameter.ParameterType.REQUESTBODY,
                ContentType = "application/json; charset=UTF-8",
                Value = GetJson(fileNameV, null, null, parentItemIdV)
            });
            return cud;
        }

        public CloudUrlData GetUploadRootUrl(CloudSessionDataBase sessionDbV, string fileNameV)
        {
            return GetUploadUrl(sessionDbV, "root", fileNameV);
        }

        public CloudUrlData GetUpdateUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV, string fileNameV)
        {
            // An update sends only the new content, using uploadType=media and a raw body, so the
            // item's name and parents stay as they are.
            CloudUrlData cud = GetApiUrlData(sessionDbV, _uploadUri + "/" + itemV.Id, CloudUrlData.Method.PUT);
            cud.AddParameter("uploadType", "media");
            cud.ContentType = "application/octet-stream";
            return cud;
        }

        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            // This costs an extra request: a new client first fetches the item's details to learn
            // the address held in its Source.
            return GetDownloadUrl(sessionDbV, new GoogleDriveCloudClient(sessionDbV).GetItemDetail(itemIdV));
        }

        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV)
        {
            // Source is used as the whole address. The token header is still added, because Drive
            // download links need authorization.
            return GetApiUrlData(sessionDbV, itemV.Source, CloudUrlData.Method.GET);
        }
        #endregion

        #region 輔助方法
        //令牌以 Authorization 標頭送出
        private static CloudUrlData GetApiUrlData(CloudSessionDataBase sessionDbV, string urlV, CloudUrlData.Method methodV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = urlV;
            cud.RequestMethod = methodV;
            // The header value is "Bearer " followed by the session's access token. Every request
            // built here passes through this helper except sign-in, revoke and token calls.
            cud.AddParameter("Authorization", "Bearer " + sessionDbV.Token, CloudUrlParameter.ParameterType.HTTPHEAD);
            return cud;
        }

        private static CloudUrlData GetTokenUrlData()
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _tokenUri;
            cud.RequestMethod = CloudUrlData.Method.POST;
            cud.AddParameter("client_id", GoogleDriveCloudConnect.GetAppID(), CloudUrlParameter.ParameterType.REQUESTBODY, true);
            cud.AddParameter("client_secret", GoogleDriveCloudConnect.GetAppSecret(), CloudUrlParameter.ParameterType.REQUESTBODY, true);
            return cud;
        }

        private static string GetJson(string titleV, string descriptionV, string mimeTypeV, string parentIdV)
        {
            // JavaScriptSerializer writes the dictionary as a JSON object. title is always
            // written, as null when it is null, while the other keys appear only when their value
            // is not null.
            Dictionary<string, object> item = new Dictionary<string, object>();
            item["title"] = titleV;
            if (descriptionV != null) item["description"] = descriptionV;
            if (mimeTypeV != null) item["mimeType"] = mimeTypeV;
            // Drive expects parents as an array of objects, so a single parent id is wrapped as
            // [{"id":parentIdV}].
            if (parentIdV != null) item["parents"] = new object[] { new Dictionary<string, string> { { "id", parentIdV } } };
            return new JavaScriptSerializer().Serialize(item);
        }
        #endregion
    }
}
