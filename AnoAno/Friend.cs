using System;
using System.Collections.Generic;
using Acr.XamForms.Mobile.Media;
using Xamarin.Forms;

namespace TelneRix
{
    // A friend as the server lists it (42, 45): its box on the Friends tab and the private conversation with it.
    public class Friend
    {
        string Username;
        string Status;
        string Gender;
        string Birthyear;
        string Country;
        string City;
        bool updated;
        int unread;
        List<Message> messages = new List<Message>();
        StackLayout box;
        Label lblStatus;
        Label lblDetails;
        StackLayout chat;
        Button btnConversation;

        public Friend(string username, string status, string gender, string birthyear, string country, string city)
        {
            Username = username;
            SetStatus(status);
            SetGender(gender);
            SetBirthyear(birthyear);
            SetCountry(country);
            SetCity(city);
        }

        public string GetUsername() { return Username; }
        public void SetStatus(string status) { Status = status; updated = true; }
        public void SetGender(string gender) { Gender = gender; updated = true; }
        public void SetBirthyear(string birthyear) { Birthyear = birthyear; updated = true; }
        public void SetCountry(string country) { Country = country; updated = true; }
        public void SetCity(string city) { City = city; updated = true; }
        public void ResetUpdated() { updated = false; }
        public bool WasUpdated() { return updated; }
        public int MessagesCount() { lock (messages) return messages.Count; }

        string Details()
        {
            return Gender + ", " + Birthyear + ", " + City + ", " + Country;
        }

        string ConversationTitle()
        {
            return unread == 0 ? Username : Username + " (" + unread + ")";
        }

        // The server no longer lists this friend: its box stays hidden until it is listed again.
        public void Remove()
        {
            Device.BeginInvokeOnMainThread(() => {
                if (box != null)
                    box.IsVisible = false;
            });
        }

        public void Update()
        {
            Device.BeginInvokeOnMainThread(() => {
                if (box != null) {
                    lblStatus.Text = Status;
                    lblDetails.Text = Details();
                }
            });
        }

        public StackLayout GenerateUserInterface()
        {
            var btnChat = Utility.buttonCreate("Chat");
            btnChat.Clicked += (sender, e) => App.TabbedPage.DisplayPanel("F" + Username);
            var btnRemove = Utility.buttonCreate("Remove Friend");
            btnRemove.Clicked += (sender, e) => App.FriendRemoveConfirm(this);

            lblStatus = new Label { XAlign = TextAlignment.Center, Text = Status, TextColor = App.GlobalForegroundColor, FontSize = 12 };
            lblDetails = new Label { XAlign = TextAlignment.Center, Text = Details(), TextColor = App.GlobalForegroundColor, FontSize = 12 };
            box = new StackLayout {
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = App.GlobalBackgroundLighter,
                Padding = new Thickness(20, 10, 20, 15),
                IsVisible = updated,
                Children = {
                    new Label { XAlign = TextAlignment.Center, Text = Username, TextColor = App.GlobalLogoColorLight, FontSize = 18, FontAttributes = FontAttributes.Bold },
                    lblStatus,
                    lblDetails,
                    new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Children = { btnChat, btnRemove } }
                }
            };
            return box;
        }

        public StackLayout GenerateChatUserInterface()
        {
            chat = new StackLayout { VerticalOptions = LayoutOptions.StartAndExpand, BackgroundColor = App.GlobalBackgroundColor, Padding = new Thickness(5, 5, 5, 0) };
            lock (messages)
                foreach (Message message in messages)
                    chat.Children.Add(message.GenerateUserInterface());
            return chat;
        }

        public StackLayout GenerateConversationButton()
        {
            btnConversation = Utility.buttonCreate(ConversationTitle());
            btnConversation.HorizontalOptions = LayoutOptions.FillAndExpand;
            btnConversation.Clicked += (sender, e) => App.TabbedPage.DisplayPanel("F" + Username);
            return new StackLayout { Padding = new Thickness(0, 5, 0, 0), Children = { btnConversation } };
        }

        public void UnreadMessagesWipe()
        {
            unread = 0;
            ShowUnread();
        }

        void ShowUnread()
        {
            Device.BeginInvokeOnMainThread(() => {
                if (btnConversation != null)
                    btnConversation.Text = ConversationTitle();
            });
        }

        void AddMessage(Message message)
        {
            int count;
            var ui = message.GenerateUserInterface();
            lock (messages) {
                messages.Add(message);
                count = messages.Count;
            }
            Device.BeginInvokeOnMainThread(() => {
                if (chat != null)
                    chat.Children.Add(ui);
            });
            if (count == 1)
                App.TabbedPage.ConversationAdd(GenerateConversationButton());
        }

        void Received(Message message)
        {
            if (!App.TabbedPage.IsThisTheActiveWindow(this)) {
                unread++;
                App.TabbedPage.IncrementUnreadButton("friends", 1);
            }
            AddMessage(message);
            ShowUnread();
        }

        public void ConversationReceived(string recipient, string sender, string message)
        {
            Received(new Message(0, 1, sender, message));
        }

        public void ConversationReceived(string recipient, string sender, byte[] image)
        {
            Received(new Message(0, 1, sender, image));
        }

        public void ConversationPost(ushort timestamp, string message)
        {
            AddMessage(new Message(timestamp, 0, App.USERNAME, message));
        }

        public void ConversationPostPicture(ushort timestamp, IMediaFile file)
        {
            AddMessage(new Message(timestamp, 0, App.USERNAME, file));
        }

        public void ConversationUpdate(string recipient, ushort timestamp, short status)
        {
            Message message;
            lock (messages)
                message = messages.FindLast(m => m.GetTimestamp() == timestamp);
            if (message != null)
                message.SetStatus(status);
        }
    }
}
