// Stand-in for PCLCrypto (not served here): only its resource ids, which the app's Resource.Designer.cs assigns.
namespace PCLCrypto
{
    public class Resource
    {
        public static class String { public static int ApplicationName, Hello; }
    }
}
