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
                Control<Button>(form, "btnOk").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
            }
            Assert.Equal(@"%ExeDir%\Evtelio.Downloads", settings.DefaultDownloadDir);
            Assert.True(settings.VotingEnabled);

            using (ClientSettingsForm form = new ClientSettingsForm())
            {
                form.ClientSettings = settings;
                form.Show();
                Control<RadioButton>(form, "rbCustomPath").Checked = true;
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
                Assert.True(Control<RadioButton>(form, "rbCustomPath").Checked);
                Control<RadioButton>(form, "rbUnderExeDir").Checked = true;
                Control<CheckBox>(form, "cbConfirmRemove").Checked = false;
                Control<Button>(form, "btnCancel").PerformClick();
                Assert.Equal(DialogResult.Cancel, form.DialogResult);
            }
            Assert.Equal("/srv/apps", settings.DefaultDownloadDir);
            Assert.True(settings.ConfirmRemove);
        }

        [Fact]
        public void IniValuesFormListsEachKeyWithItsValue()
        {
            string file = Path.GetTempFileName();
            File.WriteAllLines(file, new[] { "AppID=Sample", "BaseDirName=%AppData%\\Sample" });
            using (IniValuesForm form = new IniValuesForm(VirtPackage.QuickReadIniValues(file)))
            {
                form.Show();
                var rows = new Dictionary<string, string>();
                foreach (ListViewItem row in Control<ListView>(form, "listView").Items)
                    rows.Add(row.Text, row.SubItems[1].Text);
                Assert.Equal(new Dictionary<string, string> { { "AppID", "Sample" }, { "BaseDirName", "%AppData%\\Sample" } }, rows);
            }
            File.Delete(file);
        }

        static DialogResult SignIn(string user, string password)
        {
            using (LoginForm form = new LoginForm())
            {
                form.Show();
                Control<TextBox>(form, "tbUserName").Text = user;
                Control<MaskedTextBox>(form, "tbPassword").Text = password;
                Control<CheckBox>(form, "cbMemorize").Checked = false;
                // A failed sign-in tells the user in a message box: close it once it is up.
                Timer closer = new Timer { Interval = 200 };
                closer.Tick += (s, e) => {
                    var open = new List<Form>();
                    foreach (Form f in Application.OpenForms) open.Add(f);
                    foreach (Form f in open) if (f != form) f.Close();
                };
                closer.Start();
                Control<Button>(form, "btnOK").PerformClick();
                closer.Stop();
                return form.DialogResult;
            }
        }

        [Fact]
        public void LoginFormOkSignsInAndEndsWithOkOnlyWhenTheSignInSucceeds()
        {
            Assert.Equal(DialogResult.OK, SignIn("user@example.com", "secret"));
            Assert.True(LoginSingleton.IsLoggedIn());
            Assert.NotEqual(DialogResult.OK, SignIn("user@example.com", "wrong"));
            Assert.False(LoginSingleton.IsLoggedIn());
        }
    }
}
