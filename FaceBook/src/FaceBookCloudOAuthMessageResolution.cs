/*
 * Reads the addresses the login browser reaches and turns Facebook's OAuth redirect into session
 * data. A token in the address gives a successful session, an error_reason gives a failed one, and
 * a code is exchanged for a token through a freshly built connect object. It also judges a stored
 * session valid when the user-info reply deserializes to a user with a non-empty id.
 */
using System;
using System.Collections.Generic;
using System.Web;
using CloudCore.Util;
using CloudCore.SessionDB;
using System.IO;
using CloudCore.Impl;
using CloudCore;
using FaceBook.Data;

namespace FaceBook
{
	public class FaceBookCloudOAuthMessageResolution: CloudOAuthMessageResolutionInterface
    {
        public CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV)
        {
            string absoluteUri = uriV.AbsoluteUri;
            Console.WriteLine("[FaceBook-Navated]" + uriV.GetLeftPart(UriPartial.Path));

            CloudSessionDataBase sessionDb = null;
            Dictionary<string, string> returnDic = null;

            // An address without the redirect URL returns null, as does a redirect address that
            // matches none of the three cases.
            if (absoluteUri.Contains(FaceBookCloudUrlFactory.GetRedirectUrl()))
            {
                // Order matters: an address holding both access_token and code= takes this branch,
                // not the exchange.
                if (absoluteUri.Contains("access_token"))
                {
                    returnDic = CloudUrlData.GetUrlParameters(absoluteUri);
                    sessionDb = CloudSessionDataBase.InitCloudSessionDataBase(returnDic, "access_token");
                    sessionDb.Result = true;
                }
                else if (absoluteUri.Contains("error_reason"))
                {
                    returnDic = CloudUrlData.GetUrlParameters(absoluteUri);
                    sessionDb = CloudSessionDataBase.InitCloudSessionDataBase(returnDic, "");
                    sessionDb.Result = false;
                }
                else if (absoluteUri.Contains("code="))
                {
                    Dictionary<string, string> diction = CloudUrlData.GetUrlParameters(absoluteUri);

                    // If the parameters cannot be read, sessionDb stays null and the method
                    // returns null rather than a failed session.
                    if (diction != null)
                    {
                        sessionDb = CloudSessionDataBase.InitCloudSessionDataBase(diction, "access_token", "", "code");
                        // The exchange runs through a new, uncached connect; a null reply becomes
                        // an empty session marked as failed.
                        CloudSessionDataBase tempSessionDb = FaceBookCloudClassFactory.GetStaticCloudConnect().GetExchangeTokenInfo(sessionDb);
                        if (tempSessionDb != null)
                        {
                            sessionDb = tempSessionDb;
                            sessionDb.Result = true;
                        }
                        else
                        {
                            sessionDb = new CloudSessionDataBase();
                            sessionDb.Result = false;
                        }
                    }
                }
                else
                {
                    sessionDb = null;
                }
            }
            return sessionDb;
        }

        public bool ResolutionLogoutUrlMessage(Uri uriV)
        {
            Console.WriteLine("[Logout URL: ]" + uriV.GetLeftPart(UriPartial.Path));
            return true;
        }

        /// <summary>
        /// Takes the reply to the "me" request built by GetValidSessionDbUrl; a null result or an
        /// empty id counts as invalid.
        /// </summary>
        public bool ResolutionValidSessionDbResult(string resultDataV)
        {
            FaceBookCloudUserInfo userInfo = CloudJSONDeserializer.GetDeserialize<FaceBookCloudUserInfo>(resultDataV);
            return (userInfo != null && !string.IsNullOrEmpty(userInfo.id)) ;
        }

        public CloudSessionDataBase ResolutionSessionInfo(string resultDataV)
		{
            return null;
        }
	}
}
