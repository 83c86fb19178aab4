using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Acr.UserDialogs;
using TelneRix;
using Xunit;

namespace AnoAno.Tests
{
    public class RuleTests : AppTest
    {
        [Fact]
        public void PackerFramesAndEncryptsEachTypeForTheServer()
        {
            var packer = new BinaryPacker();
            var big = new string('x', 10000);
            packer.packInt(-2);
            packer.packUInt(65000);
            packer.packString("héllo");
            packer.packBytes(new byte[] { 0, 255, 3 });
            packer.packString(big);
            var data = packer.getData();

            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }, data.Skip(data.Length - 4));
            var plain = TcpConnection.decrypt(Connection.MostRecentKeyReversed(), data);
            Assert.Equal(data.Length, BitConverter.ToInt32(plain, 0));
            Assert.Equal(packer.Timestamp(), BitConverter.ToInt32(plain, 4));
            var unpacker = new BinaryPacker(plain);
            Assert.Equal((ushort)65534, unpacker.unpackSingle());
            Assert.Equal((ushort)65000, unpacker.unpackSingle());
            Assert.Equal("héllo", unpacker.unpackSingle());
            Assert.Equal(new byte[] { 0, 255, 3 }, unpacker.unpackSingle());
            Assert.Equal(big, unpacker.unpackSingle());
        }

        [Fact]
        public void UnpackerReadsEachType()
        {
            var data = new List<byte>(new byte[8]);
            void Item(byte type, params byte[] value) { data.Add(type); data.AddRange(value); }
            Item(0x02, BitConverter.GetBytes(-2));
            Item(0x03, BitConverter.GetBytes(65535));
            Item(0x04);
            Item(0x05, BitConverter.GetBytes(1.5f));
            Item(0x0A, BitConverter.GetBytes(2).Concat(new byte[] { 7, 8 }).ToArray());
            Item(0x01, BitConverter.GetBytes(2).Concat(Encoding.UTF8.GetBytes("ok")).ToArray());
            Item(0x09);

            var unpacker = new BinaryPacker(data.ToArray());
            Assert.Equal((short)-2, unpacker.unpackSingle());
            Assert.Equal((ushort)65535, unpacker.unpackSingle());
            Assert.Null(unpacker.unpackSingle());
            Assert.Equal(1.5f, unpacker.unpackSingle());
            Assert.Equal(new byte[] { 7, 8 }, unpacker.unpackSingle());
            Assert.Equal("ok", unpacker.unpackSingle());
            Assert.False(unpacker.EOF());
            Assert.Null(unpacker.unpackSingle());
            Assert.True(unpacker.EOF());
            Assert.Null(unpacker.unpackSingle());
        }

        static (TcpConnection, NetworkStream) Connect(TcpListener listener)
        {
            var connection = new TcpConnection();
            Assert.True(connection.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port).Result);
            return (connection, listener.AcceptTcpClient().GetStream());
        }

        static byte[] Alert(byte[] key, string title)
        {
            var payload = new List<byte>(new byte[8]) { 0x02 };
            payload.AddRange(BitConverter.GetBytes(99));
            foreach (var text in new[] { title, "from the server" }) {
                payload.Add(0x01);
                payload.AddRange(BitConverter.GetBytes(Encoding.UTF8.GetByteCount(text)));
                payload.AddRange(Encoding.UTF8.GetBytes(text));
            }
            return TcpConnection.encrypt(key, payload.ToArray()).Concat(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }).ToArray();
        }

        [Fact]
        public void ConnectionKeepsTheKeyAndFramesPacketsSplitOrJoined()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var (connection, server) = Connect(listener);
            var key = Enumerable.Range(1, 32).Select(i => (byte)(i * 3)).ToArray();
            server.Write(key);
            connection.Update();
            Assert.Equal(key, connection.MostRecentKey());
            Assert.Equal(key.Reverse(), connection.MostRecentKeyReversed());

            var split = Alert(key, "Split");
            server.Write(split, 0, 12);
            connection.Update();
            Assert.DoesNotContain(UserDialogs.Alerts, a => a.Title == "Split");
            server.Write(split, 12, split.Length - 12);
            connection.Update();
            WaitAlert("Split");

            server.Write(Alert(key, "First").Concat(Alert(key, "Second")).ToArray());
            connection.Update();
            WaitAlert("First");
            WaitAlert("Second");

            server.Close();
            connection.Update();
            Assert.False(connection.IsConnected());

            var (other, otherServer) = Connect(listener);
            otherServer.Write(key, 0, 20);
            other.Update();
            otherServer.Write(key.Skip(20).Concat(Alert(key, "After a split key")).ToArray());
            other.Update();
            Assert.Equal(key, other.MostRecentKey());
            WaitAlert("After a split key");
            listener.Stop();
        }
    }
}
