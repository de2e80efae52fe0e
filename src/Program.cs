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
            Type plugin = args.Length > 0 ? Type.GetType("LANNOTRA." + args[0]) : null;
            if (plugin == null || !typeof(IPlugin).IsAssignableFrom(plugin) || address.Length != 2
                || !int.TryParse(address[1], out int port) || args.Length > 3 || args.Length == 3 && args[2] != "offline")
            {
                Console.WriteLine("usage: LANNOTRA.exe <I752N|DL_302|Logger> <host:port> [offline]");
                return 1;
            }
            CIO io;
            try
            {
                io = new CIO(address[0], port);
            }
            catch (SocketException e)
            {
                Console.WriteLine(e.Message);
                return 1;
            }
            EventCenter.Raised += (eventName, message) => MessageBox.Show(message, eventName);
            ((IPlugin)Activator.CreateInstance(plugin)).Execute(io, args.Length == 3);
            return 0;
        }
    }
}
