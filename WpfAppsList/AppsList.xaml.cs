/*
 * Shows a paged grid of apps drawn from one complete collection. It filters by category and search
 * text, sorts by popularity, keeps a category side list, and slides between pages. Changes to
 * DataList or CurPage call RenderViewedPortion, which copies the current page slice of
 * FilteredApps into ViewedDataList and updates the paging controls and the top-five list. A
 * debounced resize handler picks the item size, sets AppsPerPage and may snap the window to whole
 * columns and rows. Downloads get a signed URL from the online service and are handed to the
 * shared DownloadManager, or queued. download_StateChanged finishes each download and starts the
 * next queued one, while a thread-pool timer polls progress and marshals updates onto the
 * dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.ComponentModel;

using Microsoft.Win32;
using Evtelio;
using Evtelio.Client;
using Evtelio.Client.AppsView;
using MyDownloader.Core;
using dragonz.actb.control;
using dragonz.actb.provider;
using LoginAccount.EvtelioOnlineSvc;
using WpfClient;
using WpfSearchBtn;
using System.Windows.Media.Effects;

using VirtPackageAPI;

namespace WpfAppsList {
public partial class AppsList : UserControl {
	/// <summary>
	/// Static, so shared by every instance: AppIDs whose vote dialog is open right now. It is added
	/// to in VoteRequestIfNeeded and removed from when the dialog closes, always under a lock on
	/// the list itself.
	/// </summary>
	private static List<string> voteRequestsInProgress = new List<string>();

	// DependencyProperty 
	public static DependencyProperty DataListProperty = DependencyProperty.Register("DataList", typeof(ObservableCollection<AppItem>), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(DataListChanged)));
	/// <summary>
	/// Each property below is registered with a changed callback that writes NewValue back through
	/// the CLR property. Setting a property to the value it already holds raises no further change,
	/// so the write-back doesn't loop.
	/// </summary>
	public static DependencyProperty ViewedDataListProperty = DependencyProperty.Register("ViewedDataList", typeof(ObservableCollection<AppItem>), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(ViewedDataListChanged)));
	public static DependencyProperty TransitionDataListProperty = DependencyProperty.Register("TransitionDataList", typeof(ObservableCollection<AppItem>), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(TransitionDataListChanged)));
	public static DependencyProperty TopAppsDataListProperty = DependencyProperty.Register("TopAppsDataList", typeof(ObservableCollection<AppItem>), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(TopAppsDataListChanged)));
	public static DependencyProperty ItemWidthProperty = DependencyProperty.Register("ItemWidth", typeof(double), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(ItemWidthChanged)));
	public static DependencyProperty ItemHeightProperty = DependencyProperty.Register("ItemHeight", typeof(double), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(ItemHeightChanged)));
	public static DependencyProperty ItemMarginProperty = DependencyProperty.Register("ItemMargin", typeof(Thickness), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(ItemMarginChanged)));
	public static DependencyProperty SlideAnimOutsideRightProperty = DependencyProperty.Register("SlideAnimOutsideRight", typeof(Thickness), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(SlideAnimOutsideRightChanged)));
	public static DependencyProperty SlideAnimOutsideLeftProperty = DependencyProperty.Register("SlideAnimOutsideLeft", typeof(Thickness), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(SlideAnimOutsideLeftChanged)));
	public static DependencyProperty PageSlidePositiveProperty = DependencyProperty.Register("PageSlidePositive", typeof(double), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(PageSlidePositiveChanged)));
	public static DependencyProperty PageSlideNegativeProperty = DependencyProperty.Register("PageSlideNegative", typeof(double), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(PageSlideNegativeChanged)));
	/// <summary>
	/// Defaults to 0. Its callback renders the page on each change, and -1 serves as a marker that
	/// makes RenderViewedPortion return without drawing.
	/// </summary>
	public static DependencyProperty CurPageProperty = DependencyProperty.Register("CurPage", typeof(int), typeof(AppsList), new PropertyMetadata(0, new PropertyChangedCallback(CurPageChanged)));
	public static DependencyProperty GripBarTextProperty = DependencyProperty.Register("GripBarText", typeof(string), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(GripBarTextChanged)));
	/// <summary>
	/// The defaults 140 and 26 match the wide layout that ResizeTimer_Tick applies above 350
	/// pixels.
	/// </summary>
	public static DependencyProperty GripBarWidthProperty = DependencyProperty.Register("GripBarWidth", typeof(double), typeof(AppsList), new PropertyMetadata(140d, new PropertyChangedCallback(GripBarWidthChanged)));
	public static DependencyProperty GripBarHeightProperty = DependencyProperty.Register("GripBarHeight", typeof(double), typeof(AppsList), new PropertyMetadata(26d, new PropertyChangedCallback(GripBarHeightChanged)));
	public static DependencyProperty ScrollButtonsVerticalAlignmentProperty = DependencyProperty.Register("ScrollButtonsVerticalAlignment", typeof(VerticalAlignment), typeof(AppsList), new PropertyMetadata(VerticalAlignment.Center, new PropertyChangedCallback(ScrollButtonsVerticalAlignmentChanged)));
	/// <summary>
	/// These four properties hold EventHandler values. Their callbacks assign the value to the
	/// same-named event, replacing any earlier subscribers, so a handler set as a property value is
	/// the one the control raises.
	/// </summary>
	public static DependencyProperty AppActionProperty = DependencyProperty.Register("AppAction", typeof(EventHandler), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(AppActionChanged)));
	public static DependencyProperty DownloadEndedProperty = DependencyProperty.Register("DownloadEnded", typeof(EventHandler), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(DownloadEndedChanged)));
	public static DependencyProperty FinishedLoadingProperty = DependencyProperty.Register("FinishedLoading", typeof(EventHandler), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(FinishedLoadingChanged)));
	public static DependencyProperty FinishedCacheCorrectionProperty = DependencyProperty.Register("FinishedCacheCorrection", typeof(EventHandler), typeof(AppsList), new PropertyMetadata(new PropertyChangedCallback(FinishedCacheCorrectionChanged)));
	/// <summary>
	/// A thread-pool timer that starts at once and ticks every 500 ms for the life of the control,
	/// so its tick must marshal each UI change through the Dispatcher.
	/// </summary>
	private Timer downloadProgressTimer;
	/// <summary>
	/// Debounces resizing: SizeChanged restarts it, so the layout is recomputed only once, 100 ms
	/// after the last size change.
	/// </summary>
	private DispatcherTimer resizeTimer;
	/// <summary>
	/// A FIFO of downloads held back by the limit in DownloadApp. download_StateChanged takes one
	/// off the front each time a download ends, and all changes happen under a lock on the list.
	/// </summary>
	private List<WpfPendingDownload> pendingDownloads = new List<WpfPendingDownload>();
	/// <summary>
	/// An empty value means no category filter. Otherwise the value is compared case-insensitively
	/// with AppItem.Group.
	/// </summary>
	public string CategoryFilter;
	public string SearchFilter;
	private DateTime dtLastSearchKey = DateTime.MinValue;

	/// <summary>
	/// XOR of the AppID hash codes of all items, used as a cheap test of whether the category list
	/// must be rebuilt. The order of items doesn't change it, and two equal AppIDs cancel each
	/// other out.
	/// </summary>
	private int lastCategoriesHash;
	/// <summary>
	/// Created by DoWaitProgress and ended by WaitProgressTimer_Tick once item containers exist.
	/// </summary>
	private ProgressWait loadProgress;
	private Timer waitProgressTimer;
	/// <summary>
	/// Starts at 24 and is replaced on resize by whole columns times whole rows. It can become 0,
	/// which LastPage guards against.
	/// </summary>
	private int AppsPerPage = 24;
	/// <summary>
	/// Keeps a second download error box from opening while one is already shown.
	/// </summary>
	private bool inDownloadErrorMsgBox;
	/// <summary>
	/// The download snapshot from the previous progress tick, compared with the current one to find
	/// downloads that have disappeared.
	/// </summary>
	private List<Downloader> previousDownloads;

	public ItemsControl ItemsControl {
		get {
			return this.itemsControl;
		}
	}

	// Data is complete dataset
	public ObservableCollection<AppItem> DataList {
		get { return (ObservableCollection<AppItem>)GetValue(DataListProperty); }
		set { SetValue(DataListProperty, value); }
	}

	// Viewed data shows the apps which are visible to user
	public ObservableCollection<AppItem> ViewedDataList {
		get { return (ObservableCollection<AppItem>)GetValue(ViewedDataListProperty); }
		set { SetValue(ViewedDataListProperty, value); }
	}

	// Different data list that fills behind the current page during sliding animation
	public ObservableCollection<AppItem> TransitionDataList {
		get { return (ObservableCollection<AppItem>)GetValue(TransitionDataListProperty); }
		set { SetValue(TransitionDataListProperty, value); }
	}
	
	public ObservableCollection<AppItem> TopAppsDataList {
		get { return (ObservableCollection<AppItem>)GetValue(TopAppsDataListProperty); }
		set { SetValue(TopAppsDataListProperty, value); }
	}
	
	public double ItemWidth {
		get { return (double)GetValue(ItemWidthProperty); }
		set { SetValue(ItemWidthProperty, value);}
	}

	public double ItemHeight {
		get { return (double)GetValue(ItemHeightProperty); }
		set { SetValue(ItemHeightProperty, value);}
	}

	public Thickness ItemMargin {
		get { return (Thickness)GetValue(ItemMarginProperty); }
		set { SetValue(ItemMarginProperty, value);}
	}

	public Thickness SlideAnimOutsideRight {
		get { return (Thickness)GetValue(SlideAnimOutsideRightProperty); }
		set { SetValue(SlideAnimOutsideRightProperty, value);}
	}

	public Thickness SlideAnimOutsideLeft {
		get { return (Thickness)GetValue(SlideAnimOutsideLeftProperty); }
		set { SetValue(SlideAnimOutsideLeftProperty, value);}
	}

	public double PageSlidePositive {
		get { return (double)GetValue(PageSlidePositiveProperty); }
		set { SetValue(PageSlidePositiveProperty, value);}
	}

	public double PageSlideNegative {
		get { return (double)GetValue(PageSlideNegativeProperty); }
		set { SetValue(PageSlideNegativeProperty, value);}
	}

	public int CurPage {
		get { return (int)GetValue(CurPageProperty); }
		set { SetValue(CurPageProperty, value);}
	}

	public string GripBarText {
		get { return (string)GetValue(GripBarTextProperty); }
		set { SetValue(GripBarTextProperty, value);}
	}

	public double GripBarWidth {
		get { return (double)GetValue(GripBarWidthProperty); }
		set { SetValue(GripBarWidthProperty, value);}
	}

	public double GripBarHeight {
		get { return (double)GetValue(GripBarHeightProperty); }
		set { SetValue(GripBarHeightProperty, value);}
	}

	public VerticalAlignment ScrollButtonsVerticalAlignment {
		get { return (VerticalAlignment)GetValue(ScrollButtonsVerticalAlignmentProperty); }
		set { SetValue(ScrollButtonsVerticalAlignmentProperty, value);}
	}

    /// <summary>
    /// Filled with a copy of DataList when the home category opens central search.
    /// </summary>
    public List<AppItem> AppItemsStore { get; set; }

	/// <summary>
	/// The zero-based index of the last page of filtered apps. With 50 matches and 24 per page,
	/// (50-1)/24 = 2, giving pages 0 to 2. With no matches, -1/24 truncates to 0.
	/// </summary>
	public int LastPage {
		get {
			if (AppsPerPage == 0)
				return 0;
			return (this.FilteredApps().Count() - 1) / AppsPerPage;
		}
	} 

	public TextBlock EmptyLbl { get { return this.emptyLbl; } }
	public StackPanel CentralSearchPanel { get { return this.centralSearchPanel; } }
	public AutoCompleteComboBox CentralSearchBox { get { return this.centralSearchBox; } }

	public event EventHandler AppAction;
	
	public event EventHandler DownloadEnded;
		
	public event EventHandler FinishedLoading;

	public event EventHandler FinishedCacheCorrection;

	/// <summary>
	/// Sets the item size defaults, wires the resize debounce and the page indicator, and makes the
	/// control its own DataContext so the XAML binds to these properties. It then creates the four
	/// collections, starts progress polling and follows refresh requests from the shared app state.
	/// </summary>
	public AppsList() {
		ItemWidth = 64;
		ItemHeight = 110.5;
		ItemMargin = new Thickness(30, 8, 10, 8);

		InitializeComponent();

		resizeTimer = new DispatcherTimer();
		resizeTimer.Tick += new EventHandler(ResizeTimer_Tick);
		resizeTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);

		this.scrollIndicator.Clicked += new EventHandler(ScrollIndicator_Clicked);

		DataContext = this;
		SetValue(DataListProperty, new ObservableCollection<AppItem>());
		// The handler is attached to this collection instance only. A collection assigned later
		// through DataList does not get it here.
		DataList.CollectionChanged += new NotifyCollectionChangedEventHandler(DataList_CollectionChanged);

		SetValue(ViewedDataListProperty, new ObservableCollection<AppItem>());
		SetValue(TransitionDataListProperty, new ObservableCollection<AppItem>());
		SetValue(TopAppsDataListProperty, new ObservableCollection<AppItem>());

		downloadProgressTimer = new Timer(DownloadProgressTimer_Tick, null, 0, 500);
		// The event may arrive on any thread, so it is marshalled to the UI thread. Passing false
		// makes matching items refresh rather than stop downloading.
		AppStateSingleton.Instance.appState.RefreshByCloudPkgId += (cloudPkgId) =>
			Dispatcher.Invoke(new Action(() => ForceRefreshByCloudPkgId(cloudPkgId, false)));
	}

	/// <summary>
	/// Adds one sample item built from literal field values.
	/// </summary>
	private void LoadDemoData() {
		DataList.Add(new AppItem("App1", "FriendlyName", "Publisher", "Version", "BuildUid", "Streamer", 1024L, "EngineVersion", "CloudPkgId"));
	}

	private static void DataListChanged(DependencyObject _source, DependencyPropertyChangedEventArgs args) {
		AppsList source = _source as AppsList;
		source.DataList = (ObservableCollection<AppItem>)args.NewValue;
	}

	/// <summary>
	/// Builds a deferred query, so every Count() or Skip/Take re-runs it against the current
	/// DataList. An app passes if it is in the category filter (or there is none), its
	/// PopularityIndex is 0 or more, its CloudPkgId is not "1", and its AppID matches the search. A
	/// one-letter search "g" matches AppIDs that start with g. "go" matches AppIDs that contain
	/// "go" anywhere. Results are sorted by popularity, highest first.
	/// </summary>
	private IEnumerable<AppItem> FilteredApps() {
		// Whitespace-only input trims to "", which turns search filtering off.
		string lowSearchFilter = string.IsNullOrEmpty(SearchFilter) ? "" : SearchFilter.Trim().ToLower();
		char lowSearchFilter0 = string.IsNullOrEmpty(lowSearchFilter) ? '\0' : lowSearchFilter.ElementAt(0);
		return 	from n in DataList 
				where (
						(string.IsNullOrEmpty(CategoryFilter)
						|| (n.Group != null && n.Group.Equals(CategoryFilter, StringComparison.InvariantCultureIgnoreCase))
						) && n.PopularityIndex >= 0
						&& n.CloudPkgId != "1" /* "Evtelio Bundle" */
						&& (
							string.IsNullOrEmpty(lowSearchFilter)
							|| (lowSearchFilter.Length == 1 && n.AppID.Length >= 1 && Char.ToLower(n.AppID.ElementAt(0)) == lowSearchFilter0)
							|| (lowSearchFilter.Length > 1 && n.AppID.Length > 1 && n.AppID.ToLower().Contains(lowSearchFilter))
						)
					)
				orderby n.PopularityIndex descending
				select n;
	}

	/// <summary>
	/// Does nothing while CurPage is -1. Otherwise it rebuilds the category list when the AppID set
	/// changes and fills viewedDataList with page curPage. The indicator and the arrow buttons
	/// follow the CurPage property, not the argument. So when SlideBtn_Click pre-renders the next
	/// page into TransitionDataList, the controls still show the current page until the slide ends.
	/// </summary>
	public void RenderViewedPortion(ObservableCollection<AppItem> viewedDataList, int curPage) {
		if (CurPage == -1) {
			return;
		}

		List <AppItem> allApps = DataList.ToList();

		// Refresh categories
		int hashVal = 0;
		foreach (AppItem app in allApps) {
			hashVal ^= app.AppID.GetHashCode();
		}
		// Only a change in the XOR hash triggers the rebuild. Group changes on apps whose AppIDs
		// stay the same leave the list as it was.
		if (hashVal != lastCategoriesHash) {
			lastCategoriesHash = hashVal;
			// Groups by the capitalized group name, so "games" and "Games" fall into one category,
			// and sorts the categories alphabetically.
			var categories = from n in allApps where !string.IsNullOrEmpty(n.Group) group n by Utils.CapitalizeWords(n.Group) into cats orderby cats.Key select cats;
			categoryList.DataList.Clear();
			// The list is Home first, then each category, then All apps last. Both Home and All
			// apps show the total item count, filtered or not. Nothing is added when no app has a
			// group.
			if (categories.Count() > 0) {
				CategoryItem allCatItem = new CategoryItem() { Name = Messages.LibCategoryHome, Count = allApps.Count };
				categoryList.DataList.Add(allCatItem);
				foreach (var catItems in categories) {
					String catName = catItems.Key;
					if (string.IsNullOrEmpty(catName)) {
						continue;
					}
					// Counts only apps with PopularityIndex above 0. Apps with popularity 0 still
					// show on the category's pages but are left out of this count.
					var catApps = from n in allApps where (n.Group == null && string.IsNullOrEmpty(catName))
							|| (n.Group != null && n.Group.Equals(catName, StringComparison.InvariantCultureIgnoreCase) && n.PopularityIndex > 0) orderby n.PopularityIndex descending select n;
					CategoryItem catItem = new CategoryItem() { Name = catName, Count = catApps.Count() };
					if (catItem.Count > 0) {
						// Uses the cached icon of the most popular app in the category, stored as
						// CloudPkgId plus ".icon". If that file does not exist, the category gets
						// no image.
						string imgFile = Path.Combine(Utils.MyPath(), AppsListItem.CacheRoot("Icons") + "\\" + catApps.First().CloudPkgId + ".icon");
						if (File.Exists(imgFile)) {
							BitmapImage image = new BitmapImage();
							image.BeginInit();
							image.UriSource = new Uri(imgFile);
							image.EndInit();
							catItem.ImageSource = image;
						}
					}
					categoryList.DataList.Add(catItem);
				}
				allCatItem = new CategoryItem() { Name = Messages.AllApps, Count = allApps.Count };
				categoryList.DataList.Add(allCatItem);
			}
		}
		// The panel appears only when the list has more than one entry, so an empty list hides it.
		categoryListPanel.Visibility = categoryList.DataList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;

		var filtered_data = FilteredApps();
		
		viewedDataList.Clear();
		// Takes one page of the sorted matches. Page 2 at 24 per page yields matches 48 to 71.
		foreach (AppItem n in filtered_data
				.Skip(curPage * AppsPerPage)
				.Take(AppsPerPage)) {
			viewedDataList.Add(n);
		}

		this.scrollIndicator.MaxValue = LastPage;
		this.scrollIndicator.Value = CurPage;

		// Paging controls are hidden when everything fits on one page or central search is
		// showing. The checks below then hide "previous" on the first page and "next" on the last.
		if (this.FilteredApps().Count() <= AppsPerPage || this.CentralSearchPanel.Visibility==Visibility.Visible) {
			this.toPrevPageBtn.Visibility = this.toNextPageBtn.Visibility = this.scrollIndicator.Visibility = Visibility.Collapsed;
		} else {
			this.toPrevPageBtn.Visibility = this.toNextPageBtn.Visibility = this.scrollIndicator.Visibility = Visibility.Visible;
		}

		if (CurPage == 0) {
			toPrevPageBtn.Visibility = Visibility.Collapsed;
		}
		if (CurPage == LastPage) {
			toNextPageBtn.Visibility = Visibility.Collapsed;
		}

		if (string.IsNullOrEmpty(CategoryFilter))
			GripBarText = Messages.AllApps;
		else
			GripBarText = this.CategoryFilter;

		// Top apps
		filtered_data = 	from n in DataList 
				orderby n.PopularityIndex descending
				select n;
		TopAppsDataList.Clear();
		foreach (AppItem n in filtered_data
				.Take(5)) {
			TopAppsDataList.Add(n);
		}
	}

	/// <summary>
	/// Renders the bound ViewedDataList at the current page.
	/// </summary>
	public void RenderViewedPortion() {
		RenderViewedPortion(ViewedDataList, CurPage);
	}
	
	private static void ViewedDataListChanged(DependencyObject _source, DependencyPropertyChangedEventArgs args) {
		AppsList source = _source as AppsList;
		source.ViewedDataList = (ObservableCollection<AppItem>)args.NewValue;
	}

	private static void TransitionDataListChanged(DependencyObject _source, DependencyPropertyChangedEventArgs args) {
		AppsList source = _source as AppsList;
		source.TransitionDataList = (ObservableCollection<AppItem>)args.NewValue;
	}

	private static void TopAppsDataListChanged(DependencyObject _source, DependencyPropertyChangedEventArgs args) {
		AppsList source = _source as AppsList;
		source.TopAppsDataList = (ObservableCollection<AppItem>)args.NewValue;
	}

	private static void ItemWidthChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).ItemWidth = (double)args.NewValue;
	}

	private static void ItemHeightChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).ItemHeight = (double)args.NewValue;
	}

	private static void ItemMarginChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).ItemMargin = (Thickness)args.NewValue;
	}

	private static void SlideAnimOutsideRightChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).SlideAnimOutsideRight = (Thickness)args.NewValue;
	}

	private static void SlideAnimOutsideLeftChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).SlideAnimOutsideLeft = (Thickness)args.NewValue;
	}

	private static void PageSlidePositiveChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).PageSlidePositive = (double)args.NewValue;
	}

	private static void PageSlideNegativeChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).PageSlideNegative = (double)args.NewValue;
	}

	/// <summary>
	/// Every actual change of CurPage re-renders, including the change to -1, which returns early.
	/// </summary>
	private static void CurPageChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).CurPage = (int)args.NewValue;
		(source as AppsList).RenderViewedPortion();
	}

	private static void GripBarTextChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).GripBarText = (string)args.NewValue;
	}

	private static void GripBarWidthChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).GripBarWidth = (double)args.NewValue;
	}

	private static void GripBarHeightChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).GripBarHeight = (double)args.NewValue;
	}

	private static void ScrollButtonsVerticalAlignmentChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).ScrollButtonsVerticalAlignment = (VerticalAlignment)args.NewValue;
	}

	private static void AppActionChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).AppAction = (EventHandler)args.NewValue;
	}

	private static void DownloadEndedChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).DownloadEnded = (EventHandler)args.NewValue;
	}

	private static void FinishedLoadingChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).FinishedLoading = (EventHandler)args.NewValue;
	}

	private static void FinishedCacheCorrectionChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
		(source as AppsList).FinishedCacheCorrection = (EventHandler)args.NewValue;
	}

	/// <summary>
	/// Each add or remove on DataList causes a full re-render, so adding n items one at a time
	/// renders n times.
	/// </summary>
	void DataList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
		// Ensure that the viewed portion way be updated when data item will be changed.
		RenderViewedPortion();
	}

	/// <summary>
	/// Stamps this list onto the event args before forwarding them. The cast expects
	/// AppActionEventArgs. With no subscriber, the event is dropped.
	/// </summary>
	private void AppsListItem_AppAction(object sender, EventArgs e) {
		if (AppAction != null) {
			(e as AppActionEventArgs).lv = this;
			AppAction(sender, e);
		}
	}

	/// <summary>
	/// Returns an empty list until the generator has built the containers. After that it returns
	/// the AppsListItem found in each item's template, skipping items where none is found.
	/// </summary>
	public List<AppsListItem> AppsListItems() {
		List<AppsListItem> items = new List<AppsListItem>();
		System.Windows.Controls.ItemContainerGenerator icg = ItemsControl.ItemContainerGenerator;
		if (icg.Status != GeneratorStatus.ContainersGenerated) {
			return items;
		}
		foreach (object item in ItemsControl.Items) {
			AppsListItem control = FindItemControl(ItemsControl, "AppsListItem", item) as AppsListItem;
			if (control != null)
				items.Add(control);
		}
		return items;
	}

	/// <summary>
	/// Plays the item's "OnRemove" storyboard. When it finishes, the item is removed from DataList,
	/// which re-renders, and a refresh is broadcast for its CloudPkgId if it has one.
	/// </summary>
	public void FadeOutRemove(AppsListItem item) {
		// Start animation
		Storyboard Anim = item.TryFindResource("OnRemove") as Storyboard;
		Anim.Completed += (s, re) =>
		{
			this.DataList.Remove(item.AppItem);
			if (!string.IsNullOrEmpty(item.AppItem.CloudPkgId)) {
				AppStateSingleton.Instance.appState.RefreshBroadcastByCloudPkgId(item.AppItem.CloudPkgId);
			}
		};
		Anim.Begin(item);
	}

	public delegate void DelegateFadeOutRemove(AppsListItem item);

	/// <summary>
	/// Gets the item's ContentPresenter and applies the template first, because template parts
	/// can't be found by name before the template is applied. It then looks up controlName inside
	/// that template.
	/// </summary>
	public object FindItemControl(ItemsControl itemsControl, string controlName, object item) {
		// retrieve the item's ContentPresenter    
		ContentPresenter contentPresenter = itemsControl
			.ItemContainerGenerator.ContainerFromItem(item)
				as ContentPresenter;
	
		// apply the template if this hasn't happened yet    
		contentPresenter.ApplyTemplate();
		//locate the control    
		object control = contentPresenter.ContentTemplate.FindName(
			controlName, contentPresenter);
		return control;
	}

	/// <summary>
	/// Walks the realized item controls and acts on those whose CloudPkgId equals cloudPkgId
	/// exactly. true clears their Downloading flag, as done after a download ends. false makes them
	/// refresh. Nothing happens before the containers are generated.
	/// </summary>
	public void ForceRefreshByCloudPkgId(string cloudPkgId, bool stopDownload) {
		System.Windows.Controls.ItemContainerGenerator icg = itemsControl.ItemContainerGenerator;
		if (icg.Status != GeneratorStatus.ContainersGenerated) {
			return;
		}
		foreach (object item in itemsControl.Items) {
			AppsListItem control = FindItemControl(itemsControl, "AppsListItem", item) as AppsListItem;
			if (control != null && !String.IsNullOrEmpty(control.AppItem.CloudPkgId) && control.AppItem.CloudPkgId.Equals(cloudPkgId)) {
				if (stopDownload)
					control.Downloading = false;
				else
					control.ForceRefresh();
			}
		}
	}

	public void OnFinishedLoading(object sender, EventArgs e) {
		// Pass event on to the next one
		if (FinishedLoading != null) {
			FinishedLoading(sender, e);
		}
	}

	public void OnFinishedCacheCorrection(object sender, EventArgs e) {
		// Pass event on to the next one
		if (FinishedCacheCorrection != null) {
			FinishedCacheCorrection(sender, e);
		}
	}

	/// <summary>
	/// Runs synchronously at Send priority on the UI thread and shows a wait indicator over the
	/// owning window. It then starts a thread-pool timer that polls every 100 ms, after a 300 ms
	/// delay, until the containers exist.
	/// </summary>
	public void DoWaitProgress() {
		this.Dispatcher.Invoke(DispatcherPriority.Send,
			new Action(() =>
			{
				loadProgress = new ProgressWait();
				loadProgress.Begin(Window.GetWindow(this), this, "Loading items...", false);
				waitProgressTimer = new Timer(WaitProgressTimer_Tick, this, 300, 100);
			}));
	}
	
	/// <summary>
	/// true shows the central search panel and hides the grid, the top search bar and the paging
	/// controls. Paging uses Hidden rather than Collapsed, so it keeps its layout space. false
	/// restores the grid view.
	/// </summary>
	public void CentralSearchMode(bool enable) {
		if (enable) {
			this.toPrevPageBtn.Visibility = this.toNextPageBtn.Visibility = this.scrollIndicator.Visibility = Visibility.Hidden;
			CentralSearchPanel.Visibility = Visibility.Visible; ItemsControl.Visibility = Visibility.Collapsed; searchBar.Visibility = Visibility.Hidden;
		} else {
			this.toPrevPageBtn.Visibility = this.toNextPageBtn.Visibility = this.scrollIndicator.Visibility = Visibility.Visible;
			CentralSearchPanel.Visibility = Visibility.Collapsed; ItemsControl.Visibility = Visibility.Visible; searchBar.Visibility = Visibility.Visible;
		}

	}

	/// <summary>
	/// Applies the central box text as the search. If nothing matches, the filter is reset to "", a
	/// no-apps message is shown and central search stays open. Otherwise the grid returns at page
	/// 0.
	/// </summary>
	private void SearchBtn_Click(object sender, RoutedEventArgs e) {
		SearchFilter = centralSearchBox.Text;
		if (this.FilteredApps().Count() == 0) {
			SearchFilter = "";
			this.EmptyLbl.Text = Messages.NoApps;
			return;
		}
		CentralSearchMode(false);
		this.CurPage = 0;

		RenderViewedPortion();
	}

	/// <summary>
	/// Runs on a pool thread with the AppsList passed as state. Inside the dispatcher call it ends
	/// the wait indicator and disposes its own timer once the containers are generated.
	/// </summary>
	public void WaitProgressTimer_Tick(object state) {
		AppsList lv = (AppsList)state;
		
		lv.Dispatcher.Invoke(DispatcherPriority.Normal,
			new Action(() =>
			{
				System.Windows.Controls.ItemContainerGenerator icg = lv.ItemsControl.ItemContainerGenerator;
				if (icg.Status == GeneratorStatus.ContainersGenerated) {
					loadProgress.End();
					waitProgressTimer.Dispose();
				}
			}));
	}

	/// <summary>
	/// Reads the package's settings with QuickReadIniValues and returns false if there are none or
	/// AppID is empty. It then writes the carrier file path and the resolved base directory under a
	/// per-AppID key in the current user's Software hive. A missing BaseDirName falls back to a
	/// fixed default. "%ExeDir%" becomes the file's folder, so "%ExeDir%\data" beside C:\Apps\x.exe
	/// becomes C:\Apps\data before GenericToLocalDir runs. Any registry exception returns false.
	/// </summary>
	public static bool RegisterLocalApp(string localFile) {
		Hashtable hashtable = VirtPackageAPI.VirtPackage.QuickReadIniValues(localFile);
		if (hashtable == null) {
			return false;
		}
		if (hashtable.Count == 0) {
			return false;
		}
		string appId = (string)hashtable["AppID"];
		if (string.IsNullOrEmpty(appId)) {
			return false;
		}
		string baseDirName = (string)hashtable["BaseDirName"];
		if (string.IsNullOrEmpty(baseDirName)) {
			baseDirName = "%AppData%\\VOS";
		}
		baseDirName = baseDirName.Replace("%ExeDir%", Path.GetDirectoryName(localFile));
		baseDirName = ClientUtils.GenericToLocalDir(baseDirName);
		try {
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\VOS\\" + appId);
			registryKey.SetValue("CarrierExeName", localFile);
			registryKey.SetValue("BaseDirName", baseDirName);
			registryKey.Close();
		} catch {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Enter in the central panel does the same as clicking the search button.
	/// </summary>
	private void centralSearchPanel_KeyDown(object sender, KeyEventArgs e) {
		if (e.Key == Key.Return) {
			SearchBtn_Click(this.centralSearchBtn, new RoutedEventArgs());
		}
	}

	/// <summary>
	/// Returns a 96-dpi Pbgra32 bitmap of the element scaled by scale. Sizes are truncated to int,
	/// so a 200x100 element at scale 0.5 gives a 100x50 bitmap. The element is painted through a
	/// VisualBrush into a rectangle of its own size under the scale transform.
	/// </summary>
	public static RenderTargetBitmap GetJpgImage(UIElement source, double scale, int quality) {
		double actualHeight = source.RenderSize.Height;
		double actualWidth = source.RenderSize.Width;
		double renderHeight = actualHeight * scale;
		double renderWidth = actualWidth * scale;

		RenderTargetBitmap renderTarget = new RenderTargetBitmap((int)renderWidth, (int)renderHeight, 96, 96, PixelFormats.Pbgra32);
		VisualBrush sourceBrush = new VisualBrush(source);

		DrawingVisual drawingVisual = new DrawingVisual();
		DrawingContext drawingContext = drawingVisual.RenderOpen();
		using (drawingContext) {
			drawingContext.PushTransform(new ScaleTransform(scale, scale));
			drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0, 0), new Point(actualWidth, actualHeight)));
		}
		renderTarget.Render(drawingVisual);
		return renderTarget;
	}

	private void SlideBtn_Click(object sender, RoutedEventArgs e) {
		// Pages of up to 36 items slide: the next page is pre-rendered into TransitionDataList and
		// the page switches when the storyboard completes. Larger pages switch at once without the
		// slide, but still play "SlidingEnded".
		bool memCopyMethod = (AppsPerPage <= 36);
		Storyboard nStory;
		int nextPage;
		// Returns without action at either end: "next" on the last page, "previous" on page 0.
		if (sender == toNextPageBtn) {
			if (CurPage >= LastPage)
				return;
			nextPage = CurPage + 1;
			nStory = ToNextPage_BeginStoryboard.Storyboard;
		} else {
			if (CurPage == 0)
				return;
			nextPage = CurPage - 1;
			nStory = ToPrevPage_BeginStoryboard.Storyboard;
		}
		if (memCopyMethod) {
			// Set data which will be visible after sliding animation to another screen list.
			RenderViewedPortion(TransitionDataList, nextPage);

			// Start animation; the handler removes itself, so later slides don't run it again.
			EventHandler slided = null;
			// Detaching matters because the storyboard is shared. A leftover handler would jump to
			// its own captured nextPage at the end of a later slide.
			slided = (s2, re2) =>
			{
				nStory.Completed -= slided;
				this.CurPage = nextPage;
				this.RenderViewedPortion();
				Storyboard story = this.TryFindResource("SlidingEnded") as Storyboard;
				story.Begin(this);
			};
			nStory.Completed += slided;
			nStory.Begin(this);
		} else {
			this.CurPage = nextPage;
			RenderViewedPortion();
			Storyboard story = this.TryFindResource("SlidingEnded") as Storyboard;
			story.Begin(this);
		}
	}

	/// <summary>
	/// Starts from the parent, not the object itself, and climbs the visual tree until it reaches a
	/// T or the root. Returns null if no ancestor is a T.
	/// </summary>
	public static T FindAncestor<T>(DependencyObject dependencyObject) where T : class {
		DependencyObject target = dependencyObject;
		do {
			target = VisualTreeHelper.GetParent(target);
		} while (target != null && !(target is T));
		return target as T;
	}

	/// <summary>
	/// One-shot: the timer stops itself. Below 400 pixels items are 32 wide, below 650 they are 48,
	/// otherwise 64, each with height = width × 1.73. The window is then snapped to whole items. At
	/// 700 pixels the item needs 64+20+20 = 104, 700/104 ≈ 6.73 rounds to 7, and the target is
	/// 7×104+5 = 733. The window grows by 33 pixels, since Width -= 700-733.
	/// </summary>
	public void ResizeTimer_Tick(object sender, EventArgs e) {
		resizeTimer.Stop();
		Size itemCtrlSize = new Size(this.itemsControl.RenderSize.Width, this.itemsControl.RenderSize.Height);

		const double minWidth1 = 400;
		const double minWidth2 = 650;

		//Only change the size of the apps when changing between sizes
		if (itemCtrlSize.Width < minWidth1) {
			ItemMargin = new Thickness(6, 4, 6, 4);
			ItemWidth = 32;
			ItemHeight = ItemWidth * 1.73;
		} else if (itemCtrlSize.Width < minWidth2) {
			ItemMargin = new Thickness(12, 6, 12, 6);
			ItemWidth = 48;
			ItemHeight = ItemWidth * 1.73;
		} else {
			ItemMargin = new Thickness(20, 8, 20, 8);
			ItemWidth = 64;
			ItemHeight = ItemWidth * 1.73;
		}

		double itmCtrlWidth = itemCtrlSize.Width;
		double itmCtrlHeight = itemCtrlSize.Height;
		double itemNeedWidth = ItemWidth + ItemMargin.Left + ItemMargin.Right;
		double itemNeedHeight = ItemHeight + ItemMargin.Top + ItemMargin.Bottom;
		double wantColumns = itmCtrlWidth / itemNeedWidth;
		double wantRows = itmCtrlHeight / itemNeedHeight;
		double wantWidth = Math.Round(wantColumns) * itemNeedWidth + 5;
		double wantHeight = Math.Round(wantRows) * itemNeedHeight + 5;

		// Adapt window scale by ItemsControl size
		Window mainWindow = FindAncestor<Window>(this);
		if (mainWindow != null && mainWindow.Width > 10 && mainWindow.Height > 10) {
			// Because itmCtrlWidth is this same RenderSize width, diffWidth works out to
			// wantWidth, the target control width.
			double diffWidth = this.itemsControl.RenderSize.Width - (itmCtrlWidth - wantWidth);

			// Only resize the window when the new width stays within the same size range
			bool crossesSize = (this.itemsControl.RenderSize.Width > minWidth1 && diffWidth < minWidth1)
				|| (this.itemsControl.RenderSize.Width < minWidth1 && diffWidth > minWidth1)
				|| (this.itemsControl.RenderSize.Width > minWidth2 && diffWidth < minWidth2)
				|| (this.itemsControl.RenderSize.Width < minWidth2 && diffWidth > minWidth2);

			if (!crossesSize) {
				// Differences of 3 pixels or less are ignored.
				if (Math.Abs(itmCtrlWidth - wantWidth) > 3) {
					mainWindow.Width -= itmCtrlWidth - wantWidth;
				}
				if (Math.Abs(itmCtrlHeight - wantHeight) > 3) {
					mainWindow.Height -= (itmCtrlHeight - wantHeight);
				}
			}
		}

		wantColumns = itmCtrlWidth / itemNeedWidth;
		wantRows = itmCtrlHeight / itemNeedHeight;
		int appsPerPage = this.AppsPerPage;
		// Uses the size before any window change and truncates. 6.73 columns by 3.4 rows gives 6 ×
		// 3 = 18 per page. A control smaller than one item gives 0. The SizeChanged caused by a
		// window snap runs this again with the new size.
		AppsPerPage = (int)Math.Truncate(wantColumns) * (int)Math.Truncate(wantRows);
		// The slide offsets are one third of the control width, in each direction.
		SlideAnimOutsideRight = new Thickness(itemCtrlSize.Width / 3 + 10, 0, -itemCtrlSize.Width / 3 + 10, 0);
		SlideAnimOutsideLeft = new Thickness(-itemCtrlSize.Width / 3 + 10, 0, itemCtrlSize.Width / 3 + 10, 0);
		PageSlidePositive = -itemCtrlSize.Width / 3;
		PageSlideNegative = itemCtrlSize.Width / 3;

		// Re-renders only when the per-page count changed. CurPage is clamped first, and that
		// assignment re-renders on its own.
		if (appsPerPage != AppsPerPage) {
			if (CurPage > LastPage) {
				CurPage = LastPage;
			}
			this.RenderViewedPortion();
		}

		//Change placeholder text to make sure it stays centered
		if (itmCtrlWidth > 350) {
			this.GripBarWidth = 140;
			this.GripBarHeight = 26;
			this.searchBar.Margin = new Thickness(80, 0, 80, 0);
            this.searchBar.HorizontalAlignment = HorizontalAlignment.Stretch; 
		} else {
			this.GripBarWidth = 90;
			this.GripBarHeight = 16;
			this.searchBar.Margin = new Thickness(8, 0, 80, 0);
            this.searchBar.HorizontalAlignment = HorizontalAlignment.Stretch; 
		}
	}

	/// <summary>
	/// Restarting delays the tick until 100 ms after the last size change.
	/// </summary>
	private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e) {
		resizeTimer.Stop();
		resizeTimer.Start();
	}

	protected void ScrollIndicator_Clicked(object sender, EventArgs e) {
		// The indicator button's Tag must hold a boxed int page index, or the unboxing cast
		// throws.
		this.CurPage = (int)((Button)sender).Tag;
		RenderViewedPortion();
	}

	/// <summary>
	/// The home entry opens central search. Because CentralSearchMode(true) has just made the panel
	/// visible, its autocomplete lists every AppID from DataList in alphabetical order. Any other
	/// entry returns to the grid.
	/// </summary>
	private void categoryList_Clicked(object sender, EventArgs e) {
		CategoryItem catItem = ((WpfCategoryListItem)sender).CategoryItem;

		// Home category?

		if (catItem.Name == Messages.LibCategoryHome) {
			CentralSearchMode(true);
			var orderedDataList = from n in CentralSearchPanel.Visibility == System.Windows.Visibility.Visible ? DataList : FilteredApps() orderby n.AppID select n;
			var items = from n in orderedDataList select n.AppID;

			AppItemsStore = DataList.ToList();

			((System.Windows.Controls.ItemsControl)this.CentralSearchBox).ItemsSource = items;
			this.CentralSearchBox.AutoCompleteManager.DataProvider = new SimpleStaticDataProvider(items);
			this.CentralSearchBox.AutoCompleteManager.AutoAppend = true;
		} else {
			CentralSearchMode(false);
		}

		// Setting -1 makes the change callback and the RenderViewedPortion call below return at
		// once while the filters change. The actual render happens when CurPage then goes from -1
		// to 0.
		this.CurPage = -1;
		this.SearchFilter = "";
		searchBar.Text = "";
		// Both Home and All apps clear the category filter.
		if (catItem.Name == Messages.AllApps || catItem.Name == Messages.LibCategoryHome)
			this.CategoryFilter = "";
		else
			this.CategoryFilter = catItem.Name;
		RenderViewedPortion();
		this.CurPage = 0;
	}

	/// <summary>
	/// The first non-empty search remembers the current page and jumps to page 0. Clearing the
	/// search restores the remembered page and resets the memory to -1. Moving from one search text
	/// to another keeps the page.
	/// </summary>
	private void searchBar_OnSearch(object sender, EventArgs e) {
		OnSearchEventArgs args = (OnSearchEventArgs)e;
		if (string.IsNullOrEmpty(SearchFilter) && !string.IsNullOrEmpty(args.Text)) {
			CurPageBeforeSearch = this.CurPage;
			this.SetValue(CurPageProperty, 0);
		} else if (string.IsNullOrEmpty(args.Text) && !string.IsNullOrEmpty(SearchFilter)) {
			this.SetValue(CurPageProperty, CurPageBeforeSearch);
			CurPageBeforeSearch = -1;
		}

		SearchFilter = args.Text;
		RenderViewedPortion();
	}

	/// <summary>
	/// -1 while no search from the search bar is active.
	/// </summary>
	private int CurPageBeforeSearch = -1;

	private bool categoryListPanelAnimAllowed = true;

	/// <summary>
	/// Allows one category-panel animation at a time. Enter or leave requests that arrive while one
	/// is running are dropped. The Completed handler re-arms the flag and detaches itself so it
	/// runs only for this animation.
	/// </summary>
	private void MouseEnterLeaveAnim(string storyName) {
		if (!categoryListPanelAnimAllowed) {
			return;
		}
		categoryListPanelAnimAllowed = false;

		Storyboard Anim = this.TryFindResource(storyName) as Storyboard;
		EventHandler animated = null;
		animated = (s, re) =>
		{
			Anim.Completed -= animated;
			this.categoryListPanelAnimAllowed = true;
		};
		Anim.Completed += animated;
		Anim.Begin();
	}

	private void categoryListPanel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e) {
		MouseEnterLeaveAnim("OnCategoryListMouseLeave");
	}

	private void categoryListPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
		MouseEnterLeaveAnim("OnCategoryListMouseEnter");
	}

	/// <summary>
	/// Skips apps that already have a download with the same CloudPkgId. Queuing starts only when
	/// the snapshot holds more than downloadLimit downloads: with a limit of 3 a fourth still
	/// starts and a fifth is queued. A limit of 0 or less disables queuing. An app already in the
	/// queue is not added twice.
	/// </summary>
	public void DownloadApp(LibraryAppItem appItem, int downloadLimit, bool execWhenDone) {
		List<Downloader> downloadsSnapshot;
		using (DownloadManager.Instance.LockDownloadList(false)) {
			downloadsSnapshot = DownloadManager.Instance.Downloads.ToList();
		}

		var selDownload = from n in downloadsSnapshot where n.CloudPkgId == appItem.CloudPkgId select n;
		if (selDownload.Count() != 0) {
			return;
		}

		// Enforce download limit
		if (downloadLimit > 0 && downloadsSnapshot.Count > downloadLimit) {
			var sameCloudPkgId = from n in pendingDownloads where n.appItem.CloudPkgId == appItem.CloudPkgId select n;
			if (sameCloudPkgId.Count() != 0) {
				return;
			}
			lock (pendingDownloads) {
				pendingDownloads.Add(new WpfPendingDownload(this, appItem, execWhenDone));
			}
			return;
		}

		string signedUrl = "";
		string user, pwd;
		LoginSingleton.GetUserNamePassword(out user, out pwd);
		// A failed URL request shows one error box and leaves signedUrl empty, which ends the
		// method. The client is aborted when faulted and closed otherwise, because Close on a
		// faulted channel throws.
		EvtelioOnlineSvcClient Svc = new EvtelioOnlineSvcClient();
		try {
			signedUrl = Svc.LibraryAppSignedUrl(user, pwd, LoginSingleton.SvcProductId, LoginSingleton.SvcClientId, Environment.MachineName, Environment.UserName, appItem.CloudPkgId);
		} catch (Exception ex) {
			if (!inDownloadErrorMsgBox) {
				inDownloadErrorMsgBox = true;
				System.Windows.MessageBox.Show("Cannot download " + appItem.AppID + ".\n" + ex.Message);
				inDownloadErrorMsgBox = false;
			}
		} finally {
			if (Svc.State == System.ServiceModel.CommunicationState.Faulted) Svc.Abort(); else Svc.Close();
		}
		if (string.IsNullOrEmpty(signedUrl)) {
			return;
		}

		ResourceLocation resLoc = ResourceLocation.FromURL(signedUrl);

		string downloadDir = GetDownloadDir();
		try {
			if (!Directory.Exists(downloadDir))
				Directory.CreateDirectory(downloadDir);
		} catch {
			if (!inDownloadErrorMsgBox) {
				inDownloadErrorMsgBox = true;
				System.Windows.MessageBox.Show("Cannot download to directory. Please change directory setting.\n" + downloadDir);
				inDownloadErrorMsgBox = false;
			}
			return;
		}

		// Rejects an empty AppID, one containing characters invalid in a file name (path
		// separators among them), and "." or "..". Such apps are not downloaded and no message is
		// shown.
		if (!IsPlainFileName(appItem.AppID)) {
			return;
		}
		string saveTo = System.IO.Path.Combine(downloadDir, appItem.AppID + ".evtelio.download");
		// Resume is off, so any leftover partial file with the same name is deleted first.
		Evtelio.Utils.KillFile(saveTo);

		Downloader dl = DownloadManager.Instance.Add(
			resLoc,  // source
			null,  // alternative sources
			saveTo,  // targetFile
			appItem.AppID,
			appItem.CloudPkgId,
			null,  // referrer
			3,
			false/*resume*/);
		// The caller data carries the app, the run-when-done choice and this list to
		// download_StateChanged.
		dl.callerData = new WpfDownloaderLibData() { appItem = appItem, execWhenDone = execWhenDone, lv = this };
		dl.StateChanged += new EventHandler(download_StateChanged);
		dl.Start();

	}

	private delegate void DelegateDownloadEnded(WpfDownloaderLibData downloaderLibData);

	/// <summary>
	/// Used before the AppID becomes part of the saved file name.
	/// </summary>
	private static bool IsPlainFileName(string name) {
		return !string.IsNullOrEmpty(name)
			&& name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
			&& name != "." && name != "..";
	}

	/// <summary>
	/// Reads the login state under its lock. It returns the logged-in user's download folder if one
	/// is set, otherwise a fixed default folder. Both are expanded by GenericToLocalDir.
	/// </summary>
	public static string GetDownloadDir() {
		string downloadDir;
		Login login = LoginSingleton.Instance.login;
		lock (login.Lock) {
			if (login.isLoggedIn && !string.IsNullOrEmpty(login.accountInfo.ClientSettings.DefaultDownloadDir))
				downloadDir = ClientUtils.GenericToLocalDir(
					login.accountInfo.ClientSettings.DefaultDownloadDir);
			else
				downloadDir = ClientUtils.GenericToLocalDir("%Personal%\\Evtelio Apps");
		}
		return downloadDir;
	}

	/// <summary>
	/// Starts a download, without running it, for every item not deployed and up to date. Each item
	/// must be a LibraryAppItem or the cast throws.
	/// </summary>
	public void DownloadAllNonUpToDate(int downloadLimit) {
		foreach (AppItem appItem in DataList) {
			if (!AppStateSingleton.IsDeployedAndUpToDate(appItem)) {
				this.DownloadApp((LibraryAppItem)appItem, downloadLimit, false);
			}
		}
	}

	/// <summary>
	/// Acts only when a download ends. The partial file is renamed to AppID + ".evtelio.exe". If an
	/// old file of that name can't be deleted, it is moved aside to ".old". If that also fails, the
	/// first free name is used, replacing ".exe" with ".0.exe", ".1.exe" and so on. If the final
	/// move fails, the partial file name is kept and used below.
	/// </summary>
	public void download_StateChanged(object sender, EventArgs e) {
		Downloader dl = (Downloader)sender;

		if (dl.State == DownloaderState.Ended) {
			// Rename .evtelio.*.exe temporary filename to name.evtelio.exe
			WpfDownloaderLibData downloaderLibData = (WpfDownloaderLibData)dl.callerData;
			string downloadedFilename = dl.LocalFile;
			string newFilename = Path.Combine(Path.GetDirectoryName(downloadedFilename), downloaderLibData.appItem.AppID + ".evtelio.exe");
			if (!Evtelio.Utils.KillFile(newFilename)) {
				Evtelio.Utils.KillFile(newFilename + ".old");
				try {
					File.Move(newFilename, newFilename + ".old");
				} catch {
					string testFilename;
					int i = 0;
					do {
						testFilename = Path.ChangeExtension(newFilename, "." + i + ".exe");
						i++;
					} while (File.Exists(testFilename));
					newFilename = testFilename;
				}
			}
			try {
				File.Move(downloadedFilename, newFilename);
				downloadedFilename = newFilename;
			} catch { }
			AppItem appItem = downloaderLibData.appItem;
			int retCode = 0;

			// A run-on-completion download is started without waiting and then gets a vote prompt
			// on the UI thread. Otherwise the file is only registered.
			if (downloaderLibData.execWhenDone) {
				Utils.ExecProg(downloadedFilename, null, ref retCode, false/*waitEnd*/);
				this.Dispatcher.Invoke(DispatcherPriority.Normal,
					new Action(() =>
					{
						VoteRequestIfNeeded(downloaderLibData.appItem);
					}));
			} else {
				RegisterLocalApp(downloadedFilename);
			}

			// Removing the finished download before starting a queued one lowers the count that
			// the limit check reads.
			DownloadManager.Instance.RemoveDownload(dl);

			lock (pendingDownloads) {
				if (pendingDownloads.Count > 0) {
					// The queued app starts with limit 0, so it can't be queued again.
					DownloadApp((LibraryAppItem)pendingDownloads[0].appItem, 0, pendingDownloads[0].execWhenDone);
					pendingDownloads.RemoveAt(0);
				}
			}

			DownloadEndedEventArgs e_ = new DownloadEndedEventArgs();
			e_.downloaderLibData = downloaderLibData;
			// On the UI thread the end is announced first, then the matching items clear their
			// Downloading flag.
			this.Dispatcher.Invoke(DispatcherPriority.Normal,
				new Action(() =>
				{
					if (this.DownloadEnded != null)
						this.DownloadEnded(this, e_);
					this.ForceRefreshByCloudPkgId(appItem.CloudPkgId, true);
				}));

		}
	}

	/// <summary>
	/// Runs on a pool thread every 500 ms. It copies each active download's progress to the
	/// DataList items with the same AppID and either a matching CloudPkgId or an empty download
	/// CloudPkgId. Downloads present in the last snapshot but gone from this one set those items'
	/// progress to -1.
	/// </summary>
	public void DownloadProgressTimer_Tick(object state) {
		List<Downloader> downloadsSnapshot;
		using (DownloadManager.Instance.LockDownloadList(false)) {
			downloadsSnapshot = DownloadManager.Instance.Downloads.ToList();
		}

		if (downloadsSnapshot.Count > 0) {
			foreach (Downloader download in downloadsSnapshot) {
				if (download != null && download.callerData != null) {
					WpfDownloaderLibData downloaderLibData = (WpfDownloaderLibData)download.callerData;
					this.Dispatcher.Invoke(DispatcherPriority.Normal,
						new Action(() =>
						{
							foreach (AppItem appItem in DataList) {
								if (appItem.AppID.Equals(download.AppID)) {
									if (string.IsNullOrEmpty(download.CloudPkgId) || appItem.CloudPkgId == download.CloudPkgId) {
										appItem.DownloadProgress = download.Progress;
									}
								}
							}
						}));
				}
			}
		}

		// Detect finished/canceled downloads
		if (previousDownloads != null) {
			foreach (Downloader download in previousDownloads) {
				var matching = from n in downloadsSnapshot where n.CloudPkgId == download.CloudPkgId select n;
				if (matching.Count() == 0) {
					// Queue to update the download buttons
					this.Dispatcher.Invoke(DispatcherPriority.Normal,
						new Action(() =>
						{
							foreach (AppItem appItem in DataList) {
								if (appItem.AppID.Equals(download.AppID)) {
									if (string.IsNullOrEmpty(download.CloudPkgId) || appItem.CloudPkgId == download.CloudPkgId) {
										appItem.DownloadProgress = -1;
									}
								}
							}
						}));
				}
			}
		}

		// Kept for the next tick's comparison.
		previousDownloads = downloadsSnapshot;
	}

	/// <summary>
	/// Depth-first, checking each child before its subtree. Returns the first descendant that is a
	/// T, or null if there is none or depObj is null.
	/// </summary>
	public static T FindVisualChild<T>(DependencyObject depObj) where T : DependencyObject {
		if (depObj != null) {
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
				DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
				if (child != null && child is T) {
					return (T)child;
				}

				T childOfChild = FindVisualChild<T>(child);
				if (childOfChild != null)
					return childOfChild;
			}
		}
		return null;
	}

	/// <summary>
	/// Skips items without a CloudPkgId. A "Voted" value under the app's registry key counts as
	/// already voted, and a registry error counts as not voted. Voting is on when nobody is logged
	/// in or the account allows it. The dialog is non-modal and is shown at most once per AppID
	/// while it stays open. It creates a window, so callers use the UI thread.
	/// </summary>
	public static void VoteRequestIfNeeded(AppItem appItem) {
		if (string.IsNullOrEmpty(appItem.CloudPkgId)) {
			// Not a cloud package
			return;
		}

		bool voted = false;
		try {
			RegistryKey appKey = Registry.CurrentUser.OpenSubKey("Software\\VOS\\" + appItem.AppID);
			if (appKey != null) {
				if (appKey.GetValue("Voted") != null)
					voted = true;
				appKey.Close();
			}
		} catch {
		}
		bool votingEnabled = !LoginSingleton.IsLoggedIn() || LoginSingleton.ClientSettings().VotingEnabled;
		if (votingEnabled && !voted) {
			bool requestInProgress;
			lock (voteRequestsInProgress) {
				requestInProgress = voteRequestsInProgress.Contains(appItem.AppID);
			}
			if (!requestInProgress) {
				lock (voteRequestsInProgress) {
					voteRequestsInProgress.Add(appItem.AppID);
				}
				VoteRequest vote = new VoteRequest(appItem, AppItem.ThumbApp);
				vote.Show();
				vote.Closing += new CancelEventHandler(VoteRequestDialog_Closing);
			}
		}
	}

	/// <summary>
	/// Frees the AppID so a later completion can ask again.
	/// </summary>
	static void VoteRequestDialog_Closing(object sender, CancelEventArgs e) {
		VoteRequest dialog = (VoteRequest)sender;

		lock (voteRequestsInProgress) {
			voteRequestsInProgress.Remove(dialog.AppItem.AppID);
		}
	}

}
}
