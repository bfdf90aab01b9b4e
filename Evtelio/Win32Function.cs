namespace Evtelio {
using System;
using System.Globalization;

public static class Win32Function {
	static readonly string[] units = { "KB", "MB", "GB", "TB", "PB", "EB" };

	/// <summary>
	/// A byte count as the shell shows it: "532 bytes" below 1 KB, else three significant digits
	/// of the largest unit that keeps the number under 1000, cut rather than rounded ("1.50 KB",
	/// "12.3 MB", "0.99 MB" for 1023 KB).
	/// </summary>
	public static string StrFormatByteSize64(long size) {
		if (size < 1024)
			return size.ToString(CultureInfo.CurrentCulture) + " bytes";
		double value = size / 1024.0;
		int unit = 0;
		while (value >= 1000 && unit < units.Length - 1) {
			value /= 1024;
			unit++;
		}
		int decimals = value < 10 ? 2 : value < 100 ? 1 : 0;
		double scale = Math.Pow(10, decimals);
		value = Math.Floor(value * scale) / scale;
		return value.ToString("F" + decimals, CultureInfo.CurrentCulture) + " " + units[unit];
	}
}
}
