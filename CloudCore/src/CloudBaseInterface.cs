/*
 * Declares paired set and get methods through which a cloud object holds its class factory and its
 * session database.
 */
using CloudCore.SessionDB;

namespace CloudCore
{
	/// <summary>
	/// CloudBase 模型接口。
	/// </summary>
	public interface CloudBaseInterface
	{
		void SetCloudClassFactory(CloudClassFactoryInterface classFactory);
		CloudClassFactoryInterface GetCloudClassFactory();

		void SetCloudSessionDataBase(CloudSessionDataBase csdb);
		CloudSessionDataBase GetCloudSessionDataBase();
	}
}
