// Stand-in for SkyDrive's sign-in (code flow), token and logout addresses and its v5.0 API (see
// Server.cs): one user's folders and files in memory, plus items shared with that user. Written
// from the plug-in's requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;

namespace CloudServer
{
    public class SkyDriveService : IService
    {
        class Item
        {
            public string Id, Name, Description = "", ParentId, Type;
            public byte[] Data = new byte[0];
            public bool Shared;
            public string Created = DateTime.UtcNow.ToString("s") + "+0000";
            public bool IsFolder { get { return Type == "folder" || Type == "album"; } }
        }

        public const string UserId = "sky-user-1";
        public const string RootId = "folder.root";
        public const long Quota = 5368709120;
        readonly Server _server;
        readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();
        readonly Dictionary<string, string> _refreshTokens = new Dictionary<string, string>();
        int _next;

        public SkyDriveService(Server serverV)
        {
            _server = serverV;
            Add(new Item { Id = RootId, Name = "SkyDrive", Type = "folder" });
            // what another user shares with this one
            Item shared = Add(new Item { Name = "Team", Type = "folder", ParentId = "folder.other", Shared = true });
            Add(new Item { Name = "plan.txt", Type = "file", ParentId = "folder.other", Shared = true, Data = new byte[] { 1, 2, 3 } });
            Add(new Item { Name = "notes.txt", Type = "file", ParentId = shared.Id, Data = new byte[] { 4 } });
        }

        public bool Handle(Exchange ex)
        {
            if (ex.Host == "www.redirect.example")
            {
                ex.Page("Redirect");
                return true;
            }
            if (ex.Host == "login.live.com")
            {
                SignIn(ex);
                return true;
            }
            if (ex.Host != "apis.live.net" || !ex.Path.StartsWith("v5.0/"))
            {
                return false;
            }
            string auth = ex.Header("Authorization") ?? "";
            string token = ex.Query["access_token"] ?? (auth.StartsWith("Bearer ") ? auth.Substring(7) : null);
            if (!_server.Tokens.IsValid(token))
            {
                ex.Json(Error("request_token_expired", "The access token isn't valid."), 401);
                return true;
            }
            Api(ex, ex.Path.Substring(5).Replace("me/skydrive", RootId));
            return true;
        }

        void SignIn(Exchange ex)
        {
            if (ex.Path == "oauth20_authorize.srf")
            {
                // Without HoldSignIn the authorize page redirects with only ?code= appended to
                // redirect_uri and drops any state parameter. An OAuth 2.0 server must send state
                // back whenever the request carried one.
                if (_server.HoldSignIn) ex.Page("Sign in to your Microsoft account");
                else ex.Redirect(ex.Query["redirect_uri"] + "?code=" + _server.Tokens.IssueCode("sky"));
            }
            else if (ex.Path == "oauth20_token.srf")
            {
                System.Collections.Specialized.NameValueCollection form = ex.Form;
                // The code grant here checks only that the code is known and unexpired, and
                // ignores client_id, client_secret and redirect_uri. An OAuth 2.0 token endpoint
                // checks that the code was issued to that client and that redirect_uri matches the
                // one in the authorization request.
                bool granted = form["grant_type"] == "authorization_code"
                    ? _server.Tokens.RedeemCode(form["code"]) != null
                    : form["grant_type"] == "refresh_token" && form["refresh_token"] != null && _refreshTokens.Remove(form["refresh_token"]);
                if (!granted)
                {
                    ex.Json(Error("invalid_grant", "The grant is not valid."), 400);
                    return;
                }
                string refresh = "refresh-" + Guid.NewGuid().ToString("N");
                _refreshTokens[refresh] = UserId;
                ex.Json(new { access_token = _server.Tokens.Issue("sky"), refresh_token = refresh, expires_in = "3600", scope = "wl.basic wl.skydrive", token_type = "bearer" });
            }
            else if (ex.Path == "oauth20_logout.srf")
            {
                ex.Redirect(ex.Query["redirect_uri"]);
            }
            else
            {
                ex.Page("Microsoft account");
            }
        }

        void Api(Exchange ex, string pathV)
        {
            string[] parts = pathV.Split('/');
            string id = parts[0];
            string edge = parts.Length > 1 ? parts[1] : "";
            if (id == "me" && edge == "")
            {
                ex.Json(new { id = UserId, name = "Sky User", first_name = "Sky", last_name = "User", gender = "male", locale = "en_US",
                    link = _server.Url("profile.live.com/" + UserId), updated_time = DateTime.UtcNow.ToString("s") + "+0000" });
            }
            else if (id == RootId && edge == "shared")
            {
                ex.Json(Listing(_items.Values.Where(i => i.Shared), ex.Query["filter"]));
            }
            else if (!_items.ContainsKey(id))
            {
                ex.Json(Error("resource_not_found", "The resource could not be found."), 404);
            }
            else if (edge == "quota")
            {
                ex.Json(new { quota = Quota.ToString(), available = (Quota - _items.Values.Sum(i => (long)i.Data.Length)).ToString() });
            }
            else if (edge == "files" && ex.Method == "POST")
            {
                Item file = Add(new Item { Name = UploadName(ex), Type = "file", ParentId = id, Data = ex.FileBytes() });
                ex.Json(Shape(file), 201);
            }
            else if (edge == "files")
            {
                ex.Json(Listing(_items.Values.Where(i => i.ParentId == id), ex.Query["filter"]));
            }
            else if (edge == "content" && ex.Method == "PUT")
            {
                _items[id].Data = ex.FileBytes();
                ex.Json(Shape(_items[id]));
            }
            else if (edge == "content")
            {
                ex.Reply(200, "application/octet-stream", _items[id].Data);
            }
            else if (ex.Method == "POST" || ex.Method == "PUT")
            {
                Dictionary<string, object> body = null;
                try { body = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(ex.BodyText); } catch (Exception) { }
                string name = body != null && body.ContainsKey("name") ? Convert.ToString(body["name"]) : "";
                if (string.IsNullOrEmpty(name))
                {
                    ex.Json(Error("request_body_invalid", "The name is missing or the body is not JSON."), 400);
                    return;
                }
                Item item = ex.Method == "POST" ? Add(new Item { Type = "folder", ParentId = id }) : _items[id];
                item.Name = name;
                item.Description = Convert.ToString(body.ContainsKey("description") ? body["description"] : "");
                ex.Json(Shape(item), ex.Method == "POST" ? 201 : 200);
            }
            else if (ex.Method == "DELETE")
            {
                Delete(id);
                ex.Text(200, "");
            }
            else
            {
                ex.Json(Shape(_items[id]));
            }
        }

        /// <summary>The file name of a multipart upload, from its Content-Disposition.</summary>
        static string UploadName(Exchange ex)
        {
            string body = System.Text.Encoding.UTF8.GetString(ex.Body, 0, Math.Min(ex.Body.Length, 4096));
            int start = body.IndexOf("filename=\"");
            return start < 0 ? "upload" : body.Substring(start + 10, body.IndexOf('"', start + 10) - start - 10);
        }

        void Delete(string idV)
        {
            foreach (Item child in _items.Values.Where(i => i.ParentId == idV).ToList()) Delete(child.Id);
            _items.Remove(idV);
        }

        Item Add(Item itemV)
        {
            if (itemV.Id == null) itemV.Id = (itemV.IsFolder ? "folder." : "file.") + (++_next);
            _items[itemV.Id] = itemV;
            return itemV;
        }

        object Listing(IEnumerable<Item> itemsV, string filterV)
        {
            if (filterV == "folders,albums") itemsV = itemsV.Where(i => i.IsFolder);
            return new { data = itemsV.Select(Shape).ToArray() };
        }

        Dictionary<string, object> Shape(Item itemV)
        {
            Dictionary<string, object> item = new Dictionary<string, object> {
                { "id", itemV.Id }, { "from", new { id = UserId, name = "Sky User" } }, { "name", itemV.Name },
                { "description", itemV.Description }, { "parent_id", itemV.ParentId }, { "type", itemV.Type },
                { "link", _server.Url("skydrive.live.com/redir?resid=" + itemV.Id) },
                { "upload_location", _server.Url("apis.live.net/v5.0/" + itemV.Id + "/files/") },
                { "created_time", itemV.Created }, { "updated_time", itemV.Created } };
            if (itemV.IsFolder)
            {
                item["count"] = _items.Values.Count(i => i.ParentId == itemV.Id).ToString();
            }
            else
            {
                item["size"] = itemV.Data.Length.ToString();
                item["source"] = _server.Url("apis.live.net/v5.0/" + itemV.Id + "/content");
            }
            return item;
        }

        static object Error(string codeV, string messageV)
        {
            return new { error = new { code = codeV, message = messageV } };
        }
    }
}
