using System;
using System.IO;
using Evtelio.Client;
using LoginAccount.EvtelioOnlineSvc;
using Xunit;

namespace Evtelio.Tests
{
    [Collection("service")]
    public class LoginTests
    {
        readonly OnlineService service;
        public LoginTests(OnlineService service) { this.service = service; }

        [Fact]
        public void SignInRemovesStaleLicenceMemorizesAndIsRestoredByANewLogin()
        {
            // A licence file left from before must be gone after a successful sign-in.
            File.WriteAllText(LicData.LicFullFileName(), "stale");
            Login login = LoginSingleton.Instance.login;

            // With the third argument true the credentials are memorized, and the fresh Login
            // below reads them back.
            Assert.True(login.TryLogin("user@example.com", "secret", true, false));

            Assert.False(File.Exists(LicData.LicFullFileName()));
            Assert.True(LoginSingleton.IsLoggedIn());
            Assert.True(LoginSingleton.ClientSettings().ConfirmRemove);
            Login restored = new Login();
            Assert.Equal("user@example.com", restored.userName);
            Assert.Equal("secret", restored.password);
        }

        [Fact]
        public void WrongPasswordAndUnactivatedAccountFailAndRaiseLoginStatusChanged()
        {
            Login login = new Login();
            int changes = 0;
            // The handler asserts both flags are false each time, so the event comes after the
            // attempt has ended, not when it starts.
            login.LoginStatusChanged += (s, e) => { changes++; Assert.False(login.isLoggedIn); Assert.False(login.isLoginInProgress); };

            Assert.False(login.TryLogin("user@example.com", "wrong", false, false));
            Assert.False(login.TryLogin("new@example.com", "secret", false, false));

            // One event for each of the two failed attempts.
            Assert.Equal(2, changes);
            // A failed sign-in does not memorize its user name.
            Assert.NotEqual("new@example.com", new Login().userName);
        }

        [Fact]
        public void WithTheServerDownSignInCreationAndMailFailButActivationIsAssumed()
        {
            service.Stop();
            try
            {
                Login login = new Login();
                Assert.False(login.TryLogin("user@example.com", "secret", false, false));
                // Without a reachable service, creation reports ProviderError.
                Assert.Equal(MembershipCreateStatus.ProviderError, login.TryCreateUser("other@example.com", "pw", 0, AccountUsageInfo.None));
                Assert.False(login.SendActivationEmail("user@example.com", 0, AccountUsageInfo.None));
                // Unreachable, activation is assumed: even the unactivated account gives true.
                Assert.True(login.IsUserActivated("new@example.com", "secret"));
            }
            finally
            {
                service.Start();
            }
        }

        [Fact]
        public void LogoutForgetsTheRememberedUser()
        {
            Login login = new Login();
            Assert.True(login.TryLogin("user@example.com", "secret", true, false));

            // Logout clears the signed-in state, the account info and the memorized name, so a new
            // Login starts with no user name.
            login.Logout();

            Assert.False(login.isLoggedIn);
            Assert.Null(login.accountInfo);
            Assert.Null(new Login().userName);
        }

        [Fact]
        public void CreateUserOnceThenItIsADuplicateAndNotActivated()
        {
            Login login = new Login();
            string user = "created-" + Guid.NewGuid().ToString("N") + "@example.com";

            Assert.Equal(MembershipCreateStatus.Success, login.TryCreateUser(user, "pw", 0, AccountUsageInfo.None));
            Assert.Equal(MembershipCreateStatus.DuplicateUserName, login.TryCreateUser(user, "pw", 0, AccountUsageInfo.None));
            // A newly created account starts unactivated.
            Assert.False(login.IsUserActivated(user, "pw"));
        }

        [Fact]
        public void IsUserActivatedIsFalseOnlyForAnUnactivatedAccount()
        {
            Login login = new Login();
            Assert.True(login.IsUserActivated("user@example.com", "secret"));
            // The password does not matter: a wrong one still gives true for the activated
            // account.
            Assert.True(login.IsUserActivated("user@example.com", "wrong"));
            Assert.False(login.IsUserActivated("new@example.com", "secret"));
        }

        [Fact]
        public void SendActivationEmailReachesTheServiceAndFailsForAnUnknownUser()
        {
            Login login = new Login();
            Assert.True(login.SendActivationEmail("new@example.com", 1, AccountUsageInfo.None));
            Assert.True(service.Recorded("activation-mail new@example.com"));
            // An unknown user gives false.
            Assert.False(login.SendActivationEmail("nobody@example.com", 0, AccountUsageInfo.None));
        }
    }
}
