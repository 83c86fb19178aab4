using System.Linq;
using Acr.UserDialogs;
using Acr.XamForms.Mobile.Media;
using TelneRix;
using Xamarin.Forms;
using Xunit;

namespace AnoAno.Tests
{
    public class RoomTests : AppTest
    {
        static void CreateRoom(string name, string tags = "", string password = "")
        {
            var home = App.navigation.CurrentPage;
            Click("Create a Room");
            Wait(() => App.navigation.CurrentPage is PageRoomCreate, "the create room page");
            EntryOn("Room Name").Text = name;
            var editors = Shown(App.navigation.CurrentPage).OfType<Editor>().ToList();
            editors[0].Text = "About " + name;
            editors[1].Text = "Welcome to " + name;
            editors[2].Text = tags;
            EntryOn("Password").Text = password;
            Click("Create Room");
            Wait(() => App.navigation.CurrentPage == home, "the home page again");
        }

        // The peer's room, found by its tag and joined from the Rooms tab; returns the room's name.
        static string JoinPeerRoom(Peer peer, out short id, bool alias = false, string password = "")
        {
            var name = "R" + NewName();
            peer.Send(31, name, "A room of " + peer.Name, "Welcome to " + name, "tag" + name, password);
            id = (short)peer.Expect(32)[1];
            UserDialogs.Prompts.Enqueue("tag" + name);
            Click("Search Rooms");
            ShowsLabel(name);
            UserDialogs.Confirms.Enqueue(alias);
            UserDialogs.Prompts.Enqueue(password);
            Click("Join Room");
            return name;
        }

        static void OpenRoom(string name)
        {
            Click("Rooms");
            Click(name);
            Wait(() => Find<Label>(l => l.Text == name) != null, "the room's toolbar");
        }

        [Fact]
        public void CreateAndCloseAnOwnRoom()
        {
            RegisterAndLogin(out _);
            Click("Create a Room");
            Wait(() => App.navigation.CurrentPage is PageRoomCreate, "the create room page");
            Click("Create Room");
            WaitAlert("Room Creation Failed");
            Click("Cancel");
            var early = "R" + NewName();
            Click("Create a Room");
            EntryOn("Room Name").Text = early;
            Click("Create Room");
            App.navigation.PopAsync(); // back before the answer, which then finds the home page on top
            Click("Rooms");
            Wait(() => ButtonOn(early) != null, "the room created after going back");

            var name = "R" + NewName();
            CreateRoom(name);
            OpenRoom(name);
            ShowsLabel("Welcome to " + name);
            UserDialogs.Confirms.Enqueue(true);
            UserDialogs.Confirms.Enqueue(true);
            Tap("i0_413.png");
            Click("Rooms");
            Wait(() => ButtonOn(name) == null, "the room closed");
        }

        [Fact]
        public void SearchPopularJoinWithPasswordAndAliasThenLeave()
        {
            RegisterAndLogin(out _);
            using var peer = Peer.Register(NewName());
            var name = JoinPeerRoom(peer, out _, alias: true, password: "pw");
            Wait(() => Find<Label>(l => l.Text.StartsWith("You are known in this Room as Anon")) != null, "the alias");

            Click("Most Popular Rooms");
            Wait(() => Find<Label>(l => l.Text == "2 Members, 2 Online") != null, "the popular list");
            OpenRoom(name);
            UserDialogs.Confirms.Enqueue(true);
            Tap("i0_413.png");
            Click("Rooms");
            Wait(() => ButtonOn(name) == null, "the room left");
        }

        [Fact]
        public void RoomMessagesAndPicturesReachTheMembers()
        {
            RegisterAndLogin(out var me);
            using var peer = Peer.Register(NewName());
            var name = JoinPeerRoom(peer, out var id);
            OpenRoom(name);

            var chat = EntryOn("Say Something Here...");
            chat.Text = "hello room";
            chat.SendCompleted();
            ShowsLabel("hello room");
            peer.Expect(35, p => (string)p[2] == me && (string)p[3] == "hello room");
            peer.Send(35, id, "hello app");
            ShowsLabel("hello app");

            var picture = new byte[] { 9, 8, 7 };
            MediaPicker.Queued.Enqueue(PictureFile(picture));
            Tap("i0_155.png");
            peer.Expect(38, p => ((byte[])p[4]).SequenceEqual(picture));
            Assert.NotNull(Find<Image>(i => i.Source is FileImageSource f && f.File.EndsWith(".png") && i.HeightRequest == 200));
        }

        [Fact]
        public void OwnerKicksBansAndRemovesImages()
        {
            RegisterAndLogin(out var me);
            var name = "R" + NewName();
            CreateRoom(name);
            using var peer = Peer.Register(NewName());
            peer.Send(33);
            var id = (short)peer.Expect(33).Skip(1).Chunk(7).First(r => (string)r[1] == name)[0];
            peer.Send(36, id, 0, "");
            peer.Expect(36, p => (short)p[1] == 1);
            OpenRoom(name);

            peer.Send(38, id, "cat.png", new byte[] { 1, 1, 2 });
            Image image = null;
            Wait(() => (image = Find<Image>(i => i.Source is StreamImageSource)) != null, "the peer's picture");
            ((TapGestureRecognizer)image.GestureRecognizers[0]).Command.Execute(null);
            Click("Remove Image");
            peer.Expect(98);
            Wait(() => Find<Image>(i => i.Source is StreamImageSource) == null, "the picture removed");

            UserDialogs.Prompts.Enqueue(peer.Name);
            Tap("i0_401.png");
            Wait(() => App.navigation.CurrentPage is PageBan, "the ban page");
            Find<Editor>(e => true).Text = "be nice";
            Click("Kick from Room");
            peer.Expect(37, p => (short)p[2] == id);
            peer.Expect(99, p => (string)p[2] == "be nice");
            Assert.Equal(peer.Name, WaitAlert("Ban Succeeded").Split(' ')[0]);
            peer.Send(36, id, 0, "");
            peer.Expect(36, p => (short)p[1] == 1);

            UserDialogs.Prompts.Enqueue(peer.Name);
            Tap("i0_401.png");
            Click("Permanent Ban");
            peer.Expect(37, p => (short)p[2] == id);
            peer.Send(36, id, 0, "");
            peer.Expect(36, p => (short)p[1] == 0);
        }

        [Fact]
        public void EditedRoomNameReachesTheMembers()
        {
            RegisterAndLogin(out _);
            var name = "R" + NewName();
            CreateRoom(name);
            using var peer = Peer.Register(NewName());
            peer.Send(30, name);
            peer.Send(36, (short)peer.Expect(30)[1], 0, "");
            peer.Expect(32, p => (string)p[2] == name);

            Click("Rooms");
            Click("Edit Room");
            Wait(() => App.navigation.CurrentPage is PageRoomEdit, "the edit page");
            EntryOn("Room Name").Text = "";
            Click("Update Room");
            WaitAlert("Room Creation Failed");
            Wait(() => ButtonOn("Update Room").IsEnabled && ButtonOn("Cancel").IsEnabled, "the edit page usable again");
            Assert.Single(UserDialogs.Alerts);
            EntryOn("Room Name").Text = name + " renamed";
            Click("Update Room");
            peer.Expect(32, p => (string)p[2] == name + " renamed");
            Wait(() => App.navigation.CurrentPage is PageHomeTabbed && ButtonOn(name + " renamed") != null, "the new name in My Rooms");

            Click("Edit Room");
            Wait(() => App.navigation.CurrentPage is PageRoomEdit, "the edit page again");
            EntryOn("Room Name").Text = name + " again";
            Click("Update Room");
            App.navigation.PopAsync(); // back before the answer, which then finds the home page on top
            Wait(() => ButtonOn(name + " again") != null, "the name changed after going back");
        }
    }
}
