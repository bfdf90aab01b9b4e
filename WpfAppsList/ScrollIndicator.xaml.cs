/*
 * Draws a row of marker-image buttons, one for each index from 0 to MaxValue inclusive, and dims
 * every marker except the one at Value. Changing MaxValue or Value through their dependency
 * properties rebuilds the row by calling Render. A click on any marker is passed to the handlers
 * held in _Clicked, and the button's Tag carries the marker's index. Setting the Clicked
 * dependency property replaces that handler list with its value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace WpfAppsList
{
    public partial class ScrollIndicator : UserControl
    {
        /// <summary>
        /// Highest marker index, so Render creates MaxValue + 1 buttons; changing it rebuilds the
        /// row.
        /// </summary>
        public static DependencyProperty MaxValueProperty
             = DependencyProperty.Register(
                 "MaxValue", typeof(Int32), typeof(ScrollIndicator),
                 new PropertyMetadata(0, MaxValueChanged)
             );

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// Index of the marker drawn at full opacity; changing it rebuilds the row.
        /// </summary>
        public static DependencyProperty ValueProperty
             = DependencyProperty.Register(
                 "Value", typeof(Int32), typeof(ScrollIndicator),
                 new PropertyMetadata(0, ValueChanged)
             );

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Holding a delegate here lets a handler be assigned as a property value; ClickedChanged
        /// copies it into _Clicked.
        /// </summary>
        public static DependencyProperty ClickedProperty
             = DependencyProperty.Register(
                 "Clicked", typeof(EventHandler), typeof(ScrollIndicator),
                 new PropertyMetadata(ClickedChanged)
             );

        /// <summary>
        /// Combined handler list that btn_Click invokes; both the event accessors and
        /// ClickedChanged write it.
        /// </summary>
        EventHandler _Clicked;
        public event EventHandler Clicked
        {
            add { _Clicked += value; }
            remove { _Clicked -= value; }
        }

        public ScrollIndicator()
        {
            InitializeComponent();
        }

        public void Render()
        {
            // Clearing first keeps each rebuild from adding to the buttons of an earlier call.
            stackPanel.Children.Clear();

            // Example: MaxValue 3 and Value 1 give buttons tagged 0 to 3, and only the one tagged
            // 1 stays opaque; a negative MaxValue leaves the panel empty.
            for (int i = 0; i <= MaxValue; ++i)
            {
                Image image = new Image();
                //https://social.msdn.microsoft.com/Forums/en-US/fcf92b55-bae5-446c-8038-3cdbbd1eb78e/wpf-image-control-binding-with-bitmapimage?forum=wpf
                image.Source = new BitmapImage(new Uri("/WpfAppsList;component/Images/marker-benefits.png", UriKind.Relative));
                image.Stretch = Stretch.Uniform;

                // A Value outside 0..MaxValue matches no index, so every marker is dimmed.
                if (i != Value)
                {
                    image.Opacity = 0.4;
                }
                
                Button button = new Button();
                button.Content = image;
                // The index is stored so click handlers can tell which marker was pressed from the
                // sender.
                button.Tag = i;
                button.Margin = new Thickness(1);

                button.Click += btn_Click;
                button.Style = (Style)Resources["BorderlessButton"];
                stackPanel.Children.Add(button);
            }
        }

        void btn_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the delegate is null, so the click is ignored.
            if (_Clicked != null)
                _Clicked(sender, e);
        }

        private static void MaxValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            ScrollIndicator si = source as ScrollIndicator;
            si.MaxValue = (int) args.NewValue;
            si.Render();
        }

        private static void ValueChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            ScrollIndicator si = source as ScrollIndicator;
            si.Value = (int)args.NewValue;
            si.Render();
        }

        private static void ClickedChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            ScrollIndicator si = source as ScrollIndicator;
            // Assignment overwrites _Clicked, dropping handlers added through the Clicked event.
            si._Clicked = (EventHandler)args.NewValue;
        }
    }
}
