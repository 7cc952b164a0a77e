/*
 * Code-behind for an image grid that passes drag-and-drop, mouse and stylus input to an
 * ImageGridViewModel and adjusts visuals from scroll and status-bar state. The view model arrives
 * through DataContextChanged, so every handler using _gridViewModel needs a data context to have
 * been set first. The inner ScrollViewer is found once in the constructor. Scroll position and
 * status-bar visibility together decide the list's bottom corner radius through
 * SetListCornerRadius. The preview-mouse-down handlers close the menu and error popups when a
 * click lands outside both the popup and its button.
 */
using MagicMove.Services;
using MagicMove.Utils;
using MagicMove.ViewModels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MagicMove.Views
{
    /// <summary>
    /// Interaction logic for ImageGridView.xaml
    /// </summary>
    public partial class ImageGridView : UserControl
    {

        private ScrollViewer _scrollViewer;
        private ImageGridViewModel _gridViewModel;
        /// <summary>
        /// Holds the last value from the view model's StatusBarVisibilityChanged event and is read
        /// by SetListCornerRadius.
        /// </summary>
        private bool isStatusBarVisible = false;

        public ImageGridView()
        {
            InitializeComponent();

            Globals.MergedDictionaries.Add(this.Resources.MergedDictionaries);
            FixPopupPlacement();
            // GetDescendantByType applies templates as it walks, so the ScrollViewer inside
            // ImagesGrid's template can be found before the control is loaded; if none is found
            // the field stays null.
            _scrollViewer = this.GetDescendantByType(ImagesGrid, typeof(ScrollViewer)) as ScrollViewer;
        }

        void ImageGridView_StatusBarVisibilityChanged(bool IsVisible)
        {
            isStatusBarVisible = IsVisible;
            // The corner radius is updated before either storyboard starts, using the new
            // visibility value.
            if (isStatusBarVisible)
            {
                SetListCornerRadius();
                Storyboard showStatusBar = (Storyboard)this.Resources["showStatusBar"];
                showStatusBar.Begin(this);
            }
            else
            {
                SetListCornerRadius();
                Storyboard hideStatusBar = (Storyboard)this.Resources["hideStatusBar"];
                hideStatusBar.Begin(this);
            }
        }

        private void FixPopupPlacement()
        {
            // placement property is a dependency property so the "setter" cant be overriden.
            // use following hack to fix the popups placement.
            if (!PopupAlignment.Get())
            {
                return;
            }
            // Reached only when PopupAlignment.Get() returns true; otherwise the popups keep the
            // placement from the XAML.
            MenuPopup.VerticalOffset = 7;
            MenuPopup.HorizontalOffset = 5;
            PopBTError.HorizontalOffset = 50;
            PopWifiError.HorizontalOffset = 80;
        }



        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            
            // Effects becomes Move, and a drag transfer is reported to Analytics, only when the
            // view model accepts the drop; the event is marked handled either way.
            if (_gridViewModel.OnInImageFileDrop(e))
            {
                Analytics.Instance.TransferToPhoneInitiated(AnalyticsOpEnum.drag);
                e.Effects = DragDropEffects.Move;
            }

            e.Handled = true;
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            // Defaults to None, so the cursor shows no-drop unless the view model accepts the
            // dragged data.
            e.Effects = DragDropEffects.None;

            if (_gridViewModel.OnInImageFileDragOver(e))
            {
                e.Effects = DragDropEffects.Move;
            }

            e.Handled = true;
        }

        private void Image_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stylus-generated mouse events are ignored, so only a real mouse sets the drag start
            // point; touch is handled by Image_StylusSystemGesture.
            if (sender is null || e.StylusDevice != null) return;

            _gridViewModel.SetDDPoint(e.GetPosition(null));
        }

        private void Image_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Runs on every move, before the sender and stylus checks.
            GalleryProxy.Instance.RefreshWebRTC();
            if (sender is null || e.StylusDevice != null) return;

            _gridViewModel.OnMouseMove(sender as Image, e);
        }

        private void Image_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            _gridViewModel.OnOutDragUpdateLocation(e);
        }

        private void Image_StylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (sender is null || !(sender is Image))
            {
                return;
            }

            if (e.SystemGesture == SystemGesture.RightDrag)
            {
                // Dropping and scrolling are switched off while OnHoldTapTouch runs, so a drag
                // started by the hold gesture cannot drop onto this grid or scroll it, and both
                // are restored when the call returns.
                this.AllowDrop = false;
                _scrollViewer.IsEnabled = false;
                _gridViewModel.OnHoldTapTouch(sender as Image);
                _scrollViewer.IsEnabled = true;
                this.AllowDrop = true;
            }
        }

        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The footer applies only with 15 or more items. It shows at the very bottom and hides
            // only once the offset is more than 50 above the end, so small moves near the bottom
            // do not toggle it. For example, with ScrollableHeight 600, offset 600 shows it, 560
            // leaves it unchanged and 540 hides it.
            if (((ListBox)sender).Items.Count >= 15)
            {
                if (_scrollViewer.VerticalOffset == _scrollViewer.ScrollableHeight)
                {
                    _gridViewModel.IsFooterVisible = true;
                    SetListCornerRadius();
                }
                else if (_scrollViewer.VerticalOffset + 50 < _scrollViewer.ScrollableHeight)
                {
                    _gridViewModel.IsFooterVisible = false;
                    SetListCornerRadius();
                }
            }
        }

        public void SetListCornerRadius()
        {
            // Corners are square when scrolled to the end or when the status bar is showing, and
            // rounded by 15 at the bottom otherwise. If _scrollViewer is null, both sides are null
            // and compare equal, so the corners are square.
            if (_scrollViewer?.VerticalOffset == _scrollViewer?.ScrollableHeight
                || isStatusBarVisible)
            {
                Border1.CornerRadius = new CornerRadius(0, 0, 0, 0);
            }
            else
            {
                Border1.CornerRadius = new CornerRadius(0, 0, 15, 15);
            }
        }

        /// <summary>
        /// Depth-first search that returns the first visual whose exact runtime type equals type,
        /// so subclasses do not match; returns null when element is null or nothing matches.
        /// </summary>
        private Visual GetDescendantByType(Visual element, System.Type type)
        {
            if (element is null)
            {
                return null;
            }
            if (element.GetType() == type)
            {
                return element;
            }
            Visual foundElement = null;
            // Applying the template first creates the template's children so the walk below can
            // reach them.
            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                Visual visual = VisualTreeHelper.GetChild(element, i) as Visual;
                foundElement = GetDescendantByType(visual, type);

                if (foundElement != null)
                {
                    break;
                }
            }
            return foundElement;
        }

        #region popup autoclose events
        private void MenuPopup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes only when the click is outside both the popup and its button, so a click on
            // the button is not undone here.
            if (!MenuPopup.IsMouseOver && !MenuButton.IsMouseOver)
            {
                _gridViewModel.IsMenuOpen = false;
            }
        }

        private void PopBTError_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same outside-click rule as the menu popup, applied to the Bluetooth error popup and
            // its button.
            if (!PopBTError.IsMouseOver && !BtnBTError.IsMouseOver)
            {
                _gridViewModel.IsBTErrorOpen = false;
            }
        }

        private void PopWifiError_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same outside-click rule, applied to the Wi-Fi error popup and its button.
            if (!PopWifiError.IsMouseOver && !BtnWifiError.IsMouseOver)
            {
                _gridViewModel.IsWifiErrorOpen = false;
            }
        }
        #endregion

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast is direct, so a data context of another type throws here; the handlers
            // above all call into this instance.
            _gridViewModel = (ImageGridViewModel)e.NewValue;
            _gridViewModel.StatusBarVisibilityChanged += ImageGridView_StatusBarVisibilityChanged;
        }
    }
}
