using System;
using System.Net;

namespace CloudCore.Impl
{
    /// <summary>
    /// Runs a logout URL without UI and lets the resolution judge the address it ends on.
    /// </summary>
    public class CloudConnectSession
    {
        private static CloudConnectSession _currentConnectSession = new CloudConnectSession();

        public static CloudConnectSession GetCurrentConnectSession()
        {
            return _currentConnectSession;
        }

        public bool LogoutSessionEx(string urlV, CloudOAuthMessageResolutionInterface resolutionV)
        {
            return LogoutSessionEx(urlV, resolutionV, true);
        }

        /// <summary>
        /// With isAutoRedirectV false the redirects are not followed, and the address judged is
        /// the one the logout URL redirects to (or the logout URL itself).
        /// </summary>
        public bool LogoutSessionEx(string urlV, CloudOAuthMessageResolutionInterface resolutionV, bool isAutoRedirectV)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(urlV));
            request.AllowAutoRedirect = isAutoRedirectV;
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Uri endUri = response.ResponseUri;
                    string location = response.Headers[HttpResponseHeader.Location];
                    if (!isAutoRedirectV && !string.IsNullOrEmpty(location))
                    {
                        endUri = new Uri(endUri, location);
                    }
                    return resolutionV.ResolutionLogoutUrlMessage(endUri);
                }
            }
            catch (WebException we)
            {
                Console.WriteLine(we.Status + we.Message);
                throw CloudException.GetParseWebException(we);
            }
        }
    }
}
