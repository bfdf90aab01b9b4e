/*
 * Dialog that collects account credentials and signs in through the shared Login instance. The
 * result becomes OK only when TryLogin succeeds; TryLogin itself shows the error messages.
 */
namespace Evtelio.Client {
using System;
using System.Windows.Forms;

public partial class LoginForm : Form {
	public LoginForm() {
		InitializeComponent();
	}
	void btnOK_Click(object sender, EventArgs e) {
		// The memorize flag follows the check box, and displayError is true so failures are
		// reported to the user.
		if(LoginSingleton.Instance.login.TryLogin(tbUserName.Text, tbPassword.Text, cbMemorize.Checked, true))
			this.DialogResult = DialogResult.OK;
	}

	void LoginForm_Load(object sender, EventArgs e)
	{
		this.ActiveControl = tbUserName;
	}
	/// <summary>
	/// Account creation and password recovery are handed to web pages opened through
	/// Utils.ShellExec.
	/// </summary>
	public void lnkCreateAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
		Utils.ShellExec("http://online.appvendor.example/userRegister.aspx");
	}
	public void lnkForgotPassword_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
		Utils.ShellExec("http://online.appvendor.example/userPasswordRecovery.aspx");
	}
}
}
