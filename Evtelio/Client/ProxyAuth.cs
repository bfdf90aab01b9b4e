/*
 * Makes sure the default web proxy carries credentials that let the account service be reached.
 * AuthIfNeeded probes with CredentialsRequired. On a 407 it first applies proxy credentials stored
 * DPAPI-encrypted in the registry, then keeps prompting with a login box until the probe passes or
 * the user cancels, and stores the last typed pair when the remember box is checked.
 */
namespace Evtelio.Client {
using System;
using System.Net;
using Microsoft.Win32;
using LoginAccount.EvtelioOnlineSvc;

public class ProxyAuth {
	
	public static void AuthIfNeeded() {
		string description;
		SimpleLoginBox sl;
		do {
			if(!ProxyAuth.CredentialsRequired()) return;
			try {
				RegistryKey hkSoftware = Registry.CurrentUser.CreateSubKey(@"Software\Evtelio");
				string us = (string)hkSoftware.GetValue("ProxyUser");
				string ps = (string)hkSoftware.GetValue("ProxyPwd");
				hkSoftware.Close();
				string u = DPAPI.Decrypt(us, "<user-entropy>", out description);
				string p = DPAPI.Decrypt(ps, "<password-entropy>", out description);
				System.Net.WebRequest.DefaultWebProxy.Credentials = new System.Net.NetworkCredential(u, p);
				// The stored pair is reloaded and retried at the start of every pass, before the
				// box is shown again.
				if(!ProxyAuth.CredentialsRequired()) return;
			} catch {
				;
			}
			sl = new SimpleLoginBox();
			sl.groupBox.Text = "Proxy authentication";
			// Cancelling exits without saving anything.
			if(sl.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
			System.Net.WebRequest.DefaultWebProxy.Credentials = new System.Net.NetworkCredential(sl.tbUserName.Text, sl.tbPassword.Text);
		} while(ProxyAuth.CredentialsRequired());
		// Reached only after typed credentials pass the probe, because success with stored ones
		// returns earlier. This also means sl has been assigned here.
		if(sl.cbMemorize.Checked) {
			try {
				RegistryKey hkSoftware = Registry.CurrentUser.CreateSubKey(@"Software\Evtelio");
				hkSoftware.SetValue("ProxyUser", DPAPI.Encrypt(DPAPI.KeyType.LocalMachine, sl.tbUserName.Text, "<user-entropy>"));
				hkSoftware.SetValue("ProxyPwd", DPAPI.Encrypt(DPAPI.KeyType.LocalMachine, sl.tbPassword.Text, "<password-entropy>"));
				hkSoftware.Close();
			} catch {
				;
			}
		}
	}

	/// <summary>
	/// Probes by validating a dummy account. It returns true only when the inner WebException
	/// message contains 407, the HTTP Proxy Authentication Required status. A bypassed endpoint
	/// returns false without any call, and any other outcome also returns false.
	/// </summary>
	static bool CredentialsRequired() {
		EvtelioOnlineSvcClient client = new EvtelioOnlineSvcClient();
		try {
			if(System.Net.WebRequest.DefaultWebProxy.IsBypassed(client.Endpoint.Address.Uri)) return false;
			try {
				client.AccountValidate("username@username.example", "password");
			} catch (Exception e) {
				if(e.InnerException is System.Net.WebException) {
					System.Net.WebException w = (System.Net.WebException)e.InnerException;
					if(!String.IsNullOrEmpty(w.Message) && w.Message.Contains("407"))
						return true;
				}
			}
			return false;
		}
		finally {
			if(client.State == System.ServiceModel.CommunicationState.Faulted) client.Abort(); else client.Close();
		}
	}
}
}
