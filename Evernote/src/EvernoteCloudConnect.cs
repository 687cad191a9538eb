/*
 * Adapts the shared cloud connection to Evernote. One static message-resolution object is passed
 * to the base constructor, the login dialog and background logout. The login dialog is built once
 * and then reused. A stored session is accepted only if a client built from it returns a user with
 * a non-empty Id.
 */
using System.Windows.Forms;
using CloudCore.Impl;

namespace Evernote
{
    class EvernoteCloudConnect : CloudConnect
    {
        /// <summary>
        /// Static, so the base(...) call in the constructor can read it before any instance field
        /// exists.
        /// </summary>
        private static CloudOAuthMessageResolutionInterface msgResolution = new EvernoteCloudQAuthMessageResolution();

        public EvernoteCloudConnect(EvernoteCloudUrlFactory classFactory): 
            base(classFactory, msgResolution)
        {
            _APP_KEY = "YOUR_APP_KEY";
            _APP_SECRET = "YOUR_APP_SECRET";
        }

        protected override void InitLoginDialog()
        {
            // Creation and progress text happen once, but bounds and title are set again on every
            // call.
            if (null == _cLoginDlg)
            {
                _cLoginDlg = new EvernoteCloudLoginDialog(msgResolution);
                _cLoginDlg.SetLoginProgressStr(GetString("IDS_LOGIN_ON"));
            }
            _cLoginDlg.SetBounds(200, 10, 992, 558);
            _cLoginDlg.Text = "Evernote";
        }

        protected override void InitLogoutDialog()
        {
            base.InitLogoutDialog();
            if (null != _cLougoutDlg)
            {
                _cLougoutDlg.Text = "Evernote";
                _cLougoutDlg.LogoutStr = GetString("IDS_LOGIN_OFF");
            }
        }

        protected override bool BackgroudLogout(string urlV)
        {
            return CloudConnectSession.GetCurrentConnectSession().LogoutSessionEx(urlV, msgResolution, false);
        }

        public override bool IsSessionDbValid(CloudCore.SessionDB.CloudSessionDataBase sessionDbV)
        {
            bool bRetV = false;

            CloudCore.CloudClientInterface cloudClient = EvernoteCloudClassFactory.GetStaticCloudClient(sessionDbV);
            // Without a client the session counts as invalid.
            if (null != cloudClient)
            {
                CloudCore.Data.CloudUserInfo userInfo = cloudClient.GetUserInfo();
                cloudClient.GetAllRootFolders();
                if (null != userInfo)
                {
                    bRetV = !string.IsNullOrEmpty(userInfo.Id);
                }
            }

            return bRetV;
        }

        protected string GetString(string key)
        {
            // Falls back to an empty string when the factory or its info manager is null.
            string sRetV = "";
            if (null != _classFactory && null != _classFactory.GetCloudInfoManager())
            {
                sRetV = _classFactory.GetCloudInfoManager().GetParameter(key);
            }
            return sRetV;
        }


    }
}
