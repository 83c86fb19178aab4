// Stand-in for Xam.Plugins.Messaging (SMS and e-mail on a device, not served here): a message is written
// to standard output and kept in Sent instead of leaving the phone.
using System;
using System.Collections.Concurrent;

namespace Plugin.Messaging
{
    public interface ISmsTask
    {
        bool CanSendSms { get; }
        void SendSms(string recipient, string message);
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        void SendEmail(string to, string subject, string message);
    }

    public static class MessagingPlugin
    {
        public static readonly ConcurrentQueue<string> Sent = new ConcurrentQueue<string>();
        public static ISmsTask SmsMessenger { get; } = new Messenger();
        public static IEmailTask EmailMessenger { get; } = new Messenger();

        class Messenger : ISmsTask, IEmailTask
        {
            public bool CanSendSms => true;
            public bool CanSendEmail => true;
            public void SendSms(string recipient, string message) => Keep("sms to " + recipient + ": " + message);
            public void SendEmail(string to, string subject, string message) => Keep("email to " + to + ", " + subject + ": " + message);
            static void Keep(string line)
            {
                Console.WriteLine("[" + line.Split(' ')[0] + "] " + line);
                Sent.Enqueue(line);
            }
        }
    }
}
