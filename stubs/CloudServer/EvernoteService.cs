// Stand-in for Evernote's OAuth 1.0a addresses, its sign-in and logout pages, and the two store
// calls the plug-in makes (the user and the notebooks), answered as JSON (see Server.cs). A refused
// token gets an error code in a 200 reply, as the stores answer. Written from the plug-in's requests.
using System;
using System.Collections.Generic;
using System.Web;

namespace CloudServer
{
    public class EvernoteService : IService
    {
        class Temporary
        {
            public string Callback, Verifier;
        }

        public const string UserId = "1001";
        readonly Server _server;
        readonly Dictionary<string, Temporary> _temporary = new Dictionary<string, Temporary>();
        readonly string[] _notebooks = { "First Notebook", "Recipes" };

        public EvernoteService(Server serverV)
        {
            _server = serverV;
        }

        public bool Handle(Exchange ex)
        {
            if (ex.Host != "www.evernote.com")
            {
                return false;
            }
            string token = ex.Query["authenticationToken"];
            if (ex.Path == "oauth")
                OAuth(ex);
            else if (ex.Path == "OAuth.action")
                Authorize(ex);
            else if (ex.Path == "Logout.action")
            {
                _server.Tokens.Revoke(ex.Query["oauth_token"]);
                ex.Redirect(_server.Url("www.evernote.com/Login.action"));
            }
            else if (ex.Path == "edam/user/getUser")
                ex.Json(_server.Tokens.IsValid(token) ? (object)new { id = UserId, username = "notetaker", name = "Note Taker" } : Refused());
            else if (ex.Path == "shard/s1/notestore/listNotebooks")
                ex.Json(_server.Tokens.IsValid(token) ? (object)new { notebooks = Notebooks() } : Refused());
            else
                ex.Page("Evernote");
            return true;
        }

        /// <summary>A temporary token, or with a verifier the token itself, form-encoded.</summary>
        void OAuth(Exchange ex)
        {
            string temporaryToken = ex.Query["oauth_token"];
            if (temporaryToken == null)
            {
                string temporary = "en-temp-" + Guid.NewGuid().ToString("N").Substring(0, 12);
                _temporary[temporary] = new Temporary { Callback = ex.Query["oauth_callback"] };
                ex.Text(200, "oauth_token=" + temporary + "&oauth_token_secret=" + Guid.NewGuid().ToString("N") + "&oauth_callback_confirmed=true");
                return;
            }
            Temporary found;
            if (!_temporary.TryGetValue(temporaryToken, out found) || found.Verifier == null || found.Verifier != ex.Query["oauth_verifier"])
            {
                ex.Text(401, "oauth_problem=permission_unknown");
                return;
            }
            _temporary.Remove(temporaryToken);
            // edam_expires here is DateTime.Ticks, where Evernote sends milliseconds since the
            // Unix epoch.
            ex.Text(200, "oauth_token=" + HttpUtility.UrlEncode(_server.Tokens.Issue("S=s1:U=" + UserId)) + "&oauth_token_secret=&edam_shard=s1&edam_userId=" + UserId
                + "&edam_expires=" + DateTime.UtcNow.AddYears(1).Ticks + "&edam_noteStoreUrl=" + HttpUtility.UrlEncode(_server.Url("www.evernote.com/shard/s1/notestore"))
                + "&edam_webApiUrlPrefix=" + HttpUtility.UrlEncode(_server.Url("www.evernote.com/shard/s1/")));
        }

        /// <summary>Approves at once and sends the browser to the callback with a verifier.</summary>
        void Authorize(Exchange ex)
        {
            Temporary found;
            if (!_temporary.TryGetValue(ex.Query["oauth_token"] ?? "", out found))
            {
                ex.Page("Evernote: the request has expired");
            }
            else if (_server.HoldSignIn)
            {
                ex.Page("Evernote Sign In");
            }
            else
            {
                found.Verifier = Guid.NewGuid().ToString("N").Substring(0, 10);
                ex.Redirect(found.Callback + "?oauth_token=" + ex.Query["oauth_token"] + "&oauth_verifier=" + found.Verifier);
            }
        }

        object Notebooks()
        {
            List<object> list = new List<object>();
            for (int i = 0; i < _notebooks.Length; i++)
            {
                list.Add(new { guid = "nb-" + (i + 1), name = _notebooks[i], defaultNotebook = i == 0 });
            }
            return list;
        }

        static object Refused()
        {
            return new { errorCode = "INVALID_AUTH", parameter = "authenticationToken" };
        }
    }
}
