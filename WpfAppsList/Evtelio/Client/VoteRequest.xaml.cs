/*
 * A small popup window asks the user to rate one app with a thumb up or down. The constructor
 * fills labels and the icon from an AppItem, keeps the vote callback, and pins the window to the
 * bottom-right of the work area. A thumb click hands the item and the choice to that callback on a
 * new thread, then fades out and closes. The close button may first store a per-app registry flag.
 */
using System.Windows;
using System.Windows.Controls;
using System;
using System.Windows.Input;
using Evtelio.Client.AppsView;
using Evtelio;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using Microsoft.Win32;

namespace Evtelio.Client
{
	public partial class VoteRequest : Window
	{
		public AppItem AppItem = null;

		public delegate void ThumbAppFunc(object data);
		/// <summary>
		/// Receives one object; ThumbClick packs it as { AppItem, works, false, null } and runs it
		/// off the UI thread, so any UI work inside needs the dispatcher.
		/// </summary>
		private ThumbAppFunc ThumbApp = null;

		/// <summary>
		/// Leaves AppItem and ThumbApp unset and the labels empty.
		/// </summary>
		public VoteRequest()
		{
			InitializeComponent();
			DataContext = this;
		}

		public VoteRequest(AppItem appItem, ThumbAppFunc thumbApp)
		{
			InitializeComponent();
			DataContext = this;

			appNameLbl.Text = appItem.AppID;
			versionLbl.Text = appItem.Version;
			packagedLbl.Text = appItem.Publisher;
			// Only library items with no image but a cloud package id read the cached icon, e.g.
			// id "X" gives <MyPath>\LibCache.Icons\X.icon; if that file is absent the image stays
			// blank.
			if (appItem is LibraryAppItem && appItem.Image == null && !string.IsNullOrEmpty(appItem.CloudPkgId))
			{
				string pfnIcon = System.IO.Path.Combine(Evtelio.Utils.MyPath(), CacheRoot("Icons") + "\\" + appItem.CloudPkgId + ".icon");
				if (System.IO.File.Exists(pfnIcon))
				{
					BitmapImage app_icon_source = new BitmapImage();
					app_icon_source.BeginInit();
					app_icon_source.UriSource = new Uri(pfnIcon);
					app_icon_source.EndInit();
					image.Source = app_icon_source;
				}
			}
			else
			{
				image.Source = WpfUtils.SystemDrawingImageToSystemWindowsMediaImageSource(appItem.Image);
			}

			this.AppItem = appItem;
			this.ThumbApp = thumbApp;

			this.WindowStartupLocation = WindowStartupLocation.Manual;
			// Bottom-right of the primary working area, so the window sits above the taskbar;
			// Width and Height come from the XAML (320x170). WorkArea is in the window's own
			// device-independent units, whatever the display scaling and taskbar side.
			Rect wa = SystemParameters.WorkArea;
			this.Left = wa.Right - this.Width;
			this.Top = wa.Bottom - this.Height;

		}

		public string CacheRoot(string libName)
		{
			// "Icons" becomes the folder name "LibCache.Icons".
			return "LibCache." + libName;
		}

		private void DragAreaGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
				DragMove();
		}

		private void CloseBtn_Click(object sender, EventArgs e)
		{
			if (dontAskAgainCheckBox.IsChecked == true)
			{
				// A registry error is swallowed so the window still closes.
				try
				{
					// Writes DWORD Voted=999 under HKCU\Software\VOS\<AppID>.
					RegistryKey rkey = Registry.CurrentUser.CreateSubKey("Software\\VOS\\" + AppItem.AppID);
					if (rkey != null)
					{
						rkey.SetValue("Voted", 999, RegistryValueKind.DWord);
						rkey.Close();
					}
				}
				catch { }
			}

			Close();
		}

		private bool thumbClicked;

		private void ThumbClick(bool works)
		{
			// One vote a window: a click during the fade-out sends nothing more.
			if (thumbClicked)
				return;
			thumbClicked = true;
			System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(ThumbApp));
			th.Start(new object[] { AppItem, works, false, null });
			var closing = TryFindResource("Closing") as Storyboard;
			// Close waits for the fade to finish.
			closing.Completed += new EventHandler((object s, EventArgs re) =>
			{
				Close();
			});
			closing.Begin(this);
		}

		private void ThumbUp_Click(object sender, MouseButtonEventArgs e)
		{
			ThumbClick(true);
		}

		private void ThumbDown_Click(object sender, MouseButtonEventArgs e)
		{
			ThumbClick(false);
		}
	}
}
