/*
 * Launcher activity that initializes Xamarin.Forms, creates the App, gives it dialogs, settings, a
 * barcode scanner, a media picker and a string, then loads it.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;

namespace TelneRix
{
    /// <summary>
    /// Handling orientation and screen size changes here keeps rotation from recreating the
    /// activity.
    /// </summary>
    [Activity (Label = "WorkClaim.Android", 
		MainLauncher = true, 
		Icon = "@drawable/icon", ConfigurationChanges=ConfigChanges.Orientation |ConfigChanges.ScreenSize ) ]
	public class MainActivity : FormsApplicationActivity
    {
        public MainActivity()
        {
        }
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Xamarin.Forms.Forms.Init(this, bundle);
            App app = new App();
            // The factory returns this activity, which UserDialogs needs before Instance is read.
            Acr.UserDialogs.UserDialogs.Init(() => this);
            var dialogs = Acr.UserDialogs.UserDialogs.Instance;
            app.SetDialog(dialogs, new Acr.XamForms.Mobile.Droid.Settings(),
                new Acr.XamForms.BarCodeScanner.BarCodeService(),
                new Acr.XamForms.Mobile.Media.MediaPicker(),
                "Apple");
            LoadApplication(app);
       }
        Activity CurrentActivity() => this;


    }
}
