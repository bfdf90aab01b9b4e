namespace Evtelio {
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

/// <summary>
/// Small file, process and string helpers shared by the client's parts.
/// </summary>
public static class Utils {
	/// <summary>
	/// The folder of the running program, without a trailing separator.
	/// </summary>
	public static string MyPath() {
		return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
	}

	public static bool Is32Bit() {
		return IntPtr.Size == 4;
	}

	/// <summary>
	/// Deletes the file if it exists; true when no file of that name is left.
	/// </summary>
	public static bool KillFile(string fileName) {
		try {
			if(File.Exists(fileName))
				File.Delete(fileName);
		} catch {
			;
		}
		return !File.Exists(fileName);
	}

	/// <summary>
	/// Opens a document or address with the program the system associates with it.
	/// </summary>
	public static void ShellExec(string fileOrUrl) {
		try {
			Process.Start(new ProcessStartInfo(fileOrUrl) { UseShellExecute = true });
		} catch {
			;
		}
	}

	/// <summary>
	/// Starts a program; with waitEnd, waits for it and sets retCode to its exit code. False when it
	/// could not be started.
	/// </summary>
	public static bool ExecProg(string fileName, string args, ref int retCode, bool waitEnd) {
		try {
			using(Process p = Process.Start(new ProcessStartInfo(fileName, args ?? "") { UseShellExecute = false })) {
				if(waitEnd) {
					p.WaitForExit();
					retCode = p.ExitCode;
				}
			}
			return true;
		} catch {
			return false;
		}
	}

	/// <summary>
	/// Compares dotted versions part by part as numbers ("1.10" is above "1.9"; a missing or
	/// non-numeric part counts as 0): below 0, 0 or above 0, like String.Compare.
	/// </summary>
	public static int CompareVersions(string version1, string version2) {
		string[] p1 = (version1 ?? "").Split('.');
		string[] p2 = (version2 ?? "").Split('.');
		for(int i = 0; i < Math.Max(p1.Length, p2.Length); i++) {
			int n1 = 0, n2 = 0;
			if(i < p1.Length) int.TryParse(p1[i], out n1);
			if(i < p2.Length) int.TryParse(p2[i], out n2);
			if(n1 != n2)
				return n1.CompareTo(n2);
		}
		return 0;
	}

	/// <summary>
	/// Upper-cases the first letter of every word and leaves the others as they are.
	/// </summary>
	public static string CapitalizeWords(string text) {
		StringBuilder sb = new StringBuilder(text);
		for(int i = 0; i < sb.Length; i++) {
			if(i == 0 || Char.IsWhiteSpace(sb[i - 1]))
				sb[i] = Char.ToUpper(sb[i]);
		}
		return sb.ToString();
	}
}
}
