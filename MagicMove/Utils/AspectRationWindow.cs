/*
 * Base window that keeps a fixed height-to-width ratio while the user drags edge rectangles, and
 * that replaces the native window style once loaded. Derived windows wire Resize_Init,
 * Resizing_Window and Resize_End to a rectangle's mouse down, move and up. _resizeInProcess links
 * those three calls, and the rectangle's name picks the edge. Each resize start recomputes the
 * size caps from the current monitor's work area.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shapes;

namespace MagicMove.Utils
{
    public abstract class AspectRationWindow : Window
    {
        /// <summary>
        /// Height divided by width: a 400-wide window is made 700 tall.
        /// </summary>
        private static double _aspectRatio = 1.75;

        /// <summary>
        /// Filled from WindowInteropHelper by Window_Loaded and DragMoveWhileMax.
        /// </summary>
        public IntPtr myHWND;

        public const int GWL_STYLE = -16;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int WM_LBUTTONUP = 0x0202;

        public static class WS
        {
            public const long
                WS_BORDER = 0x00800000L,
                WS_CAPTION = 0x00C00000L,
                WS_CHILD = 0x40000000L,
                WS_CHILDWINDOW = 0x40000000L,
                WS_CLIPCHILDREN = 0x02000000L,
                WS_CLIPSIBLINGS = 0x04000000L,
                WS_DISABLED = 0x08000000L,
                WS_DLGFRAME = 0x00400000L,
                WS_GROUP = 0x00020000L,
                WS_HSCROLL = 0x00100000L,
                WS_ICONIC = 0x20000000L,
                WS_MAXIMIZE = 0x01000000L,
                WS_MAXIMIZEBOX = 0x00010000L,
                WS_MINIMIZE = 0x20000000L,
                WS_MINIMIZEBOX = 0x00020000L,
                WS_OVERLAPPED = 0x00000000L,
                WS_OVERLAPPEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),
                WS_POPUP = 0x80000000L,
                WS_POPUPWINDOW = (WS_POPUP | WS_BORDER | WS_SYSMENU),
                WS_SIZEBOX = 0x00040000L,
                WS_SYSMENU = 0x00080000L,
                WS_TABSTOP = 0x00010000L,
                WS_THICKFRAME = 0x00040000L,
                WS_TILED = 0x00000000L,
                WS_TILEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU | WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),
                WS_VISIBLE = 0x10000000L,
                WS_VSCROLL = 0x00200000L;
        }

        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        static extern int SetWindowLong32(HandleRef hWnd, int nIndex, int dwNewLong);
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        static extern IntPtr SetWindowLongPtr64(HandleRef hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd,int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Set on mouse down over a resize rectangle and cleared on mouse up; mouse moves are
        /// ignored while it is false.
        /// </summary>
        private bool _resizeInProcess;
        protected void SetMinMax()
        {
            // A work area 1000 units tall gives MaxHeight 985 and MaxWidth 985 / 1.75, about
            // 562.9, so the caps keep the ratio.
            Rect rect = Globals.GetCurrentScreenWorkArea(this);
            MaxHeight = rect.Height - 15;
            MaxWidth = MaxHeight / _aspectRatio;
        }

        protected void Resize_Init(object sender, MouseButtonEventArgs e)
        {
            SetMinMax();
            // Only Rectangle senders start a resize; capturing the mouse keeps move events coming
            // after the pointer leaves the thin rectangle.
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                _resizeInProcess = true;
                senderRect.CaptureMouse();
            }
        }

        protected void Resize_End(object sender, MouseButtonEventArgs e)
        {
            Rectangle senderRect = sender as Rectangle;
            if (senderRect != null)
            {
                _resizeInProcess = false;
                senderRect.ReleaseMouseCapture();
            }
        }

        protected void Resizing_Window(object sender, MouseEventArgs e)
        {
            const int offset = 3;
            if (_resizeInProcess)
            {
                Rectangle senderRect = sender as Rectangle;
                Window mainWindow = this;
                if (senderRect != null)
                {
                    // Positions are relative to the window's top-left corner, so X is the new
                    // width for the right edge and Y is the new height for the bottom edge.
                    double width = e.GetPosition(mainWindow).X;
                    double height = e.GetPosition(mainWindow).Y;
                    senderRect.CaptureMouse();
                    // Names are lowercased and tested in the order right, left, bottom, top, so a
                    // corner rectangle named, for example, topright resizes by its right edge.
                    if (senderRect.Name.ToLower().Contains("right"))
                    {
                        // A pointer at X 500 gives width 503 and height 880.25.
                        width += offset;
                        if (width > 0)
                        {
                            mainWindow.Width = width;
                            mainWindow.Height = width * _aspectRatio;
                        }
                    }
                    else if (senderRect.Name.ToLower().Contains("left"))
                    {
                        // The left edge moves by the pointer offset and the width grows by the
                        // same amount: Width 400 with the pointer at X -20 moves Left by -23 and
                        // gives width 423 and height 740.25.
                        width -= offset;
                        mainWindow.Left += width;
                        width = mainWindow.Width - width;
                        if (width > 0)
                        {
                            mainWindow.Width = width;
                            mainWindow.Height = width * _aspectRatio;
                        }
                    }
                    else if (senderRect.Name.ToLower().Contains("bottom"))
                    {
                        height += offset;
                        if (height > 0)
                        {
                            mainWindow.Height = height;
                            // A pointer at Y 700 gives height 703 and width about 401.7.
                            mainWindow.Width = height / _aspectRatio;
                        }
                    }
                    else if (senderRect.Name.ToLower().Contains("top"))
                    {
                        // Mirrors the left edge on the vertical axis, moving Top and growing
                        // Height.
                        height -= offset;
                        mainWindow.Top += height;
                        height = mainWindow.Height - height;
                        if (height > 0)
                        {
                            mainWindow.Height = height;
                            mainWindow.Width = height / _aspectRatio;
                        }
                    }
                }
            }
        }

        public static IntPtr SetWindowLongPtr(HandleRef hWnd, int nIndex, IntPtr dwNewLong)
        {
            // An 8-byte IntPtr means a 64-bit process, which uses the SetWindowLongPtr entry
            // point; a 32-bit process uses SetWindowLong with the value cut to 32 bits.
            if (IntPtr.Size == 8)
                return SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
            else
                return new IntPtr(SetWindowLong32(hWnd, nIndex, dwNewLong.ToInt32()));
        }

        // aero ref on resize
        protected void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Overwrites the whole window style with caption, system menu, minimize and maximize
            // boxes, sizing frame and child clipping; any style not in this set is dropped.
            myHWND = new WindowInteropHelper(this).Handle;

            IntPtr value = (IntPtr)(WS.WS_CAPTION | WS.WS_CLIPCHILDREN | WS.WS_MINIMIZEBOX | WS.WS_MAXIMIZEBOX | WS.WS_SYSMENU | WS.WS_SIZEBOX);
            SetWindowLongPtr(new HandleRef(null, myHWND), GWL_STYLE, value);
        }

        public void DragMoveWhileMax()
        {
            // Refreshes myHWND, then sends WM_SYSCOMMAND with a fixed command value, followed by
            // WM_LBUTTONUP, each synchronously through SendMessage.
            myHWND = new WindowInteropHelper(this).Handle;
            SendMessage(myHWND, WM_SYSCOMMAND, (IntPtr)0xF012, IntPtr.Zero);
            SendMessage(myHWND, WM_LBUTTONUP, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
