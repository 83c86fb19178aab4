/*
 * Builds a sign-up form in code and sends the entered details as one binary message when the user
 * taps the create-account button. The constructor creates every control, wires their handlers and
 * assembles the layout, and no other member does any work. Shared fields carry state between
 * handlers: the gender buttons and the year picker write into selectedGender and selectedYear,
 * which the register handler later reads. The register handler checks passwords, emails and
 * lengths in a fixed order, stops at the first failing check with an alert, and only then packs
 * and emits the message.
 */
using Acr.UserDialogs;
using System;
using Xamarin.Forms;

namespace TelneRix
{
    /// <summary>
    /// A page that exists only to collect registration data; it keeps no state beyond its controls
    /// and the two selection strings, and creating it builds the whole view.
    /// </summary>
    public class PageRegister : ContentPage
    {
        /// <summary>
        /// Text inputs for the form; their Text values are read directly by the register handler,
        /// so each one is forced to a non-null string in the constructor.
        /// </summary>
        Entry
        txtUsername,
        txtEmail1,
        txtEmail2,
        txtPass1,
        txtPass2,
        txtCity,
        txtCountry;

        /// <summary>
        /// Register and Cancel actions; both are built by Utility.buttonCreate and wired in the
        /// constructor.
        /// </summary>
        Button
        btnRegister,
        btnCancel;

        /// <summary>
        /// Holds the birth-year choices; its selection is copied into selectedYear rather than read
        /// at submit time.
        /// </summary>
        Picker
        listYears;

        /// <summary>
        /// Three mutually exclusive gender toggles; the selected one is shown with the dark logo
        /// colour and the other two with the light one.
        /// </summary>
        Button
        btnMale, btnFemale, btnUndisclosed;

        /// <summary>
        /// Current selections sent in the register message; "Male" matches the initial dark
        /// highlight on btnMale, and selectedYear stays empty until the user picks a year.
        /// </summary>
        string
        selectedGender = "Male",
        selectedYear = string.Empty;

        /// <summary>
        /// Builds the controls, attaches handlers, fills the year picker and lays out the page;
        /// every handler captures these fields, so they must be assigned before any event can fire.
        /// </summary>
        public PageRegister()
        {
            // Entries use this same colour for their text on a white background, so the page
            // colour and the entry text colour always match.
            BackgroundColor = App.GlobalBackgroundColor;

            // The username entry opens the email keyboard, as do the city and country entries
            // below.
            txtUsername = new Entry
            {
                Placeholder = "Username",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            txtEmail1 = new Entry
            {
                Placeholder = "Email",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            txtEmail2 = new Entry
            {
                Placeholder = "Email (Again)",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            // IsPassword masks the input; both password entries must hold the same text or
            // registration stops with a mismatch alert.
            txtPass1 = new Entry
            {
                Placeholder = "Password",
                Keyboard = Keyboard.Text,
                IsPassword = true,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            txtPass2 = new Entry
            {
                Placeholder = "Password (Again)",
                Keyboard = Keyboard.Text,
                IsPassword = true,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            // btnMale starts dark because selectedGender starts as "Male"; if either default
            // changes, the other must change with it or the highlight will not match what is sent.
            btnMale = new Button
            {
                Text = "M",
                WidthRequest = 50,
                HeightRequest = 50,
                BorderRadius = 15,
                BorderColor = App.GlobalLogoColorLight,
                TextColor = App.GlobalForegroundColor,
                BackgroundColor = App.GlobalLogoColorDark,
                HorizontalOptions = LayoutOptions.Start
            };

            btnFemale = new Button
            {
                Text = "F",
                WidthRequest = 50,
                HeightRequest = 50,
                BorderRadius = 15,
                BorderColor = App.GlobalLogoColorLight,
                TextColor = App.GlobalForegroundColor,
                BackgroundColor = App.GlobalLogoColorLight,
                HorizontalOptions = LayoutOptions.Center
            };

            btnUndisclosed = new Button
            {
                Text = "?",
                WidthRequest = 50,
                HeightRequest = 50,
                BorderRadius = 15,
                BorderColor = App.GlobalLogoColorLight,
                TextColor = App.GlobalForegroundColor,
                BackgroundColor = App.GlobalLogoColorLight,
                HorizontalOptions = LayoutOptions.End
            };

            // Each gender handler sets the selection string and repaints all three buttons, so
            // exactly one button is dark after any tap.
            btnMale.Clicked += async (sender, e) =>
            {
                selectedGender = "Male";
                btnMale.BackgroundColor = App.GlobalLogoColorDark;
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorLight;
                btnFemale.BackgroundColor = App.GlobalLogoColorLight;
            };

            btnFemale.Clicked += async (sender, e) =>
            {
                selectedGender = "Female";
                btnFemale.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorLight;
            };

            btnUndisclosed.Clicked += async (sender, e) =>
            {
                selectedGender = "Undisclosed";
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnFemale.BackgroundColor = App.GlobalLogoColorLight;
            };

            listYears = new Picker
            {
                Title = "Birth Year",
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            // Copies the chosen item's text into selectedYear; if the user never opens the picker,
            // the register message carries an empty year string.
            listYears.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                selectedYear = listYears.Items[listYears.SelectedIndex];
            };

            // The current year on the device clock sets the range, so the list moves forward each
            // year without a code change.
            int time = DateTime.Now.Year;
            // Adds 80 years, newest first: for a current year N the items are N, N-1, ..., N-79,
            // and the loop stops before N-80.
            for (int i = time; i > time - 80; i--)
                listYears.Items.Add("" + i);

            txtCity = new Entry
            {
                Placeholder = "City",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            txtCountry = new Entry
            {
                Placeholder = "Country",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(255, 255, 255),
                TextColor = App.GlobalBackgroundColor
            };

            // Turns any null Text into an empty string so the Equals and Length calls in the
            // register handler act on a string even if the user never types in a field; the two
            // email fields then compare "" to "" and pass, which keeps email optional.
            if (txtEmail1.Text == null)
                txtEmail1.Text = string.Empty;
            if (txtEmail2.Text == null)
                txtEmail2.Text = string.Empty;
            if (txtPass1.Text == null)
                txtPass1.Text = string.Empty;
            if (txtPass2.Text == null)
                txtPass2.Text = string.Empty;
            if (txtUsername.Text == null)
                txtUsername.Text = string.Empty;
            if (txtCity.Text == null)
                txtCity.Text = string.Empty;
            if (txtCountry.Text == null)
                txtCountry.Text = string.Empty;

            // Utility.buttonCreate supplies the shared button styling; only the click handler is
            // specific to this page.
            btnRegister = Utility.buttonCreate("Create Account");
            // Checks run in a fixed order and each failure shows one alert and returns, so a
            // single tap never shows more than one message and nothing is sent until all checks
            // pass.
            btnRegister.Clicked += async (sender, e) =>
            {
                // Compared before length, so mismatched short passwords report a mismatch first;
                // the comparison is exact and case-sensitive.
                if (!txtPass1.Text.Equals(txtPass2.Text))
                {
                    await App.dialog.Service().AlertAsync("The two specified passwords do not match.", "Password Mismatch", "OK");
                    return;
                }

                // Two empty email fields are equal, so leaving both blank passes this check.
                if (!txtEmail1.Text.Equals(txtEmail2.Text))
                {
                    await App.dialog.Service().AlertAsync("The two specified email addresses do not match.", "Email Mismatch", "OK");
                    return;
                }

                // A length below 5 is rejected: "abcd" gets this alert, while a five-character
                // "abcde" passes.
                if (txtPass1.Text.Length < 5)
                {
                    await App.dialog.Service().AlertAsync("Your password must be over 5 characters long.", "Password too short", "OK");
                    return;
                }

                // A length below 2 is rejected: "a" fails and "ab" passes; it is checked last, so
                // password problems are reported before username ones.
                if (txtUsername.Text.Length < 2)
                {
                    await App.dialog.Service().AlertAsync("Your username must be over 2 characters long.", "Username too short", "OK");
                    return;
                }

                // Packs the message type as an int first, then nine strings one after another in
                // this order; moving, adding or removing a field changes the layout of the bytes
                // sent.
                BinaryPacker bp = new BinaryPacker();
                bp.packInt((int)NetworkMessageType.Register);
                bp.packString(txtUsername.Text);
                bp.packString(txtPass1.Text);
                // Sends the word chosen by the gender buttons ("Male", "Female" or "Undisclosed"),
                // not the button label.
                bp.packString(selectedGender);
                // May be an empty string when no birth year was picked, since the handler never
                // checks it.
                bp.packString(selectedYear);
                bp.packString(txtEmail1.Text);
                bp.packString(txtCity.Text);
                bp.packString(txtCountry.Text);
                // The build name and number go out with every registration alongside the user's
                // details.
                bp.packString(App.APPLICATION_BUILD);
                bp.packString(App.APPLICATION_BUILD_NUMBER);
                // The handler ends once the bytes are emitted; it does not wait for a reply and
                // leaves the page open.
                Connection.Emit(bp.getData());
            };

            btnCancel = Utility.buttonCreate("Cancel");
            // Pops this page from the shared navigation stack, returning to whichever page pushed
            // it.
            btnCancel.Clicked += async (sender, e) =>
            {
                // Runs the navigation on the main thread, the thread that owns the UI.
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.navigation.PopAsync();
                });
            };

            // An outer stack wraps a vertical ScrollView so the long form can scroll on small
            // screens; the fields appear in the order listed in the inner stack, not the order
            // they were created.
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = App.GlobalBackgroundColor,
                Children = {
                    new ScrollView { Orientation = ScrollOrientation.Vertical, BackgroundColor = App.GlobalBackgroundColor, VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout {
                            VerticalOptions = LayoutOptions.Center,
                            Padding = new Thickness(0, 0, 0, 0),
                            Children = {
                                new StackLayout {
                                    // This inner stack adds 20 units of padding on every side
                                    // around the logo, labels, inputs and buttons.
                                    VerticalOptions = LayoutOptions.Center,
                                    BackgroundColor = App.GlobalBackgroundColor,
                                    Padding = new Thickness(20, 20, 20, 20),
                                    Children = {
									    new Image {
										    // Centred logo loaded from a bundled file and nudged 5
										    // units left with TranslationX.
										    HorizontalOptions 	= LayoutOptions.Center,
										    Aspect 				= Aspect.AspectFit,
										    Source				= ImageSource.FromFile("logo200.png"),
										    WidthRequest		= 120,
										    TranslationX		= -5
									    },

								        new Label {
								            XAlign = TextAlignment.Start,
                                            Text = App.APPLICATION_NAME + " Registration",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 14,
                                            FontAttributes = FontAttributes.Bold
                                        },

                                        new Label
                                        {
                                            XAlign = TextAlignment.Start,
                                            Text = "Note: Since "+App.APPLICATION_NAME+" is a Chat Application about privacy, " +
                                        "we do not send you any push notifications you when you recieve messages and are not in the Application. ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "   ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 8
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Username:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        txtUsername,

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Email Address:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        
                                        new Label
                                        {
                                            XAlign = TextAlignment.Start,
                                            Text = "The email field is optional but neccessary if you want to be able to change or " +
                                        "recover your password in the future.",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        txtEmail1, txtEmail2,

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Password:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },

                                        new Label
                                        {
                                            XAlign = TextAlignment.Start,
                                            Text = "Please select a memorable password. We will not email this to you for your own privacy. You cannot change " +
                                        "your password without entering an email address above.",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },

                                        txtPass1, txtPass2,

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Birth Year:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        listYears,

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Gender: ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontAttributes = FontAttributes.Bold,
                                            FontSize = 12
                                        },

                                        new StackLayout
                                        {
                                            VerticalOptions = LayoutOptions.Center,
                                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                                            BackgroundColor = App.GlobalBackgroundColor,
                                            Orientation = StackOrientation.Horizontal,
                                            Padding = new Thickness(20, 0, 20, 5),
                                            Children = { btnMale, btnFemale, btnUndisclosed }
                                        },

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Note: Location is Optional but is useful if you want to Chat with people in your City. ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Country:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        txtCountry,

                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "City:",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        txtCity,

                                        btnRegister,
                                        btnCancel
                                    }
                                }
                            }
                        }
                    }
                }
            };
        }
    }
}
