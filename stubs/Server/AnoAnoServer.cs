// A working replacement for the Ano Ano chat server, which can't be had here. It speaks the app's binary
// protocol (shared/PROTOCOL.md) on 127.0.0.1, keeps accounts, friends and rooms in memory, and answers each
// request from what it was sent and what it holds. Start it with `dotnet run --project stubs/Server [port]`
// (default 8091), or in-process with new AnoAnoServer(port).Start() and Stop().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace AnoAno.Server
{
    public class AnoAnoServer
    {
        class Account
        {
            public string Name, Password, Gender, BirthYear, Email, City, Country;
            public HashSet<string> Friends = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public List<string> Requests = new List<string>(); // who asked to be this account's friend
            public Client Online;
        }

        class ChatRoom
        {
            public int Id;
            public string Name, Description, Message, Tags, Password, Owner;
            public Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // member -> alias, "" for none
            public HashSet<string> Banned = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            public HashSet<string> BannedAddresses = new HashSet<string>();
        }

        class Client
        {
            public TcpClient Tcp;
            public Stream Stream;
            public byte[] Key;
            public string Address;
            public Account User;
        }

        readonly object gate = new object();
        readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<int, ChatRoom> rooms = new Dictionary<int, ChatRoom>();
        readonly List<Client> clients = new List<Client>();
        TcpListener listener;
        int nextRoomId = 1;

        public AnoAnoServer(int port)
        {
            Port = port;
        }

        // Port 0 takes a free port at the first start; a restart keeps it.
        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            var server = new AnoAnoServer(args.Length > 0 ? int.Parse(args[0]) : 8091);
            server.Start();
            Console.WriteLine("Ano Ano server replacement listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, Port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var accepting = listener;
            new Thread(() => {
                try {
                    while (true) {
                        var tcp = accepting.AcceptTcpClient();
                        new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                    }
                } catch (SocketException) { } catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        // Stopping drops every connection.
        public void Stop()
        {
            listener.Stop();
            lock (gate) {
                foreach (var client in clients.ToList())
                    client.Tcp.Close();
                clients.Clear();
            }
        }

        void Serve(TcpClient tcp)
        {
            // The key goes alone, first. The app cuts its stream at the first FF FF FF FF, so the key's bytes are
            // kept within 1-127: then no ASCII byte, zero or 0xFF encrypts to 0xFF, nor does a packet's last byte,
            // which is text or the high byte of a number.
            var key = RandomNumberGenerator.GetBytes(32).Select(b => (byte)(1 + b % 127)).ToArray();
            var client = new Client { Tcp = tcp, Stream = tcp.GetStream(), Key = key, Address = ((IPEndPoint)tcp.Client.RemoteEndPoint).Address.ToString() };
            lock (gate) clients.Add(client);
            try {
                client.Stream.Write(key, 0, key.Length);
                var reversed = key.Reverse().ToArray();
                while (true) {
                    var head = ReadExactly(client.Stream, 4);
                    if (head == null) break;
                    int length = BitConverter.ToInt32(Xor(head, reversed), 0);
                    if (length < 12) break;
                    var rest = ReadExactly(client.Stream, length - 4);
                    if (rest == null) break;
                    var packet = Xor(head.Concat(rest).ToArray(), reversed);
                    var fields = Unpack(packet, 8, length - 4);
                    lock (gate) Handle(client, BitConverter.ToInt32(packet, 4), fields);
                }
            } catch (IOException) { } catch (ObjectDisposedException) { } catch (SocketException) { }
            lock (gate) {
                clients.Remove(client);
                Logout(client);
            }
            tcp.Close();
        }

        static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
                if ((n = stream.Read(buffer, read, count - read)) == 0)
                    return null;
            return buffer;
        }

        static byte[] Xor(byte[] data, byte[] key)
        {
            var output = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                output[i] = (byte)(data[i] ^ key[i % key.Length]);
            return output;
        }

        // The app packs strings (0x01), numbers (0x03, an Int32) and bytes (0x0A).
        static List<object> Unpack(byte[] data, int cursor, int end)
        {
            var fields = new List<object>();
            while (cursor < end) {
                byte type = data[cursor++];
                int value = BitConverter.ToInt32(data, cursor);
                cursor += 4;
                if (type == 0x01) fields.Add(Encoding.UTF8.GetString(data, cursor, value));
                else if (type == 0x0A) fields.Add(data.Skip(cursor).Take(value).ToArray());
                else { fields.Add(value); continue; }
                cursor += value;
            }
            return fields;
        }

        // Codes and short fields go as 0x02, timestamps as 0x03: the app unboxes them with (short) and (ushort).
        static void Send(Client client, params object[] items)
        {
            var payload = new MemoryStream();
            payload.Write(new byte[8], 0, 8);
            foreach (var item in items) {
                byte[] bytes = item as byte[] ?? (item is string s ? Encoding.UTF8.GetBytes(s) : null);
                payload.WriteByte(item is short ? (byte)0x02 : item is ushort ? (byte)0x03 : item is string ? (byte)0x01 : (byte)0x0A);
                payload.Write(BitConverter.GetBytes(bytes != null ? bytes.Length : Convert.ToInt32(item)), 0, 4);
                if (bytes != null) payload.Write(bytes, 0, bytes.Length);
            }
            var packet = Xor(payload.ToArray(), client.Key).Concat(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF }).ToArray();
            try {
                lock (client) client.Stream.Write(packet, 0, packet.Length);
            } catch (IOException) { } catch (ObjectDisposedException) { }
        }

        static void Alert(Client client, string title, string message) => Send(client, (short)99, title, message);

        void SendTo(string username, params object[] items)
        {
            if (accounts.TryGetValue(username, out var account) && account.Online != null)
                Send(account.Online, items);
        }

        static string Status(Account account) => account.Online != null ? "Online" : "Offline";

        void SendFriends(Account account)
        {
            var items = new List<object> { (short)42, (short)1 };
            foreach (var friend in account.Friends.Select(n => accounts[n]))
                items.AddRange(new object[] { friend.Name, Status(friend), friend.Gender, friend.BirthYear, friend.Country, friend.City });
            if (account.Online != null) Send(account.Online, items.ToArray());
        }

        void NotifyFriends(Account account)
        {
            foreach (var friend in account.Friends)
                SendTo(friend, (short)45, account.Name, Status(account), account.Gender, account.BirthYear, account.Country, account.City);
        }

        // What the lists send as a member's alias: the generated alias, else the username; "" for no member.
        string AliasOf(ChatRoom room, string username) =>
            username != null && room.Aliases.TryGetValue(username, out var alias) ? (alias == string.Empty ? accounts[username].Name : alias) : string.Empty;

        short Access(ChatRoom room, string username) => (short)(room.Owner.Equals(username, StringComparison.OrdinalIgnoreCase) ? 100 : 1);

        short OnlineCount(ChatRoom room) => (short)room.Aliases.Keys.Count(n => accounts[n].Online != null);

        object[] RoomItem(ChatRoom room, string username) => new object[] {
            (short)room.Id, room.Name, room.Description, room.Message, Access(room, username), AliasOf(room, username), (short)room.Aliases.Count, OnlineCount(room) };

        void SendRoom(ChatRoom room, string username) => SendTo(username, new object[] { (short)32 }.Concat(RoomItem(room, username)).ToArray());

        void SendRoomList(Client client, short code, IEnumerable<ChatRoom> list)
        {
            var items = new List<object> { code };
            foreach (var room in list)
                items.AddRange(new object[] { (short)room.Id, room.Name, room.Description, OnlineCount(room), (short)room.Aliases.Count,
                    AliasOf(room, client.User.Name), (short)(room.Password == string.Empty ? 0 : 1) });
            Send(client, items.ToArray());
        }

        void Login(Client client, Account account, short code)
        {
            Logout(client);
            if (account.Online != null && account.Online != client) account.Online.User = null;
            client.User = account;
            account.Online = client;
            Send(client, code, (short)1, account.Name, account.Gender, account.BirthYear, account.Email, account.City, account.Country);
            SendFriends(account);
            var items = new List<object> { (short)34 };
            foreach (var room in rooms.Values.Where(r => r.Aliases.ContainsKey(account.Name)))
                items.AddRange(RoomItem(room, account.Name));
            Send(client, items.ToArray());
            foreach (var requester in account.Requests)
                Send(client, (short)41, requester);
            NotifyFriends(account);
        }

        void Logout(Client client)
        {
            var account = client.User;
            client.User = null;
            if (account == null || account.Online != client) return;
            account.Online = null;
            NotifyFriends(account);
        }

        void Handle(Client client, int timestamp, List<object> f)
        {
            int code = f.Count > 0 && f[0] is int c ? c : -1;
            string S(int i) => i < f.Count ? f[i] as string ?? string.Empty : string.Empty;
            int N(int i) => i < f.Count && f[i] is int n ? n : 0;

            if (code == 1 || code == 2) {
                string failure = null;
                accounts.TryGetValue(S(1), out var account);
                if (code == 1 && (account == null || account.Password != S(2)))
                    failure = "The username or password is not correct.";
                else if (code == 2 && S(1).Trim() == string.Empty)
                    failure = "Please choose a username.";
                else if (code == 2 && account != null)
                    failure = "The username " + S(1) + " is already taken.";
                else if (code == 2)
                    accounts[S(1)] = account = new Account { Name = S(1), Password = S(2), Gender = S(3), BirthYear = S(4), Email = S(5), City = S(6), Country = S(7) };

                if (failure != null)
                    Send(client, (short)code, (short)0, failure, "", "", "", "", "");
                else
                    Login(client, account, (short)code);
                return;
            }

            var user = client.User;
            if (user == null) {
                Alert(client, "Not Logged In", "Please log in first.");
                return;
            }

            ChatRoom room = null;
            if (new[] { 29, 35, 36, 37, 38, 39, 98 }.Contains(code)) {
                if (!rooms.TryGetValue(N(1), out room)) {
                    Alert(client, "Room Issue", "There is no such Room.");
                    return;
                }
                if (code != 36 && !room.Aliases.ContainsKey(user.Name)) {
                    Alert(client, "Room Issue", "You are not a member of this Room.");
                    return;
                }
            }

            switch (code) {
                case 3:
                    user.Gender = S(1); user.BirthYear = S(2); user.Email = S(3); user.City = S(4); user.Country = S(5);
                    NotifyFriends(user);
                    break;
                case 4:
                    if (user.Password != S(1)) {
                        Alert(client, "Password Change Failed", "The current password is not correct.");
                    } else {
                        user.Password = S(2);
                        Send(client, (short)4);
                    }
                    break;
                case 29:
                    if (Access(room, user.Name) != 100)
                        Send(client, (short)29, (short)0, "Only the owner can edit this Room.");
                    else if (S(2).Trim() == string.Empty || rooms.Values.Any(r => r != room && r.Name.Equals(S(2), StringComparison.OrdinalIgnoreCase)))
                        Send(client, (short)29, (short)0, "The Room name is empty or already taken.");
                    else {
                        room.Name = S(2); room.Description = S(3); room.Message = S(4); room.Tags = S(5); room.Password = S(6);
                        Send(client, (short)29, (short)1, "The Room was updated.");
                        foreach (var member in room.Aliases.Keys)
                            SendRoom(room, member);
                    }
                    break;
                case 30:
                    SendRoomList(client, 30, rooms.Values.Where(r => (r.Tags + " " + r.Name).IndexOf(S(1), StringComparison.OrdinalIgnoreCase) >= 0));
                    break;
                case 31:
                    if (S(1).Trim() == string.Empty || rooms.Values.Any(r => r.Name.Equals(S(1), StringComparison.OrdinalIgnoreCase))) {
                        Send(client, (short)31, (short)0, "The Room name is empty or already taken.");
                    } else {
                        room = new ChatRoom { Id = nextRoomId++, Name = S(1), Description = S(2), Message = S(3), Tags = S(4), Password = S(5), Owner = user.Name };
                        room.Aliases[user.Name] = string.Empty;
                        rooms[room.Id] = room;
                        Send(client, (short)31, (short)1, "The Room was created.");
                        SendRoom(room, user.Name);
                    }
                    break;
                case 33:
                    SendRoomList(client, 33, rooms.Values.OrderByDescending(r => r.Aliases.Count).ThenBy(r => r.Id).Take(20));
                    break;
                case 35:
                    foreach (var member in room.Aliases.Keys)
                        SendTo(member, (short)35, (short)room.Id, AliasOf(room, user.Name), S(2), "", (ushort)timestamp);
                    break;
                case 36:
                    if (room.Banned.Contains(user.Name) || room.BannedAddresses.Contains(client.Address))
                        Send(client, (short)36, (short)0, "You are banned from this Room.");
                    else if (room.Password != S(3))
                        Send(client, (short)36, (short)0, "The Room password is not correct.");
                    else if (room.Aliases.ContainsKey(user.Name))
                        Send(client, (short)36, (short)0, "You are already in this Room.");
                    else {
                        room.Aliases[user.Name] = N(2) == 1 ? "Anon" + RandomNumberGenerator.GetInt32(1000, 10000) : string.Empty;
                        Send(client, (short)36, (short)1, "You joined the Room.");
                        SendRoom(room, user.Name);
                    }
                    break;
                case 37:
                    if (Access(room, user.Name) == 100) {
                        foreach (var member in room.Aliases.Keys)
                            SendTo(member, (short)37, (short)1, (short)room.Id, "The Room was closed by its owner.");
                        rooms.Remove(room.Id);
                    } else {
                        room.Aliases.Remove(user.Name);
                        Send(client, (short)37, (short)1, (short)room.Id, "You left the Room.");
                    }
                    break;
                case 38:
                    foreach (var member in room.Aliases.Keys.Where(n => !n.Equals(user.Name, StringComparison.OrdinalIgnoreCase)))
                        SendTo(member, (short)38, (short)room.Id, AliasOf(room, user.Name), Path.GetFileName(S(2)), f[3] as byte[] ?? new byte[0], (ushort)timestamp, "");
                    break;
                case 39:
                    if (Access(room, user.Name) <= 2)
                        Send(client, (short)39, (short)0, (short)0, "You may not ban members of this Room.");
                    else if (!room.Aliases.ContainsKey(S(3)) || Access(room, S(3)) == 100)
                        Send(client, (short)39, (short)0, (short)0, S(3) + " can not be banned from this Room.");
                    else {
                        var target = accounts[S(3)];
                        if (N(2) == 1 || N(2) == 2) room.Banned.Add(target.Name);
                        if (N(2) == 2 && target.Online != null) room.BannedAddresses.Add(target.Online.Address);
                        room.Aliases.Remove(target.Name);
                        SendTo(target.Name, (short)37, (short)1, (short)room.Id, S(4));
                        SendTo(target.Name, (short)99, "Removed from " + room.Name, S(4));
                        Send(client, (short)39, (short)1, (short)1, target.Name);
                    }
                    break;
                case 40: {
                    accounts.TryGetValue(S(1), out var target);
                    if (target == null)
                        Send(client, (short)40, (short)0, "There is no user called " + S(1) + ".");
                    else if (target == user)
                        Send(client, (short)40, (short)0, "You can not send a friend request to yourself.");
                    else if (user.Friends.Contains(target.Name))
                        Send(client, (short)40, (short)0, target.Name + " is already your friend.");
                    else {
                        if (!target.Requests.Contains(user.Name, StringComparer.OrdinalIgnoreCase)) {
                            target.Requests.Add(user.Name);
                            SendTo(target.Name, (short)41, user.Name);
                        }
                        Send(client, (short)40, (short)1, "Your friend request was sent to " + target.Name + ".");
                    }
                    break;
                }
                case 41: {
                    var requester = user.Requests.FirstOrDefault(n => n.Equals(S(2), StringComparison.OrdinalIgnoreCase));
                    if (requester == null) {
                        Alert(client, "Friend Request Issue", "There is no request from " + S(2) + ".");
                        break;
                    }
                    user.Requests.Remove(requester);
                    if (N(1) == 1 && accounts.TryGetValue(requester, out var other)) {
                        user.Friends.Add(other.Name);
                        other.Friends.Add(user.Name);
                        SendFriends(user);
                        SendFriends(other);
                    }
                    break;
                }
                case 43:
                case 46: {
                    if (!user.Friends.Contains(S(1)) || !accounts.TryGetValue(S(1), out var friend)) {
                        Alert(client, "Message Issue", S(1) + " is not your friend.");
                        break;
                    }
                    if (friend.Online == null)
                        break; // it stays undelivered (status 0)
                    if (code == 43)
                        Send(friend.Online, (short)43, user.Name, user.Name, S(2));
                    else
                        Send(friend.Online, (short)46, user.Name, user.Name, f[3] as byte[] ?? new byte[0], "");
                    Send(client, (short)44, friend.Name, (ushort)timestamp, (short)1);
                    break;
                }
                case 47:
                    if (accounts.TryGetValue(S(1), out var removed) && user.Friends.Remove(removed.Name)) {
                        removed.Friends.Remove(user.Name);
                        SendFriends(user);
                        SendFriends(removed);
                    }
                    break;
                case 98:
                    if (Access(room, user.Name) <= 2) {
                        Alert(client, "Room Issue", "You may not remove images in this Room.");
                        break;
                    }
                    foreach (var member in room.Aliases.Keys)
                        SendTo(member, (short)98, (short)room.Id, (ushort)N(2));
                    break;
                default:
                    Alert(client, "Unknown Request", "The server does not know the request " + code + ".");
                    break;
            }
        }
    }
}
