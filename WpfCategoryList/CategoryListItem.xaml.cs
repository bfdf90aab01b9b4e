/*
 * Shows one category as a clickable list tile with an image, a name, a count, a tooltip and a
 * selected background. Each dependency property's change callback sends the new value back through
 * its CLR setter, so values set from XAML or bindings still reach the child controls. Clicking
 * selects the tile and then raises Clicked. The text column is hidden when the tile is narrower
 * than 100 pixels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Evtelio.Client;

namespace Evtelio.Client.AppsView
{
	public partial class WpfCategoryListItem : UserControl
	{
		public static DependencyProperty CategoryItemProperty = DependencyProperty.Register("CategoryItem",
				typeof(CategoryItem),typeof(WpfCategoryListItem), new PropertyMetadata(CategoryItemChanged));
		public CategoryItem CategoryItem {
			get { return (CategoryItem)GetValue(CategoryItemProperty); }
			// The property-changed callback calls this setter again, so BindCategory can run twice
			// per assignment; SetValue with an equal value raises no second change, which ends the
			// loop. A null item leaves the shown category as it was.
			set { SetValue(CategoryItemProperty, value); if (CategoryItem != null) BindCategory(CategoryItem); }
		}
		/// <summary>
		/// Bindings and XAML set the value through SetValue without calling the CLR setter, so this
		/// callback runs the setter again to fill in the child controls.
		/// </summary>
		static void CategoryItemChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
			var uc = source as WpfCategoryListItem;
			uc.CategoryItem = (CategoryItem)args.NewValue;
		}

		public static DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected",
				typeof(bool),typeof(WpfCategoryListItem), new PropertyMetadata(IsSelectedChanged));
		public bool IsSelected {
			get { return (bool)GetValue(IsSelectedProperty); }
			// The selected brush is looked up as a resource on every set; deselecting restores the
			// brush saved in the constructor.
			set { SetValue(IsSelectedProperty, value);
				if (IsSelected)
					Grid.Background = (Brush)FindResource("SelectedBrush");
				else Grid.Background = UnselectedBrush;
			}
		}
		/// <summary>
		/// The background Grid gets from XAML, saved in the constructor so that deselecting can
		/// restore it.
		/// </summary>
		Brush UnselectedBrush;
		static void IsSelectedChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
			var uc = source as WpfCategoryListItem;
			uc.IsSelected = (bool)args.NewValue;
		}

		public static DependencyProperty ImageSourceProperty = DependencyProperty.Register("ImageSource",
				typeof(ImageSource),typeof(WpfCategoryListItem), new PropertyMetadata(ImageSourceChanged));
		public ImageSource ImageSource {
			get { return (ImageSource)GetValue(ImageSourceProperty); }
			set { SetValue(ImageSourceProperty, value); }
		}
		static void ImageSourceChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
			var uc = source as WpfCategoryListItem;
			uc.ImageSource = (ImageSource)args.NewValue;
			// The ImageSource setter only stores the value, so this line is what actually shows
			// the image.
			uc.LargeImgUnique.Source = (ImageSource)args.NewValue;
		}

		public static DependencyProperty ClickedProperty = DependencyProperty.Register("Clicked",
			typeof(EventHandler), typeof(WpfCategoryListItem), new PropertyMetadata(ClickedChanged));
        public event EventHandler Clicked;
		static void ClickedChanged(DependencyObject source, DependencyPropertyChangedEventArgs args) {
			var uc = source as WpfCategoryListItem;
			// Assigning the event field replaces every handler added with += by the delegate from
			// the property, and a null value removes them all.
			uc.Clicked = (EventHandler)args.NewValue;
		}

		public WpfCategoryListItem()
		{
			InitializeComponent();

			// This must run after InitializeComponent, because Grid exists only once the XAML is
			// loaded.
			UnselectedBrush = Grid.Background;
			LargeImgUnique.Source = null;
		}
		public void BindCategory(CategoryItem categoryItem) {
			ImageSource = categoryItem.ImageSource;
			NameTxt.Text = categoryItem.Name;
			// For Name "Games" and Count 12, the tooltip reads "Games (12)".
			ToolTip = categoryItem.Name + " (" + categoryItem.Count.ToString() + ")";
			CountTxt.Text = categoryItem.Count.ToString();
		}
		private void userControl_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
		{
			// At a width of 80 only the image column shows; at 100 or more the text shows again.
			if (e.NewSize.Width < 100) columnText.Visibility = Visibility.Collapsed;
			else columnText.Visibility = Visibility.Visible;
		}
		public void userControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			// Selection is set before the handlers run, so they see this tile already selected.
			IsSelected = true;
			if (Clicked != null) Clicked(this, e);
		}
		private void userControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			// WPF applies an element's Cursor only while the pointer is over it, so no reset on
			// leave is needed.
			Cursor = System.Windows.Input.Cursors.Hand;
		}
	}

 /// <summary>View-independent CategoryItem</summary>
 public class CategoryItem {
    /// <summary>
    /// BindCategory copies these fields into the controls, so later changes to them do not show
    /// until BindCategory runs again.
    /// </summary>
    public string Name;
    public int Count;
    public ImageSource ImageSource;
	public bool IsDefault;
 }
}
