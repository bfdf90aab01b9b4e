using System;
using Evtelio.Client.AppsView;

namespace WpfAppsList {
	/// <summary>A download that waits for a free place under AppsList.DownloadApp's limit.</summary>
	public class WpfPendingDownload {
		public AppsList lv;
		public AppItem appItem;
		public bool execWhenDone;

		public WpfPendingDownload(AppsList lv, AppItem appItem, bool execWhenDone) {
			this.lv = lv;
			this.appItem = appItem;
			this.execWhenDone = execWhenDone;
		}
	}

	/// <summary>What AppsList hands a download, to find again when it ends.</summary>
	public class WpfDownloaderLibData {
		public AppItem appItem;
		public bool execWhenDone;
		public AppsList lv;
	}

	public class DownloadEndedEventArgs : EventArgs {
		public WpfDownloaderLibData downloaderLibData;
	}
}
