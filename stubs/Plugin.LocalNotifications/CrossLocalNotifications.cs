// Stands in for Plugin.LocalNotifications' CrossLocalNotifications: a notification is printed to the console.
using System;

namespace Plugin.LocalNotifications
{
    public static class CrossLocalNotifications
    {
        public static LocalNotifications Current { get; } = new LocalNotifications();
    }

    public class LocalNotifications
    {
        public void Show(string title, string body)
        {
            Console.WriteLine($"[notificação] {title}: {body}");
        }
    }
}
