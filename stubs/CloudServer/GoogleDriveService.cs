// Stand-in for Google's sign-in, token and revoke addresses and the Drive v2 API (see Server.cs):
// one user's folders and files in memory, trash included. The sign-in page shows the code in its
// title, as for an installed application. Written from the plug-in's requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace CloudServer
{
    public class GoogleDriveService : IService
    {
        class Item
        {
            public string Id, Title, Description = "", ParentId, MimeType = "application/octet-stream";
            public byte[] Data = new byte[0];
            public bool Trashed;
            public string Created = DateTime.UtcNow.ToString("o");
            public bool IsFolder { get { return MimeType == FolderType; } }
        }

        public const string FolderType = "application/vnd.google-apps.folder";
        public const string UserId = "g-user-1";
        public const string RootId = "0AROOT";
        public const long Quota = 16106127360;
        readonly Server _server;
        readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();
        readonly HashSet<string> _refreshTokens = new HashSet<string>();
        int _next;

        public GoogleDriveService(Server serverV)
        {
            _server = serverV;
            _items[RootId] = new Item { Id = RootId, Title = "My Drive", MimeType = FolderType };
            // something the user threw away earlier: it stays in the trash
            Add(new Item { Title = "old draft.txt", ParentId = RootId, Trashed = true, Data = new byte[100] });
        }

        public bool Handle(Exchange ex)
        {
            if (ex.Host == "accounts.google.com")
            {
                Accounts(ex);
                return true;
            }
            if (ex.Host != "www.googleapis.com")
            {
                return false;
            }
            string auth = ex.Header("Authorization") ?? "";
            if (!auth.StartsWith("Bearer ") || !_server.Tokens.IsValid(auth.Substring(7)))
            {
                ex.Json(Error(401, "Invalid Credentials"), 401);
                return true;
            }
            if (ex.Path == "oauth2/v1/userinfo")
                ex.Json(new { id = UserId, email = "drive.user@example.com", name = "Drive User", given_name = "Drive", family_name = "User", gender = "female" });
            else if (ex.Path == "drive/v2/about")
                ex.Json(new { kind = "drive#about", name = "Drive User", rootFolderId = RootId, quotaBytesTotal = Quota.ToString(),
                    quotaBytesUsed = Used(false).ToString(), quotaBytesUsedInTrash = Used(true).ToString() });
            else if (ex.Path.StartsWith("drive/v2/files"))
                Files(ex, ex.Path.Substring(14).TrimStart('/'));
            else if (ex.Path.StartsWith("upload/drive/v2/files"))
                Upload(ex, ex.Path.Substring(21).TrimStart('/'));
            else
                ex.Json(Error(404, "Not Found"), 404);
            return true;
        }

        void Accounts(Exchange ex)
        {
            if (ex.Path == "o/oauth2/auth")
            {
                ex.Page(_server.HoldSignIn ? "Sign in - Google Accounts" : "Success code=" + _server.Tokens.IssueCode("google"));
            }
            else if (ex.Path == "o/oauth2/token")
            {
                System.Collections.Specialized.NameValueCollection form = ex.Form;
                string refresh = null;
                if (form["grant_type"] == "authorization_code" && _server.Tokens.RedeemCode(form["code"]) != null)
                {
                    refresh = "1/" + Guid.NewGuid().ToString("N");
                    _refreshTokens.Add(refresh);
                }
                else if (form["grant_type"] != "refresh_token" || !_refreshTokens.Contains(form["refresh_token"] ?? ""))
                {
                    ex.Json(new { error = "invalid_grant" }, 400);
                    return;
                }
                Dictionary<string, object> reply = new Dictionary<string, object> {
                    { "access_token", _server.Tokens.Issue("ya29") }, { "expires_in", "3600" }, { "token_type", "Bearer" } };
                if (refresh != null) reply["refresh_token"] = refresh;
                ex.Json(reply);
            }
            else if (ex.Path == "o/oauth2/revoke")
            {
                _server.Tokens.Revoke(ex.Query["token"]);
                ex.Text(200, "");
            }
            else
            {
                ex.Page("Google Accounts");
            }
        }

        void Files(Exchange ex, string idV)
        {
            if (idV == "" && ex.Method == "POST")
            {
                Item item = Add(new Item());
                Update(item, ex.BodyText);
                ex.Json(Shape(item));
            }
            else if (idV == "")
            {
                // Only a q of the form 'ID' in parents is understood. With no q or any other
                // query, parentId becomes empty and only items with an empty parent id are listed.
                // Drive itself lists every file when q is missing.
                Match parent = Regex.Match(ex.Query["q"] ?? "", @"^'([^']*)' in parents$");
                string parentId = parent.Groups[1].Value == "root" ? RootId : parent.Groups[1].Value;
                ex.Json(new { kind = "drive#fileList", items = _items.Values.Where(i => i.ParentId == parentId).Select(Shape).ToArray() });
            }
            else if (!_items.ContainsKey(idV))
                ex.Json(Error(404, "File not found: " + idV), 404);
            else if (ex.Method == "DELETE")
            {
                Delete(idV);
                ex.Text(204, "");
            }
            else if (ex.Method == "PUT")
            {
                Update(_items[idV], ex.BodyText);
                ex.Json(Shape(_items[idV]));
            }
            else if (ex.Query["alt"] == "media")
                ex.Reply(200, "application/octet-stream", _items[idV].Data);
            else
                ex.Json(Shape(_items[idV]));
        }

        void Upload(Exchange ex, string idV)
        {
            if (idV != "" && _items.ContainsKey(idV))
            {
                _items[idV].Data = ex.FileBytes();
                ex.Json(Shape(_items[idV]));
                return;
            }
            List<KeyValuePair<string, byte[]>> parts = ex.Parts();
            if (idV != "" || parts.Count != 2)
            {
                ex.Json(Error(400, "Bad upload"), 400);
                return;
            }
            Item item = Add(new Item { Data = parts[1].Value });
            Update(item, Encoding.UTF8.GetString(parts[0].Value));
            ex.Json(Shape(item));
        }

        /// <summary>Takes title, description, mimeType and parents from the JSON metadata.</summary>
        void Update(Item itemV, string jsonV)
        {
            Dictionary<string, object> meta = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(jsonV);
            if (meta.ContainsKey("title")) itemV.Title = Convert.ToString(meta["title"]);
            if (meta.ContainsKey("description")) itemV.Description = Convert.ToString(meta["description"]);
            if (meta.ContainsKey("mimeType")) itemV.MimeType = Convert.ToString(meta["mimeType"]);
            if (meta.ContainsKey("parents"))
            {
                string parent = Convert.ToString(((Dictionary<string, object>)((System.Collections.ArrayList)meta["parents"])[0])["id"]);
                itemV.ParentId = parent == "root" ? RootId : parent;
            }
        }

        void Delete(string idV)
        {
            foreach (Item child in _items.Values.Where(i => i.ParentId == idV).ToList()) Delete(child.Id);
            _items.Remove(idV);
        }

        Item Add(Item itemV)
        {
            itemV.Id = "0B" + (++_next).ToString("D6");
            _items[itemV.Id] = itemV;
            return itemV;
        }

        long Used(bool trashedV)
        {
            return _items.Values.Where(i => i.Trashed == trashedV).Sum(i => (long)i.Data.Length);
        }

        Dictionary<string, object> Shape(Item itemV)
        {
            Dictionary<string, object> item = new Dictionary<string, object> {
                { "kind", "drive#file" }, { "id", itemV.Id }, { "title", itemV.Title }, { "description", itemV.Description },
                { "mimeType", itemV.MimeType }, { "createdDate", itemV.Created }, { "modifiedDate", itemV.Created },
                { "selfLink", _server.Url("www.googleapis.com/drive/v2/files/" + itemV.Id) },
                { "parents", itemV.ParentId == null ? new object[0] : new object[] { new { id = itemV.ParentId, isRoot = itemV.ParentId == RootId } } },
                { "labels", new { starred = "false", hidden = "false", trashed = itemV.Trashed ? "true" : "false", restricted = "false", viewed = "true" } } };
            if (!itemV.IsFolder)
            {
                item["fileSize"] = itemV.Data.Length.ToString();
                item["downloadUrl"] = _server.Url("www.googleapis.com/drive/v2/files/" + itemV.Id + "?alt=media");
            }
            return item;
        }

        static object Error(int codeV, string messageV)
        {
            return new { error = new { code = codeV, message = messageV } };
        }
    }
}
