// Stand-in for rda.SocketsForPCL (Sockets.Plugin, not served here): TcpSocketClient handing on to
// System.Net.Sockets.TcpClient.
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Sockets.Plugin
{
    public class TcpSocketClient : IDisposable
    {
        readonly TcpClient client = new TcpClient();
        NetworkStream stream;

        public Stream ReadStream => stream;
        public Stream WriteStream => stream;

        public async Task ConnectAsync(string address, int port)
        {
            await client.ConnectAsync(address, port);
            stream = client.GetStream();
        }

        public Task DisconnectAsync()
        {
            client.Close();
            return Task.CompletedTask;
        }

        public void Dispose() => client.Dispose();
    }
}
