using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using TelneRix;
using Xunit;

namespace AnoAno.Tests
{
    public class OtherTests : AppTest
    {
        [Fact]
        public void ServerAlertAndUnreadablePacketShowAlerts()
        {
            RegisterAndLogin(out _);
            Click("Change Password");
            Wait(() => App.navigation.CurrentPage is PagePassword, "the password page");
            EntryOn("Old Password").Text = "not-it";
            EntryOn("New Password").Text = EntryOn("New Password (Again)").Text = "better";
            Click("Change Password");
            Assert.Contains("not correct", WaitAlert("Password Change Failed"));

            Connection.Global.ConnectionReceivedData(new byte[8], 8);
            WaitAlert("Network Issue");
        }

        [Fact]
        public void HttpRequestPostsAndHandsTheReplyToItsCallback()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Task.Run(() => {
                var context = listener.GetContext();
                var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var reply = new JObject { ["method"] = context.Request.HttpMethod, ["echo"] = body }.ToString();
                using (var writer = new StreamWriter(context.Response.OutputStream)) writer.Write(reply);
            });

            string method = null, echo = null, missing = "set";
            var done = new ManualResetEventSlim();
            HTTPConnection.request("http://127.0.0.1:" + port + "/api.php", "POST", "{\"user\":\"ana\"}", data => {
                var json = JObject.Parse(data);
                method = HTTPConnection.JString(json, "method");
                echo = HTTPConnection.JString(json, "echo");
                missing = HTTPConnection.JString(json, "nothing");
                done.Set();
            });
            Assert.True(done.Wait(10000));
            Assert.Equal("POST", method);
            Assert.Equal("{\"user\":\"ana\"}", echo);
            Assert.Null(missing);

            listener.Stop();
            string failed = "not called";
            done.Reset();
            HTTPConnection.request("http://127.0.0.1:" + port + "/api.php", "POST", "{}", data => { failed = data; done.Set(); });
            Assert.True(done.Wait(10000));
            Assert.Null(failed);
        }

        [Fact]
        public void ClaimStatusNamesEachStatus()
        {
            Assert.Equal("Waiting for Review", Utility.ClaimStatus("0"));
            Assert.Equal("In Review", Utility.ClaimStatus("1"));
            Assert.Equal("Approved", Utility.ClaimStatus("2"));
            Assert.Equal("Rejected", Utility.ClaimStatus("3"));
            Assert.Equal("Please Contact Contract Admin", Utility.ClaimStatus("9"));
        }

        [Fact]
        public void WorkClaimHomeLogoutClosesIt()
        {
            App.navigation.PushAsync(new WorkClaimHome("7"));
            Click("Logout");
            Wait(() => OnLoginPage, "the page closed");
        }
    }
}
