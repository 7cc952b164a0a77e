/*
 * Backs a menu whose entries all go through one command: the parameter names the option, the
 * matching action runs, and then the menu closes. Closing, _showHotItWorks and uploading are
 * delegates supplied by the owner. This class chooses among them and among calls on the shared
 * analytics and gallery services.
 */
using MagicMove.Enums;
using MagicMove.MVVM;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Input;

namespace MagicMove.ViewModels
{
    class MenuViewModel : ViewModelBase
    {
        public delegate void CloseMenuDelegate();
        readonly CloseMenuDelegate _closeMenu;

        public delegate void ShowHotItWorksDelegate();
        readonly ShowHotItWorksDelegate _showHotItWorks;

        public delegate bool UploadFilesDelegate(string[] files);
        readonly UploadFilesDelegate _uploadFiles;

        private static string SUPPORT_WEB_LINK = "https://support.example/products/docs/overview.html";

        public MenuViewModel(CloseMenuDelegate closeMenu, ShowHotItWorksDelegate showHotItWorks, UploadFilesDelegate uploadFiles)
        {
            _closeMenu = closeMenu;
            _showHotItWorks = showHotItWorks;
            _uploadFiles = uploadFiles;

            // command binding
            OnMenuEntry = new RelayCommand(p => ExecuteOnMenuEntryCommand(p));
        }

        public ICommand OnMenuEntry { get; private set; }
        private void ExecuteOnMenuEntryCommand(object p)
        {
            // The parameter must unbox to MenuOptionsEnum; null or a value of an unrelated type
            // throws before the menu closes.
            switch ((MenuOptionsEnum)p)
            {
                case MenuOptionsEnum.AddToPhone:
                    SelectFile();
                    break;
                case MenuOptionsEnum.OpenGallery:
                    Services.Analytics.Instance.OpenGallery(Services.AnalyticsOpEnum.hamburgerMenu);
                    Services.GalleryProxy.Instance.OpenUnison(PluginInterfaces.UnisonTabs.utGallery);
                    break;
                case MenuOptionsEnum.OpenSettings:
                    Services.GalleryProxy.Instance.OpenUnison(PluginInterfaces.UnisonTabs.utSettings);
                    break;
                case MenuOptionsEnum.OpenSupport:
                    // Process.Start hands the support address to the shell to open.
                    Process.Start(SUPPORT_WEB_LINK);
                    break;
                case MenuOptionsEnum.HowItWorks:
                    _showHotItWorks?.Invoke();
                    break;
            }
            // Runs after every option, including one the switch does not list.
            _closeMenu?.Invoke();
        }

        private void SelectFile()
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            // Lets the user choose several png, jpeg or jpg files.
            openFileDialog1.Filter = "Image files (*.png;*.jpeg;*.jpg)|*.png;*.jpeg;*.jpg";
            openFileDialog1.Multiselect = true;
            bool? result = openFileDialog1.ShowDialog();

            // Anything but true, such as a cancel, skips the upload. A confirmed choice records
            // analytics and passes every selected path to the upload delegate.
            if (result == true)
            {
                Services.Analytics.Instance.TransferToPhoneInitiated(Services.AnalyticsOpEnum.hamburgerMenu);
                _uploadFiles(openFileDialog1.FileNames);
            }           
        }
    }
}
