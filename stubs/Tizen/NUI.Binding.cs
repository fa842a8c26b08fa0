// Stand-in for the device: the display toolkit's data binding (bindable properties, binding context
// inherited down the view tree, bindings that follow INotifyPropertyChanged, commands).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace Tizen.NUI.Binding
{
    public sealed class BindableProperty
    {
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        private BindableProperty() { }

        public string PropertyName { get; private set; }
        internal object DefaultValue;
        internal BindingPropertyChangedDelegate PropertyChanged;
        internal CreateDefaultValueDelegate DefaultValueCreator;

        /// <summary>
        /// The returnType and declaringType arguments are ignored, so set values are never checked
        /// against a type.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, CreateDefaultValueDelegate defaultValueCreator = null) =>
            new BindableProperty
            {
                PropertyName = propertyName, DefaultValue = defaultValue,
                PropertyChanged = propertyChanged, DefaultValueCreator = defaultValueCreator,
            };
    }

    public class BindableObject : INotifyPropertyChanged
    {
        private readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        private readonly List<(BindableProperty property, string path)> bindings = new List<(BindableProperty, string)>();
        private object bindingContext;
        private INotifyPropertyChanged followed;

        public event PropertyChangedEventHandler PropertyChanged;

        public object GetValue(BindableProperty property) =>
            values.TryGetValue(property, out object value) ? value : property.DefaultValueCreator != null ? property.DefaultValueCreator(this) : property.DefaultValue;

        public void SetValue(BindableProperty property, object value)
        {
            object old = GetValue(property);
            values[property] = value;
            if (!Equals(old, value))
            {
                property.PropertyChanged?.Invoke(this, old, value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property.PropertyName));
            }
        }

        internal virtual BindableObject BindingParent => null;
        internal virtual IEnumerable<BindableObject> BindingChildren => Array.Empty<BindableObject>();

        /// <summary>The object bindings read from: set here, else the parent's.</summary>
        public object BindingContext
        {
            get => bindingContext ?? BindingParent?.BindingContext;
            set
            {
                bindingContext = value;
                ApplyBindings();
            }
        }

        public void SetBinding(BindableProperty targetProperty, string path)
        {
            bindings.Add((targetProperty, path));
            ApplyBindings();
        }

        /// <summary>Reads every binding of this object and its children from the current context again.</summary>
        internal void ApplyBindings()
        {
            object context = BindingContext;
            if (followed != context)
            {
                if (followed != null) followed.PropertyChanged -= OnContextPropertyChanged;
                followed = context as INotifyPropertyChanged;
                if (followed != null) followed.PropertyChanged += OnContextPropertyChanged;
            }
            foreach (var binding in bindings.ToArray())
            {
                Read(binding.property, binding.path, context);
            }
            foreach (BindableObject child in BindingChildren)
            {
                child.ApplyBindings();
            }
        }

        private void OnContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var binding in bindings.ToArray())
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == binding.path)
                {
                    Read(binding.property, binding.path, sender);
                }
            }
        }

        private void Read(BindableProperty property, string path, object context)
        {
            // A path names one public property read by reflection, so a dotted path or a missing
            // property leaves the target unchanged, and nothing is logged.
            var source = context?.GetType().GetProperty(path);
            if (source != null)
            {
                SetValue(property, source.GetValue(context));
            }
        }
    }

    public sealed class Command : ICommand
    {
        private readonly Action<object> execute;

        public Command(Action execute) { this.execute = _ => execute(); }
        public Command(Action<object> execute) { this.execute = execute; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute(parameter);
    }
}
