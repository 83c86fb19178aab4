// Stand-in for Acr.XamForms.BarCodeScanner (a camera scanner, not served here): the service the app is
// handed and keeps; nothing calls into it. Droid.Resource holds the ids the app's Resource.Designer.cs assigns.
namespace Acr.XamForms.BarCodeScanner
{
    public interface IBarCodeService { }
    public class BarCodeService : IBarCodeService { }
}

namespace Acr.XamForms.BarCodeScanner.Droid
{
    public class Resource
    {
        public static class Id { public static int contentFrame; }
        public static class Layout { public static int zxingscanneractivitylayout, zxingscannerfragmentlayout; }
        public static class String { public static int ApplicationName, Hello; }
    }
}
