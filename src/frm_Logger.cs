/*
 * Polls one module and logs its answers. Start reads the dialog's fields, opens its own connection
 * and a log file, and starts a WinForms timer. Each tick sends the command once, writes a
 * tab-separated line and updates the counters. A tick either ends the run at the loop limit or may
 * replace the file by size or date. Stop, which also runs when the form closes, shuts the timer,
 * file and connection. Errors thrown in Start are raised as an EventCenter event.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// Sends one command to a module on a timer and logs each answer, or "timeout", to a file that
    /// is split by size, by date or only at each Start.
    /// </summary>
    public class frm_Logger : Form
    {
        internal LogPattern log;
        internal FilePattern file;
        internal TextBox txtAddress, txtCommand, txtCompared, txtInterval, txtLoops, txtFileName, txtSaveInterval;
        internal ComboBox cbSaveMode = new ComboBox();
        internal Button btnStart = new Button(), btnStop = new Button();
        private Label lbCounts = new Label();
        private Timer timer = new Timer();
        /// <summary>
        /// Counts the ticks of the current run, time-outs included, and is compared with
        /// log.sendLoopCnt, where 0 means no limit.
        /// </summary>
        internal uint loopCnt;
        private DateTime fileDate;

        public frm_Logger()
        {
            Text = "Logger";
            txtAddress = AddBox("Module (host:port)", "");
            txtCommand = AddBox("Command", "$TR");
            txtCompared = AddBox("Expected answer (empty: any)", "");
            txtInterval = AddBox("Interval (ms)", "1000");
            txtLoops = AddBox("Loops (0: until Stop)", "0");
            txtFileName = AddBox("Log file (empty: date-time name)", "");
            txtSaveInterval = AddBox("Split size (KB)", "1024");
            cbSaveMode.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSaveMode.Items.AddRange(new object[] { "Split by size", "Split by date", "Split manually" });
            cbSaveMode.SelectedIndex = 0;
            cbSaveMode.SetBounds(230, 206, 200, 23);
            btnStart.Text = "Start";
            btnStart.Location = new Point(10, 240);
            btnStart.Click += (s, e) =>
            {
                try { StartLog(); }
                catch (Exception err) { EventCenter.Raise("Logger Start Failed", err.Message); }
            };
            btnStop.Text = "Stop";
            btnStop.Location = new Point(100, 240);
            btnStop.Click += (s, e) => StopLog();
            lbCounts.SetBounds(10, 275, 420, 20);
            Controls.AddRange(new Control[] { cbSaveMode, btnStart, btnStop, lbCounts });
            ClientSize = new Size(440, 300);
            timer.Tick += (s, e) => SendCommand();
        }

        private TextBox AddBox(string label, string text)
        {
            // Each earlier row added a label and a box, so Controls.Count / 2 is the row number:
            // the third box (Count 4) goes at 10 + 2 * 28 = 66. The seventh box lands at 178, and
            // the combo box is placed by hand at 206, the next row.
            int top = 10 + Controls.Count / 2 * 28;
            Label lb = new Label();
            lb.Text = label;
            lb.SetBounds(10, top, 210, 20);
            TextBox box = new TextBox();
            box.Text = text;
            box.SetBounds(230, top, 200, 23);
            Controls.Add(lb);
            Controls.Add(box);
            return box;
        }

        private void StartLog()
        {
            // A text without ':' leaves address[1] missing and throws IndexOutOfRangeException. A
            // bad number makes the Parse calls below throw in the same way. The Start button's
            // handler reports either.
            string[] address = txtAddress.Text.Split(':');
            log.io = new CIO(address[0], int.Parse(address[1]));
            log.cmdPtn = new CmdDebug("Logger");
            log.cmdPtn.sendStr = txtCommand.Text;
            log.comparedStr = txtCompared.Text;
            log.sendLoopCnt = uint.Parse(txtLoops.Text);
            // The counters restart at each Start, so a run reports only its own loops.
            log.timeoutCnt = log.errorCnt = loopCnt = 0;
            log.finished = false;
            file.saveMode = (short)cbSaveMode.SelectedIndex;
            // short.Parse throws for sizes above 32767 KB.
            file.saveInterval = short.Parse(txtSaveInterval.Text);
            file.fileName = txtFileName.Text;
            file.ifDefaultName = file.fileName == "";
            OpenFile();
            timer.Interval = int.Parse(txtInterval.Text);
            timer.Start();
        }

        /// <summary>
        /// Opens the log file under a new date-time stamp, after the given name or as the whole name.
        /// </summary>
        private void OpenFile()
        {
            // fileDate keeps the day the file was opened; date mode compares today against it on
            // each tick.
            fileDate = DateTime.Today;
            file.fileStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss_fff");
            // "run.log" becomes "run_<stamp>.log", where the stamp is the current time to the
            // millisecond, so each split gets a new name. An empty name gives "<stamp>.log" in the
            // working directory.
            string name = file.ifDefaultName ? file.fileStamp + ".log"
                : Path.ChangeExtension(file.fileName, null) + "_" + file.fileStamp + Path.GetExtension(file.fileName);
            file.useLog = new StreamWriter(name);
        }

        private void SendCommand()
        {
            // Send blocks the UI thread, and each byte may wait up to one second. An IOException
            // from a closed connection is not caught in this handler.
            bool answered = log.io.Send(log.cmdPtn) == 0;
            string answer = answered ? log.cmdPtn.returnStr : "timeout";
            // A time-out counts only as a time-out, never also as an error. An empty expected
            // answer turns error counting off.
            if (!answered)
                log.timeoutCnt++;
            else if (log.comparedStr != "" && answer != log.comparedStr)
                log.errorCnt++;
            loopCnt++;
            file.useLog.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + log.cmdPtn.sendStr + "\t" + answer);
            // Flushing pushes each line to the stream, so the size check below sees it.
            file.useLog.Flush();
            lbCounts.Text = "Loops: " + loopCnt + "   Timeouts: " + log.timeoutCnt + "   Errors: " + log.errorCnt;
            // The loop limit is checked first, so the last loop stops the run without opening a
            // new file even when a split is due. With loops 3, the third tick makes loopCnt 3 and
            // calls StopLog.
            if (log.sendLoopCnt != 0 && loopCnt >= log.sendLoopCnt)
                StopLog();
            else if (file.saveMode == 0 && file.useLog.BaseStream.Length >= file.saveInterval * 1024L
                || file.saveMode == 1 && DateTime.Today != fileDate)
            {
                file.useLog.Close();
                OpenFile();
            }
        }

        private void StopLog()
        {
            // StopLog runs from Stop, from the last loop and from closing the form. When no run is
            // going, it returns before touching a file or connection that may not be open.
            if (!timer.Enabled)
                return;
            timer.Stop();
            file.useLog.Close();
            log.io.Close();
            log.finished = true;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            StopLog();
            base.OnFormClosed(e);
        }
    }
}
