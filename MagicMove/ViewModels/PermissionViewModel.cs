/*
 * Backs a screen with one command that opens the Unison photos tab through the shared GalleryProxy
 * and then records the permissionRequiredClicked analytics event; an exception from either call
 * goes to MGException.Handle.
 */
using MagicMove.MVVM;
using MagicMove.Properties;
using MagicMove.Services;
using MagicMove.Utils;
using System;
using System.Reflection;
using System.Windows.Input;

namespace MagicMove.ViewModels
{
    class PermissionViewModel : ViewModelBase
    {
        public PermissionViewModel()
        {
            LetsStartCommand = new RelayCommand(p => ExecuteLetsStartCommand(p));
        }

        public ICommand LetsStartCommand { get; private set; }
        void ExecuteLetsStartCommand(object p)
        {
            try
            {
                // If opening the tab throws, the analytics call is skipped.
                GalleryProxy.Instance.OpenUnison(PluginInterfaces.UnisonTabs.PHOTOS);
                Analytics.Instance.OpenGallery(AnalyticsOpEnum.permissionRequiredClicked);
            } catch (Exception e)
            {
                MGException.Handle(e, MethodBase.GetCurrentMethod().DeclaringType.FullName, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
            }
        }
    }
}
