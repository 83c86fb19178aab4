/*
 * Form page that asks the server to create a room. Create packs the message code 31 and then five
 * strings in a fixed order (name, description, entry message, tags, password). It sends them with
 * Connection.Emit and disables both buttons while the reply is pending. CreationResult takes the
 * server's answer: 1 closes the page, and any other value turns the buttons back on and shows the
 * message in an alert. Cancel simply pops the page.
 */
using Xamarin.Forms;

namespace TelneRix
{
    public class PageRoomCreate : ContentPage
    {
        /// <summary>
        /// Both buttons are fields rather than locals because CreationResult has to turn them back
        /// on after a failed attempt.
        /// </summary>
        private Button btnCreate;
        private Button btnCancel;

        public PageRoomCreate()
        {
            BackgroundColor = App.GlobalBackgroundColor;

            // The text colour is the app background colour, set on a white background so the typed
            // text stays readable.
            Entry txtRoomName = new Entry
            {
                Placeholder = "Room Name",
                Keyboard = Keyboard.Email,
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                TextColor = App.GlobalBackgroundColor
            };

            Editor txtDescription = new Editor
            {
                Keyboard = Keyboard.Chat,
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                HeightRequest = 80
            };

            Editor txtMessage = new Editor
            {
                Keyboard = Keyboard.Chat,
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                HeightRequest = 80
            };
            Editor txtTags = new Editor
            {
                Keyboard = Keyboard.Chat,
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                HeightRequest = 80
            };
            Entry txtPassword = new Entry
            {
                Placeholder = "Password",
                Keyboard = Keyboard.Text,
                IsPassword = true,
                BackgroundColor = new Color(1.0f, 1.0f, 1.0f, 1.0f),
                TextColor = App.GlobalBackgroundColor
            };

            // The inputs start with null Text. Setting each one to an empty string means a field
            // the user never touched is packed as "" rather than null.
            if (txtDescription.Text == null)
            {
                txtDescription.Text = string.Empty;
            }
            if (txtMessage.Text == null)
            {
                txtMessage.Text = string.Empty;
            }
            if (txtRoomName.Text == null)
            {
                txtRoomName.Text = string.Empty;
            }
            if (txtPassword.Text == null)
            {
                txtPassword.Text = string.Empty;
            }
            if (txtTags.Text == null)
            {
                txtTags.Text = string.Empty;
            }

            btnCreate = Utility.buttonCreate("Create Room");
            // The async lambda awaits nothing, so the whole handler runs straight through on each
            // click.
            btnCreate.Clicked += async (sender, e) =>
            {
                var pack = new BinaryPacker();
                // The integer comes first and the strings follow in exactly this order. Reordering
                // or adding fields changes the layout of the emitted message.
                pack.packInt(31);
                pack.packString(txtRoomName.Text);
                pack.packString(txtDescription.Text);
                pack.packString(txtMessage.Text);
                pack.packString(txtTags.Text);
                // A blank password is sent as an empty string, which the form's label describes as
                // meaning no password.
                pack.packString(txtPassword.Text);
                // Disabling both buttons stops a second submission, or leaving the page, while the
                // request is outstanding. They are enabled again only by CreationResult when the
                // result is not 1.
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCreate.IsEnabled = false;
                    btnCancel.IsEnabled = false;
                });

                // The packed bytes are sent right away; the outcome arrives later through
                // CreationResult, not through this call.
                Connection.Emit(pack.getData());
            };
            // This is created after btnCreate's handler refers to it. That is safe because the
            // handler only runs on a click, and by then this assignment has already happened.
            btnCancel = Utility.buttonCreate("Cancel");
            btnCancel.Clicked += async (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // PopAsync removes only this page, returning to whichever page pushed it.
                    App.navigation.PopAsync();
                });
            };

            //page
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = App.GlobalBackgroundColor,
                Children = {
                new ScrollView
                {
                     // The scroll view lets the tall form scroll when the keyboard or a small
                     // screen hides part of it.
                     Orientation = ScrollOrientation.Vertical,
           			 BackgroundColor = App.GlobalBackgroundColor, 
           			 VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.Center,
                        Padding = new Thickness(0, 0, 0, 0),
						Children = {
                            new StackLayout { 
								VerticalOptions = LayoutOptions.Center,
								BackgroundColor = App.GlobalBackgroundColor,
                                Padding = new Thickness(20, 20, 20, 20),
								Children = {
									new Image
									{
										HorizontalOptions = LayoutOptions.Center,
										Aspect = Aspect.AspectFit,
										Source = ImageSource.FromFile("logo200.png"),
										WidthRequest = 120,
										TranslationX = -5
									},
									new Label{
										XAlign=TextAlignment.Start,
										Text="Create Room",
										TextColor = App.GlobalLogoColorLight,
										FontSize = 14.0f,
										FontAttributes = FontAttributes.Bold
									},
									new Label{
										XAlign=TextAlignment.Start,
										Text="Note: When you create a room you are made the owner of " + 
                                            "it and have the ability to Kick and Ban users who join. ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
                                    new Label{
										XAlign=TextAlignment.Start,
										Text="   ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=8
									},
									new Label{
										XAlign=TextAlignment.Start,
										Text="Room Name: ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
									txtRoomName,
									new Label{
										XAlign=TextAlignment.Start,
										Text="Room Description: ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
									txtDescription,
									new Label{
										XAlign=TextAlignment.Start,
										Text="Message sent to users when they enter the Room: ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
									txtMessage,
									new Label{
										XAlign=TextAlignment.Start,
										Text="Room Tags: (Used when Searching for Rooms)",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
									txtTags,
									new Label{
										XAlign=TextAlignment.Start,
										Text="Room Password: (Leave blank for no password) ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
									txtPassword,
									btnCreate,
									btnCancel
								} //stacklayout children
							} //stacklayout
						} //stacklayout children
                    } //stacklayout
                }
            }
            };
        }

        /// <summary>
        /// Takes the server's reply to the create request. Only result == 1 counts as success; 0,
        /// -1 or any other value goes to the failure branch. Button and navigation changes are
        /// queued onto the UI thread, so this can be called from a non-UI thread.
        /// </summary>
        public void CreationResult(short result, string message)
        {
            if (result == 1)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.navigation.PopAsync();
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    btnCreate.IsEnabled = true;
                    btnCancel.IsEnabled = true;
                });
                // The server-supplied message becomes the alert body, under a fixed title, and the
                // form keeps what the user typed for another attempt.
                App.dialog.Service().AlertAsync(message, "Room Creation Failed", "OK");
            }
        }
    }
}
