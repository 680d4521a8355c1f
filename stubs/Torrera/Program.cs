// Stand-in for the 云会通 desktop app: its start (also through the torrera: protocol) and its
// installer's registration of that protocol; it is not that app. See README.md.
// mono Torrera.exe [--register | torrera://...]
using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace TorreraStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            string exe = Assembly.GetExecutingAssembly().Location;
            if (args.Length > 0 && args[0] == "--register")
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Classes\torrera\shell\open\command"))
                {
                    key.SetValue("", "\"" + exe + "\" \"%1\"");
                }
                Console.WriteLine("registered torrera: -> {0}", exe);
                return;
            }
            try
            {
                new Server(Path.Combine(Path.GetDirectoryName(exe), "account.json")).Start();
            }
            catch (SocketException)
            {
                // another copy is running
                return;
            }
            Console.WriteLine("云会通 stand-in listening on 127.0.0.1:{0} {1}", Server.Port, string.Join(" ", args));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
