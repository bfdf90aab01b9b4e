/*
 * Waits for typing to pause before searching. Each text change restarts a 500 ms dispatcher timer.
 * Only when no key arrives for that long does the tick stop the timer and raise OnSearch with the
 * current text in an OnSearchEventArgs. A handler can be attached directly to the event or through
 * the OnSearch dependency property, whose change callback copies the new delegate into the event
 * field. Clicking the control moves the caret to the end of the text and focuses the box.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace WpfSearchBtn
{
    #region OnSearchEventArgs Class
    public class OnSearchEventArgs : EventArgs
    {
        public String Text;

        public OnSearchEventArgs() : base() { }
    }

    #endregion

    public partial class SearchBar : UserControl
    {
        /// <summary>
        /// Setting this property, for example from XAML, replaces any handlers already added to the
        /// OnSearch event instead of adding to them.
        /// </summary>
        public static DependencyProperty OnSearchProperty = DependencyProperty.Register("OnSearch", typeof(EventHandler), typeof(SearchBar), new PropertyMetadata(OnSearchChanged));

        DispatcherTimer keystrokeTimer;

        public event EventHandler OnSearch;

        public SearchBar()
        {
            InitializeComponent();            

            keystrokeTimer = new DispatcherTimer();
            keystrokeTimer.Tick += new EventHandler(KeystrokeTimer_Tick);
            // Example: keys at 0, 200 and 400 ms each restart the timer, so one search fires at
            // about 900 ms.
            keystrokeTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);
        }

        private void UserControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public string Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        static void OnSearchChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            (source as SearchBar).OnSearch = (EventHandler)args.NewValue;
        }

        void KeystrokeTimer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes the tick fire once per pause rather than every 500 ms.
            keystrokeTimer.Stop();
            if (OnSearch != null)
                OnSearch(this, new OnSearchEventArgs { Text = textBox.Text });
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stop followed by Start resets the countdown to the full interval.
            keystrokeTimer.Stop();
            keystrokeTimer.Start();
        }

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            textBox.SelectionStart = textBox.Text.Length;
            textBox.Focus();
        }

    }
}
