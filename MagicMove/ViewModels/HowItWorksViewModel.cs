/*
 * Drives a paged walkthrough of up to four slides. The CurrentTab setter is the one place that
 * fills every bound text, animation path, back flag and button label, so the constructor and all
 * three commands change pages only by assigning CurrentTab. Next steps First, Second, Third,
 * Fourth and on Fourth raises OnHide instead of advancing. Previous walks the same chain backwards
 * and does nothing on First. Hide returns to First before raising OnHide, so the walkthrough
 * reopens at its start. Command errors go to MGException.Handle.
 */
using MagicMove.Enums;
using MagicMove.MVVM;
using MagicMove.Properties;
using MagicMove.Utils;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Input;

namespace MagicMove.ViewModels
{
    class HowItWorksViewModel : ViewModelBase
    {
        /// <summary>
        /// Raised when Next is pressed on the last slide or the walkthrough is hidden; with no
        /// subscriber the null-conditional invoke skips the call.
        /// </summary>
        public event Events.Notify OnHide;

        /// <summary>
        /// Format pattern for a WPF pack URI into this assembly's animations folder; {0} takes a
        /// file name such as "tap.json".
        /// </summary>
        private static string ANIMATIONS_PATH = "pack://application:,,,/MagicMove;component/animations/{0}";

        /// <summary>
        /// Filled with First and Second only; the navigation commands switch on CurrentTab and do
        /// not read this list.
        /// </summary>
        private ObservableCollection<HowItWorkTabEnum> _howItWorksScreens;
        private HowItWorkTabEnum _currentTab = HowItWorkTabEnum.First;
        private string _slideImagePath;
        private string _heading1;
        private string _description;
        private string _descriptionSmall;
        private bool _canGoBack;
        private string _nextButtonText;

        /// <summary>
        /// Assigning CurrentTab last runs the setter's switch, which runs on every assignment
        /// whether or not the value changed, so the slide texts are filled even when startupScreen
        /// equals the field's default First.
        /// </summary>
        public HowItWorksViewModel(HowItWorkTabEnum startupScreen)
        {
            PreviousScreenCommand = new RelayCommand(p => ExecutePreviousScreenCommand(p));
            NextScreenCommand = new RelayCommand(p => ExecuteNextScreenCommand(p));
            HideCommand = new RelayCommand(p => ExecuteHideCommand(p));
            HowItWorksScreens = new ObservableCollection<HowItWorkTabEnum>()
            {
                HowItWorkTabEnum.First,
                HowItWorkTabEnum.Second
            };
            CurrentTab = startupScreen;
        }

        public HowItWorkTabEnum CurrentTab
        {
            get
            {
                return _currentTab;
            }

            set
            {
                Set(ref _currentTab, value, nameof(CurrentTab));
                // Reset before the switch so that leaving Fourth drops its "got it" label; only
                // the Fourth case overrides it.
                NextButtonText = "Next";
                switch (CurrentTab)
                {
                    // None only swaps the animation; headings, descriptions and CanGoBack keep
                    // whatever the previous slide set.
                    case HowItWorkTabEnum.None:
                        SlideImagePath = string.Format(ANIMATIONS_PATH, "f11_cut.json");
                        break;
                    case HowItWorkTabEnum.First:

                        // An exception here, for example while reading a resource string, is
                        // written to the console and the remaining assignments in this case are
                        // skipped; the other cases have no such guard.
                        try
                        {
                            SlideImagePath = string.Format(ANIMATIONS_PATH, "phone_to_pc.json"); 
                            Heading1 = Resource.how_1_title;
                            Description = Resource.how_1_desc;
                            DescriptionSmall = "";
                            // First is the only slide with no way back, matching
                            // ExecutePreviousScreenCommand, which has no case for First.
                            CanGoBack = false;
                        }
                        catch(Exception e)
                        {                           
                            Console.WriteLine(e);
                        }
                        break;
                    case HowItWorkTabEnum.Second:
                        SlideImagePath = string.Format(ANIMATIONS_PATH, "pc_to_phone.json");
                        Heading1 = Resource.how_2_title;
                        Description = Resource.how_2_desc;
                        DescriptionSmall = "";
                        CanGoBack = true;
                        break;
                    case HowItWorkTabEnum.Third:
                        SlideImagePath = string.Format(ANIMATIONS_PATH, "f11_cut.json");
                        Heading1 = Resource.how_3_title;
                        Description = Resource.how_3_desc;
                        DescriptionSmall = "";
                        CanGoBack = true;
                        break;
                    case HowItWorkTabEnum.Fourth:
                        SlideImagePath = string.Format(ANIMATIONS_PATH, "tap.json");
                        Heading1 = Resource.how_4_title;
                        Description = Resource.how_4_desc;
                        // Fourth is the only slide with a small description; the other slides set
                        // it to an empty string so an earlier value does not linger.
                        DescriptionSmall = Resource.how_4_desc_small;
                        CanGoBack = true;
                        // Relabels the Next button on the last slide, where the Next command
                        // raises OnHide instead of advancing.
                        NextButtonText = Resource.how_btn_got_it;
                        break;
                }
            }
        }

        public ObservableCollection<HowItWorkTabEnum> HowItWorksScreens
        {
            get
            {
                return _howItWorksScreens;
            }

            set
            {
                Set(ref _howItWorksScreens, value, nameof(HowItWorksScreens));
            }
        }

        public string SlideImagePath
        {
            get
            {
                return _slideImagePath;
            }

            set
            {
                Set(ref _slideImagePath, value, nameof(SlideImagePath));
            }
        }
        public string Heading1
        {
            get
            {
                return _heading1;
            }

            set
            {
                Set(ref _heading1, value, nameof(Heading1));
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                Set(ref _description, value, nameof(Description));
            }
        }

        public string DescriptionSmall
        {
            get
            {
                return _descriptionSmall;
            }

            set
            {
                Set(ref _descriptionSmall, value, nameof(DescriptionSmall));
            }
        }

        public bool CanGoBack
        {
            get
            {
                return _canGoBack;
            }

            set
            {
                Set(ref _canGoBack, value, nameof(CanGoBack));
            }
        }

        public string NextButtonText
        {
            get
            {
                return _nextButtonText;
            }

            set
            {
                Set(ref _nextButtonText, value, nameof(NextButtonText));
            }
        }

        public ICommand PreviousScreenCommand { get; set; }
        void ExecutePreviousScreenCommand(object p)
        {
            try
            {
                // First, None and any other value fall through with no change.
                switch (CurrentTab)
                {
                    case HowItWorkTabEnum.Second:
                        CurrentTab = HowItWorkTabEnum.First;
                        break;
                    case HowItWorkTabEnum.Third:
                        CurrentTab = HowItWorkTabEnum.Second;
                        break;
                    case HowItWorkTabEnum.Fourth:
                        CurrentTab = HowItWorkTabEnum.Third;
                        break;
                }
            }catch (Exception e) {
                // Reports the failure with this class's full name and the current method's name
                // taken from the top stack frame.
                MGException.Handle(e, MethodBase.GetCurrentMethod().DeclaringType.FullName, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
            }
        }

        public ICommand NextScreenCommand { get; set; }
        void ExecuteNextScreenCommand(object p)
        {
            try
            {
                switch (CurrentTab)
                {
                    case HowItWorkTabEnum.First:
                        CurrentTab = HowItWorkTabEnum.Second;
                        break;
                    case HowItWorkTabEnum.Second:
                        CurrentTab = HowItWorkTabEnum.Third;
                        break;
                    case HowItWorkTabEnum.Third:
                        CurrentTab = HowItWorkTabEnum.Fourth;
                        break;
                    // On the last slide Next closes the walkthrough and CurrentTab stays Fourth.
                    case HowItWorkTabEnum.Fourth:
                        OnHide?.Invoke();
                        break;
                }
            }catch (Exception e)
            {
                MGException.Handle(e, MethodBase.GetCurrentMethod().DeclaringType.FullName, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
            }
}

        public ICommand HideCommand { get; set; }
        void ExecuteHideCommand(object p)
        {
            try
            {
                //reset to first screen
                CurrentTab = HowItWorkTabEnum.First;
                // Raised after the reset, so listeners already see CurrentTab back on First.
                OnHide?.Invoke();
            }
            catch (Exception e)
            {
                MGException.Handle(e, MethodBase.GetCurrentMethod().DeclaringType.FullName, new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().Name);
            }
        }
    }
}
