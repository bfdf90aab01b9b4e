/*
 * Builds a fixed-size credentials dialog in code: labelled text boxes and a remember check box in
 * a group box, with OK and Cancel below.
 */
namespace Evtelio.Client {
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A small user name and password dialog; the caller sets groupBox.Text to say what it is for.
/// </summary>
public class SimpleLoginBox : Form {
	/// <summary>
	/// Public so the caller can read the entries and the check box after the dialog closes.
	/// </summary>
	public GroupBox groupBox;
	public TextBox tbUserName;
	public TextBox tbPassword;
	public CheckBox cbMemorize;

	public SimpleLoginBox() {
		Label lblUserName = new Label() { Text = "User name:", Location = new Point(12, 26), AutoSize = true };
		Label lblPassword = new Label() { Text = "Password:", Location = new Point(12, 56), AutoSize = true };
		tbUserName = new TextBox() { Location = new Point(100, 23), Width = 170 };
		tbPassword = new TextBox() { Location = new Point(100, 53), Width = 170, UseSystemPasswordChar = true };
		cbMemorize = new CheckBox() { Text = "Remember me", Location = new Point(100, 82), AutoSize = true, Checked = true };
		groupBox = new GroupBox() { Location = new Point(12, 12), Size = new Size(284, 112) };
		groupBox.Controls.AddRange(new Control[] { lblUserName, tbUserName, lblPassword, tbPassword, cbMemorize });
		// Its DialogResult makes a click close the modal dialog with OK; AcceptButton and
		// CancelButton below map Enter and Esc to the two buttons.
		Button btnOK = new Button() { Text = "OK", Location = new Point(140, 134), DialogResult = DialogResult.OK };
		Button btnCancel = new Button() { Text = "Cancel", Location = new Point(221, 134), DialogResult = DialogResult.Cancel };

		Controls.AddRange(new Control[] { groupBox, btnOK, btnCancel });
		AcceptButton = btnOK;
		CancelButton = btnCancel;
		// 308 is the group box's 12 + 284 + 12; with the default 75-pixel button width, Cancel
		// ends at 296, the group box's right edge.
		ClientSize = new Size(308, 170);
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = MinimizeBox = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterScreen;
		Text = "Evtelio";
	}
}
}
