using System.Windows.Forms;
namespace DropBox{
    partial class DropBoxCloudLoginDialog
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressL = new System.Windows.Forms.Label();
            this.progressTimer = new System.Windows.Forms.Timer(this.components);
            this.getTokenTimer = new System.Windows.Forms.Timer(this.components);
            this.cancelBtn = new System.Windows.Forms.Button();
            this.startProcessTimer = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // progressL
            // 
            this.progressL.AutoSize = true;
            this.progressL.Location = new System.Drawing.Point(73, 21);
            this.progressL.Name = "progressL";
            this.progressL.Size = new System.Drawing.Size(53, 12);
            this.progressL.TabIndex = 0;
            this.progressL.Text = "Login...";
            // 
            // progressTimer
            // 
            this.progressTimer.Interval = 1000;
            this.progressTimer.Tick += new System.EventHandler(this.progressTimer_Tick);
            // 
            // getTokenTimer
            // 
            // getTokenTimer.Tick中添加了异步获取登陆后的Code
            this.getTokenTimer.Interval = 5000;
            this.getTokenTimer.Tick += new System.EventHandler(this.getTokenTimer_Tick);
            // 
            // cancelBtn
            // 
            this.cancelBtn.Location = new System.Drawing.Point(210, 41);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new System.Drawing.Size(70, 23);
            this.cancelBtn.TabIndex = 1;
            this.cancelBtn.Text = "取 消";
            this.cancelBtn.UseVisualStyleBackColor = true;
            this.cancelBtn.Click += new System.EventHandler(this.cancelBtn_Click);
            // 
            // startProcessTimer
            // 
            this.startProcessTimer.Enabled = true;
            this.startProcessTimer.Interval = 1000;
            this.startProcessTimer.Tick += new System.EventHandler(this.startProcessTimer_Tick);
            // 
            // DropBoxCloudLoginDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 76);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.progressL);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DropBoxCloudLoginDialog";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dropbox";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DropBoxCloudLoginDialog_FormClosed);
            this.Load += new System.EventHandler(this.DropBoxCloudLoginDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label progressL;
        private System.Windows.Forms.Timer progressTimer;
        private System.Windows.Forms.Timer getTokenTimer;
        private Button cancelBtn;
        private Timer startProcessTimer;
    }
}
