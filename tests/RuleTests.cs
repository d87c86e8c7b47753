/*
 * Calls Program's static time and list rules directly, with no process or window involved. The
 * theories feed single lines through the time stamp parser and the offset finder. The facts fill
 * or set Program's shared entry list and then check its order, flags and time shifts. Call reaches
 * private setup steps by reflection, so these tests depend on Program's static state being
 * prepared in the order they call.
 */
using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tardis.Tests
{
    // The rules the jobs rest on, called directly on Program.
    public class RuleTests
    {
        private static void Call(string name)
        {
            // Finds a private, static, parameterless method of Program by name and runs it. A
            // wrong name leaves GetMethod returning null, and the test fails on the call.
            typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>
        /// utcBase is in minutes. The first row moves -05:00 to -10:00 (-600), taking 14:11 back to
        /// 09:11. rest is where the message begins: 23 characters of time plus 7 of offset gives
        /// 30. A bad date still gives 30 but a zero time, and a date that is not at the start
        /// leaves the whole line as the message (0).
        /// </summary>
        [Theory]
        [InlineData("2010-07-20 14:11:36.153 -05:00 msg", -600, "2010-07-20 09:11:36.153", 30)]
        [InlineData("2010-07-20 14:11.36.153 no offset read", -1, "2010-07-20 14:11:36.153", 23)]
        [InlineData("2010-13-40 14:11:36.153 +10:00 no such day", 600, "0000-00-00 00:00:00.000", 30)]
        [InlineData("           Citect Diagnostics        2010-07-20 14:11:36", 600, "2010-07-20 14:11:36.000", 0)]
        [InlineData("7/20/2010 12:11:42 AM midnight", 600, "2010-07-20 00:11:42.000", 21)]
        [InlineData("8/22/2010 6:18:14 PM evening", 600, "2010-08-22 18:18:14.000", 20)]
        [InlineData("30-MAR-2012 06:24:06.138 ctedit line", -300, "2012-03-30 01:24:06.138", 25)]
        [InlineData("no time here", 600, "0000-00-00 00:00:00.000", 0)]
        public void TimeStampStylesAreReadAndShiftedToTheBase(string line, int utcBase, string expected, int rest)
        {
            // Starting at -1 shows that every row, even one with no time, writes the offset.
            int restOffset = -1;

            Assert.Equal(expected, Program.TSToString(Program.TimeStampToInt64(line, utcBase, ref restOffset)));
            Assert.Equal(rest, restOffset);
        }

        [Theory]
        [InlineData("2010-07-20 14:11:36.153\t-05:30\tmsg", "-05:30")]
        [InlineData("Logging started at 30-MAR-2012 06:24:06.138 (UTC)", "+00:00")]
        [InlineData("30-MAR-2012 06:24:06.138 ctedit line", "+00:00")]
        public void UtcOffsetsAreFoundInLogLines(string text, string expected)
        {
            // Both the UTC line and the day-month-year style give +00:00. Each call sets Program's
            // shared default offset.
            Assert.True(Program.SetDefaultUTCTime(text));
            Assert.Equal(expected, Program.UTCDefaultToString());
        }

        [Fact]
        public void EntriesAreOrderedByTimeAndFlaggedForNoTimeAndSharedTimes()
        {
            // The base is set to +10:00 and the list is reset before the lines go in. The second
            // argument of AddLogLine is the file's place: 0 for A, 1 for B.
            Program.SetDefaultUTCTime(600);
            Call("InitLogHandling");
            Func<string, string, string> at = (time, message) => "2010-07-20 " + time + ".000 +10:00 " + message;
            Program.AddLogLine(at("14:00:10", "a10"), 0);
            Program.AddLogLine(at("14:00:40", "a40"), 0);
            Program.AddLogLine("no time", 0);
            Program.AddLogLine(at("14:00:05", "b05"), 1);
            Program.AddLogLine(at("14:00:20", "b20"), 1);
            Program.AddLogLine(at("14:00:10", "b10"), 1);
            Program.AddLogLine(at("14:00:20", "a20"), 0);
            Program.AddLogLine(at("14:00:10", "a10 again"), 0);

            Call("SetListFlagging");

            // Ties keep the order in which lines were added. The untimed line takes a40's time
            // plus an X. '|' appears only where lines from both files share a time, so a40 and the
            // untimed line, both from file A, get none.
            Assert.Equal(new[] {
                "14:00:05 B   b05", "14:00:10 A | a10", "14:00:10 B | b10", "14:00:10 A | a10 again",
                "14:00:20 B | b20", "14:00:20 A | a20", "14:00:40 A   a40", "14:00:40 AX  no time" },
                Program._logEntries.Select(e => Program.TSToString(e.TimeStamp).Substring(11, 8) + " " + Program.TSToFlags(e.TimeStamp).Substring(1) + " " + e.LogMessage.Trim()));
        }

        [Fact]
        public void RebaseShiftsTimedEntriesOnceAndKeepsTheirFlags()
        {
            Program._logEntries.Clear();
            Program._logEntries.AddLast(new LogEntry(1, "no time"));
            // The added 6 rides in the ticks beside 01:30 and must come through the shift
            // unchanged.
            Program._logEntries.AddLast(new LogEntry(new DateTime(2010, 7, 20, 1, 30, 0).Ticks + 4 + 2, "file B, shared time"));
            Program.LogUTCBase = -150;

            // Going from -150 to 600 minutes is a shift of 750 minutes, or 12:30, so 01:30 becomes
            // 14:00. The second call finds the base already at 600 and changes nothing, and the
            // untimed stamp of 1 is never moved.
            Program.RebaseLogsUTC(600);
            Program.RebaseLogsUTC(600);
            Assert.Equal(new long[] { 1, new DateTime(2010, 7, 20, 14, 0, 0).Ticks + 6 }, Program._logEntries.Select(e => e.TimeStamp));
            Assert.Equal(600, Program.LogUTCBase);
        }
    }
}
