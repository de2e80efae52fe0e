using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LANNOTRA;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ModuleTests
{
    /// <summary>
    /// Port 0 lets the system pick a free port, and Port reads it back.
    /// </summary>
    internal static CIO Connect(string id = "DL302") => new CIO("127.0.0.1", new ModuleStub(0, id).Port);

    // Shows what run opens modally; a WinForms timer hands each open form to act and closes it
    // with OK once act returns true, or after 20 s. Returns the last form seen.
    internal static Form RunModal(Action run, Func<Form, bool> act)
    {
        Form seen = null;
        DateTime deadline = DateTime.Now.AddSeconds(20);
        // A WinForms timer ticks on the UI thread, whose message loop ShowDialog keeps pumping
        // inside run. This is how act gets to run while run is blocked.
        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            // The open forms are copied to an array because closing a form changes
            // Application.OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                if (act(seen = form) || DateTime.Now > deadline)
                    form.DialogResult = DialogResult.OK;
        };
        timer.Start();
        run();
        timer.Dispose();
        return seen;
    }

    // A module that answers its name and firmware, then stays silent or closes the connection.
    private static int SilentModule(bool close)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        new Thread(() =>
        {
            TcpClient client = listener.AcceptTcpClient();
            NetworkStream stream = client.GetStream();
            foreach (string answer in new[] { "!DL302\r", "!B1.00\r" })
            {
                // The code waits for the CR of each command before answering, so the two answers
                // go to the first two commands, whatever they are.
                while (stream.ReadByte() != '\r') { }
                // answer.Length equals the byte count because the text is ASCII.
                stream.Write(Encoding.ASCII.GetBytes(answer), 0, answer.Length);
            }
            if (close)
                client.Close();
            else
                Thread.Sleep(Timeout.Infinite);
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    [Fact]
    public void TempAlarmShowsAndSetsTheModulesValues()
    {
        ModuleStub stub = new ModuleStub(0, "DL302");
        frmDL302 form = new frmDL302(new CIO("127.0.0.1", stub.Port), false);
        form.Show();
        Control ctrl = form.Controls.OfType<SC_TempAlarmCtrl>().Single();
        Control limit = ctrl.Controls["txtAlarmLimit"], range = ctrl.Controls["txtAlarmRange"], delay = ctrl.Controls["txtDelayTime"];
        Button set = (Button)ctrl.Controls["btnTempAlarm"];
        // These are the stub's starting values, shown once the dialog has loaded.
        Assert.Equal(new[] { "50.0", "5.0", "30" }, new[] { limit.Text, range.Text, delay.Text });

        limit.Text = "-12.5"; range.Text = "7.5"; delay.Text = "60";
        set.PerformClick();
        Assert.Equal(new[] { "-12.5", "7.5", "60" }, new[] { limit.Text, range.Text, delay.Text });
        Assert.Equal(new[] { "!-12.5", "!7.5", "!60" }, new[] { stub.Answer("$TL1"), stub.Answer("$TR"), stub.Answer("$RD") });

        // Out of range: the box keeps what was typed, the module its old value, the rest still change.
        limit.Text = "81"; range.Text = "8"; delay.Text = "120";
        set.PerformClick();
        Assert.Equal(new[] { "81", "8.0", "120" }, new[] { limit.Text, range.Text, delay.Text });
        Assert.Equal(new[] { "!-12.5", "!8.0", "!120" }, new[] { stub.Answer("$TL1"), stub.Answer("$TR"), stub.Answer("$RD") });

        // Empty or non-numeric text skips that write alone.
        limit.Text = "20"; range.Text = ""; delay.Text = "90";
        set.PerformClick();
        // The limit 20 goes out as "+20.0" and reads back in that form.
        Assert.Equal(new[] { "!+20.0", "!8.0", "!90" }, new[] { stub.Answer("$TL1"), stub.Answer("$TR"), stub.Answer("$RD") });
        form.Dispose();
    }

    /// <summary>
    /// Several module IDs share one dialog type, so each case checks the ID-to-dialog mapping.
    /// </summary>
    [Theory]
    [InlineData("CL212", typeof(frmCL212))]
    [InlineData("DL10", typeof(frmDL10))]
    [InlineData("DL120E", typeof(frmDL110))]
    [InlineData("iSN301-T", typeof(frmDL110))]
    [InlineData("CL207", typeof(frmCL204))]
    [InlineData("DL100", typeof(frmDL302))]
    public void DL302OpensTheDialogThatFitsTheModule(string id, Type dialog)
    {
        CIO io = Connect(id);
        Form form = RunModal(() => new DL_302().Execute(io, false), f => true);
        Assert.IsType(dialog, form);
    }

    [Fact]
    public void I752NOpensItsDialog()
    {
        CIO io = Connect("I-7520N");
        Assert.IsType<frm752N>(RunModal(() => new I752N().Execute(io, false), f => true));
    }

    [Fact]
    public void ExecuteRaisesLoadFormFailedWhenTheModuleClosedTheConnection()
    {
        CIO io = new CIO("127.0.0.1", SilentModule(true));
        string raised = null;
        Action<string, string> handler = (name, message) => raised = name + ": " + message;
        EventCenter.Raised += handler;
        new DL_302().Execute(io, false);
        EventCenter.Raised -= handler;
        // The event name has no space between "DL302" and "Load".
        Assert.StartsWith("DL302Load Form Failed: ", raised);
    }

    [Fact]
    public void NoAnswerGivesANonZeroCodeAndLeavesTheValue()
    {
        CIO io = new CIO("127.0.0.1", SilentModule(false));
        CmdDebug dbg = new CmdDebug("GetTemperatureRange");
        // The value is set to 1.5 beforehand to show that a failed read leaves it unchanged.
        float range = 1.5f;
        Assert.NotEqual(0, AIProtocol.Get_SC_TemperatureAlarmRange(io, ref dbg, ref range));
        Assert.Equal(1.5f, range);
    }
}
