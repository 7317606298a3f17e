// Stand-in for Prism's DialogLayout: the dialog's width as a share of the page that shows it.
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    public static class DialogLayout
    {
        public static readonly BindableProperty RelativeWidthRequestProperty =
            BindableProperty.CreateAttached("RelativeWidthRequest", typeof(double?), typeof(DialogLayout), null);

        public static double? GetRelativeWidthRequest(BindableObject bindable)
        {
            return (double?)bindable.GetValue(RelativeWidthRequestProperty);
        }

        public static void SetRelativeWidthRequest(BindableObject bindable, double? value)
        {
            bindable.SetValue(RelativeWidthRequestProperty, value);
        }
    }
}
