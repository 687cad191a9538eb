using System;

using CloudCore.SessionDB;

namespace CloudCore
{
	/// <summary>
	/// 使用OAuth2接口连接Cloud Server，进行身份验证并获取SessionDB
	/// </summary>
	public interface CloudConnectInterface
	{
		/// <summary>
		/// 进行登录，获得SessionDB。
		/// </summary>
		/// <param name="bCreateThread">是否创建线程</param>
		/// <returns>包含SessionID的SessionDB</returns>
		CloudSessionDataBase Login(bool bCreateThread);

		/// <summary>
		/// 进行登录，获得SessionDB。
		/// </summary>
		/// <param name="hParentWnd">父窗口句柄</param>
		/// <param name="bCreateThread">是否创建线程</param>
		/// <returns>包含SessionID的SessionDB</returns>
		CloudSessionDataBase Login(IntPtr hParentWnd, bool bCreateThread);

		/// <summary>
		/// 进行登录，获得SessionDB。
		/// </summary>
		/// <param name="bCreateThread">是否创建线程</param>
		/// <returns>包含SessionID的SessionDB</returns>
		CloudSessionDataBase Login(bool bCreateThread, string appKeyV, string appSecretV);

		/// <summary>
		/// 进行登录，获得SessionDB。
		/// </summary>
		/// <param name="hParentWnd">父窗口句柄</param>
		/// <param name="bCreateThread">是否创建线程</param>
		/// <returns>包含SessionID的SessionDB</returns>
		CloudSessionDataBase Login(IntPtr hParentWnd, bool bCreateThread, string appKeyV, string appSecretV);

		/// <summary>
		/// Logout the cloud.
		/// </summary>
		/// <param name="sessionDbV">The session database.</param>
		/// <returns>The indicator of success or failure.</returns>
		bool Logout(CloudSessionDataBase sessionDbV);

		/// <summary>
		/// Logouts the specified session database V.
		/// </summary>
		/// <param name="sessionDbV">The session database V.</param>
		/// <returns>The indicator of success or failure.</returns>
		bool Logout(CloudSessionDataBase sessionDbV, bool isShowUI, IntPtr hParentWnd);

		/// <summary>
		/// Logouts the specified session database V.
		/// </summary>
		/// <param name="sessionDbV">The session database V.</param>
		/// <returns>The indicator of success or failure.</returns>
		bool Logout(CloudSessionDataBase sessionDbV, string userIdV);

		/// <summary>
		/// 对SessionDB进行注销。
		/// </summary>
		/// <param name="sessionDbV">SessionDB信息</param>
		/// <returns>注销结果，false为注销失败</returns>
		bool Logout(CloudSessionDataBase sessionDbV, string userIdV, bool isShowUI, IntPtr hParentWnd);

		/// <summary>
		/// 判断SessionDB是否处于有效期。
		/// </summary>
		/// <param name="sessionDbV">SessionDB信息</param>
		/// <returns>SessionDB的有效性，false表示不可用</returns>
		bool IsSessionDbValid(CloudSessionDataBase sessionDbV);

		/// <summary>
		/// 更新SessionDB有效期。
		/// </summary>
		/// <param name="sessionDbV">SessionDB信息</param>
		/// <returns>更新结果，false表示更新失败</returns>
		bool RefreshSessionDb(CloudSessionDataBase sessionDbV);

		/// <summary>
		/// 添加sessionDB
		/// </summary>
		/// <param name="userIdV">userid</param>
		/// <param name="sessionDbV">sessionDB</param>
		void AddSessionDb(string userIdV, CloudSessionDataBase sessionDbV);

		/// <summary>
		/// 取得sessionDB
		/// </summary>
		/// <param name="userIdV">userid</param>
		/// <returns>返回sessionDB</returns>
		CloudSessionDataBase GetSessionDb(string userIdV);
	}
}
