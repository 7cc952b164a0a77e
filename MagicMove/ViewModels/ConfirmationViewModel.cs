/*
 * Wraps a confirmation prompt whose two commands report the user's answer through a callback given
 * at construction: OkCommand passes Yes and CancelCommand passes Cancel. The message text is
 * fixed, since Message has only a private setter.
 */
using MagicMove.MVVM;
using System.Windows.Input;
using MagicMove.Utils.Enums;

namespace MagicMove.ViewModels
{
    class ConfirmationViewModel : ViewModelBase
    {

        public delegate void ConfirmationActionDelegate(UserConfirmEnum userChoice);

        private ConfirmationActionDelegate _confAction;
        string _message = "Are you sure you want to cancel the photo transfer?";

        public ConfirmationViewModel(ConfirmationActionDelegate confAction)
        {
            _confAction = confAction;
            // Both commands ignore their parameter p; only the callback decides what follows.
            OkCommand =  new RelayCommand(p => ExecuteOkCommand(p));
            CancelCommand =  new RelayCommand(p => ExecuteCancelCommand(p));
        }

        public string Message
        {
            get
            {
                return _message;
            }

            private set
            {
                Set(ref _message, value, nameof(Message));
            }
        }

        
        public ICommand OkCommand { get; set; }
        void ExecuteOkCommand(object p)
        {
            // A null callback makes both commands do nothing instead of throwing.
            if (_confAction != null)
            {
                _confAction(UserConfirmEnum.Yes);
            }
        }

        public ICommand CancelCommand { get; set; }
        void ExecuteCancelCommand(object p)
        {
            if (_confAction != null)
            {
                _confAction(UserConfirmEnum.Cancel);
            }
        }
    }
}
