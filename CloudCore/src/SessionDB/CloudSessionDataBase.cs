/*
 * Holds the credentials of one cloud connection (app key and secret, token, token secret, refresh
 * token, scope) plus free-form string parameters, and converts them to and from a URL-encoded
 * string. ToString writes the fixed fields, then the extra parameters, as "name=value" pairs
 * joined by '&'. The string overload of InitCloudSessionDataBase parses such text with
 * GetSessionDBParameters and pulls out AppKey, AppSecret and Scope. It then hands the rest to the
 * dictionary overload, which routes Token, TokenSecret and Code to fields and everything else to
 * the parameter table. UpdateCloudSessionDataBase merges another instance into this one. Cancel,
 * Result and ErrCode are plain flags, and of them only Result is set here, by a successful parse.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using CloudCore;

namespace CloudCore.SessionDB
{
    /// <summary>
    /// 云连接会话数据库
    /// </summary>
    public class CloudSessionDataBase
    {
        /// <summary>
        /// 会话信息数据库:通用参数
        /// </summary>
        private Dictionary<string, string> _sDb = new Dictionary<string, string>();

        /// <summary>
        /// 应用主键
        /// </summary>
        private string _appKey = "";

        /// <summary>
        /// 应用密钥
        /// </summary>
        private string _appSecret = "";

        /// <summary>
        /// 云连接授权范围
        /// </summary>
        private string _scope = "";

        /// <summary>
        /// 令牌
        /// </summary>
        private string _token = "";

        /// <summary>
        /// 令牌密钥
        /// </summary>
        private string _tokenSecret = "";

        /// <summary>
        /// 刷新令牌
        /// </summary>
        private string _refreshToken = "";

        /// <summary>
        /// 是否取消
        /// </summary>
        private bool _cancel;

        /// <summary>
        /// 解析结果
        /// </summary>
        private bool _result;

        /// <summary>
        /// 错误代码
        /// </summary>
        private CloudException.CloudErrorCode _errCode;

        #region 属性

        /// <summary>
        /// 应用主键
        /// </summary>
        public string AppKey
        {
            get { return this._appKey; }
            set { this._appKey = value; }
        }

        /// <summary>
        /// 应用密钥
        /// </summary>
        public string AppSecret
        {
            get { return this._appSecret; }
            set { this._appSecret = value; }
        }

        /// <summary>
        /// 授权范围
        /// </summary>
        public string Scope
        {
            get { return this._scope; }
            set { this._scope = value; }
        }

        /// <summary>
        /// 令牌
        /// </summary>
        public string Token
        {
            get { return this._token; }
            set { this._token = value; }
        }

        /// <summary>
        /// 令牌密钥
        /// </summary>
        public string TokenSecret
        {
            get { return this._tokenSecret; }
            set { this._tokenSecret = value; }
        }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public string RefreshToken
        {
            get { return this._refreshToken; }
            set { this._refreshToken = value; }
        }

        /// <summary>
        /// 是否取消
        /// </summary>
        public bool Cancel
        {
            get { return this._cancel; }
            set { this._cancel = value; }
        }

        /// <summary>
        /// 解析结果
        /// </summary>
        public bool Result
        {
            get { return this._result; }
            set { this._result = value; }
        }

        /// <summary>
        /// 会话信息数据库:通用参数
        /// </summary>
        public Dictionary<string, string> SDb
        {
            // Returns the live dictionary, not a copy, so edits made through it show up in
            // ToString, GetParameter and merges.
            get { return this._sDb; }
            set { this._sDb = value; }
        }

        /// <summary>
        /// 错误代码
        /// </summary>
        public CloudException.CloudErrorCode ErrCode
        {
            get { return this._errCode; }
            set { this._errCode = value; }
        }

        #endregion

        #region 会话信息数据库:通用参数 操作

        /// <summary>
        /// 添加参数
        /// </summary>
        /// <param name="key">参数名</param>
        /// <param name="value">参数值</param>
        public void AddParameter(string key, string value)
        {
            // Upsert: an existing key is overwritten instead of letting Add throw on the
            // duplicate.
            if (this._sDb.ContainsKey(key))
            {
                this._sDb[key] = value;
            }
            else
            {
                this._sDb.Add(key, value);
            }
        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="key">参数名</param>
        /// <returns>参数值</returns>
        public string GetParameter(string key)
        {
            // A missing key returns an empty string, never null.
            string value = "";
            if (this._sDb.ContainsKey(key))
            {
                value = this._sDb[key];
            }

            return value;
        }

        #endregion

        /// <summary>
        /// 将对象解析成字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Fixed fields always come first, in the order AppKey, AppSecret, Token, TokenSecret,
            // Code, Scope, for example
            // "AppKey=k&AppSecret=s&Token=t&TokenSecret=&Code=&Scope=&x=1".
            StringBuilder sbForStreamWriter = new StringBuilder();
            // Each name and value is URL-encoded, so '&' or '=' inside a value (a secret "a&b"
            // becomes "a%26b") cannot break the split when the string is parsed. A null field
            // comes out as an empty value.
            sbForStreamWriter.AppendFormat("{0}={1}&", "AppKey", HttpUtility.UrlEncode(this._appKey));
            sbForStreamWriter.AppendFormat("{0}={1}&", "AppSecret", HttpUtility.UrlEncode(this._appSecret));
            sbForStreamWriter.AppendFormat("{0}={1}&", "Token", HttpUtility.UrlEncode(this._token));
            sbForStreamWriter.AppendFormat("{0}={1}&", "TokenSecret", HttpUtility.UrlEncode(this._tokenSecret));
            // The refresh token is written under the name "Code"; the string overload of
            // InitCloudSessionDataBase passes "Code" as the code name, so the value returns to
            // RefreshToken when parsed.
            sbForStreamWriter.AppendFormat("{0}={1}&", "Code", HttpUtility.UrlEncode(this._refreshToken));
            sbForStreamWriter.AppendFormat("{0}={1}&", "Scope", HttpUtility.UrlEncode(this._scope));

            if (this._sDb != null && this._sDb.Count > 0)
            {
                foreach (KeyValuePair<string, string> kv in this._sDb)
                {
                    // Extra parameters follow the fixed ones. A parameter whose name equals a
                    // fixed name such as "Token" appears twice, and parsing that string then
                    // throws on the duplicate key.
                    sbForStreamWriter.AppendFormat("{0}={1}&", HttpUtility.UrlEncode(kv.Key), HttpUtility.UrlEncode(kv.Value));
                }
            }

            // At least the six fixed pairs were appended, so there is always a trailing '&' to
            // drop.
            sbForStreamWriter.Length -= 1;  // 去除最后的“&”符号
            return sbForStreamWriter.ToString();
        }

        /// <summary>
        /// 更新云会话数据库信息
        /// </summary>
        /// <param name="sessionDbV">更新的数据</param>
        public void UpdateCloudSessionDataBase(CloudSessionDataBase sessionDbV)
        {
            // A null argument changes nothing. Fixed fields are overwritten only by non-empty
            // values, so an update carrying only a new token keeps the stored key and secret.
            // Cancel, Result and ErrCode are not merged.
            if (sessionDbV != null)
            {
                this._appKey = string.IsNullOrEmpty(sessionDbV.AppKey) ? this._appKey : sessionDbV.AppKey;
                this._appSecret = string.IsNullOrEmpty(sessionDbV.AppSecret) ? this._appSecret : sessionDbV.AppSecret;
                this._token = string.IsNullOrEmpty(sessionDbV.Token) ? this._token : sessionDbV.Token;
                this._tokenSecret = string.IsNullOrEmpty(sessionDbV.TokenSecret) ? this._tokenSecret : sessionDbV.TokenSecret;
                this._scope = string.IsNullOrEmpty(sessionDbV.Scope) ? this._scope : sessionDbV.Scope;
                this._refreshToken = string.IsNullOrEmpty(sessionDbV.RefreshToken) ? this._refreshToken : sessionDbV.RefreshToken;

                // Parameters are merged through AddParameter; pairs with an empty name or value
                // are skipped, so this cannot clear an entry, and entries absent from the update
                // are kept.
                if (sessionDbV.SDb != null && sessionDbV.SDb.Count > 0)
                {
                    foreach (KeyValuePair<string, string> kv in sessionDbV.SDb)
                    {
                        if (!string.IsNullOrEmpty(kv.Key) && !string.IsNullOrEmpty(kv.Value))
                        {
                            AddParameter(kv.Key, kv.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化子云会话数据库信息
        /// </summary>
        /// <param name="urlParameterV">给定初始数据</param>
        /// <param name="tokenNameV">主token键名称</param>        
        /// <returns>子对象</returns>
        public static CloudSessionDataBase InitCloudSessionDataBase(Dictionary<string, string> urlParameterV, string tokenNameV)
        {
            // These shorter overloads pass null for the unused names. key.Equals(null) is false,
            // so every key other than the token name goes to the parameter table.
            return InitCloudSessionDataBase(urlParameterV, tokenNameV, null);
        }

        /// <summary>
        /// 初始化子云会话数据库信息
        /// </summary>
        /// <param name="urlParameterV">给定初始数据</param>
        /// <param name="tokenNameV">主token键名称</param>
        /// <param name="tokenSecretV">副token键名称</param>
        /// <returns>子对象</returns>
        public static CloudSessionDataBase InitCloudSessionDataBase(Dictionary<string, string> urlParameterV, string tokenNameV, string tokenSecretV)
        {
            return InitCloudSessionDataBase(urlParameterV, tokenNameV, tokenSecretV, null);
        }

        /// <summary>
        /// 初始化子云会话数据库信息
        /// </summary>
        /// <param name="urlParameterV">给定初始数据</param>
        /// <param name="tokenNameV">主token键名称</param>
        /// <param name="tokenSecretV">副token键名称</param>
        /// <returns>子对象</returns>
        public static CloudSessionDataBase InitCloudSessionDataBase(Dictionary<string, string> urlParameterV, string tokenNameV, string tokenSecretV, string codeV)
        {
            // A null or empty dictionary yields null, not an empty object.
            CloudSessionDataBase rsCSDB = null;
            if (urlParameterV != null && urlParameterV.Count > 0)
            {
                rsCSDB = new CloudSessionDataBase();
                foreach (string key in urlParameterV.Keys)
                {
                    // Names are checked in the order token, secret, code, so if two of them are
                    // equal the first one wins. Example: token name "t" with {t:"1", x:"2"} gives
                    // Token "1" and parameters {x:"2"}. AppKey, AppSecret and Scope are never set
                    // by this overload.
                    if (key.Equals(tokenNameV))
                    {
                        rsCSDB.Token = urlParameterV[key];
                    }
                    else if (key.Equals(tokenSecretV))
                    {
                        rsCSDB.TokenSecret = urlParameterV[key];
                    }
                    else if (key.Equals(codeV))
                    {
                        // key equals codeV here, so indexing with codeV reads the same entry.
                        rsCSDB.RefreshToken = urlParameterV[codeV];
                    }
                    else
                    {
                        rsCSDB.AddParameter(key, urlParameterV[key]);
                    }
                }
            }

            return rsCSDB;
        }

        /// <summary>
        /// 根据云会话数据库信息初始化子云会话数据库信息
        /// </summary>
        /// <param name="cloudSessionDBString">给定初始云会话数据库信息：如 “AppKey=6&AppSecret=a6...”</param>
        /// <returns>子对象</returns>
        public static CloudSessionDataBase InitCloudSessionDataBase(string cloudSessionDBString)
        {
            CloudSessionDataBase rsCSDB = null;
            string appKeyV = "";
            string appSecretV = "";
            string scopeV = "";

            Dictionary<string, string> dicOfSDB = GetSessionDBParameters(cloudSessionDBString);
            if (dicOfSDB != null)
            {
                // AppKey, AppSecret and Scope are removed before the dictionary is passed on, so
                // they end up in fields and not in the parameter table.
                if (dicOfSDB.ContainsKey("AppKey"))
                {
                    appKeyV = dicOfSDB["AppKey"];
                    dicOfSDB.Remove("AppKey");
                }

                if (dicOfSDB.ContainsKey("AppSecret"))
                {
                    appSecretV = dicOfSDB["AppSecret"];
                    dicOfSDB.Remove("AppSecret");
                }

                if (dicOfSDB.ContainsKey("Scope"))
                {
                    scopeV = dicOfSDB["Scope"];
                    dicOfSDB.Remove("Scope");
                }

                // If the text held only AppKey, AppSecret or Scope, the dictionary is empty after
                // the removals and the overload returns null. For example "AppKey=6&Scope=r" gives
                // a null result overall.
                rsCSDB = InitCloudSessionDataBase(dicOfSDB, "Token", "TokenSecret", "Code");
                if (rsCSDB != null)
                {
                    rsCSDB.AppKey = appKeyV;
                    rsCSDB.AppSecret = appSecretV;
                    rsCSDB.Scope = scopeV;
                    // Result marks a successful parse; empty or unusable input returns null rather
                    // than an object with Result false.
                    rsCSDB.Result = true;
                }
            }

            return rsCSDB;
        }

        /// <summary>
        /// 解析sessionDB，并以通用参数_sDb形式存在
        /// </summary>
        /// <param name="cloudSessionDBString">sessionDB的字符串形式</param>
        /// <returns>通用参数_sDb</returns>
        public static Dictionary<string, string> GetSessionDBParameters(string cloudSessionDBString)
        {
            // Splits on '&', dropping empty pieces, then splits each piece at its first '='. Null
            // or empty text, or text made only of '&', returns null. Example: "a=1&b&=c" gives
            // {a:"1", b:"", "=c":""}. A piece without '=', or one starting with '=', becomes a key
            // with an empty value.
            Dictionary<string, string> dic = null;
            if (!string.IsNullOrEmpty(cloudSessionDBString))
            {
                string[] tempArray = cloudSessionDBString.Split(new string[] { "&" }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < tempArray.Length; i++)
                {
                    if (dic == null)
                    {
                        dic = new Dictionary<string, string>();
                    }

                    int aIndex = tempArray[i].IndexOf("=");
                    string key = "";
                    string value = "";
                    if (aIndex > 0)
                    {
                        key = tempArray[i].Substring(0, aIndex);
                        // Everything after the first '=' is the value, so "k=a=b" gives the value
                        // "a=b".
                        value = tempArray[i].Substring(aIndex + 1);
                    }
                    else
                    {
                        key = tempArray[i];
                    }

                    // Names and values are decoded only after splitting, so encoded '&' and '='
                    // survive. Two pieces that decode to the same name make Add throw
                    // ArgumentException, which is not caught here.
                    dic.Add(HttpUtility.UrlDecode(key), HttpUtility.UrlDecode(value));
                }
            }

            return dic;
        }
    }
}
