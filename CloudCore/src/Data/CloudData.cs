using System;
using System.Windows.Forms;

namespace CloudCore.Data
{
	/// <summary>
	/// CloudPrivacyInfo 公开权限信息
	/// </summary>
	[Serializable]
	public enum CloudItemPrivacyType
	{
		EVERYONE = 0,			/// 所有人都可见
		CUSTOM = 1,				/// 自定义可见人
		ALL_FRIENDS = 2,		/// 所有朋友可见
		NETWORKS_FRIENDS = 3,	/// 网络中的朋友可见
		FRIENDS_OF_FRIENDS = 4,	/// 朋友的朋友可见
		SELF = 5,				/// 自己可见
		SOME_FRIENDS = 6,		/// 部分朋友可见
		/// <summary>
		/// Values are numbered explicitly because they are serialized; renumbering would change
		/// stored or sent data.
		/// </summary>
		NONE = 7,				/// 100Box的ItemPrivacy ParentPrivacy都为全部可见的时候可写这个值
	}

	[Serializable]
	public enum SupportSameFileName
	{
		/// <summary>
		/// Serialized numeric values; keep them fixed.
		/// </summary>
		SUPPORT_SAME_FILE_NAME_UPLOAD = 0,   //支持上传同名文件
		SUPPORT_SAME_FILE_NAME_NOUPLOAD = 1, //不支持上传同名文件
		SUPPORT_SAME_FILE_NAME_UPLOAD_REPLACE = 2 //同名文件覆盖
	}

}
