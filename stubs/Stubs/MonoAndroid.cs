// Stand-in for Mono.Android (Xamarin.Android, not served here): the few Android types the Android head names.
// The device and its framework are not rebuilt; Activity.PerformCreate is the call Android makes to start
// an activity, which the host stand-in (stubs/Host) makes in its place.
using System;

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // On the device this hands the app's resource ids to its libraries; no library here reads them.
        public static void UpdateIdValues() { }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        public void PerformCreate(Android.OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);
    }
}
