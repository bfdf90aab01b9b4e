using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Evtelio.Client;
using Evtelio.Client.AppsView;
using LoginAccount.EvtelioOnlineSvc;
using VirtPackageAPI;
using Xunit;

namespace Evtelio.Tests
{
    // The dialogs run shown, under Xvfb, and are driven through their own controls.
    [Collection("service")]
    public class DialogTests
    {
        readonly OnlineService service;
        public DialogTests(OnlineService service)
        {
            this.service = service;
            // As in the example: Mono's web client posts to the form thread's context while that
            // thread waits for the call, and the call then times out.
            WindowsFormsSynchronizationContext.AutoInstall = false;
        }

        /// <summary>
        /// Reads a private instance field by its exact name; a name with no such field makes
        /// GetValue throw, and a wrong T throws InvalidCastException.
        /// </summary>
        static T Control<T>(Form form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void ClientSettingsOkStoresTheExeDirChoiceAndTheDefaultPathAsEmpty()
        {
            ClientSettings settings = new ClientSettings { DefaultDownloadDir = "" };
            using (ClientSettingsForm form = new ClientSettingsForm())
            {
                form.ClientSettings = settings;
                form.Show();
                Control<CheckBox>(form, "cbVotingEnabled").Checked = true;
                Control<RadioButton>(form, "rbUnderExeDir").Checked = true;
                // On OK the exe-dir choice is stored as the token path
                // "%ExeDir%\Evtelio.Downloads", not as an expanded folder.
                Control<Button>(form, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(@"%ExeDir%\Evtelio.Downloads", settings.DefaultDownloadDir);
            Assert.True(settings.VotingEnabled);

            // The second form opens on the settings the first one has just written.
            using (ClientSettingsForm form = new ClientSettingsForm())
            {
                form.ClientSettings = settings;
                form.Show();
                Control<RadioButton>(form, "rbCustomPath").Checked = true;
                // This custom path is the default folder "%Personal%\Evtelio Apps" in other letter
                // case; it is expected to be stored as "", so the match ignores case.
                Control<TextBox>(form, "tbDefaultDownloadDir").Text = @"%PERSONAL%\evtelio apps";
                Control<Button>(form, "btnOk").PerformClick();
            }
            Assert.Equal("", settings.DefaultDownloadDir);
        }

        [Fact]
        public void ClientSettingsCancelLeavesTheSettingsUntouched()
        {
            ClientSettings settings = new ClientSettings { DefaultDownloadDir = "/srv/apps", ConfirmRemove = true };
            using (ClientSettingsForm form = new ClientSettingsForm())
            {
                form.ClientSettings = settings;
                form.Show();
                // A non-empty custom download folder opens the form with the custom-path button
                // checked.
                Assert.True(Control<RadioButton>(form, "rbCustomPath").Checked);
                Control<RadioButton>(form, "rbUnderExeDir").Checked = true;
                Control<CheckBox>(form, "cbConfirmRemove").Checked = false;
                Control<Button>(form, "btnCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal("/srv/apps", settings.DefaultDownloadDir);
            // Cancel discards both the changed folder choice and the cleared check box.
            Assert.True(settings.ConfirmRemove);
        }

        [Fact]
        public void IniValuesFormListsEachKeyWithItsValue()
        {
            string file = Path.GetTempFileName();
            // Two key=value lines with no section header.
            File.WriteAllLines(file, new[] { "AppID=Sample", "BaseDirName=%AppData%\\Sample" });
            using (IniValuesForm form = new IniValuesForm(VirtPackage.QuickReadIniValues(file)))
            {
                form.Show();
                var rows = new Dictionary<string, string>();
                // Each row's Text is the key and its second sub-item the value; Dictionary.Add
                // throws on a repeated key, so a key listed twice fails the test.
                foreach (ListViewItem row in Control<ListView>(form, "listView").Items)
                    rows.Add(row.Text, row.SubItems[1].Text);
                Assert.Equal(new Dictionary<string, string> { { "AppID", "Sample" }, { "BaseDirName", "%AppData%\\Sample" } }, rows);
            }
            File.Delete(file);
        }

        // A failed sign-in tells the user in a message box: press its button whose text holds
        // answer once it is up.
        static DialogResult SignIn(string user, string password, string answer)
        {
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                Control<TextBox>(form, "tbUserName").Text = user;
                Control<MaskedTextBox>(form, "tbPassword").Text = password;
                Control<CheckBox>(form, "cbMemorize").Checked = false;
                // A WinForms Timer ticks on the UI thread, so it still fires while the message
                // box's modal loop runs inside the OK click below.
                Timer answerer = new Timer { Interval = 200 };
                answerer.Tick += (s, e) => {
                    foreach (Form box in Application.OpenForms)
                        foreach (Control c in box.Controls)
                            if (box != form && c is Button && c.Text.Contains(answer)) {
                                // Stopped before clicking so one tick presses at most one button.
                                answerer.Stop();
                                ((Button)c).PerformClick();
                                return;
                            }
                };
                answerer.Start();
                // Returns only once the sign-in and any message box it raised have ended.
                Control<Button>(form, "btnOK").PerformClick();
                answerer.Stop();
                // Read before the using block disposes the form.
                return form.DialogResult;
            }
        }

        [Fact]
        public void LoginFormOkSignsInAndEndsWithOkOnlyWhenTheSignInSucceeds()
        {
            Assert.Equal(DialogResult.OK, SignIn("user@example.com", "secret", "OK"));
            Assert.True(LoginSingleton.IsLoggedIn());
            // A wrong password raises the failure box, which the timer dismisses with its OK
            // button; the form must not end with OK and the user must be signed out.
            Assert.NotEqual(DialogResult.OK, SignIn("user@example.com", "wrong", "OK"));
            Assert.False(LoginSingleton.IsLoggedIn());
        }

        [Fact]
        public void LoginFormOffersToResendTheActivationMailOfAnUnactivatedAccount()
        {
            Assert.NotEqual(DialogResult.OK, SignIn("new@example.com", "secret", "Yes"));
            Assert.True(service.Recorded("activation-mail new@example.com"));
        }
    }
}
