namespace CloudCore.SessionDB
{
    /// <summary>
    /// 会话信息数据库工厂类
    /// </summary>
    public class CloudSessionDBInfoFactory
    {
        /// <summary>
        /// 获取会话信息数据库
        /// </summary>
        /// <param name="filePath">会话信息数据库文件路径</param>
        /// <returns>会话信息数据库类型</returns>
        public static CloudSessionDBInfoInterface GetCloudSessionDBInfo(string filePath)
        {
            // Always the properties-file store; a new object per call, and the file is read lazily
            // by each operation.
            return new CloudSessionDBPropertiesInfo(filePath);
        }
    }
}
