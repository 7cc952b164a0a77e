using MagicMove.Models;
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MagicMove.Utils.DD
{
    /// <summary>
    /// Drags a photo out of the window to the PC as a file drop, with a small copy of the photo
    /// following the cursor.
    /// </summary>
    class DDHelper
    {
        private const double VisualSize = 80;
        /// <summary>
        /// Keeps the visual off the cursor, so the window under the cursor gets the drop.
        /// </summary>
        private const double VisualOffset = 12;

        private Point _startPoint;
        private Window _dragVisual;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// True while a drag out of the window runs.
        /// </summary>
        public bool IsDrag { get; private set; }

        public void SetPotentialStartPoint(Point point)
        {
            _startPoint = point;
        }

        /// <summary>
        /// Starts the drag once the pointer has moved past the system's drag distance with the
        /// left button held, and returns whether it did.
        /// </summary>
        public bool OnPreviewMouseMove(Image image, MouseEventArgs e)
        {
            if (IsDrag || e.LeftButton != MouseButtonState.Pressed)
            {
                return false;
            }
            Vector moved = e.GetPosition(null) - _startPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
            {
                return false;
            }
            StartDrag(image);
            return true;
        }

        /// <summary>
        /// Runs the drag of the image's photo; returns when it is dropped or cancelled.
        /// </summary>
        public void StartDrag(Image image)
        {
            if (!(image?.DataContext is PhotoModel photo))
            {
                return;
            }
            IsDrag = true;
            _dragVisual = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                Content = new Image { Source = photo.Thumbnail, Width = VisualSize, Height = VisualSize, Opacity = 0.8 }
            };
            try
            {
                UpdateLocation();
                _dragVisual.Show();
                var data = new DataObject(DataFormats.FileDrop, new[] { photo.FileLocation });
                DragDrop.DoDragDrop(image, data, DragDropEffects.Copy);
            }
            finally
            {
                _dragVisual.Close();
                _dragVisual = null;
                IsDrag = false;
            }
        }

        /// <summary>
        /// Moves the drag's visual to the cursor.
        /// </summary>
        public void UpdateLocation()
        {
            if (_dragVisual == null || !GetCursorPos(out POINT cursor))
            {
                return;
            }
            // The cursor is in device pixels, the window's place in device-independent units.
            Point location = new Point(cursor.X, cursor.Y);
            PresentationSource source = PresentationSource.FromVisual(_dragVisual);
            if (source != null)
            {
                location = source.CompositionTarget.TransformFromDevice.Transform(location);
            }
            _dragVisual.Left = location.X + VisualOffset;
            _dragVisual.Top = location.Y + VisualOffset;
        }
    }
}
