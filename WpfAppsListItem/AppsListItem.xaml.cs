/*
 * Displays one application entry as a WPF list item: size and group labels, an icon, a default
 * click action, two action buttons, a ready marker, a progress bar and a right-click menu. Setting
 * AppItem, directly or through its dependency property, runs ForceRefresh. ForceRefresh derives
 * the three actions from the item's runtime type and state, maps each one to an icon and tooltip
 * through SetImageAction, and loads a cached or placeholder icon when the item carries none. Every
 * left click, button press or menu choice becomes an AppActionType and is raised through the
 * single AppAction event, which hosts can also bind as a dependency property. Progress starts
 * through Downloading or a positive ProgressBar value and ends at zero, after which ForceRefresh
 * restores the normal actions; two converters turn drawing images and integration modes into image
 * sources, dash patterns and visibilities.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

using Evtelio;

namespace Evtelio.Client.AppsView {
    public partial class AppsListItem { 
        /// <summary>
        /// Carries the user's choice in an AppActionEventArgs; each raising site checks for a
        /// subscriber first, so with none attached clicks and menu choices do nothing.
        /// </summary>
        public event EventHandler AppAction;
        public event EventHandler AppStateCheck;

        /// <summary>
        /// The change callback assigns back through the AppItem property; the SetValue inside it
        /// stores an equal value, which does not call the callback again, so there is no loop.
        /// </summary>
        public static DependencyProperty AppItemProperty = DependencyProperty.Register(
            "AppItem", typeof(AppItem), typeof(AppsListItem),
            new PropertyMetadata(AppItemChanged));

        public static DependencyProperty AppActionProperty = DependencyProperty.Register(
            "AppAction", typeof(EventHandler), typeof(AppsListItem),
            new PropertyMetadata(AppActionChanged));

        public static DependencyProperty AppStateCheckProperty = DependencyProperty.Register(
            "AppStateCheck", typeof(EventHandler), typeof(AppsListItem),
            new PropertyMetadata(AppStateCheckChanged));
        
        public AppItem AppItem {
            get { return (AppItem)GetValue(AppItemProperty); }
            // Set both from code and from AppItemChanged, so a binding update also refreshes
            // labels, actions and the icon; a null item leaves them as they were.
            set { SetValue(AppItemProperty, value);  if (value != null) ForceRefresh(); } }
        /// <summary>
        /// Exposes the XAML icon element; ForceRefresh replaces its Source only when AppItem.Image
        /// is null, and otherwise leaves it as it was.
        /// </summary>
        public Image Image { get { return image; } }

        // The clickable actions
        private AppActionType m_defaultAction;
        /// <summary>
        /// The action raised when the body of the control is clicked with the left button; it has
        /// no icon of its own and appears only through the control's tooltip.
        /// </summary>
        public AppActionType DefaultAction {
            get {
                return m_defaultAction;
            }

            set {
                m_defaultAction = value;
                Image img = new Image();
                SetImageAction(m_defaultAction, ref img);
                // Uses a throwaway Image only to get the tooltip text SetImageAction would give;
                // with no default action a click does nothing, so there is no "Click to" tooltip.
                if (m_defaultAction == AppActionType.None)
                    ToolTip = null;
                else
                    ToolTip = "Click to " + img.ToolTip;
            }
        }

        private AppActionType m_btn1Action;
        /// <summary>
        /// Setting this swaps btn1Img's icon and tooltip at once, which needs AppItem already set,
        /// because every tooltip reads AppToolTip.
        /// </summary>
        public AppActionType Btn1Action { 
            get {
                return m_btn1Action;
            }

            set {
                m_btn1Action = value;
                SetImageAction(m_btn1Action, ref btn1Img);
            }
        }

        private AppActionType m_btn2Action;
        /// <summary>
        /// Works like Btn1Action for btn2Img; btnImg_MouseLeftButtonUp reports this action for any
        /// button press that did not come from btn1Img.
        /// </summary>
        public AppActionType Btn2Action { 
            get {
                return m_btn2Action;
            }

            set {
                m_btn2Action = value;
                SetImageAction(m_btn2Action, ref btn2Img);
            }
        }

        bool m_Downloading;
        /// <summary>
        /// Only a real change acts: true starts a determinate, cancellable bar and false ends it,
        /// so repeating the same value neither resets the bar nor reruns ForceRefresh.
        /// </summary>
        public bool Downloading {
            get {
                return m_Downloading;
            }
            set {
                if (m_Downloading == value)
                    return;
                m_Downloading = value;
                if (m_Downloading)
                    BeginProgressBar(false, true);
                else
                    EndProgressBar();
            }
        }

        bool m_IsSearchHighlighted;
        /// <summary>
        /// Captured in the constructor after InitializeComponent, so turning the highlight off
        /// returns the caption to whatever the XAML set.
        /// </summary>
        Brush saveCaptionBackground;
        Brush saveCaptionForeground;
        public bool IsSearchHighlighted {
            get {
                return m_IsSearchHighlighted;
            }
            set {
                // The brushes are applied even when the value is unchanged, so setting false twice
                // simply restores the saved brushes again.
                m_IsSearchHighlighted = value;
                if (m_IsSearchHighlighted) {
                    caption.Background = Brushes.Yellow;
                    caption.Foreground = Brushes.Black;
                }
                else {
                    caption.Background = saveCaptionBackground;
                    caption.Foreground = saveCaptionForeground;
                }
            }
        }

        // ToolTip in the case application doesn't have an explicit tooltip for the icon.
        public string AppToolTip {
            get {
				// Needs AppItem to be set. For example, AppID Foo with an empty CloudPkgId gives
				// "Foo (unmanaged)", and the action tooltips then read "Run - Foo (unmanaged)".
				string appToolTip = AppItem.AppID;
				// Put a special note on unmanaged applications.
                if (string.IsNullOrEmpty(AppItem.CloudPkgId))
					appToolTip += " (unmanaged)";
				return appToolTip;
            }
        }

        /// <summary>
        /// Hosts can drive the whole progress display just by setting Value on this bar; see
        /// progressBar_ValueChanged.
        /// </summary>
        public ProgressBar ProgressBar { get { return progressBar; } }

        public AppsListItem() {
            InitializeComponent();
            // Saved before any highlight can change them; IsSearchHighlighted puts these back.
            saveCaptionBackground = caption.Background;
            saveCaptionForeground = caption.Foreground;
        }

        /// <summary>
        /// Rebuilds the view from AppItem, which must not be null. It is also the step that returns
        /// the control to normal after EndProgressBar, since BeginProgressBar cleared all three
        /// actions.
        /// </summary>
        public void ForceRefresh() {
            sizeLbl.Content = Win32Function.StrFormatByteSize64(AppItem.ExeSize);
            categoryLbl.Content = AppItem.Group;

            AppActionType defAct, btn1Act, btn2Act;
            GetPossibleAppActions(AppItem, out defAct, out btn1Act, out btn2Act);
            // Each assignment goes through its setter, so the button images, the control tooltip
            // and their texts all follow from these three values.
            DefaultAction = defAct;
            Btn1Action = btn1Act;
            Btn2Action = btn2Act;

            // With CloudPkgId abc this is MyPath()\LibCache.Icons\abc.icon; the path is built even
            // for an empty id, but it is used only when the id is non-empty and the file exists.
            string cachedIconPath = Path.Combine(Utils.MyPath(), CacheRoot("Icons") + @"\" + AppItem.CloudPkgId + ".icon");
            if (AppItem.Image == null) {
                if (!string.IsNullOrEmpty(AppItem.CloudPkgId) && File.Exists(cachedIconPath)) {
                    BitmapImage bmpImage = new BitmapImage();
                    bmpImage.BeginInit();
                    bmpImage.UriSource = new Uri(cachedIconPath);
                    bmpImage.EndInit();
                    // Frozen, so the bitmap can no longer change and can be shared across threads.
                    bmpImage.Freeze();
                    image.Source = bmpImage;
                }
                else {
                    // A pack URI relative to the WpfAppsListItem assembly's resources, used when
                    // there is no id or no cached file.
                    BitmapImage bmpImage = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/Placeholder.png", UriKind.Relative));
                    bmpImage.Freeze();
                    image.Source = bmpImage;
                }
            }
        }

        /// <summary>
        /// Name of a cache folder under the application path; for example, "Icons" gives
        /// LibCache.Icons.
        /// </summary>
        public static string CacheRoot(string libName) { return "LibCache." + libName; }

        // Property Changers
        private static void AppItemChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
            AppsListItem listItem = source as AppsListItem;
            listItem.AppItem = (AppItem)args.NewValue;
        }

        private static void AppActionChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
            AppsListItem listItem = source as AppsListItem;
            // Assigning to the event from inside the class replaces its whole handler list, so a
            // bound handler drops any that were added with +=, and a null binding removes them
            // all.
            listItem.AppAction = (EventHandler)args.NewValue;
        }

        private static void AppStateCheckChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
            AppsListItem listItem = source as AppsListItem;
            // Follows the same replacement rule as AppActionChanged.
            listItem.AppStateCheck = (EventHandler)args.NewValue;
        }

        // progress bar
        public void BeginProgressBar(bool indeterminate, bool allowCancel) {
            // Clears the default click and the second button, so that during progress only Cancel
            // can be chosen, and only when allowCancel is true; ForceRefresh later puts the real
            // actions back.
            DefaultAction = AppActionType.None;
            Btn1Action = allowCancel ? AppActionType.Cancel : AppActionType.None;
            Btn2Action = AppActionType.None;
            // Changing Value raises progressBar_ValueChanged; when BeginProgressBar was called
            // from that handler, its flag makes the nested call return at once.
            ProgressBar.Value = 0;
            ProgressBar.IsIndeterminate = indeterminate;
            // The ready marker stays hidden while busy; only ForceRefresh for a non-favourite
            // library item can show it again.
            readyBtn.Visibility = System.Windows.Visibility.Hidden;
            ProgressBar.Visibility = System.Windows.Visibility.Visible;
        }

        public void EndProgressBar() {
            ProgressBar.Visibility = System.Windows.Visibility.Hidden;
            // userControl_MouseLeave skips this storyboard while the bar is visible, so it is
            // played here once the bar is hidden.
            Storyboard storyboardGlow = TryFindResource("OnMouseLeave1") as Storyboard;
            storyboardGlow.Begin(this);
            // Restores the actions that BeginProgressBar cleared and re-reads deployment and
            // favourite state, which may have changed during the work.
            ForceRefresh();
        }

        /// <summary>
        /// The type tests run in this order, so an item that passes more than one test gets the
        /// first branch. For example, a non-favourite library item that is deployed and up to date
        /// gets Run, Download and Favorite or UnFavorite, and shows readyBtn.
        /// </summary>
        private void GetPossibleAppActions(AppItem appItem, out AppActionType defaultAction, out AppActionType btn1, out AppActionType btn2) {
            if (appItem is UpdateAppItem) {
                defaultAction = AppActionType.Download;
                btn1 = AppActionType.None;
                btn2 = AppActionType.None;
            }
            else if (appItem is RunningAppItem) {
                defaultAction = AppActionType.None;
                btn1 = AppActionType.Stop;
                btn2 = AppActionType.None;
            }
            else if (appItem is DeployedAppItem) {
                defaultAction = AppActionType.Run;
                btn1 = AppActionType.Remove;
                // Only items with a non-empty CloudPkgId get a favourite toggle; the others get no
                // second button.
                if (!string.IsNullOrEmpty(appItem.CloudPkgId))
                    btn2 = (AppStateSingleton.IsFavorite(appItem)) ? AppActionType.UnFavorite : AppActionType.Favorite;
                else
                    btn2 = AppActionType.None;
            }
            else if (appItem is LibraryAppItem) {
                // A favourite entry always offers download whatever is deployed, and leaves
                // readyBtn untouched.
                if (((LibraryAppItem)appItem).AmIFavoriteAppItem) {
                    defaultAction = AppActionType.DownloadAndRun;
                    btn1 = AppActionType.Download;
                    btn2 = AppActionType.UnFavorite;
                }
                else {
                    bool isDeployed = AppStateSingleton.IsDeployedAndUpToDate(appItem);
                    defaultAction = (isDeployed) ? AppActionType.Run : AppActionType.DownloadAndRun;
                    btn1 = AppActionType.Download;
                    btn2 = (AppStateSingleton.IsFavorite(appItem)) ? AppActionType.UnFavorite : AppActionType.Favorite;
                    // This is the only place that sets readyBtn from item state; for every other
                    // branch it keeps its previous visibility.
                    readyBtn.Visibility = (isDeployed) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
                }
            }
            else {
                defaultAction = AppActionType.None;
                btn1 = AppActionType.None;
                btn2 = AppActionType.None;
            }
        }

        /// <summary>
        /// Each tooltip is the action verb followed by AppToolTip, and None or an unlisted action
        /// clears the icon and leaves only AppToolTip. DownloadAndRun reuses the Run icon and
        /// differs only in its tooltip.
        /// </summary>
        private void SetImageAction(AppActionType action, ref Image image) {
            switch (action) {
                case AppActionType.Download:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionDownload.png",
							UriKind.Relative));
                    image.ToolTip = "Download - " + AppToolTip;
                    break;
                case AppActionType.Remove:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionRemove.png",
							UriKind.Relative));
                    image.ToolTip = "Remove - " + AppToolTip;
                    break;
                case AppActionType.ClearData:
                    image.ToolTip = "Clear data - " + AppToolTip;
                    break;
                case AppActionType.Stop:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionStop.png",
							UriKind.Relative));
                    image.ToolTip = "Stop application - " + AppToolTip;
                    break;
                case AppActionType.Favorite:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionFavorite.png",
							UriKind.Relative));
                    image.ToolTip = "Add to my EvtelioBox - " + AppToolTip;
                    break;
                case AppActionType.UnFavorite:
                    BitmapImage bmp = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionUnFavorite.png", UriKind.Relative));
                    // IgnoreImageCache makes WPF decode this file afresh instead of reusing a
                    // cached image for the same URI.
                    bmp.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    image.Source = bmp;
                    image.ToolTip = "Remove from my EvtelioBox - " + AppToolTip;
                    break;
                case AppActionType.Run:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionRun.png",
							UriKind.Relative));
                    image.ToolTip = "Run - " + AppToolTip;
                    break;
                case AppActionType.DownloadAndRun:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionRun.png",
							UriKind.Relative));
                    image.ToolTip = "Download and run - " + AppToolTip;
                    break;
                case AppActionType.Cancel:
                    image.Source = new BitmapImage(new Uri(@"/WpfAppsListItem;component/Images/AppActionCancel.png",
							UriKind.Relative));
                    image.ToolTip = "Cancel download - " + AppToolTip;
                    break;
                case AppActionType.None:
                default:
                    image.Source = null;
                    image.ToolTip = AppToolTip;
                    break;
            }
        }

        // Fire the event associated with a click.
        private void UserControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e_) {
            // DefaultAction is sent even when it is None, so a handler can receive None for a
            // plain click, for example on a running item or while progress is shown.
            AppActionEventArgs e = new AppActionEventArgs();
            if (AppAction != null) {
                e.Action = DefaultAction;
                AppAction(this, e);
            }
        }

        private void UserControl_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e_) {
            // A new menu is built on every right click from the item's current state. The Name of
            // each item is the key that deployedAppContext_Click switches on, so a renamed item
            // must be renamed there as well.
            this.ContextMenu = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem m;
            System.Windows.Controls.MenuItem miReview;

            if (AppItem is DeployedAppItem) {
                // Any mode other than Embedded counts as on demand; that chooses the stop caption
                // and hides both integration entries.
                bool isOnDemand = (AppItem.IntegrationMode != AppIntegrationMode.Embedded);

                // Shown for running items, and also for virtually integrated ones that are not
                // running.
                if (AppItem.IsRunning || AppItem.IntegrationMode == AppIntegrationMode.VirtualIntegration)
                {
                    string stopCaption = isOnDemand ? Messages.AppStopVirtIntegration : Messages.AppTerminate;
                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextStop", Header = stopCaption };
                    m.Click += deployedAppContext_Click;
                    this.ContextMenu.Items.Add(m);
                    this.ContextMenu.Items.Add(new System.Windows.Controls.Separator());
                }

                if (!AppItem.IsRunning) {
                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextRun", Header = Messages.AppRun };
                    m.Click += deployedAppContext_Click;
                    this.ContextMenu.Items.Add(m);
                }

                // Shown only for Embedded items whose EngineVersion gives a positive result from
                // Utils.CompareVersions against "1.8"; the same test guards the virtual
                // integration entry further down.
                if (!isOnDemand && Utils.CompareVersions(AppItem.EngineVersion, "1.8") > 0) {
                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextIntegrate", Header = Messages.AppIntegrate };
                    m.Click += deployedAppContext_Click;
                    this.ContextMenu.Items.Add(m);
                }

                m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextRemove", Header = Messages.AppRemove };
                m.Click += deployedAppContext_Click;
                this.ContextMenu.Items.Add(m);

                this.ContextMenu.Items.Add(new System.Windows.Controls.Separator());

                if (!isOnDemand && Utils.CompareVersions(AppItem.EngineVersion, "1.8") > 0) {
                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextVintegrate", Header = Messages.AppVirtualIntegration };
                    m.Click += deployedAppContext_Click;
                    this.ContextMenu.Items.Add(m);
                }

                m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextClearData", Header = Messages.AppClearData };
                m.Click += deployedAppContext_Click;
                this.ContextMenu.Items.Add(m);

                m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextEdit", Header = Messages.AppEditInStudio };
                m.Click += deployedAppContext_Click;
                this.ContextMenu.Items.Add(m);

                m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextJumpTo", Header = Messages.AppExploreOnDisk };
                m.Click += deployedAppContext_Click;
                this.ContextMenu.Items.Add(m);

                if (!string.IsNullOrEmpty(AppItem.CloudPkgId)) {
                    // The review entry has no click handler of its own; it only groups the two
                    // opinion items beneath it.
                    miReview = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextReview", Header = Messages.AppWriteOpinion };
                    this.ContextMenu.Items.Add(miReview);

                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextThumbUp", Header = Messages.AppOpinionWorksWell };
                    m.Click += deployedAppContext_Click;
                    miReview.Items.Add(m);

                    m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextThumbDown", Header = Messages.AppReportProblem };
                    m.Click += deployedAppContext_Click;
                    miReview.Items.Add(m);
                }

                this.ContextMenu.Items.Add(new System.Windows.Controls.Separator());
                m = new System.Windows.Controls.MenuItem() { Name = "deployedAppContextProperties", Header = Messages.AppProperties };
                m.Click += deployedAppContext_Click;
                this.ContextMenu.Items.Add(m);
            }
            else if (AppItem is LibraryAppItem) {
                // Library items get only Properties; an item of any other type opens an empty
                // menu.
                m = new System.Windows.Controls.MenuItem() { Name = "libAppContextProperties", Header = Messages.AppProperties };
                m.Click += libAppContext_Click;
                this.ContextMenu.Items.Add(m);
            }

            this.ContextMenu.IsOpen = true;
        }

        private void btnImg_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e_) {
            AppActionEventArgs e = new AppActionEventArgs();
            if (AppAction != null) {
                // Any sender other than btn1Img is treated as the second button.
                e.Action = (sender == btn1Img) ? Btn1Action : Btn2Action;
                AppAction(this, e);
            }
            // Marked handled even with no subscriber, so the bubbling MouseLeftButtonUp does not
            // reach UserControl_MouseLeftButtonUp and fire the default action as well.
            e_.Handled = true;
        }

        // context menu handlers
        void deployedAppContext_Click(object sender, System.Windows.RoutedEventArgs e_) {
            // With no subscriber nothing runs, including the thumb animations below.
            if (AppAction == null)
                return;
            System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
            AppActionEventArgs e = new AppActionEventArgs();
            e.Action = AppActionType.None;
            // A name with no matching case below is sent as None.
            switch (mi.Name) {
                case "deployedAppContextStop":
                    e.Action = AppActionType.Stop;
                    break;
                case "deployedAppContextRun":
                    e.Action = AppActionType.Run;
                    break;
                case "deployedAppContextRemove":
                    e.Action = AppActionType.Remove;
                    break;
                case "deployedAppContextClearData":
                    e.Action = AppActionType.ClearData;
                    break;
                case "deployedAppContextEdit":
                    e.Action = AppActionType.Edit;
                    break;
                case "deployedAppContextVintegrate":
                    e.Action = AppActionType.VirtualIntegration;
                    break;
                case "deployedAppContextIntegrate":
                    e.Action = AppActionType.Integrate;
                    break;
                case "deployedAppContextCreateShortcuts":
                    e.Action = AppActionType.AppActionCreateShortcuts;
                    break;
                case "deployedAppContextJumpTo":
                    e.Action = AppActionType.JumpTo;
                    break;
                case "deployedAppContextThumbUp":
                    // Plays a feedback animation from the control's resources before the vote is
                    // reported.
                    System.Windows.Media.Animation.Storyboard sbx = TryFindResource("OnThumbUp") as System.Windows.Media.Animation.Storyboard;
                    sbx.Begin(this);
                    e.Action = AppActionType.ReviewThumbUp;
                    break;
                case "deployedAppContextThumbDown":
                    System.Windows.Media.Animation.Storyboard sbt = TryFindResource("OnThumbDown") as System.Windows.Media.Animation.Storyboard;
                    sbt.Begin(this);
                    e.Action = AppActionType.ReviewThumbDown;
                    break;
                case "deployedAppContextProperties":
                    e.Action = AppActionType.Properties;
                    break;
            }
            AppAction(this, e);
        }

        void libAppContext_Click(object sender, System.Windows.RoutedEventArgs e_) {
            // Mirrors deployedAppContext_Click for the single library menu entry.
            if (AppAction == null)
                return;
            System.Windows.Controls.MenuItem mi = (System.Windows.Controls.MenuItem)sender;
            AppActionEventArgs e = new AppActionEventArgs();
            e.Action = AppActionType.None;
            switch (mi.Name) {
                case "libAppContextProperties":
                    e.Action = AppActionType.Properties;
                    break;
            }
            AppAction(this, e);
        }

        private void userControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
            // While progress is shown the glow-off animation is skipped; EndProgressBar plays the
            // same storyboard once the bar is hidden.
            if (ProgressBar.Visibility == System.Windows.Visibility.Visible)
                return;
            Storyboard storyboardGlow = TryFindResource("OnMouseLeave1") as Storyboard;
            storyboardGlow.Begin(this);
        }

        // progressBar events
        bool inProgressBarValueChanged;

        /// <summary>
        /// A positive value while the bar is hidden begins a determinate, cancellable bar, and a
        /// drop from a positive value to exactly 0 ends it. For example, 0 to 25 begins the bar and
        /// is then restored to 25; a later change from 100 to 0 runs EndProgressBar.
        /// </summary>
        private void progressBar_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e) {
            if (inProgressBarValueChanged)
                return;
            // Both BeginProgressBar and the restore below set Value, which raises this handler
            // again; the flag makes those nested calls return at once, so they cannot end the bar
            // that was just begun.
            inProgressBarValueChanged = true;

            if (e.NewValue > 0 && ProgressBar.Visibility != System.Windows.Visibility.Visible) {
                BeginProgressBar(false, true);
                // BeginProgressBar reset Value to 0; the progress that showed the bar is kept.
                ProgressBar.Value = e.NewValue;
            }
            else if (e.OldValue > 0 && e.NewValue == 0)
                EndProgressBar();
            
            inProgressBarValueChanged = false;
        }
    }

    /// <summary>
    /// Event data for AppAction; this control fills in only Action.
    /// </summary>
    public class AppActionEventArgs : EventArgs {
        public AppActionType Action;
        public object lv;

        public AppActionEventArgs() {
        }
    }

    /// <summary>
    /// Converts a System.Drawing.Image into a frozen WPF BitmapImage by saving it into memory in
    /// its own RawFormat and decoding that stream; a null value gives null.
    /// </summary>
    [System.Windows.Data.ValueConversion(typeof(System.Drawing.Image), typeof(System.Windows.Media.ImageSource))]
    public class ImageConverter : System.Windows.Data.IValueConverter {
        public object Convert(
                object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture) {
            if (value == null) 
                return null;
            System.Drawing.Image i = (System.Drawing.Image)value;
            BitmapImage bmp = new BitmapImage();
            // Load from stream
            MemoryStream ms = new MemoryStream();
            bmp.BeginInit();
            i.Save(ms, i.RawFormat);
            // Save leaves the stream at its end; rewinding lets the decoder read from the first
            // byte.
            ms.Seek(0, SeekOrigin.Begin);
            bmp.StreamSource = ms;
            bmp.EndInit();
            bmp.Freeze();
            return bmp;
        }

        public object ConvertBack(
                object value, Type targetType,
                object parameter, System.Globalization.CultureInfo culture) {
            // The conversion is one way; any value coming back yields null.
            return null;
        }
    }

    /// <summary>
    /// Maps an AppIntegrationMode, or a bool, for bindings whose target is a dash array or a
    /// Visibility; any other target type or value gives null.
    /// </summary>
    public class AppStateConverter : System.Windows.Data.IValueConverter {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Convert IsOnDemand => pen dash array on destination binding.
            if (targetType == typeof(System.Windows.Media.DoubleCollection)) {
                if (value is AppIntegrationMode) {
                    AppIntegrationMode mode = (AppIntegrationMode)value;
                    System.Windows.Media.DoubleCollection dc = new System.Windows.Media.DoubleCollection();
                    // VirtualIntegration gives a dash of 3 on and 2 off, in multiples of the pen
                    // thickness; every other mode gives a collection holding a single 0.
                    if (mode == AppIntegrationMode.VirtualIntegration) {
                        dc.Add(3);
                        dc.Add(2);
                    }
                    else
                        dc.Add(0);
                    return dc;
                }
                else
                    return null;
            }
            else if (targetType == typeof(System.Windows.Visibility)) {
                if (value is AppIntegrationMode) {
                    AppIntegrationMode mode = (AppIntegrationMode)value;
                    // Embedded hides the bound element; any other mode shows it.
                    return (mode == AppIntegrationMode.Embedded) ?
                        System.Windows.Visibility.Collapsed :
                        System.Windows.Visibility.Visible;
                }
                else if (value is bool) {
                    bool b = (bool)value;
                    // For a bool, true gives Visible and false gives Collapsed.
                    return b ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                }
                else
                    return null;
            }
            else
                return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
            // Only one-way bindings are supported; converting back throws.
            throw new NotSupportedException();
        }
    }
}
