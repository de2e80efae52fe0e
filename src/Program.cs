/*
 * Checks the command line, opens the connection to the module and runs the plug-in class named by
 * the first argument, which is looked up in the LANNOTRA namespace and created through its
 * parameterless constructor.
 */
using System;
using System.Net.Sockets;
using System.Windows.Forms;

namespace LANNOTRA
{
    static class Program
    {
        /// <summary>
        /// LANNOTRA.exe &lt;I752N|DL_302|Logger&gt; &lt;host:port&gt; [offline]: connects to the module and
        /// runs the named plug-in on it.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            string[] address = args.Length > 1 ? args[1].Split(':') : new string[0];
            // && binds tighter than ||, so the "offline" check applies only when a third argument
            // is given.
            if (args.Length < 2 || args.Length > 3 || Array.IndexOf(new[] { "I752N", "DL_302", "Logger" }, args[0]) < 0
                || address.Length != 2 || !int.TryParse(address[1], out int port) || args.Length == 3 && args[2] != "offline")
            {
                Console.WriteLine("usage: LANNOTRA.exe <I752N|DL_302|Logger> <host:port> [offline]");
                return 1;
            }
            CIO io;
            try
            {
                // Only a SocketException gives exit code 1; an IOException from the ID and
                // firmware queries in CIO's constructor is not caught.
                io = new CIO(address[0], port);
            }
            catch (SocketException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            // The handler is subscribed before Execute, so events raised while the plug-in runs
            // appear as message boxes titled with the event name.
            EventCenter.Raised += (eventName, message) => MessageBox.Show(message, eventName);
            ((IPlugin)Activator.CreateInstance(Type.GetType("LANNOTRA." + args[0]))).Execute(io, args.Length == 3);
            return 0;
        }
    }
}
