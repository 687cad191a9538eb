/*
 * Sets up the SkyDrive sign-in side of the generic CloudConnect. The constructor passes the base a
 * SkyDrive URL factory and a shared OAuth message resolver, then fills in the app key, secret and
 * requested scopes. The dialog overrides adjust the base login and logout windows after the base
 * has set them up, taking their texts from the factory's info manager through GetString.
 * GetExchangeTokenInfo turns an authorization code carried in a session object into a full
 * session: it sends the exchange request and converts the token JSON.
 */
using System;
using CloudCore.Util;
using CloudCore.Impl;
using CloudCore.SessionDB;
using SkyDrive.Data;
using CloudCore;

namespace SkyDrive
{
    /// <summary>
    /// SkyDrive云连接对象
    /// </summary>
    public class SkyDriveCloudConnect : CloudConnect
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public SkyDriveCloudConnect(SkyDriveCloudUrlFactory sdcufV)
            : base(sdcufV, _oauthMessageResolution)
        {
            // These fields are assigned after the base constructor has finished, since C# runs the
            // base constructor first.
            _APP_KEY = _appId;
            _APP_SECRET = _appSecret;
            // All requested scopes go in one space-separated string.
            _SCOPE = "wl.offline_access wl.basic wl.skydrive wl.skydrive_update wl.share wl.contacts_photos wl.contacts_skydrive";
        }

        /// <summary>
        /// 初始化登录页
        /// </summary>
        protected override void InitLoginDialog()
        {
            // The base call runs first so the settings below override whatever it set. If
            // _cLoginDlg is still null afterwards, nothing is changed.
            base.InitLoginDialog();
            if (_cLoginDlg != null)
            {
                _cLoginDlg.SetBounds(200, 10, 960, 540);
                _cLoginDlg.Text = "OneDrive";
                _cLoginDlg.SetLoginProgressStr(GetString("IDS_LOGIN_ON"));
            }
        }

        /// <summary>
        /// 初始登出页
        /// </summary>
        protected override void InitLogoutDialog()
        {
            // Same order as InitLoginDialog: the base runs first and the texts are applied only if
            // the dialog exists.
            base.InitLogoutDialog();
            if (_cLougoutDlg != null)
            {
                _cLougoutDlg.Text = "OneDrive";
                _cLougoutDlg.LogoutStr = GetString("IDS_LOGIN_OFF");
            }
        }

        /// <summary>
        /// 后台登出方法
        /// </summary>
        /// <param name="urlV">要登出的地址</param>
        /// <returns>是否登出标记</returns>
        protected override bool BackgroudLogout(string urlV)
        {
            // Logout goes through the current connect session with the same resolver, whose
            // ResolutionLogoutUrlMessage decides when the redirect URL has been reached.
            return CloudConnectSession.GetCurrentConnectSession().LogoutSessionEx(urlV, _oauthMessageResolution);
        }

        /// <summary>
        /// 从回调url中获取ExchangeToken
        /// </summary>
        /// <param name="sessionDbV">会话基类</param>
        public CloudSessionDataBase GetExchangeTokenInfo(CloudSessionDataBase sessionDbV)
        {
            // The constructor accepts only a SkyDriveCloudUrlFactory, which this cast relies on.
            CloudUrlData cudExchange = ((SkyDriveCloudUrlFactory)_urlFactory).GetExchangeTokenUrl(sessionDbV);
            string strRetData = null;
            if (cudExchange != null)
            {
                // If no exchange URL comes back, no request is made and null goes to the
                // deserializer. The OAuth resolver turns a null result from this method into a
                // session with Result false.
                strRetData = CloudSession.GetCurrentInstance().GetRequestDataSync(cudExchange);
            }
            SkyDriveCloudTokenInfo sdcti = CloudJSONDeserializer.GetDeserialize<SkyDriveCloudTokenInfo>(strRetData);
            return SkyDriveCloudDataConvert.CloudSessionConvert(sdcti);
        }


        /// <summary>
        /// 获取AppID
        /// </summary>
        public static string GetAppID()
        {
            return _appId;
        }

        /// <summary>
        /// 获取App Secret
        /// </summary>
        public static string GetAppSecret()
        {
            return _appSecret;
        }

        /// <summary>
        /// 根据key值获取Value（多语言）
        /// </summary>
        /// <param name="key">键值</param>
        /// <returns>返回对应的value</returns>
        protected String GetString(String key)
        {
            String strRet = "";
            // Returns the empty string when no class factory has been set or it has no info
            // manager. GetCloudInfoManager is called twice, and on CloudClassFactory both calls
            // return the same cached object.
            if (_classFactory != null && _classFactory.GetCloudInfoManager() != null)
            {
                strRet = _classFactory.GetCloudInfoManager().GetParameter(key);
            }
            return strRet;
        }


        /// <summary>
        /// Static so the constructor can pass it to the base constructor, where instance fields are
        /// not yet usable. Every connect shares this one resolver.
        /// </summary>
        private static CloudCore.Impl.CloudOAuthMessageResolutionInterface _oauthMessageResolution = new SkyDriveCloudOAuthMessageResolution();
        #region 常量和变量
        protected static string _appId = "YOUR_APP_ID";
        protected static string _appSecret = @"YOUR_APP_SECRET";
        #endregion
    }
}
