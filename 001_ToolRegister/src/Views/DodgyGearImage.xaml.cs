using Xamarin.Forms;

namespace ToolRegister.Views
{
    public partial class DodgyGearImage : ContentPage
    {
        /// <summary>
        /// The picture and title come from the bound view model.
        /// </summary>
        public DodgyGearImage()
        {
            InitializeComponent();
        }
    }
}
