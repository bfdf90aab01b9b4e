using System;
using System.Text.RegularExpressions;

namespace Evtelio.Client {
/// <summary>
/// Turns the generic folder names kept in settings and packages into this machine's folders.
/// </summary>
public static class ClientUtils {
	/// <summary>
	/// Expands %ExeDir% to the program's folder, %Name% of a special folder (%Personal%,
	/// %AppData%, %LocalAppData%, %Desktop%, ...) to that folder, and any other %VAR% from the
	/// environment; unknown names stay as they are. Separators are left as written.
	/// </summary>
	public static string GenericToLocalDir(string genericDir) {
		return Regex.Replace(genericDir ?? "", "%([^%]+)%", m => {
			string name = m.Groups[1].Value;
			Environment.SpecialFolder folder;
			if (name.Equals("ExeDir", StringComparison.InvariantCultureIgnoreCase))
				return Utils.MyPath();
			// %AppData%, %LocalAppData% and %CommonAppData% name the ...ApplicationData folders.
			if (name.EndsWith("AppData", StringComparison.InvariantCultureIgnoreCase))
				name = name.Substring(0, name.Length - "AppData".Length) + "ApplicationData";
			if (Enum.TryParse(name, true, out folder))
				return Environment.GetFolderPath(folder);
			return Environment.GetEnvironmentVariable(name) ?? m.Value;
		});
	}
}
}
