namespace Mellero.Tool
{
    partial class SystemInfo
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SystemInfo));
            this.textBox_systemInfo = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_copyClipbord = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.button_cancel = new System.Windows.Forms.Button();
            this.button_checkOpenGL = new System.Windows.Forms.Button();
            this.richTextBox_version = new System.Windows.Forms.RichTextBox();
            this.SuspendLayout();
            // 
            // textBox_systemInfo
            // 
            resources.ApplyResources(this.textBox_systemInfo, "textBox_systemInfo");
            this.textBox_systemInfo.BackColor = System.Drawing.SystemColors.Window;
            this.textBox_systemInfo.Name = "textBox_systemInfo";
            this.textBox_systemInfo.ReadOnly = true;
            this.toolTip1.SetToolTip(this.textBox_systemInfo, resources.GetString("textBox_systemInfo.ToolTip"));
            // 
            // button_ok
            // 
            resources.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.Name = "button_ok";
            this.toolTip1.SetToolTip(this.button_ok, resources.GetString("button_ok.ToolTip"));
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_copyClipbord
            // 
            resources.ApplyResources(this.button_copyClipbord, "button_copyClipbord");
            this.button_copyClipbord.Name = "button_copyClipbord";
            this.toolTip1.SetToolTip(this.button_copyClipbord, resources.GetString("button_copyClipbord.ToolTip"));
            this.button_copyClipbord.UseVisualStyleBackColor = true;
            this.button_copyClipbord.Click += new System.EventHandler(this.button_copyClipbord_Click);
            // 
            // button_cancel
            // 
            resources.ApplyResources(this.button_cancel, "button_cancel");
            this.button_cancel.Name = "button_cancel";
            this.toolTip1.SetToolTip(this.button_cancel, resources.GetString("button_cancel.ToolTip"));
            this.button_cancel.UseVisualStyleBackColor = true;
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // button_checkOpenGL
            // 
            resources.ApplyResources(this.button_checkOpenGL, "button_checkOpenGL");
            this.button_checkOpenGL.Name = "button_checkOpenGL";
            this.button_checkOpenGL.UseVisualStyleBackColor = true;
            this.button_checkOpenGL.Click += new System.EventHandler(this.button_checkOpenGL_Click);
            // 
            // richTextBox_version
            // 
            this.richTextBox_version.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.richTextBox_version, "richTextBox_version");
            this.richTextBox_version.Name = "richTextBox_version";
            this.richTextBox_version.ReadOnly = true;
            this.richTextBox_version.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox_version_LinkClicked);
            // 
            // SystemInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.richTextBox_version);
            this.Controls.Add(this.button_cancel);
            this.Controls.Add(this.button_checkOpenGL);
            this.Controls.Add(this.button_copyClipbord);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.textBox_systemInfo);
            this.Name = "SystemInfo";
            this.Load += new System.EventHandler(this.SystemInfo_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox textBox_systemInfo;
        private System.Windows.Forms.Button button_ok;
        private System.Windows.Forms.Button button_copyClipbord;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Button button_checkOpenGL;
        private System.Windows.Forms.Button button_cancel;
        private System.Windows.Forms.RichTextBox richTextBox_version;
    }
}
