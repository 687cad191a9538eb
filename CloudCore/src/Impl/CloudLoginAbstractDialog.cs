/*
 * Holds the state a login dialog shares with its subclasses (request address, message resolution,
 * resulting session, progress text) and shows the dialog modally on a separate STA thread.
 */
using System.Threading;
using System.Windows.Forms;

using CloudCore.SessionDB;

namespace CloudCore.Impl
{
    /// <summary>
    /// 登录对话框基类：持有登录地址、消息解析器和登录结果。
    /// </summary>
    public class CloudLoginAbstractDialog : Form
    {
        protected CloudOAuthMessageResolutionInterface _urlResolution = null;
        protected string _requestUrl = "";
        /// <summary>
        /// Stays null until a subclass stores the resolution's session, so GetSessionDB returns
        /// null before that.
        /// </summary>
        protected CloudSessionDataBase _sessionDb = null;
        protected string _loginProgressStr = "";

        public virtual void SetRequestUrl(string requestUrlV)
        {
            _requestUrl = requestUrlV;
        }

        public virtual void SetLoginProgressStr(string loginProgressStrV)
        {
            // A null or empty value keeps the previous progress text.
            if (!string.IsNullOrEmpty(loginProgressStrV))
            {
                _loginProgressStr = loginProgressStrV;
            }
        }

        public CloudSessionDataBase GetSessionDB()
        {
            return _sessionDb;
        }

        /// <summary>
        /// Shows the dialog modally on its own STA thread; the caller waits for its result.
        /// </summary>
        public DialogResult ShowDialogAsync(IWin32Window ownerV)
        {
            DialogResult result = DialogResult.None;
            Thread dialogThread = new Thread(() => { result = ShowDialog(ownerV); });
            dialogThread.SetApartmentState(ApartmentState.STA);
            dialogThread.Start();
            // Join blocks the caller until the dialog closes, and result is read only after that,
            // once the dialog thread has written it.
            dialogThread.Join();
            return result;
        }
    }
}
