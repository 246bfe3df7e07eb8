// Stand-in for the phone (the Android head can't be built here): the console. It starts the app over the
// data folder (MELBEVEX_DATA, else ./data) and reads one command a line from standard input until EOF or "sair".
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace Melbevex.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            if (Environment.GetEnvironmentVariable("MELBEVEX_TRACE") == "1")   // every exception thrown, with the app's frames
                AppDomain.CurrentDomain.FirstChanceException += (_, e) => Console.Error.WriteLine($"[trace] {e.Exception.GetType().Name}: {e.Exception.Message}\n"
                    + string.Join("\n", new System.Diagnostics.StackTrace(1).ToString().Split('\n').Where(l => l.Contains(" Melbevex.") && !l.Contains("Melbevex.Host"))));
            var phone = Phone.Start(args.Length > 0 ? args[0] : null);
            Console.Write(phone.ScreenText());

            // Lines are read on their own thread so the main loop keeps running (timers, background posts) while the user types.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!phone.Exited && !lines.IsCompleted)
            {
                if (!lines.TryTake(out string command, 20))
                {
                    phone.Pump();
                    continue;
                }
                if (command.TrimStart().StartsWith("#"))
                    continue;
                Console.WriteLine($"> {command}");
                Console.Write(phone.Run(command));
            }
            return 0;
        }
    }
}
