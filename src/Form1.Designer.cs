namespace client
{
    partial class Form1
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
            if (disposing && (components != null))
            {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.tishi_label = new System.Windows.Forms.Label();
            this.updateyes_button = new System.Windows.Forms.Button();
            this.information_button = new System.Windows.Forms.Button();
            this.pause_button = new System.Windows.Forms.Button();
            this.start_button = new System.Windows.Forms.Button();
            this.updateno_button = new System.Windows.Forms.Button();
            this.exit_button = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.downicon = new System.Windows.Forms.NotifyIcon(this.components);
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // tishi_label
            // 
            this.tishi_label.AutoSize = true;
            this.tishi_label.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.tishi_label.Location = new System.Drawing.Point(50, 40);
            this.tishi_label.Name = "tishi_label";
            this.tishi_label.Size = new System.Drawing.Size(189, 14);
            this.tishi_label.TabIndex = 0;
            this.tishi_label.Text = "正在检测更新，请稍候。。。";
            // 
            // updateyes_button
            // 
            this.updateyes_button.Location = new System.Drawing.Point(245, 69);
            this.updateyes_button.Name = "updateyes_button";
            this.updateyes_button.Size = new System.Drawing.Size(81, 22);
            this.updateyes_button.TabIndex = 1;
            this.updateyes_button.Text = "确定";
            this.updateyes_button.UseVisualStyleBackColor = true;
            this.updateyes_button.Visible = false;
            this.updateyes_button.Click += new System.EventHandler(this.updateyes_button_Click);
            // 
            // information_button
            // 
            this.information_button.Location = new System.Drawing.Point(245, 161);
            this.information_button.Name = "information_button";
            this.information_button.Size = new System.Drawing.Size(81, 22);
            this.information_button.TabIndex = 2;
            this.information_button.Text = "历史记录";
            this.information_button.UseVisualStyleBackColor = true;
            this.information_button.Click += new System.EventHandler(this.information_button_Click);
            // 
            // pause_button
            // 
            this.pause_button.Location = new System.Drawing.Point(245, 133);
            this.pause_button.Name = "pause_button";
            this.pause_button.Size = new System.Drawing.Size(81, 22);
            this.pause_button.TabIndex = 3;
            this.pause_button.Text = "暂停";
            this.pause_button.UseVisualStyleBackColor = true;
            this.pause_button.Visible = false;
            // 
            // start_button
            // 
            this.start_button.Location = new System.Drawing.Point(74, 133);
            this.start_button.Name = "start_button";
            this.start_button.Size = new System.Drawing.Size(81, 22);
            this.start_button.TabIndex = 4;
            this.start_button.Text = "开始/暂停";
            this.start_button.UseVisualStyleBackColor = true;
            this.start_button.Visible = false;
            this.start_button.Click += new System.EventHandler(this.start_button_Click);
            // 
            // updateno_button
            // 
            this.updateno_button.Location = new System.Drawing.Point(245, 114);
            this.updateno_button.Name = "updateno_button";
            this.updateno_button.Size = new System.Drawing.Size(81, 22);
            this.updateno_button.TabIndex = 5;
            this.updateno_button.Text = "取消";
            this.updateno_button.UseVisualStyleBackColor = true;
            this.updateno_button.Visible = false;
            this.updateno_button.Click += new System.EventHandler(this.updateno_button_Click);
            // 
            // exit_button
            // 
            this.exit_button.Location = new System.Drawing.Point(74, 161);
            this.exit_button.Name = "exit_button";
            this.exit_button.Size = new System.Drawing.Size(81, 22);
            this.exit_button.TabIndex = 6;
            this.exit_button.Text = "退出";
            this.exit_button.UseVisualStyleBackColor = true;
            this.exit_button.Visible = false;
            this.exit_button.Click += new System.EventHandler(this.exit_button_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(53, 85);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(241, 23);
            this.progressBar1.TabIndex = 7;
            this.progressBar1.Visible = false;
            // 
            // downicon
            // 
            this.downicon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.downicon.BalloonTipText = "纵横输入法自动更新程序";
            this.downicon.BalloonTipTitle = "纵横输入法2009";
            this.downicon.Icon = ((System.Drawing.Icon)(resources.GetObject("downicon.Icon")));
            this.downicon.Text = "纵横输入法自动更新程序";
            this.downicon.Visible = true;
            this.downicon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.downicon_MouseDoubleClick);
            // 
            // listBox1
            // 
            this.listBox1.Enabled = false;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.ItemHeight = 12;
            this.listBox1.Location = new System.Drawing.Point(53, 69);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(166, 112);
            this.listBox1.TabIndex = 8;
            this.listBox1.Visible = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(350, 207);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.exit_button);
            this.Controls.Add(this.updateno_button);
            this.Controls.Add(this.start_button);
            this.Controls.Add(this.pause_button);
            this.Controls.Add(this.information_button);
            this.Controls.Add(this.updateyes_button);
            this.Controls.Add(this.tishi_label);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "纵横输入法2009自动更新程序";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.Deactivate += new System.EventHandler(this.Form1_Deactivate);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.SizeChanged += new System.EventHandler(this.ShowMyIcon);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label tishi_label;
        private System.Windows.Forms.Button updateyes_button;
        private System.Windows.Forms.Button information_button;
        private System.Windows.Forms.Button pause_button;
        private System.Windows.Forms.Button start_button;
        private System.Windows.Forms.Button updateno_button;
        private System.Windows.Forms.Button exit_button;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.NotifyIcon downicon;
        private System.Windows.Forms.TreeView history;
        private System.Windows.Forms.ListBox listBox1;
    }
}
