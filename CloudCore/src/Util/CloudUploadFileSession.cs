/*
 * Uploads one file over a single HttpWebRequest held in _request, in calls that must run in order.
 * OpenWriteStreamSync sends the headers and returns the request stream; the caller writes exactly
 * the file's bytes; CloseOpenStream finishes and closes the body; GetResponseDataSync reads the
 * reply. For POST the body is multipart form data: one part per request-body parameter, then the
 * file part, then a closing boundary. Other methods send only the raw bytes. AbortRequest can
 * cancel between steps, and failures are logged and rethrown through CloudException.
 */
using System;
using System.Net;
using System.Text;
using System.IO;
using System.Web;

namespace CloudCore.Util
{
    public class CloudUploadFileSession
    {
        /// <summary>
        /// Appears in the Content-Type header, in every part prefix and in the footer, so all three
        /// stay in step.
        /// </summary>
        protected const string _FormBoundary = "-----------------------------28947758029299";
        protected const string _LineBreak = "\r\n";

        /// <summary>
        /// Describes the file part. Its FileLength feeds the Content-Length for POST and googleapis
        /// PUT uploads.
        /// </summary>
        protected CloudUrlFileBodyParmeter _fileBodyInfo;
        protected HttpWebRequest _request;
        public CloudUploadFileSession(CloudUrlFileBodyParmeter fileBodyInfoV)
        {
            _fileBodyInfo = fileBodyInfoV;
            // This is a process-wide setting, so creating any upload session raises the connection
            // limit for every later connection in the process.
            ServicePointManager.DefaultConnectionLimit = 50; 
        }

        /// <summary>
        /// 中断上传
        /// </summary>
        public virtual void AbortRequest()
        {
            // Clears _request after aborting, so a later GetResponseDataSync fails and is rethrown
            // through GetParseException.
            if (_request != null)
            {
                _request.Abort();
                _request = null;
            }
        }

        public Stream OpenWriteStreamSync(CloudUrlData urlDataV)
        {
            try
            {
                _request = (HttpWebRequest)WebRequest.Create(new Uri(urlDataV.RequestUrl));
                if (_fileBodyInfo != null)
                {
                    _request.Credentials = _fileBodyInfo.Icredentials;
                }
                Console.WriteLine("[Request Upload URL:]" + urlDataV.RequestUrl);
                _request.Method = urlDataV.RequestMethod.ToString();
                AddParameter(_request, urlDataV);
                // 1073741824 is 2^30 milliseconds, about 12.4 days, so long uploads do not time
                // out.
                _request.Timeout = 1073741824;
                if (urlDataV.RequestMethod == CloudUrlData.Method.POST)
                {
                    // With buffering off and Content-Length set in advance, the body streams
                    // straight to the server, and the bytes written must total exactly
                    // ContentLength.
                    _request.AllowWriteStreamBuffering = false;
                    _request.ContentType = GetMultipartFormContentType(urlDataV);
                    _request.ContentLength = GetContentLength(urlDataV, _fileBodyInfo);
                }
                else if (urlDataV.RequestMethod == CloudUrlData.Method.PUT
                        && urlDataV.RequestUrl.Contains("https://www.googleapis.com"))
                {
                    // Only PUT to googleapis.com gets a fixed length and content type; other
                    // non-POST requests keep default buffering and no preset length.
                    _request.AllowWriteStreamBuffering = false;
                    _request.ContentType = urlDataV.ContentType;
                    _request.ContentLength = _fileBodyInfo.FileLength;
                }
                // Getting the request stream opens the connection. For POST the form header is
                // written right away, before any file bytes.
                Stream content = _request.GetRequestStream();
                try
                {
                    // Some streams do not support write timeouts and throw here; the error is only
                    // logged and the upload continues.
                    content.WriteTimeout = 1073741824;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
                AddMultipartFormDataHeader(content, urlDataV, _fileBodyInfo);
                return content;
            }
            catch (WebException we)
            {
                Console.WriteLine(we.Status + we.Message);
                throw CloudException.GetParseWebException(we);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Source + ex.Message);
                throw CloudException.GetParseException(ex);
            }
        }

        /// <summary>
        /// 在文件数据传输完毕后，调用该方法，结束http的请求，并取得返回的结果。
        /// </summary>
        /// <returns></returns>
        public string GetResponseDataSync()
        {
            // Reads the whole reply as text with StreamReader's default encoding. An error status
            // arrives as a WebException and is rethrown through GetParseWebException.
            string responseData = null;
            try
            {
                HttpWebResponse response = (HttpWebResponse)_request.GetResponse();
                if (response != null)
                {
                    Stream bs = response.GetResponseStream();
                    using (StreamReader sr = new StreamReader(bs))
                    {
                        responseData = sr.ReadToEnd();
                    }
                    response.Close();
                }
            }
            catch (WebException we)
            {
                Console.WriteLine(we.Status + we.Message);
                throw CloudException.GetParseWebException(we);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Source + ex.Message);
                throw CloudException.GetParseException(ex);
            }

            return responseData;
        }

        /// <summary>
        /// Writes the POST footer before closing, so pass the same stream and CloudUrlData given to
        /// OpenWriteStreamSync; otherwise the body will not match the declared length.
        /// </summary>
        public void CloseOpenStream(Stream streamV, CloudUrlData urlDataV)
        {
            try
            {
                AddMultipartFormDataFooter(streamV, urlDataV);
                if (streamV != null)
                {
                    streamV.Close();
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Source + e.Message);
                throw CloudException.GetParseException(e);
            }
        }

        /// <summary>
        /// Copies only HTTPHEAD parameters into request headers, URL-encoding key and value when
        /// IsEncoding is set; request-body parameters go into the form instead.
        /// </summary>
        protected static void AddParameter(HttpWebRequest requestV, CloudUrlData urlDataV)
        {
            if (urlDataV.RequestUrlParameters != null)
            {
                foreach (CloudUrlParameter cup in urlDataV.RequestUrlParameters)
                {
                    if (cup.Type == CloudUrlParameter.ParameterType.HTTPHEAD)
                    {
                        if (cup.IsEncoding)
                        {
                            requestV.Headers.Add(HttpUtility.UrlEncode(cup.Key), HttpUtility.UrlEncode(cup.Value));
                        }
                        else
                        {
                            requestV.Headers.Add(cup.Key, cup.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each part is "--" plus the boundary, a line break, the part's content text, and a line
        /// break. The file part comes last, so the caller's bytes follow it directly.
        /// </summary>
        private static void AddMultipartFormDataHeader(Stream writeV, CloudUrlData cudV, CloudUrlFileBodyParmeter chfiV)
        {
            StringBuilder sbForm = new StringBuilder();
            if (cudV.RequestMethod != CloudUrlData.Method.POST)
            {
                return;
            }
            if (cudV.RequestUrlParameters != null)
            {
                foreach (CloudUrlParameter cup in cudV.RequestUrlParameters)
                {
                    if (cup.Type == CloudUrlParameter.ParameterType.REQUESTBODY)
                    {
                        sbForm.AppendFormat("--{0}{2}{1}{2}", _FormBoundary, cup.GetContentString(_LineBreak), _LineBreak);
                    }
                }
            }
            if (chfiV != null)
            {
                sbForm.AppendFormat("--{0}{2}{1}{2}", _FormBoundary, chfiV.GetContentString(_LineBreak), _LineBreak);
            }
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] bs = utf8.GetBytes(sbForm.ToString());
            writeV.Write(bs, 0, bs.Length);
        }

        private static void AddMultipartFormDataFooter(Stream writeV, CloudUrlData cudV)
        {
            if (cudV.RequestMethod != CloudUrlData.Method.POST)
            {
                return;
            }
            string footerStr = GetMultipartFooter();
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] bs = utf8.GetBytes(footerStr);
            writeV.Write(bs, 0, bs.Length);
            Console.WriteLine("[CloudCore]endStream");
        }

        /// <summary>
        /// Rebuilds the same header text that AddMultipartFormDataHeader writes, appends the
        /// footer, counts the UTF-8 bytes and adds the file length. Example: 300 bytes of header
        /// and footer text plus a 1000-byte file gives 1300.
        /// </summary>
        private long GetContentLength(CloudUrlData cudV, CloudUrlFileBodyParmeter chfiV)
        {
            StringBuilder sbForm = new StringBuilder();
            if (cudV.RequestMethod != CloudUrlData.Method.POST)
            {
                // Non-POST bodies carry only the file bytes.
                return chfiV.FileLength;
            }
            if (cudV.RequestUrlParameters != null)
            {
                foreach (CloudUrlParameter cup in cudV.RequestUrlParameters)
                {
                    if (cup.Type == CloudUrlParameter.ParameterType.REQUESTBODY)
                    {
                        sbForm.AppendFormat("--{0}{2}{1}{2}", _FormBoundary, cup.GetContentString(_LineBreak), _LineBreak);
                    }
                }
            }
            if (chfiV != null)
            {
                sbForm.AppendFormat("--{0}{2}{1}{2}", _FormBoundary, chfiV.GetContentString(_LineBreak), _LineBreak);
            }
            // Bytes are counted rather than characters, because non-ASCII names or values take
            // several bytes each in UTF-8.
            UTF8Encoding utf8 = new UTF8Encoding();
            sbForm.Append(GetMultipartFooter());
            byte[] bs = utf8.GetBytes(sbForm.ToString());
            return bs.Length + chfiV.FileLength;
        }

        /// <summary>
        /// Appends the shared boundary to the request's own content type, giving for example
        /// "multipart/form-data; boundary=...".
        /// </summary>
        private static string GetMultipartFormContentType(CloudUrlData cudV)
        {
            return String.Format("{0}; boundary={1}", cudV.ContentType, _FormBoundary);
        }

        /// <summary>
        /// The leading line break ends the file part's data; then "--", the boundary and "--" close
        /// the form.
        /// </summary>
        private static string GetMultipartFooter()
        {
            return String.Format("{1}--{0}--{1}", _FormBoundary, _LineBreak);
        }
    }
}
