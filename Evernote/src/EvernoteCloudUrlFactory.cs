/*
 * Builds the request data for Evernote's OAuth 1.0a sign-in and for the client's two store calls.
 * GetLoginUrl stores the consumer key and secret in static fields and fetches a temporary token
 * synchronously; GetAccessTokenUrl, called later by the message resolution with the callback's
 * token and verifier, signs with those same stored values, so GetLoginUrl must run first in the
 * process. The store calls read the session's Token and the edam_noteStoreUrl parameter that the
 * token exchange stored. Everything else the interfaces ask for is null.
 */
using System;
using System.Collections.Generic;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace Evernote
{
    /// <summary>
    /// Evernote's addresses. The sign-in is OAuth 1.0a: a temporary token is asked for before the
    /// authorize page, and the verifier that the callback carries is exchanged for the token. The
    /// client's two requests (the user and the notebooks) take the token as a parameter.
    /// </summary>
    public class EvernoteCloudUrlFactory : CloudConnectUrlFactoryInterface, CloudClientUrlFactoryInterface
    {
        #region Fields
        /// <summary>
        /// Each address goes through CloudUrlData.GetCloudServerUrl once, when the type
        /// initializes, and is shared by all instances.
        /// </summary>
        protected static string _oauthUrl = CloudUrlData.GetCloudServerUrl("https://www.evernote.com/oauth");
        protected static string _authorizeUrl = CloudUrlData.GetCloudServerUrl("https://www.evernote.com/OAuth.action");
        protected static string _logoutUrl = CloudUrlData.GetCloudServerUrl("https://www.evernote.com/Logout.action");
        protected static string _userStoreUrl = CloudUrlData.GetCloudServerUrl("https://www.evernote.com/edam/user");
        /// <summary>
        /// The message resolution treats any reached address that starts with this value as the
        /// callback.
        /// </summary>
        protected static string _callbackUrl = CloudUrlData.GetCloudServerUrl("http://www.redirect.example/evernote");
        // The consumer key and secret of the last login, for the exchange of the verifier
        private static string _consumerKey = "";
        /// <summary>
        /// Static, so a login with other keys replaces them for every instance and for any verifier
        /// exchange still to come.
        /// </summary>
        private static string _consumerSecret = "";
        #endregion

        public static string GetCallbackUrl()
        {
            return _callbackUrl;
        }

        #region CloudConnectUrlFactoryInterface
        /// <summary>
        /// Asks for a temporary token first; the authorize URL then already holds a query.
        /// </summary>
        public string GetLoginUrl(string appKeyV, string appSecretV, string scopeV)
        {
            _consumerKey = appKeyV;
            _consumerSecret = appSecretV;
            // The temporary token request is a signed GET that also names the callback, sent on
            // the shared CloudSession and blocking until the reply arrives.
            CloudUrlData cud = GetOAuthUrlData();
            cud.AddParameter("oauth_callback", _callbackUrl);
            string reply = CloudSession.GetCurrentInstance().GetRequestDataSync(cud);
            // The reply is read as form-encoded pairs; without an oauth_token the login stops with
            // a CLOUD_SERVER_ERROR carrying the raw reply.
            Dictionary<string, string> temporary = CloudSessionDataBase.GetSessionDBParameters(reply);
            if (temporary == null || !temporary.ContainsKey("oauth_token"))
            {
                throw new CloudCore.CloudException(CloudCore.CloudException.CloudErrorCode.CLOUD_SERVER_ERROR, "No temporary token: " + reply);
            }
            CloudUrlData login = new CloudUrlData();
            login.RequestUrl = _authorizeUrl;
            // The callback later returns this temporary token as oauth_token, which
            // GetAccessTokenUrl sends with the verifier.
            login.AddParameter("oauth_token", temporary["oauth_token"]);
            return login.RequestUrl;
        }

        /// <summary>
        /// 以验证码换取令牌
        /// </summary>
        public static CloudUrlData GetAccessTokenUrl(string temporaryTokenV, string verifierV)
        {
            CloudUrlData cud = GetOAuthUrlData();
            cud.AddParameter("oauth_token", temporaryTokenV);
            // Signed like the temporary request, with the consumer secret alone, since no token
            // secret is included.
            cud.AddParameter("oauth_verifier", verifierV);
            return cud;
        }

        public string GetLogoutUrl(CloudSessionDataBase sessionDbV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _logoutUrl;
            // The logout address carries the session's current Token.
            cud.AddParameter("oauth_token", sessionDbV.Token);
            return cud.RequestUrl;
        }

        /// <summary>
        /// The connect checks a session through its client's user info instead.
        /// </summary>
        public CloudUrlData GetValidSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            return null;
        }

        /// <summary>
        /// Evernote's tokens are not refreshed.
        /// </summary>
        public CloudUrlData GetRefreshSessionDbUrl(CloudSessionDataBase sessionDbV)
        {
            return null;
        }
        #endregion

        #region CloudClientUrlFactoryInterface
        public CloudUrlData GetUserInfoUrl(CloudSessionDataBase sessionDbV)
        {
            // The method name is appended to the user store address, and the token goes along as
            // authenticationToken.
            return GetStoreUrlData(sessionDbV, _userStoreUrl + "/getUser");
        }

        /// <summary>
        /// The notebooks, from the note store that the token exchange named.
        /// </summary>
        public CloudUrlData GetAllRootFoldersUrl(CloudSessionDataBase sessionDbV)
        {
            string noteStoreUrl = sessionDbV.GetParameter("edam_noteStoreUrl");
            // Without a note store address the result is null, so no notebook request can be
            // built.
            return string.IsNullOrEmpty(noteStoreUrl) ? null : GetStoreUrlData(sessionDbV, noteStoreUrl + "/listNotebooks");
        }

        /// <summary>
        /// These operations have no Evernote address and return null.
        /// </summary>
        public CloudUrlData GetUserQuotaInfoUrl(CloudSessionDataBase sessionDbV) { return null; }
        public CloudUrlData GetSuperRootItemUrl(CloudSessionDataBase sessionDbV) { return null; }
        public CloudUrlData GetAllFoldersUrl(CloudSessionDataBase sessionDbV, string parentItemIdV) { return null; }
        public CloudUrlData GetAllRootFilesUrl(CloudSessionDataBase sessionDbV) { return null; }
        public CloudUrlData GetAllFilesUrl(CloudSessionDataBase sessionDbV, string parentItemIdV) { return null; }
        public CloudUrlData GetAllRootItemsUrl(CloudSessionDataBase sessionDbV) { return null; }
        public CloudUrlData GetAllItemsUrl(CloudSessionDataBase sessionDbV, string parentItemIdV) { return null; }
        public CloudUrlData GetItemDetailUrl(CloudSessionDataBase sessionDbV, string itemIdV) { return null; }
        public CloudUrlData GetCreateRootItemUrlData(CloudSessionDataBase sessionDbV, string itemNameV, string itemDesV) { return null; }
        public CloudUrlData GetCreateItemUrlData(CloudSessionDataBase sessionDbV, string parentItemIdV, string itemNameV, string itemDesV) { return null; }
        public CloudUrlData GetUpdateItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV, string itemNameV, string itemDesV) { return null; }
        public CloudUrlData GetDeleteItemUrlData(CloudSessionDataBase sessionDbV, string itemIdV) { return null; }
        #endregion

        #region private function
        // PLAINTEXT signature: the consumer secret and an empty token secret
        private static CloudUrlData GetOAuthUrlData()
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = _oauthUrl;
            // Both the temporary-token and the token-exchange request share this GET setup.
            cud.RequestMethod = CloudUrlData.Method.GET;
            cud.AddParameter("oauth_consumer_key", _consumerKey);
            // A consumer secret "abc" gives the signature "abc&".
            cud.AddParameter("oauth_signature", _consumerSecret + "&");
            cud.AddParameter("oauth_signature_method", "PLAINTEXT");
            // Whole seconds since the Unix epoch in UTC; the cast drops the fraction, so 90.7
            // seconds becomes "90".
            cud.AddParameter("oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString());
            // A fresh 32-digit hex GUID without hyphens, so each request gets a new nonce.
            cud.AddParameter("oauth_nonce", Guid.NewGuid().ToString("N"));
            return cud;
        }

        private static CloudUrlData GetStoreUrlData(CloudSessionDataBase sessionDbV, string urlV)
        {
            CloudUrlData cud = new CloudUrlData();
            cud.RequestUrl = urlV;
            // Store requests authenticate with the session token alone, without the OAuth signing
            // parameters.
            cud.AddParameter("authenticationToken", sessionDbV.Token);
            return cud;
        }
        #endregion
    }
}
