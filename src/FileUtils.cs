using System.IO;
using System.Windows.Forms;
using Utility;
using CommuIO;

namespace LANNOTRA
{
    /// <summary>
    /// Settings for how one log file is split and named; saveMode picks the trigger and
    /// saveInterval is read against it.
    /// </summary>
    public struct FilePattern
    {
        public short saveMode;         // 0:file size, 1:date, 2:manually
        public short saveInterval;
        public bool ifDefaultName;
        public string fileName;
        public StreamWriter useLog;
        public string fileStamp;
    }

    /// <summary>
    /// State for one monitored connection, holding the command loop, timing ticks and timeout and
    /// error counters.
    /// </summary>
    public struct LogPattern
    {
        public CIO io;
        /// <summary>
        /// Stored as double ticks so elapsed time is a plain subtraction.
        /// </summary>
        public double preTicks;        // save previous ticks, to compute timeout
        public double nextCmdTicks;    // next command send ticks
        public string comparedStr;     // compare with returnStr
        public short compareMode;      // STRING_MODE or ARRAY_MODE
        public CmdDebug cmdPtn;        // command pattern
        public uint sendLoopCnt;       // sendLoop
        public short errType;          // 1:printf, 2:messageBox
        public uint timeoutCnt;        // record timeout times
        public uint errorCnt;          // com errorCnt
        public bool finished;          // if finish sendLoop
    }
}
