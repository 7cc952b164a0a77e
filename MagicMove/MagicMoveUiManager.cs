/*
 * Shows one main window when a tap trigger fires or ShowUI is called, and keeps that window alive
 * between uses. The window is created lazily on the main dispatcher and reused afterwards. Close
 * requests are turned into hides, so _magicMoveMainView is the only shared state and stays set
 * until Stop. Stop detaches the closing handler, really closes the window and clears the
 * reference, so a later ShowUI builds a new window.
 */
using MagicMove.Triggers;
using MagicMove.Views;
using Brimerix.Factory;
using Brimerix.Os;
using Brimerix.Threading;
using Brimerix.UiCommon;
using System.ComponentModel;
using System.Windows;

namespace MagicMove
{
    /// <summary>
    /// Manages whatever ui should be presented in response to triggers
    /// </summary>
    public class MagicMoveUiManager : IMagicMoveWindow
    {
        private readonly IMagicMoveTriggers _triggers;
        private readonly IClassFactory _factory;
        private MainView _magicMoveMainView = null;

        public MagicMoveUiManager(IClassFactory factory,
            IMagicMoveTriggers triggers)
        {
            _factory = factory;
            _triggers = triggers;
            // Each tap from the trigger source reaches ShowUI through Triggers_TapTriggered.
            _triggers.TapTriggered += Triggers_TapTriggered;
        }

        /// <summary>
        /// Stops manager and closes UI if open
        /// </summary>
        public void Stop()
        {
            Logger.LogFunction("Stop");
            if (_magicMoveMainView != null)
            {
                // Unhooked first, otherwise MagicMoveMainView_Closing would cancel this Close and
                // only hide the window.
                _magicMoveMainView.Closing -= MagicMoveMainView_Closing;
                _magicMoveMainView.Close();
                _magicMoveMainView = null;
            }

        }

        // Show the UI with optional param that tells the UI to minimize main window when first opened.
        public bool ShowUI(bool minimizeMainWindow = false)
        {
            // All window work is queued on the main dispatcher, so the method returns true before
            // the window has actually been shown.
            MainThreadDispatcher.InvokeAsync(() =>
            {
                if (_magicMoveMainView == null)
                {
                    Logger.Log("Creating MainView window");
                    CreateWindow();
                    // Applies only when the window is newly created; with an existing window the
                    // flag is ignored.
                    if (minimizeMainWindow)
                    {
                        _factory.Resolve<WindowController>().MinimizeWindow(WindowController.MAIN_WINDOW_CLASSNAME, "Intel® Unison™");
                        Logger.Log("Minimized main window");
                    }
                }
                Logger.Log("Showing MainView window");
                // set focus and topmost to top it what ever window is open
                _magicMoveMainView.Show();
                // Show does not restore a minimized window, so the state is reset to Normal
                // explicitly.
                if (_magicMoveMainView.WindowState ==
                        WindowState.Minimized)
                {
                    _magicMoveMainView.WindowState = WindowState.Normal;
                }

                // Switching Topmost on and then off brings the window above others without leaving
                // it pinned on top.
                _magicMoveMainView.Topmost = true;
                _magicMoveMainView.Topmost = false;
            }, true);
            return true;
        }

        public bool HideUI()
        {
            if (_magicMoveMainView != null)
            {
                // Does nothing when no window exists, whether it was never created or has been
                // stopped.
                MainThreadDispatcher.InvokeAsync(() =>
                {
                    _magicMoveMainView.Hide();

                }, true);
            }
            return true;
        }



        /// <summary>
        /// Triggered when a trigger is detected.  Should respond by displaying the ui.
        /// </summary>
        private void Triggers_TapTriggered()
        {
            Logger.LogFunction("Triggers_TapTriggered");
            MainThreadDispatcher.InvokeAsync(() =>
            {
                ShowUI();
            }, true);
        }
        private void CreateWindow()
        {
            _magicMoveMainView = _factory.Resolve<MainView>();
            _magicMoveMainView.Closing += MagicMoveMainView_Closing;
        }

        void MagicMoveMainView_Closing(object sender, CancelEventArgs e)
        {
            Logger.LogFunction("MagicMoveMainView_Closing");
            // Cancelling turns a user close into a hide, so the window and its reference survive;
            // only Stop really closes it.
            e.Cancel = true;
            _magicMoveMainView.Hide();

        }
        public bool IsMagicMoveUiOpen()
        {
            // False when the window was never created, has been stopped, or is hidden.
            return _magicMoveMainView != null && _magicMoveMainView.IsVisible;
        }

    }
}
