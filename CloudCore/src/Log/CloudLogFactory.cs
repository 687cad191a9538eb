/*
 * Holds one process-wide log target in a static field; callers install it with SetCurrentCloudLog,
 * and PrintLogMessage forwards timestamped messages to it.
 */
using System;

namespace CloudCore.Log
{
    /// <summary>
    /// 日志工厂类
    /// </summary>
    public class CloudLogFactory
    {
        /// <summary>
        /// cloud日志
        /// </summary>
        private static ICloudLog iclog;

        #region 操作方法

        /// <summary>
        /// 设置当前cloud日志
        /// </summary>
        /// <param name="logV">cloud日志</param>
        public static void SetCurrentCloudLog(ICloudLog logV)
        {
            iclog = logV;
        }

        /// <summary>
        /// 获取当前cloud日志
        /// </summary>
        /// <returns>cloud日志</returns>
        public static ICloudLog GetCurrentCloudLog()
        {
            return iclog;
        }

        /// <summary>
        /// 获取默认cloud日志
        /// </summary>
        /// <returns>cloud日志</returns>
        public static ICloudLog GetDefaultCloudLog()
        {
            // Creates a new console log on each call and does not install it, so it takes effect
            // only once passed to SetCurrentCloudLog.
            return new CloudConsoleLog();
        }

        #endregion

        /// <summary>
        /// 打印带日志
        /// </summary>
        /// <param name="logMessageV">日志</param>
        public static void PrintLogMessage(string logMessageV)
        {
            DateTime dtV = DateTime.Now;
            // The timestamp uses DateTime.ToString in the current culture and sits in brackets
            // before the message, giving "[<local time>]text".
            logMessageV = "[" + dtV.ToString() + "]" + logMessageV;

            // With no log installed, messages are silently dropped.
            if (iclog != null)
            {
                iclog.PrintLogMessage(logMessageV);
            }
        }
    }
}
