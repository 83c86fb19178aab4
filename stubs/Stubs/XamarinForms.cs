// Stand-in for the Xamarin.Forms package (not served here): its object model only, with the members the
// app's pages use. Nothing is rendered. Button.SendClicked, Entry.SendCompleted and Picker.SelectedIndex
// raise the events a touch would; NavigationPage keeps a real stack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum TextAlignment { Start, Center, End }
    [Flags] public enum FontAttributes { None = 0, Bold = 1, Italic = 2 }
    public enum ScrollOrientation { Vertical, Horizontal }
    public enum StackOrientation { Vertical, Horizontal }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap }
    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct Color
    {
        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public Color(double r, double g, double b, double a) { R = r; G = g; B = b; A = a; }
        public Color(double r, double g, double b) : this(r, g, b, 1) { }
    }

    public struct Thickness
    {
        public double Left, Top, Right, Bottom;
        public Thickness(double left, double top, double right, double bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    public struct LayoutOptions
    {
        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }
        public LayoutOptions(LayoutAlignment alignment, bool expands) { Alignment = alignment; Expands = expands; }
        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public class Keyboard
    {
        public static readonly Keyboard Text = new Keyboard(), Email = new Keyboard(), Chat = new Keyboard();
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused) { VisualElement = visualElement; IsFocused = isFocused; }
        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public static class Device
    {
        // The platform runs the action on its UI thread; here it runs at once, and like a UI thread's failure
        // it does not reach the caller (the app calls this from its socket thread).
        public static void BeginInvokeOnMainThread(Action action)
        {
            try { action(); }
            catch (Exception e) { Console.Error.WriteLine("[main thread] " + e); }
        }
    }

    public class Command : ICommand
    {
        readonly Action execute;
        public Command(Action execute) { this.execute = execute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute();
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file) => new FileImageSource { File = file };
        public static ImageSource FromStream(Func<Stream> stream) => new StreamImageSource { Stream = stream };
        public static implicit operator ImageSource(string file) => FromFile(file);
    }
    public class FileImageSource : ImageSource { public string File { get; set; } }
    public class StreamImageSource : ImageSource { public Func<Stream> Stream { get; set; } }

    public interface IGestureRecognizer { }
    public class TapGestureRecognizer : IGestureRecognizer { public ICommand Command { get; set; } }

    public class BindableObject { }

    public class VisualElement : BindableObject
    {
        public Color BackgroundColor { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
        public double WidthRequest { get; set; } = -1;
        public double HeightRequest { get; set; } = -1;
        public double MinimumWidthRequest { get; set; } = -1;
        public double TranslationX { get; set; }
    }

    public class View : VisualElement
    {
        public LayoutOptions VerticalOptions { get; set; } = LayoutOptions.Fill;
        public LayoutOptions HorizontalOptions { get; set; } = LayoutOptions.Fill;
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public class Layout : View { public Thickness Padding { get; set; } }

    public class StackLayout : Layout
    {
        public IList<View> Children { get; } = new List<View>();
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class ScrollView : Layout
    {
        public View Content { get; set; }
        public ScrollOrientation Orientation { get; set; }
    }

    public class Label : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public TextAlignment XAlign { get; set; }
        public TextAlignment YAlign { get; set; }
        public LineBreakMode LineBreakMode { get; set; }
    }

    public class Button : View
    {
        public string Text { get; set; }
        public Color TextColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderRadius { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public event EventHandler Clicked;
        public void SendClicked() => Clicked?.Invoke(this, EventArgs.Empty);
    }

    public class Entry : View
    {
        public string Text { get; set; }
        public string Placeholder { get; set; }
        public Keyboard Keyboard { get; set; }
        public bool IsPassword { get; set; }
        public Color TextColor { get; set; }
        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler Completed;
        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : View
    {
        public string Text { get; set; }
        public Keyboard Keyboard { get; set; }
    }

    public class Picker : View
    {
        int selectedIndex = -1;
        public string Title { get; set; }
        public IList<string> Items { get; } = new List<string>();
        public event EventHandler SelectedIndexChanged;
        public int SelectedIndex
        {
            get => selectedIndex;
            set { if (selectedIndex == value) return; selectedIndex = value; SelectedIndexChanged?.Invoke(this, EventArgs.Empty); }
        }
    }

    public class Image : View
    {
        public ImageSource Source { get; set; }
        public Aspect Aspect { get; set; }
    }

    public class Page : VisualElement
    {
        public string Title { get; set; }
        public string Icon { get; set; }
    }

    public class ContentPage : Page { public View Content { get; set; } }

    public class TabbedPage : Page
    {
        public IList<Page> Children { get; } = new List<Page>();
        public Page CurrentPage { get; set; }
    }

    public class NavigationPage : Page
    {
        readonly List<Page> stack = new List<Page>();
        public Color BarBackgroundColor { get; set; }
        public Color BarTextColor { get; set; }

        public static void SetHasNavigationBar(BindableObject page, bool value) { }

        public Page CurrentPage { get { lock (stack) return stack.Count == 0 ? null : stack[stack.Count - 1]; } }

        public Task PushAsync(Page page)
        {
            lock (stack) stack.Add(page);
            return Task.CompletedTask;
        }

        // Popping the root page does nothing, as on the device.
        public Task<Page> PopAsync()
        {
            lock (stack)
            {
                if (stack.Count < 2) return Task.FromResult<Page>(null);
                var top = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
                return Task.FromResult(top);
            }
        }

        public Task PopToRootAsync()
        {
            lock (stack) if (stack.Count > 1) stack.RemoveRange(1, stack.Count - 1);
            return Task.CompletedTask;
        }
    }

    public class Application
    {
        public static Application Current { get; internal set; }
        public Page MainPage { get; set; }
        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }
        internal void SendStart() => OnStart();
    }
}
