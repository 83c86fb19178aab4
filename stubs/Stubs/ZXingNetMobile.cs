// Stand-in for ZXing.Net.Mobile (not served here): only its resource ids, which the app's Resource.Designer.cs assigns.
namespace ZXing.Mobile
{
    public class Resource
    {
        public static class Id { public static int contentFrame; }
        public static class Layout { public static int zxingscanneractivitylayout, zxingscannerfragmentlayout; }
    }
}
