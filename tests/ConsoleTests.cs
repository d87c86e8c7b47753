/*
 * Runs the built program under Mono as a separate process for each command-line job and checks the
 * files it writes. Run quotes every argument, points the process's temporary folder and language
 * at this test's folder and culture, and returns what the program printed. The tests then read the
 * output file, most of them through Body, which drops the header and the file index. The expected
 * lines show the output format: a time to the millisecond, a four-character flag column, then the
 * message text that follows the time stamp.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

namespace Tardis.Tests
{
    // The command-line jobs, each through Tardis.exe run under Mono with arguments.
    public class ConsoleTests : TempFolder
    {
        /// <summary>
        /// Passed to every run as LANG. The merge test changes it partway through to repeat the
        /// merge, and xUnit's fresh instance for each test resets it for the next test.
        /// </summary>
        private string culture = "C.UTF-8";

        private string Run(params string[] args)
        {
            // Each argument, the program path included, is wrapped in double quotes so that a path
            // with spaces stays a single argument.
            ProcessStartInfo start = new ProcessStartInfo("mono", string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tardis.exe") }.Concat(args).Select(a => "\"" + a + "\"")));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // TMPDIR sends the program's temporary files into the test folder. The zip test relies
            // on this when it expects the extracted members directly under dir.
            start.EnvironmentVariables["TMPDIR"] = dir;
            start.EnvironmentVariables["LANG"] = culture;
            using (Process process = Process.Start(start))
            {
                // Standard output is read to its end before waiting, so a long help text cannot
                // fill the pipe and leave both processes waiting on each other.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        [Fact]
        public void MergeOrdersTheLinesOfAllFilesByTimeWithTheirFlags()
        {
            // This first line's +10:00 is the first offset found in the first file, so every
            // expected time below is given in that zone.
            string syslog = Write("syslog.log",
                "2010-07-20 14:11:36.153\t+10:00\tstart",
                "2010-07-20 14:11:40.000\t+10:00\tsame time A",
                "a line with no time");
            // Each line uses a different time style: a +02:00 offset, a month-first date with
            // AM/PM, a UTC line with a month name, and a time with no offset. Times without an
            // offset keep their clock value in the output.
            string trace = Write("trace.log",
                "2010-07-20 06:11:40.000 +02:00 same time B",
                "7/20/2010 12:11:42 PM noon line",
                "Logging started at 20-JUL-2010 04:11:41.000 (UTC)",
                "2010-07-20 14:11:37.000 no offset");
            string output = Path.Combine(dir, "out.txt");

            Run("-I", syslog, trace, "-O", output);

            string[] all = File.ReadAllLines(output);
            // The header and file index rows carry the all-zero time. Each file's flag pairs its
            // upper-cased initial with its place in the list: S then A for the first file, T then
            // B for the second.
            Assert.Contains("0000-00-00 00:00:00.000\t    \tAll times are relative to the +10:00 time zone", all);
            Assert.Contains("0000-00-00 00:00:00.000\tSA  \t" + syslog, all);
            Assert.Contains("0000-00-00 00:00:00.000\tTB  \t" + trace, all);
            // Worked example: 06:11:40 at +02:00 is 04:11:40 UTC, which is 14:11:40 at +10:00, the
            // same time as "same time A". Likewise 04:11:41 UTC becomes 14:11:41. The untimed
            // syslog line takes the time of the line before it plus an X, and '|' marks each line
            // whose time is shared with another file.
            string[] merged = {
                "2010-07-20 12:11:42.000\tTB  \t noon line",
                "2010-07-20 14:11:36.153\tSA  \tstart",
                "2010-07-20 14:11:37.000\tTB  \t no offset",
                "2010-07-20 14:11:40.000\tSA |\tsame time A",
                "2010-07-20 14:11:40.000\tSAX|\ta line with no time",
                "2010-07-20 14:11:40.000\tTB |\t same time B",
                "2010-07-20 14:11:41.000\tTB  \tLogging started at 20-JUL-2010 04:11:41.000 (UTC)" };
            Assert.Equal(merged, Body(output));

            // A machine whose culture has its own month names and calendar merges the same.
            culture = "ar_SA.UTF-8";
            Run("-I", syslog, trace, "-O", output);
            Assert.Equal(merged, Body(output));

            // More than a hundred input files.
            string[] many = Enumerable.Range(0, 101).Select(i => Write("many/" + i + ".log", "2010-07-20 14:11:36.153 +10:00 file " + i)).ToArray();
            Run(new[] { "-I" }.Concat(many).Concat(new[] { "-O", output }).ToArray());
            // Only the line from the 101st file, named 100, is checked, which shows that the
            // inputs were not cut off at a hundred.
            Assert.Contains(Body(output), line => line.EndsWith("\t file 100"));
        }

        [Fact]
        public void DefaultOutputIsNamedAfterTheFirstOffsetTimeBesideTheFirstFile()
        {
            string noOffset = Write("first/plain.log", "7/20/2010 2:00:00 PM no offset here");
            string withOffset = Write("second/offset.log", "2010-07-20 14:11:36.153 +10:00 first offset");

            // Neither run gives -O. The name comes from the second file's time, the first time
            // with an offset, while the folder comes from the first file.
            Run("-I", noOffset, withOffset);
            Assert.True(File.Exists(Path.Combine(dir, "first", "ComboLog_2010-07-20_141136.txt")));

            // When no line has an offset time, the name ends in notime instead.
            Run("-I", noOffset);
            Assert.True(File.Exists(Path.Combine(dir, "first", "ComboLog_notime.txt")));
        }

        [Fact]
        public void NoInputFilePrintsTheArgumentHelp()
        {
            // Putting -O directly after -I leaves the input list empty, so the program prints its
            // argument help to standard output and writes no file.
            string printed = Run("-I", "-O", Path.Combine(dir, "out.txt"));

            Assert.Contains("Commandline arguments are:", printed);
            Assert.Contains(" -I files     - Input file list", printed);
            Assert.False(File.Exists(Path.Combine(dir, "out.txt")));
        }

        [Fact]
        public void ZipMembersAreMergedBarIniDmpAndComboLogs()
        {
            string zip = Path.Combine(dir, "logs.zip");
            using (ZipArchive archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
            {
                // The archive holds a folder entry and five files whose seconds run from 30 to 34
                // in the order of the names.
                archive.CreateEntry("logs/");
                string[] names = { "one.log", "two.log", "setup.INI", "crash.dmp", "ComboLog_old.txt" };
                for (int i = 0; i < names.Length; i++)
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(names[i]).Open()))
                        writer.WriteLine("2010-07-20 14:11:3{0}.000 +10:00 {1}", i, names[i]);
            }
            string output = Path.Combine(dir, "out.txt");

            Run("-I", zip, "-O", output);

            string[] all = File.ReadAllLines(output);
            // Only the two .log members are merged. The folder, the upper-case INI, the dump and
            // the ComboLog member stay out, and the index letters count only the merged members.
            Assert.Contains("0000-00-00 00:00:00.000\tOA  \t" + Path.Combine(dir, "one.log"), all);
            Assert.Contains("0000-00-00 00:00:00.000\tTB  \t" + Path.Combine(dir, "two.log"), all);
            Assert.Equal(new[] { "2010-07-20 14:11:30.000\tOA  \t one.log", "2010-07-20 14:11:31.000\tTB  \t two.log" }, Body(output));
        }

        [Fact]
        public void PacketTextGivesOneLinePerFramePlusItsTypeIdBlock()
        {
            // A packet capture exported as text. Frame 1 carries an application-layer block after
            // its TCP lines; frame 2 has only TCP.
            string pcap = Write("capture.pcap_txt",
                "Frame 1: 60 bytes on wire (480 bits), 60 bytes captured (480 bits)",
                "    Arrival Time: Jul 20, 2010 14:11:36.153000000 AUS Eastern Standard Time",
                "Internet Protocol, Src: 10.0.0.1 (10.0.0.1), Dst: 10.0.0.2 (10.0.0.2)",
                "Transmission Control Protocol, Src Port: iec-104 (2404), Dst Port: 50000 (50000)",
                "    Source port: iec-104 (2404)",
                "    Destination port: 50000 (50000)",
                "    Flags: 0x18 (PSH, ACK)",
                "IEC 60870-5-104-Asdu: ASDU=1 M_SP_NA_1 Spont IOA=1001",
                "    TypeID: M_SP_NA_1 (1)",
                "    IOA: 1001",
                "    Value: ON",
                "",
                "Frame 2: 54 bytes on wire (432 bits), 54 bytes captured (432 bits)",
                "    Arrival Time: Jul 20, 2010 14:11:37.000000000 AUS Eastern Standard Time",
                "Internet Protocol, Src: 10.0.0.2 (10.0.0.2), Dst: 10.0.0.1 (10.0.0.1)",
                "Transmission Control Protocol, Src Port: 50000 (50000), Dst Port: iec-104 (2404)",
                "    Source port: 50000 (50000)",
                "    Destination port: iec-104 (2404)",
                "    Flags: 0x10 (ACK)");
            string output = Path.Combine(dir, "out.txt");

            Run("-I", pcap, "-O", output);

            // Each frame becomes one line at its arrival time, cut to milliseconds, with addresses
            // and port numbers taken from inside the parentheses. The block's header and TypeID
            // lines do not appear, but the lines after TypeID do, each at the frame's time.
            Assert.Equal(new[] {
                "2010-07-20 14:11:36.153\tCA  \tSrc IP: 10.0.0.1, Dst IP: 10.0.0.2, Src Port: 2404, Dst Port: 50000, Flags: 0x18 (PSH, ACK)",
                "2010-07-20 14:11:36.153\tCA  \t    IOA: 1001",
                "2010-07-20 14:11:36.153\tCA  \t    Value: ON",
                "2010-07-20 14:11:37.000\tCA  \tSrc IP: 10.0.0.2, Dst IP: 10.0.0.1, Src Port: 50000, Dst Port: 2404, Flags: 0x10 (ACK)" },
                Body(output));
            // No line may end in a carriage return before the platform's newline.
            Assert.DoesNotContain("\r" + Environment.NewLine, File.ReadAllText(output));
        }
    }
}
