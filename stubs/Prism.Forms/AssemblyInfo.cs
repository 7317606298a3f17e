// Stand-in for Prism.Forms' XAML namespace mapping: http://prismlibrary.com names the view-model locator and the dialog layout.
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Mvvm")]
[assembly: XmlnsDefinition("http://prismlibrary.com", "Prism.Services.Dialogs")]
