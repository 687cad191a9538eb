// Stand-in for FaceBook's sign-in pages and graph API (see Server.cs): albums, photos, videos,
// friend lists and privacy of one user, in memory. Written from the plug-in's requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace CloudServer
{
    /// <summary>
    /// graph.facebook.com trades codes at oauth/access_token. Any other request needs an
    /// access_token that the shared Tokens store accepts, and Graph then routes it by its first
    /// path segment and edge. An unknown id that is neither me nor fql gets a 400 error. Albums,
    /// photos and videos sit in _items under ids counted up from 1001. Photos posted to me/photos
    /// go to an album named App Photos, made on first use. A POST to an existing item changes its
    /// name or description and returns its details.
    /// </summary>
    public class FaceBookService : IService
    {
        class Item
        {
            public string Id, Kind, Name, Description, AlbumId, Privacy = "SELF", Friends = "", Allow = "";
            public byte[] Data;
            public string Created = DateTime.UtcNow.ToString("s") + "+0000";
        }

        readonly Server _server;
        readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();
        readonly Dictionary<string, string> _friendLists = new Dictionary<string, string>
        {
            { "5001", "Close Friends" }, { "5002", "Family" }, { UserId + "_3", "Own list" }
        };
        int _next = 1000;
        public const string UserId = "100001";

        public FaceBookService(Server serverV)
        {
            _server = serverV;
        }

        public bool Handle(Exchange ex)
        {
            if (ex.Host == "www.facebook.com")
            {
                if (ex.Path == "dialog/oauth" && _server.HoldSignIn)
                {
                    ex.Page("Log in to Facebook");
                }
                else if (ex.Path == "dialog/oauth")
                {
                    // approves at once: the token (or a code) goes to the redirect address
                    string token = _server.Tokens.Issue("fb");
                    string redirect = ex.Query["redirect_uri"];
                    if (ex.Query["response_type"] == "code")
                        ex.Redirect(redirect + "?code=" + _server.Tokens.IssueCode(token));
                    else
                        ex.Redirect(redirect + "#access_token=" + token + "&expires_in=3600");
                }
                else if (ex.Path == "logout.php")
                {
                    _server.Tokens.Revoke(ex.Query["access_token"]);
                    if (string.IsNullOrEmpty(ex.Query["next"])) ex.Page("Logged out");
                    else ex.Redirect(ex.Query["next"]);
                }
                else
                {
                    ex.Page("Facebook");
                }
                return true;
            }
            if (ex.Host != "graph.facebook.com")
            {
                return false;
            }
            if (ex.Path == "oauth/access_token")
            {
                string token = _server.Tokens.RedeemCode(ex.Query["code"]);
                if (token == null) ex.Json(Server.Error("invalid code"), 400);
                else ex.Text(200, "access_token=" + token + "&expires=3600");
                return true;
            }
            if (!_server.Tokens.IsValid(ex.Query["access_token"]))
            {
                ex.Json(Server.Error("Invalid OAuth access token."), 401);
                return true;
            }
            Graph(ex);
            return true;
        }

        void Graph(Exchange ex)
        {
            string[] parts = ex.Path.Split('/');
            string id = parts[0];
            string edge = parts.Length > 1 ? parts[1] : "";
            if (id == "me" && edge == "")
                ex.Json(User());
            else if (id == "me" && edge == "albums" && ex.Method == "POST")
                ex.Json(new { id = CreateAlbum(ex.Query["name"], ex.Query["message"], ex.Query["privacy"]).Id });
            else if (id == "me" && edge == "albums")
                ex.Json(List(i => i.Kind == "album", Album));
            else if (id == "me" && edge == "photos" && ex.Method == "POST")
                ex.Json(AddPhoto(AppAlbum().Id, ex));
            else if (id == "me" && edge == "videos" && ex.Method == "POST")
                ex.Json(AddVideo(ex));
            else if (id == "me" && edge == "videos")
                ex.Json(List(i => i.Kind == "video", Video));
            else if (id == "me" && edge == "friendlists")
                ex.Json(new { data = _friendLists.Select(kv => new { id = kv.Key, name = kv.Value }).ToArray() });
            else if (id == "fql")
                ex.Json(PrivacyOf(ex.Query["q"]));
            else if (!_items.ContainsKey(id))
                ex.Json(Server.Error("Unsupported get request."), 400);
            else if (edge == "photos" && ex.Method == "POST")
                ex.Json(AddPhoto(id, ex));
            else if (edge == "photos")
                ex.Json(List(i => i.Kind == "photo" && i.AlbumId == id, Photo));
            else if (ex.Method == "DELETE")
                Delete(id, ex);
            else
            {
                Item item = _items[id];
                if (ex.Method == "POST" && ex.Query["name"] != null) item.Name = ex.Query["name"];
                if (ex.Method == "POST" && ex.Query["message"] != null) item.Description = ex.Query["message"];
                ex.Json(Detail(item));
            }
        }

        void Delete(string idV, Exchange ex)
        {
            foreach (Item child in _items.Values.Where(i => i.AlbumId == idV).ToList()) _items.Remove(child.Id);
            _items.Remove(idV);
            ex.Text(200, "");
        }

        Dictionary<string, object> User()
        {
            return new Dictionary<string, object> {
                { "id", UserId }, { "name", "Test User" }, { "first_name", "Test" }, { "last_name", "User" },
                { "gender", "female" }, { "locale", "en_US" }, { "link", _server.Url("www.facebook.com/" + UserId) } };
        }

        Item Add(Item itemV)
        {
            itemV.Id = (++_next).ToString();
            _items[itemV.Id] = itemV;
            return itemV;
        }

        Item CreateAlbum(string nameV, string descriptionV, string privacyJsonV)
        {
            Item album = Add(new Item { Kind = "album", Name = nameV, Description = descriptionV });
            if (!string.IsNullOrEmpty(privacyJsonV))
            {
                Dictionary<string, object> privacy = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(privacyJsonV);
                album.Privacy = (privacy.ContainsKey("value") ? privacy["value"] : "SELF").ToString();
                album.Friends = privacy.ContainsKey("friends") ? privacy["friends"].ToString() : "";
                album.Allow = privacy.ContainsKey("allow") ? privacy["allow"].ToString() : "";
            }
            return album;
        }

        /// <summary>Photos sent to me/photos go to the application's own album.</summary>
        Item AppAlbum()
        {
            return _items.Values.FirstOrDefault(i => i.Kind == "album" && i.Name == "App Photos")
                ?? CreateAlbum("App Photos", "", null);
        }

        object AddPhoto(string albumIdV, Exchange ex)
        {
            Item photo = Add(new Item { Kind = "photo", AlbumId = albumIdV, Name = ex.Query["message"], Data = ex.FileBytes() });
            return new { id = photo.Id, post_id = UserId + "_" + photo.Id };
        }

        object AddVideo(Exchange ex)
        {
            Item video = Add(new Item { Kind = "video", Name = ex.Query["title"], Description = ex.Query["description"], Data = ex.FileBytes() });
            return new { id = video.Id };
        }

        object List(Func<Item, bool> filterV, Func<Item, Dictionary<string, object>> shapeV)
        {
            return new { data = _items.Values.Where(filterV).Select(shapeV).ToArray() };
        }

        Dictionary<string, object> Detail(Item itemV)
        {
            return itemV.Kind == "album" ? Album(itemV) : itemV.Kind == "video" ? Video(itemV) : Photo(itemV);
        }

        Dictionary<string, object> Base(Item itemV)
        {
            return new Dictionary<string, object> {
                { "id", itemV.Id }, { "from", new { id = UserId, name = "Test User" } }, { "name", itemV.Name },
                { "created_time", itemV.Created }, { "updated_time", itemV.Created } };
        }

        Dictionary<string, object> Album(Item itemV)
        {
            Dictionary<string, object> album = Base(itemV);
            album["description"] = itemV.Description;
            album["link"] = _server.Url("www.facebook.com/album.php?id=" + itemV.Id);
            album["privacy"] = itemV.Privacy.ToLower();
            album["count"] = _items.Values.Count(i => i.AlbumId == itemV.Id).ToString();
            album["type"] = "normal";
            album["can_upload"] = "true";
            return album;
        }

        Dictionary<string, object> Photo(Item itemV)
        {
            Dictionary<string, object> photo = Base(itemV);
            photo["link"] = _server.Url("www.facebook.com/photo.php?fbid=" + itemV.Id);
            return photo;
        }

        Dictionary<string, object> Video(Item itemV)
        {
            Dictionary<string, object> video = Base(itemV);
            video["description"] = itemV.Description;
            video["embed_html"] = "<iframe src=\"" + _server.Url("www.facebook.com/video/embed?video_id=" + itemV.Id) + "\"></iframe>";
            return video;
        }

        /// <summary>The answer to "SELECT value, description, allow FROM privacy WHERE id=..."</summary>
        object PrivacyOf(string queryV)
        {
            // Only the id after "FROM privacy WHERE id=" is read. The SELECT list is ignored and
            // all four columns come back, whereas real FQL returns just the selected ones.
            Match match = Regex.Match(queryV ?? "", @"FROM privacy WHERE id=(\w+)");
            Item item;
            if (!match.Success || !_items.TryGetValue(match.Groups[1].Value, out item))
            {
                return new { data = new object[0] };
            }
            string[] allowed = item.Allow.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            string description = string.Join(",", allowed.Select(a => _friendLists.ContainsKey(a) ? _friendLists[a] : a));
            return new { data = new[] { new { value = item.Privacy, description = description, allow = item.Allow, friends = item.Friends } } };
        }
    }
}
