/*
 * Builds the module's alarm command lines, sends each through CIO.Send and turns the answer into a
 * status code and, for reads, a number. Every method goes through Ask, which counts an answer not
 * starting with "!" as a refusal. Reads then parse the text after the "!" with the invariant
 * culture, so "." is always the decimal point. The caller's ref value is changed only on status 0.
 */
using System.Globalization;

namespace Protocol
{
    /// <summary>
    /// The module's temperature alarm commands. Each call returns 0 on success, 1 when no answer
    /// came, 2 when the module refused and 3 when its answer cannot be read.
    /// </summary>
    public static class AIProtocol
    {
        /// <summary>
        /// Status 1 from Send passes through unchanged, and an IOException from Send reaches the
        /// caller uncaught.
        /// </summary>
        private static short Ask(CIO io, CmdDebug dbg, string command)
        {
            dbg.sendStr = command;
            short result = io.Send(dbg);
            if (result == 0 && !dbg.returnStr.StartsWith("!"))
                result = 2;
            return result;
        }

        private static short Read(CIO io, CmdDebug dbg, string command, out float value)
        {
            value = 0;
            short result = Ask(io, dbg, command);
            // A bare "!" leaves an empty string, which fails to parse and gives 3.
            if (result == 0 && !float.TryParse(dbg.returnStr.Substring(1), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                result = 3;
            return result;
        }

        public static short Get_SC_TemperatureAlarmLimit(CIO io, ref CmdDebug dbg, short index, ref float limit)
        {
            short result = Read(io, dbg, "$TL" + index, out float value);
            if (result == 0)
                limit = value;
            return result;
        }

        public static short Set_SC_TemperatureAlarmLimit(CIO io, ref CmdDebug dbg, short index, float limit)
        {
            // The sign is always written, which keeps index and value apart: index 1 with 50 sends
            // "$TL1+50.0", and with -12.5 sends "$TL1-12.5".
            return Ask(io, dbg, "$TL" + index + limit.ToString("+0.0;-0.0", CultureInfo.InvariantCulture));
        }

        public static short Get_SC_TemperatureAlarmRange(CIO io, ref CmdDebug dbg, ref float range)
        {
            short result = Read(io, dbg, "$TR", out float value);
            if (result == 0)
                range = value;
            return result;
        }

        public static short Set_SC_TemperatureAlarmRange(CIO io, ref CmdDebug dbg, float range)
        {
            return Ask(io, dbg, "$TR" + range.ToString("0.0", CultureInfo.InvariantCulture));
        }

        public static short Get_SC_Relay_DelayProtect(CIO io, ref CmdDebug dbg, ref short seconds)
        {
            short value = 0;
            short result = Ask(io, dbg, "$RD");
            // Only whole numbers parse: "!30" gives 30, while "!30.5" gives status 3.
            if (result == 0 && !short.TryParse(dbg.returnStr.Substring(1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                result = 3;
            if (result == 0)
                seconds = value;
            return result;
        }

        public static short Set_SC_Relay_DelayProtect(CIO io, ref CmdDebug dbg, short seconds)
        {
            return Ask(io, dbg, "$RD" + seconds.ToString(CultureInfo.InvariantCulture));
        }
    }
}
