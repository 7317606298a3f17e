// Stand-in for the Android head's start: runs the app in this console and reads the user's commands.
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

namespace ToolRegister.Host
{
    /// <summary>
    /// Runs the app in the console and feeds it the user's commands. A background thread queues
    /// each standard-input line and signals an event. Meanwhile the main thread writes the phone's
    /// start text, then keeps the host loop running until a line or the end of input arrives. It
    /// writes whatever the phone returns for each command. End of input or "quit" returns exit code
    /// 0.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Console.OutputEncoding = Encoding.UTF8;
            // With piped input no prompt is written before the wait; the command is echoed after
            // it instead, so the transcript still pairs each prompt with its command.
            var piped = Console.IsInputRedirected;
            var lines = new ConcurrentQueue<string>();
            var arrived = new AutoResetEvent(false);
            var ended = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Enqueue(line);
                    arrived.Set();
                }
                // Set before the final signal, so the wait condition sees the end even when the
                // queue is empty.
                ended = true;
                arrived.Set();
            }) { IsBackground = true };

            var phone = new Phone();
            Console.Write(phone.Start());
            reader.Start();
            while (true)
            {
                if (!piped)
                    Console.Write("> ");
                string command = null;
                // the app keeps running (timers, replies) while it waits for the user
                while (!HeadlessPlatform.Loop.RunUntil(() => lines.TryDequeue(out command) || Volatile.Read(ref ended), TimeSpan.FromHours(1), arrived))
                {
                }
                // The condition tries the queue before the end flag, so lines still queued at end
                // of input are run first; command stays null only once the queue is drained.
                if (command == null)
                    return 0;
                if (piped)
                    Console.WriteLine("> " + command);
                if (command.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase))
                    return 0;
                Console.Write(phone.Execute(command));
            }
        }
    }
}
