using System;
using Xamarin.Forms;
using Acr.UserDialogs;

//Server Process Code: 4
namespace TelneRix
{
	/// <summary>
	/// Page for changing the account password. It sends the request and does not wait for or handle
	/// any reply.
	/// </summary>
	public class PagePassword : ContentPage
	{
		Button btnDetails;
		Button btnCancel;

		public PagePassword()
		{
			BackgroundColor = App.GlobalBackgroundColor;

			Entry txtPassOld = new Entry
			{
				Placeholder = "Old Password",
				Keyboard = Keyboard.Text,
				IsPassword = true,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				TextColor = App.GlobalBackgroundColor
			};

			Entry txtPass1 = new Entry
			{
				Placeholder = "New Password",
				Keyboard = Keyboard.Text,
				IsPassword = true,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				TextColor = App.GlobalBackgroundColor
			};

			Entry txtPass2 = new Entry
			{
				Placeholder = "New Password (Again)",
				Keyboard = Keyboard.Text,
				IsPassword = true,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				TextColor = App.GlobalBackgroundColor
			};

			//Change the Entry texts so that they are not null.
			if (txtPassOld.Text == null)
				txtPassOld.Text = string.Empty;
			// The click handler calls txtPass1.Text.Equals with no null check, so these defaults
			// keep it from throwing when a field was never typed in.
			if (txtPass1.Text == null)
				txtPass1.Text = string.Empty;
			if (txtPass2.Text == null)
				txtPass2.Text = string.Empty;

			//The btnDetails checks that the new passwords match and sends the password change to the server.
			btnDetails = Utility.buttonCreate("Change Password");
			// Only equality is checked here, so two empty new-password fields match and are sent.
			btnDetails.Clicked += async (sender, e) =>
			{
				//Check to see if the two passwords are the same.
				if (!txtPass1.Text.Equals(txtPass2.Text))
				{
					// Nothing is sent on a mismatch.
					await App.dialog.Service().AlertAsync("The two specified passwords do not match.", "Password Mismatch", "OK");
				}
				else
				{
					//Create a new BinaryPacker and set the ProcessCode to the Password Change Process Code.
					BinaryPacker packer = new BinaryPacker();
					// The order of the packed fields is the packet layout: the int process code
					// (4, as in the file header), then the old password, then the new one.
					// Reordering them changes what the receiver reads.
					packer.packInt(4); //Set the Process Code to the Password Change Process Code.
					packer.packString(txtPassOld.Text); //Set the old password.
					packer.packString(txtPass1.Text); //Set the new password.

					//Send the data bytes to the server to be handled seperately.
					Connection.Emit(packer.getData());
				}
			};

			btnCancel = Utility.buttonCreate("Cancel");
			btnCancel.Clicked += async (sender, e) => 
			{
				// PopAsync is posted to the main thread and not awaited.
				Device.BeginInvokeOnMainThread(() =>
				{
					App.navigation.PopAsync();
				});
			};

			//Create the new StackLayout and add all of the Entries and Buttons to the inside.
			StackLayout layout = new StackLayout
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 0, 0, 0),
				BackgroundColor = App.GlobalBackgroundColor,
				Children =
				{
					new ScrollView()
					{
						Orientation = ScrollOrientation.Vertical,
						BackgroundColor = App.GlobalBackgroundColor,
						VerticalOptions = LayoutOptions.FillAndExpand,

						Content = new StackLayout
						{
							VerticalOptions = LayoutOptions.Center,
							Padding = new Thickness(0, 0, 0, 0),
							Children =
							{
								new StackLayout
								{
									VerticalOptions = LayoutOptions.Center,
									BackgroundColor = App.GlobalBackgroundColor,
									Padding = new Thickness(20, 20, 20, 20),
									Children =
									{
										new Image { HorizontalOptions = LayoutOptions.Center, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("logo200.png"), WidthRequest = 120, TranslationX = -5 },
										new Label { XAlign = TextAlignment.Start, Text = "Change Password", TextColor = App.GlobalLogoColorLight, FontSize = 14, FontAttributes = FontAttributes.Bold, },
										new Label { XAlign = TextAlignment.Start, Text = "   ", TextColor = App.GlobalLogoColorLight, FontSize = 8, },

										new Label { XAlign = TextAlignment.Start, Text = "Current Password:", TextColor = App.GlobalLogoColorLight, FontSize = 12, },
										txtPassOld,

										new Label { XAlign = TextAlignment.Start, Text = "New Password: ", TextColor = App.GlobalLogoColorLight, FontAttributes = FontAttributes.Bold, FontSize = 12 },
										txtPass1,
										txtPass2,

										btnDetails,

										btnCancel,
									}
								},
							},
						}
					},
				}
			};

			//Add the Children to the Page.
			Content = layout;
		}
	}
}
