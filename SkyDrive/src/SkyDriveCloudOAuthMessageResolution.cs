/*
 * Interprets the URLs and response bodies met during OAuth sign-in and sign-out.
 * ResolutionLoginUrlMessage inspects each navigated URL and returns one of four outcomes. A token
 * in the URL yields a session directly, and an authorization code is exchanged for tokens through
 * a fresh connect. An error on the redirect URL yields a failed session, and anything else yields
 * null. The other methods check for the redirect URL on logout, and deserialize token or user JSON
 * into session data or a validity flag.
 */
using System;
using System.Collections.Generic;
using CloudCore.SessionDB;
using CloudCore.Impl;
using CloudCore.Util;
using SkyDrive.Data;
using CloudCore;

namespace SkyDrive
{
    /// <summary>
    /// SkyDrive OAuth消息解析类
    /// </summary>
    public class SkyDriveCloudOAuthMessageResolution : CloudOAuthMessageResolutionInterface
    {
        /// <summary>
        /// 解析UriV消息数据，主要是解析token数据
        /// </summary>
        /// <param name="uriV">要解析的Uri</param>
        /// <returns>返回token的基础类</returns>
        public CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV)
        {
            // GetLeftPart(UriPartial.Path) keeps only scheme, host and path, so the query and
            // fragment are not printed.
            System.Console.WriteLine("[SkyDrive:]" + uriV.GetLeftPart(UriPartial.Path));

            String retUrl = uriV.AbsoluteUri;
            CloudSessionDataBase sds = null;
            // This test comes before the "code=" test, so a URL containing both is handled as a
            // token response.
            if (retUrl.Contains("access_token="))
            {
                Dictionary<string, string> dicRetToken = CloudUrlData.GetUrlParameters(retUrl);
                if (dicRetToken != null)
                {
                    sds = CloudSessionDataBase.InitCloudSessionDataBase(dicRetToken, "access_token");
                    // Result is set only when the parameters parse. If GetUrlParameters returns
                    // null, the method returns null, as it does for an unrelated URL.
                    sds.Result = true;
                }
            }
            else if (retUrl.Contains("code="))
            {
                Dictionary<string, string> dicRetToken = CloudUrlData.GetUrlParameters(retUrl);
                if (dicRetToken != null)
                {
                    sds = CloudSessionDataBase.InitCloudSessionDataBase(dicRetToken, "access_token", "", "code");
                    // The exchange runs on a new connect from GetStaticCloudConnect, not on the
                    // connect that opened the dialog. A null exchange result becomes a new session
                    // with Result false.
                    sds = CloudClassFactory.GetStaticCloudConnect().GetExchangeTokenInfo(sds);
                    if (sds != null)
                    {
                        sds.Result = true;
                    }
                    else
                    {
                        sds = new CloudSessionDataBase();
                        sds.Result = false;
                    }
                }
            }
            else if (retUrl.Contains(SkyDriveCloudUrlFactory.GetRedirectUrl()) && retUrl.Contains("error"))
            {
                // An error counts only on the redirect URL. The same word on any other page falls
                // through to the null branch.
                sds = new CloudSessionDataBase();
                sds.Result = false;
            }
            else
            {
                // Null, unlike a session with Result false, means the URL carries no token, no
                // code and no redirect error.
                sds = null;
            }
            return sds;
        }

        /// <summary>
        /// 解析UriV消息数据，主要是判断是否是登出数据
        /// </summary>
        /// <param name="uriV">要解析的Uri</param>
        /// <returns>返回是否己解析的标识</returns>
        public bool ResolutionLogoutUrlMessage(Uri uriV)
        {
            if (uriV.AbsoluteUri.Contains(SkyDriveCloudUrlFactory.GetRedirectUrl()))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 解析返回的会话
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回token的基础类</returns>
        public CloudSessionDataBase ResolutionSessionInfo(string resultDataV)
        {
            Data.SkyDriveCloudTokenInfo sdcti = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudTokenInfo>(resultDataV);
            CloudSessionDataBase csds = null;
            if (sdcti != null)
            {
                csds = Data.SkyDriveCloudDataConvert.CloudSessionConvert(sdcti);
            }
            return csds;
        }

        /// <summary>
        /// 解析返回的验证会话信息
        /// </summary>
        /// <param name="resultDataV">要解析的字符串</param>
        /// <returns>返回验证结果</returns>
        public bool ResolutionValidSessionDbResult(string resultDataV)
        {
            Data.SkyDriveCloudUserInfo sdcui = CloudJSONDeserializer.GetDeserialize<Data.SkyDriveCloudUserInfo>(resultDataV);
            // The session is valid only when the body deserializes as user info with a non-empty
            // id. For example {"id":""} gives false.
            return ((sdcui != null) && (!string.IsNullOrEmpty(sdcui.id)) ? true : false);
        }
    }
}
