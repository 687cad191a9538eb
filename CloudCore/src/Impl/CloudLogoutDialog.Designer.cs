namespace CloudCore.Impl
{
    partial class CloudLogoutDialog
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label logoutText;
        private System.Windows.Forms.Timer progressTimer;
        private System.Windows.Forms.Timer startProcessTimer;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.logoutText = new System.Windows.Forms.Label();
            this.progressTimer = new System.Windows.Forms.Timer(this.components);
            this.startProcessTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // logoutText
            // 
            this.logoutText.AutoSize = true;
            this.logoutText.Location = new System.Drawing.Point(61, 17);
            this.logoutText.Name = "logoutText";
            this.logoutText.Size = new System.Drawing.Size(65, 12);
            this.logoutText.TabIndex = 0;
            this.logoutText.Text = "Log out...";
            // 
            // progressTimer
            // 
            this.progressTimer.Interval = 1000;
            this.progressTimer.Tick += new System.EventHandler(this.progressTimer_Tick);
            // 
            // startProcessTimer
            // 
            this.startProcessTimer.Interval = 500;
            this.startProcessTimer.Tick += new System.EventHandler(this.startProcessTimer_Tick);
            // 
            // CloudLogoutDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(267, 47);
            this.Controls.Add(this.logoutText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CloudLogoutDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CloudLogoutDialog";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.CloudLogoutDialog_FormClosed);
            this.Load += new System.EventHandler(this.CloudLogoutDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
