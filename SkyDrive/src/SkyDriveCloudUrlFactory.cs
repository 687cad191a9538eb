/*
 * Builds the CloudUrlData request descriptions that the CloudCore connect, client and
 * upload/download layers use against the Live OAuth endpoints and the v5.0 REST API. OAuth
 * requests post form-encoded app credentials to the token endpoint. Most REST requests start from
 * GetBaseCloudUrlData, which attaches the session's access token as a parameter. Create and update
 * requests instead send the token as a Bearer header, with a JSON body from GetRequestData. Item
 * paths are formed by appending an item id, or "me/skydrive" for the root, to the API base.
 */
using System;
using System.Web;

using CloudCore;
using CloudCore.SessionDB;
using CloudCore.Data;
using CloudCore.Util;
using CloudCore.Impl;

using SkyDrive.Data;

namespace SkyDrive
{
    public class SkyDriveCloudUrlFactory : CloudConnectUrlFactoryInterface, CloudClientUrlFactoryInterface, CloudUpDownloadUrlFactoryInterface
    {
        #region Field
        /// <summary>
        /// Every endpoint is passed through CloudUrlData.GetCloudServerUrl once, at type
        /// initialization, and is shared by all instances.
        /// </summary>
        protected static string _redirectUrl = CloudUrlData.GetCloudServerUrl("http://www.redirect.example");
        protected static string _denyUrl = "";
        protected static string _loginUrl = CloudUrlData.GetCloudServerUrl(@"https://login.live.com/oauth20_authorize.srf");
        protected static string _refreshUrl = CloudUrlData.GetCloudServerUrl(@"https://login.live.com/oauth20_token.srf");
        /// <summary>
        /// {0} takes the app key and {1} the redirect address; GetLogoutUrl fills both in.
        /// </summary>
        protected static string _logoutUrl = CloudUrlData.GetCloudServerUrl(@"https://login.live.com/oauth20_logout.srf?client_id={0}&redirect_uri={1}");
        protected static string _apiUrl = CloudUrlData.GetCloudServerUrl(@"https://apis.live.net/v5.0/");
        /// <summary>
        /// Holds the same base as _apiUrl; the update and upload requests build their paths from
        /// this field.
        /// </summary>
        protected static string _updownloadUrl = CloudUrlData.GetCloudServerUrl(@"https://apis.live.net/v5.0/");
        #endregion

        public static string GetRedirectUrl()
        {
            return _redirectUrl;
        }
        #region CloudConnectUrlFactoryInterface
        /// <summary>
        /// An OAuth authorization-code request: response_type "code" asks the login page to send a
        /// code back to _redirectUrl, which GetExchangeTokenUrl later trades for tokens.
        /// </summary>
        public string GetLoginUrl(string appKeyV, string appSecretV, string scopeV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.RequestUrl = _loginUrl;
            curdT.AddParameter("client_id", appKeyV);
            curdT.AddParameter("scope", scopeV);
            curdT.AddParameter("response_type", "code");
            curdT.AddParameter("display", "page");
            curdT.AddParameter("redirect_uri", _redirectUrl);
            return curdT.RequestUrl;
        }

        public string GetLogoutUrl(CloudSessionDataBase sessionDbV)
        {
            // sessionDbV must be non-null; its AppKey fills the client_id slot.
            return string.Format(_logoutUrl, sessionDbV.AppKey, _redirectUrl);
        }

        /// <summary>
        /// Exchanges the authorization code for tokens. The code is read from
        /// sessionDbV.RefreshToken, so the caller must store it there before building this request.
        /// The app ID and secret come from SkyDriveCloudConnect rather than from the session.
        /// </summary>
        public CloudUrlData GetExchangeTokenUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.AddParameter("Content-Type", "application/x-www-form-urlencoded", CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.AddParameter("client_id", SkyDriveCloudConnect.GetAppID(), CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("redirect_uri", _redirectUrl, CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("client_secret", SkyDriveCloudConnect.GetAppSecret(), CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("code", sessionDbV.RefreshToken, CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("grant_type", "authorization_code", CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.RequestUrl = _refreshUrl;
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        /// <summary>
        /// Has the same form as the exchange request, except that the stored refresh token is sent
        /// with grant_type "refresh_token". The session must therefore already hold a refresh
        /// token.
        /// </summary>
        public CloudUrlData GetRefreshSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.AddParameter("Content-Type", "application/x-www-form-urlencoded", CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.AddParameter("client_id", SkyDriveCloudConnect.GetAppID(), CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("redirect_uri", _redirectUrl, CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("client_secret", SkyDriveCloudConnect.GetAppSecret(), CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("refresh_token", sessionDbV.RefreshToken, CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.AddParameter("grant_type", "refresh_token", CloudUrlParameter.ParameterType.REQUESTBODY);
            curdT.RequestUrl = _refreshUrl;
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        /// <summary>
        /// Reuses the user-profile request ("me") to check whether the session still works.
        /// </summary>
        public CloudUrlData GetValidSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            return GetUserInfoUrl(sessionDbV);
        }
        #endregion
        #region CloudClientUrlFactoryInterface
        /// <summary>
        /// Lists every child of parentItemIdV; it builds the same request as GetAllItemsUrl.
        /// </summary>
        public CloudUrlData GetAllFilesUrl(CloudSessionDataBase sessionDbV,string parentItemIdV)
        {
            CloudUrlData curdT =GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + parentItemIdV + "/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }
        /// <summary>
        /// The filter query keeps only folders and albums, the two types that
        /// SkyDriveCloudDataConvert treats as folders.
        /// </summary>
        public CloudUrlData GetAllFoldersUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + parentItemIdV + "/files?filter=folders,albums";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// "me/skydrive" addresses the user's root folder, so its "/files" path lists the root's
        /// children.
        /// </summary>
        public CloudUrlData GetAllRootFilesUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        public CloudUrlData GetAllRootFoldersUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/files?filter=folders,albums";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        public CloudUrlData GetAllItemsUrl(CloudSessionDataBase sessionDbV, string parentItemIdV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + parentItemIdV + "/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        public CloudUrlData GetAllRootItemsUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// Creates a child under parentItemIdV by POSTing the JSON name and description to the
        /// parent's own path. Unlike the GET requests, this one sends the token in the
        /// Authorization header and does not use GetBaseCloudUrlData. A null session therefore
        /// throws here at sessionDbV.Token.
        /// </summary>
        public CloudUrlData GetCreateItemUrlData(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.AddParameter("Authorization", "Bearer " + sessionDbV.Token, CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.AddParameter("Content-Type", "application/json", CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.RequestUrl = _apiUrl + parentItemIdV;
            curdT.RequestData = GetRequestData(itemNameV, itemDesV);
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        public CloudUrlData GetCreateRootItemUrlData(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.AddParameter("Authorization", "Bearer " + sessionDbV.Token, CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.AddParameter("Content-Type", "application/json", CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.RequestUrl = _apiUrl + "me/skydrive";
            curdT.RequestData = GetRequestData(itemNameV, itemDesV);
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        /// <summary>
        /// A DELETE on the item's own path removes it; the token still goes as a parameter.
        /// </summary>
        public CloudUrlData GetDeleteItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + itemIdV;
            curdT.RequestMethod = CloudUrlData.Method.DELETE;
            return curdT;
        }
        
        public CloudUrlData GetItemDetailUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + itemIdV;
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// Targets the root folder itself rather than its children.
        /// </summary>
        public CloudUrlData GetSuperRootItemUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// A PUT with the same JSON body used for creation sets the item's name and description.
        /// </summary>
        public CloudUrlData GetUpdateItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV,string itemNameV, string itemDesV)
        {
            CloudUrlData curdT = new CloudUrlData();
            curdT.AddParameter("Authorization", "Bearer " + sessionDbV.Token, CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.AddParameter("Content-Type", "application/json", CloudUrlParameter.ParameterType.HTTPHEAD);
            curdT.RequestUrl = _apiUrl + itemIdV;
            curdT.RequestData = GetRequestData(itemNameV, itemDesV);
            curdT.RequestMethod = CloudUrlData.Method.PUT;
            return curdT;
        }

        public CloudUrlData GetUserInfoUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// The quota lives under the root drive path rather than under the user profile.
        /// </summary>
        public CloudUrlData GetUserQuotaInfoUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/quota";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        /// <summary>
        /// Base for all query-style requests: it carries the access token and
        /// downsize_photo_uploads set to "false". It returns null for a null session. Each caller
        /// in this class sets RequestUrl on the result straight away, so those callers need a
        /// non-null session.
        /// </summary>
        private CloudUrlData GetBaseCloudUrlData(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = null;
            if (sessionDbV != null)
            {
                curdT = new CloudUrlData();
                curdT.AddParameter("access_token", sessionDbV.Token);
                curdT.AddParameter("downsize_photo_uploads", "false");
            }
            return curdT;
        }

        /// <summary>
        /// Builds the JSON body by concatenation, with the name and description escaped as JSON
        /// strings.
        /// </summary>
        private string GetRequestData(string itemNameV, string itemDesV)
        {
            // For example, name a"b and an empty description give {"name": "a\"b", "description":
            // ""} spread over lines with CR LF breaks, the quote escaped so the JSON stays valid.
            string dataT = "{\r\n \"name\": \"" + HttpUtility.JavaScriptStringEncode(itemNameV) +
                              "\",\r\n \"description\": \"" + HttpUtility.JavaScriptStringEncode(itemDesV) +
                              "\" \r\n}";
            return dataT;
        }
        #endregion
        #region CloudUpDownloadUrlFactoryInterface
        /// <summary>
        /// Downloads go straight to the item's Source link, the value ItemInfoConvert copies from
        /// the item data. The base token parameters are still attached. itemV must be non-null.
        /// </summary>
        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = itemV.Source;
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }
        /// <summary>
        /// First looks up the item by building a SkyDriveCloudClient for the same session and
        /// calling GetItemDetail. It then hands the result to the overload above, so a detail
        /// lookup always comes before the download request.
        /// </summary>
        public CloudUrlData GetDownloadUrl(CloudSessionDataBase sessionDbV, string itemIdV)
        {
            CloudItemInfo itemInfoT = new SkyDriveCloudClient(sessionDbV).GetItemDetail(itemIdV);
            return GetDownloadUrl(sessionDbV, itemInfoT);
        }

        /// <summary>
        /// Replaces an existing file's contents with a PUT to the item's "/content" path.
        /// </summary>
        public CloudUrlData GetUpdateUrl(CloudSessionDataBase sessionDbV, CloudItemInfo itemV, string fileNameV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _updownloadUrl + itemV.Id + "/content";
            curdT.RequestMethod = CloudUrlData.Method.PUT;
            return curdT;
        }

        /// <summary>
        /// Uploads to the root are sent as a multipart form POST to the root's "/files" collection.
        /// </summary>
        public CloudUrlData GetUploadRootUrl(CloudSessionDataBase sessionDbV, string fileNameV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _updownloadUrl + "me/skydrive/files";
            curdT.ContentType = "multipart/form-data";
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        /// <summary>
        /// Works like the root upload but targets a given parent id; the next overload does the
        /// same using a CloudItemInfo's Id.
        /// </summary>
        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV,string parentItemIdV ,string fileNameV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _updownloadUrl + parentItemIdV + "/files";

            curdT.ContentType = "multipart/form-data";
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }

        public CloudUrlData GetUploadUrl(CloudSessionDataBase sessionDbV, CloudItemInfo parentItemV, string fileNameV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _updownloadUrl + parentItemV.Id + "/files";

            curdT.ContentType = "multipart/form-data";
            curdT.RequestMethod = CloudUrlData.Method.POST;
            return curdT;
        }
        #endregion
        /// <summary>
        /// The shared-item requests mirror the root listings under "me/skydrive/shared"; the files
        /// and items variants build the same request.
        /// </summary>
        public CloudUrlData GetAllShareRootFilesUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/shared/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        public CloudUrlData GetAllShareRootFoldersUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/shared/files?filter=folders,albums";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }

        public CloudUrlData GetAllShareRootItemsUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData curdT = GetBaseCloudUrlData(sessionDbV);
            curdT.RequestUrl = _apiUrl + "me/skydrive/shared/files";
            curdT.RequestMethod = CloudUrlData.Method.GET;
            return curdT;
        }
    }
}
