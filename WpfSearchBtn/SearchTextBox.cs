/*
 * A find bar that drives a Searcher. Every edit of the inner text box reruns Searcher.Search with
 * the whole text and then raises TextChanged. The down and up buttons step through the matches,
 * and the close button hides the control. Every handler calls through Searcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WpfSearchBtn
{
    public partial class SearchTextBox : UserControl
    {
        /// <summary>
        /// As in SearchBar, setting this dependency property overwrites the TextChanged event's
        /// handlers with the new delegate.
        /// </summary>
        public static DependencyProperty TextChangedProperty = DependencyProperty.Register("TextChanged", typeof(EventHandler), typeof(SearchTextBox), new PropertyMetadata(TextChangedChanged));

        public String Text
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public Searcher Searcher { get; set; } // must be set before SearchTextBox is shown

        public SearchTextBox()
        {
            InitializeComponent();
        }

        public event EventHandler TextChanged;

        // Handles searchbox onfocus UI
        private void UserControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            textBox.Focus();
        }

        static void TextChangedChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            (source as SearchTextBox).TextChanged = (EventHandler)args.NewValue;
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The search runs on every keystroke with no delay, so its cost is paid for each
            // character typed.
            Searcher.Search(textBox.Text);
            // This is raised after the search, so listeners see the highlights already updated.
            if (TextChanged != null)
                TextChanged(this, EventArgs.Empty);
        }

        private void downBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Searcher.NextResult();
        }

        private void upBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Searcher.PreviousResult();
        }

        private void closeBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hidden keeps the control's layout space, and the current highlights and selection
            // stay as they are because no results are cleared.
            this.Visibility = Visibility.Hidden;
        }
    }
}
