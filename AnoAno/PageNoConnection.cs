/*
 * Shows a full-screen notice that the connection to the service is gone, with a single reconnect
 * button. Each click checks Connection.IsConnected: if the link is back, navigation returns to the
 * root page; if not, Connection.Reconnect is called and this page stays up. Another click repeats
 * the same check.
 */
using Xamarin.Forms;

namespace TelneRix
{
    public class PageNoConnection : ContentPage
    {
        /// <summary>
        /// Kept as a field so the click handler can be attached before the button is placed in the
        /// layout below.
        /// </summary>
        private Button btnReconnect;

        public PageNoConnection()
        {
            btnReconnect = Utility.buttonCreate("Try Reconnect");
            btnReconnect.Clicked += async (sender, e) =>
            {
                // The check is made again on every click, so a reconnect started by an earlier
                // click is picked up on a later one.
                if (Connection.IsConnected())
                {
                    // The navigation call is queued onto the UI thread with
                    // Device.BeginInvokeOnMainThread. PopToRootAsync removes every page above the
                    // root, not just this one.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.navigation.PopToRootAsync();
                    });
                }
                else
                {
                    // Nothing waits here for a result; the user has to click again to find out
                    // whether the reconnect worked.
                    Connection.Reconnect();
                }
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
                     // The ScrollView keeps the logo, text and button reachable on short screens,
                     // while the inner stacks centre them vertically.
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
										Text="Opps. We've lost connection to the " + App.APPLICATION_NAME + " Service",
										TextColor = App.GlobalLogoColorLight,
										FontSize = 24,
										FontAttributes = FontAttributes.Bold
									},
									new Label{
										XAlign=TextAlignment.Start,
										Text="Please wait a moment, check your internet connection " + 
                                            "and then try to connect again. ",
										TextColor = App.GlobalLogoColorLight,
										FontSize=12
									},
                                    
									btnReconnect
								} //stacklayout children
							} //stacklayout
						} //stacklayout children
                    } //stacklayout
                }
            }
            };
        }

    }
}
