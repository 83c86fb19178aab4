// Stand-in for Xamarin.Forms.Platform.Android (not served here): Forms.Init and FormsApplicationActivity.
// LoadApplication makes the app current and runs its OnStart, as the platform does; nothing is rendered.
namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }
        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) { IsInitialized = true; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
        }
    }
}
