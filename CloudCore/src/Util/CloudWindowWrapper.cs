/*
 * Wraps a raw window handle as an IWin32Window, so it can be passed as an owner wherever Windows
 * Forms APIs expect one.
 */
using System;
using System.Windows.Forms;

namespace CloudCore.Util
{
    /// <summary>
    /// Cloud Window操作类
    /// </summary>
    public class CloudWindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public CloudWindowWrapper(IntPtr handle)
        {
            this._hwnd = handle;
        }

        public IntPtr Handle
        {
            get
            {
                return this._hwnd;
            }
        }
    }
}
