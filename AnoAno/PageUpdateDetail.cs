/*
 * Presents a form for editing the user's account details (email entered twice, birth year, gender,
 * and optional city and country), prefilled from static values on App. Three toggle buttons track
 * gender in selectedGender and recolor themselves so one is dark. A picker's change handler copies
 * the chosen birth year into selectedYear. On submit the two email entries must match; then a
 * leading integer and five strings are packed with BinaryPacker, passed to Connection.Emit, and
 * the page is popped from App.navigation. Cancel pops the page without sending anything.
 */
using System;

using Xamarin.Forms;
using Acr.UserDialogs;


namespace TelneRix
{
    /// <summary>
    /// The constructor builds all the UI and wires every handler. Beyond local variables, the page
    /// keeps only the two selection fields and the two action buttons.
    /// </summary>
    public class PageUpdateDetail : ContentPage
    {

        Button btnDetails;
        Button btnCancel;
        /// <summary>
        /// Holds "Male", "Female", "Undisclosed", or whatever App.GENDER held when the page opened.
        /// It is sent unchanged on submit.
        /// </summary>
        private string selectedGender;
        /// <summary>
        /// Starts empty and is overwritten when the constructor assigns the picker's SelectedIndex,
        /// so a submit normally carries a year string from the list.
        /// </summary>
        private string selectedYear;
        /// <summary>
        /// Order matters here: the picker handler is attached before SelectedIndex is assigned, and
        /// the null-to-empty fixups run before the submit handler can read the entries.
        /// </summary>
        public PageUpdateDetail() {

            this.BackgroundColor = App.GlobalBackgroundColor;
            // A provisional default that matches btnMale starting dark; App.GENDER replaces it
            // further down.
            selectedGender = "Male";
            selectedYear = string.Empty;

            // Both email entries start with the stored address, so an unchanged submit passes the
            // match check.
            var txtEmail1 = new Entry
            {
                Placeholder = "Email",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
                TextColor = App.GlobalBackgroundColor,
                Text = App.EMAIL
            };
            var txtEmail2 = new Entry
            {
                Placeholder = "Email (Again)",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
                TextColor = App.GlobalBackgroundColor,
                Text = App.EMAIL
            };

            // A dark background marks the selected gender. btnMale starts dark to match the "Male"
            // default and is repainted below if App.GENDER says otherwise.
            var btnMale = new Button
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

            var btnFemale = new Button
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

            var btnUndisclosed = new Button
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

            // Each gender handler stores its value, paints its own button dark and paints the
            // other two light, so only one button is highlighted at a time.
            btnMale.Clicked += async (sender, args) => {

                selectedGender = "Male";
                btnMale.BackgroundColor = App.GlobalLogoColorDark;
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorLight;
                btnFemale.BackgroundColor = App.GlobalLogoColorLight;
            };

            btnFemale.Clicked += async (sender, args) => {

                selectedGender = "Female";
                btnFemale.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorLight;
            };

            btnUndisclosed.Clicked += async (sender, args) =>
            {

                selectedGender = "Undisclosed";
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnFemale.BackgroundColor = App.GlobalLogoColorLight;
            };


            var listYears = new Picker { Title = "Birth Year", VerticalOptions = LayoutOptions.CenterAndExpand};

            // Reads the item string at the new index. It fires when the constructor assigns
            // SelectedIndex below and whenever the user picks a year.
            listYears.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                
                selectedYear = listYears.Items[listYears.SelectedIndex];
               
            };

            int yearNow = DateTime.Now.Year;
            // Stays 0, which is the current year, when App.BIRTHDATE matches no listed year; that
            // year is then preselected and sent unless the user changes it.
            int index = 0;

            // Adds 80 years, newest first, from the current year down to 79 years earlier. An
            // item's position equals yearNow minus its year, which is why a match sets index =
            // yearNow - i. For example, if App.BIRTHDATE holds the year 30 before the current one,
            // it is item 30 and index becomes 30.
            for (int i = yearNow; i > yearNow-80; i--) {

                listYears.Items.Add(string.Empty + i);

                if (App.BIRTHDATE.Equals(string.Empty + i)) {
                    index = yearNow - i;
                }

            }
            // Moving SelectedIndex off its default of -1 raises SelectedIndexChanged, which is how
            // selectedYear gets its initial value.
            listYears.SelectedIndex = index;

            // Overrides the "Male" default. Only "Female" and "Undisclosed" recolor the buttons
            // below, so any other value leaves M highlighted.
            selectedGender = App.GENDER;

            if (selectedGender.Equals("Female"))
            {

               
                btnFemale.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorLight;
            }


            if (selectedGender.Equals("Undisclosed"))
            {

         
                btnUndisclosed.BackgroundColor = App.GlobalLogoColorDark;
                btnMale.BackgroundColor = App.GlobalLogoColorLight;
                btnFemale.BackgroundColor = App.GlobalLogoColorLight;
            }


       

            // City and country are optional and may be sent as empty strings.
            var txtCity = new Entry
            {
                Placeholder = "City",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
                TextColor = App.GlobalBackgroundColor,
                Text = App.CITY
            };

            var txtCountry = new Entry
            {
                Placeholder = "Country",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
                TextColor = App.GlobalBackgroundColor,
                Text = App.COUNTRY

            };



            // An entry prefilled from an unset App value has null Text. Replacing it with an empty
            // string stops the Equals call in the submit handler from throwing and makes
            // packString receive an empty string rather than null.
            if (txtEmail1.Text == null) {
                txtEmail1.Text = string.Empty;
            }

            if (txtEmail2.Text == null) {
                txtEmail2.Text = string.Empty;
            }

            if (txtCity.Text == null) {
                txtCity.Text = string.Empty;
            }

            if (txtCountry.Text == null) {
                txtCountry.Text = string.Empty;
            }



            btnDetails = Utility.buttonCreate("Update Details");
            btnDetails.Clicked += async (object sender, EventArgs e) =>
            {

                // The comparison is exact and case-sensitive, so a difference in letter case or
                // surrounding spaces counts as a mismatch. The handler then stops before anything
                // is sent or the page closes.
                if (!txtEmail1.Text.Equals(txtEmail2.Text))
                {

                    await App.dialog.Service().AlertAsync("The two specified email addresses do not match.", "Email Mismatch", "OK");
                    return;
                }

                // Packs a leading integer 3, then gender, year, email, city and country in that
                // order. This order defines the message layout, so reordering changes what is
                // sent. Only txtEmail1 is packed because it already equals txtEmail2 at this
                // point.
                BinaryPacker binaryPacker = new BinaryPacker();
                binaryPacker.packInt(3);
                binaryPacker.packString(selectedGender);
                binaryPacker.packString(selectedYear);
                binaryPacker.packString(txtEmail1.Text);
                binaryPacker.packString(txtCity.Text);
                binaryPacker.packString(txtCountry.Text);
                // Nothing here waits for a reply before the page is popped.
                Connection.Emit(binaryPacker.getData());

                // Navigation runs on the UI thread, and the PopAsync task is not awaited.
                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });


            };

            btnCancel = Utility.buttonCreate("Cancel");
            // Cancel discards the edits: nothing is packed or emitted, and the App values are left
            // as they were.
            btnCancel.Clicked += async (object sender, EventArgs e) =>
            {

                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };

            // The outer stack fills the page and hosts a vertical ScrollView, so the long form
            // stays reachable on small screens.
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                 Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = App.GlobalBackgroundColor,
                Children =
				{
                    new ScrollView{
                    Orientation = ScrollOrientation.Vertical,
                    BackgroundColor = App.GlobalBackgroundColor,

                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = new StackLayout {
                        VerticalOptions = LayoutOptions.Center,
                        Padding = new Thickness(0, 0, 0, 0),

                        Children = {

                            new StackLayout {

                                // This inner stack, padded by 20 on every side, holds every
                                // visible control in display order: logo, title, spacer, the two
                                // emails, birth year, gender row, location note, country, city,
                                // then the two buttons.
                                VerticalOptions = LayoutOptions.Center,
                                BackgroundColor = App.GlobalBackgroundColor,
                                Padding = new Thickness(20, 20, 20, 20),
                                Children = {

                                    new Image {

                                        // The logo is centered, its width is fixed at 120, and it
                                        // is shifted 5 units left.
                                        HorizontalOptions = LayoutOptions.Center,
                                        Aspect = Aspect.AspectFit,
                                        Source = ImageSource.FromFile("logo200.png"),
                                        WidthRequest = 120,
                                        TranslationX = -5
                                    },

                                    new Label {
                                        XAlign = TextAlignment.Start,
					   					Text = "Update Account Information",
                				       TextColor = App.GlobalLogoColorLight,
					   					   FontSize = 14,
					   					   FontAttributes = FontAttributes.Bold
				      					},
                                    new Label {
                                        XAlign = TextAlignment.Start,
					   					Text = "   ",
                				       TextColor = App.GlobalLogoColorLight,
					   					   FontSize = 8,
				      					},

                                    new Label {
                                    XAlign = TextAlignment.Start,
						   			Text = "Email:",
                				       TextColor = App.GlobalLogoColorLight,
						   			   FontSize = 12,
						   			   FontAttributes = FontAttributes.Bold		
					   				},
					   				txtEmail1,
                                     new Label {
                                    XAlign = TextAlignment.Start,
						   			Text = "Email (Again):",
                				       TextColor = App.GlobalLogoColorLight,
						   			   FontSize = 12,
						   			   FontAttributes = FontAttributes.Bold		
					   				},
					   				txtEmail2,


                                    new Label {
                                        XAlign = TextAlignment.Start,
					   					Text = "Birthyear: ",
                                        TextColor = App.GlobalLogoColorLight,
						   			   FontAttributes = FontAttributes.Bold,
                                        FontSize = 12
                                     },
                                   listYears,
                                     new Label {
                                        XAlign = TextAlignment.Start,
					   					Text = "Gender: ",
                                        TextColor = App.GlobalLogoColorLight,
						   			   FontAttributes = FontAttributes.Bold,
                                        FontSize = 12
                                     },
                                     new StackLayout {
                                       VerticalOptions = LayoutOptions.Center,
                                       HorizontalOptions = LayoutOptions.CenterAndExpand,
                                        BackgroundColor = App.GlobalBackgroundColor,
                                        Orientation = StackOrientation.Horizontal,
                                       Padding = new Thickness(20, 0, 20, 5),
                                        Children = {
                                          btnMale,
                                          btnFemale,
                                            btnUndisclosed
                                      }
                                  },
                                   new Label {
                                    XAlign = TextAlignment.Start,
						   			Text = "Note: Location is Optional but is useful if you want to Chat with people in your City. ",
                				       TextColor = App.GlobalLogoColorLight,
						   			FontSize = 12
					   			    }, new Label {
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

                                    btnDetails,
                                    btnCancel,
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
