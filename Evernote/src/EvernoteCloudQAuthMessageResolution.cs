using System;
using System.Collections.Generic;
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace Evernote
{
    /// <summary>
    /// Reads the callback of Evernote's authorize page: a verifier is exchanged for the token; a
    /// callback without one is a refusal.
    /// </summary>
    public class EvernoteCloudQAuthMessageResolution : CloudOAuthMessageResolutionInterface
    {
        public CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV)
        {
            string url = uriV.AbsoluteUri;
            if (!url.StartsWith(EvernoteCloudUrlFactory.GetCallbackUrl()))
            {
                return null;
            }
            Dictionary<string, string> parameters = CloudUrlData.GetUrlParameters(url);
            CloudSessionDataBase session = null;
            if (parameters != null && parameters.ContainsKey("oauth_token") && parameters.ContainsKey("oauth_verifier"))
            {
                CloudUrlData cud = EvernoteCloudUrlFactory.GetAccessTokenUrl(parameters["oauth_token"], parameters["oauth_verifier"]);
                session = ResolutionSessionInfo(CloudSession.GetCurrentInstance().GetRequestDataSync(cud));
            }
            if (session == null)
            {
                session = new CloudSessionDataBase();
                session.Result = false;
            }
            else
            {
                session.Result = true;
            }
            return session;
        }

        /// <summary>
        /// Logging out ends on the sign-in page.
        /// </summary>
        public bool ResolutionLogoutUrlMessage(Uri uriV)
        {
            return uriV.AbsolutePath.EndsWith("/Login.action");
        }

        public bool ResolutionValidSessionDbResult(string resultDataV)
        {
            return new EvernoteCloudResultDataParse().GetParseUserInfo(resultDataV) != null;
        }

        /// <summary>
        /// The token reply is form-encoded: oauth_token, oauth_token_secret and the edam_ values.
        /// </summary>
        public CloudSessionDataBase ResolutionSessionInfo(string resultDataV)
        {
            CloudSessionDataBase session = CloudSessionDataBase.InitCloudSessionDataBase(
                CloudSessionDataBase.GetSessionDBParameters(resultDataV), "oauth_token", "oauth_token_secret");
            return session == null || string.IsNullOrEmpty(session.Token) ? null : session;
        }
    }
}
