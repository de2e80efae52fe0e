using System.IO;
using System.Net.Sockets;
using System.Text;

namespace CommuIO
{
    /// <summary>
    /// The module at the other end of a connection, as it names itself.
    /// </summary>
    public class CModule
    {
        public string ID = "";
        public string Firmware = "";
    }

    /// <summary>
    /// The connection to one module over TCP; commands and answers are ASCII lines ending in CR.
    /// </summary>
    public class CIO
    {
        public CModule module = new CModule();
        private TcpClient client;
        private NetworkStream stream;

        public CIO(string host, int port)
        {
            client = new TcpClient(host, port);
            stream = client.GetStream();
            module.ID = Ask("$M");
            module.Firmware = Ask("$F");
        }

        private string Ask(string command)
        {
            CmdDebug dbg = new CmdDebug(command);
            dbg.sendStr = command;
            return Send(dbg) == 0 && dbg.returnStr.StartsWith("!") ? dbg.returnStr.Substring(1) : "";
        }

        /// <summary>
        /// Sends dbg.sendStr and stores the answer line in dbg.returnStr. Returns 0, or 1 when no
        /// answer comes within the time-out; throws IOException when the module closed the connection.
        /// </summary>
        public short Send(CmdDebug dbg)
        {
            // An answer that came after an earlier time-out belongs to that command.
            while (stream.DataAvailable)
                stream.ReadByte();
            byte[] line = Encoding.ASCII.GetBytes(dbg.sendStr + "\r");
            stream.Write(line, 0, line.Length);
            StringBuilder answer = new StringBuilder();
            dbg.returnStr = "";
            for (int b = Next(); b != '\r'; b = Next())
            {
                if (b < 0)
                    return 1;
                answer.Append((char)b);
            }
            dbg.returnStr = answer.ToString();
            return 0;
        }

        /// <summary>
        /// The next byte of the answer, or -1 when none comes within the time-out.
        /// </summary>
        private int Next()
        {
            if (!client.Client.Poll(1000000, SelectMode.SelectRead))
                return -1;
            int b = stream.ReadByte();
            if (b < 0)
                throw new IOException("The module closed the connection.");
            return b;
        }

        public void Close()
        {
            client.Close();
        }
    }
}
