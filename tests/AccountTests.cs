using System.Linq;
using System.Threading;
using Plugin.Messaging;
using TelneRix;
using Xamarin.Forms;
using Xunit;

namespace AnoAno.Tests
{
    public class AccountTests : AppTest
    {
        [Fact]
        public void StartShowsLoginEnabledOnceConnectedWithTheSavedAccount()
        {
            Assert.True(OnLoginPage);
            Assert.True(ButtonOn("Login").IsEnabled);
            Assert.True(ButtonOn("Create Account").IsEnabled);
            Assert.Equal("saved-user", UsernameAtStart);
        }

        [Fact]
        public void LoginReachesHomeAndRefusesWrongOrShortCredentials()
        {
            var name = NewName();
            using (Peer.Register(name)) { }

            EntryOn("Username").Text = name;
            EntryOn("Password").Text = "wrong!";
            Click("Login");
            Assert.Contains("not correct", WaitAlert("Account Issue"));

            EntryOn("Password").Text = "ab";
            Click("Login");
            WaitAlert("Password Too Short");
            EntryOn("Username").Text = "ab";
            EntryOn("Password").Text = "secret";
            Click("Login");
            WaitAlert("Username Too Short");

            Login(name, "secret");
            Assert.Equal(name, App.USERNAME);
            Assert.Equal("Perth", App.CITY);
            Assert.Equal(name, App.GetUserSetting("account"));
        }

        [Fact]
        public void RegisterCreatesTheAccountAndRefusesMismatchesAndShortValues()
        {
            Click("Create Account");
            Wait(() => App.navigation.CurrentPage is PageRegister, "the registration page");
            var name = NewName();
            EntryOn("Username").Text = name;
            EntryOn("Email").Text = "a@example.org";
            EntryOn("Email (Again)").Text = "b@example.org";
            EntryOn("Password").Text = "secret";
            EntryOn("Password (Again)").Text = "secret";
            EntryOn("City").Text = "Hobart";
            Find<Picker>(p => true).SelectedIndex = 30;

            Click("Create Account");
            WaitAlert("Email Mismatch");
            EntryOn("Email (Again)").Text = "a@example.org";
            EntryOn("Password (Again)").Text = "other";
            Click("Create Account");
            WaitAlert("Password Mismatch");
            EntryOn("Password").Text = EntryOn("Password (Again)").Text = "abc";
            Click("Create Account");
            WaitAlert("Password too short");
            EntryOn("Password").Text = EntryOn("Password (Again)").Text = "secret";
            EntryOn("Username").Text = "a";
            Click("Create Account");
            WaitAlert("Username too short");
            Assert.IsType<PageRegister>(App.navigation.CurrentPage);

            EntryOn("Username").Text = name;
            Click("Create Account");
            Wait(() => App.navigation.CurrentPage is PageHomeTabbed, "the home page after registering");
            Assert.Equal("Hobart", App.CITY);
            Assert.Equal((System.DateTime.Now.Year - 30).ToString(), App.BIRTHDATE);
        }

        [Fact]
        public void LostConnectionShowsPageNoConnectionAndReconnects()
        {
            Server.Stop();
            Wait(() => App.navigation.CurrentPage is PageNoConnection, "the no-connection page");
            Server.Start();
            Click("Try Reconnect");
            Wait(() => Connection.IsConnected(), "the connection back");
            Click("Try Reconnect");
            Wait(() => OnLoginPage, "the login page");
            RegisterAndLogin(out _);
        }

        [Fact]
        public void AccountDetailsAreKeptByTheServer()
        {
            var home = RegisterAndLogin(out var name);
            Click("Change Account Details");
            Wait(() => App.navigation.CurrentPage is PageUpdateDetail, "the details page");
            EntryOn("Email").Text = "new@example.org";
            Click("Update Details");
            WaitAlert("Email Mismatch");

            EntryOn("Email (Again)").Text = "new@example.org";
            EntryOn("City").Text = "Darwin";
            Click("Update Details");
            Wait(() => App.navigation.CurrentPage == home, "the home page again");
            Click("Log Out");
            Login(name, "secret");
            Assert.Equal("Darwin", App.CITY);
            Assert.Equal("new@example.org", App.EMAIL);
        }

        [Fact]
        public void ChangePasswordLogsInWithTheNewOne()
        {
            var home = RegisterAndLogin(out var name);
            Click("Change Password");
            Wait(() => App.navigation.CurrentPage is PagePassword, "the password page");
            EntryOn("Old Password").Text = "secret";
            EntryOn("New Password").Text = "better";
            EntryOn("New Password (Again)").Text = "butter";
            Click("Change Password");
            WaitAlert("Password Mismatch");

            EntryOn("New Password (Again)").Text = "better";
            Click("Change Password");
            Wait(() => App.navigation.CurrentPage == home, "the page to close");
            Click("Log Out");
            Login(name, "better");
        }

        [Fact]
        public void TellAFriendBySmsAndEmailNamesTheUser()
        {
            RegisterAndLogin(out var name);
            Click("Tell a Friend (SMS)");
            Click("Tell a Friend (Email)");
            Assert.Contains(MessagingPlugin.Sent, m => m.StartsWith("sms") && m.Contains("My username is " + name));
            Assert.Contains(MessagingPlugin.Sent, m => m.StartsWith("email") && m.Contains("My username is " + name));
        }

        [Fact]
        public void LogOutReturnsToTheLoginPage()
        {
            RegisterAndLogin(out _);
            Click("Log Out");
            Wait(() => OnLoginPage, "the login page");
        }
    }
}
