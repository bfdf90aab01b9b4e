using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Evtelio.Client;
using Evtelio.Client.AppsView;
using Microsoft.Win32;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Joining the "service" collection gives this class the one OnlineService instance shared with
    /// DialogTests and LoginTests, and xUnit then runs none of these classes in parallel with each
    /// other.
    /// </summary>
    [Collection("service")]
    public class AppModelTests
    {
        readonly OnlineService service;
        public AppModelTests(OnlineService service) { this.service = service; }

        /// <summary>
        /// The GUID in "N" form (32 hex digits, no hyphens) gives each call a different first
        /// argument.
        /// </summary>
        static LibraryAppItem NewItem(string cloudPkgId)
        {
            return new LibraryAppItem("Test App " + Guid.NewGuid().ToString("N"), "Test App", "Publisher", "1.0", "uid", "", 2048L, "1.9", cloudPkgId);
        }

        [Fact]
        public void ThumbAppSendsTheSignedInUsersVoteAndRemembersIt()
        {
            // The sign-in must succeed first, because the vote line expected below carries the
            // signed-in user's name.
            Assert.True(LoginSingleton.Instance.login.TryLogin("user@example.com", "secret", false, false));
            LibraryAppItem item = NewItem("4242");

            // As VoteRequest runs it: on a worker thread, with { item, works, false, null }.
            Thread th = new Thread(new ParameterizedThreadStart(AppItem.ThumbApp));
            th.Start(new object[] { item, false, false, null });
            // Join makes the checks below run only after ThumbApp has finished on its thread.
            th.Join();

            Assert.True(service.Recorded("vote 4242 problem user@example.com"));
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\VOS\\" + item.AppID))
                Assert.NotNull(key.GetValue("Voted"));
            Registry.CurrentUser.DeleteSubKeyTree("Software\\VOS\\" + item.AppID);
        }

        [Fact]
        public void DeployedAndUpToDateOnlyWhileTheRegisteredCarrierExeIsThere()
        {
            LibraryAppItem item = NewItem("7");
            Assert.False(AppStateSingleton.IsDeployedAndUpToDate(item));

            // Registered as AppsList.RegisterLocalApp does it.
            string carrier = Path.GetTempFileName();
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\VOS\\" + item.AppID))
                key.SetValue("CarrierExeName", carrier);
            Assert.True(AppStateSingleton.IsDeployedAndUpToDate(item));

            File.Delete(carrier);
            // With the carrier file gone, the same registry entry no longer counts as deployed.
            Assert.False(AppStateSingleton.IsDeployedAndUpToDate(item));
            Registry.CurrentUser.DeleteSubKeyTree("Software\\VOS\\" + item.AppID);
        }

        [Fact]
        public void StrFormatByteSize64ShowsThreeSignificantDigitsOfTheFittingUnit()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Invariant culture fixes the decimal separator as "." so the expected strings match
            // on any machine.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("532 bytes", Win32Function.StrFormatByteSize64(532));
                Assert.Equal("1.50 KB", Win32Function.StrFormatByteSize64(1536));
                // 150*1024+1000 = 154600 bytes = 150.98 KB, shown as "150 KB": digits are cut, not
                // rounded.
                Assert.Equal("150 KB", Win32Function.StrFormatByteSize64(150 * 1024 + 1000));
                // 1023*1024 bytes = 0.999 MB; rather than four KB digits, the next unit is used,
                // cut to "0.99 MB".
                Assert.Equal("0.99 MB", Win32Function.StrFormatByteSize64(1023 * 1024));
                // 12939428 / 1048576 = 12.34, cut to three significant digits.
                Assert.Equal("12.3 MB", Win32Function.StrFormatByteSize64(12939428));
                Assert.Equal("5.00 GB", Win32Function.StrFormatByteSize64(5L << 30));
            }
            finally
            {
                // Restored in finally so a failed assert does not leave later tests on this thread
                // in invariant culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CompareVersionsComparesEachPartAsANumber()
        {
            // AppsListItem offers integration for engines above "1.8".
            Assert.True(Utils.CompareVersions("1.9", "1.8") > 0);
            // Parts compare as numbers: 10 > 8, where a string comparison would put "1.10" first.
            Assert.True(Utils.CompareVersions("1.10", "1.8") > 0);
            Assert.True(Utils.CompareVersions("2", "1.8") > 0);
            // A missing part counts as zero, so "1.8" equals "1.8.0".
            Assert.Equal(0, Utils.CompareVersions("1.8.0", "1.8"));
            Assert.True(Utils.CompareVersions("1.7.9", "1.8") < 0);
            // null ranks below any version.
            Assert.True(Utils.CompareVersions(null, "1.8") < 0);
        }
    
        [Fact]
        public void GenericToLocalDirExpandsTheProgramsAndSpecialFolders()
        {
            Assert.Equal(Utils.MyPath() + "\\Evtelio.Downloads", ClientUtils.GenericToLocalDir("%ExeDir%\\Evtelio.Downloads"));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\VOS", ClientUtils.GenericToLocalDir("%AppData%\\VOS"));
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Evtelio Apps", ClientUtils.GenericToLocalDir("%Personal%\\Evtelio Apps"));
            // A token that names no known folder is left in the path as it is.
            Assert.Equal("%NoSuchFolder%\\x", ClientUtils.GenericToLocalDir("%NoSuchFolder%\\x"));
        }
    }
}
