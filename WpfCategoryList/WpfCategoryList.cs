using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;

namespace Evtelio.Client.AppsView
{
	/// <summary>
	/// A column of WpfCategoryListItems, one for each CategoryItem of DataList. Clicking an item
	/// selects it, deselects the others and raises Clicked with that item as sender.
	/// </summary>
	public class WpfCategoryList : UserControl
	{
		public ObservableCollection<CategoryItem> DataList { get; private set; }
		public event EventHandler Clicked;

		StackPanel panel = new StackPanel();

		public WpfCategoryList()
		{
			Content = new ScrollViewer() { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
			DataList = new ObservableCollection<CategoryItem>();
			DataList.CollectionChanged += DataList_CollectionChanged;
		}

		void DataList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			panel.Children.Clear();
			foreach (CategoryItem categoryItem in DataList) {
				WpfCategoryListItem item = new WpfCategoryListItem() { CategoryItem = categoryItem };
				item.Clicked += Item_Clicked;
				panel.Children.Add(item);
			}
		}

		void Item_Clicked(object sender, EventArgs e)
		{
			foreach (WpfCategoryListItem item in panel.Children)
				if (item != sender) item.IsSelected = false;
			if (Clicked != null) Clicked(sender, e);
		}
	}
}
