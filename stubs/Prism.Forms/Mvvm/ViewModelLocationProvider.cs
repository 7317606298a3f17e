// Stand-in for Prism's ViewModelLocationProvider: which view model each registered view gets, and who builds it.
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    internal static class ViewModelLocationProvider
    {
        private static readonly Dictionary<Type, Type> _viewModels = new Dictionary<Type, Type>();

        private static Func<BindableObject, Type, object> _viewModelFactory = (view, type) => Activator.CreateInstance(type);

        internal static void Register(Type viewType, Type viewModelType)
        {
            _viewModels[viewType] = viewModelType;
        }

        internal static void SetDefaultViewModelFactory(Func<BindableObject, Type, object> viewModelFactory)
        {
            _viewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Sets a new instance of the view's registered view model as its BindingContext; a view
        /// with no registered view model is left as it is.
        /// </summary>
        internal static void AutoWireViewModelChanged(BindableObject view)
        {
            if (_viewModels.TryGetValue(view.GetType(), out var viewModelType))
                view.BindingContext = _viewModelFactory(view, viewModelType);
        }
    }
}
