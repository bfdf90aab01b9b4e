using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfGayaBtn
{
    /// <summary>
    /// A clickable image button. Its art is missing, so it shows a blank framed placeholder; it
    /// takes mouse clicks over its whole area, and handlers of MouseLeftButtonUp get them.
    /// </summary>
    public class GayaBtn : UserControl
    {
        public GayaBtn()
        {
            Background = Brushes.Transparent;
            BorderBrush = Brushes.LightGray;
            BorderThickness = new Thickness(1);
            Cursor = Cursors.Hand;
        }
    }
}
