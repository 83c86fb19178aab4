using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Acr.UserDialogs;
using AnoAno.Server;
using TelneRix;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AnoAno.Tests
{
    // One app to a process, as on a phone: the server replacement and the app (through MainActivity, as the
    // host stand-in starts it) are started once for the run; each test starts from the login page.
    public abstract class AppTest
    {
        public static readonly AnoAnoServer Server;
        public static readonly string UsernameAtStart;
        static readonly Page LoginPage;

        static AppTest()
        {
            var settings = Path.Combine(Path.GetTempPath(), "anoano-tests-" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(settings, "account\tsaved-user\n");
            Environment.SetEnvironmentVariable("ANOANO_SETTINGS", settings);
            Server = new AnoAnoServer(0);
            Server.Start();
            App.HOST_IP = "127.0.0.1";
            App.HOST_PORT = Server.Port;
            new MainActivity().PerformCreate(new Android.OS.Bundle());
            LoginPage = App.navigation.CurrentPage;
            UsernameAtStart = Find<Entry>(e => e.Placeholder == "Username").Text;
        }

        protected AppTest()
        {
            while (UserDialogs.Alerts.TryDequeue(out _)) { }
            while (UserDialogs.Confirms.TryDequeue(out _)) { }
            while (UserDialogs.Prompts.TryDequeue(out _)) { }
            App.navigation.PopToRootAsync();
            Wait(() => Find<Button>(b => b.Text == "Login").IsEnabled && Connection.MostRecentKey().Length == 32, "the login page, connected");
        }

        protected static bool OnLoginPage => App.navigation.CurrentPage == LoginPage;

        protected static string NewName() => "u" + Guid.NewGuid().ToString("N").Substring(0, 8);

        // Every view that shows: hidden views and what they hold are left out.
        protected static IEnumerable<object> Shown(object node)
        {
            if (node is VisualElement v && !v.IsVisible) yield break;
            yield return node;
            var children = node is ContentPage p ? new object[] { p.Content }
                : node is ScrollView s ? new object[] { s.Content }
                : node is StackLayout l ? l.Children.ToArray<object>()
                : node is TabbedPage t ? t.Children.ToArray<object>() : new object[0];
            foreach (var child in children.Where(c => c != null))
                foreach (var shown in Shown(child))
                    yield return shown;
        }

        protected static T Find<T>(Func<T, bool> match, object root = null) where T : class =>
            Shown(root ?? App.navigation.CurrentPage).OfType<T>().FirstOrDefault(match);

        protected static Button ButtonOn(string text, object root = null) => Find<Button>(b => b.Text == text, root);

        protected static Entry EntryOn(string placeholder) => Find<Entry>(e => e.Placeholder == placeholder);

        protected static void Click(string text, object root = null)
        {
            Button button = null;
            Wait(() => (button = ButtonOn(text, root)) != null, "a button " + text);
            button.SendClicked();
        }

        protected static void Tap(string icon)
        {
            Image image = null;
            Wait(() => (image = Find<Image>(i => i.Source is FileImageSource f && f.File == icon)) != null, "the icon " + icon);
            ((TapGestureRecognizer)image.GestureRecognizers[0]).Command.Execute(null);
        }

        protected static void Wait(Func<bool> condition, string what, int seconds = 10)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (DateTime.UtcNow < end) {
                try { if (condition()) return; } catch (Exception) { } // the socket thread may be changing the views
                Thread.Sleep(50);
            }
            Assert.Fail("Waited in vain for " + what);
        }

        protected static string WaitAlert(string title)
        {
            Wait(() => UserDialogs.Alerts.Any(a => a.Title == title), "the alert " + title);
            return UserDialogs.Alerts.First(a => a.Title == title).Message;
        }

        protected static PageHomeTabbed Login(string name, string password)
        {
            EntryOn("Username").Text = name;
            EntryOn("Password").Text = password;
            Click("Login");
            Wait(() => App.navigation.CurrentPage is PageHomeTabbed, "the home page of " + name);
            return (PageHomeTabbed)App.navigation.CurrentPage;
        }

        protected static PageHomeTabbed RegisterAndLogin(out string name)
        {
            name = NewName();
            using (var peer = Peer.Register(name)) { }
            return Login(name, "secret");
        }

        protected static void ShowsLabel(string text) =>
            Wait(() => Find<Label>(l => l.Text == text) != null, "a label " + text);

        // A peer who is the app user's friend: its request, accepted on the Friends tab.
        protected static Peer Befriend(string me)
        {
            var peer = Peer.Register(NewName());
            peer.Send(40, me);
            UserDialogs.Confirms.Enqueue(true);
            Click(peer.Name);
            peer.Expect(42, p => p.Contains(me));
            ShowsLabel(peer.Name);
            return peer;
        }

        protected static string PictureFile(byte[] bytes)
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllBytes(file, bytes);
            return file;
        }
    }

    // A second user: a small client of the protocol, beside the app.
    public sealed class Peer : IDisposable
    {
        readonly TcpClient tcp = new TcpClient();
        readonly NetworkStream stream;
        readonly byte[] key = new byte[32];
        readonly List<List<object>> received = new List<List<object>>();
        public string Name;

        public Peer()
        {
            tcp.Connect("127.0.0.1", AppTest.Server.Port);
            stream = tcp.GetStream();
            for (int read = 0; read < 32;) read += stream.Read(key, read, 32 - read);
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public static Peer Register(string name)
        {
            var peer = new Peer { Name = name };
            peer.Send(2, name, "secret", "Female", "1990", name + "@example.org", "Perth", "Australia", "Test", "1");
            peer.Expect(2, p => (short)p[1] == 1);
            return peer;
        }

        public void Send(params object[] items)
        {
            var body = new MemoryStream();
            body.Write(new byte[8], 0, 8);
            foreach (var item in items) {
                var bytes = item as byte[] ?? (item is string s ? Encoding.UTF8.GetBytes(s) : null);
                body.WriteByte(bytes == null ? (byte)0x03 : item is string ? (byte)0x01 : (byte)0x0A);
                body.Write(BitConverter.GetBytes(bytes?.Length ?? Convert.ToInt32(item)), 0, 4);
                if (bytes != null) body.Write(bytes, 0, bytes.Length);
            }
            body.Write(new byte[4], 0, 4);
            var data = body.ToArray();
            BitConverter.GetBytes(data.Length).CopyTo(data, 0);
            data = TcpConnection.encrypt(key.Reverse().ToArray(), data);
            for (int i = 1; i <= 4; i++) data[data.Length - i] = 0xFF;
            stream.Write(data, 0, data.Length);
        }

        void Receive()
        {
            var store = new List<byte>();
            var buffer = new byte[65536];
            try {
                for (int n; (n = stream.Read(buffer, 0, buffer.Length)) > 0;) {
                    store.AddRange(buffer.Take(n));
                    for (int end; (end = IndexOfMark(store)) >= 0; store.RemoveRange(0, end + 4)) {
                        var unpacker = new BinaryPacker(TcpConnection.decrypt(key, store.Take(end).ToArray()));
                        var packet = new List<object>();
                        while (!unpacker.EOF()) packet.Add(unpacker.unpackSingle());
                        lock (received) received.Add(packet);
                    }
                }
            } catch (Exception) { }
        }

        static int IndexOfMark(List<byte> store)
        {
            for (int i = 0; i + 3 < store.Count; i++)
                if (store[i] == 0xFF && store[i + 1] == 0xFF && store[i + 2] == 0xFF && store[i + 3] == 0xFF) return i;
            return -1;
        }

        // Takes the first packet with this code that matches, waiting for it (bounded).
        public List<object> Expect(short code, Func<List<object>, bool> match = null)
        {
            List<object> found = null;
            var end = DateTime.UtcNow.AddSeconds(10);
            while (found == null && DateTime.UtcNow < end) {
                lock (received) {
                    found = received.FirstOrDefault(p => (short)p[0] == code && (match == null || match(p)));
                    received.Remove(found);
                }
                if (found == null) Thread.Sleep(20);
            }
            Assert.True(found != null, Name + " waited in vain for packet " + code);
            return found;
        }

        public List<object> Latest(short code)
        {
            lock (received) return received.LastOrDefault(p => (short)p[0] == code);
        }

        public void Dispose() => tcp.Close();
    }
}
