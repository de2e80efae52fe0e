/*
 * Tests the logger end to end against an in-process ModuleStub on a free loopback port. Each test
 * fills the dialog, starts a run and checks the log files written to a fresh temporary folder. The
 * callback passed to ModuleTests.RunModal returns log.finished.
 */
using System;
using System.IO;
using System.Linq;
using LANNOTRA;
using Xunit;

public class LoggerTests
{
    /// <summary>
    /// Port 0 lets the listener pick a free port, which is read back from stub.Port.
    /// </summary>
    private readonly ModuleStub stub = new ModuleStub(0, "DL302");
    private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

    // Runs the logger through its plug-in: fills the dialog, starts it, calls onLoop while it runs
    // and closes it once it has finished by itself.
    private frm_Logger Run(string compared, string loops, string interval, string splitKB, Action<frm_Logger> onLoop)
    {
        Directory.CreateDirectory(dir);
        CIO io = new CIO("127.0.0.1", stub.Port);
        return (frm_Logger)ModuleTests.RunModal(() => new Logger().Execute(io, false), form =>
        {
            frm_Logger f = (frm_Logger)form;
            // log.io is unset until Start, so the fields are filled and Start is clicked on the
            // first callback only.
            if (f.log.io == null)
            {
                f.txtAddress.Text = "127.0.0.1:" + stub.Port;
                f.txtCompared.Text = compared;
                f.txtLoops.Text = loops;
                f.txtInterval.Text = interval;
                f.txtSaveInterval.Text = splitKB;
                f.txtFileName.Text = Path.Combine(dir, "run.log");
                f.btnStart.PerformClick();
            }
            onLoop(f);
            return f.log.finished;
        });
    }

    [Fact]
    public void LogsOneLinePerLoopCountsErrorsAndStopsByItself()
    {
        // "!5.0" matches the stub's starting threshold. After the first loop the test sets the
        // threshold to 6.0 through stub.Answer, so the next two loops log "!6.0" and count 2
        // errors.
        frm_Logger f = Run("!5.0", "3", "300", "1024", l => { if (l.loopCnt == 1) stub.Answer("$TR6.0"); });
        string[] lines = File.ReadAllLines(Directory.GetFiles(dir).Single());
        // Cutting after the first tab drops the time stamp and keeps the command and answer.
        Assert.Equal(new[] { "$TR\t!5.0", "$TR\t!6.0", "$TR\t!6.0" }, lines.Select(l => l.Substring(l.IndexOf('\t') + 1)));
        Assert.Equal(2u, f.log.errorCnt);
        Assert.Equal(0u, f.log.timeoutCnt);
        Assert.True(f.log.finished);
    }

    [Fact]
    public void SizeModeGoesOnInANewFile()
    {
        // With CR LF, each line is 23 + 1 + 3 + 1 + 4 + 2 = 34 bytes. After the 31st line the file
        // reaches 1054 bytes and is split, and the other 9 lines go into a second file.
        Run("", "40", "10", "1", l => { });
        // The names differ only in their time stamp, so ordering by name puts the earlier file
        // first.
        string[] files = Directory.GetFiles(dir).OrderBy(n => n).ToArray();
        Assert.Equal(2, files.Length);
        Assert.True(new FileInfo(files[0]).Length >= 1024);
        Assert.Equal(40, files.Sum(n => File.ReadAllLines(n).Length));
    }

    [Fact]
    public void StartWithoutAnAddressReportsTheError()
    {
        string raised = null;
        Action<string, string> handler = (name, message) => raised = name;
        EventCenter.Raised += handler;
        frm_Logger f = new frm_Logger();
        f.Show();
        // With an empty address, StartLog throws before the timer starts, and the click handler
        // turns that into the event checked below.
        f.btnStart.PerformClick();
        EventCenter.Raised -= handler;
        f.Dispose();
        Assert.Equal("Logger Start Failed", raised);
    }
}
