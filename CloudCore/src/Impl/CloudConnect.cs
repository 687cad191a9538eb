/*
 * Implements login, logout and session checks using a URL factory that builds the addresses and a
 * resolver that reads server replies. Every Login overload funnels into the four-argument one,
 * which tries the BackgroudLogin hook first and shows a login dialog only when that yields null.
 * Every Logout overload ends in the four-argument one, which either shows a logout dialog holding
 * this object as its callback or calls the abstract BackgroudLogout. A dictionary keyed by user id
 * keeps logged-in sessions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CloudCore;
using CloudCore.Util;
using CloudCore.Log;
using CloudCore.SessionDB;

namespace CloudCore.Impl
{
	/// <summary>
	/// CloudConnect 模型抽象类，实现连接接口。
	/// </summary>
	public abstract class CloudConnect : CloudBase, CloudConnectInterface, CloudLogoutInterface
	{
		/// <summary>
		/// When true, a login dialog closed with anything but OK is followed by Logout of the
		/// dialog's session, or of an empty one.
		/// </summary>
		protected bool _cancelIsLogOut = false; //点击身份验证界面的取消按钮 是否注销

		protected CloudConnectUrlFactoryInterface _urlFactory = null;
		protected CloudOAuthMessageResolutionInterface _cmri = null;

		protected CloudLoginAbstractDialog _cLoginDlg = null;
		protected CloudLogoutDialog _cLougoutDlg = null;

		protected string _APP_KEY = string.Empty;
		protected string _APP_SECRET = string.Empty;
		protected string _SCOPE = string.Empty;
		/// <summary>
		/// Sessions keyed by user id; AddSessionDb keeps the first one per id, and Logout with that
		/// id removes it.
		/// </summary>
		protected Dictionary<string, CloudSessionDataBase> _loginUserInfo = new Dictionary<string, CloudSessionDataBase>();

		public CloudConnect(CloudConnectUrlFactoryInterface urlFactoryV, CloudOAuthMessageResolutionInterface cmriV) :
			base()
		{
			_urlFactory = urlFactoryV;
			_cmri = cmriV;
		}

		public CloudConnect(
				CloudConnectUrlFactoryInterface urlFactoryV,
				CloudOAuthMessageResolutionInterface cmriV,
				CloudLoginAbstractDialog cldV)
			: base()
		{
			_urlFactory = urlFactoryV;
			_cmri = cmriV;
			_cLoginDlg = cldV;
		}

		#region abstract interface --------------------

		protected abstract bool BackgroudLogout(string urlV);

		#endregion

		#region protected method --------------------
		/// <summary>
		/// Builds the default CloudLoginDialog only when none exists, so a dialog from the
		/// three-argument constructor is kept.
		/// </summary>
		protected virtual void InitLoginDialog()
		{
			if (_cLoginDlg == null)
				_cLoginDlg = new CloudLoginDialog(_cmri);
		}

		protected virtual void InitLogoutDialog()
		{
			if (_cLougoutDlg == null)
				_cLougoutDlg = new CloudLogoutDialog();
		}

		/// <summary>
		/// Silent login hook: a non-null result makes Login return it at once without a dialog.
		/// This base version returns null, so Login always goes on to the dialog.
		/// </summary>
		protected virtual CloudSessionDataBase BackgroudLogin(string appKeyV, string appSecretV)
		{
			return null;
		}
		#endregion

		#region interface method --------------------
		/**
		 * 登录Cloud
		 */
		public virtual CloudSessionDataBase Login(bool bCreateThread)
		{
			return Login(IntPtr.Zero, bCreateThread, _APP_KEY, _APP_SECRET);
		}

		/**
		 * 登录Cloud
		 */
		public virtual CloudSessionDataBase Login(IntPtr hParentWnd, bool bCreateThread)
		{
			return Login(hParentWnd, bCreateThread, _APP_KEY, _APP_SECRET);
		}

		/**
		 * 登录Cloud
		 */
		public virtual CloudSessionDataBase Login(bool bCreateThread, string appKeyV, string appSecretV)
		{
			return Login(IntPtr.Zero, bCreateThread, appKeyV, appSecretV);
		}

		/**
		 * 登录Cloud
		 */
		public virtual CloudSessionDataBase Login(IntPtr hParentWnd, bool bCreateThread, string appKeyV, string appSecretV)
		{
			CloudSessionDataBase sessionDataBase = null;

			// Only the key falls back to _APP_KEY; an empty secret is passed on unchanged.
			if (string.IsNullOrEmpty(appKeyV))
				appKeyV = _APP_KEY;

			// Without the URL factory or the resolver, null is returned before any dialog is
			// created.
			if (_urlFactory == null || _cmri == null)
				return null;

			if (_cLoginDlg == null)
				InitLoginDialog();

			// A session from the hook is returned as is, without the AppKey, AppSecret and Cancel
			// values that the dialog path sets.
			sessionDataBase = BackgroudLogin(appKeyV, appSecretV);

			if (sessionDataBase != null)
				return sessionDataBase;

			_cLoginDlg.SetRequestUrl(_urlFactory.GetLoginUrl(appKeyV, appSecretV, _SCOPE));
			_cLoginDlg.TopMost = true;

			DialogResult dialogResult = DialogResult.None;

			if (bCreateThread)
				dialogResult = _cLoginDlg.ShowDialogAsync(new CloudWindowWrapper(hParentWnd));
			else
				dialogResult = _cLoginDlg.ShowDialog(new CloudWindowWrapper(hParentWnd));

			if (dialogResult == DialogResult.OK)
			{
				// On OK, a null session from the dialog is returned as null; otherwise it is
				// stamped with the key and secret actually used.
				sessionDataBase = _cLoginDlg.GetSessionDB();
				if (sessionDataBase != null)
				{
					sessionDataBase.AppKey = appKeyV;
					sessionDataBase.AppSecret = appSecretV;
					sessionDataBase.Cancel = false;
				}
			}
			else
			{
				// Any other close returns a session marked Cancel, creating an empty one if
				// needed. The exception is when the dialog left an error code other than
				// CLOUD_NONE: that is thrown as CloudException after the optional logout, and the
				// dispose steps below are then skipped.
				sessionDataBase = _cLoginDlg.GetSessionDB();
				if (sessionDataBase == null)
					sessionDataBase = new CloudSessionDataBase();
				if (_cancelIsLogOut)
					this.Logout(sessionDataBase, null);
				if (sessionDataBase.ErrCode != CloudException.CloudErrorCode.CLOUD_NONE)
					throw new CloudException(sessionDataBase.ErrCode, "");
				sessionDataBase.Cancel = true;
			}

			// The dialog is disposed after each login, so the next call builds a fresh one through
			// InitLoginDialog unless a subclass supplies its own.
			_cLoginDlg.Dispose();
			// A dialog given to the three-argument constructor therefore serves only the first
			// Login; later calls use whatever InitLoginDialog creates.
			_cLoginDlg = null;
			GC.Collect();

			return sessionDataBase;
		}

		/**
		 * 注销Cloud
		 */
		public virtual bool Logout(CloudSessionDataBase sessionDbV)
		{
			return Logout(sessionDbV, null, false, IntPtr.Zero);
		}

		/**
		 * 注销Cloud
		 */
		public virtual bool Logout(CloudSessionDataBase sessionDbV, string userIdV)
		{
			return Logout(sessionDbV, userIdV, false, IntPtr.Zero);
		}

		/**
		 * 注销Cloud
		 */
		public virtual bool Logout(CloudSessionDataBase sessionDbV, bool isShowUI, IntPtr hParentWnd)
		{
			return this.Logout(sessionDbV, null, isShowUI, hParentWnd);
		}

		/**
		 * 注销Cloud
		 */
		public virtual bool Logout(CloudSessionDataBase sessionDbV, string userIdV, bool isShowUI, IntPtr hParentWnd)
		{
			bool bRet = false;

			//先从注销表移除
			if (userIdV != null && _loginUserInfo.ContainsKey(userIdV))
				_loginUserInfo.Remove(userIdV);

			if (isShowUI)
			{
				if (_cLougoutDlg == null)
					InitLogoutDialog();

				_cLougoutDlg.LogoutUrl = _urlFactory.GetLogoutUrl(sessionDbV);
				_cLougoutDlg.LogoutCallBack = this;

				if (_cLougoutDlg.ShowDialog(new CloudWindowWrapper(hParentWnd)) == DialogResult.OK)
					bRet = true;
				else
				{
					// A non-OK close throws the dialog's ErrExc only when Result is false and an
					// exception was stored; otherwise it returns false.
					if (!_cLougoutDlg.Result && _cLougoutDlg.ErrExc != null)
						throw _cLougoutDlg.ErrExc;
					bRet = false;
				}
			}
			else
				bRet = this.BackgroudLogout(_urlFactory.GetLogoutUrl(sessionDbV));

			return bRet;
		}

		/// <summary>
		/// Execute the log out url
		/// </summary>
		/// <param name="url">The url use to logout.</param>
		/// <returns>The result use to indicate whether logout successfully.</returns>
		public bool ExecuteLogout(string logoutUrl)
		{
			return this.BackgroudLogout(logoutUrl);
		}

		/**
		 * 判读SessionDB是否可用
		 */
		public virtual bool IsSessionDbValid(CloudSessionDataBase sessionDbV)
		{
			// True only when a validation request was built, the current shared CloudSession
			// returned non-empty text, and the resolver accepted it; any exception is logged and
			// yields false.
			bool bRet = false;

			try
			{
				CloudUrlData cld = _urlFactory.GetValidSessionDbUrl(sessionDbV);
				string resultData = string.Empty;

				if (cld != null)
				{
					CloudSession cssion = CloudSession.GetCurrentInstance();
					resultData = cssion.GetDataSync(cld);
				}

				if (_cmri != null && !string.IsNullOrEmpty(resultData))
					bRet = _cmri.ResolutionValidSessionDbResult(resultData);
			}
			catch (Exception exc)
			{
				CloudLogFactory.PrintLogMessage("[Cloud Connect Error]" + exc.Message);
				bRet = false;
			}

			return bRet;
		}

		/**
		 * 刷新SessionDB
		 */
		public virtual bool RefreshSessionDb(CloudSessionDataBase sessionDbV)
		{
			// Refreshes only a session that fails validation; a still-valid session returns false,
			// just as a failed refresh does.
			if (!this.IsSessionDbValid(sessionDbV))
			{
				bool bRet = false;

				try
				{
					CloudUrlData cld = _urlFactory.GetRefreshSessionDbUrl(sessionDbV);
					string resultData = string.Empty;

					if (cld != null)
					{
						CloudSession cssion = CloudSession.GetCurrentInstance();
						resultData = cssion.GetDataSync(cld);
					}

					if (_cmri != null)
					{
						// The resolver also runs on the empty string when no request was built; a
						// non-null result goes to sessionDbV.UpdateCloudSessionDataBase instead of
						// being returned.
						CloudSessionDataBase csdbNew = _cmri.ResolutionSessionInfo(resultData);
						if (csdbNew != null)
						{
							bRet = true;
							sessionDbV.UpdateCloudSessionDataBase(csdbNew);
						}
					}
				}
				catch (Exception exc)
				{
					CloudLogFactory.PrintLogMessage("[Cloud Connect Error]" + exc.Message);
					bRet = false;
				}

				return bRet;
			}

			return false;
		}

		public void AddSessionDb(string userIdV, CloudSessionDataBase sessionDbV)
		{
			// A repeated user id is ignored, keeping the first session; a null id throws
			// ArgumentNullException from the dictionary.
			if (!_loginUserInfo.ContainsKey(userIdV))
			{
				_loginUserInfo[userIdV] = sessionDbV;
			}
		}

		public CloudSessionDataBase GetSessionDb(string userIdV)
		{
			if (_loginUserInfo.ContainsKey(userIdV))
			{
				return _loginUserInfo[userIdV];
			}

			return null;
		}

		#endregion

	}
}
