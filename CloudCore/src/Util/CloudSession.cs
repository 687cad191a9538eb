using System;
using System.Net;
using System.Text;
using System.Web;

namespace CloudCore.Util
{
    /// <summary>
    /// One HTTP session: sends a CloudUrlData over a CloudWebClient and returns the reply text.
    /// Web errors are rethrown as CloudException.
    /// </summary>
    public class CloudSession
    {
        private static CloudSession _currentInstance = null;

        /// <summary>
        /// 新建会话
        /// </summary>
        public static CloudSession CreateNewInstance()
        {
            return new CloudSession();
        }

        /// <summary>
        /// 获取共用会话
        /// </summary>
        public static CloudSession GetCurrentInstance()
        {
            if (_currentInstance == null)
            {
                _currentInstance = new CloudSession();
            }
            return _currentInstance;
        }

        /// <summary>
        /// 读取数据
        /// </summary>
        public virtual string GetResponseDataSync(CloudUrlData urlDataV)
        {
            return SendSync(urlDataV);
        }

        /// <summary>
        /// 写入数据：以RequestMethod发送RequestData
        /// </summary>
        public virtual string GetDataSync(CloudUrlData urlDataV)
        {
            return SendSync(urlDataV);
        }

        /// <summary>
        /// 交换令牌：GET或POST由URL数据决定
        /// </summary>
        public virtual string GetRequestDataSync(CloudUrlData urlDataV)
        {
            return SendSync(urlDataV);
        }

        /// <summary>
        /// GET sends no body; any other method sends RequestData, with the URL data's ContentType
        /// unless a HTTPHEAD parameter gave one.
        /// </summary>
        protected virtual string SendSync(CloudUrlData urlDataV)
        {
            CloudWebClient cwc = new CloudWebClient();
            cwc.Encoding = Encoding.UTF8;
            AddParameter(cwc, urlDataV);
            try
            {
                if (urlDataV.RequestMethod == CloudUrlData.Method.GET)
                {
                    return cwc.DownloadString(new Uri(urlDataV.RequestUrl));
                }
                if (string.IsNullOrEmpty(cwc.Headers[HttpRequestHeader.ContentType]))
                {
                    cwc.Headers[HttpRequestHeader.ContentType] = urlDataV.ContentType;
                }
                return cwc.UploadString(new Uri(urlDataV.RequestUrl), urlDataV.RequestMethod.ToString(), urlDataV.RequestData);
            }
            catch (WebException we)
            {
                Console.WriteLine(we.Status + we.Message);
                throw CloudException.GetParseWebException(we);
            }
        }

        /// <summary>
        /// HTTPHEAD parameters become request headers.
        /// </summary>
        protected void AddParameter(CloudWebClient cwcV, CloudUrlData urlDataV)
        {
            if (urlDataV.RequestUrlParameters != null)
            {
                foreach (CloudUrlParameter cup in urlDataV.RequestUrlParameters)
                {
                    if (cup.Type == CloudUrlParameter.ParameterType.HTTPHEAD)
                    {
                        if (cup.IsEncoding)
                        {
                            cwcV.Headers.Add(HttpUtility.UrlEncode(cup.Key), HttpUtility.UrlEncode(cup.Value));
                        }
                        else
                        {
                            cwcV.Headers.Add(cup.Key, cup.Value);
                        }
                    }
                }
            }
        }
    }
}
