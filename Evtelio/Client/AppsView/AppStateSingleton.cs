using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Evtelio.Client.AppsView {
	/// <summary>
	/// State that every apps view shares: the user's favourite packages, which the host keeps up to
	/// date on the Favorite and UnFavorite actions, and the refresh broadcast.
	/// </summary>
	public class AppState {
		public HashSet<string> FavoriteCloudPkgIds = new HashSet<string>();

		/// <summary>Raised with the package id whose items every apps view refreshes.</summary>
		public event Action<string> RefreshByCloudPkgId;

		public void RefreshBroadcastByCloudPkgId(string cloudPkgId) {
			Action<string> refresh = RefreshByCloudPkgId;
			if (refresh != null) refresh(cloudPkgId);
		}
	}

	public class AppStateSingleton {
		public AppState appState;
		private static volatile AppStateSingleton instance;
		private static object syncRoot = new Object();

		private AppStateSingleton() {
			appState = new AppState();
		}

		public static AppStateSingleton Instance {
			get {
				if (instance == null) {
					lock (syncRoot) {
						if (instance == null)
							instance = new AppStateSingleton();
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// Whether the app's package is registered on this machine (Software\VOS\AppID, as
		/// AppsList.RegisterLocalApp writes it) and its carrier exe is still there.
		/// </summary>
		public static bool IsDeployedAndUpToDate(AppItem appItem) {
			try {
				using (RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\VOS\\" + appItem.AppID)) {
					string carrierExe = key == null ? null : key.GetValue("CarrierExeName") as string;
					return !string.IsNullOrEmpty(carrierExe) && File.Exists(carrierExe);
				}
			} catch {
				return false;
			}
		}

		public static bool IsFavorite(AppItem appItem) {
			AppState state = Instance.appState;
			lock (state.FavoriteCloudPkgIds) {
				return appItem.CloudPkgId != null && state.FavoriteCloudPkgIds.Contains(appItem.CloudPkgId);
			}
		}
	}
}
