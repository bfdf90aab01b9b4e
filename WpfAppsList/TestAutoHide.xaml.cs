/*
 * User control whose code only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfAppsList
{
    public partial class TestAutoHidePanel : UserControl
    {
        public TestAutoHidePanel()
        {
            InitializeComponent();
            
        }
    }
}
