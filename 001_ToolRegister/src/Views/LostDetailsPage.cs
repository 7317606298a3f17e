/*
 * Xamarin.Forms page whose constructor builds its layout, then sets a static flag shared across
 * all instances.
 */
using Xamarin.Forms;

namespace ToolRegister.Views {
  public partial class LostDetailsPage : ContentPage {
    public static int IsRequired {
      get;
      set;
    }
    public LostDetailsPage() {
      try {
        InitializeComponent();
        // Skipped if InitializeComponent throws, so a failed load only prints its message and
        // leaves the flag unchanged.
        IsRequired = 1;
      } catch (System.Exception ex) {
        System.Console.WriteLine(ex.Message);
      }
    }
  }
}
