// Stand-in for Microsoft.Xaml.Behaviors.Wpf, which isn't served here: the two types MainView
// names, and Interaction.Triggers with EventTrigger and InvokeCommandAction, so that a view runs
// a view-model command on a control's event. The triggers and actions are freezables held in
// dependency properties, so their bindings reach the element's DataContext.
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]

namespace Microsoft.Xaml.Behaviors
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DefaultTriggerAttribute : Attribute
    {
        public DefaultTriggerAttribute(Type targetType, Type triggerType, object parameter)
        {
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty TriggerStoreProperty =
            DependencyProperty.RegisterAttached("TriggerStore", typeof(TriggerCollection), typeof(Interaction));

        /// <summary>
        /// The element's triggers; XAML adds to the collection this returns.
        /// </summary>
        public static TriggerCollection GetTriggers(DependencyObject element)
        {
            var triggers = (TriggerCollection)element.GetValue(TriggerStoreProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection(element);
                element.SetValue(TriggerStoreProperty, triggers);
            }
            return triggers;
        }
    }

    /// <summary>
    /// Attaches each trigger added to it to the element that owns it.
    /// </summary>
    public class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private readonly DependencyObject _element;

        internal TriggerCollection(DependencyObject element)
        {
            _element = element;
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (sender, e) =>
            {
                foreach (TriggerBase trigger in e.NewItems ?? new TriggerBase[0])
                {
                    trigger.Attach(_element);
                }
            };
        }

        protected override Freezable CreateInstanceCore() => new TriggerCollection(_element);
    }

    [ContentProperty(nameof(Actions))]
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register(nameof(Actions), typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase));

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());
        }

        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        internal abstract void Attach(DependencyObject element);

        protected void InvokeActions(object parameter)
        {
            foreach (TriggerAction action in Actions)
            {
                action.Invoke(parameter);
            }
        }
    }

    /// <summary>
    /// Runs its actions each time the element raises the event named EventName.
    /// </summary>
    public class EventTrigger : TriggerBase
    {
        public string EventName { get; set; }

        internal override void Attach(DependencyObject element)
        {
            EventInfo info = element.GetType().GetEvent(EventName);
            MethodInfo handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            info.AddEventHandler(element, Delegate.CreateDelegate(info.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }

        protected override Freezable CreateInstanceCore() => new EventTrigger();
    }

    public abstract class TriggerAction : Freezable
    {
        internal abstract void Invoke(object parameter);
    }

    /// <summary>
    /// Executes Command with CommandParameter when it can.
    /// </summary>
    public class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        internal override void Invoke(object parameter)
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        protected override Freezable CreateInstanceCore() => new InvokeCommandAction();
    }
}
