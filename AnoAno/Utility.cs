using System;
using Xamarin.Forms;
using Acr.UserDialogs;
using Newtonsoft.Json.Linq;
using Acr.XamForms;
using Acr.XamForms.BarCodeScanner;
using Acr.XamForms.Mobile;
using Acr.XamForms.Mobile.Media;

namespace TelneRix
{
    public class DialogService
    {
        IUserDialogs dialogService;
        ISettings settingsService;
        IBarCodeService barcodeService;
        IMediaPicker mediaService;

        public DialogService(IUserDialogs dialogs, ISettings setting, IBarCodeService barcode, IMediaPicker mediaService, string deviceType)
        {
            dialogService = dialogs;
            settingsService = setting;
            barcodeService = barcode;
            this.mediaService = mediaService;
            App.APPLICATION_BUILD = deviceType;
        }
        public IMediaPicker MediaPicker()
        {
            return mediaService;
        }

        public void ShowLoading(string message)
        {
            dialogService.ShowLoading(message);
        }

        public IUserDialogs Service()
        {
            return dialogService;
        }

        public ISettings Settings()
        {
            return settingsService;
        }

        public IBarCodeService Barcode()
        {
            return barcodeService;
        }
    }
    public static class Utility
	{
        
        // Simple Method to create button by given text
		public static Button buttonCreate(string text)
		{						
			return new Button{
				Text = text,
				
				WidthRequest = 120,
				
				HeightRequest = 50,
				BorderColor = App.GlobalLogoColorLight,
				TextColor = App.GlobalForegroundColor,
				BackgroundColor = App.GlobalLogoColorLight,
				FontSize = 12
			};
		}
		public static Label labelCreateOrange (string text)
		{
            Label label = labelCreate(text);
            label.TextColor = new Xamarin.Forms.Color(1.0,1.0, 1.0, 1.0);			
			return label;
		}

        public static Label labelCreate(string text)
        {
            Label label = new Label
            {
                XAlign = TextAlignment.Start,
                Text = text,
                TextColor = new Xamarin.Forms.Color(0.8705882352941177, 0.43137254901960786, 0.047058823529411764, 1.0),
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
            };

            return label;
        }

        static public string termClaims = "Manage Claims";
        static public string termCheckOut = "Clock-out";
        static public string termMakeClaim = "Make a Claim";
        static public string termManageTeam = "Manage Team";
        static public string termSaveDocket = "Save Docket";


        static public string ClaimStatus(string input)
        {
            if (input.Equals("0"))
            {
                return "Waiting for Review";
            }
            else if (input.Equals("1"))
            {
                return "In Review";
            }
            else if (input.Equals("2"))
            {
                return "Approved";
            }
            else if (input.Equals("3"))
            {
                return "Rejected";
            }
            else
            { 
                return "Please Contact Contract Admin";
            }
        }
    }
}
