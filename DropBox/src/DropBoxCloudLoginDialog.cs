/*
 * Runs the Dropbox login as a small progress dialog driven by three timers. About one second after
 * load, a one-shot timer opens the request URL in the system browser and starts a poll that, every
 * five seconds, asks the resolver for a session from the redirect URL. Meanwhile a one-second
 * timer animates dots after the label. The first non-null session sets DialogResult to OK or No,
 * while Cancel and closing the form stop the timers. The fields _requestUrl, _urlResolution and
 * _sessionDb carry state between these handlers.
 */
using System;
using System.Windows.Forms;
using CloudCore.Impl;
using CloudCore.SessionDB;

namespace DropBox
{
    /// <summary>
    /// 登陆对话框
    /// </summary>
    public partial class DropBoxCloudLoginDialog : CloudLoginAbstractDialog
    {

        // 进度条名称
        string progressLabelTitle = "Log In" ;
        // 取消按钮名称
        string cancelButtonTitle = "Cancel";


        // 进度条值
        int progressV = 3;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="urlResolutionV">消息解析器</param>
        public DropBoxCloudLoginDialog(CloudOAuthMessageResolutionInterface urlResolutionV)
        {
            // Unlike the other constructor, this one does not assign _requestUrl.
            this._urlResolution = urlResolutionV;
            InitializeComponent();
            // InitTitleString must run after InitializeComponent and before the next two lines,
            // which read the titles it may replace; with the defaults, progressV 3 shows "Log
            // In...".
            InitTitleString();
            cancelBtn.Text = cancelButtonTitle;   
            SetProgressV(progressV);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="requestUrlV">登陆页面地址</param>
        /// <param name="urlResolutionV">消息解析器</param>
	    public DropBoxCloudLoginDialog (
            string requestUrlV,
            CloudOAuthMessageResolutionInterface urlResolutionV )
	    {
            this._requestUrl = requestUrlV;
            this._urlResolution = urlResolutionV;
            InitializeComponent();
            InitTitleString();
            cancelBtn.Text = cancelButtonTitle;   
            SetProgressV(progressV);
	    }
       
        /// <summary>
        /// 进度条定时器事件
        /// </summary>
        /// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void progressTimer_Tick(object sender, EventArgs e)
        {
            // progressV cycles through 0 to 7: from 7, 8 % 8 gives 0, so the label drops back to
            // the bare title and the dots grow again, one per second.
            this.progressV++;
            this.progressV = this.progressV % 8;
            SetProgressV(progressV);
        }

        /// <summary>
        /// 更改进度条显示
        /// </summary>
        /// <param name="n">动画次数</param>
        private void SetProgressV(int n)
        {
            // For example, n = 11 gives m = 3 and three dots; a negative n gives a negative m, so
            // no dots are added.
            int m = n % 8;
            string tmpStr = "";
            for (int i = 0; i < m; i++)
            {
                tmpStr += ".";
            }
            progressL.Text = progressLabelTitle + tmpStr;
        }
		
		/// <summary>
		/// 加载窗口的同时，启动浏览器定时器与进度条
		/// </summary>
		/// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void DropBoxCloudLoginDialog_Load(object sender, EventArgs e)
        {
            // startProcessTimer is already enabled in the designer, so its first tick comes about
            // one second after load.
            startProcessTimer.Start();
            progressTimer.Start();
        }

        /// <summary>
        /// 异步调用getTokenTimer定时器，获取Token
        /// </summary>
		/// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void getTokenTimer_Tick(object sender, EventArgs e)
        {
            try {
                // A null result means no login result yet, so polling continues at the five-second
                // interval.
                Uri tmpUri = new Uri(DropBoxCloudUrlFactory.GetRedirectUrl());
                _sessionDb = _urlResolution.ResolutionLoginUrlMessage(tmpUri);
            } catch (CloudCore.CloudException ex) {
                // A CloudException with any other code leaves _sessionDb unchanged, so the poll
                // simply repeats.
                if (ex.GetCloudErrorCode() == CloudCore.CloudException.CloudErrorCode.CLOUD_ACCESS_FORBIDEN) {
                    Console.WriteLine("[Cloud Core Error:]" + ex.Message);
                    _sessionDb = new CloudSessionDataBase();
                    _sessionDb.Result = false;
                }
            } catch (System.Exception ex) {
                // Any other exception counts as a failed login: a session with Result false ends
                // polling with DialogResult.No.
                Console.WriteLine("[Cloud Core Error:]" + ex.Message);
                _sessionDb = new CloudSessionDataBase();
                _sessionDb.Result = false;
            }
            // 成功获取Token后, 关闭登陆窗口
            if (_sessionDb != null) {
                // A DialogResult other than None closes a form shown with ShowDialog.
                if (_sessionDb.Result){
                    DialogResult = DialogResult.OK;
                } else {
                    DialogResult = DialogResult.No;
                }
                // 关闭定时器
                progressTimer.Stop();
                getTokenTimer.Stop();
            }
        }

        /// <summary>
        /// 取消登陆事件
        /// </summary>
		/// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void cancelBtn_Click(object sender, EventArgs e)
        {
             // 关闭定时器
            progressTimer.Stop();
            // Both timers are stopped so that no further poll or animation tick runs after Cancel.
            getTokenTimer.Stop();
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// 窗口关闭时，关闭定时器
        /// </summary>
		/// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void DropBoxCloudLoginDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            // 关闭定时器
            progressTimer.Stop();
            // FormClosed also covers closing from the title bar, where cancelBtn_Click does not
            // run. startProcessTimer is stopped in case the browser has not been launched yet.
            getTokenTimer.Stop();
            startProcessTimer.Stop();
        }

        /// <summary>
        /// 初始化名称信息
        /// </summary>
        private void InitTitleString() {
            // The localized texts replace the defaults "Log In" and "Cancel" only when they are
            // non-empty.
            string tmpLoginInfo = DropBoxCloudInfoManager.GetCurrentInstance().GetParameter("IDS_BT_LOGIN");
            string tmpCancelInfo = DropBoxCloudInfoManager.GetCurrentInstance().GetParameter("IDS_BT_CANCEL");

            if (!String.IsNullOrEmpty(tmpLoginInfo)) {
                this.progressLabelTitle = tmpLoginInfo;
            }

            if (!String.IsNullOrEmpty(tmpCancelInfo)) {
                this.cancelButtonTitle = tmpCancelInfo;
            }
        }

        /// <summary>
        /// 启动系统浏览器器事件
        /// </summary>
        /// <param name="sender">动作事件发起者</param>
        /// <param name="e">事件参数</param>
        private void startProcessTimer_Tick(object sender, EventArgs e) {
            try {
                // getTokenTimer starts only if the launch succeeds. Stopping startProcessTimer
                // after both paths makes the launch happen once.
                System.Diagnostics.Process.Start(_requestUrl);
                // 启动获取Token定时器
                getTokenTimer.Start();
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message) ;
                // 关闭登陆框，返回认证错误内容
                DialogResult = DialogResult.No;
                progressTimer.Stop();
                getTokenTimer.Stop();
            }
            // 停止定时器
            startProcessTimer.Stop() ;
        }

    }
}
