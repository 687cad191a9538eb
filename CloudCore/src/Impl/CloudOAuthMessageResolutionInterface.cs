/*
 * Declares parsing of login and logout URIs into a session database or a success flag, and of
 * validation and refresh reply text likewise.
 */
using System;

using CloudCore;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
	/// <summary>
	/// CloudConnect 模型解析登录返回的消息，获得SessionDB。
	/// </summary>
	public interface CloudOAuthMessageResolutionInterface
	{
		CloudSessionDataBase ResolutionLoginUrlMessage(Uri uriV);
		bool ResolutionLogoutUrlMessage(Uri uriV);

		bool ResolutionValidSessionDbResult(string resultDataV);
		CloudSessionDataBase ResolutionSessionInfo(string resultDataV);
	}
}
