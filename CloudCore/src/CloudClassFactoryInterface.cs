/*
 * Declares a factory that gives the info manager and connector without arguments, and builds
 * client, share and transfer clients bound to a given session database.
 */
using CloudCore.SessionDB;

namespace CloudCore
{
	/// <summary>
	/// 工厂接口。
	/// </summary>
	public interface CloudClassFactoryInterface
	{
		CloudInfoManagerInterface GetCloudInfoManager();
		CloudConnectInterface GetCloudConnect();
		CloudClientInterface GetCloudClient(CloudSessionDataBase csdbV);
		CloudShareClientInterface GetCloudShareClient(CloudSessionDataBase csdbV);
		CloudUpDownloadClientInterface GetCloudUpDownloadClient(CloudSessionDataBase csdbV);
	}
}
