/*
 * Default implementation of a cloud manager's settings: a per-instance table of string parameters
 * plus one CloudInfo node, held in protected fields behind virtual methods so subclasses can
 * change how they are stored.
 */
using System.Collections.Generic;

namespace CloudCore.Impl
{
    /// <summary>
    /// 云管理器信息抽象默认实现
    /// </summary>
    public class CloudInfoManager : CloudInfoManagerInterface
    {
        /// <summary>
        /// 云参数缓存
        /// </summary>
        protected Dictionary<string, string> _cloudParameter = new Dictionary<string, string>();

        /// <summary>
        /// 云节点信息
        /// </summary>
        protected CloudInfo _cloudInfo;

        #region CloudInfoManagerInterface 成员

        /// <summary>
        /// 添加云管理器处理参数
        /// </summary>
        /// <param name="keyV">参数名</param>
        /// <param name="valueV">参数值</param>
        public virtual void SetParameter(string keyV, string valueV)
        {
            // Upsert, so setting a key twice replaces its value instead of letting Add throw on
            // the duplicate.
            if (this._cloudParameter.ContainsKey(keyV))
            {
                this._cloudParameter[keyV] = valueV;
            }
            else
            {
                this._cloudParameter.Add(keyV, valueV);
            }
        }

        /// <summary>
        /// 获取云管理器处理参数
        /// </summary>
        /// <param name="keyV">参数名</param>
        /// <returns>参数值</returns>
        public virtual string GetParameter(string keyV)
        {
            // A missing key returns an empty string, never null, so callers cannot tell an absent
            // key from one stored as empty.
            string value = "";
            if (this._cloudParameter.ContainsKey(keyV))
            {
                value = this._cloudParameter[keyV];
            }

            return value;
        }

        /// <summary>
        /// 设置云节点信息
        /// </summary>
        /// <param name="cloudInfoV">云节点信息</param>
        public virtual void SetCloudInfo(CloudInfo cloudInfoV)
        {
            // The reference is stored as given; null is accepted and later returned by
            // GetCloudInfo.
            this._cloudInfo = cloudInfoV;
        }

        /// <summary>
        /// 获取云节点信息
        /// </summary>
        /// <returns>云节点信息</returns>
        public virtual CloudInfo GetCloudInfo()
        {
            return this._cloudInfo;
        }

        #endregion
    }
}
