/*
 * Runs a logout callback shortly after the form loads and animates trailing dots meanwhile. Load
 * resets the result and error, then starts a 500 ms timer for the logout and a 1 s timer for the
 * dots. The logout tick passes LogoutUrl to ExecuteLogout, sets DialogResult to OK on success or
 * No otherwise, and keeps any exception in ErrExc. Callers set LogoutCallBack, LogoutUrl and, if
 * wanted, LogoutStr before showing the form.
 */
using System;
using System.Windows.Forms;

using CloudCore;

namespace CloudCore.Impl
{
  public partial class CloudLogoutDialog : Form
  {
      protected CloudException _errExc;
      protected bool _result;
      protected CloudLogoutInterface _logoutCallBack;
      private string _logoutUrl;
      private string _logoutStr = "Logging off...";
      /// <summary>
      /// Number of dots shown, kept in 0..7.
      /// </summary>
      private int _progressV = 3;
      public CloudLogoutDialog()
      {
          InitializeComponent();
      }
      public string LogoutStr
      {
          set
          {
              // Null or empty values are ignored, so the default text stays.
              if (!string.IsNullOrEmpty(value))
                  _logoutStr = value;
          }
      }
      public bool Result
      {
          get { return _result; }
      }
      public CloudException ErrExc
      {
          get { return _errExc; }
      }
      public CloudLogoutInterface LogoutCallBack
      {
          set { _logoutCallBack = value; }
      }
      public string LogoutUrl
      {
          set { _logoutUrl = value; }
      }

      private void CloudLogoutDialog_Load(object sender, EventArgs e)
      {
          _errExc = null;
          _result = false;
          SetProgressV(_progressV);
          startProcessTimer.Start();
          progressTimer.Start();
      }

      private void CloudLogoutDialog_FormClosed(object sender, FormClosedEventArgs e)
      {
          progressTimer.Stop();
      }

      private void progressTimer_Tick(object sender, EventArgs e)
      {
          // Wraps 7 back to 0, so the text cycles from seven dots to none.
          _progressV++;
          _progressV %= 8;
          SetProgressV(_progressV);
      }
      private void SetProgressV(int n)
      {
          int m = n % 8;
          string dots = "";
          for (int i = 0; i < m; i++)
              dots += ".";
          logoutText.Text = _logoutStr + dots;
      }

      private void startProcessTimer_Tick(object sender, EventArgs e)
      {
          // Stopped first so the logout runs only once.
          startProcessTimer.Stop();
          try
          {
              if (_logoutCallBack != null)
                  _result = _logoutCallBack.ExecuteLogout(_logoutUrl);
          }
          catch (CloudException ce)
          {
              _errExc = ce;
          }
          catch (Exception ex)
          {
              // Other exceptions are wrapped, so callers read a single exception type.
              _errExc = CloudException.GetParseException(ex);
          }
          // With no callback set, _result stays false and the dialog reports No.
          if (_result)
          {
              this.DialogResult = DialogResult.OK;
          }
          else
              this.DialogResult = DialogResult.No;
      }
  }
}
