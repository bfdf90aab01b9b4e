namespace Evtelio.Client
{
	partial class ClientSettingsForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientSettingsForm));
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.cbVotingEnabled = new System.Windows.Forms.CheckBox();
			this.cbOnRemoveDeleteCarrierExe = new System.Windows.Forms.CheckBox();
			this.cbConfirmRemove = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.rbUnderExeDir = new System.Windows.Forms.RadioButton();
			this.rbCustomPath = new System.Windows.Forms.RadioButton();
			this.lblExpandedDownloadPath = new System.Windows.Forms.Label();
			this.tbDefaultDownloadDir = new System.Windows.Forms.TextBox();
			this.cbAutoDownloadMyApps = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.lblVersion = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox1.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.cbVotingEnabled);
			this.groupBox1.Controls.Add(this.cbOnRemoveDeleteCarrierExe);
			this.groupBox1.Controls.Add(this.cbConfirmRemove);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Controls.Add(this.cbAutoDownloadMyApps);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// cbVotingEnabled
			// 
			resources.ApplyResources(this.cbVotingEnabled, "cbVotingEnabled");
			this.cbVotingEnabled.Name = "cbVotingEnabled";
			this.cbVotingEnabled.UseVisualStyleBackColor = true;
			// 
			// cbOnRemoveDeleteCarrierExe
			// 
			resources.ApplyResources(this.cbOnRemoveDeleteCarrierExe, "cbOnRemoveDeleteCarrierExe");
			this.cbOnRemoveDeleteCarrierExe.Name = "cbOnRemoveDeleteCarrierExe";
			this.cbOnRemoveDeleteCarrierExe.UseVisualStyleBackColor = true;
			// 
			// cbConfirmRemove
			// 
			resources.ApplyResources(this.cbConfirmRemove, "cbConfirmRemove");
			this.cbConfirmRemove.Name = "cbConfirmRemove";
			this.cbConfirmRemove.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Controls.Add(this.rbUnderExeDir);
			this.groupBox2.Controls.Add(this.rbCustomPath);
			this.groupBox2.Controls.Add(this.lblExpandedDownloadPath);
			this.groupBox2.Controls.Add(this.tbDefaultDownloadDir);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.TabStop = false;
			// 
			// rbUnderExeDir
			// 
			resources.ApplyResources(this.rbUnderExeDir, "rbUnderExeDir");
			this.rbUnderExeDir.Name = "rbUnderExeDir";
			this.rbUnderExeDir.TabStop = true;
			this.rbUnderExeDir.UseVisualStyleBackColor = true;
			// 
			// rbCustomPath
			// 
			resources.ApplyResources(this.rbCustomPath, "rbCustomPath");
			this.rbCustomPath.Name = "rbCustomPath";
			this.rbCustomPath.TabStop = true;
			this.rbCustomPath.UseVisualStyleBackColor = true;
			// 
			// lblExpandedDownloadPath
			// 
			resources.ApplyResources(this.lblExpandedDownloadPath, "lblExpandedDownloadPath");
			this.lblExpandedDownloadPath.Name = "lblExpandedDownloadPath";
			// 
			// tbDefaultDownloadDir
			// 
			resources.ApplyResources(this.tbDefaultDownloadDir, "tbDefaultDownloadDir");
			this.tbDefaultDownloadDir.Name = "tbDefaultDownloadDir";
			this.tbDefaultDownloadDir.TextChanged += new System.EventHandler(this.tbDefaultDownloadDir_TextChanged);
			// 
			// cbAutoDownloadMyApps
			// 
			resources.ApplyResources(this.cbAutoDownloadMyApps, "cbAutoDownloadMyApps");
			this.cbAutoDownloadMyApps.Name = "cbAutoDownloadMyApps";
			this.cbAutoDownloadMyApps.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// lblVersion
			// 
			resources.ApplyResources(this.lblVersion, "lblVersion");
			this.lblVersion.Name = "lblVersion";
			// 
			// ClientSettingsForm
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.lblVersion);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ClientSettingsForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.ClientSettingsForm_Load);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TextBox tbDefaultDownloadDir;
		private System.Windows.Forms.CheckBox cbAutoDownloadMyApps;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Label lblExpandedDownloadPath;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox cbConfirmRemove;
		private System.Windows.Forms.CheckBox cbOnRemoveDeleteCarrierExe;
		public System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.CheckBox cbVotingEnabled;
		private System.Windows.Forms.RadioButton rbUnderExeDir;
		private System.Windows.Forms.RadioButton rbCustomPath;
		private System.Windows.Forms.ToolTip toolTip;
	}
}
