// Stand-in for Prism.Forms' Prism.Mvvm: BindableBase and the view model locator that gives a page
// of Views.XPage the view model ViewModels.XPageViewModel.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets the value and raises PropertyChanged; returns false, raising nothing, when it is unchanged.
        /// </summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        public static bool? GetAutowireViewModel(BindableObject bindable) => (bool?)bindable.GetValue(AutowireViewModelProperty);

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        private static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue is bool autowire && autowire)
                ViewModelLocationProvider.AutoWireViewModel(bindable);
        }
    }

    public static class ViewModelLocationProvider
    {
        private static Func<object, Type, object> _factory = (view, type) => Activator.CreateInstance(type);

        /// <summary>
        /// How a view model is made for a view; the application sets its container here.
        /// </summary>
        public static void SetDefaultViewModelFactory(Func<object, Type, object> factory) => _factory = factory;

        /// <summary>
        /// A view with no view model class keeps its BindingContext.
        /// </summary>
        internal static void AutoWireViewModel(BindableObject view)
        {
            var viewType = view.GetType();
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View") ? "Model" : "ViewModel";
            var viewModelType = viewType.Assembly.GetType(name);
            if (viewModelType != null)
                view.BindingContext = _factory(view, viewModelType);
        }
    }
}
