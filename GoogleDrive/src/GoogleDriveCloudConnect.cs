/*
 * Adapts the core connect logic to Google Drive. The constructor fills in the app key, the secret
 * and the requested scopes, and the overrides set up the login and logout dialogs and the
 * background sign-out. Every instance shares one static message resolution, which is given to both
 * the base class and the login dialog. GetExchangeTokenInfo is the step after sign-in: it turns
 * the code the dialog found into a session through a synchronous token request. Dialog texts come
 * from the info manager reached through the class factory, so they are empty when no factory with
 * an info manager is set.
 */
using CloudCore.Impl;
using CloudCore.Util;
using CloudCore.SessionDB;
using GoogleDrive.Data;

namespace GoogleDrive
{
    /// <summary>
    /// Google Drive 的登入、登出與令牌交換
    /// </summary>
    public class GoogleDriveCloudConnect : CloudConnect
    {
        private static GoogleDriveCloudOAuthMessageResolution _oauthMessageResolution = new GoogleDriveCloudOAuthMessageResolution();
        private static string _appId = "YOUR_CLIENT_ID";
        private static string _appSecret = "YOUR_CLIENT_SECRET";

        public GoogleDriveCloudConnect(GoogleDriveCloudUrlFactory gdcufV)
            : base(gdcufV, _oauthMessageResolution)
        {
            _APP_KEY = _appId;
            _APP_SECRET = _appSecret;
            // Two scopes separated by a space: full Drive access and the basic profile. The
            // profile scope is what the userinfo call needs, and that call is used to validate
            // sessions.
            _SCOPE = "https://www.googleapis.com/auth/drive https://www.googleapis.com/auth/userinfo.profile";
        }

        protected override void InitLoginDialog()
        {
            if (_cLoginDlg == null)
            {
                _cLoginDlg = new GoogleDriveCloudLoginDialog(_oauthMessageResolution);
            }
            _cLoginDlg.SetBounds(200, 10, 800, 600);
            _cLoginDlg.Text = "Google Drive";
            _cLoginDlg.SetLoginProgressStr(GetString("IDS_LOGIN_ON"));
        }

        protected override void InitLogoutDialog()
        {
            base.InitLogoutDialog();
            if (_cLougoutDlg != null)
            {
                _cLougoutDlg.Text = "Google Drive";
                _cLougoutDlg.LogoutStr = GetString("IDS_LOGIN_OFF");
            }
        }

        protected override bool BackgroudLogout(string urlV)
        {
            return CloudConnectSession.GetCurrentConnectSession().LogoutSessionEx(urlV, _oauthMessageResolution);
        }

        /// <summary>
        /// 以登入頁面取得的授權碼換取令牌
        /// </summary>
        public CloudSessionDataBase GetExchangeTokenInfo(string codeV)
        {
            CloudUrlData cud = ((GoogleDriveCloudUrlFactory)_urlFactory).GetExchangeTokenUrl(codeV);
            string result = CloudSession.GetCurrentInstance().GetRequestDataSync(cud);
            return GoogleDriveCloudDataConvert.CloudSessionConvert(CloudJSONDeserializer.GetDeserialize<GoogleDriveCloudTokenInfo>(result));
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
            string result = "";
            if (_classFactory != null && _classFactory.GetCloudInfoManager() != null)
            {
                result = _classFactory.GetCloudInfoManager().GetParameter(key);
            }
            return result;
        }
    }
}
