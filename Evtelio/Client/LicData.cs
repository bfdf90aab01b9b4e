/*
 * Forwards license-data calls to a native packager library, picking its 32-bit or 64-bit build at
 * run time, and names the license file used by the login code. Each public method calls the import
 * that matches what Utils.Is32Bit reports.
 */
namespace Evtelio.Client
{
	using System;
	using System.IO;
	using System.Windows.Forms;
	using System.Runtime.InteropServices;
	using Evtelio.Client;

	public class LicData
	{
		const string DLL32 = "PackagerDll.dll";
		const string DLL64 = "PackagerDll64.dll";

		/// <summary>
		/// Each native export is declared twice under one EntryPoint name, once per DLL, because a
		/// process can only load the DLL built for its own bitness.
		/// </summary>
		[DllImportAttribute(DLL32, EntryPoint = "LicDataSaveToFile", CallingConvention = CallingConvention.StdCall,
		  CharSet = CharSet.Unicode)]
		private static extern int LicDataSaveToFile32([In]string FileName, [In]string LicStr);

		[DllImportAttribute(DLL64, EntryPoint = "LicDataSaveToFile", CallingConvention = CallingConvention.StdCall,
		  CharSet = CharSet.Unicode)]
		private static extern int LicDataSaveToFile64([In]string FileName, [In]string LicStr);

		[DllImportAttribute(DLL32, EntryPoint = "LicDataResetCache", CallingConvention = CallingConvention.StdCall,
		  CharSet = CharSet.Unicode)]
		static extern int LicDataResetCache32();

		[DllImportAttribute(DLL64, EntryPoint = "LicDataResetCache", CallingConvention = CallingConvention.StdCall,
		  CharSet = CharSet.Unicode)]
		static extern int LicDataResetCache64();

		/// <summary>
		/// Passes the native int result back without interpreting it.
		/// </summary>
		public static Int32 LicDataSaveToFile([In]string FileName, [In]string LicStr)
		{
			int res = Utils.Is32Bit() ? LicDataSaveToFile32(FileName, LicStr) : LicDataSaveToFile64(FileName, LicStr);
			return res;
		}
		public static Int32 LicDataResetCache()
		{
			int res = Utils.Is32Bit() ? LicDataResetCache32() : LicDataResetCache64();
			return res;
		}
		/// <summary>
		/// Login.TryLogin writes new license data to this path, or deletes the file when the
		/// account returns none.
		/// </summary>
		public static string LicFullFileName()
		{
			return Path.Combine(Utils.MyPath(), "License.dat");
		}
	}
}
