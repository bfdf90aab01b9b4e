/*
 * Holds the signed-in state of the online account and talks to the remote account service over
 * WCF. The Login constructor reloads credentials that MemorizeLogin stored DPAPI-encrypted under
 * the current user's registry key. TryLogin validates them with the service, writes or deletes the
 * license file from the returned account info, and raises LoginStatusChanged on both success and
 * failure. Logout clears the fields and the stored values. LoginSingleton exposes one shared Login
 * and reads or writes its fields inside a lock on Login.Lock.
 */
namespace Evtelio.Client {
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows.Forms;
using Microsoft.Win32;
using LoginAccount.EvtelioOnlineSvc;

public class Login {
	public string userName;
	public string password;
	/// <summary>
	/// Set and read only through LoginSingleton.SvcClientId in the code shown.
	/// </summary>
	public Guid? svcClientId;
	public string svcProductId;
	public LoginAccount.EvtelioOnlineSvc.AccountInfo accountInfo;
	public bool isLoggedIn;
	/// <summary>
	/// True only while TryLogin is running; cleared in its finally block before any status event on
	/// success.
	/// </summary>
	public bool isLoginInProgress;
	/// <summary>
	/// Lock object that LoginSingleton uses around every access to these fields.
	/// </summary>
	public object Lock;
	/// <summary>
	/// A plain delegate field, not an event, so assigning to it replaces all existing handlers.
	/// </summary>
	public EventHandler LoginStatusChanged;

	[DllImport("kernel32.dll", CharSet = CharSet.Auto, EntryPoint = "RtlSecureZeroMemory")]
    static extern void SecureZeroMemory(IntPtr ptr, IntPtr cnt);
	
	/// <summary>
	/// Any failure while reading or decrypting is swallowed, which leaves userName and password
	/// unset. isLoggedIn stays false, so remembered credentials are loaded but not checked against
	/// the service.
	/// </summary>
	public Login() {
		Lock = new object();
		
		try {
			// CreateSubKey creates the key if it is missing, so a first run does not fail at this
			// point.
			RegistryKey hkSoftware = Registry.CurrentUser.CreateSubKey(@"Software\Evtelio");
			string us = (string)hkSoftware.GetValue("OnlineUser");
			string ps = (string)hkSoftware.GetValue("OnlinePwd");
			hkSoftware.Close();
			string description;
			// The entropy strings must match those passed to DPAPI.Encrypt in MemorizeLogin, or
			// decryption fails and the catch below swallows the error.
			userName = DPAPI.Decrypt(us, "<user-entropy>", out description);
			password = DPAPI.Decrypt(ps, "<password-entropy>", out description);
		} catch {
			;
		}
	}

	/// <summary>
	/// The fields are overwritten only after AccountValidate succeeds, so a failed attempt keeps
	/// the previous userName and password but sets isLoggedIn to false. Exceptions never escape;
	/// they produce a false return, and a message box when displayError is set.
	/// </summary>
	public bool TryLogin(string userName, string password, bool memorize, bool displayError) {
		isLoginInProgress = true;
		EvtelioOnlineSvcClient client = null;
		try {
			client = new EvtelioOnlineSvcClient();
			accountInfo = client.AccountValidate(userName, password);
			// An empty license string deletes any existing license file, so it cannot outlive the
			// account data that returned none.
			if(String.IsNullOrEmpty(accountInfo.LicDataStr))
				Utils.KillFile(LicData.LicFullFileName());
			else
				LicData.LicDataSaveToFile(LicData.LicFullFileName(), accountInfo.LicDataStr);
		} catch (Exception ex) {
			if(displayError) {
				// Both fault codes mean the account exists but is not usable yet, so the user is
				// offered a new activation mail instead of a login error.
				if(ex is FaultException && (((FaultException)ex).Code.Name == "UserProfileMissing" || ((FaultException)ex).Code.Name == "AccountNotActivated")) {
					if(MessageBox.Show("Account not yet activated. Resend activation email?", "Error", MessageBoxButtons.YesNo) == DialogResult.Yes) {
						SendActivationEmail(userName, 0, AccountUsageInfo.None);
					}
				} else if(ex is System.ServiceModel.EndpointNotFoundException) {
					MessageBox.Show(Messages.FailedLoginServerUnavailable);
				} else {
					MessageBox.Show(Messages.FailedLogin + "\n" + ex.Message);
				}
			}
			isLoginInProgress = false;
			isLoggedIn = false;
			if(LoginStatusChanged != null) LoginStatusChanged(this, new EventArgs());
			return false;
		} finally {
		isLoginInProgress = false;
		// A faulted WCF channel throws if closed, so it is aborted instead.
		if(client != null) { if(client.State == CommunicationState.Faulted) client.Abort(); else client.Close(); }
		}
		this.userName = userName;
		this.password = password;
		isLoggedIn = true;
		if(memorize) MemorizeLogin(userName, password);
		if(LoginStatusChanged != null) LoginStatusChanged(this, new EventArgs());
		return true;
	}

	/// <summary>
	/// res starts as ProviderError, so a failed call or a thrown exception returns that value.
	/// </summary>
	public MembershipCreateStatus TryCreateUser(string userName, string password, int subscribeToNews, AccountUsageInfo  accountUsageInfo) {
		MembershipCreateStatus res = MembershipCreateStatus.ProviderError;
		EvtelioOnlineSvcClient client = null;
		try {
			client = new EvtelioOnlineSvcClient();
			res = client.AccountCreate(userName, password, subscribeToNews, accountUsageInfo);
		} catch {
			;
		} finally {
			if(client != null) { if(client.State == CommunicationState.Faulted) client.Abort(); else client.Close(); }
		}
		return res;
	}

	public bool MemorizeLogin(string userName, string password) {
		RegistryKey hkSoftware = null;
		try {
			hkSoftware = Registry.CurrentUser.CreateSubKey(@"Software\Evtelio");
			hkSoftware.SetValue("OnlineUser", DPAPI.Encrypt(DPAPI.KeyType.LocalMachine, userName, "<user-entropy>"));
			hkSoftware.SetValue("OnlinePwd", DPAPI.Encrypt(DPAPI.KeyType.LocalMachine, password, "<password-entropy>"));
			return true;
		} catch {
			;
		} finally {
			if(hkSoftware != null) hkSoftware.Close();
		}
		return false;
	}

	/// <summary>
	/// Returns false only for the two not-activated fault codes. Success, network errors and any
	/// other fault all return true.
	/// </summary>
	public bool IsUserActivated(string userName, string password) {
		EvtelioOnlineSvcClient client = null;
		try {
			client = new EvtelioOnlineSvcClient();
			client.AccountValidate(userName, password);
			return true;
		} catch (Exception e) {
			if(e is FaultException) {
				if(((FaultException)e).Code.Name == "UserProfileMissing" || ((FaultException)e).Code.Name == "AccountNotActivated") {
					return false;
				}
			}
		} finally {
			if(client != null) { if(client.State == CommunicationState.Faulted) client.Abort(); else client.Close(); }
		}
		return true;
	}
	/// <summary>
	/// True means the service call returned without throwing.
	/// </summary>
	public bool SendActivationEmail(string userName, int subscribeToNews, AccountUsageInfo usageInfo) {
		EvtelioOnlineSvcClient client = null;
		try {
			client = new EvtelioOnlineSvcClient();
			client.AccountSendActivationMail(userName, subscribeToNews, usageInfo);
			return true;
		} catch {
			;
		} finally {
			if(client != null) { if(client.State == CommunicationState.Faulted) client.Abort(); else client.Close(); }
		}
		return false;
	}
	/// <summary>
	/// The name and password are overwritten with asterisks rather than nulled, so UserName()
	/// returns that text after logout, while GetUserNamePassword returns empty strings because
	/// isLoggedIn is false. DeleteValue with false ignores values that are already absent.
	/// </summary>
	public void Logout() {
		isLoggedIn = false;
		userName = "**************************";
		password = "**************************";
		accountInfo = null;
		RegistryKey hkSoftware = null;
		try {
			hkSoftware = Registry.CurrentUser.CreateSubKey(@"Software\Evtelio");
			hkSoftware.DeleteValue("OnlineUser", false);
			hkSoftware.DeleteValue("OnlinePwd", false);
		} catch {
			;
		} finally {
			if(hkSoftware != null) hkSoftware.Close();
		}
		if(LoginStatusChanged != null) LoginStatusChanged(this, new EventArgs());
	}
}

public class LoginSingleton {
	public Login login;
	/// <summary>
	/// volatile, so the unlocked first null check in Instance never sees a partly built object.
	/// </summary>
	private static volatile LoginSingleton instance;
	private static object syncRoot = new Object();

	private LoginSingleton() {
		login = new Login();
	}

	public static LoginSingleton Instance {
		get {
			// Double-checked locking: the outer check skips the lock once the instance exists, and
			// the inner check stops two threads that both passed the outer check from each
			// creating one.
			if(instance == null) {
				lock (syncRoot) {
					if(instance == null)
						instance = new LoginSingleton();
				}
			}

			return instance;
		}
	}
	public static bool IsLoggedIn() {
		lock(Instance.login.Lock) {
			return Instance.login.isLoggedIn;
		}
	}
	public static bool IsLoginInProgress() {
		lock(Instance.login.Lock) {
			return Instance.login.isLoginInProgress;
		}
	}
	public static string UserName() {
		lock(Instance.login.Lock) {
			return Instance.login.userName;
		}
	}
	public static string Password() {
		lock(Instance.login.Lock) {
			return Instance.login.password;
		}
	}
	/// <summary>
	/// Reads both values under one lock, so the returned pair belongs to the same login. When not
	/// logged in, both come back as empty strings.
	/// </summary>
	public static void GetUserNamePassword(out string userName, out string password) {
		lock(Instance.login.Lock) {
			if(Instance.login.isLoggedIn) {
				userName = Instance.login.userName;
				password = Instance.login.password;
			} else
				userName = password = "";
		}
	}
	public static AccountInfo AccountInfo() {
		lock(Instance.login.Lock) {
			return Instance.login.accountInfo;
		}
	}
	/// <summary>
	/// Dereferences accountInfo, which is null before the first successful login and after Logout,
	/// so callers must be logged in.
	/// </summary>
	public static ClientSettings ClientSettings() {
		lock(Instance.login.Lock) {
			return Instance.login.accountInfo.ClientSettings;
		}
	}
	public static Guid? SvcClientId {
		get {
			lock(Instance.login.Lock) {
				return Instance.login.svcClientId;
			}
		}
		set {
			lock(Instance.login.Lock) {
				Instance.login.svcClientId = value;
			}
		}
	}
	public static string SvcProductId {
		get {
			lock(Instance.login.Lock) {
				return Instance.login.svcProductId;
			}
		}
		set {
			lock(Instance.login.Lock) {
				Instance.login.svcProductId = value;
			}
		}
	}
	/// <summary>
	/// Assigning replaces the delegate stored on Login.
	/// </summary>
	public static EventHandler LoginStatusChanged {
		get {
			lock(Instance.login.Lock) {
				return Instance.login.LoginStatusChanged;
			}
		}
		set {
			lock(Instance.login.Lock) {
				Instance.login.LoginStatusChanged = value;
			}
		}
	}
}
}
