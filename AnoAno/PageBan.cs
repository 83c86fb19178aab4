/*
 * Builds a moderation page for banning or kicking a target account from a room, with a typed
 * reason. Each of the three action buttons packs the same kind of packet: code 39, the room id, a
 * mode number (1 permanent ban, 2 IP ban, 3 kick), the target name and the reason. It then sends
 * the packet with Connection.Emit and pops this page. Cancel pops the page without sending
 * anything. The rest of the constructor lays out explanatory labels, the reason editor and the
 * buttons inside a scroll view.
 */
using Xamarin.Forms;

namespace TelneRix
{
    public class PageBan : ContentPage
    {
        /// <summary>
        /// target is the account name, both shown on the page and packed as a string; room_id is
        /// packed as the room the action applies to.
        /// </summary>
        public PageBan(string target, int room_id)
        {
            this.BackgroundColor = App.GlobalBackgroundColor;
            // The reason field; its text is read when a button is clicked, not when the page is
            // built, so whatever is typed by then is sent.
            Editor txtBanMessage = new Editor
            {
                Keyboard = Keyboard.Chat,
                BackgroundColor = new Color(1, 1, 1, 1),
                HeightRequest = 100
            };
            // A new Editor's Text is null; starting it empty means an untouched field is packed as
            // an empty string rather than null.
            if (txtBanMessage.Text == null) txtBanMessage.Text = "";
            Button btnBanPermanent = Utility.buttonCreate("Permanent Ban");
            btnBanPermanent.Clicked += async (sender, e) =>
            {
                // Field order must match what the receiver reads: code, room, mode, target,
                // reason. The three handlers differ only in the mode value.
                BinaryPacker packer = new BinaryPacker();
                packer.packInt(39);
                // The id is narrowed to short first, so ids above 32767 wrap; for example 40000 is
                // packed as -25536.
                packer.packInt((short)room_id);
                // Mode 1 goes with the permanent ban button.
                packer.packInt(1);
                packer.packString(target);
                packer.packString(txtBanMessage.Text);
                Connection.Emit(packer.getData());

                // The pop is queued on the main thread because it changes the UI; the packet has
                // already been emitted by then.
                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };
            Button btnBanIpAddress = Utility.buttonCreate("IP Address Ban");
            btnBanIpAddress.Clicked += async (sender, e) =>
            {
                BinaryPacker packer = new BinaryPacker();
                packer.packInt(39);
                packer.packInt((short)room_id);
                // Mode 2 goes with the IP address ban button.
                packer.packInt(2);
                packer.packString(target);
                packer.packString(txtBanMessage.Text);
                Connection.Emit(packer.getData());

                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };
            Button btnKickUser = Utility.buttonCreate("Kick from Room");
            btnKickUser.Clicked += async (sender, e) =>
            {
                BinaryPacker packer = new BinaryPacker();
                packer.packInt(39);
                packer.packInt((short)room_id);
                // Mode 3 goes with the kick button, which the page text says does not stop the
                // user rejoining.
                packer.packInt(3);
                packer.packString(target);
                packer.packString(txtBanMessage.Text);
                Connection.Emit(packer.getData());

                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };

            Button btnCancel = Utility.buttonCreate("Cancel");
            // Leaves the page without emitting anything.
            btnCancel.Clicked += async (sender, e) => {
                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };

            // The outer stack fills the page and holds one scroll view, so the long text and all
            // four buttons can be scrolled when they do not fit.
            this.Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = App.GlobalBackgroundColor,
                Children = {
                    new ScrollView
                    {
                        Orientation = ScrollOrientation.Vertical,
                        BackgroundColor=App.GlobalBackgroundColor,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.Center,
                            Padding = new Thickness(0, 0, 0, 0),
                            Children = {
                                new StackLayout
                                {
                                    // The inner block has 20-unit padding and holds the labels,
                                    // editor and buttons in reading order; labels with blank text
                                    // and font size 8 act as spacers.
                                    VerticalOptions = LayoutOptions.Center,
                                    BackgroundColor = App.GlobalBackgroundColor,
                                    Padding = new Thickness(20,20,20,20),
                                    Children = {
                                        new Label {
                                            // The warning text takes the app name from
                                            // App.APPLICATION_NAME, so it names the running app.
                                            XAlign = TextAlignment.Start,
                                            Text = "Ban Target Account from Room",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 14,
                                            FontAttributes = FontAttributes.Bold
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Please Note: " + App.APPLICATION_NAME+" takes moderation very seriously. As such, when you ban a user from your Room with either a Permanent Ban or an IP Ban the effect is permanent. It is strongly advised that the 'Kick' feature be used as a warning for minor offences.",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 8
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Target Account: "+target,
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Please enter the Ban Reason: ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        txtBanMessage,
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "   ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 8
                                        },
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Permanent Bans can not be reversed: ",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        btnBanPermanent,
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "IP Address Bans are more effective if the same people are re-connecting with different accounts.",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        btnBanIpAddress,
                                        new Label {
                                            XAlign = TextAlignment.Start,
                                            Text = "Kicking a user removes them from the Room but doesnt stop them from rejoining again.",
                                            TextColor = App.GlobalLogoColorLight,
                                            FontSize = 12
                                        },
                                        btnKickUser,
                                        btnCancel
                                    }
                                },
                            }
                        }
                    }
                },
            };

        }
    }
}
