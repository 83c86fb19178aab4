/*
 * Holds one chat message, either text or an image, and builds the Xamarin.Forms view that shows
 * it. The constructor chosen sets the kind: a byte array or media file sets the image source, and
 * a string sets the text and leaves the image null. GenerateUserInterface must run before
 * RemoveImage or SetStatus, because it stores the layout in ui and both later calls reach into its
 * second child, which is the image or the text label. Both later calls queue their changes on the
 * main thread.
 */
using System;
using System.IO;
using Acr.XamForms.Mobile.Media;
using Xamarin.Forms;

namespace TelneRix
{
    public class Message
    {
        /// <summary>
        /// Only statuses 5 and 1 get full foreground colour in ColorForStatus; any other value
        /// shows grey.
        /// </summary>
        int Status;
        ushort Timestamp;
        string From;
        string Data;
        ImageSource file;
        Stream imageStream;
        IMediaFile mediafile;
        /// <summary>
        /// Set by GenerateUserInterface; child 0 is the sender label and child 1 is the image or
        /// the text label.
        /// </summary>
        StackLayout ui;

        public Message(ushort timestamp, int status, string from, byte[] dataset)
        {
            Timestamp = timestamp;
            Status = status;
            From = from;
            Data = String.Empty;
            imageStream = new MemoryStream(dataset);
            // The factory builds a new stream over the same bytes on each call, so the image can
            // load more than once without reading a spent stream.
            file = ImageSource.FromStream(() => new MemoryStream(dataset));
        }
        public Message(ushort timestamp, int status, string from, IMediaFile mediafile)
        {
            Timestamp = timestamp;
            Status = status;
            From = from;
            Data = String.Empty;
            this.mediafile = mediafile;
            // Relies on ImageSource's implicit conversion from a string path.
            file = mediafile.Path;
        }
        public Message(ushort timestamp, int status, string from, string message)
        {
            Timestamp = timestamp;
            Status = status;
            From = from;
            // file stays null here, which is what makes GenerateUserInterface show a text label
            // instead of an image.
            Data = message;
        }
        public void RemoveImage()
        {
            // Text messages have no image child to hide; for image messages ui must already be
            // built.
            if (file != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    ui.Children[1].IsVisible = false;
                });
            }
        }
        public ushort GetTimestamp()
        {
            return Timestamp;
        }

        public ImageSource GetFile()
        {
            return file;
        }
        public StackLayout GenerateUserInterface()
        {
            var colorForStatus = ColorForStatus();
            Image fileImage = new Image
            {
                Source = file,
                HeightRequest = 200,
                Aspect = Aspect.AspectFit,
                BackgroundColor = App.GlobalBackgroundLighter
            };
            this.ui = new StackLayout() {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(3, 1, 3, 1),
                Children = {
                    new Label {
                        XAlign = TextAlignment.Start,
                        Text = From+": ",
                        TextColor = App.GlobalForegroundColor,
                        FontSize = 12,
                        FontAttributes = FontAttributes.Bold,
                        LineBreakMode = LineBreakMode.WordWrap,
                        MinimumWidthRequest = 100
                    }
                }
            };
            // Image messages get a tappable picture that opens a full preview; text messages get a
            // wrapped label coloured by status.
            if(file != null)
            {
                this.ui.Children.Add(fileImage);
                fileImage.GestureRecognizers.Add(new TapGestureRecognizer()
                {
                    Command = new Command(()=>{
                        // The preview reads this message back for its image source and its
                        // timestamp.
                        PagePreview page = new PagePreview(this);
                        NavigationPage.SetHasNavigationBar(page, false);
                        Device.BeginInvokeOnMainThread(()=>{
                            App.navigation.PushAsync(page);
                        });

                    })
                });
            }
            else
            {
                this.ui.Children.Add(new Label
                {
                    XAlign = TextAlignment.Start,
                    Text = Data,
                    TextColor = colorForStatus,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    MinimumWidthRequest = 100
                });
            }


            return this.ui;
        }
        public Color ColorForStatus()
        {
            // Default grey, 0.75 on each channel, for every status other than 5 and 1.
            Color fade = new Color(0.75, 0.75, 0.75);
            if (Status == 5 || Status == 1)
            {
                fade = App.GlobalForegroundColor;
            }
            return fade;
        }
        public void SetStatus(int status)
        {
            this.Status = status;
            Device.BeginInvokeOnMainThread(() =>
            {
                // Only a text label is recoloured; for an image message child 1 is an Image and
                // nothing changes.
                if (ui.Children[1] is Label)
                {
                    ((Label)ui.Children[1]).TextColor = this.ColorForStatus();
                }
            });
        }
    }
}
