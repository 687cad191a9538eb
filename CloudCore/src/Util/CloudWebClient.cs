/*
 * WebClient that applies a configurable timeout, ten seconds by default, to each request it
 * creates, and raises the process-wide connection limit per host to 50.
 */
using System;
using System.Net;

namespace CloudCore.Util
{
    /// <summary>
    /// Cloud Web连接扩展
    /// </summary>
    public class CloudWebClient : WebClient
    {
        /// <summary>
        /// 超时时间
        /// </summary>
        private int _timeout = 10 * 1000;

        /// <summary>
        /// 超时时间
        /// </summary>
        public int TimeOut
        {
            // Write-only; it takes effect for requests created after it is set and is in
            // milliseconds.
            set
            {
                this._timeout = value;
            }
        }

        /// <summary>
        /// 重载并新建Web请求
        /// </summary>
        /// <param name="address">地址</param>
        /// <returns>Web请求</returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            try
            {
                // This is a process-wide setting, so every later connection in the process is
                // affected, not just this client's.
                ServicePointManager.DefaultConnectionLimit = 50;
                HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(address); // 获取连接实例
                // The same value limits both the wait for a response and each read or write on the
                // stream.
                request.Timeout = this._timeout;
                request.ReadWriteTimeout = this._timeout;

                return request;
            }
            catch (Exception e)
            {
                // A non-HTTP address makes the cast throw InvalidCastException, which is logged
                // here and thrown again.
                Console.WriteLine(e.Message);
                throw e;
            }
        }
    }
}
