/*
 * Hosts the main window: it registers resources, sets up the GalleryProxy singleton from the given
 * plugin and binds a new MainViewModel. Title-bar handlers drag, minimize, toggle maximize or
 * close the window. Resizing, minimizing and any mouse press inside the grid each call
 * RefreshWebRTC on the proxy first. Dragging is skipped whenever ResetPopups on the view model
 * returns true.
 */
using LottieSharp;
using MagicMove.Services;
using MagicMove.Utils;
using MagicMove.Utils.Enums;
using MagicMove.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MagicMove.Views
{
    public partial class MainView : AspectRationWindow
    {

        /***************************************
         ***************************************
         *** Constructor
         ***************************************
         ***************************************/
        public MainView(PluginInterfaces.IGalleryPlugin plugin)
        {
            InitializeComponent();

            Globals.MergedDictionaries.Add(Resources.MergedDictionaries);
            // Create must run before any GalleryProxy.Instance use, including the next line and
            // the handlers below.
            GalleryProxy.Create(plugin);
            GalleryProxy.Instance.NotifyUIOpened();

            new Microsoft.Xaml.Behaviors.DefaultTriggerAttribute(typeof(System.Windows.Trigger), typeof(Microsoft.Xaml.Behaviors.TriggerBase), null);
            this.DataContext = new MainViewModel();
        }

        /***************************************
         ***************************************
         *** Protected Methods
         ***************************************
         ***************************************/
        protected void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GalleryProxy.Instance.Log(Brimerix.UiCommon.level_enum.info, "MM window launched");
            base.Window_Loaded(sender, e);
        }


        /***************************************
         ***************************************
         *** Private Methods
         ***************************************
         ***************************************/
        private void Border_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // A true result ends this move event without dragging; later moves with the button
                // still held call ResetPopups again.
                if ((DataContext as MainViewModel).ResetPopups())
                {
                    return;
                }
                this.DragMoveWhileMax();
            }
        }

        private void Resize()
        {
			GalleryProxy.Instance.RefreshWebRTC();
			if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                WindowState = System.Windows.WindowState.Normal;
                // The two resize buttons swap visibility so exactly one shows, following the state
                // just set.
                this.btnResize_big.Visibility = Visibility.Collapsed;
                this.btnResize_small.Visibility = Visibility.Visible;
            }
            else
            {
                // SetMinMax is called only on the way to maximized, before the state changes, and
                // not when restoring.
                SetMinMax();
                this.WindowState = System.Windows.WindowState.Maximized;
                this.btnResize_big.Visibility = Visibility.Visible;
                this.btnResize_small.Visibility = Visibility.Collapsed;
            }
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
			GalleryProxy.Instance.RefreshWebRTC();
			Analytics.Instance.WindowMinimized();
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void btnResize_Click(object sender, RoutedEventArgs e)
        {
            Resize();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Analytics.Instance.WindowClosed();
            Close();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double-click toggles size; single presses on the border are left to
            // Border_MouseMove for dragging.
            if (e.ClickCount == 2)
            {
                Resize();
            }
        }

        private void Grid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
			GalleryProxy.Instance.RefreshWebRTC();
			// Left unhandled so the press keeps routing to the controls under the grid after the
			// refresh.
			e.Handled = false;
        }
    }
}
