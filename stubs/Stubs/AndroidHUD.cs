// Stand-in for AndroidHUD (not served here): only its resource ids, which the app's Resource.Designer.cs assigns.
namespace AndroidHUD
{
    public class Resource
    {
        public static class Attribute { public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor, ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize; }
        public static class Drawable { public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark; }
        public static class Id { public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus; }
        public static class Layout { public static int loading, loadingimage, loadingprogress; }
        public static class String { public static int library_name; }
        public static class Styleable
        {
            public static int[] ProgressWheel;
            public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength, ProgressWheel_ahBarWidth, ProgressWheel_ahCircleColor, ProgressWheel_ahDelayMillis, ProgressWheel_ahRadius, ProgressWheel_ahRimColor, ProgressWheel_ahRimWidth, ProgressWheel_ahSpinSpeed, ProgressWheel_ahText, ProgressWheel_ahTextColor, ProgressWheel_ahTextSize;
        }
    }
}
