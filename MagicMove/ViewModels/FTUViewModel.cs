/*
 * View model whose single command, LetsStartCommand, raises OnLetsStart to whoever subscribed.
 */
using MagicMove.MVVM;
using MagicMove.Utils;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;

namespace MagicMove.ViewModels
{
    class FTUViewModel : ViewModelBase
    {
        public event Events.Notify OnLetsStart;

        public FTUViewModel()
        {
            LetsStartCommand = new RelayCommand(p => ExecuteLetsStartCommand(p));
        }
        public ICommand LetsStartCommand { get; private set; }
        private void ExecuteLetsStartCommand(object p)
        {
            try
            {
                // Exceptions thrown by subscribers are logged and then swallowed. The log names
                // this type and, from frame 0 of a new stack trace, the running method.
                OnLetsStart?.Invoke();
            }
            catch (Exception ex)
            {
                MGException.Handle(ex, MethodBase.GetCurrentMethod().DeclaringType.FullName, new StackTrace().GetFrame(0).GetMethod().Name);
            }
        }
    }
}
