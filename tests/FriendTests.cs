using System.Linq;
using Acr.UserDialogs;
using Acr.XamForms.Mobile.Media;
using TelneRix;
using Xamarin.Forms;
using Xunit;

namespace AnoAno.Tests
{
    public class FriendTests : AppTest
    {
        [Fact]
        public void FriendRequestIsSentAndAnswered()
        {
            RegisterAndLogin(out var me);
            using var peer = Peer.Register(NewName());
            UserDialogs.Prompts.Enqueue(peer.Name);
            Click("Add a Friend");
            peer.Expect(41, p => (string)p[1] == me);
            Assert.Contains("sent", WaitAlert("Friend Request Issue"));

            peer.Send(40, me);
            UserDialogs.Confirms.Enqueue(true);
            Click(peer.Name);
            ShowsLabel(peer.Name);
            peer.Expect(42, p => p.Contains(me));

            UserDialogs.Prompts.Enqueue("nobody" + NewName());
            Click("Add a Friend");
            Wait(() => UserDialogs.Alerts.Any(a => a.Message.StartsWith("There is no user")), "the unknown user alert");
        }

        [Fact]
        public void PrivateConversationSendsReceivesAndCountsUnread()
        {
            var home = RegisterAndLogin(out var me);
            using var peer = Befriend(me);

            peer.Send(43, me, "hello from peer");
            Wait(() => ButtonOn("Conversations (1)") != null, "the unread count");
            Click(peer.Name + " (1)");
            ShowsLabel("hello from peer");

            var chat = EntryOn("Say Something Here...");
            chat.Text = "hi back";
            chat.SendCompleted();
            peer.Expect(43, p => (string)p[2] == me && (string)p[3] == "hi back");
            Wait(() => Find<Label>(l => l.Text == "hi back").TextColor.Equals(App.GlobalForegroundColor), "the message delivered");

            var picture = new byte[] { 1, 2, 3, 4, 5 };
            MediaPicker.Queued.Enqueue(PictureFile(picture));
            Tap("i0_155.png");
            peer.Expect(46, p => ((byte[])p[3]).SequenceEqual(picture));

            Click("Conversations (1)");
            Assert.NotNull(ButtonOn("Conversations"));
            peer.Dispose();
            ShowsLabel("Offline");
            Click(peer.Name);
            chat.Text = "still there?";
            chat.SendCompleted();
            Assert.NotEqual(App.GlobalForegroundColor, Find<Label>(l => l.Text == "still there?").TextColor);
        }

        [Fact]
        public void RemovedFriendLeavesTheList()
        {
            RegisterAndLogin(out var me);
            using var peer = Befriend(me);
            UserDialogs.Confirms.Enqueue(true);
            Click("Remove Friend");
            Wait(() => Find<Label>(l => l.Text == peer.Name) == null, "the friend gone");
            Wait(() => !peer.Latest(42).Contains(me), "the peer's list without the user");
        }
    }
}
