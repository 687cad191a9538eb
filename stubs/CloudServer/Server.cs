// Stand-in for the cloud services that the provider plug-ins talk to. Each service answers under
// the path of its real host (http://127.0.0.1:PORT/graph.facebook.com/me); folders, files, users
// and tokens are kept in memory. Its sign-in pages approve at once. Not the real services.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace CloudServer
{
    /// <summary>
    /// One request, split into the real host it was meant for and the path below it.
    /// </summary>
    public class Exchange
    {
        public HttpListenerContext Context;
        public string Host;
        public string Path;
        public string Method;
        public NameValueCollection Query;
        public byte[] Body;

        public string BodyText { get { return Encoding.UTF8.GetString(Body); } }

        /// <summary>The url-encoded body's fields.</summary>
        public NameValueCollection Form { get { return HttpUtility.ParseQueryString(BodyText); } }

        public string Header(string nameV) { return Context.Request.Headers[nameV]; }

        /// <summary>The parts of a multipart body: their header text and their bytes.</summary>
        public List<KeyValuePair<string, byte[]>> Parts()
        {
            List<KeyValuePair<string, byte[]>> parts = new List<KeyValuePair<string, byte[]>>();
            string contentType = Context.Request.ContentType ?? "";
            int index = contentType.IndexOf("boundary=");
            if (index < 0) return parts;
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + contentType.Substring(index + 9).Trim('"'));
            int pos = Find(Body, delimiter, 0);
            while (pos >= 0)
            {
                int headerEnd = Find(Body, Encoding.ASCII.GetBytes("\r\n\r\n"), pos);
                int next = headerEnd < 0 ? -1 : Find(Body, delimiter, headerEnd);
                if (next < 0) break;
                byte[] data = new byte[next - 2 - (headerEnd + 4)];
                Array.Copy(Body, headerEnd + 4, data, 0, data.Length);
                parts.Add(new KeyValuePair<string, byte[]>(Encoding.UTF8.GetString(Body, pos, headerEnd - pos), data));
                pos = next;
            }
            return parts;
        }

        /// <summary>The file part of a multipart body (one with a file name, or with no field name),
        /// or the whole body when it is not multipart.</summary>
        public byte[] FileBytes()
        {
            List<KeyValuePair<string, byte[]>> parts = Parts();
            for (int i = parts.Count - 1; i >= 0; i--)
            {
                if (parts[i].Key.Contains("filename=") || !parts[i].Key.Contains("name=")) return parts[i].Value;
            }
            return Body;
        }

        static int Find(byte[] dataV, byte[] patternV, int fromV)
        {
            for (int i = fromV; i <= dataV.Length - patternV.Length; i++)
            {
                int j = 0;
                while (j < patternV.Length && dataV[i + j] == patternV[j]) j++;
                if (j == patternV.Length) return i;
            }
            return -1;
        }

        public void Reply(int statusV, string contentTypeV, byte[] dataV)
        {
            HttpListenerResponse response = Context.Response;
            response.StatusCode = statusV;
            response.ContentType = contentTypeV;
            response.ContentLength64 = dataV.Length;
            response.OutputStream.Write(dataV, 0, dataV.Length);
            response.OutputStream.Close();
        }

        public void Text(int statusV, string textV, string contentTypeV = "text/plain")
        {
            Reply(statusV, contentTypeV + "; charset=utf-8", Encoding.UTF8.GetBytes(textV));
        }

        public void Json(object dataV, int statusV = 200)
        {
            Text(statusV, new JavaScriptSerializer().Serialize(dataV), "application/json");
        }

        public void Page(string titleV)
        {
            Text(200, "<html><head><title>" + HttpUtility.HtmlEncode(titleV) + "</title></head><body>" + HttpUtility.HtmlEncode(titleV) + "</body></html>", "text/html");
        }

        public void Redirect(string urlV)
        {
            Context.Response.Headers["Location"] = urlV;
            Reply(302, "text/plain", new byte[0]);
        }
    }

    /// <summary>
    /// A service of one provider: answers the requests sent to its hosts.
    /// </summary>
    public interface IService
    {
        bool Handle(Exchange exV);
    }

    /// <summary>
    /// Tokens and codes issued by the sign-in pages; a token is refused once expired or revoked.
    /// </summary>
    public class TokenStore
    {
        readonly Dictionary<string, DateTime> _tokens = new Dictionary<string, DateTime>();
        readonly Dictionary<string, string> _codes = new Dictionary<string, string>();
        int _next;

        public string Issue(string prefixV, int secondsV = 3600)
        {
            lock (_tokens)
            {
                string token = prefixV + "-" + (++_next) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
                _tokens[token] = DateTime.UtcNow.AddSeconds(secondsV);
                return token;
            }
        }

        public bool IsValid(string tokenV)
        {
            lock (_tokens)
            {
                return tokenV != null && _tokens.ContainsKey(tokenV) && _tokens[tokenV] > DateTime.UtcNow;
            }
        }

        public void Expire(string tokenV)
        {
            lock (_tokens) { if (_tokens.ContainsKey(tokenV)) _tokens[tokenV] = DateTime.MinValue; }
        }

        public void Revoke(string tokenV)
        {
            lock (_tokens) { if (tokenV != null) _tokens.Remove(tokenV); }
        }

        /// <summary>A one-time code that stands for the value it was issued for.</summary>
        public string IssueCode(string valueV)
        {
            string code = Issue("code", 600);
            lock (_tokens) { _codes[code] = valueV; }
            return code;
        }

        /// <summary>The value behind a code; null for an unknown or used code.</summary>
        public string RedeemCode(string codeV)
        {
            lock (_tokens)
            {
                string value;
                if (codeV == null || !_codes.TryGetValue(codeV, out value) || !IsValid(codeV)) return null;
                _codes.Remove(codeV);
                _tokens.Remove(codeV);
                return value;
            }
        }
    }

    public class Server
    {
        readonly HttpListener _listener = new HttpListener();
        readonly List<IService> _services = new List<IService>();
        public readonly TokenStore Tokens = new TokenStore();
        /// <summary>Every request received, as "METHOD host/path?query".</summary>
        public readonly List<string> Requests = new List<string>();
        /// <summary>While true the sign-in pages wait for a user instead of approving at once.</summary>
        public bool HoldSignIn;
        public readonly int Port;
        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        /// <summary>Port 0 takes a free port.</summary>
        public Server(int portV)
        {
            if (portV == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                portV = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = portV;
            _listener.Prefixes.Add(BaseUrl + "/");
            _services.Add(new FaceBookService(this));
            _services.Add(new SkyDriveService(this));
            _services.Add(new GoogleDriveService(this));
            _services.Add(new EvernoteService(this));
        }

        /// <summary>The address of a real URL on this server.</summary>
        public string Url(string hostAndPathV)
        {
            return BaseUrl + "/" + hostAndPathV;
        }

        public void Start()
        {
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Stop()
        {
            _listener.Stop();
        }

        void OnContext(IAsyncResult arV)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(arV);
            }
            catch (Exception)
            {
                return;
            }
            _listener.BeginGetContext(OnContext, null);
            Exchange ex = new Exchange { Context = context, Method = context.Request.HttpMethod };
            try
            {
                string path = context.Request.Url.AbsolutePath.TrimStart('/');
                int slash = path.IndexOf('/');
                ex.Host = slash < 0 ? path : path.Substring(0, slash);
                ex.Path = slash < 0 ? "" : HttpUtility.UrlDecode(path.Substring(slash + 1));
                ex.Query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                MemoryStream body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                ex.Body = body.ToArray();
                Console.WriteLine("[CloudServer] " + ex.Method + " " + ex.Host + "/" + ex.Path);
                lock (Requests) Requests.Add(ex.Method + " " + ex.Host + "/" + ex.Path + context.Request.Url.Query);
                bool handled = false;
                lock (_services)
                {
                    foreach (IService service in _services)
                    {
                        if (service.Handle(ex)) { handled = true; break; }
                    }
                }
                if (!handled) ex.Json(Error("not found"), 404);
            }
            catch (Exception e)
            {
                Console.WriteLine("[CloudServer] " + e);
                try { ex.Json(Error(e.Message), 500); } catch (Exception) { }
            }
        }

        public static Dictionary<string, object> Error(string messageV)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", messageV } } } };
        }
    }
}
