/*
 * Builds a form, prefilled from a Room, for editing its name, description, entry message, tags and
 * password. The Update button packs a process code, the room id and the five texts into a
 * BinaryPacker and emits the bytes through Connection. It then disables both buttons so the
 * request cannot be sent twice. UpdateResult handles the server's answer: a result of 1 closes the
 * page, and any other result re-enables the buttons and shows the returned message.
 */
using Xamarin.Forms;
using Acr.UserDialogs;

namespace TelneRix
{
	public class PageRoomEdit : ContentPage
	{
		Button btnUpdate;
		Button btnCancel;
		/// <summary>
		/// Kept so the update handler can read the room id when the button is clicked.
		/// </summary>
		Room room = null;

		public PageRoomEdit(Room room)
		{
			this.room = room;

			BackgroundColor = App.GlobalBackgroundColor;

			Entry txtRoomName = new Entry
			{
				Placeholder = "Room Name",
				Keyboard = Keyboard.Email,
				IsPassword = false,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				TextColor = App.GlobalBackgroundColor,
				Text = room.GetName()
			};

			Editor txtDescription = new Editor
			{
				Keyboard = Keyboard.Chat,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				HeightRequest = 80,
				Text = room.GetDescription()
			};

			Editor txtMessage = new Editor
			{
				Keyboard = Keyboard.Chat,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				HeightRequest = 80,
				Text = room.GetMessage()
			};

			// Unlike the other fields, tags are not prefilled from the room, so an update sends
			// only what the user types, or an empty string.
			Editor txtTags = new Editor
			{
				Keyboard = Keyboard.Chat,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				HeightRequest = 80
			};

			// The password always starts blank and is never read from the room, so leaving it
			// empty sends an empty password.
			Entry txtPassword = new Entry
			{
				Placeholder = "Password",
				Keyboard = Keyboard.Text,
				IsPassword = true,
				BackgroundColor = new Xamarin.Forms.Color(1, 1, 1, 1),
				TextColor = App.GlobalBackgroundColor,
				Text = string.Empty
			};

			// The room getters may return null, and packString is then handed these texts, so each
			// null is replaced with an empty string once at construction.
			if (txtDescription.Text == null)
				txtDescription.Text = string.Empty;
			if (txtMessage.Text == null)
				txtMessage.Text = string.Empty;
			if (txtRoomName.Text == null)
				txtRoomName.Text = string.Empty;
			if (txtPassword.Text == null)
				txtPassword.Text = string.Empty;
			if (txtTags.Text == null)
				txtTags.Text = string.Empty;

			//The btnUpdate sends the updated room details to the server.
			btnUpdate = Utility.buttonCreate("Update Room");
			btnUpdate.Clicked += async (sender, e) =>
			{
				//Create a new BinaryPacker and set the ProcessCode to the Edit Room Settings Process Code.
				BinaryPacker packer = new BinaryPacker();
				// The pack order forms the message layout: code 29, id, name, description, entry
				// message, tags, password. The receiver must read the fields in this same order.
				packer.packInt(29); //Set the Process Code to the Edit Room Settings Process Code.
				// The id is narrowed to short before packInt widens it again, so only ids from
				// -32768 to 32767 are sent unchanged.
				packer.packInt((short)room.GetId());
				packer.packString(txtRoomName.Text); //Set the room name.
				packer.packString(txtDescription.Text); //Set the room description.
				packer.packString(txtMessage.Text); //Set the entry message.
				packer.packString(txtTags.Text); //Set the room tags.
				packer.packString(txtPassword.Text); //Set the room password.

				//Disable the buttons so the user cannot press them again.
				Device.BeginInvokeOnMainThread(() =>
				{
					// Both buttons stay off until UpdateResult receives a non-1 result. After a
					// success the page is popped instead.
					btnUpdate.IsEnabled = false;
					btnCancel.IsEnabled = false;
				});

				//Send the data bytes to the server to be handled seperately.
				Connection.Emit(packer.getData());
			};

			// This is assigned after the update handler is attached, but that handler reads the
			// field only when clicked, so it is set by then.
			btnCancel = Utility.buttonCreate("Cancel");
			btnCancel.Clicked += async (sender, e) => 
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					// Leaves without sending anything, so the room keeps its current settings.
					App.navigation.PopAsync();
				});
			};

			//Create the new StackLayout and add all of the Entries, Editors and Buttons to the inside.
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
										new Label { XAlign = TextAlignment.Start, Text = "Update Room Details", TextColor = App.GlobalLogoColorLight, FontSize = 14, FontAttributes = FontAttributes.Bold, },
										new Label { XAlign = TextAlignment.Start, Text = "   ", TextColor = App.GlobalLogoColorLight, FontSize = 8, },

										new Label { XAlign = TextAlignment.Start, Text = "Room Name: ", TextColor = App.GlobalLogoColorLight, FontSize = 12 },
										txtRoomName,

										new Label { XAlign = TextAlignment.Start, Text = "Room Description: ", TextColor = App.GlobalLogoColorLight, FontSize = 12 },
										txtDescription,

										new Label { XAlign = TextAlignment.Start, Text = "Message sent to users when they enter the Room: ", TextColor = App.GlobalLogoColorLight, FontSize = 12 },
										txtMessage,

										new Label { XAlign = TextAlignment.Start, Text = "Room Tags: (Used when Searching for Rooms)", TextColor = App.GlobalLogoColorLight, FontSize = 12 },
										txtTags,

										new Label { XAlign = TextAlignment.Start, Text = "Room Password: (Leave blank for no password) ", TextColor = App.GlobalLogoColorLight, FontSize = 12, },
										txtPassword,

										btnUpdate,
										btnCancel
									}
								},
							}
						}
					},
				}
			};

			//Add the Children to the Page.
			Content = layout;
		}

		/// <summary>
		/// The result value 1 means success. The change is made on the main thread because this may
		/// be called from the connection's thread.
		/// </summary>
		public void UpdateResult(short result, string message)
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
					btnUpdate.IsEnabled = true;
					btnCancel.IsEnabled = true;
				});

				// The alert is not awaited, so the method returns while the dialog is still open.
				App.dialog.Service().AlertAsync(message, "Room Creation Failed", "OK");
			}
		}
	}
}
