// Stand-in for the hardware module (a temperature controller), which cannot be had here. It serves
// the wire protocol of the README on 127.0.0.1, keeps the alarm limit, threshold and relay delay in
// memory, refuses unknown commands and values out of range with "?", and prints each command and answer.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class ModuleStub
{
    public readonly int Port;
    private readonly TcpListener listener;
    private readonly string id, firmware;
    private double limit = 50.0, threshold = 5.0;
    private int delay = 30;

    public ModuleStub(int port, string id, string firmware = "B1.00")
    {
        this.id = id;
        this.firmware = firmware;
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Accept) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        if (args.Length < 2 || !int.TryParse(args[0], out int port))
        {
            Console.WriteLine("usage: ModuleStub.exe <port> <moduleID> [firmware]");
            return;
        }
        ModuleStub stub = args.Length > 2 ? new ModuleStub(port, args[1], args[2]) : new ModuleStub(port, args[1]);
        Console.WriteLine("module " + args[1] + " listening on 127.0.0.1:" + stub.Port);
        Thread.Sleep(Timeout.Infinite);
    }

    private void Accept()
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StringBuilder line = new StringBuilder();
            for (int b = stream.ReadByte(); b >= 0; b = stream.ReadByte())
            {
                if (b != '\r')
                {
                    line.Append((char)b);
                    continue;
                }
                string answer = Answer(line.ToString());
                Console.WriteLine(line + " -> " + answer);
                byte[] reply = Encoding.ASCII.GetBytes(answer + "\r");
                stream.Write(reply, 0, reply.Length);
                line.Clear();
            }
        }
    }

    /// <summary>The answer to one command line, without its CR.</summary>
    public string Answer(string command)
    {
        lock (listener)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            if (command == "$M")
                return "!" + id;
            if (command == "$F")
                return "!" + firmware;
            if (command == "$TL1")
                return "!" + limit.ToString("+0.0;-0.0", invariant);
            if (command == "$TR")
                return "!" + threshold.ToString("0.0", invariant);
            if (command == "$RD")
                return "!" + delay.ToString(invariant);
            if (Value(command, "$TL1", -40, 80, out double value))
                limit = value;
            else if (Value(command, "$TR", 0, 60, out value))
                threshold = value;
            else if (Value(command, "$RD", 10, 120, out value) && value == Math.Floor(value))
                delay = (int)value;
            else
                return "?";
            return "!";
        }
    }

    private static bool Value(string command, string name, double min, double max, out double value)
    {
        value = 0;
        return command.StartsWith(name) && double.TryParse(command.Substring(name.Length), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
            && value >= min && value <= max;
    }
}
