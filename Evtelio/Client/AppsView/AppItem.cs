/*
 * Models the apps that the apps views list: AppItem holds catalogue data set once by its
 * constructor, and only DownloadProgress notifies bound views. The subclasses add only
 * pass-through constructors, apart from LibraryAppItem's favourite flag. ThumbApp is a static
 * thread entry that posts a vote to the online service, then records it in the registry whatever
 * the service did.
 */
using System;
using System.ComponentModel;
using LoginAccount.EvtelioOnlineSvc;
using Microsoft.Win32;

namespace Evtelio.Client.AppsView {
	public enum AppActionType {
		None, Run, DownloadAndRun, Download, Cancel, Stop, Remove, ClearData, Edit, Integrate, VirtualIntegration,
		AppActionCreateShortcuts, JumpTo, Favorite, UnFavorite, ReviewThumbUp, ReviewThumbDown, Properties
	}

	public enum AppIntegrationMode { Embedded, VirtualIntegration }

	/// <summary>
	/// An application as the apps views show it. The views bind its properties; DownloadProgress
	/// (0 to 100, -1 when no download runs) notifies them of changes.
	/// </summary>
	public class AppItem : INotifyPropertyChanged {
		/// <summary>
		/// Raised only from the DownloadProgress setter, on every set even when the value is
		/// unchanged; setting any other property notifies nothing.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public string AppID { get; set; }
		public string FriendlyName { get; set; }
		public string Publisher { get; set; }
		public string Version { get; set; }
		public string BuildUid { get; set; }
		public string Streamer { get; set; }
		public long ExeSize { get; set; }
		public string EngineVersion { get; set; }
		public string CloudPkgId { get; set; }
		public string Group { get; set; }
		public System.Drawing.Image Image { get; set; }
		public int PopularityIndex { get; set; }
		public AppIntegrationMode IntegrationMode { get; set; }
		public bool IsRunning { get; set; }

		double m_DownloadProgress = -1;
		public double DownloadProgress {
			get { return m_DownloadProgress; }
			set {
				m_DownloadProgress = value;
				if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DownloadProgress"));
			}
		}

		/// <summary>
		/// Group, Image, PopularityIndex, IsRunning and IntegrationMode keep their defaults, so
		/// IntegrationMode starts as Embedded, the enum's first member.
		/// </summary>
		public AppItem(string appId, string friendlyName, string publisher, string version, string buildUid, string streamer, long exeSize, string engineVersion, string cloudPkgId) {
			AppID = appId;
			FriendlyName = friendlyName;
			Publisher = publisher;
			Version = version;
			BuildUid = buildUid;
			Streamer = streamer;
			ExeSize = exeSize;
			EngineVersion = engineVersion;
			CloudPkgId = cloudPkgId;
		}

		/// <summary>
		/// Sends the signed-in user's vote on a worker thread. data is { AppItem item, bool works,
		/// ... }. The vote is remembered as "Voted" under Software\VOS\AppID, so it is not asked
		/// again, even when the service cannot be reached.
		/// </summary>
		public static void ThumbApp(object data) {
			// These casts are outside both try blocks, so data of another shape throws here.
			object[] args = (object[])data;
			AppItem item = (AppItem)args[0];
			bool works = (bool)args[1];
			string user, pwd;
			LoginSingleton.GetUserNamePassword(out user, out pwd);
			EvtelioOnlineSvcClient client = null;
			try {
				client = new EvtelioOnlineSvcClient();
				// A failed call is swallowed; the vote is still recorded in the registry below.
				client.LibraryAppVote(user, pwd, item.CloudPkgId, works);
			} catch {
				;
			} finally {
				// Abort runs after success or failure alike and drops the channel at once instead
				// of closing it gracefully.
				if (client != null) client.Abort();
			}
			try {
				// CreateSubKey opens the key or creates it; works is stored as 1, a problem report
				// as 0.
				using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\VOS\\" + item.AppID))
					key.SetValue("Voted", works ? 1 : 0, RegistryValueKind.DWord);
			} catch {
				;
			}
		}
	}

	public class LibraryAppItem : AppItem {
		/// <summary>
		/// Nothing in this class keeps the flag in step with AppStateSingleton.IsFavorite, which
		/// reads the shared set instead.
		/// </summary>
		public bool AmIFavoriteAppItem { get; set; }

		public LibraryAppItem(string appId, string friendlyName, string publisher, string version, string buildUid, string streamer, long exeSize, string engineVersion, string cloudPkgId)
			: base(appId, friendlyName, publisher, version, buildUid, streamer, exeSize, engineVersion, cloudPkgId) { }
	}

	/// <summary>
	/// Derives from LibraryAppItem, so it carries the favourite flag and passes any LibraryAppItem
	/// type test.
	/// </summary>
	public class UpdateAppItem : LibraryAppItem {
		public UpdateAppItem(string appId, string friendlyName, string publisher, string version, string buildUid, string streamer, long exeSize, string engineVersion, string cloudPkgId)
			: base(appId, friendlyName, publisher, version, buildUid, streamer, exeSize, engineVersion, cloudPkgId) { }
	}

	public class DeployedAppItem : AppItem {
		public DeployedAppItem(string appId, string friendlyName, string publisher, string version, string buildUid, string streamer, long exeSize, string engineVersion, string cloudPkgId)
			: base(appId, friendlyName, publisher, version, buildUid, streamer, exeSize, engineVersion, cloudPkgId) { }
	}

	/// <summary>
	/// Derives from DeployedAppItem, so running items also match DeployedAppItem tests; the
	/// IsRunning flag on AppItem is separate from this type.
	/// </summary>
	public class RunningAppItem : DeployedAppItem {
		public RunningAppItem(string appId, string friendlyName, string publisher, string version, string buildUid, string streamer, long exeSize, string engineVersion, string cloudPkgId)
			: base(appId, friendlyName, publisher, version, buildUid, streamer, exeSize, engineVersion, cloudPkgId) { }
	}
}
