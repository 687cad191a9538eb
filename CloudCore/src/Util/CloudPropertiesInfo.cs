/*
 * Reads and writes INI-style files: "[name]" lines open sections, "key=value" lines fill them, and
 * lines before any header go to the section named by DefaultParaTitle. Everything is held in
 * memory as a dictionary of sections, each a dictionary of string keys to values. Load parses the
 * file, the add, set, get and remove methods work on the in-memory copy, and only Save writes it
 * out. Save replaces the file with that copy. Load swallows errors and leaves whatever it parsed
 * before the failure; Save logs its errors and rethrows them.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CloudCore.Util
{
    /// <summary>
    /// .Properties Propertie格式文件操作
    /// </summary>
    public class CloudPropertiesInfo
    {
        /// <summary>
        /// 字典属性文件中的 数据属性
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _properties
            = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// 字典属性文件
        /// </summary>
        private string _filePath = "";
        /// <summary>
        /// 默认字典属性文件名
        /// </summary>
        private string _defaultParaTitle = "DefaultTitle";

        #region 构造
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public CloudPropertiesInfo()
        {
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public CloudPropertiesInfo(string filePath)
        {
            // Only stores the path; nothing is read until Load() or Save() is called.
            this._filePath = filePath;
        }

        /// <summary>
        /// 打开并加载指定文件路径中的内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns></returns>
        public static CloudPropertiesInfo OpenRead(string filePath)
        {
            // Always returns a new object. A missing or unreadable file is logged inside Load and
            // leaves the store empty, so callers get an empty store rather than null or an
            // exception.
            CloudPropertiesInfo connProp = new CloudPropertiesInfo();
            connProp.Load(filePath);   //重新加载数据
            return connProp;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 默认字典属性文件名（如不设置，默认为 DefaultTitle）
        /// </summary>
        public string DefaultParaTitle
        {
            // Default-section methods resolve this name on each call, so changing it redirects
            // them to another section. Entries already loaded stay under the name in effect when
            // Load ran.
            get { return _defaultParaTitle; }
            set { _defaultParaTitle = value; }
        }

        #endregion

        #region 基础操作

        /// <summary>
        /// 加载 Properties文件中的内容
        /// </summary>
        public void Load()
        {
            Load(this._filePath);
        }

        /// <summary>
        /// 加载 Properties文件中的内容
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void Load(string filePath)
        {
            // The path is recorded before the empty check, so a later Save() with no argument
            // writes back to the file just read.
            this._filePath = filePath;
            if (string.IsNullOrEmpty(this._filePath))
            {
                return;
            }

            // Clear also empties the inner dictionaries, so section dictionaries handed out by
            // earlier calls become empty after a reload.
            Clear();

            StreamReader streamReader = null;
            try
            {
                streamReader = new StreamReader(filePath); //将以流的形式加载本地文件
                String lineText = streamReader.ReadLine(); //每次从流中读取一行字符串
                String paratitle = "";
                Dictionary<string, string> subPro = null;
                while (lineText != null)
                {
                    lineText = RemoveAnnotation(lineText);  //去掉行中“#”和“;”之后的注释。
                    if (!string.IsNullOrEmpty(lineText))
                    {
                        if (lineText.StartsWith("[") && lineText.EndsWith("]"))
                        {
                            // The previous section is stored only when the next header appears. An
                            // empty "[a]" followed by "[b]" is still stored, as an empty section.
                            // A repeated section name makes Add throw; the catch below stops
                            // loading, keeping the sections stored so far and losing the current
                            // one.
                            if (subPro != null)
                            {
                                _properties.Add(paratitle, subPro);
                                paratitle = "";
                            }

                            int start = lineText.IndexOf('[');
                            int end = lineText.LastIndexOf(']');
                            // Example: "[users]" gives start 0 and end 6, so Substring(1, 5) is
                            // "users".
                            paratitle = lineText.Substring(start + 1, end - start - 1);
                            subPro = new Dictionary<string, string>();
                        }
                        else
                        {
                            // Lines with no '=', or with '=' first, are skipped without error.
                            int index = lineText.IndexOf('='); //找到第一个“=”的索引
                            if (index > 0) //如果等于-1则代表着没有找到，属性文件不会以等号开头；
                            {
                                // Pairs before any header open a section under the default title.
                                // It is stored when the first header or the end of the file is
                                // reached, and a later header with the same name then throws on
                                // the duplicate.
                                if (subPro == null)
                                {
                                    subPro = new Dictionary<string, string>();
                                    paratitle = _defaultParaTitle;
                                }

                                // Example: "name = a=b" splits at index 5, giving key "name" and
                                // value "a=b".
                                String key = lineText.Substring(0, index).Trim(); //用等号将字符串分开，左边是键，右边是值
                                String value = string.Empty;
                                // "key=" yields an empty string, not null.
                                if (index + 1 < lineText.Length)
                                {
                                    value = lineText.Substring(index + 1).Trim();
                                }
                                // A repeated key within a section makes Add throw, which stops
                                // loading as described for repeated sections.
                                subPro.Add(key, value);   //将内容添加到字典属性中
                            }
                        }
                    }

                    lineText = streamReader.ReadLine();  //读下一行
                }

                // The last section has no following header, so it is stored here once the file
                // ends.
                if (subPro != null)
                {
                    _properties.Add(paratitle, subPro);
                }
            }
            catch (Exception e)
            {
                // Every load error is only written to the console; the store keeps what was parsed
                // up to that point.
                Console.WriteLine(e.Message);
            }
            finally
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
            }
        }

        /// <summary>
        /// 将字典属性文件中的数据保存到指定的文件中
        /// </summary>
        public void Save()
        {
            Save(this._filePath);
        }

        /// <summary>
        /// 将字典属性文件中的数据保存到指定的文件中
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public void Save(string filePath)
        {
            // Saving to a new path also makes it the path used by later Load() and Save() calls.
            this._filePath = filePath;
            if (string.IsNullOrEmpty(this._filePath))
            {
                return;
            }

            StreamWriter streamWriter = null;
            try
            {
                // This constructor creates or truncates the file, so its old content, comments
                // included, is replaced by the in-memory copy.
                streamWriter = new StreamWriter(filePath); //以流的形式打开文件，通过流文件存放到本地磁盘
                foreach (KeyValuePair<string, Dictionary<string, string>> keyValue in _properties) //从字典属性中循环遍历数据添加到流文件中
                {
                    // Every section gets a header, including the default one written as
                    // "[DefaultTitle]"; on reload that header maps back to the same section as
                    // long as DefaultParaTitle is unchanged.
                    string line = "[" + keyValue.Key + "]";
                    streamWriter.WriteLine(line);

                    foreach (KeyValuePair<string, string> kv in keyValue.Value)
                    {
                        line = "";
                        // A null value is written as "key=", which reloads as an empty string.
                        if (kv.Value == null)
                        {
                            line = kv.Key + "=";
                        }
                        else
                        {
                            // Values are written as they are. A value containing " #" or " ;" is
                            // cut there on reload, and surrounding spaces are trimmed: "x #y"
                            // comes back as "x".
                            line = kv.Key + "=" + kv.Value;
                        }

                        streamWriter.WriteLine(line);
                    }
                }                
            }
            catch (Exception e)
            {
                // A write failure is logged and rethrown, so the caller knows the file may be
                // left partly written.
                Console.WriteLine(e.Message);
                throw;
            }
            finally
            {
                if (streamWriter != null)
                {
                    try
                    {
                        // Errors while closing are only logged, so they do not hide an exception
                        // already being rethrown.
                        streamWriter.Close();
                    }
                    catch (Exception e2)
                    {
                        Console.WriteLine(e2.Message);
                    }
                    finally
                    {
                        streamWriter = null;
                    }
                }
            }
        }

        #endregion

        #region 属性操作

        /// <summary>
        /// 获取字典属性文件中的所有数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Dictionary<string, string>> GetAllProperties()
        {
            // Returns the live dictionary, so changes the caller makes to it are saved by the next
            // Save.
            return _properties;
        }

        /// <summary>
        /// 获取字典属性文件中，默认分类下的所有子属性数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllDefaultSubProperties()
        {
            return GetAllSubProperties(_defaultParaTitle);
        }

        /// <summary>
        /// 获取字典属性文件中，指定分类下的所有子属性数据
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetAllSubProperties(string paraTitle)
        {
            // Returns null when the section is missing, otherwise the live section dictionary.
            Dictionary<string, string> res = null;

            if (_properties != null && _properties.Count > 0)
            {
                if (_properties.ContainsKey(paraTitle))
                {
                    res = _properties[paraTitle];
                }
            }

            return res;
        }

        /// <summary>
        /// 获取字典属性文件中，默认分类下的指定key的数值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetDefaultPropertiesValue(string key)
        {
            return GetPropertiesValue(_defaultParaTitle, key);
        }

        /// <summary>
        /// 获取字典属性文件中，指定分类下的指定key的数值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetPropertiesValue(string paraTitle, string key)
        {
            Dictionary<string, string> subProper = GetAllSubProperties(paraTitle);
            // Null means the key is absent; a key stored as "key=" returns an empty string.
            string res = null;
            if (subProper != null && subProper.Count > 0)
            {
                if (subProper.ContainsKey(key))
                {
                    res = subProper[key];
                }
            }

            return res;
        }

        /// <summary>
        /// 设置字典属性文件中的所有数据
        /// </summary>
        /// <param name="properties"></param>
        public void SetAllProperties(Dictionary<string, Dictionary<string, string>> properties)
        {
            // The caller's dictionary becomes the store itself, with no copy made.
            _properties = properties;
        }

        /// <summary>
        /// 设置字典属性文件中，默认分类下的所有子属性数据
        /// </summary>
        /// <param name="subProperties"></param>
        public void SetAllDefaultSubProperties(Dictionary<string, string> subProperties)
        {
            SetAllSubProperties(_defaultParaTitle, subProperties);
        }

        /// <summary>
        /// 设置字典属性文件中，指定分类下的所有子属性数据
        /// </summary>
        /// <param name="subProperties"></param>
        public void SetAllSubProperties(string paraTitle, Dictionary<string, string> subProperties)
        {
            // Replaces the whole section or adds it; nothing happens if the store was set to null.
            if (_properties != null)
            {
                if (_properties.ContainsKey(paraTitle))
                {
                    _properties[paraTitle] = subProperties;
                }
                else
                {
                    _properties.Add(paraTitle, subProperties);
                }
            }
        }

        /// <summary>
        /// 在字典属性文件中，默认分类下添加key和对应的第一个value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddDefaultPropertiesValue(string key, string value)
        {
            AddPropertiesValue(_defaultParaTitle, key, value);
        }

        /// <summary>
        /// 在字典属性文件中，指定分类下添加key和对应的第一个value
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void AddPropertiesValue(string paraTitle, string key, string value)
        {
            // Creates the section when it is missing, then overwrites or adds the key.
            Dictionary<string, string> subProper = GetAllSubProperties(paraTitle);
            if (subProper == null)
            {
                subProper = new Dictionary<string, string>();
                _properties.Add(paraTitle, subProper);
            }

            if (subProper.ContainsKey(key))
            {
                subProper[key] = value;
            }
            else
            {
                subProper.Add(key, value);
            }
        }

        /// <summary>
        /// 移除字典属性文件中的所有数据
        /// </summary>
        public void RemoveAllProperties()
        {
            Clear();
        }

        /// <summary>
        /// 移除字典属性文件中，默认分类下的所有子属性数据
        /// </summary>
        public void RemoveAllDefaultSubProperties()
        {
            RemoveAllSubProperties(_defaultParaTitle);
        }

        /// <summary>
        /// 移除字典属性文件中，指定分类下的所有子属性数据
        /// </summary>
        public void RemoveAllSubProperties(string paraTitle)
        {
            if (_properties != null && _properties.Count > 0 && _properties.ContainsKey(paraTitle))
            {
                // The section is emptied before removal, so references obtained earlier through
                // GetAllSubProperties also become empty.
                if (_properties[paraTitle] != null)
                {
                    _properties[paraTitle].Clear();
                }
                _properties.Remove(paraTitle);
            }
        }

        /// <summary>
        /// 移除字典属性文件中，默认分类下的指定key的数值
        /// </summary>
        /// <param name="key"></param>
        public void RemoveDefaultProperties(string key)
        {
            RemoveProperties(_defaultParaTitle, key);
        }

        /// <summary>
        /// 移除字典属性文件中，指定分类下的指定key的数值
        /// </summary>
        /// <param name="key"></param>
        public void RemoveProperties(string paraTitle, string key)
        {
            Dictionary<string, string> subProper = GetAllSubProperties(paraTitle);
            // A missing section or key is ignored.
            if (subProper != null && subProper.Count > 0 && subProper.ContainsKey(key))
            {
                subProper.Remove(key);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 清空属性列表并释放对象缓存
        /// </summary>
        private void Clear()
        {
            if (_properties != null && _properties.Count > 0)
            {
                foreach (KeyValuePair<string, Dictionary<string, string>> kv in _properties)
                {
                    if (kv.Value != null)
                    {
                        kv.Value.Clear();
                    }
                }
                _properties.Clear();
            }
        }

        /// <summary>
        /// 移除字符串中常用注释符之后的内容
        /// </summary>
        /// <param name="lineText">字符串</param>
        /// <returns>去掉注释的字符串</returns>
        private string RemoveAnnotation(string lineText)
        {
            if (!string.IsNullOrEmpty(lineText))
            {
                // A comment starts with ';' or '#' at the start of the line or after a space, so
                // "a=x;y" keeps its value "x;y" while "a=x ;y" gives "x" and "; a=b" is dropped.
                int index = (" " + lineText).IndexOf(" ;"); //在每行字符串中找到是否包含“;”，如果没找到返回“-1”。
                if (index >= 0)
                    lineText = lineText.Substring(0, index); //截取“;”之前的内容

                // '#' is handled after ';', on the already shortened text and with the same rule.
                index = (" " + lineText).IndexOf(" #"); //在每行字符串中找到是否包含“#”，如果没找到返回“-1”。
                if (index >= 0)
                    lineText = lineText.Substring(0, index); //截取“#”之前的内容

                // Trimming after both cuts drops the space left before a comment, so "a=1 #x"
                // becomes "a=1".
                lineText = lineText.Trim();
            }

            return lineText;
        }

        #endregion
    }
}
