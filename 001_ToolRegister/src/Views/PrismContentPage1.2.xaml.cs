/*
 * Builds the registration form in code, binding its fields, messages and buttons to view model
 * properties by name.
 */
using Prism.Mvvm;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using ToolRegister.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace ToolRegister.Views
{
    public partial class PrismContentPage1 : ContentPage
    {
        /// <summary>
        /// These fields are registered by name in the page's name scope once the layout is built.
        /// </summary>
        ScrollView scrollView;
        EntryWithoutUnderLine birthdate, phoneEntry;
        Label pinLabel;
        Button submitButton;

        private void InitializeComponent()
        {
            //Page
            this.SetOnAppTheme<object>(BackgroundColorProperty, Application.Current.Resources["Light"], Application.Current.Resources["Dark"]);
            Padding = new Thickness(10);
            this.SetBinding(TitleProperty, "Title");
            NavigationPage.SetHasNavigationBar(this, false);
            ViewModelLocator.SetAutowireViewModel(this, true);

            scrollView = new ScrollView();

            Grid stkMain = new Grid()
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = 25 },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 40 }
                }
            };


            //Top 1 line
            Label title = new Label();
            title.Text = Translate("Registrationdetails");
            title.FontSize = 18;
            title.HorizontalTextAlignment = TextAlignment.Center;
            title.SetOnAppTheme<object>(Label.TextColorProperty, Application.Current.Resources["Dark"], Application.Current.Resources["Light"]);
            title.FontAttributes = FontAttributes.Bold;
            Grid.SetRow(title, 0);
            stkMain.Children.Add(title);

            FlexLayout flex = new FlexLayout()
            {
                Padding = new Thickness(10, 10, 12, 10),
                JustifyContent = FlexJustify.SpaceBetween,
                Direction = FlexDirection.Column
            };
            Grid.SetRow(flex, 1);


            //firstname

            Frame firstName = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };

            EntryWithoutUnderLine strFirstname = new EntryWithoutUnderLine() { Placeholder = Translate("FirstName"), Style = (Style)Application.Current.Resources["CustomEntry"] };
            strFirstname.SetBinding(Entry.TextProperty, "FirstName");
            strFirstname.MaxLength = 20;
            strFirstname.Unfocused += FirstName_Unfocused;
            strFirstname.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
            firstName.Content = strFirstname;
            flex.Children.Add(firstName);

            //firstname message
            Label messageFirst = new Label()
            {
                TextColor = Color.Red,
                HeightRequest = 15,
                FontSize = 12
            };
            messageFirst.SetBinding(Label.IsVisibleProperty, "IsFirstName");
            messageFirst.Text = "Please enter your first name";
            flex.Children.Add(messageFirst);





            //LastName

            Frame frameLastName = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };

            EntryWithoutUnderLine txtLastName = new EntryWithoutUnderLine() { Placeholder = Translate("LastName"), Style = (Style)Application.Current.Resources["CustomEntry"] };
            txtLastName.SetBinding(Entry.TextProperty, "LastName");
            txtLastName.MaxLength = 20;
            txtLastName.Unfocused += LastName_Unfocused;
            txtLastName.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
            frameLastName.Content = txtLastName;
            flex.Children.Add(frameLastName);



            //LastName message
            Label messageLast = new Label()
            {
                TextColor = Color.Red,
                HeightRequest = 15,
                FontSize = 12
            };
            messageLast.SetBinding(Label.IsVisibleProperty, "IsLastName");
            messageLast.Text = "Please enter your last name";
            flex.Children.Add(messageLast);



            //Birtheday

            Frame frmbirthdate = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };


            StackLayout stkbirthdate1 = new StackLayout()
            {
                Spacing = 0

            };
            birthdate = new EntryWithoutUnderLine() { Style = (Style)Application.Current.Resources["CustomEntry"] };
            birthdate.Keyboard = Keyboard.Numeric;
            birthdate.MaxLength = 8;
            birthdate.Unfocused += birthdate_Unfocused;
            birthdate.Focused += birthdate_Focused;
            stkbirthdate1.Children.Add(birthdate);
            birthdate.Placeholder = "DOB(ddmmyyyy)";
            birthdate.SetBinding(Entry.TextProperty, "DOB");
            frmbirthdate.Content = stkbirthdate1;
            flex.Children.Add(frmbirthdate);

            //Birthday message
            Label messageBirth = new Label()
            {
                TextColor = Color.Red,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                Margin = new Thickness(5, 0, 0, 0)
            };
            messageBirth.SetBinding(Label.TextProperty, "DOBMessage");
            messageBirth.SetBinding(Label.IsVisibleProperty, "IsDOB");
            flex.Children.Add(messageBirth);


            //Email
            Frame email = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            EntryWithoutUnderLine txtEmail = new EntryWithoutUnderLine()
            {
                Placeholder = Translate("Email"),
                Style = (Style)Application.Current.Resources["CustomEntry"],
                TextTransform = TextTransform.Lowercase,

            };
            txtEmail.SetBinding(Entry.TextProperty, "Email");
            email.Content = txtEmail;
            flex.Children.Add(email);

            //Email message
            Label messageEmail = new Label()
            {
                TextColor = Color.Red,
                HeightRequest = 15,
                FontSize = 12
            };
            messageEmail.SetBinding(Label.IsVisibleProperty, "IsEmail");
            messageEmail.SetBinding(Label.TextProperty, "EmailMessage");

            VisualStateGroup emailStateGroup = new VisualStateGroup
            {
                Name = "ValidityStates"
            };

            VisualState emailValid = new VisualState
            {
                Name = "Valid"
            };

            emailValid.Setters.Add(new Setter
            {
                Property = Label.TextColorProperty,
                Value = Color.Transparent
            });

            emailStateGroup.States.Add(emailValid);

            VisualState emailInvalid = new VisualState
            {
                Name = "Invalid"
            };

            emailStateGroup.States.Add(emailInvalid);
            VisualStateManager.GetVisualStateGroups(messageEmail).Add(emailStateGroup);
            flex.Children.Add(messageEmail);




            //Frame Country
            Frame frmContry = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            TapGestureRecognizer TapCountryFrame = new TapGestureRecognizer();
            TapCountryFrame.SetBinding(TapGestureRecognizer.CommandProperty, "CountryClicked");
            frmContry.GestureRecognizers.Add(TapCountryFrame);
            StackLayout stkCountry = new StackLayout();

            Label lblCountry = new Label()
            {
                Text = Translate("Country"),
                TextColor = Color.Red,
                FontSize = 11
            };

            stkCountry.Children.Add(lblCountry);



            StackLayout stkCountryUnderlying = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };

            Label lblSelectCountry = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18
            };

            lblSelectCountry.SetBinding(Label.TextProperty, "CountryType");
            lblSelectCountry.SetOnAppTheme<object>(Label.TextColorProperty, Application.Current.Resources["Dark"], Application.Current.Resources["Light"]);
            TapGestureRecognizer TapCountry = new TapGestureRecognizer();
            TapCountry.SetBinding(TapGestureRecognizer.CommandProperty, "CountryClicked");
            lblSelectCountry.GestureRecognizers.Add(TapCountry);
            stkCountryUnderlying.Children.Add(lblSelectCountry);
            ImageButton dropdown = new ImageButton() { Source = ImageSource.FromFile("dropdown"), BackgroundColor = Color.Transparent, HeightRequest = 20, WidthRequest = 20 };
            dropdown.SetBinding(ImageButton.CommandProperty, "CountryClicked");
            stkCountryUnderlying.Children.Add(dropdown);
            stkCountry.Children.Add(stkCountryUnderlying);
            frmContry.Content = stkCountry;
            flex.Children.Add(frmContry);


            //Address
            Frame frmAddress = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            EntryWithoutUnderLine txtAddress = new EntryWithoutUnderLine() { Placeholder = Translate("Address"), Style = (Style)Application.Current.Resources["CustomEntry"], MaxLength = 500, ReturnType = ReturnType.Done };
            txtAddress.SetBinding(Entry.TextProperty, "Address");
            txtAddress.Unfocused += Address_Unfocused;
            txtAddress.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
            frmAddress.Content = txtAddress;
            flex.Children.Add(frmAddress);

            //Pin
            Frame frmPin = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            EntryWithoutUnderLine txtPin = new EntryWithoutUnderLine() { Placeholder = Translate("PostCode"), Style = (Style)Application.Current.Resources["CustomEntry"], MaxLength = 10 };
            txtPin.SetBinding(Entry.TextProperty, "PinCode");
            txtPin.TextTransform = TextTransform.Uppercase;
            frmPin.Content = txtPin;
            flex.Children.Add(frmPin);

            //Pin message
            pinLabel = new Label()
            {
                TextColor = Color.Red,
                HeightRequest = 15,
                FontSize = 12

            };
            pinLabel.SetBinding(Label.IsVisibleProperty, "IsPinCode");
            pinLabel.SetBinding(Label.TextProperty, "PinCodeMessage");
            flex.Children.Add(pinLabel);


            //Frame dial code phone

            Frame frmcdphone = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            StackLayout stkCdPhone = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };
            Label lblCdPhone = new Label()
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(10),
                FontSize = 16,
                TextColor = Color.Black,
                BackgroundColor = new Color(0.9529411792755127, 0.9529411792755127, 0.9529411792755127, 1)
            };
            lblCdPhone.SetBinding(Label.TextProperty, "CountryCode");
            lblCdPhone.SetBinding(Label.IsVisibleProperty, "IsCountryCode");
            stkCdPhone.Children.Add(lblCdPhone);

            phoneEntry = new EntryWithoutUnderLine()
            {
                Placeholder = Translate("Mobile"),
                Style = (Style)Application.Current.Resources["CustomEntry"],
                Keyboard = Keyboard.Telephone,
                MaxLength = 12,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            phoneEntry.SetBinding(Entry.TextProperty, "Phone");
            stkCdPhone.Children.Add(phoneEntry);

            frmcdphone.Content = stkCdPhone;
            flex.Children.Add(frmcdphone);



            //Phone message
            Label messagePhone = new Label()
            {
                TextColor = Color.Red,
                HeightRequest = 15,
                FontSize = 12,


            };
            messagePhone.SetBinding(Label.IsVisibleProperty, "IsPhone");
            messagePhone.SetBinding(Label.TextProperty, "PhoneMessage");
            flex.Children.Add(messagePhone);


            //Occ type
            Frame framocctype = new Frame()
            {
                Style = (Style)Application.Current.Resources["FrameEntry"]
            };
            TapGestureRecognizer TapToolType = new TapGestureRecognizer();
            TapToolType.SetBinding(TapGestureRecognizer.CommandProperty, "ToolTypeClicked");
            framocctype.GestureRecognizers.Add(TapToolType);
            StackLayout stkOccType = new StackLayout();

            Label lblOccType = new Label
            {
                Text = Translate("OccupationType"),
                FontSize = 11,
            };
            lblOccType.SetOnAppTheme<object>(Label.TextColorProperty, Application.Current.Resources["Dark"], Application.Current.Resources["Light"]);


            StackLayout stkOccTypeUnderlying = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal
            };

            Label lblSelectOccType = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 18
            };

            lblSelectOccType.SetBinding(Label.TextProperty, "ToolType");
            lblSelectOccType.SetOnAppTheme<object>(Label.TextColorProperty, Application.Current.Resources["Dark"], Application.Current.Resources["Light"]);
            TapGestureRecognizer TapSelectToolType = new TapGestureRecognizer();
            TapSelectToolType.SetBinding(TapGestureRecognizer.CommandProperty, "ToolTypeClicked");
            lblSelectOccType.GestureRecognizers.Add(TapSelectToolType);
            stkOccTypeUnderlying.Children.Add(lblSelectOccType);
            ImageButton imgOccType = new ImageButton() { Source = ImageSource.FromFile("dropdown"), BackgroundColor = Color.Transparent, HeightRequest = 20, WidthRequest = 20 };
            imgOccType.SetBinding(ImageButton.CommandProperty, "ToolTypeClicked");
            stkOccTypeUnderlying.Children.Add(imgOccType);

            stkOccType.Children.Add(lblOccType);




            stkOccType.Children.Add(stkOccTypeUnderlying);
            framocctype.Content = stkOccType;
            flex.Children.Add(framocctype);
            stkMain.Children.Add(flex);


            StackLayout sWidthPartner = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 40,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(sWidthPartner, 2);

            Button partner = new Button()
            {
                Text = Translate("Continue"),
                Visual = VisualMarker.Material,
                BackgroundColor = new Color(0.2705882489681244, 0.45490196347236633, 0.4431372582912445, 1),
                HeightRequest = 40,
                WidthRequest = 160
            };
            partner.SetBinding(Button.CommandProperty, "PartnerClick");

            partner.SetOnAppTheme<object>(Button.TextColorProperty, Application.Current.Resources["Dark"], Application.Current.Resources["Light"]);


            VisualStateGroup visualStateGroup = new VisualStateGroup
            {
                Name = "ValidityStates"
            };

            VisualState valid = new VisualState
            {
                Name = "Valid"
            };

            visualStateGroup.States.Add(valid);

            VisualState invalid = new VisualState
            {
                Name = "Invalid"
            };

            invalid.Setters.Add(new Setter
            {
                Property = Button.IsEnabledProperty,
                Value = false
            });

            visualStateGroup.States.Add(invalid);
            VisualStateManager.GetVisualStateGroups(partner).Add(visualStateGroup);

            submitButton = partner;
            sWidthPartner.Children.Add(partner);

            //Cancel button
            Button cancel = new Button()
            {
                Text = Translate("Cancel"),
                Visual = VisualMarker.Material,
                BackgroundColor = new Color(0.43529412150382996, 0.5098039507865906, 0.5607843399047852, 1),
                WidthRequest = 160,
                HeightRequest = 40,
                TextColor = Color.Black
            };
            cancel.SetBinding(Button.CommandProperty, "CancelCommand");
            sWidthPartner.Children.Add(cancel);
            stkMain.Children.Add(sWidthPartner);
            scrollView.Content = stkMain;

            Content = scrollView;


            InitializeScrollViewName();


            string Translate(string key)
            {
                return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
            }


            void InitializeScrollViewName()
            {
                INameScope scrollViewNameScope = NameScope.GetNameScope(this) ?? new NameScope();
                NameScope.SetNameScope(this, scrollViewNameScope);
                scrollViewNameScope.RegisterName("scrollView", scrollView);

                if (scrollView.StyleId == null)
                {
                    scrollView.StyleId = "scrollView";
                }
                scrollViewNameScope.RegisterName("birthdate", birthdate);
                if (birthdate.StyleId == null)
                {
                    birthdate.StyleId = "birthdate";
                }

                scrollViewNameScope.RegisterName("pinLabel", pinLabel);
                if (pinLabel.StyleId == null)
                {
                    pinLabel.StyleId = "pinLabel";
                }
                scrollViewNameScope.RegisterName("phoneEntry", phoneEntry);
                if (phoneEntry.StyleId == null)
                {
                    phoneEntry.StyleId = "phoneEntry";
                }

                scrollViewNameScope.RegisterName("submitButton", submitButton);
                if (submitButton.StyleId == null)
                {
                    submitButton.StyleId = "submitButton";
                }
            }
        }
    }
}
