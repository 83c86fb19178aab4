/*
 * Shows one message's image full size with a Back button. For admins of the current chat it adds a
 * Remove Image button that emits a packet with code 98, the active room id and the message
 * timestamp, then closes the page.
 */
using Xamarin.Forms;

namespace TelneRix
{
    public class PagePreview : ContentPage
    {
        public PagePreview(Message msg)
        {
            this.BackgroundColor = App.GlobalBackgroundColor;
            // Uses the same ImageSource as the chat bubble, so a byte-array image is rebuilt from
            // its stream factory here.
            Image image = new Image
            {
                Source = msg.GetFile(),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.AspectFit,
                BackgroundColor = App.GlobalBackgroundLighter
            };

            Button btnReturn = Utility.buttonCreate("Back to Chat");
            btnReturn.Clicked += async (sender, e) =>
            {
                Device.BeginInvokeOnMainThread(() => {
                    App.navigation.PopAsync();
                });
            };
            StackLayout bottomLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 25, 5, 5),
                BackgroundColor = App.GlobalBackgroundColor,
                Children = {
                    btnReturn
                }
            };
            // The admin check runs once, when the page is built; only admins get the remove
            // button.
            if (App.TabbedPage.IsAdminOfCurrentChat())
            {
                Button btnRemove = Utility.buttonCreate("Remove Image");
                btnRemove.Clicked += async (sender, e) =>
                {
                    // The room comes from the active tab at click time, not from the message
                    // itself.
                    Room target = App.TabbedPage.GetActiveRoom();
                    BinaryPacker packer = new BinaryPacker();
                    packer.packInt(98);
                    // The room id is narrowed to short, as in the ban packets; the message is
                    // picked out only by its ushort timestamp.
                    packer.packInt((short)target.GetId());
                    packer.packUInt(msg.GetTimestamp());
                    Connection.Emit(packer.getData());
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        App.navigation.PopAsync();
                    });

                };
                bottomLayout.Children.Add(btnRemove);
            }
            // Added last, so the buttons sit above the image in the stack.
            bottomLayout.Children.Add(new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                BackgroundColor =App.GlobalBackgroundColor,
                VerticalOptions= LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = new StackLayout
                {
                    VerticalOptions= LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding=new Thickness(5,5,5,5),
                    BackgroundColor = App.GlobalBackgroundColor,
                    Children = {
                        image
                    }
                }
            });
            this.Content = bottomLayout;

        }
    }
}
