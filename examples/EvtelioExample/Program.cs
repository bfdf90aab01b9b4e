// The host's part for the client's dialogs: sign in, then edit the account's client settings;
// or, with "ini FILE", show a package's INI values.
using System;
using System.Collections;
using System.Windows.Forms;
using Evtelio.Client;
using Evtelio.Client.AppsView;
using LoginAccount.EvtelioOnlineSvc;
using VirtPackageAPI;

static class Program
{
    [STAThread]
    static int Main(string[] args)
    {
        Application.EnableVisualStyles();
        // The dialogs call the service on their own thread; Mono's web client posts part of each
        // call to that thread's synchronization context, so with WinForms' context installed
        // the call sometimes waits on itself until it times out.
        WindowsFormsSynchronizationContext.AutoInstall = false;
        if (args.Length == 2 && args[0] == "ini")
        {
            Hashtable values = VirtPackage.QuickReadIniValues(args[1]);
            if (values == null)
            {
                Console.Error.WriteLine("Cannot read " + args[1]);
                return 1;
            }
            Application.Run(new IniValuesForm(values));
            return 0;
        }

        ProxyAuth.AuthIfNeeded();
        if (new LoginForm().ShowDialog() != DialogResult.OK)
            return 1;
        ClientSettingsForm form = new ClientSettingsForm();
        form.SetUserName(LoginSingleton.UserName());
        form.ClientSettings = LoginSingleton.ClientSettings();
        form.ShowDialog();

        ClientSettings s = LoginSingleton.ClientSettings();
        Console.WriteLine("DefaultDownloadDir=" + s.DefaultDownloadDir);
        Console.WriteLine("AutoDownloadMyApps=" + s.AutoDownloadMyApps);
        Console.WriteLine("ConfirmRemove=" + s.ConfirmRemove);
        Console.WriteLine("OnRemoveDeleteCarrierExe=" + s.OnRemoveDeleteCarrierExe);
        Console.WriteLine("VotingEnabled=" + s.VotingEnabled);
        return 0;
    }
}
