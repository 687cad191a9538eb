/*
 * Opens a readable HTTP stream for a download request described by CloudUrlData. The web client is
 * set up with UTF-8, a 30000 timeout, default proxy credentials and the request's header
 * parameters. Network failures are logged and rethrown through
 * CloudException.GetParseWebException.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Web;
namespace CloudCore.Util
{
    public class CloudDownloadFileSession : CloudSession
    {
        /// <summary>
        /// Virtual, so a subclass can supply a differently configured client.
        /// </summary>
        protected virtual CloudWebClient CreateNewCloudWebClient()
        {
            return new CloudWebClient();
        }

        public static CloudDownloadFileSession GetCreateNewFileSession()
        {
            return new CloudDownloadFileSession();
        }


        public Stream GetReadStreamSync(CloudUrlData urlDataV)
        {
            Stream resultStream = null;
            CloudWebClient cwc = CreateNewCloudWebClient();
            cwc.TimeOut = 30000;
            cwc.Proxy.Credentials = CredentialCache.DefaultCredentials;
            cwc.Encoding = Encoding.UTF8;//设置为UTF-8编码方式
            AddParameter(cwc, urlDataV);
            try
            {
                resultStream = cwc.OpenRead(new Uri(urlDataV.RequestUrl));
            }
            catch (WebException we)
            {
                Console.WriteLine(we.Status + we.Message);
                throw CloudException.GetParseWebException(we);
            }
            // The caller owns the returned stream and must close it.
            return resultStream;
        }
    }
}
