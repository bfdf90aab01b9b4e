/*
 * Edits a ClientSettings object in a dialog: assigning ClientSettings copies its values into the
 * controls, and clicking OK writes the controls back into that same object and sets
 * DialogResult.OK. ClientSettings must be assigned before OK is clicked, since btnOk_Click
 * dereferences it. Cancel leaves the object untouched.
 */
using System;
using System.Windows.Forms;

using LoginAccount;

namespace Evtelio.Client {
public partial class ClientSettingsForm : Form
{

	private LoginAccount.EvtelioOnlineSvc.ClientSettings m_ClientSettings;
	public LoginAccount.EvtelioOnlineSvc.ClientSettings ClientSettings {
		get {
			return m_ClientSettings;
		}
		set {
			m_ClientSettings = value;

			// A null or empty stored dir is shown as the personal-folder default, and OK maps that
			// default text back to an empty string.
			tbDefaultDownloadDir.Text = String.IsNullOrEmpty(m_ClientSettings.DefaultDownloadDir) ? @"%Personal%\Evtelio Apps" : m_ClientSettings.DefaultDownloadDir;
			// Only the exe-dir marker, matched ignoring case, selects the exe-dir radio button;
			// any other value, including the default, selects the custom path.
			if (!String.IsNullOrEmpty(m_ClientSettings.DefaultDownloadDir) && m_ClientSettings.DefaultDownloadDir.Equals(@"%ExeDir%\Evtelio.Downloads", StringComparison.InvariantCultureIgnoreCase)) {
				rbCustomPath.Checked = false;
				rbUnderExeDir.Checked = true;
			}
			else {
				rbCustomPath.Checked = true;
				rbUnderExeDir.Checked = false;
			}
			// Shows the expanded path and repeats it in a tooltip.
			lblExpandedDownloadPath.Text = ClientUtils.GenericToLocalDir(tbDefaultDownloadDir.Text);
			toolTip.SetToolTip(lblExpandedDownloadPath, lblExpandedDownloadPath.Text);

			cbAutoDownloadMyApps.Checked = m_ClientSettings.AutoDownloadMyApps;
			cbConfirmRemove.Checked = m_ClientSettings.ConfirmRemove;
			cbOnRemoveDeleteCarrierExe.Checked = m_ClientSettings.OnRemoveDeleteCarrierExe;
			cbVotingEnabled.Checked = m_ClientSettings.VotingEnabled;
		}
	}

	public void SetUserName(string userName)
	{		
		this.Text = "Profile settings: " + userName;		
	}

	public ClientSettingsForm() {
		InitializeComponent();
	}

	private void btnOk_Click(object sender, EventArgs e) {
		if (rbUnderExeDir.Checked) {
			m_ClientSettings.DefaultDownloadDir = @"%ExeDir%\Evtelio.Downloads";
		}
		else {
			// Example: "%PERSONAL%\evtelio apps" matches the default ignoring case and is stored
			// as "", so the setting keeps meaning the default.
			m_ClientSettings.DefaultDownloadDir = tbDefaultDownloadDir.Text.Equals(@"%Personal%\Evtelio Apps", StringComparison.InvariantCultureIgnoreCase) ? "" : tbDefaultDownloadDir.Text;
		}
		m_ClientSettings.AutoDownloadMyApps = cbAutoDownloadMyApps.Checked;
		m_ClientSettings.ConfirmRemove = cbConfirmRemove.Checked;
		m_ClientSettings.OnRemoveDeleteCarrierExe = cbOnRemoveDeleteCarrierExe.Checked;
		m_ClientSettings.VotingEnabled = cbVotingEnabled.Checked;

		this.DialogResult = DialogResult.OK;
	}

	private void tbDefaultDownloadDir_TextChanged(object sender, EventArgs e) {
		lblExpandedDownloadPath.Text = ClientUtils.GenericToLocalDir(tbDefaultDownloadDir.Text);
		toolTip.SetToolTip(lblExpandedDownloadPath, lblExpandedDownloadPath.Text);
	}
	private void ClientSettingsForm_Load(object sender, EventArgs e)
	{
		this.rbUnderExeDir.Text = Messages.UnderExeDir;
	}
}
}
