/*
 * Drives a shown window through its named controls to check dropping files, reordering the list,
 * merging, stopping and rewriting the output. Each test clears Program's file list and default
 * offset before the form is made, because the form and Program share that static state. Drop
 * raises the button's drag-drop handler directly. PumpUntil keeps messages flowing so the form's
 * timer and its callbacks can run while a test waits on a condition.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Tardis.Tests
{
    // The window jobs, each through a real TardisForm driven by its controls' names.
    public class WindowTests : TempFolder
    {
        private readonly TardisForm form;

        public WindowTests()
        {
            // Program's file list and default offset are static, so without this reset they would
            // carry files and a zone from the previous test into the new form.
            Program.SetFileList(new string[0]);
            Program.SetDefaultUTCTime(-1);
            form = new TardisForm();
            form.Show();
        }

        public override void Dispose()
        {
            // The form is disposed first, before base.Dispose deletes the folder holding the
            // dropped logs.
            form.Dispose();
            base.Dispose();
        }

        private T Find<T>(string name) where T : Control
        {
            // Searches nested controls by name. Single fails the test unless exactly one control
            // has that name.
            return (T)form.Controls.Find(name, true).Single();
        }

        private void Drop(params string[] files)
        {
            // The paths go in the file-drop format that a real drag would carry.
            DragEventArgs drop = new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Move, DragDropEffects.Move);
            // OnDragDrop is protected, so reflection calls it on the log file button to raise that
            // button's DragDrop event.
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Find<Button>("logFileButton"), new object[] { drop });
        }

        private static void PumpUntil(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Application.DoEvents runs pending messages, timer ticks included, on the test's own
            // thread; without it the form could never change while this loop waits. The 60-second
            // limit fails the test instead of letting it hang.
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 60, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
            }
        }

        // Clicks Merge Logs and waits until the worker has written the output and the timer has seen it end.
        private string[] Merge(string output)
        {
            Find<TextBox>("textOutputPath").Text = output;
            Find<Button>("processButton").PerformClick();
            PumpUntil(() => File.Exists(output) && !Program._bProcessContinue);
            Stopwatch watch = Stopwatch.StartNew();
            // A further 300 ms of pumping gives the form's timer a chance to tick after the worker
            // has finished.
            PumpUntil(() => watch.ElapsedMilliseconds > 300);
            return Body(output);
        }

        [Fact]
        public void WindowOpensWithItsImagesAndIcon()
        {
            // The title, the icon and the three background images must all be present once the
            // form is shown.
            Assert.StartsWith("TARDIS v", form.Text);
            Assert.NotNull(form.Icon);
            Assert.NotNull(Find<Button>("logFileButton").BackgroundImage);
            Assert.NotNull(Find<Button>("progressButton").BackgroundImage);
            Assert.NotNull(Find<PictureBox>("pictureAxe").BackgroundImage);
        }

        [Fact]
        public void DroppedFilesFillTheListOffsetAndOutputPath()
        {
            string first = Write("first.log", "2010-07-20 14:11:36.153 +10:00 a");
            Drop(first);
            // With one file the merge button stays disabled; the second drop enables it.
            Assert.False(Find<Button>("processButton").Enabled);

            Drop(Write("second.log", "2010-07-20 14:11:37.000 -05:00 b"));

            Assert.Equal(new[] { first, Path.Combine(dir, "second.log") }, Find<ListBox>("listofFiles").Items.Cast<string>());
            Assert.True(Find<Button>("processButton").Enabled);
            // The offset box takes +10:00 from the first file, not -05:00 from the second. The
            // default name comes from the first file's time and is joined to its folder with a
            // backslash.
            Assert.Equal("+10:00", Find<TextBox>("textUTC").Text);
            Assert.Equal(dir + "\\ComboLog_2010-07-20_141136.txt", Find<TextBox>("textOutputPath").Text);
        }

        [Fact]
        public void UpDownAndDelReorderTheListAndProgramsFiles()
        {
            string[] files = { Write("a.log", "a"), Write("b.log", "b"), Write("c.log", "c") };
            Drop(files);
            ListBox list = Find<ListBox>("listofFiles");

            // Worked example: starting from a, b, c, selecting c and pressing Up gives a, c, b.
            // Selecting a and pressing Down gives c, a, b. Deleting index 1 leaves c, b. The list
            // box and Program's list change together.
            list.SelectedIndex = 2;
            Find<Button>("buttonUp").PerformClick();
            Assert.Equal(new[] { files[0], files[2], files[1] }, list.Items.Cast<string>());
            Assert.Equal(new[] { files[0], files[2], files[1] }, Program.GetFileList());

            list.SelectedIndex = 0;
            Find<Button>("buttonDown").PerformClick();
            Assert.Equal(new[] { files[2], files[0], files[1] }, Program.GetFileList());

            list.SelectedIndex = 1;
            Find<Button>("buttonDelete").PerformClick();
            Assert.Equal(new[] { files[2], files[1] }, list.Items.Cast<string>());
            Assert.Equal(new[] { files[2], files[1] }, Program.GetFileList());
        }

        [Fact]
        public void MergeShowsTheAxeThenProgressAndASecondClickStopsIt()
        {
            string big = Path.Combine(dir, "big.log");
            DateTime start = new DateTime(2010, 7, 20, 10, 0, 0);
            // Writes 300,000 lines one millisecond apart starting at 10:00:00, so the last is
            // 10:04:59.999. That is enough lines for the merge to be caught partway through.
            File.WriteAllLines(big, Enumerable.Range(0, 300000).Select(i => start.AddMilliseconds(i).ToString("yyyy-MM-dd HH:mm:ss.fff") + " +10:00 line " + i));
            Drop(big, Write("small.log", "2010-07-20 09:00:00.000 +10:00 earliest"));
            Button process = Find<Button>("processButton");
            PictureBox axe = Find<PictureBox>("pictureAxe");
            Panel panel = Find<Panel>("panelOverFloor");
            int startX = panel.Left;
            string output = Path.Combine(dir, "out.txt");
            Find<TextBox>("textOutputPath").Text = output;

            process.PerformClick();
            // While merging, the button reads Stop Merge and the axe shows. During output it reads
            // Stop Output, the axe hides and the panel moves right from where it started.
            PumpUntil(() => process.Text == "Stop Merge" && axe.Visible);
            PumpUntil(() => process.Text == "Stop Output" && !axe.Visible && panel.Left > startX);
            // The second click stops the output. The file then ends with the abort line and holds
            // fewer lines than the big log, yet the time boxes still show the earliest and latest
            // times of all merged lines.
            process.PerformClick();
            PumpUntil(() => !Program._bProcessContinue && process.Text == "Merge Logs");

            Assert.EndsWith("*** TARDIS Processing Aborted ***", File.ReadAllLines(output).Last());
            Assert.True(File.ReadAllLines(output).Length < 300000);
            Assert.Equal("2010-07-20 09:00:00.000", Find<TextBox>("textStartTime").Text);
            Assert.Equal("2010-07-20 10:04:59.999", Find<TextBox>("textEndTime").Text);
        }

        [Fact]
        public void UtcOffsetAndLocalTimeRebaseTheRewrittenOutput()
        {
            Drop(Write("a.log", "2010-07-20 14:00:00.000 +10:00 a"), Write("b.log", "2010-07-20 04:30:00.000 +00:00 b"));
            string output = Path.Combine(dir, "out.txt");
            Merge(output);
            TextBox start = Find<TextBox>("textStartTime");
            Assert.Equal("2010-07-20 14:00:00.000", start.Text);
            start.Text = "";
            Find<TextBox>("textEndTime").Text = "";
            TextBox utc = Find<TextBox>("textUTC");

            // A one-digit hour is shown in red and a two-digit one in black.
            utc.Text = "+1:00";
            Assert.Equal(Color.Red, utc.ForeColor);
            utc.Text = "+02:00";
            Assert.Equal(Color.Black, utc.ForeColor);
            // Rewrite at +02:00: a, at 14:00 +10:00, is 04:00 UTC, so it becomes 06:00; b, at
            // 04:30 UTC, becomes 06:30. The start and end boxes were emptied first so that no
            // range limits the rewrite.
            Find<Button>("buttonRedoOutput").PerformClick();
            Assert.Equal(new[] { "2010-07-20 06:00:00.000\tAA  \t a", "2010-07-20 06:30:00.000\tBB  \t b" }, Body(output));

            string zone = Environment.GetEnvironmentVariable("TZ");
            SetLocalZone("America/St_Johns");
            try
            {
                // Ticking local time fills the offset box with the local zone's half-hour offset,
                // such as -03:30, and the rewrite then gives 04:00 UTC plus that offset.
                Find<CheckBox>("checkBoxLocalTime").Checked = true;
                TimeSpan offset = TimeZoneInfo.FindSystemTimeZoneById("America/St_Johns").GetUtcOffset(DateTime.Now);
                Assert.Equal("-0" + (-offset.Hours) + ":30", utc.Text);
                Assert.Equal(Color.Black, utc.ForeColor);
                Find<Button>("buttonRedoOutput").PerformClick();
                Assert.Equal(DateTime.Parse("2010-07-20 04:00:00").Add(offset).ToString("yyyy-MM-dd HH:mm:ss.fff") + "\tAA  \t a", Body(output)[0]);
            }
            finally
            {
                // The earlier TZ is restored even when an assertion fails, so later tests see the
                // zone they started with.
                SetLocalZone(zone);
            }
        }

        // As if the program had started in that zone: the framework keeps the first zone it read.
        private static void SetLocalZone(string zone)
        {
            // A null zone, as happens when TZ was unset, removes the variable again.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            // The cached zone lives in a private static field of TimeZone. Emptying it makes the
            // next read rebuild the zone from TZ.
            typeof(TimeZone).GetField("currentTimeZone", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void StartAndEndTimeLimitTheRewrittenOutputToTheirRange()
        {
            // File a starts with an untimed line before 36; file b holds 38 to 40.
            Drop(Write("a.log", "no time yet", "2010-07-20 14:00:36.000 +10:00 36", "2010-07-20 14:00:37.000 +10:00 37"),
                Write("b.log", "2010-07-20 14:00:38.000 +10:00 38", "2010-07-20 14:00:39.000 +10:00 39", "2010-07-20 14:00:40.000 +10:00 40"));
            string output = Path.Combine(dir, "out.txt");
            Merge(output);
            TextBox start = Find<TextBox>("textStartTime");
            TextBox end = Find<TextBox>("textEndTime");

            // Limits of 37 to 39 keep both end points and drop 36 and 40, while the untimed first
            // line stays.
            start.Text = "2010-07-20 14:00:37.000";
            end.Text = "2010-07-20 14:00:39.000";
            Find<Button>("buttonRedoOutput").PerformClick();
            Assert.Equal(new[] { "no time yet", " 37", " 38", " 39" }, Body(output).Select(l => l.Split('\t')[2]));

            // The unreadable start turns red, yet 36 stays out, so the earlier 37 limit still
            // holds. The empty end lifts the upper limit, and 40 returns.
            start.Text = "not a time";
            Assert.Equal(Color.Red, start.ForeColor);
            end.Text = "";
            Find<Button>("buttonRedoOutput").PerformClick();
            Assert.Equal(new[] { "no time yet", " 37", " 38", " 39", " 40" }, Body(output).Select(l => l.Split('\t')[2]));
        }

        [Fact]
        public void OutputFileBoxSetsWhereTheMergeIsWritten()
        {
            Drop(Write("a.log", "2010-07-20 14:00:00.000 +10:00 a"), Write("b.log", "2010-07-20 14:00:01.000 +10:00 b"));
            string chosen = Path.Combine(dir, "chosen.txt");

            // The path typed in the box is used, and no file with the default name is created
            // beside the logs.
            Assert.Equal(new[] { "2010-07-20 14:00:00.000\tAA  \t a", "2010-07-20 14:00:01.000\tBB  \t b" }, Merge(chosen));
            Assert.False(File.Exists(Path.Combine(dir, "ComboLog_2010-07-20_140000.txt")));
        }
    }
}
