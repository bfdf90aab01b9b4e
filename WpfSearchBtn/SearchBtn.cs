/*
 * Passes focus inward. Hovering the mouse focuses the control, and its GotFocus handler hands
 * focus on to the inner text box, so hovering alone readies the box for typing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WpfSearchBtn
{
    public partial class SearchBtn : UserControl
    {
        public SearchBtn()
        {
            InitializeComponent();
        }

        // Handles preview search UI
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Focus();
        }

        // Handles searchbox onfocus UI
        private void UserControl_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            textBox.Focus();
        }
    }
}
