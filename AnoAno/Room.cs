using System;
using System.Collections.Generic;
using Acr.XamForms.Mobile.Media;
using Xamarin.Forms;

namespace TelneRix
{
    // A room the user belongs to (32, 34): its chat panel and its entry in My Rooms.
    public class Room
    {
        int Id;
        string Name;
        string Description;
        string EntryMessage;
        string Alias;
        short Access;
        short Users;
        short UsersOnline;
        int unread;
        List<Message> messages = new List<Message>();
        StackLayout panel;
        Label lblMessage;
        StackLayout roomButton;
        Button btnOpen;
        Label lblDescription;

        public Room(int id, string name, string description, string message, string alias, short access, short users, short online)
        {
            Id = id;
            Name = name;
            Description = description;
            EntryMessage = message;
            Alias = alias;
            Access = access;
            Users = users;
            UsersOnline = online;
        }

        public int GetId() { return Id; }
        public string GetName() { return Name; }
        public string GetDescription() { return Description; }
        public string GetMessage() { return EntryMessage; }
        public short GetAccess() { return Access; }
        public void SetName(string name) { Name = name; }
        public void SetDescription(string description) { Description = description; }
        public void SetMessage(string message) { EntryMessage = message; }
        public void SetAccess(short access) { Access = access; }
        public void SetAlias(string alias) { Alias = alias; }
        public void SetUsers(short users) { Users = users; }
        public void SetUsersOnline(short online) { UsersOnline = online; }

        string RoomTitle()
        {
            return unread == 0 ? Name : Name + " (" + unread + ")";
        }

        public void Update()
        {
            Device.BeginInvokeOnMainThread(() => {
                if (btnOpen != null) {
                    btnOpen.Text = RoomTitle();
                    lblDescription.Text = Description;
                }
                if (lblMessage != null)
                    lblMessage.Text = EntryMessage;
            });
        }

        public StackLayout GenerateUserInterface()
        {
            lblMessage = new Label { XAlign = TextAlignment.Start, Text = EntryMessage, TextColor = App.GlobalLogoColorLight, FontSize = 12, FontAttributes = FontAttributes.Bold };
            panel = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = App.GlobalBackgroundColor, Padding = new Thickness(5, 5, 5, 0), Children = { lblMessage } };
            lock (messages)
                foreach (Message message in messages)
                    panel.Children.Add(message.GenerateUserInterface());
            return panel;
        }

        public StackLayout GenerateRoomButton()
        {
            btnOpen = Utility.buttonCreate(RoomTitle());
            btnOpen.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnOpen.Clicked += (sender, e) => App.TabbedPage.DisplayPanel("R" + Id);
            lblDescription = new Label { XAlign = TextAlignment.Start, Text = Description, TextColor = App.GlobalForegroundColor, FontSize = 12 };
            roomButton = new StackLayout { Padding = new Thickness(0, 5, 0, 0), Children = { btnOpen, lblDescription } };

            if (Access == 100) {
                var btnEdit = Utility.buttonCreate("Edit Room");
                btnEdit.Clicked += (sender, e) => {
                    var page = new PageRoomEdit(this);
                    NavigationPage.SetHasNavigationBar(page, false);
                    Device.BeginInvokeOnMainThread(() => {
                        App.navigation.PushAsync(page);
                    });
                };
                roomButton.Children.Add(btnEdit);
            }
            return roomButton;
        }

        // The room was left or closed: its entry leaves My Rooms.
        public void SelfDestruct()
        {
            Device.BeginInvokeOnMainThread(() => {
                if (roomButton != null)
                    roomButton.IsVisible = false;
            });
        }

        public void UnreadMessagesWipe()
        {
            unread = 0;
            Update();
        }

        void AddMessage(Message message)
        {
            lock (messages)
                messages.Add(message);
            var ui = message.GenerateUserInterface();
            Device.BeginInvokeOnMainThread(() => {
                if (panel != null)
                    panel.Children.Add(ui);
            });
        }

        void Received(Message message)
        {
            if (!App.TabbedPage.IsThisTheActiveWindow(this)) {
                unread++;
                App.TabbedPage.IncrementUnreadButton("rooms", 1);
            }
            AddMessage(message);
            Update();
        }

        public void ConversationReceived(string sender, string message, string attachment, ushort timestamp)
        {
            Received(new Message(timestamp, 1, sender, message));
        }

        public void ConversationReceived(string sender, string message, byte[] image, ushort timestamp)
        {
            Received(new Message(timestamp, 1, sender, image));
        }

        public void ConversationPostPicture(ushort timestamp, IMediaFile file)
        {
            AddMessage(new Message(timestamp, 1, Alias, file));
        }

        public void RemoveMessageWithTimestamp(ushort timestamp)
        {
            Message message;
            lock (messages)
                message = messages.FindLast(m => m.GetTimestamp() == timestamp && m.GetFile() != null);
            if (message != null)
                message.RemoveImage();
        }
    }
}
