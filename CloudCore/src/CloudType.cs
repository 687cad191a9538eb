namespace CloudCore
{
    /// <summary>
    /// 云类型（CloudInfo.CloudType的值）
    /// </summary>
    public enum CloudType
    {
        SKYDRIVE = 5
    }
}
