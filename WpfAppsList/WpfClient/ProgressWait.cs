/*
 * Shows this window as a wait indicator over a control of a parent window. Begin sets the label,
 * places the window and shows it; End closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace WpfClient
{
    public partial class ProgressWait : Window
    {
        public ProgressWait()
        {
            InitializeComponent();
        }

        public void Begin(Window parentWin, Control parentControl, string text, bool center)
        {
            this.text.Content = text;

            // Example: parent Left 100, control X 20, control width 200, own Width 80 gives Left
            // 100 + 20 + 100 - 40 = 180.
            if (center)
            {
                Point controlTopLeft = parentControl.TranslatePoint(new Point(0, 0), parentWin);
                this.Left = parentWin.Left + controlTopLeft.X + parentControl.ActualWidth / 2 - this.Width / 2;
                this.Top = parentWin.Top + controlTopLeft.Y + parentControl.ActualHeight / 2 - this.Height / 2;
            }
            else
            {
                // The window takes the control's size and position and covers it exactly.
                Point controlTopLeft = parentControl.TranslatePoint(new Point(0, 0), parentWin);
                this.Left = parentWin.Left + controlTopLeft.X;
                this.Top = parentWin.Top + controlTopLeft.Y;
                this.Width = parentControl.ActualWidth;
                this.Height = parentControl.ActualHeight;
            }

            this.Show();
        }

        public void End()
        {
            // A closed WPF window can't be shown again, so each wait needs a new instance.
            this.Close();
        }
    }
}
