using System;
using Xamarin.Forms;
using Newtonsoft.Json.Linq;

namespace TelneRix
{
    public class WorkClaimHome : ContentPage
    {
        Button btnMyClaims;
        Button btnMakeClaim;
        Button btnManageTeam;
        Button btnLogout;

        public WorkClaimHome(string user_id)
        {
            this.BackgroundColor = new Xamarin.Forms.Color(0.4549019607843137, 0.4588235294117647, 0.4666666666666667, 1.0);

            btnMyClaims = Utility.buttonCreate(Utility.termClaims);
            btnMyClaims.Clicked += (sender, e) =>
            {
            };

            btnMakeClaim = Utility.buttonCreate(Utility.termMakeClaim);
            btnMakeClaim.Clicked += (sender, e) =>
            {
            };

            btnManageTeam = Utility.buttonCreate(Utility.termManageTeam);
            btnManageTeam.Clicked += (sender, e) =>
            {
            };

            btnLogout = Utility.buttonCreate("Logout");
            btnLogout.BorderColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0);
            btnLogout.TextColor = new Xamarin.Forms.Color(0.8705882352941177, 0.43137254901960786, 0.047058823529411764, 1.0);
            btnLogout.BackgroundColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0);
            btnLogout.Clicked += (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.navigation.PopAsync();
                });
            };

            Color orange = new Xamarin.Forms.Color(0.9372549019607843, 0.4627450980392157, 0.13333333333333333, 1.0);

            StackLayout menuLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                Padding = new Thickness(20, 20, 20, 20),
                Children = {
                    new Image
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Aspect = Aspect.AspectFit,
                        Source = ImageSource.FromFile("logo200.png"),
                        WidthRequest = 200,
                        TranslationX = -5,
                    },
                    btnMyClaims,
                    btnMakeClaim,
                    btnManageTeam,
                }
            };

            StackLayout infoLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = orange,
                Padding = new Thickness(20, 20, 20, 20),
                Children = {
                    new Label
                    {
                        XAlign = TextAlignment.Start,
                        Text = "Claim Management",
                        TextColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                        FontSize = 14,
                        FontAttributes = FontAttributes.Bold,
                    },
                    new Label
                    {
                        XAlign = TextAlignment.Start,
                        Text = "Did you know that you can add other members from your company to manage and add claims?",
                        TextColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                        FontSize = 12,
                    },
                    new Label
                    {
                        XAlign = TextAlignment.Start,
                        Text = "Select \"Manage My Team\" to give access to a colleague.",
                        TextColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                        FontSize = 12,
                    },
                    new Label
                    {
                        XAlign = TextAlignment.Start,
                        Text = "   ",
                        TextColor = new Xamarin.Forms.Color(1.0, 1.0, 1.0, 1.0),
                        FontSize = 8,
                    },
                    btnLogout,
                }
            };

            StackLayout vStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0, 0, 0, 0),
                Children = {
                    menuLayout,
                    infoLayout,
                }
            };

            ScrollView scroller = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                BackgroundColor = orange,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = vStack,
            };

            StackLayout rootLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = orange,
                Children = {
                    scroller,
                }
            };

            this.Content = rootLayout;
        }

        protected async void CallbackSelfCheckout(string result)
        {
            JObject jsonObject = JObject.Parse(result);
            App.dialog.Service().HideLoading();
            JArray results = (JArray)jsonObject.GetValue("results");

            JObject jentryuser = (JObject)results[0];

            string iResult = jentryuser.GetValue("result").ToString();

            if (iResult.Equals("0"))
            {
                string iError = jentryuser.GetValue("error").ToString();
                await App.dialog.Service().AlertAsync(iError, "Checkin Failed", "OK");
            }
        }
    }
}
