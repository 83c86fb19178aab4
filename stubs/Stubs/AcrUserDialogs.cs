// Stand-in for Acr.UserDialogs (device dialogs, not served here). Alerts are written to standard output
// and kept in Alerts; a confirm takes its answer from Confirms and a prompt from Prompts, queues that a
// test or a script fills; with none queued it is cancelled (a cancelled prompt's Text is empty).
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public enum InputType { Default, Email, Name, Number, Password, Phone, Url }

    public class PromptConfig
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string OkText { get; set; } = "OK";
        public string CancelText { get; set; } = "Cancel";
        public string Placeholder { get; set; }
        public InputType InputType { get; set; }
        public bool IsCancellable { get; set; }
    }

    public class PromptResult
    {
        public bool Ok { get; set; }
        public string Text { get; set; }
    }

    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
        Task<PromptResult> PromptAsync(PromptConfig config);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default);
        void ShowLoading(string title = null);
        void HideLoading();
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; private set; }
        public static readonly ConcurrentQueue<(string Title, string Message)> Alerts = new ConcurrentQueue<(string, string)>();
        public static readonly ConcurrentQueue<bool> Confirms = new ConcurrentQueue<bool>();
        public static readonly ConcurrentQueue<string> Prompts = new ConcurrentQueue<string>();

        public static void Init(Func<Android.App.Activity> getTopActivity) { Instance = new ConsoleDialogs(); }

        class ConsoleDialogs : IUserDialogs
        {
            public Task AlertAsync(string message, string title, string okText)
            {
                Console.WriteLine("[alert] " + title + ": " + message);
                Alerts.Enqueue((title, message));
                return Task.CompletedTask;
            }

            public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText)
            {
                bool answer = Confirms.TryDequeue(out var queued) && queued;
                Console.WriteLine("[confirm] " + title + ": " + (answer ? okText : cancelText));
                return Task.FromResult(answer);
            }

            public Task<PromptResult> PromptAsync(PromptConfig config)
            {
                bool ok = Prompts.TryDequeue(out var text);
                Console.WriteLine("[prompt] " + config.Message + ": " + (ok ? text : config.CancelText));
                return Task.FromResult(new PromptResult { Ok = ok, Text = ok ? text : string.Empty });
            }

            public Task<PromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder, InputType inputType) =>
                PromptAsync(new PromptConfig { Title = title, Message = message, OkText = okText, CancelText = cancelText, Placeholder = placeholder, InputType = inputType });

            public void ShowLoading(string title) => Console.WriteLine("[loading] " + title);
            public void HideLoading() { }
        }
    }

    // The library's resource ids, which the app's Resource.Designer.cs assigns.
    public partial class Resource
    {
        public static class Attribute { public static int ahBarColor, ahBarLength, ahBarWidth, ahCircleColor, ahDelayMillis, ahRadius, ahRimColor, ahRimWidth, ahSpinSpeed, ahText, ahTextColor, ahTextSize; }
        public static class Drawable { public static int ic_errorstatus, ic_successstatus, roundedbg, roundedbgdark; }
        public static class Id { public static int loadingImage, loadingProgressBar, loadingProgressWheel, textViewStatus; }
        public static class Layout { public static int loading, loadingimage, loadingprogress; }
        public static class String { public static int ApplicationName, Hello, library_name; }
        public static class Styleable
        {
            public static int[] ProgressWheel;
            public static int ProgressWheel_ahBarColor, ProgressWheel_ahBarLength, ProgressWheel_ahBarWidth, ProgressWheel_ahCircleColor, ProgressWheel_ahDelayMillis, ProgressWheel_ahRadius, ProgressWheel_ahRimColor, ProgressWheel_ahRimWidth, ProgressWheel_ahSpinSpeed, ProgressWheel_ahText, ProgressWheel_ahTextColor, ProgressWheel_ahTextSize;
        }
    }
}
