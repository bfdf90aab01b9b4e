namespace Evtelio.Client {
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Protects short secrets (remembered credentials) with the system's data protection, as base64
/// text that fits a registry value.
/// </summary>
public static class DPAPI {
	/// <summary>The key the data is protected with; the machine's is the one the client uses.</summary>
	public enum KeyType { LocalMachine }

	public static string Encrypt(KeyType keyType, string text, string entropy) {
		byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(text), Encoding.UTF8.GetBytes(entropy),
			DataProtectionScope.LocalMachine);
		return Convert.ToBase64String(data);
	}

	/// <summary>
	/// Throws when the text was not made by Encrypt with the same entropy. The data carries no
	/// description, so description is always empty.
	/// </summary>
	public static string Decrypt(string text, string entropy, out string description) {
		description = "";
		byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), Encoding.UTF8.GetBytes(entropy),
			DataProtectionScope.LocalMachine);
		return Encoding.UTF8.GetString(data);
	}
}
}
