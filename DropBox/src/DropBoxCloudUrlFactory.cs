/*
 * Supplies DropBox's post-login redirect address, passed once through
 * CloudUrlData.GetCloudServerUrl when the type initializes and then returned unchanged on every
 * call.
 */
using CloudCore.Util;

namespace DropBox
{
    /// <summary>
    /// DropBox URL工厂
    /// </summary>
    public class DropBoxCloudUrlFactory
    {
        // 登录后跳转的地址
        private static string _redirectUrl = CloudUrlData.GetCloudServerUrl("https://www.dropbox.com/1/oauth/authorize_submit");

        /// <summary>
        /// 获取登录跳转地址：登录对话框每次轮询时交给消息解析器
        /// </summary>
        public static string GetRedirectUrl()
        {
            return _redirectUrl;
        }
    }
}
