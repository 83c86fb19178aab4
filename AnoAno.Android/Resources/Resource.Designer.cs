#pragma warning disable 1591

namespace TelneRix
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public static void UpdateIdValues()
		{
			global::Acr.UserDialogs.Resource.Attribute.ahBarColor = global::TelneRix.Resource.Attribute.ahBarColor;
			global::Acr.UserDialogs.Resource.Attribute.ahBarLength = global::TelneRix.Resource.Attribute.ahBarLength;
			global::Acr.UserDialogs.Resource.Attribute.ahBarWidth = global::TelneRix.Resource.Attribute.ahBarWidth;
			global::Acr.UserDialogs.Resource.Attribute.ahCircleColor = global::TelneRix.Resource.Attribute.ahCircleColor;
			global::Acr.UserDialogs.Resource.Attribute.ahDelayMillis = global::TelneRix.Resource.Attribute.ahDelayMillis;
			global::Acr.UserDialogs.Resource.Attribute.ahRadius = global::TelneRix.Resource.Attribute.ahRadius;
			global::Acr.UserDialogs.Resource.Attribute.ahRimColor = global::TelneRix.Resource.Attribute.ahRimColor;
			global::Acr.UserDialogs.Resource.Attribute.ahRimWidth = global::TelneRix.Resource.Attribute.ahRimWidth;
			global::Acr.UserDialogs.Resource.Attribute.ahSpinSpeed = global::TelneRix.Resource.Attribute.ahSpinSpeed;
			global::Acr.UserDialogs.Resource.Attribute.ahText = global::TelneRix.Resource.Attribute.ahText;
			global::Acr.UserDialogs.Resource.Attribute.ahTextColor = global::TelneRix.Resource.Attribute.ahTextColor;
			global::Acr.UserDialogs.Resource.Attribute.ahTextSize = global::TelneRix.Resource.Attribute.ahTextSize;
			global::Acr.UserDialogs.Resource.Drawable.ic_errorstatus = global::TelneRix.Resource.Drawable.ic_errorstatus;
			global::Acr.UserDialogs.Resource.Drawable.ic_successstatus = global::TelneRix.Resource.Drawable.ic_successstatus;
			global::Acr.UserDialogs.Resource.Drawable.roundedbg = global::TelneRix.Resource.Drawable.roundedbg;
			global::Acr.UserDialogs.Resource.Drawable.roundedbgdark = global::TelneRix.Resource.Drawable.roundedbgdark;
			global::Acr.UserDialogs.Resource.Id.loadingImage = global::TelneRix.Resource.Id.loadingImage;
			global::Acr.UserDialogs.Resource.Id.loadingProgressBar = global::TelneRix.Resource.Id.loadingProgressBar;
			global::Acr.UserDialogs.Resource.Id.loadingProgressWheel = global::TelneRix.Resource.Id.loadingProgressWheel;
			global::Acr.UserDialogs.Resource.Id.textViewStatus = global::TelneRix.Resource.Id.textViewStatus;
			global::Acr.UserDialogs.Resource.Layout.loading = global::TelneRix.Resource.Layout.loading;
			global::Acr.UserDialogs.Resource.Layout.loadingimage = global::TelneRix.Resource.Layout.loadingimage;
			global::Acr.UserDialogs.Resource.Layout.loadingprogress = global::TelneRix.Resource.Layout.loadingprogress;
			global::Acr.UserDialogs.Resource.String.ApplicationName = global::TelneRix.Resource.String.ApplicationName;
			global::Acr.UserDialogs.Resource.String.Hello = global::TelneRix.Resource.String.Hello;
			global::Acr.UserDialogs.Resource.String.library_name = global::TelneRix.Resource.String.library_name;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel = global::TelneRix.Resource.Styleable.ProgressWheel;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahBarColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarColor;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahBarLength = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarLength;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahBarWidth = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahCircleColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahDelayMillis = global::TelneRix.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahRadius = global::TelneRix.Resource.Styleable.ProgressWheel_ahRadius;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahRimColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahRimColor;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahRimWidth = global::TelneRix.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::TelneRix.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahText = global::TelneRix.Resource.Styleable.ProgressWheel_ahText;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahTextColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahTextColor;
			global::Acr.UserDialogs.Resource.Styleable.ProgressWheel_ahTextSize = global::TelneRix.Resource.Styleable.ProgressWheel_ahTextSize;
			global::AndroidHUD.Resource.Attribute.ahBarColor = global::TelneRix.Resource.Attribute.ahBarColor;
			global::AndroidHUD.Resource.Attribute.ahBarLength = global::TelneRix.Resource.Attribute.ahBarLength;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = global::TelneRix.Resource.Attribute.ahBarWidth;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = global::TelneRix.Resource.Attribute.ahCircleColor;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = global::TelneRix.Resource.Attribute.ahDelayMillis;
			global::AndroidHUD.Resource.Attribute.ahRadius = global::TelneRix.Resource.Attribute.ahRadius;
			global::AndroidHUD.Resource.Attribute.ahRimColor = global::TelneRix.Resource.Attribute.ahRimColor;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = global::TelneRix.Resource.Attribute.ahRimWidth;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = global::TelneRix.Resource.Attribute.ahSpinSpeed;
			global::AndroidHUD.Resource.Attribute.ahText = global::TelneRix.Resource.Attribute.ahText;
			global::AndroidHUD.Resource.Attribute.ahTextColor = global::TelneRix.Resource.Attribute.ahTextColor;
			global::AndroidHUD.Resource.Attribute.ahTextSize = global::TelneRix.Resource.Attribute.ahTextSize;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = global::TelneRix.Resource.Drawable.ic_errorstatus;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = global::TelneRix.Resource.Drawable.ic_successstatus;
			global::AndroidHUD.Resource.Drawable.roundedbg = global::TelneRix.Resource.Drawable.roundedbg;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = global::TelneRix.Resource.Drawable.roundedbgdark;
			global::AndroidHUD.Resource.Id.loadingImage = global::TelneRix.Resource.Id.loadingImage;
			global::AndroidHUD.Resource.Id.loadingProgressBar = global::TelneRix.Resource.Id.loadingProgressBar;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = global::TelneRix.Resource.Id.loadingProgressWheel;
			global::AndroidHUD.Resource.Id.textViewStatus = global::TelneRix.Resource.Id.textViewStatus;
			global::AndroidHUD.Resource.Layout.loading = global::TelneRix.Resource.Layout.loading;
			global::AndroidHUD.Resource.Layout.loadingimage = global::TelneRix.Resource.Layout.loadingimage;
			global::AndroidHUD.Resource.Layout.loadingprogress = global::TelneRix.Resource.Layout.loadingprogress;
			global::AndroidHUD.Resource.String.library_name = global::TelneRix.Resource.String.library_name;
			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::TelneRix.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarLength;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = global::TelneRix.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = global::TelneRix.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = global::TelneRix.Resource.Styleable.ProgressWheel_ahRadius;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahRimColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = global::TelneRix.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::TelneRix.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = global::TelneRix.Resource.Styleable.ProgressWheel_ahText;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = global::TelneRix.Resource.Styleable.ProgressWheel_ahTextColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = global::TelneRix.Resource.Styleable.ProgressWheel_ahTextSize;
			global::ZXing.Mobile.Resource.Id.contentFrame = global::TelneRix.Resource.Id.contentFrame;
			global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::TelneRix.Resource.Layout.zxingscanneractivitylayout;
			global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::TelneRix.Resource.Layout.zxingscannerfragmentlayout;
			global::Acr.XamForms.BarCodeScanner.Droid.Resource.Id.contentFrame = global::TelneRix.Resource.Id.contentFrame;
			global::Acr.XamForms.BarCodeScanner.Droid.Resource.Layout.zxingscanneractivitylayout = global::TelneRix.Resource.Layout.zxingscanneractivitylayout;
			global::Acr.XamForms.BarCodeScanner.Droid.Resource.Layout.zxingscannerfragmentlayout = global::TelneRix.Resource.Layout.zxingscannerfragmentlayout;
			global::Acr.XamForms.BarCodeScanner.Droid.Resource.String.ApplicationName = global::TelneRix.Resource.String.ApplicationName;
			global::Acr.XamForms.BarCodeScanner.Droid.Resource.String.Hello = global::TelneRix.Resource.String.Hello;
			global::Acr.XamForms.Mobile.Droid.Resource.String.ApplicationName = global::TelneRix.Resource.String.ApplicationName;
			global::Acr.XamForms.Mobile.Droid.Resource.String.Hello = global::TelneRix.Resource.String.Hello;
			global::PCLCrypto.Resource.String.ApplicationName = global::TelneRix.Resource.String.ApplicationName;
			global::PCLCrypto.Resource.String.Hello = global::TelneRix.Resource.String.Hello;
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f010003
			public const int ahBarColor = 2130771971;
			
			// aapt resource value: 0x7f01000b
			public const int ahBarLength = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int ahBarWidth = 2130771978;
			
			// aapt resource value: 0x7f010008
			public const int ahCircleColor = 2130771976;
			
			// aapt resource value: 0x7f010007
			public const int ahDelayMillis = 2130771975;
			
			// aapt resource value: 0x7f010009
			public const int ahRadius = 2130771977;
			
			// aapt resource value: 0x7f010004
			public const int ahRimColor = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int ahRimWidth = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int ahSpinSpeed = 2130771974;
			
			// aapt resource value: 0x7f010000
			public const int ahText = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int ahTextColor = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int ahTextSize = 2130771970;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int blank_32 = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int Corporate_blogging = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int female_32 = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int i0_151 = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int i0_153 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int i0_155 = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int i0_193 = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int i0_241 = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int i0_359 = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int i0_363 = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int i0_401 = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int i0_413 = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int i0_629 = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int ic_errorstatus = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int ic_launcher_appLogo = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int ic_successstatus = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int Icon = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int logo200 = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int male_32 = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int Mobile_Seo = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int Press_Releases = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int roundedbg = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int roundedbgdark = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int Target_Audience_Analysis = 2130837527;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f050005
			public const int contentFrame = 2131034117;
			
			// aapt resource value: 0x7f050002
			public const int loadingImage = 2131034114;
			
			// aapt resource value: 0x7f050000
			public const int loadingProgressBar = 2131034112;
			
			// aapt resource value: 0x7f050003
			public const int loadingProgressWheel = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int myButton = 2131034116;
			
			// aapt resource value: 0x7f050001
			public const int textViewStatus = 2131034113;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int loading = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int loadingimage = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int loadingprogress = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int Main = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int zxingscanneractivitylayout = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int zxingscannerfragmentlayout = 2130903045;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f040001
			public const int ApplicationName = 2130968577;
			
			// aapt resource value: 0x7f040000
			public const int Hello = 2130968576;
			
			// aapt resource value: 0x7f040004
			public const int app_name = 2130968580;
			
			// aapt resource value: 0x7f040003
			public const int hello = 2130968579;
			
			// aapt resource value: 0x7f040002
			public const int library_name = 2130968578;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public class Styleable
		{
			
			// aapt resource value: { 7f010000,7f010001,7f010002,7f010003,7f010004,7f010005,7f010006,7f010007,7f010008,7f010009,7f01000a,7f01000b }
			public static int[] ProgressWheel = new int[] {
					2130771968,
					2130771969,
					2130771970,
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979};
			
			// aapt resource value: 3
			public const int ProgressWheel_ahBarColor = 3;
			
			// aapt resource value: 11
			public const int ProgressWheel_ahBarLength = 11;
			
			// aapt resource value: 10
			public const int ProgressWheel_ahBarWidth = 10;
			
			// aapt resource value: 8
			public const int ProgressWheel_ahCircleColor = 8;
			
			// aapt resource value: 7
			public const int ProgressWheel_ahDelayMillis = 7;
			
			// aapt resource value: 9
			public const int ProgressWheel_ahRadius = 9;
			
			// aapt resource value: 4
			public const int ProgressWheel_ahRimColor = 4;
			
			// aapt resource value: 5
			public const int ProgressWheel_ahRimWidth = 5;
			
			// aapt resource value: 6
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			// aapt resource value: 0
			public const int ProgressWheel_ahText = 0;
			
			// aapt resource value: 1
			public const int ProgressWheel_ahTextColor = 1;
			
			// aapt resource value: 2
			public const int ProgressWheel_ahTextSize = 2;
			
			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
#pragma warning restore 1591
