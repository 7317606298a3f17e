/*
 * Code-behind for a sign-up page: it takes its SignUpPageViewModel from BindingContext when the
 * page appears and pushes the user's edits into it. The birth date is typed as eight digits, day
 * then month then year. When focus leaves the field, the text is split, rebuilt as a dashed date,
 * parsed with the invariant culture and checked to lie before today, and the result goes to IsDOB
 * and DOBMessage. On refocus the field is limited to eight characters again and the last raw text
 * is put back. Name and address fields are title-cased on leaving.
 */
using System;
using System.Globalization;
using System.Linq;
using ToolRegister.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    [XamlFilePath("Views\\PrismContentPage1.xaml")]
    public partial class PrismContentPage1 : ContentPage
    {
        public PrismContentPage1()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The as cast gives null when BindingContext is not a SignUpPageViewModel, and every
            // handler below dereferences Model without a check.
            Model = this.BindingContext as SignUpPageViewModel;
        }
        public SignUpPageViewModel Model { get; private set; }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The tapped label's text is stored first, so the save command runs with the chosen
            // title.
            Model.PartnarTitle = (sender as Label).Text;
            Model.SaveCommand.Execute();
        }
        /// <summary>
        /// Raw entry text from the last blur, given back to the field by birthdate_Focused.
        /// </summary>
        string temp = "";
        private void birthdate_Unfocused(object sender, FocusEventArgs e)
        {
            try
            {
                string newValue = birthdate.Text;
                // Saved before any validation, so rejected input is also restored on refocus.
                temp = newValue;
                if (!string.IsNullOrEmpty(newValue?.Trim()))
                {
                    // Eleven-character text leaves IsDOB and DOBMessage unchanged.
                    if (newValue.Length == 11)
                    {
                    }
                    else if (newValue.Contains("-"))
                    {
                        Model.IsDOB = true;
                        Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
                    }
                    else if (newValue.Length == 8)
                    {
                        // For example, "05031990" gives day "05", month "03" and year "1990".
                        string day = newValue.Substring(0, 2);
                        string month = newValue.Substring(2, 2);
                        string year = newValue.Substring(4, 4);
                        // Non-digit text makes Convert.ToInt32 throw, and the catch below marks
                        // the date as incorrect.
                        if (Convert.ToInt32(month) > 12)
                        {
                            Model.IsDOB = true;
                            Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
                        }
                        else
                        {
                            Model.IsDOB = false;
                            // The field allows 13 characters until focus returns, when
                            // birthdate_Focused lowers the limit to 8 again.
                            birthdate.MaxLength = 13;
                            // The month number is cast to the Month enum, so the text holds the
                            // enum member's name, e.g. "05031990" becomes "05-" + (Month)3 +
                            // "-1990"; these English names are parsed with the invariant culture,
                            // whatever the phone's culture.
                            var date = day + "-" + ((Month)Convert.ToInt32(month)) + "-" + year;
                            // A date that cannot be parsed, such as day 31 in a 30-day month,
                            // returns early, so the past-date check runs only on a parsable date.
                            if (ValidateDate(date))
                            {
                                Model.DOB = date;
                                Model.IsDOB = false;
                            }
                            else
                            {
                                Model.IsDOB = true;
                                Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
                                return;
                            }
                            // A date equal to today or later is rejected with its own message.
                            if(ValidateDatePast(date))
                            {
                                Model.DOB = date;
                                Model.IsDOB = false;
                            }
                            else
                            {
                                Model.IsDOB = true;
                                Model.DOBMessage = ToolRegister.Resources.AppResources.PleaseEnterPastDate;
                            }
                           
                        }
                    }
                    else
                    {
                        Model.IsDOB = true;
                        Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
                    }
                }
                else
                {
                    Model.IsDOB = true;
                    Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
                }
            }
            catch (Exception ex)
            {
                // A conversion failure anywhere above ends here and is shown as an incorrect date.
                System.Console.WriteLine(ex.Message);
                Model.IsDOB = true;
                Model.DOBMessage = ToolRegister.Resources.AppResources.DateOfBirthIsIncorrect;
            }
            
        }

        private bool ValidateDate(string date)
        {
            try
            {
                // Only parsing matters; an unparsable string throws, and the method returns false.
                Convert.ToDateTime(date, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
         
        }

        private bool ValidateDatePast(string date)
        {
            try
            {
                DateTime currentDate = Convert.ToDateTime(date, CultureInfo.InvariantCulture);
                // Only the date parts are compared, against the local date, so today's date
                // returns false.
                if(currentDate.Date < DateTime.Now.Date)
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

        }

        private void birthdate_Focused(object sender, FocusEventArgs e)
        {
             birthdate.MaxLength= 8;
          birthdate.Text = temp;
        }

        private void FirstName_Unfocused(object sender, FocusEventArgs e)
        {
            Model.FirstName = FirstLetterToUpper(Model.FirstName);
        }
        private void LastName_Unfocused(object sender, FocusEventArgs e)
        {
            Model.LastName = FirstLetterToUpper(Model.LastName);
        }
        private void Address_Unfocused(object sender, FocusEventArgs e)
        {
            Model.Address = FirstLetterToUpper(Model.Address);
        }
        /// <summary>
        /// Text longer than one character is lowercased and then title-cased in the current
        /// culture, so "jOHN smith" becomes "John Smith". A single character is only uppercased,
        /// and an empty string comes back empty.
        /// </summary>
        public string FirstLetterToUpper(string str)
        {
            if (str == null)
                return null;

            if (str.Length > 1)
                return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str.ToLower());

            return str.ToUpper();
        }
    }
}
