/*
 * Builds the app's main tabbed screen and turns user actions on it into binary packets sent
 * through Connection.Emit. The four tabs are account management, a chat tab, a friends list and a
 * rooms list. Conversation views live in ConversationPanels under four kinds of key: "friends" and
 * "rooms" for the two listing panels, "F" plus a username for a friend chat, and "R" plus a room
 * id for a room. DisplayPanel records the chosen pair in ActivePair and puts its layout into the
 * chat tab's Container; SendChatMessage, PhotoReceived and the room queries then read ActivePair
 * to decide where to post. Outside code fills the page through FriendsUpdate, UserRoomRegister,
 * UserFriendRegister, RequestAdd, RoomClear and RoomAdd, and most visual changes are queued with
 * Device.BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Acr.UserDialogs;
using System.IO;

using Acr.XamForms.Mobile.Media;
using Acr.XamForms.Mobile;

using Plugin.Messaging;

namespace TelneRix
{
	/// <summary>
	/// Tab order matters: the chat tab must stay at index 1 of Children, because DisplayPanel
	/// selects it by that index.
	/// </summary>
	public class PageHomeTabbed : TabbedPage
	{

		/// <summary>
		/// The rooms tab body, holding the room action buttons above RoomSearchView.
		/// </summary>
		StackLayout ContentRooms;
		/// <summary>
		/// Pending friend requests; hidden until RequestAdd adds the first requester button.
		/// </summary>
		StackLayout ContentRequests;
		/// <summary>
		/// The friends tab list, rebuilt in full by each FriendsUpdate call.
		/// </summary>
		StackLayout ContentFriends;
		/// <summary>
		/// The chat tab's scrolling area; its Content is replaced by DisplayPanel with whichever
		/// panel is active.
		/// </summary>
		ScrollView Container;
		/// <summary>
		/// The "rooms" listing panel: a header label followed by one button per room added by
		/// UserRoomRegister.
		/// </summary>
		StackLayout ContentRoomsListing;
		/// <summary>
		/// The "friends" listing panel, rebuilt by FriendsUpdate and extended by ConversationAdd.
		/// </summary>
		StackLayout ContentFriendsListing;
		ScrollView RoomSearchView;
		/// <summary>
		/// Room search results, emptied by RoomClear and appended to by RoomAdd.
		/// </summary>
		StackLayout ContentRoomsSearchResults;

		/// <summary>
		/// The panel shown in the chat tab and the Friend, Room or null it belongs to. The
		/// constructor's final DisplayPanel("friends") call points it at the friends listing, whose
		/// data is null.
		/// </summary>
		LayoutPair ActivePair;
		/// <summary>
		/// Keys are "friends", "rooms", "F" + username and "R" + room id. The two prefixes keep a
		/// friend and a room apart even when a username equals a room id.
		/// </summary>
		Dictionary<string, LayoutPair> ConversationPanels = new Dictionary<string, LayoutPair>();

		Entry txtChat;
		Button btnChatConversations;
		Button btnChatRooms;
		StackLayout ContentToolbar;

		IMediaPicker mPick;

		public bool CancelsTouchesInView = true;

		/// <summary>
		/// Unread counts shown on the chat tab's Conversations and Rooms buttons;
		/// IncrementUnreadButton changes them on the main thread.
		/// </summary>
		int unreadConversations;
		int unreadRooms;

		public PageHomeTabbed()
		{
			BackgroundColor = App.GlobalBackgroundColor;

			// A single picker is obtained here and reused by ShowGallery and TakePicture.
			this.mPick = App.dialog.MediaPicker();

			var btnChangeAccount = Utility.buttonCreate("Change Account Details");
			btnChangeAccount.Clicked += async (sender, e) => {
				var page = new PageUpdateDetail();
				NavigationPage.SetHasNavigationBar(page, false);
				Device.BeginInvokeOnMainThread( () => {
					App.navigation.PushAsync(page);
				});
			};

			var btnChangePassword = Utility.buttonCreate("Change Password");
			btnChangePassword.Clicked += async (sender, e) => {
				var page = new PagePassword();
				NavigationPage.SetHasNavigationBar(page, false);
				Device.BeginInvokeOnMainThread( () => {
					App.navigation.PushAsync(page);
				});
			};

			var btnInviteFriend = Utility.buttonCreate("Tell a Friend (SMS)");
			btnInviteFriend.Clicked += async (sender, e) => {
				var smsMessenger = MessagingPlugin.SmsMessenger;
				if (smsMessenger.CanSendSms) {
					// No recipient is passed; the text carries App.USERNAME so the receiver can
					// find this account.
					smsMessenger.SendSms(null, "Hello, I'm using Ano Ano to chat. My username is " + App.USERNAME + ". Please download it and chat with me!");
				} else {
					App.dialog.Service().AlertAsync("It appears that your device is not capable of sending SMS messages.", "SMS Issue", "OK");
				}
			};

			var btnInviteFriendEmail = Utility.buttonCreate("Tell a Friend (Email)");
			btnInviteFriendEmail.Clicked += async (sender, e) => {
				var emailMessenger = MessagingPlugin.EmailMessenger;
				if (emailMessenger.CanSendEmail) {
					emailMessenger.SendEmail(null, "Please chat with me", "Hello, \r\nI'm using Ano Ano to chat now. Ano Ano is available on Apple and Android devices.\r\n\r\nMy username is " + App.USERNAME + ". \r\nPlease download it and chat with me!\r\nThanks!");
				} else {
					App.dialog.Service().AlertAsync("It appears that your device is not capable of sending email messages.", "Email Issue", "OK");
				}
			};

			var btnRooms = Utility.buttonCreate("My Rooms");
			btnRooms.Clicked += async (sender, e) => {
			};

			var btnLogout = Utility.buttonCreate("Log Out");
			btnLogout.Clicked += async (sender, e) => {
				Device.BeginInvokeOnMainThread( () => {
					App.navigation.PopAsync();
				});
			};

			// Opens a prompt for a username and, on OK, sends a friend request packet.
			var btnAddFriend = new Button{ Text = "Add a Friend", FontSize = 12, WidthRequest = 120, HeightRequest = 35, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
			btnAddFriend.Clicked += async (sender, e) => {

				var form = new PromptConfig
				{
					OkText = "Send Request",
					CancelText = "Cancel",
					InputType = InputType.Default,
					IsCancellable = true,
					Message = "Enter the name of the user you want to send a request to. Note: The user will see your actual username."
				};

				var result = await App.dialog.Service().PromptAsync(form);

				// On Cancel nothing is sent. On OK the text is sent as typed, even if empty.
				if ( result.Ok ){

					var username = result.Text;

					// Packet layout: the int 40, then the target username string.
					var packageOut = new BinaryPacker();
					packageOut.packInt(40); // Client Request
					packageOut.packString(username);
					Connection.Emit(packageOut.getData());
				}
			};

			this.Title = App.APPLICATION_NAME + " Home";

			// Tab 0: account settings, invitations and log out.
			Children.Add (new ContentPage () { 
				BackgroundColor = App.GlobalBackgroundColor,
				Title = "Manage Account",
				Icon = "Mobile_Seo.png",
				Content = new ScrollView(){
					Orientation = ScrollOrientation.Vertical,
					BackgroundColor = App.GlobalBackgroundColor,
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.Center, // This is the one
					MinimumWidthRequest = 320,
					WidthRequest = 420,
					Content = new StackLayout(){
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = App.GlobalBackgroundColor,
						Padding = new Thickness(20,80,20,10),
						Children = {
							new Image {
								HorizontalOptions = LayoutOptions.Center,
								Aspect = Aspect.AspectFit,
								Source = ImageSource.FromFile ("logo200.png"),
								WidthRequest = 160,
							},
							new Label{XAlign = TextAlignment.Center, Text = App.APPLICATION_NAME + " Account", TextColor = App.GlobalLogoColorLight, FontSize = 24, FontAttributes = FontAttributes.Bold},
							new Label{XAlign = TextAlignment.Center, Text = "Hello " + App.GetUserSetting("account") + ",", TextColor = App.GlobalLogoColorLight, FontSize = 14, FontAttributes = FontAttributes.Bold},
							new Label{XAlign = TextAlignment.Start, Text = "Welcome to " + App.APPLICATION_NAME + " Messenger. Here you can talk to friends and people who share common interests.", TextColor = App.GlobalLogoColorLight, FontSize = 14},
							btnChangeAccount,
							btnChangePassword,
							btnInviteFriend,
							btnInviteFriendEmail,
							btnLogout
						}
					}
				}
			});

			var logo = new Image {
				Source = "logo200.png",
				Aspect = Aspect.AspectFill,
				HeightRequest = 30,
				WidthRequest = 30,
				HorizontalOptions = LayoutOptions.Center
			};

			// These two buttons switch the chat tab between the two listing panels and clear the
			// matching unread badge.
			var btnConversations = new Button{ Text = "Conversations", FontSize = 14, HeightRequest = 40, WidthRequest = 160, HorizontalOptions = LayoutOptions.StartAndExpand, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalBackgroundLighter, BorderRadius = 0, FontAttributes = FontAttributes.Bold };
			var btnRoom = new Button{ Text = "Rooms", FontSize = 14, HeightRequest = 40, WidthRequest = 160, HorizontalOptions = LayoutOptions.EndAndExpand, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalBackgroundLighter, BorderRadius = 0, FontAttributes = FontAttributes.Bold };
			btnConversations.Clicked += async (sender, e) => {
				DisplayPanel ("friends");
				// A counter of -1 makes IncrementUnreadButton reset the count to zero instead of
				// adding to it.
				IncrementUnreadButton ("friends", -1);
			};
			btnRoom.Clicked += async (sender, e) => {
				DisplayPanel ("rooms");
				IncrementUnreadButton ("rooms", -1);
			};
			this.btnChatConversations = btnConversations;
			this.btnChatRooms = btnRoom;

			// Starts disabled; DisplayPanel enables it only when a friend or room conversation is
			// shown.
			txtChat = new Entry ()
			{
				HeightRequest = 35,
				Placeholder = "Say Something Here...",
				IsEnabled = false,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = App.GlobalBackgroundLighter,
				TextColor = App.GlobalForegroundColor,
				Keyboard = Keyboard.Chat
			};
			// While typing, the message area shrinks to a height request of 1 and the entry may
			// move to the top of the tab. Unfocused undoes this, and -1 returns HeightRequest to
			// its default of no fixed height.
			txtChat.Focused += (object sender, FocusEventArgs args) => {
				Device.BeginInvokeOnMainThread( () => {
					txtChat.VerticalOptions = LayoutOptions.StartAndExpand;
					Container.HeightRequest = 1;
				});
			};
			txtChat.Unfocused += (object sender, FocusEventArgs args) => {
				Device.BeginInvokeOnMainThread( () => {
					txtChat.VerticalOptions = LayoutOptions.End;
					Container.HeightRequest = -1;
				});
			};
			// Pressing return sends the text to the active conversation, then clears the entry and
			// puts it back at the bottom.
			txtChat.Completed += (object sender, EventArgs args) => {
				Device.BeginInvokeOnMainThread( () => {
					SendChatMessage (txtChat.Text);
					txtChat.Text = string.Empty;
					txtChat.VerticalOptions = LayoutOptions.End;
				});
			};

			this.Container = new ScrollView{
				VerticalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(0,0,0,0)
			};

			this.ContentRoomsListing = new StackLayout(){
				VerticalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(5,5,5,0),
			};
			// The listing panels carry null data, so ActivePair.data is neither Friend nor Room
			// while one is shown. Sending, photo posting and the toolbar then do nothing.
			this.ConversationPanels.Add ("rooms", new LayoutPair { data = null, layout = ContentRoomsListing });

			this.ContentFriendsListing = new StackLayout(){
				VerticalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(5,5,5,0),
			};
			this.ConversationPanels.Add ("friends", new LayoutPair { data = null, layout = ContentFriendsListing });

			// The header label stays as the first child; UserRoomRegister appends room buttons
			// below it.
			this.ContentRoomsListing.Children.Clear ();
			this.ContentRoomsListing.Children.Add (new Label {
				XAlign = TextAlignment.Center,
				Text = "My Rooms",
				TextColor = App.GlobalForegroundColor,
				FontSize = 16,
				HeightRequest = 30,
				FontAttributes = FontAttributes.Bold,
				BackgroundColor = App.GlobalLogoColorDark,
				YAlign = TextAlignment.Center
			});

			// Filled by ToolbarFriend or ToolbarRoom with icons for the active conversation;
			// hidden while a listing panel is shown.
			this.ContentToolbar = new StackLayout{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(15,5,15,0),
				Spacing = 25,
				HeightRequest = 30
			};

			// Tab 1: toolbar and Container at the top, message entry, then the Conversations /
			// logo / Rooms button bar.
			Children.Add (new ContentPage () { 
				Title = "Chat",
				Icon = "Corporate_blogging.png",
				Content = new StackLayout(){ 
					VerticalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = App.GlobalBackgroundColor,
					Padding = new Thickness(0,0,0,0),
					Children = { 
						new StackLayout{
							VerticalOptions = LayoutOptions.StartAndExpand,
							BackgroundColor = App.GlobalBackgroundColor,
							Padding = new Thickness(5,20,5,5),
							Children = {
								ContentToolbar,
								Container
							}
						},
						txtChat,
						new StackLayout{
							Orientation = StackOrientation.Horizontal,
							VerticalOptions = LayoutOptions.End,
							HorizontalOptions = LayoutOptions.FillAndExpand,
							BackgroundColor = App.GlobalBackgroundColor,
							Padding = new Thickness(0,0,0,0),
							HeightRequest = 40,
							Children = {
								btnConversations,
								logo,
								btnRoom
							}
						}
					} 
				} 
			});

			this.ContentFriends = new StackLayout(){
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(0,15,0,0),
			};

			this.ContentRequests = new StackLayout(){
				VerticalOptions = LayoutOptions.Start,
				BackgroundColor = App.GlobalLogoColorDark,
				Padding = new Thickness(20,20,20,20),
				Children = {
					new Label {
						XAlign = TextAlignment.Center,
						Text = "Friend Requests",
						TextColor = App.GlobalLogoColorLight,
						FontSize = 18,
						FontAttributes = FontAttributes.Bold
					}
				}
			};

			// Tab 2: add-friend button, pending requests and the friends list.
			Children.Add (new ContentPage () { 
				Title = "Friends",
				Icon = "Target_Audience_Analysis.png",
				BackgroundColor = App.GlobalBackgroundColor,
				Content = new StackLayout(){ 
					VerticalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = App.GlobalBackgroundColor,
					HorizontalOptions = LayoutOptions.Center, // This is the one
					MinimumWidthRequest = 320,
					WidthRequest = 420,
					Padding = new Thickness(20,30,20,10),
					Children = {
						new Label {
							XAlign = TextAlignment.Center,
							Text = "Friends List",
							TextColor = App.GlobalLogoColorLight,
							FontSize = 24,
							FontAttributes = FontAttributes.Bold
						},
						btnAddFriend,
						ContentRequests,
						new ScrollView{
							Orientation = ScrollOrientation.Vertical,
							BackgroundColor = App.GlobalBackgroundColor,
							VerticalOptions = LayoutOptions.FillAndExpand,
							Content = ContentFriends
						}
					} 
				} 
			});

			// Hidden here, after the tab is built; RequestAdd shows it again when a request
			// arrives.
			ContentRequests.IsVisible = false;

			//
			// Rooms
			//

			var btnCreateRoom = new Button{ Text = "Create a Room", FontSize = 12, WidthRequest = 120, HeightRequest = 35, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
			// Opens the room creation page with its navigation bar hidden.
			btnCreateRoom.Clicked += async (sender, e) => {

				var page = new PageRoomCreate();
				NavigationPage.SetHasNavigationBar(page, false);
				Device.BeginInvokeOnMainThread( () => {
					App.navigation.PushAsync(page);		// always push on main thread prevents lock ups
				});
			};

			var btnSearchRoom = new Button{ Text = "Search Rooms", FontSize = 12, WidthRequest = 120, HeightRequest = 35, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
			btnSearchRoom.Clicked += async (sender, e) => {

				var form = new PromptConfig
				{
					OkText = "Search",
					CancelText = "Cancel",
					InputType = InputType.Default,
					IsCancellable = true,
					Message = "Search is based on Room tags when the room was created."
				};

				// Cancel sends nothing. Otherwise the text goes out as a room search packet: the
				// int 30, then the search string. Results are not handled in this handler.
				var result = await App.dialog.Service().PromptAsync(form);
				if ( !result.Ok ) {
					return;
				}
				var searchMessage = result.Text;

				var packageOut = new BinaryPacker();
				packageOut.packInt(30); // Room search
				packageOut.packString(searchMessage);
				Connection.Emit(packageOut.getData());
			};

			var btnFindRoom = new Button{ Text = "Most Popular Rooms", FontSize = 12, WidthRequest = 120, HeightRequest = 35, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
			btnFindRoom.Clicked += async (sender, e) => {
				// Delegates to App; results are not handled in this handler.
				App.GetMostPopularRooms();
			};

			ContentRoomsSearchResults = new StackLayout(){
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(0,0,0,0),
			};

			// Scrolls the search results below the fixed room action buttons.
			this.RoomSearchView = new ScrollView(){
				VerticalOptions = LayoutOptions.StartAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(0,0,0,0),
				Content = ContentRoomsSearchResults
			};

			ContentRooms = new StackLayout(){
				VerticalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = App.GlobalBackgroundColor,
				Padding = new Thickness(20,30,20,10),
				Children = {
					new StackLayout(){
						VerticalOptions = LayoutOptions.FillAndExpand,
						BackgroundColor = App.GlobalBackgroundColor,
						HorizontalOptions = LayoutOptions.Center, // This is the one
						MinimumWidthRequest = 320,
						WidthRequest = 420,
						Padding = new Thickness(0,0,0,0),
						Children = {
							new Label {
								XAlign = TextAlignment.Center,
								Text = "Rooms List",
								TextColor = App.GlobalLogoColorLight,
								FontSize = 24,
								FontAttributes = FontAttributes.Bold
							},
							btnCreateRoom,
							btnSearchRoom,
							btnFindRoom
						}
					},
					RoomSearchView
				} 
			};

			// Tab 3: room actions and search results.
			Children.Add (new ContentPage () { 
				Title = "Rooms",
				Icon = "Press_Releases.png",
				Content = ContentRooms
			});

			// Sets ActivePair to the friends listing and makes the chat tab current, so the page
			// opens there.
			DisplayPanel ("friends");

		}

		/// <summary>
		/// Returns the active Room, or null when a friend chat or a listing panel is shown.
		/// </summary>
		public Room GetActiveRoom(){
			if (ActivePair.data is Room) {
				return (Room)ActivePair.data;
			}
			return null;
		}

		/// <summary>
		/// True only when a room is active and its GetAccess value is above 2. For example, 100
		/// gives true and 2 gives false. A friend chat or listing panel gives false.
		/// </summary>
		public bool IsAdminOfCurrentChat(){
			if (ActivePair.data is Room) {
				var myRoom = (Room)ActivePair.data;
				if (myRoom.GetAccess () > 2) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing when no gallery is available. A cancelled pick yields null, which
		/// PhotoReceived ignores.
		/// </summary>
		public async void ShowGallery(){
			if (mPick.IsPhotoGalleryAvailable) {
				var file = await mPick.PickPhoto();
				PhotoReceived (file);
			}
		}

		/// <summary>
		/// Does nothing when no camera is available; otherwise it takes a photo with default
		/// CameraOptions and hands it on.
		/// </summary>
		public async void TakePicture(){
			if (mPick.IsCameraAvailable) {
				var options = new CameraOptions{ };
				var file = await mPick.TakePhoto (options);
				PhotoReceived (file);
			}
		}

		/// <summary>
		/// Reads the whole picked image into memory and posts it to the active friend or room. With
		/// a listing panel active, the bytes are read and then dropped.
		/// </summary>
		private void PhotoReceived(IMediaFile file){
			if (file == null) {
				return;
			}

			byte[] result;
			Stream stream = file.GetStream();
			// The buffer is sized from stream.Length. The loop is needed because Read may return
			// fewer bytes than asked; it stops when the buffer is full or Read returns 0.
			result = new byte[stream.Length];
			int read = 0, count;
			while (read < result.Length && (count = stream.Read(result, read, result.Length - read)) > 0)
				read += count;
			stream.Dispose();

			if (ActivePair.data is Friend) {

				// Friend packet layout: the int 46, the friend's username, the file path, then the
				// image bytes.
				var packageOut = new BinaryPacker();
				packageOut.packInt(46); // Post Friend Data
				packageOut.packString(((Friend)ActivePair.data).GetUsername());
				packageOut.packString(file.Path);
				packageOut.packBytes (result);
				byte[] data = packageOut.getData();

				// The local copy is tagged with Timestamp cast to ushort, which keeps only the low
				// 16 bits: 70000 becomes 4464. Here the picture is added to the friend's
				// conversation before the packet is emitted.
				ushort iden = (ushort)packageOut.Timestamp ();
				((Friend)ActivePair.data).ConversationPostPicture (iden, file);
				Connection.Emit(data);

			} else if (ActivePair.data is Room) {

				// Room packet layout: the int 38, the room id narrowed to short, the file path,
				// then the image bytes. Ids above 32767 wrap: 40000 becomes -25536.
				var packageOut = new BinaryPacker();
				packageOut.packInt(38); // Post Room Data
				packageOut.packInt ((short)((Room)ActivePair.data).GetId());
				packageOut.packString(file.Path);
				packageOut.packBytes (result);
				Connection.Emit(packageOut.getData());

				// For rooms the local picture entry is added after the packet is emitted, tagged
				// the same way as for friends.
				ushort iden = (ushort)packageOut.Timestamp ();
				((Room)ActivePair.data).ConversationPostPicture (iden, file);
			}
		}

		/// <summary>
		/// Tells callers whether the given Friend or Room is the one now shown. A listing panel
		/// (null data) never matches, and the comparison uses Equals.
		/// </summary>
		public bool IsThisTheActiveWindow(Object thisObject){
			if (ActivePair.data == null) {
				return false;
			}
			if (ActivePair.data.Equals (thisObject)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// A button name of "friends" updates the Conversations count; any other name updates
		/// Rooms. A counter of -1 resets the count to 0; any other value is added. For example,
		/// from 3, adding 1 shows "Conversations (4)" and the highlight colour, while -1 restores
		/// the plain label and background.
		/// </summary>
		public void IncrementUnreadButton( String button, int counter ){

			Device.BeginInvokeOnMainThread( () => {
				if (button.Equals ("friends")) {
					unreadConversations += counter;
					if ( counter == -1 ){
						unreadConversations = 0;
					}
					if (unreadConversations == 0) {
						btnChatConversations.Text = "Conversations";
						btnChatConversations.BackgroundColor = App.GlobalBackgroundLighter;
					} else {					
						btnChatConversations.Text = "Conversations (" + unreadConversations.ToString () + ")";
						btnChatConversations.BackgroundColor = App.GlobalLogoColorLight;											
					}
				} else {
					unreadRooms += counter;
					if ( counter == -1 ){
						unreadRooms = 0;
					}
					if (unreadRooms == 0) {
						btnChatRooms.Text = "Rooms";
						btnChatRooms.BackgroundColor = App.GlobalBackgroundLighter;
					} else {
						btnChatRooms.Text = "Rooms (" + unreadRooms.ToString () + ")";
						btnChatRooms.BackgroundColor = App.GlobalLogoColorLight;
					}
				}
			});
		}

		/// <summary>
		/// If the removed room is on screen, the chat tab first switches to the rooms listing. Then
		/// its "R" + id panel is dropped and the room is told to SelfDestruct. Removing an absent
		/// key leaves the dictionary unchanged.
		/// </summary>
		public void RoomRemoved(Room room){

			if ( ActivePair.data is Room ) {
				Room roomTop = (Room)ActivePair.data;
				if ( roomTop.Equals(room) ) {
					DisplayPanel ("rooms");
				}
			}
			ConversationPanels.Remove("R" + room.GetId());
			room.SelfDestruct ();
		}

		public void SendChatMessage(string message){
			// Blank or whitespace-only messages are ignored.
			if ( message.Trim().Equals(string.Empty) ) {
				return;
			}

			if (ActivePair.data is Friend) {
				// Friend packet layout: the int 43, the username, then the text. The message is
				// added to the local conversation, tagged with the low 16 bits of Timestamp,
				// before the packet goes out.
				var packageOut = new BinaryPacker();
				packageOut.packInt(43); // Post Friend Data
				packageOut.packString(((Friend)ActivePair.data).GetUsername());
				packageOut.packString(message);
				byte[] data = packageOut.getData();
			
				ushort iden = (ushort)packageOut.Timestamp ();
				((Friend)ActivePair.data).ConversationPost (iden, message);
				Connection.Emit(data);
			}

			if (ActivePair.data is Room) {
				// Room packet layout: the int 35, the room id narrowed to short, then the text. No
				// local copy is added here.
				var packageOut = new BinaryPacker();
				packageOut.packInt(35); // Post Room Data
				packageOut.packInt ((short)((Room)ActivePair.data).GetId());
				packageOut.packString(message);
				Connection.Emit(packageOut.getData());
			}
		}

		/// <summary>
		/// Builds the room's chat panel and its button in the rooms listing. Dictionary.Add throws
		/// on a duplicate key, so each room id must be registered only once while its panel exists.
		/// </summary>
		public void UserRoomRegister(Room room) {
			StackLayout panel = room.GenerateUserInterface ();
			ConversationPanels.Add ("R" + room.GetId ().ToString (), new LayoutPair{ data = room, layout = panel });

			StackLayout roomButton = room.GenerateRoomButton ();
			Device.BeginInvokeOnMainThread( () => {
				ContentRoomsListing.Children.Add (roomButton);
			});
		}

		/// <summary>
		/// Registering the same username again keeps the first panel, so an open chat survives
		/// repeated FriendsUpdate calls.
		/// </summary>
		public void UserFriendRegister(Friend friend) {
			if (!ConversationPanels.ContainsKey ("F" + friend.GetUsername ())) {
				StackLayout panel = friend.GenerateChatUserInterface ();
				ConversationPanels.Add ("F" + friend.GetUsername (), new LayoutPair{ data = friend, layout = panel });
			}
		}

		/// <summary>
		/// Switches the chat tab to the panel under key. Whatever was active has its unread
		/// messages wiped first, even if key is unknown. An unknown key changes nothing else.
		/// </summary>
		public void DisplayPanel( String key ){

			// Clean up the old
			if (ActivePair.data is Friend) {
				((Friend)ActivePair.data).UnreadMessagesWipe ();
			}
			if (ActivePair.data is Room) {
				((Room)ActivePair.data).UnreadMessagesWipe ();
			}

			if (ConversationPanels.ContainsKey (key)) {

				bool ToolbarEnabled = true;
				// The two listing panels get no toolbar and no message entry.
				if ( key.Equals("friends") || key.Equals("rooms") ) {
					ToolbarEnabled = false;
				}

				ActivePair = ConversationPanels [key];

				// The newly shown conversation is wiped too, since its messages are now on screen.
				if (ActivePair.data is Friend) {
					((Friend)ActivePair.data).UnreadMessagesWipe ();
				}
				if (ActivePair.data is Room) {
					((Room)ActivePair.data).UnreadMessagesWipe ();
				}

				if ( ToolbarEnabled ) {

					if (ActivePair.data is Friend) {
						ToolbarFriend ((Friend)ActivePair.data);
					}
					if (ActivePair.data is Room) {
						ToolbarRoom ((Room)ActivePair.data);
					}

				}

				// The visual switch runs on the main thread. It also clears any half-typed text
				// and brings the chat tab (index 1) to the front.
				Device.BeginInvokeOnMainThread( () => {
					ContentToolbar.IsVisible = ToolbarEnabled;
					txtChat.IsVisible = ToolbarEnabled;
					txtChat.IsEnabled = ToolbarEnabled;
					txtChat.Text = string.Empty;
					this.CurrentPage = Children[1];
					Container.Content = ActivePair.layout;
				});

			}

		}

		/// <summary>
		/// Rebuilds the toolbar for a friend chat: camera, gallery, then the username label.
		/// </summary>
		public void ToolbarFriend(Friend friend) {
			ContentToolbar.Children.Clear ();

			var btnCamera = new Image{ HorizontalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_153.png"), WidthRequest = 24 };
			var tapGestureCamera = new TapGestureRecognizer ();
			tapGestureCamera.Command =  new Command (() => {
				TakePicture();
			});
			btnCamera.GestureRecognizers.Add (tapGestureCamera);

			var btnPicture = new Image{ HorizontalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_155.png"), WidthRequest = 24 };
			var tapGesturePicture = new TapGestureRecognizer ();
			tapGesturePicture.Command =  new Command (() => {
				ShowGallery();
			});
			btnPicture.GestureRecognizers.Add (tapGesturePicture);

			var username = new Label { XAlign = TextAlignment.Center, Text = friend.GetUsername(), TextColor = App.GlobalForegroundColor, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, FontSize = 14, HeightRequest = 25, FontAttributes = FontAttributes.Bold, YAlign = TextAlignment.Center };

			Device.BeginInvokeOnMainThread( () => {
				ContentToolbar.Children.Add (btnCamera);
				ContentToolbar.Children.Add (btnPicture);
				ContentToolbar.Children.Add (username);
			});
		}


		/// <summary>
		/// Rebuilds the toolbar for a room: camera, gallery, room name, a ban icon when access is
		/// above 2, then the leave icon.
		/// </summary>
		public void ToolbarRoom(Room room) {
			ContentToolbar.Children.Clear ();

			var btnCamera = new Image{ HorizontalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_153.png"), WidthRequest = 24 };
			var tapGestureCamera = new TapGestureRecognizer ();
			tapGestureCamera.Command =  new Command (() => {
				TakePicture();
			});
			btnCamera.GestureRecognizers.Add (tapGestureCamera);

			var btnPicture = new Image{ HorizontalOptions = LayoutOptions.Start, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_155.png"), WidthRequest = 24 };
			var tapGesturePicture = new TapGestureRecognizer ();
			tapGesturePicture.Command =  new Command (() => {
				ShowGallery();
			});
			btnPicture.GestureRecognizers.Add (tapGesturePicture);

			var btnBan = new Image{ HorizontalOptions = LayoutOptions.End, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_401.png"), WidthRequest = 24 };
			var tapGestureBan = new TapGestureRecognizer ();
			tapGestureBan.Command =  new Command (() => {
				BanUserDialog(room);
			});
			btnBan.GestureRecognizers.Add (tapGestureBan);

			var btnLeaveRoom = new Image{ HorizontalOptions = LayoutOptions.End, Aspect = Aspect.AspectFit, Source = ImageSource.FromFile("i0_413.png"), WidthRequest = 24 };
			var tapGestureLeaveRoom = new TapGestureRecognizer ();
			tapGestureLeaveRoom.Command =  new Command (() => {
				LeaveRoomConfirm(room);
			});
			btnLeaveRoom.GestureRecognizers.Add (tapGestureLeaveRoom);

			var roomName = new Label { XAlign = TextAlignment.Center, HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.Center, Text = room.GetName(), TextColor = App.GlobalForegroundColor, FontSize = 14, HeightRequest = 25, FontAttributes = FontAttributes.Bold, YAlign = TextAlignment.Center };

			Device.BeginInvokeOnMainThread( () => {
				ContentToolbar.Children.Add (btnCamera);
				ContentToolbar.Children.Add (btnPicture);
				ContentToolbar.Children.Add (roomName);
				if (room.GetAccess() > 2) {
					ContentToolbar.Children.Add (btnBan);
				}
				ContentToolbar.Children.Add (btnLeaveRoom);
			});
		}

		/// <summary>
		/// Asks before leaving. A GetAccess value of exactly 100 triggers a second warning that the
		/// room will be deleted. Both paths send the same packet: the int 37, then the room id as
		/// short. Nothing is removed locally here.
		/// </summary>
		public async void LeaveRoomConfirm(Room room) {
			bool pressedLeaveRoom = await App.dialog.Service().ConfirmAsync("Would you like to exit the Room? If you leave the Room you will no longer have this Room on your Rooms List.", "Exit Room", "Exit Room", "Cancel");
			if ( pressedLeaveRoom ) {

				if ( room.GetAccess () == 100 ) {
					bool pressedOwnerLeaveRoom = await App.dialog.Service().ConfirmAsync("You are the Owner of this Room. If you leave, the Room will be deleted. Do you still which to leave?", "I Understand, Exit Room", "Exit Room", "Cancel");
					if ( pressedOwnerLeaveRoom ) {
						var packageOut = new BinaryPacker();
						packageOut.packInt(37); // Room Leave
						packageOut.packInt ((short)room.GetId());
						Connection.Emit(packageOut.getData());						
					}
				} else {
					var packageOut = new BinaryPacker();
					packageOut.packInt(37); // Room Leave
					packageOut.packInt ((short)room.GetId());
					Connection.Emit(packageOut.getData());
				}
			}
		}

		/// <summary>
		/// Keys are sorted so both lists show friends in name order. Panels are built and chat
		/// panels registered on the calling thread; only the layout changes run on the main thread.
		/// </summary>
		public void FriendsUpdate( Dictionary<string, Friend> friends ){
			List<StackLayout> friendBoxes = new List<StackLayout> ();
			List<string> friendKeys = friends.Keys.ToList ();
			friendKeys.Sort ();
			foreach (string thisUsername in friendKeys) {
				Friend thisFriend = friends [thisUsername];

				StackLayout panel = thisFriend.GenerateUserInterface ();
				// Adds a chat panel only for friends not yet registered; earlier panels are kept.
				UserFriendRegister (thisFriend);

				friendBoxes.Add (panel);
			}

			Device.BeginInvokeOnMainThread( () => {
				// Both lists are rebuilt from scratch. The conversations listing gets its header
				// back first, then a button for each friend whose MessagesCount is above zero.
				ContentFriends.Children.Clear ();
				ContentFriendsListing.Children.Clear ();
				ContentFriendsListing.Children.Add (new Label {
					XAlign = TextAlignment.Center,
					Text = "Conversations",
					TextColor = App.GlobalForegroundColor,
					FontSize = 16,
					HeightRequest = 30,
					FontAttributes = FontAttributes.Bold,
					BackgroundColor = App.GlobalLogoColorDark,
					YAlign = TextAlignment.Center
				});

				for (int i = 0; i < friendBoxes.Count; i++) {
					ContentFriends.Children.Add (friendBoxes [i]);
				}
				foreach (string thisUsername in friendKeys) {
					Friend thisFriend = friends [thisUsername];
					if (thisFriend.MessagesCount () > 0) {
						var stackConversationButton = thisFriend.GenerateConversationButton ();
						ContentFriendsListing.Children.Add (stackConversationButton);
					}
				}
			});
		}

		/// <summary>
		/// Appends one conversation button on the main thread without checking whether that friend
		/// already has one.
		/// </summary>
		public void ConversationAdd( StackLayout stackConversationButton ){
			Device.BeginInvokeOnMainThread( () => {
				ContentFriendsListing.Children.Add (stackConversationButton);
			});
		}

		/// <summary>
		/// Makes the requests box visible and adds a button for the requester. Tapping it asks
		/// Accept or Reject, sends the int 41, a 1 or 0 for the answer, and the requester's name,
		/// then hides the button.
		/// </summary>
		public void RequestAdd( String requester ){

			Device.BeginInvokeOnMainThread( () => {
				ContentRequests.IsVisible = true;
			});

			Button btnRequest = new Button{ Text = requester, WidthRequest = 120, HeightRequest = 30, FontSize = 12, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
			btnRequest.Clicked += async (sender, e) => {

				bool request = await App.dialog.Service().ConfirmAsync("Confirm the Request from " + requester, "Confirm Request", "Accept", "Reject");

				var packageOut = new BinaryPacker();
				packageOut.packInt(41); // Friend Accept
				if ( request ){
					packageOut.packInt( 1 ); // YES
				} else {
					packageOut.packInt( 0 ); // NO
				}
				packageOut.packString( requester );
				Connection.Emit(packageOut.getData());

				Device.BeginInvokeOnMainThread( () => {
					btnRequest.IsVisible = false;
				});
			};


			Device.BeginInvokeOnMainThread( () => {
				ContentRequests.Children.Add (btnRequest);
			});
		}

		/// <summary>
		/// Empties the room search results on the main thread before a new batch is added with
		/// RoomAdd.
		/// </summary>
		public void RoomClear() {

			Device.BeginInvokeOnMainThread( () => {
				ContentRoomsSearchResults.Children.Clear ();
			});

		}

		/// <summary>
		/// Adds one room card to the search results. An empty alias gets a Join button; any other
		/// alias gets a label showing the name used in that room.
		/// </summary>
		public void RoomAdd( Int32 Id, string name, string description, int online, int all, string alias, int hasPassword ) {

			Color background = App.GlobalBackgroundLighter;

			StackLayout item = new StackLayout{ 
				VerticalOptions = LayoutOptions.Start, 
				BackgroundColor = background, 
				Padding = new Thickness(20,10,20,15),
				Children = {
					new Label {
						XAlign = TextAlignment.Center,
						Text = name,
						TextColor = App.GlobalLogoColorLight,
						FontSize = 18,
						FontAttributes = FontAttributes.Bold
					},
					new Label {
						XAlign = TextAlignment.Start,
						Text = description,
						TextColor = App.GlobalForegroundColor,
						FontSize = 12
					},
					new Label {
						XAlign = TextAlignment.Center,
						Text = all.ToString () + " Members, " + online.ToString () + " Online",
						TextColor = App.GlobalForegroundColor,
						FontSize = 12
					}
				}
			};
			if (alias.Equals (string.Empty)) {
				Button join = new Button{ Text = "Join Room", WidthRequest = 80, HeightRequest = 35, FontSize = 12, BorderColor = App.GlobalLogoColorLight, TextColor = App.GlobalForegroundColor, BackgroundColor = App.GlobalLogoColorLight };
				join.Clicked += async (sender, e) => {

					bool request = await App.dialog.Service().ConfirmAsync("Would you like to join using a Randomly Generated Alias?", "Use an Alias?", "Yes", "No");

					// Join packet layout: the int 36, the room id as short, 1 or 0 for using a
					// random alias, then the password. The password is an empty string for rooms
					// without one.
					var packageOut = new BinaryPacker();
					packageOut.packInt(36); // Room Join
					packageOut.packInt ((short)Id);
					if (request) {
						packageOut.packInt (1); // YES
					} else {
						packageOut.packInt (0); // NO
					}

					string passwordToSend = string.Empty;
					// Only hasPassword == 1 asks for a password. Cancelling here abandons the join
					// after the alias question, so nothing is sent.
					if (hasPassword == 1) {

						var result = await App.dialog.Service().PromptAsync("This room requires a password in order to join.", "Enter the Room Password", "Join Room", "Cancel", "Password", InputType.Password);

						if ( !result.Ok ) {
							return;
						}

						passwordToSend = result.Text;
					}

					packageOut.packString( passwordToSend );
					Connection.Emit(packageOut.getData());

				};
				item.Children.Add (join);
			} else {
				item.Children.Add (new Label {
					XAlign = TextAlignment.Center,
					Text = "You are known in this Room as " + alias,
					TextColor = App.GlobalForegroundColor,
					FontSize = 12
				});
			}

			Device.BeginInvokeOnMainThread( () => {
				ContentRoomsSearchResults.Children.Add (item);
			});

		}

		/// <summary>
		/// Asks for a username and, unless cancelled, opens PageBan with that name and the room id.
		/// This method sends no packet itself.
		/// </summary>
		public async void BanUserDialog(Room room){

			var result = await App.dialog.Service().PromptAsync("What is the username of the Account you want to Ban from the Room? (Not Case Sensitive)", "Enter the Username", "Ban Account", "Cancel", "Username", InputType.Name);
			
			if ( !result.Ok ) {
				return;
			}

			var page = new PageBan(result.Text, room.GetId());
			NavigationPage.SetHasNavigationBar(page, false);
			Device.BeginInvokeOnMainThread ( () => {
				App.navigation.PushAsync (page);
			});
		}

	}
}
