/*
 * Builds the pieces of HTTP requests. A parameter renders as a URL-encoded "key=value" pair or as
 * multipart form-data part headers, with subclasses for body parts and file parts. CloudUrlData
 * holds the base URL, method, content type, body text and a parameter list. Its RequestUrl and
 * RequestData getters build the query string and form body from that list on every read. Static
 * helpers split a URL's query into a dictionary and redirect a URL to a server named by an
 * environment variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace CloudCore.Util
{
    public class CloudUrlParameter
    {
        public enum ParameterType
        {
            URLPARA,
            HTTPHEAD,
            REQUESTBODY
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public ParameterType Type { get; set; }

        protected bool _isEndoding = true;
        public bool IsEncoding
        {
            get { return _isEndoding; }
            set { _isEndoding = value; }
        }

        /// <summary>
        /// A null or empty line break selects "key=value" form, with key and value URL-encoded when
        /// IsEncoding is set, so "a b" becomes "a+b". Any other line break selects a form-data
        /// part: with "\r\n", Key "a" and Value "1" the result is the disposition line naming "a",
        /// a blank line, "1" and a final "\r\n".
        /// </summary>
        public virtual string GetContentString(string lineBreakV)
        {
            string result = "";
            if (string.IsNullOrEmpty(lineBreakV))
            {
                if (IsEncoding)
                {
                    result = string.Format("{0}={1}", HttpUtility.UrlEncode(Key), HttpUtility.UrlEncode(Value));
                }
                else
                {
                    result = string.Format("{0}={1}", Key, Value);
                }
            }
            else
            {
                result = string.Format("Content-Disposition: form-data; name=\"{0}\"{2}{2}{1}{2}", Key, Value, lineBreakV);
            }
            return result;
        }
    }

    public class CloudUrlBodyParmeter : CloudUrlParameter
    {
        protected string _contentType = "application/octet-stream";
         public string ContentType
         {
            get { return _contentType; }
            set { _contentType = value; }
         }

         protected string _contentDisposition= "form-data";
         public string ContentDisposition
         {
            get { return _contentDisposition; }
            set { _contentDisposition = value; }
         }

         /// <summary>
         /// Always produces a multipart part. With no key it is a Content-Type header followed by
         /// the value; with a key it is a Content-Disposition header using the configurable
         /// disposition instead of the fixed "form-data".
         /// </summary>
         public override string GetContentString(string lineBreakV)
         {
            string result = "";
            if (string.IsNullOrEmpty(Key))
            {
               result = string.Format("Content-Type: {0}{2}{2}{1}{2}", _contentType, Value, lineBreakV);
            }
            else
            {
               result = string.Format("Content-Disposition: {0}; name=\"{1}\"{3}{3}{2}{3}", _contentDisposition, Key, Value, lineBreakV);
            }
            return result;
        }
    }

    public class CloudUrlFileBodyParmeter : CloudUrlBodyParmeter
    {
       

        public Int64 FileLength { get; set; }

        public string FileName { get; set; }

        public System.IO.Stream ContentStream { get; set; }

        public bool IsBlock { get; set; }

        public System.Net.ICredentials Icredentials { get; set; }

        /// <summary>
        /// Renders only the part headers and never includes Value. IsBlock reduces them to a single
        /// Content-Type line; otherwise a disposition line carries Key and FileName, followed by
        /// the content type.
        /// </summary>
        public override string GetContentString(string lineBreakV)
        {
            string result = "";
            // A content type set to null or empty falls back to application/octet-stream before
            // rendering.
            _contentType = string.IsNullOrEmpty(_contentType) ? "application/octet-stream" : _contentType;
            if (IsBlock)
            {
                result = string.Format("Content-Type: {0}{1}", _contentType, lineBreakV);
            }
            else
            {
                result = string.Format("Content-Disposition: {0}; name=\"{1}\"; filename=\"{2}\"{4}Content-Type: {3}{4}", _contentDisposition, Key, FileName, _contentType, lineBreakV);
            }
            return result;
        }
    }

    public class CloudUrlData
    {
        public enum Method
        {
            GET,
            POST,
            DELETE,
            PUT,
            MOVE,
            COPY,
            PATCH,
            PROPFIND,
            MKCOL
        }

        private string _requestUrl = "";
        /// <summary>
        /// Stays null until the first AddParameter, which is why both builders check
        /// RequestUrlParameters for null.
        /// </summary>
        private IList<CloudUrlParameter> _requestUrlParameters;

        public string ContentType
        {
            get { return _contentType; }
            set { _contentType = value; }
        }

        public IList<CloudUrlParameter> RequestUrlParameters
        {
            get { return _requestUrlParameters; }
        }

        /// <summary>
        /// The getter returns the base URL with the URL parameters appended. Assigning a value read
        /// from it back stores the composed URL as the base, so the parameters would then appear
        /// twice.
        /// </summary>
        public string RequestUrl
        {
            get
            {
                return GetAddUrlParametersResult();
            }
            set
            {
                _requestUrl = value;
            }
        }
        public Method RequestMethod { get; set; }
        
        private string _requestData = "";
        public string RequestData
        {
            get
            {
                return GetAddUrlBodyResult();
            }
            set
            {
               _requestData = value;
            }
        }
        private string _contentType = "application/x-www-form-urlencoded";

        public void AddParameter(string keyV, string valueV)
        {
            // This overload adds a query-string parameter with URL encoding on.
            AddParameter(keyV, valueV, CloudUrlParameter.ParameterType.URLPARA, true);
        }

        public void AddParameter(string keyV, string valueV, CloudUrlParameter.ParameterType typeV)
        {
            // Unlike the two-argument overload, this one turns encoding off, so the key and value
            // are inserted as given.
            AddParameter(keyV, valueV, typeV, false);
        }

        public void AddParameter(string keyV, string valueV, CloudUrlParameter.ParameterType typeV, bool isEncodingV)
        {
            AddParameter(new CloudUrlParameter() { Key = keyV, Value = valueV, Type = typeV, IsEncoding = isEncodingV });
        }

        public void AddParameter(CloudUrlParameter paraV)
        {
            if (_requestUrlParameters == null)
            {
                _requestUrlParameters = new List<CloudUrlParameter>();
            }
            _requestUrlParameters.Add(paraV);
        }

        public static Dictionary<string, string> GetUrlParameters(string urlV)
        {
            if (string.IsNullOrEmpty(urlV))
            {
                return null;
            }
            int index = urlV.IndexOf("#");
            if (index < 0)
            {
                index = urlV.IndexOf("?");
                if (index < 0)
                {
                    return null;
                }
            }
            else
            {
                int index1 = urlV.IndexOf("?");
                index = index < index1 ? index1 : index;
            }
            urlV = urlV.Remove(0, index + 1);
            Console.WriteLine("[CloudCore测试输出]" + urlV);
            string[] strs = urlV.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> urlPraras = null;
            for (int i = 0; i < strs.Length; i++)
            {
                if (urlPraras == null)
                {
                    urlPraras = new Dictionary<string, string>();
                }
                // A pair without "=" gets an empty value, and a repeated key keeps its last value;
                // a value with "=" keeps only the text before the second "=".
                string[] strs1 = strs[i].Split(new char[] { '=' });
                urlPraras[strs1[0]] = strs1.Length > 1 ? strs1[1] : "";
            }
            return urlPraras;
        }

        /// <summary>
        /// With CLOUD_SERVER set to "http://127.0.0.1:PORT", "https://host/path" becomes
        /// "http://127.0.0.1:PORT/host/path"; unset or empty, the URL is returned unchanged.
        /// </summary>
        public static string GetCloudServerUrl(string urlV)
        {
            string server = Environment.GetEnvironmentVariable("CLOUD_SERVER");
            int index = urlV == null ? -1 : urlV.IndexOf("://");
            if (string.IsNullOrEmpty(server) || index < 0)
            {
                return urlV;
            }
            // Trimming the trailing slash avoids a double slash at the join; the query string and
            // fragment of the original URL are carried over unchanged.
            return server.TrimEnd('/') + "/" + urlV.Substring(index + 3);
        }

        #region private function
        private string GetAddUrlParametersResult()
        {
            string result = _requestUrl;
            if (RequestUrlParameters != null)
            {
                StringBuilder sb = new StringBuilder();
                bool isAdd = false; ;
                foreach (CloudUrlParameter dic in _requestUrlParameters)
                {
                    if (dic.Type == CloudUrlParameter.ParameterType.URLPARA)
                    {
                        isAdd = true;
                        sb.Append(dic.GetContentString(null) + "&");
                    }
                }
                if (isAdd)
                {
                    if (result.Contains("?"))
                    {
                        result += result.EndsWith("?") ? "" : "&";
                    }
                    else
                    {
                        result += "?";
                    }
                    // Drops the "&" appended after the last parameter; this runs only when at
                    // least one was added, so the builder is never empty here.
                    sb.Length -= 1;
                }
                result += sb.ToString();
            }
            return result;
        }

        /// <summary>
        /// Only REQUESTBODY parameters are used, always rendered without a line break, so they come
        /// out as "key=value" pairs, never as form-data parts. With _requestData "x=1" and body
        /// parameter y=2 the result is "x=1&amp;y=2"; HTTPHEAD parameters are left out of both the
        /// URL and the body.
        /// </summary>
        private string GetAddUrlBodyResult()
        {
            string result =_requestData;
            if (RequestUrlParameters != null)
            {
                StringBuilder sb = new StringBuilder();
                bool isAdd = false; ;
                foreach (CloudUrlParameter dic in _requestUrlParameters)
                {
                    if (dic.Type == CloudUrlParameter.ParameterType.REQUESTBODY)
                    {
                        isAdd = true;
                        sb.Append(dic.GetContentString(null) + "&");
                    }
                }
                if (isAdd)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        result += "&";
                    }
                    sb.Length -= 1;
                }
                result += sb.ToString();
            }
            return result;
        }
        #endregion
    }
}
