using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading;
using Xamarin.Forms;
using Acr.XamForms.Mobile;
using Acr.UserDialogs;
using Acr.XamForms.BarCodeScanner;
using Acr.XamForms.Mobile.Media;
using Sockets.Plugin;

namespace TelneRix {
	public class App : Application {

		public static string APPLICATION_BUILD = "Unknown";
#if DEBUG
		public static string APPLICATION_BUILD_NUMBER = "1.3 Debug";
#else
		public static string APPLICATION_BUILD_NUMBER = "1.3";
#endif

		public static string APPLICATION_NAME = "Ano Ano";

		public static DialogService dialog = null;

		public static string HOST_IP = "203.0.113.10";

		public static int HOST_PORT = 8091;

		public static string USERNAME = String.Empty;

		public static string GENDER = String.Empty;
		public static string BIRTHDATE = String.Empty;
		public static string EMAIL = String.Empty;
		public static string CITY = String.Empty;
		public static string COUNTRY = String.Empty;

		public static Xamarin.Forms.NavigationPage navigation = null;

		private Xamarin.Forms.Page pageLogin;
		private Xamarin.Forms.Page pageHome;

		private Entry txtUsername;

		private Button btnLogin;
		private Button btnRegister;

		public static PageHomeTabbed TabbedPage;

		public static System.Collections.Generic.Dictionary<string, string> settings = new Dictionary<string, string> ();

		public static Xamarin.Forms.Color GlobalBackgroundColor = new Xamarin.Forms.Color(0.2549019607843137,0.2549019607843137,0.2549019607843137,1);
		public static Xamarin.Forms.Color GlobalForegroundColor = new Xamarin.Forms.Color(1,1,1,1);

		public static Xamarin.Forms.Color GlobalLogoColorLight = new Xamarin.Forms.Color(0.1607843137254902,0.6666666666666666,0.8862745098039215,1);
		public static Xamarin.Forms.Color GlobalLogoColorDark = new Xamarin.Forms.Color(0.11372549019607843,0.47843137254901963,0.6352941176470588,1);
		public static Xamarin.Forms.Color GlobalBackgroundLighter = new Xamarin.Forms.Color(0.29411764705882354,0.29411764705882354,0.29411764705882354);

		public static App Instance = null;

		private readonly SynchronizationContext _context;

		public App() {
			_context = SynchronizationContext.Current;
			Instance = this;


			this.txtUsername = new Entry {
				Placeholder = "Username",
				Keyboard = Keyboard.Email,
				BackgroundColor = new Xamarin.Forms.Color(1,1,1,1),
				TextColor = App.GlobalBackgroundColor
			};
			var txtPass = new Entry {
				Placeholder = "Password",
				Keyboard = Keyboard.Text,
				IsPassword = true,
				BackgroundColor = new Xamarin.Forms.Color(1,1,1,1),
				TextColor = App.GlobalBackgroundColor
			};

			this.btnLogin = new Button {
				Text = "Login",
				WidthRequest = 120,
				BorderColor = GlobalLogoColorLight,
				TextColor = GlobalForegroundColor,
				BackgroundColor = GlobalLogoColorLight,
				BorderRadius = 5,
				IsEnabled = false
			};

			this.btnLogin.Clicked += delegate(object sender, EventArgs e) {

				if (txtPass.Text == null)
					txtPass.Text = String.Empty;
				if (txtUsername.Text == null)
					txtUsername.Text = String.Empty;

				if(txtPass.Text.Length < 3)
				{
					dialog.Service().AlertAsync("The provided password is too short", "Password Too Short", "OK");
					return;
				} else if(txtUsername.Text.Length < 3)
				{
					dialog.Service().AlertAsync("The provided username is too short", "Username Too Short", "OK");
					return;
				}

				var packer = new BinaryPacker (); 
				packer.packInt (1);
				packer.packString (txtUsername.Text);
				packer.packString (txtPass.Text);
				packer.packString (App.APPLICATION_BUILD);
				packer.packString (App.APPLICATION_BUILD_NUMBER);
				Connection.Emit (packer.getData ());

				SaveUserSetting("account", txtUsername.Text);
			};

			this.btnRegister = new Button {
				Text = "Create Account",
				WidthRequest = 120,
				BorderColor = GlobalLogoColorLight,
				TextColor = GlobalForegroundColor,
				BackgroundColor = GlobalLogoColorLight,
				BorderRadius = 5,
				IsEnabled = false
			};

			this.btnRegister.Clicked += delegate(object sender, EventArgs e) {
				var page = new PageRegister ();
				NavigationPage.SetHasNavigationBar (page, false);
				Device.BeginInvokeOnMainThread (() => {
					navigation.PushAsync(page); 
				});
			};

			this.pageLogin = new ContentPage {
				BackgroundColor = App.GlobalBackgroundColor,
				Content = new StackLayout {
					VerticalOptions = LayoutOptions.FillAndExpand,
					HorizontalOptions = LayoutOptions.Center,
					MinimumWidthRequest = 320,
					WidthRequest = 420,
					Padding = new Thickness(0,0,0,0),
					Children = {
						new StackLayout {
							VerticalOptions = LayoutOptions.Center,
							BackgroundColor = GlobalBackgroundColor,
							Padding = new Thickness(20, 80, 20, 10),
							Children = {
								new Xamarin.Forms.Image {
									HorizontalOptions = LayoutOptions.Center,
									Aspect = Aspect.AspectFit,
									Source = ImageSource.FromFile("logo200.png"),
									WidthRequest = 160
								},
								new Label {
									XAlign = TextAlignment.Center,
									Text = App.APPLICATION_NAME,
									TextColor = GlobalLogoColorLight,
									FontSize = 24,
									FontAttributes = Xamarin.Forms.FontAttributes.Bold
								}
							}
						},
						new StackLayout {
							VerticalOptions = LayoutOptions.Center,
							BackgroundColor = GlobalBackgroundColor,
							Padding = new Thickness(20,10, 20, 20),
							Children = { 
								this.txtUsername, txtPass, this.btnLogin, this.btnRegister
							}
						}
					}
				}
			};

			App.navigation = new Xamarin.Forms.NavigationPage ();

			NavigationPage.SetHasNavigationBar (App.navigation, false);
			NavigationPage.SetHasNavigationBar (this.pageLogin, false);

			App.navigation.PushAsync (this.pageLogin);
			MainPage = App.navigation;
			Connection.Global = new Connection ();
			App.navigation.BarBackgroundColor = GlobalBackgroundColor;
			App.navigation.BarTextColor = GlobalLogoColorLight;

		}

		public void SetDialog(IUserDialogs iDia, ISettings iSet, IBarCodeService iBar, IMediaPicker mediaService, string deviceType)
		{
			dialog = new DialogService (iDia, iSet, iBar, mediaService, deviceType);
		}

		public static async void FriendRemoveConfirm(Friend friend)
		{
			var result = await App.dialog.Service ().ConfirmAsync ("Would you like to remove this user from your friends list?", title: "Remove Friend", okText: "Remove Friend", cancelText: "Cancel");

			if (result == true) {
				BinaryPacker packer = new BinaryPacker();
				packer.packInt(47);
				packer.packString(friend.GetUsername());
				Connection.Emit(packer.getData());
			}
		}

		public static void Connected() {
			App.Instance.SocketConnected ();
		}
		public static void GetMostPopularRooms() {
			BinaryPacker packer = new BinaryPacker();
			packer.packInt(33);
			Connection.Emit(packer.getData());
		}

		public void SocketConnected() {

			Device.BeginInvokeOnMainThread (() => {
				this.btnRegister.IsEnabled = true;
				this.btnLogin.IsEnabled = true;
			});

		}

		protected void SaveUserSetting(string key, string value) {

			// Save User Setting 
			App.dialog.Settings().Set(key, value);
			// Force Reset User Settings; Save Settings ;
			App.dialog.Settings().Resync ();

		}

		private async void LoadPageHome(Object state) {
			await App.navigation.PushAsync(this.pageHome);
		}

		public static string GetUserSetting(string key) {
			if (App.dialog.Settings ().Contains (key)) {
				return App.dialog.Settings ().Get (key, default(string));
			}

			return null;
		}

		// Handle when your app starts
		protected override void OnStart() {
			string settingAccount = App.GetUserSetting ("account");
			if(settingAccount == null )
				settingAccount = String.Empty;			

			this.txtUsername.Text = settingAccount;
		}			

		// Handle when your app sleeps
		protected override void OnSleep() {
		}

		// Handle when your app resumes
		protected override void OnResume() {
		}
	}
}
