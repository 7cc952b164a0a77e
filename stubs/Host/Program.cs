// Stands in for the host app that loads the MagicMove plug-in, which can't be had here: it does
// the host's part and no more. It runs WPF on an STA thread, makes the tap handler and the UI
// manager with a class factory and a stand-in for the host's gallery plug-in, starts the tap
// sensor and shows the window once; the manager shows it again on each tap. Ctrl+C ends it.
using Brimerix.Factory;
using Brimerix.Os;
using MagicMove;
using MagicMove.Triggers;
using MagicMove.Views;
using PluginInterfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;

namespace Host
{
    static class Program
    {
        /// <summary>
        /// Arguments: the folder of photos received from the phone, and the folder that files sent
        /// to the phone are copied into.
        /// </summary>
        static void Main(string[] args)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MagicMoveHost");
            string phonePhotos = args.Length > 0 ? args[0] : Path.Combine(root, "PhonePhotos");
            string sentToPhone = args.Length > 1 ? args[1] : Path.Combine(root, "SentToPhone");
            Trace.Listeners.Add(new ConsoleTraceListener());
            Console.WriteLine($"Photos from the phone: {phonePhotos}; files sent to the phone: {sentToPhone}");

            // The window hides on close and opens again on a tap, so the application runs until
            // it is shut down.
            Application app = null;
            var created = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                app = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                created.Set();
                app.Run();
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            created.Wait();

            var triggers = new MagicMoveTriggerHandler();
            IMagicMoveWindow window = new MagicMoveUiManager(new ClassFactory(new GalleryPlugin(phonePhotos, sentToPhone)), triggers);
            triggers.TapStatusChanged += status => Console.WriteLine($"Tap sensor status: {status}");
            Console.WriteLine($"Tap sensor started: {triggers.StartTap().Result}");
            window.ShowUI();

            var exit = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                exit.Set();
            };
            exit.Wait();
            triggers.StopTap().Wait();
            app.Dispatcher.Invoke(() =>
            {
                window.Stop();
                app.Shutdown();
            });
            ui.Join();
        }
    }

    /// <summary>
    /// Resolves what the plug-in asks the host for.
    /// </summary>
    class ClassFactory : IClassFactory
    {
        private readonly IGalleryPlugin _gallery;

        public ClassFactory(IGalleryPlugin gallery)
        {
            _gallery = gallery;
        }

        public T Resolve<T>()
        {
            if (typeof(T) == typeof(MainView))
            {
                return (T)(object)new MainView(_gallery);
            }
            if (typeof(T) == typeof(WindowController))
            {
                return (T)(object)new WindowController();
            }
            throw new InvalidOperationException($"The host has no {typeof(T).Name}");
        }
    }
}
