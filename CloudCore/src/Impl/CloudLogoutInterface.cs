namespace CloudCore.Impl
{
	/// <summary>
	/// CloudLogout 模型注销接口。
	/// </summary>
	public interface CloudLogoutInterface
	{
		/// <summary>
		/// Execute the log out url
		/// </summary>
		/// <param name="url">The url use to logout.</param>
		/// <returns>The result use to indicate whether logout successfully.</returns>
		bool ExecuteLogout(string logoutUrl);
	}
}
