/*
 * Declares storage of session database values as strings keyed by cloud type and user id, with
 * add, update, delete, lookup and a per-cloud-type default lookup.
 */
namespace CloudCore.SessionDB
{
	/// <summary>
	/// SessionDB相关信息操作操作接口。
	/// </summary>
	public interface CloudSessionDBInfoInterface
	{
		void AddCloudSessionDB(string cloudType, string userID, string sessionDBValue);
		void UpdateCloudSessionDB(string cloudType, string userID, string sessionDBValue);
		void DeleteCloudSessionDB(string cloudType, string userID);

		string GetCloudSessionDBValue(string cloudType, string userID);
		string GetDefaultCloudSessionDBValue(string cloudType);
	}
}
