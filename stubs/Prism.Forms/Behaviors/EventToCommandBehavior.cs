// Stand-in for Prism's EventToCommandBehavior: runs a command when the named event of the element fires.
using System;
using System.Windows.Input;
using Prism.Events;
using Xamarin.Forms;

namespace Prism.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private VisualElement _associatedObject;

        private Action _unsubscribe;

        public string EventName
        {
            get { return (string)GetValue(EventNameProperty); }
            set { SetValue(EventNameProperty, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// The behaviour binds against the element's BindingContext and follows its changes.
        /// </summary>
        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _associatedObject = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;
            _unsubscribe = NamedEvent.Subscribe(bindable, EventName, OnEventRaised);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _unsubscribe?.Invoke();
            bindable.BindingContextChanged -= OnBindingContextChanged;
            _associatedObject = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _associatedObject.BindingContext;
        }

        private void OnEventRaised(object sender, EventArgs e)
        {
            // Always passes null to the command, unlike Prism's behaviour, which can pass a
            // CommandParameter or the converted event arguments.
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }
}
