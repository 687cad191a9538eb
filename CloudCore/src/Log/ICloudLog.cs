namespace CloudCore.Log
{
	/// <summary>
	/// Cloud日志操作接口。
	/// </summary>
	public interface ICloudLog
	{
		/// <summary>
		/// Single sink for log text, such as the connect error messages.
		/// </summary>
		void PrintLogMessage(string logMessageV);
	}
}
