/*
 * Declares a nested Month enumeration on the page's partial class, mapping month names to numbers.
 */
using Xamarin.Forms;
namespace ToolRegister.Views
{
    public partial class PrismContentPage1 : ContentPage
    {
        public enum Month
        {
            /// <summary>
            /// Starting at 1 makes each value its calendar month number, so Dec is 12.
            /// </summary>
            Jan = 1,
            Feb,
            Mar,
            Apr,
            May,
            Jun,
            Jul,
            Aug,
            Sep,
            Oct,
            Nov,
            Dec
        };
    }
}
