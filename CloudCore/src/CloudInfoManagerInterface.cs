/*
 * Declares string key/value parameter storage plus a settable and readable CloudInfo object.
 */
namespace CloudCore
{
	/// <summary>
	/// CloudInfo管理接口。
	/// </summary>
	public interface CloudInfoManagerInterface
	{
		void SetParameter(string keyV, string valueV);
		string GetParameter(string keyV);
		
		void SetCloudInfo(CloudInfo cloudInfoV);
		CloudInfo GetCloudInfo();
	}
}
