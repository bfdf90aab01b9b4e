namespace Evtelio.Client {
using System;
using System.Windows.Forms;

partial class LoginForm
{
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	
	/// <summary>
	/// Clean up any resources being used.
	/// </summary>
	/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	
	#region Windows Form Designer generated code
	
	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginForm));
		this.tbPassword = new System.Windows.Forms.MaskedTextBox();
		this.tbUserName = new System.Windows.Forms.TextBox();
		this.label1 = new System.Windows.Forms.Label();
		this.label2 = new System.Windows.Forms.Label();
		this.groupBox = new System.Windows.Forms.GroupBox();
		this.lnkForgotPassword = new System.Windows.Forms.LinkLabel();
		this.cbMemorize = new System.Windows.Forms.CheckBox();
		this.lnkCreateAccount = new System.Windows.Forms.LinkLabel();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOK = new System.Windows.Forms.Button();
		this.groupBox.SuspendLayout();
		this.SuspendLayout();
		// 
		// tbPassword
		// 
		resources.ApplyResources(this.tbPassword, "tbPassword");
		this.tbPassword.Name = "tbPassword";
		this.tbPassword.UseSystemPasswordChar = true;
		// 
		// tbUserName
		// 
		resources.ApplyResources(this.tbUserName, "tbUserName");
		this.tbUserName.Name = "tbUserName";
		// 
		// label1
		// 
		resources.ApplyResources(this.label1, "label1");
		this.label1.Name = "label1";
		// 
		// label2
		// 
		resources.ApplyResources(this.label2, "label2");
		this.label2.Name = "label2";
		// 
		// groupBox
		// 
		resources.ApplyResources(this.groupBox, "groupBox");
		this.groupBox.Controls.Add(this.lnkForgotPassword);
		this.groupBox.Controls.Add(this.cbMemorize);
		this.groupBox.Controls.Add(this.lnkCreateAccount);
		this.groupBox.Controls.Add(this.label2);
		this.groupBox.Controls.Add(this.label1);
		this.groupBox.Controls.Add(this.tbPassword);
		this.groupBox.Controls.Add(this.tbUserName);
		this.groupBox.Name = "groupBox";
		this.groupBox.TabStop = false;
		// 
		// lnkForgotPassword
		// 
		resources.ApplyResources(this.lnkForgotPassword, "lnkForgotPassword");
		this.lnkForgotPassword.Name = "lnkForgotPassword";
		this.lnkForgotPassword.TabStop = true;
		this.lnkForgotPassword.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkForgotPassword_LinkClicked);
		// 
		// cbMemorize
		// 
		resources.ApplyResources(this.cbMemorize, "cbMemorize");
		this.cbMemorize.Checked = true;
		this.cbMemorize.CheckState = System.Windows.Forms.CheckState.Checked;
		this.cbMemorize.Name = "cbMemorize";
		this.cbMemorize.UseVisualStyleBackColor = true;
		// 
		// lnkCreateAccount
		// 
		resources.ApplyResources(this.lnkCreateAccount, "lnkCreateAccount");
		this.lnkCreateAccount.Name = "lnkCreateAccount";
		this.lnkCreateAccount.TabStop = true;
		this.lnkCreateAccount.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkCreateAccount_LinkClicked);
		// 
		// btnCancel
		// 
		resources.ApplyResources(this.btnCancel, "btnCancel");
		this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		// 
		// btnOK
		// 
		resources.ApplyResources(this.btnOK, "btnOK");
		this.btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.btnOK.Name = "btnOK";
		this.btnOK.UseVisualStyleBackColor = true;
		this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		// 
		// LoginForm
		// 
		this.AcceptButton = this.btnOK;
		resources.ApplyResources(this, "$this");
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.CancelButton = this.btnCancel;
		this.Controls.Add(this.btnOK);
		this.Controls.Add(this.btnCancel);
		this.Controls.Add(this.groupBox);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "LoginForm";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.Load += new System.EventHandler(this.LoginForm_Load);
		this.groupBox.ResumeLayout(false);
		this.groupBox.PerformLayout();
		this.ResumeLayout(false);

	}
	
	#endregion
	
	private MaskedTextBox tbPassword;
	private TextBox tbUserName;
	private Label label1;
	private Label label2;
	private GroupBox groupBox;
	private Button btnCancel;
	private Button btnOK;
	private CheckBox cbMemorize;
	private LinkLabel lnkForgotPassword;
	private LinkLabel lnkCreateAccount;
}
}
