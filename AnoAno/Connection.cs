/*
 * Keeps one server connection alive on a background polling loop and turns each incoming binary
 * packet into changes to app state and pages. Reconnect opens a new TcpConnection, marks it
 * running, then polls it every ms milliseconds until the socket drops or an exception is thrown,
 * after which the UI is reset to a no-connection page. ConnectionReceivedData reads a leading
 * short code and dispatches on it, reading the remaining fields in a fixed order for each code.
 * Rooms and friends are cached by id and username so later packets can update or address them, and
 * page-specific results are delivered only while that page is on top of the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelneRix
{
    /// <summary>
    /// The socket and the running flag are static and shared by all threads, while the room and
    /// friend caches belong to the instance; the static Emit forwards through Global.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Replaced with a fresh TcpConnection on every Reconnect call, so the static helpers
        /// always reach the most recently opened connection; it stays null until the first
        /// reconnect task runs.
        /// </summary>
        static TcpConnection conn;
        public static Connection Global;

        /// <summary>
        /// Friends keyed by username, synced as a whole by code 42 and addressed by the recipient
        /// name in codes 43 to 46.
        /// </summary>
        Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
        /// <summary>
        /// Rooms keyed by the short room id from the packet; only rooms held here receive messages,
        /// edits and removals.
        /// </summary>
        Dictionary<int, Room> rooms = new Dictionary<int, Room>();

        /// <summary>
        /// Written by the reconnect task and read by IsConnected; cleared when the loop sees a
        /// dropped socket or catches an exception.
        /// </summary>
        static bool isRunning; // Server is currently running and other threads should keep going

        /// <summary>
        /// Pause in milliseconds between polls; with 100 the loop runs at most about ten passes a
        /// second, since the time Update takes adds to each pass.
        /// </summary>
        static int ms = 100;

        /// <summary>
        /// Constructing an instance starts a connection attempt at once; Reconnect is static, so
        /// this neither binds the connection to this instance nor sets Global.
        /// </summary>
        public Connection()
        {
            Reconnect();
        }

        /// <summary>
        /// Global must hold an instance before any caller emits, because the send goes through it.
        /// </summary>
        public static void Emit(byte[] data){
            Connection.Global.EmitData(data);
        }

        void EmitData(byte[] data){
            Connection.conn.Emit(data);
        }

        public static bool IsConnected()
        {
            return isRunning;
        }

        /// <summary>
        /// Both key helpers pass straight through to the current TcpConnection, so they need the
        /// reconnect task to have created it first.
        /// </summary>
        public static byte[] MostRecentKey()
        {
            return conn.MostRecentKey();
        }

        public static byte[] MostRecentKeyReversed()
        {
            return conn.MostRecentKeyReversed();
        }

        public static void Reconnect()
        {
            // The caller returns immediately; because the lambda is async, StartNew yields a task
            // that completes at the lambda's first await, not when the connection ends.
            Task reconnectTask = Task.Factory.StartNew(async () => 
            {
                Connection.conn = new TcpConnection();
                // A false result from Connect skips the polling loop and goes straight to the
                // no-connection page.
                if(await conn.Connect(App.HOST_IP, App.HOST_PORT))
                {
                    Connection.isRunning = true; // Exit other threads when the server is not running
                    // App is notified only after isRunning is true, so anything it starts sees
                    // IsConnected return true.
                    App.Connected();
                    try
                    {
                        while (Connection.isRunning) // Runs while the server is running
                        {
                            // An exception thrown by Update leaves the loop through the catch
                            // below.
                            Connection.conn.Update();
                            // Blocks this worker thread with Wait rather than awaiting, pacing
                            // each pass at ms.
                            Task.Delay(ms).Wait();
                            // A dropped socket is noticed at most one pass later and ends the loop
                            // normally, without Close being called here.
                            if (!Connection.conn.IsConnected())
                            {
                                Connection.isRunning = false;
                            }
                        };
                    }
                    catch (Exception)
                    {
                        Connection.isRunning = false; // A packet that could not be handled ends the connection
                        Connection.conn.Close();
                    }
                    // Both the normal and the exception exit reach this. Navigation must run on
                    // the UI thread, so it is queued there: pop to the root page, then push a
                    // PageNoConnection with its bar hidden.
                    Device.BeginInvokeOnMainThread(() => { // Occurs if the server is disconnected regularly
						App.navigation.PopToRootAsync();
						var page = new PageNoConnection();
						NavigationPage.SetHasNavigationBar(page, false);
						App.navigation.PushAsync(page);
                    });
                }
                else
                {
					// Same UI reset as after a dropped connection, but isRunning was never set to
					// true.
					Device.BeginInvokeOnMainThread(() => { // Occurs when the server cannot be connected to
						App.navigation.PopToRootAsync();
						var page = new PageNoConnection();
						NavigationPage.SetHasNavigationBar(page, false);
						App.navigation.PushAsync(page);
					});
				}
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Codes not handled below are ignored. Every field is read with an unboxing cast, so a
        /// field whose boxed type differs from the cast (for example an int where a short is
        /// expected) throws InvalidCastException, which this method does not catch. Page methods
        /// are called on whatever thread runs this method; only navigation is queued to the UI
        /// thread.
        /// </summary>
        public void ConnectionReceivedData(byte[] data, int length)
        {
            BinaryPacker unpacker = new BinaryPacker(data);
            short packetCode = 0;
            try
            {
                // Only a NullReferenceException while reading the code is caught; it shows an
                // alert and drops the packet.
                packetCode = (short)unpacker.unpackSingle();
            }
            catch (NullReferenceException)
            {
                App.dialog.Service().AlertAsync("Encountered an unreadable packet", "Network Issue", "OK");
                return;
            }

            // Codes 1 and 2 share one layout: a success flag, a name-or-message string, then five
            // profile fields. Both caches are emptied first, so each new session starts with no
            // rooms or friends.
            if (packetCode == 2 || packetCode == 1)
            {
                friends.Clear();
                rooms.Clear();
                short success = (short)unpacker.unpackSingle();

                String username = (String)unpacker.unpackSingle();
                // The profile fields are stored into App whether or not success is 1.
                App.GENDER = (String)unpacker.unpackSingle();
                App.BIRTHDATE = (String)unpacker.unpackSingle();
                App.EMAIL = (String)unpacker.unpackSingle();
                App.CITY = (String)unpacker.unpackSingle();
                App.COUNTRY = (String)unpacker.unpackSingle();

                // On failure the second field holds the error text shown below, and USERNAME keeps
                // its old value.
                if (success == 1)
                {
                    App.USERNAME = username;
                    Device.BeginInvokeOnMainThread(() => {
                        // Pops one page before pushing the tabbed home page, then stores that page
                        // as App.TabbedPage, which later room packets use for registration.
                        App.navigation.PopAsync(); // Remove login page
						PageHomeTabbed page = new PageHomeTabbed(); // Add homepage
						NavigationPage.SetHasNavigationBar(page, false);
						App.navigation.PushAsync(page);
						App.TabbedPage = page;
                    });
                }
                else
                {
                    App.dialog.Service().AlertAsync(username, "Account Issue", "OK");
                }
            }
            else if (packetCode == 4)
            {
                // Code 4 has no fields; it only pops the top page on the UI thread.
                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            }
            else if (packetCode == 29)
            {
                // The result is dropped unless the edit page is still the current page.
                short success = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                if (App.navigation.CurrentPage is PageRoomEdit editPage) // The user may have left the page
                    editPage.UpdateResult(success, message);
            }
            else if (packetCode == 31)
            {
                short status = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                if (App.navigation.CurrentPage is PageRoomCreate createPage) // The user may have left the page
                    createPage.CreationResult(status, message);
            }
            else if (packetCode == 32)
            {
                // Code 32 upserts one room. An existing entry is updated in place and then
                // refreshed. A new entry is cached but shown only if TabbedPage exists, so a room
                // that arrives before the home page is set is cached without being displayed.
                short roomID = (short)unpacker.unpackSingle();
                String name = (String)unpacker.unpackSingle();
                String description = (String)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                short access = (short)unpacker.unpackSingle();
                String alias = (String)unpacker.unpackSingle();
                short max = (short)unpacker.unpackSingle();
                short onlineCount = (short)unpacker.unpackSingle();

                if (rooms.ContainsKey(roomID))
                {
                    Room room = rooms[roomID];
                    room.SetName(name);
                    room.SetDescription(description);
                    room.SetMessage(message);
                    room.SetAccess(access);
                    room.SetAlias(alias);
                    room.SetUsers(max);
                    room.SetUsersOnline(onlineCount);
                    room.Update();
                }
                else
                {
                    // The constructor takes alias before access, the reverse of their order in the
                    // packet.
                    var room = new Room(roomID, name, description, message, alias, access, max, onlineCount);

                    rooms.Add(roomID, room);
                    if (App.TabbedPage != null)
                    {
                        App.TabbedPage.UserRoomRegister(room);
                    }
                }
            }
            else if (packetCode == 30 || packetCode == 33)
            {
                // Codes 30 and 33 replace the home page's room list with seven-field records read
                // until the packet ends; if another page is on top, the whole packet is ignored.
                // These records never enter the rooms cache.
                Page page = App.navigation.CurrentPage;
                if(page is PageHomeTabbed)
                {
                    PageHomeTabbed homePage = (PageHomeTabbed)page;
                    homePage.RoomClear();

                    while(!unpacker.EOF())
                    {
                        short roomID = (short)unpacker.unpackSingle();
                        String name = (String)unpacker.unpackSingle();
                        String description = (String)unpacker.unpackSingle();
                        short max = (short)unpacker.unpackSingle();
                        short onlinecount = (short)unpacker.unpackSingle();

                        String alias = (String)unpacker.unpackSingle();
                        short hasPassword = (short)unpacker.unpackSingle();

                        homePage.RoomAdd(roomID, name, description, max, onlinecount, alias, hasPassword);
                    }
                }
            }
            else if (packetCode == 34)
            {
                // Code 34 carries zero or more eight-field room records, each upserted like code
                // 32 but registered on the current home page. If the home page is not on top, the
                // cache is not touched at all.
                Page page = App.navigation.CurrentPage;
                if (page is PageHomeTabbed)
                {
                    PageHomeTabbed homePage = (PageHomeTabbed)page;
                    while (!unpacker.EOF())
                    {
                        short roomID = (short)unpacker.unpackSingle();
                        String name = (String)unpacker.unpackSingle();
                        String description = (String)unpacker.unpackSingle();
                        String message = (String)unpacker.unpackSingle();
                        short access = (short)unpacker.unpackSingle();
                        String alias = (String)unpacker.unpackSingle();
                        short users = (short)unpacker.unpackSingle();
                        short currentCount = (short)unpacker.unpackSingle();

                        if (rooms.ContainsKey(roomID))
                        {
                            Room room = rooms[roomID];
                            room.SetName(name);
                            room.SetDescription(description);
                            room.SetMessage(message);
                            room.SetAccess(access);
                            room.SetAlias(alias);
                            room.SetUsers(users);
                            room.SetUsersOnline(currentCount);
                            room.Update();
                        }
                        else
                        {
                            var room = new Room(roomID, name, description, message, alias, access, users, currentCount);

                            rooms.Add(roomID, room);
                            homePage.UserRoomRegister(room);
                        }
                    }
                }
            }
            else if (packetCode == 35)
            {
                short roomID = (short)unpacker.unpackSingle();
                String sender = (String)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                String attachment = (String)unpacker.unpackSingle();
                // The timestamp is a ushort (0 to 65535); code 98 uses the same value to find a
                // message to delete.
                ushort timestamp = (ushort)unpacker.unpackSingle();

                // Messages for rooms that are not cached are dropped.
                if (rooms.ContainsKey(roomID))
                {
                    Room room = rooms[roomID];
                    room.ConversationReceived(sender, message, attachment, timestamp);
                }
            }
            else if (packetCode == 36)
            {
                short success = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                if (success == 1)
                {
                    // A successful join triggers a refresh through App rather than adding a room
                    // here; the message is shown only on failure.
                    App.GetMostPopularRooms();
                }
                else
                {
                    App.dialog.Service().AlertAsync(message, "Joining Room Failed", "OK");
                }
            }
            else if (packetCode == 37)
            {
                short result = (short)unpacker.unpackSingle();
                short roomID = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();

                // The room is removed whenever it is cached, whatever result holds; the tabbed
                // page is notified only if it exists.
                if (rooms.ContainsKey(roomID))
                {
                    Room room = rooms[roomID];
                    rooms.Remove(roomID);
                    if (App.TabbedPage != null)
                        App.TabbedPage.RoomRemoved(room);
                }
            }
            else if (packetCode == 38)
            {
                short roomID = (short)unpacker.unpackSingle();
                String sender = (String)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                // Code 38 is the image form of 35: the fourth field is a byte array rather than a
                // string, and an extra string follows the timestamp.
                byte[] image = (byte[])unpacker.unpackSingle();
                ushort timestamp = (ushort)unpacker.unpackSingle();
                String aes = (String)unpacker.unpackSingle();

                if (rooms.ContainsKey(roomID))
                {
                    Room room = rooms[roomID];
                    room.ConversationReceived(sender, message, image, timestamp);
                }
            }
            else if (packetCode == 39)
            {
                short resultType = (short)unpacker.unpackSingle();
                short resultAccept = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();

                // Only resultType 0 counts as a failure; any other value shows success and treats
                // message as the banned name.
                if (resultType == 0)
                {
                    App.dialog.Service().AlertAsync(message, "Ban Failed", "OK");
                }
                else
                {
                    App.dialog.Service().AlertAsync(message + " has been banned from the Room.", "Ban Succeeded", "OK");
                }
            }
            else if (packetCode == 40)
            {
                short success = (short)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                // The alert is shown whatever success holds.
                App.dialog.Service().AlertAsync(message, "Friend Request Issue", "OK");
            }
            else if (packetCode == 41)
            {
                String requestFriend = (String)unpacker.unpackSingle();
                Page page = App.navigation.CurrentPage;
                if (page is PageHomeTabbed)
                {
                    PageHomeTabbed homePage = (PageHomeTabbed)page;
                    // A request name is added only while the home page is on top; otherwise it is
                    // not kept anywhere.
                    homePage.RequestAdd(requestFriend);
                }
            }
            else if (packetCode == 42)
            {
                // Code 42 is a full friend list. Every cached friend is reset, six-string records
                // are upserted until the packet ends, and any friend whose WasUpdated then returns
                // false has Remove called. Such entries stay in the dictionary here, and the whole
                // dictionary is passed to the home page if it is on top.
                short success = (short)unpacker.unpackSingle();
                foreach (KeyValuePair<String, Friend> friend in friends)
                {
                    friend.Value.ResetUpdated();
                }

                while (!unpacker.EOF())
                {
                    String username = (String)unpacker.unpackSingle();

                    String status = (String)unpacker.unpackSingle();
                    String gender = (String)unpacker.unpackSingle();
                    String birthyear = (String)unpacker.unpackSingle();
                    String country = (String)unpacker.unpackSingle();
                    String city = (String)unpacker.unpackSingle();

                    if (friends.ContainsKey(username))
                    {
                        Friend friend = friends[username];
                        friend.SetStatus(status);
                        friend.SetGender(gender);
                        friend.SetBirthyear(birthyear);
                        friend.SetCountry(country);
                        friend.SetCity(city);
                    }
                    else
                    {
                        var friend = new Friend(username, status, gender, birthyear, country, city);
                        friends.Add(username, friend);
                    }
                }
                foreach (KeyValuePair<String, Friend> friend in friends)
                {
                    if (!friend.Value.WasUpdated())
                        friend.Value.Remove();
                }

                Page page = App.navigation.CurrentPage;
                if (page is PageHomeTabbed)
                {
                    PageHomeTabbed homePage = (PageHomeTabbed)page;
                    homePage.FriendsUpdate(friends);
                }
            }
            else if (packetCode == 43)
            {
                String recipient = (String)unpacker.unpackSingle();
                String sender = (String)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();

                // Direct messages are routed by the recipient field, not the sender, and are
                // dropped if that name is not cached.
                if(friends.ContainsKey(recipient))
                {
                    Friend friend = friends[recipient];
					friend.ConversationReceived(recipient, sender, message);
                }
            }
            else if (packetCode == 44)
            {
                String recipient = (String)unpacker.unpackSingle();
                // Updates the status of the recipient's conversation entry that carries this
                // timestamp.
                ushort timestamp = (ushort)unpacker.unpackSingle();
                short status = (short)unpacker.unpackSingle();

                if (friends.ContainsKey(recipient))
                {
                    Friend friend = friends[recipient];

                    friend.ConversationUpdate(recipient, timestamp, status);
                }
            }
            else if (packetCode == 45)
            {
                String username = (String)unpacker.unpackSingle();
                String status = (String)unpacker.unpackSingle();
                String gender = (String)unpacker.unpackSingle();
                String birthyear = (String)unpacker.unpackSingle();
                String country = (String)unpacker.unpackSingle();
                String city = (String)unpacker.unpackSingle();
             
                // Unlike code 42, an unknown username is ignored rather than added, and Update is
                // called after the setters.
                if(friends.ContainsKey(username))
                {
                    Friend friend = friends[username];
                    friend.SetGender(gender);
                    friend.SetBirthyear(birthyear);
                    friend.SetCountry(country);
                    friend.SetCity(city);
                    friend.SetStatus(status);
                    friend.Update();
                }
            }
            else if (packetCode == 46)
            {
                String recipient = (String)unpacker.unpackSingle();
                String sender = (String)unpacker.unpackSingle();
                // Image form of code 43, routed the same way by recipient.
                byte[] image  = (byte[])unpacker.unpackSingle();
                String aes = (String)unpacker.unpackSingle();


                if (friends.ContainsKey(recipient))
                {
                    Friend friend = friends[recipient];

                    friend.ConversationReceived(recipient, sender, image);
                }
            }
            else if (packetCode == 98)
            {
                // Deletes the room message with the matching timestamp; packets for unknown rooms
                // are ignored.
                short roomID = (short)unpacker.unpackSingle();
                ushort timestamp = (ushort)unpacker.unpackSingle();
                if (rooms.ContainsKey(roomID))
                {
                    Room room = rooms[roomID];
                    room.RemoveMessageWithTimestamp(timestamp);
                }
            }
            else if (packetCode == 99)
            {
                // A general notice where the server supplies both the alert title and its text.
                String title = (String)unpacker.unpackSingle();
                String message = (String)unpacker.unpackSingle();
                App.dialog.Service().AlertAsync(message, title, "OK");
            }
        }
    }
}
