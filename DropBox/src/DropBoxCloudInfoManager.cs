/*
 * Keeps one process-wide DropBoxCloudInfoManager, created during type initialization, and hands
 * that same object to every caller of GetCurrentInstance.
 */
using CloudCore.Impl;

namespace DropBox
{
    /// <summary>
    /// DropBox 云信息管理器：宿主在此设置登录对话框的文字参数
    /// </summary>
    public class DropBoxCloudInfoManager : CloudInfoManager
    {
        private static DropBoxCloudInfoManager _currentInstance = new DropBoxCloudInfoManager();

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static DropBoxCloudInfoManager GetCurrentInstance()
        {
            return _currentInstance;
        }
    }
}
