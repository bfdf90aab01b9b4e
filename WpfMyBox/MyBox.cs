/*
 * A WPF user control that runs storyboard animations. The Syncing dependency property starts the
 * "OnSyncing" storyboard while true and stops it when false. The running storyboard is kept in a
 * field so it can be stopped later. Two public methods set an image and play one-shot insert or
 * remove storyboards. Drag-enter reports a copy effect.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace WpfMyBox
{
    /// <summary>
    /// Interaction logic for MyBox.xaml
    /// </summary>
    public partial class MyBox : UserControl
    {
        /// <summary>
        /// The change callback routes values set by binding or SetValue, which skip the CLR setter,
        /// into that setter.
        /// </summary>
        public static DependencyProperty SyncingProperty = DependencyProperty.Register("Syncing", typeof(bool), typeof(MyBox), new PropertyMetadata(SyncingChanged));

        public bool Syncing 
        { 
            get { return (bool)GetValue(SyncingProperty); } 
            set 
            {
                // The storyboard's state, not the property, decides: a binding or SetValue has
                // already changed the property when SyncingChanged calls here. The check also
                // ends the loop between the setter and SyncingChanged once the storyboard matches.
                if (value == (syncingStory != null))
                {
                    return;
                }

                SetValue(SyncingProperty, value);

                if (Syncing)
                {
                    syncingStory = this.TryFindResource("OnSyncing") as Storyboard;

                    // Beginning as controllable is what lets Stop(this) below end it.
                    syncingStory.Begin(this, true);
                }
                else
                {
                    if (syncingStory != null)
                    {
                        syncingStory.Stop(this);
                        // Clearing the field marks the animation as stopped for the check at the
                        // top of the setter.
                        syncingStory = null;
                    }
                }
            }
        }

        private Storyboard syncingStory;

        public MyBox()
        {
            InitializeComponent();
        }

        private static void SyncingChanged(DependencyObject source, DependencyPropertyChangedEventArgs args)
        {
            (source as MyBox).Syncing = (bool)args.NewValue;
        }

        private void UserControl_DragEnter(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.Copy;
        }

        public void AnimateFileInsert(ImageSource imgSource)
        {
            // The image is set first so the storyboard animates the file the caller passed in.
            fileImg.Source = imgSource;
            Storyboard fileInsertStory = this.TryFindResource("OnFileInsert") as Storyboard;

            // Not controllable, since nothing later stops this one-shot animation.
            fileInsertStory.Begin(this, false);
        }

        public void AnimateFileRemove(ImageSource imgSource)
        {
            fileImg.Source = imgSource;
            Storyboard fileRemoveStory = this.TryFindResource("OnFileRemove") as Storyboard;

            fileRemoveStory.Begin(this, false);
        }

    }
}
