// Stand-in for Acr.XamForms.Mobile (not served here). Droid.Settings keeps the app's settings in a file
// (ANOANO_SETTINGS, else settings.txt in the user's application data) so that they survive a restart, as the
// phone's preferences do. Media.MediaPicker stands in for the camera and gallery: it hands out the picture
// files that a test or a script queued in MediaPicker.Queued, and null when none is queued.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Acr.XamForms.Mobile
{
    public interface ISettings
    {
        bool Contains(string key);
        string Get(string key, string defaultValue);
        void Set(string key, string value);
        void Resync();
    }
}

namespace Acr.XamForms.Mobile.Droid
{
    public class Settings : Acr.XamForms.Mobile.ISettings
    {
        readonly string file = Environment.GetEnvironmentVariable("ANOANO_SETTINGS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "AnoAno", "settings.txt");
        Dictionary<string, string> values = new Dictionary<string, string>();

        public Settings() { Resync(); }

        public bool Contains(string key) { lock (values) return values.ContainsKey(key); }

        public string Get(string key, string defaultValue) { lock (values) return values.TryGetValue(key, out var v) ? v : defaultValue; }

        public void Set(string key, string value)
        {
            lock (values)
            {
                values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
            }
        }

        public void Resync()
        {
            lock (values)
                values = File.Exists(file)
                    ? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                    : new Dictionary<string, string>();
        }
    }

    public class Resource
    {
        public static class String { public static int ApplicationName, Hello; }
    }
}

namespace Acr.XamForms.Mobile.Media
{
    public class CameraOptions { }

    public interface IMediaFile
    {
        string Path { get; }
        Stream GetStream();
    }

    public interface IMediaPicker
    {
        bool IsCameraAvailable { get; }
        bool IsPhotoGalleryAvailable { get; }
        Task<IMediaFile> PickPhoto();
        Task<IMediaFile> TakePhoto(CameraOptions options);
    }

    public class MediaPicker : IMediaPicker
    {
        public static readonly ConcurrentQueue<string> Queued = new ConcurrentQueue<string>();
        public bool IsCameraAvailable => true;
        public bool IsPhotoGalleryAvailable => true;
        public Task<IMediaFile> PickPhoto() => Task.FromResult<IMediaFile>(Queued.TryDequeue(out var path) ? new MediaFile(path) : null);
        public Task<IMediaFile> TakePhoto(CameraOptions options) => PickPhoto();

        class MediaFile : IMediaFile
        {
            public MediaFile(string path) { Path = path; }
            public string Path { get; }
            public Stream GetStream() => File.OpenRead(Path);
        }
    }
}
