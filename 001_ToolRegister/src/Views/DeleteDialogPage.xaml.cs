/*
 * A Xamarin.Forms Frame whose content is defined in its paired, build-time-compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace ToolRegister.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeleteDialogPage : Frame
	{
		public DeleteDialogPage ()
		{
			// Loads the XAML-declared child views; without this call the frame stays empty.
			InitializeComponent ();
		}
	}
}
