/*
 * Declares CloudConnect's addresses: a login URL from key, secret and scope, a logout URL, and
 * session validation and refresh requests.
 */
using CloudCore;
using CloudCore.Util;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
	/// <summary>
	/// CloudConnect 模型URL工厂接口。
	/// </summary>
	public interface CloudConnectUrlFactoryInterface
	{
		string GetLoginUrl(string appKeyV, string appSecretV, string scopeV);

		string GetLogoutUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetValidSessionDbUrl(CloudSessionDataBase sessionDbV);

		CloudUrlData GetRefreshSessionDbUrl(CloudSessionDataBase sessionDbV);
	}
}
