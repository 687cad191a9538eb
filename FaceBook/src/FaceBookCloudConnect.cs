/*
 * Facebook connector for the CloudConnect framework. The constructor hands the URL factory and one
 * static OAuth message resolver to the base class, then fills the inherited key, secret and
 * permission scope fields. The same resolver object is passed to the login dialog and to logout.
 * Dialog texts come from the cloud info manager through GetString.
 */
using System;
using CloudCore;
using CloudCore.Impl;
using CloudCore.SessionDB;
using CloudCore.Util;
using CloudCore.Data;
using FaceBook.Data;

namespace FaceBook
{
    public class FaceBookCloudConnect : CloudConnect
    {
        private static FaceBookCloudOAuthMessageResolution _oauthMessageResolution = new FaceBookCloudOAuthMessageResolution();
        private static string _appId = "YOUR_APP_ID";
        private static string _appSecret = "YOUR_APP_SECRET";

        public FaceBookCloudConnect(FaceBookCloudUrlFactory fbcufV) 
            : base(fbcufV, _oauthMessageResolution)
        {
            _APP_KEY = _appId;
            _APP_SECRET = _appSecret;
            _SCOPE = "user_about_me,user_photos,user_videos,publish_stream,read_friendlists,offline_access";
        }

        protected override void InitLoginDialog()
        {
            // The dialog is created only on the first call. Later calls reuse it and only reapply
            // its bounds, title and progress text.
            if (_cLoginDlg == null)
            {
                _cLoginDlg = new FaceBookCloudLoginDialog(_oauthMessageResolution);
            }

            if (_cLoginDlg != null)
            {
                _cLoginDlg.SetBounds(200, 10, 800, 450);
                _cLoginDlg.Text = "Facebook";
                _cLoginDlg.SetLoginProgressStr(GetString("IDS_LOGIN_ON"));
            }
        }

        protected override void InitLogoutDialog()
        {
            base.InitLogoutDialog();
            if (_cLougoutDlg != null)
            {
                _cLougoutDlg.Text = "Facebook";
                _cLougoutDlg.LogoutStr = GetString("IDS_LOGIN_OFF");
            }
        }

        protected override CloudSessionDataBase BackgroudLogin(string appKeyV, string appSecretV)
        {
            return null;
        }

        protected override Boolean BackgroudLogout(string urlV)
        {
            return CloudConnectSession.GetCurrentConnectSession().LogoutSessionEx(urlV, _oauthMessageResolution);
        }

        public CloudSessionDataBase GetExchangeTokenInfo(CloudSessionDataBase sessionDbV)
        {
            // The as-cast gives null, and the call then throws NullReferenceException, unless
            // _urlFactory is a FaceBookCloudUrlFactory.
            CloudUrlData curV = (_urlFactory as FaceBookCloudUrlFactory).GetExchangeTokenUrl(sessionDbV);
            if (curV != null)
            {
                CloudSession.GetCurrentInstance().GetRequestDataSync(curV);
            }

            return null;
        }

        public static string GetAppID()
        {
            return _appId;
        }

        public static string GetAppSecret()
        {
            return _appSecret;
        }

        protected string GetString(string key)
        {
            // Returns an empty string when the class factory or its info manager is missing, so
            // dialog texts stay blank instead of failing.
            string parameterValue = "";
            if (_classFactory != null && _classFactory.GetCloudInfoManager() != null)
            {
                parameterValue = _classFactory.GetCloudInfoManager().GetParameter(key);
            }
            return parameterValue;
        }
    }
}
