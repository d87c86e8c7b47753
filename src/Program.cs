/*
 * Merges many timestamped text logs, packet-capture text exports and zip archives of logs into one
 * time-ordered combined log, either from the form or from command-line arguments. AddFiles
 * collects absolute paths, expands zips, finds the first UTC offset and picks a default output
 * name. DoWork then reads each file, converts each line's timestamp to DateTime ticks at the
 * default offset, and inserts it into one sorted linked list. The file index and two flag bits are
 * packed into the lowest decimal digits of each tick value. SetListFlagging marks ties between
 * files, and DoOutput rebases the times and writes the list. All of this state lives in static
 * fields, shared by the form, the console path and the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Tardis
{
    /// <summary>
    /// Every piece of state is a static field, so the list, cursor, counters and output path are
    /// shared by the form, the console run and the worker thread started by ProcessFiles.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Timestamps are DateTime ticks of 100 ns. Dividing and multiplying by 1000 clears the
        /// last three decimal digits, which carry the file index and flags rather than time, so 0.1
        /// ms is the finest time kept. Example: T + 14, where T ends in 000, rounds back to T.
        /// </summary>
        public const long TimeRounding = 1000;
        /// <summary>
        /// File i adds i*4, and the two flag bits (1 and 2) fit below that stride. With rounding at
        /// 1000, file indexes up to 249 stay out of the time digits.
        /// </summary>
        public const long TimeNoFlags = 4; // *****!! THIS HAS TO BE A MULTIPLE OF 4 AND equal to or greater than # of allowable flags !!!*****

        /// <summary>
        /// Set on lines with no timestamp of their own: AddLogLine gives them the previous rounded
        /// time plus 1.
        /// </summary>
        private const int FlagNoTime = 1;
        /// <summary>
        /// Added by SetListFlagging when entries from different files share one rounded time.
        /// </summary>
        private const int FlagSameTime = 2;
        private const int CapacityDelta = 10000;
        /// <summary>
        /// Used as the 100 scale for progress percent and as the starting size of fileListType.
        /// </summary>
        private const int fileListCount = 100;

        #region Declarations

        /// <summary>
        /// Holds full paths, deduplicated by AddFiles. A file's position here is the index packed
        /// into its timestamps and the letter shown for it in the output.
        /// </summary>
        static List<string> _fileList = new List<string>(); // The list of files to concatenate

        /// <summary>
        /// The loops in DoWork, ProcessPcapTextFile and DoOutput keep going only while this is
        /// true. Clearing it from another thread stops them at the next line or entry, and an abort
        /// during writing adds a marker line.
        /// </summary>
        static public bool _bProcessContinue = false; // T to abort processing
        /// <summary>
        /// False while files are read; true once DoWork moves on to flagging and writing.
        /// </summary>
        static public bool bWritting = false;
        /// <summary>
        /// Main clears it for command-line runs. WriteInfo and DisplayError use it to choose
        /// between the console and a message box.
        /// </summary>
        static public bool bGuiBased = true;
        static public string consoleOutFile = null;
        /// <summary>
        /// Serves as the insertion cursor for AddToList and as the walking cursor for flagging,
        /// rebasing and output. AddToList's forward search relies on it still pointing at the node
        /// inserted last.
        /// </summary>
        static public LinkedListNode<LogEntry> indexEntry;

        /// <summary>
        /// Kept sorted by rounded timestamp; entries with an equal rounded time stay in arrival
        /// order.
        /// </summary>
        static public LinkedList<LogEntry> _logEntries = new LinkedList<LogEntry>();
        static public int count0 = 0; // no of adds to tail of list
        static public int count1 = 0; // no of adds after before current index position
        static public int count2 = 0; // no of adds from start
        /// <summary>
        /// RebaseLogsUTC compares a requested offset, in minutes, against this value to decide how
        /// far to shift every entry.
        /// </summary>
        static public int LogUTCBase; // The current UTC all log time stamps are relative to
        /// <summary>
        /// -1 means not yet set. EstablishFirstUTC fills it only while it is -1, and
        /// TimeStampToInt64 treats -1 as "apply no conversion".
        /// </summary>
        private static int DefaultUTC = -1; // The default UTC that the log to be written is relative to

        /// <summary>
        /// Rounded time of the most recent insertion, or -1 after InitLogHandling. AddToList uses
        /// it to decide whether a forward walk from indexEntry can reach the slot.
        /// </summary>
        static private Int64 LastTime;
        /// <summary>
        /// Largest rounded time inserted so far; anything at or above it is appended at the tail.
        /// </summary>
        static public Int64 MaxTime;
        /// <summary>
        /// Smallest rounded time inserted so far; Int64.MaxValue while the list is empty.
        /// </summary>
        static public Int64 FirstTime;
        static private int _lastLogEntryIndex;
        /// <summary>
        /// Hold the latest match between the steps of TimeStampToInt64 and GetTimeStampUTC; each
        /// call overwrites them.
        /// </summary>
        static private Match maTS;
        static private Match maUTC;

        /// <summary>
        /// -1 when no file is being read.
        /// </summary>
        static private int fileBeingProcessed = -1;
        static private int fileCount = 0;
        static private int fileProcessPercent = 0;
        static private string outputFile = "";
        /// <summary>
        /// Type letter per file, read by TSToFlags through the index decoded from each timestamp.
        /// SetFileListFlagging rebuilds it to the list size.
        /// </summary>
        static private char[] fileListType = new char[fileListCount];

        // For recognising timestamps of syslog, traclog and dbgview logs that have UTC offset
        private static Regex exTSBool = new Regex(
            //ts1                        date        time                   UTC offset ts1
            @"\d{4}-\d{2}-\d{2} \d{2}:\d{2}[:\.]\d{2}.\d{3}\s+[\+\-]\d{2}:\d{2}"
            , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For capturing groups of ts1 syslog, traclog and dbgview format i.e. with UTC offset
        private static Regex exTS = new Regex(
      // Y      M      D      h      m      s     ms       UTC offset
         @"(\d{4})-(\d{2})-(\d{2}) (\d{2}):(\d{2})[:\.](\d{2}).(\d{3})\s+([\+\-])(\d{2}):(\d{2})"
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For capturing groups of ts1 syslog, traclog and dbgview format i.e. without UTC offset
        private static Regex exTS2 = new Regex(
      // Y      M      D      h      m      s     ms
      @"(\d{4})-(\d{2})-(\d{2}) (\d{2}):(\d{2})[:\.](\d{2}).(\d{3})"
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For capturing groups of sysclog format timestamps
        private static Regex exTS3 = new Regex(
            //M    D    Y      h    m    s    AM
            @"(\d+)/(\d+)/(\d{4}) (\d+):(\d{2}):(\d{2}) ([AP]M)"
            , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For capturing group and determining whether it is ctedit log
        private static Regex exCS = new Regex(
            //at     D    M      Y      h      m      s     ms
         @"Logging started at (\d{2})-(\w{3})-(\d{4}) (\d+):(\d{2}):(\d{2}).(\d{3}) "
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        /// <summary>
        /// Same date pattern as exCS without the "Logging started at" prefix, so ctedit lines that
        /// carry only a date are also recognised. The unescaped dot before the milliseconds accepts
        /// any separator character.
        /// </summary>
        private static Regex exCS2 = new Regex(
            //at     D    M      Y      h      m      s     ms
         @"(\d{2})-(\w{3})-(\d{4}) (\d+):(\d{2}):(\d{2}).(\d{3}) "
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For recognising capturing UTC groups in a timestamp
        private static Regex exTSUTC = new Regex(
          // ts1                       date        time                   UTC offset ts1
           @"\d{4}-\d{2}-\d{2} \d{2}:\d{2}[:\.]\d{2}.\d{3}\s+([\+\-])(\d{2}):(\d{2})"
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);

        // For recognising capturing UTC groups in a timestamp
        private static Regex exTSUTC2 = new Regex(
          // ts1                       date        time                UTC offset ts1
           @"([\+\-])(\d{2}):(\d{2})"
        , RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);


        #endregion Declarations

        #region Console run
        /// <summary>
        /// Called with -1, it attaches to the parent process's console, so a command-line run
        /// prints into the shell that started it.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int ProcId);
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The results are discarded; this only runs the parsers once on sample lines before
            // anything else starts.
            RunTests();

            // Any argument switches to console mode; with no arguments the form opens instead.
            if (args.Length > 0)
            {
                bGuiBased = false;
                AttachConsole(-1);
                Console.WriteLine(string.Format("\nTARDIS v{0} - SCADA log formatting tool\n", Application.ProductVersion));
                // A false result means no input file followed -I, so usage text is printed instead
                // of doing any work.
                if (ReadArguments(args) == true)
                {
                    // Applied after ReadArguments because each AddFiles call resets OutputFile to
                    // a default name.
                    if (consoleOutFile != null)
                        OutputFile = consoleOutFile;
                    DoWork();
                }
                else
                {
                    Console.WriteLine("Commandline arguments are:");
                    Console.WriteLine(" -H           - Utility help");
                    Console.WriteLine(" -O file      - Output file path");
                    Console.WriteLine(" -I files     - Input file list - use quotes \"when files have spaces\"");
                }
                Console.WriteLine("");
                Console.Write(Directory.GetCurrentDirectory() + ">");
            }
            else
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new TardisForm());
            }
        }

        /// <summary>
        /// Flags are matched case-insensitively. -O takes the next argument as the output path and
        /// ends file mode. -I starts file mode, and each later argument is added on its own until
        /// another -O. Arguments before -I are ignored. The result is true only if at least one
        /// file argument was seen. Example: "-I a.log b.log -O out.txt" adds two files and sets
        /// out.txt.
        /// </summary>
        static private bool ReadArguments(string[] args)
        {
            bool bRes = false;
            bool bInFiles = false;
            string[] files = new string[1];
            consoleOutFile = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (string.Compare(args[i], "-O", true) == 0)
                {
                    if (i + 1 < args.Length)
                    {
                        consoleOutFile = args[i + 1];
                        i++;
                    }
                    bInFiles = false;
                }
                else if (string.Compare(args[i], "-I", true) == 0)
                    bInFiles = true;
                else if (bInFiles)
                {
                    // The one-element array sends each path through AddFiles, which also expands
                    // zips and reruns EstablishFirstUTC.
                    files[0] = args[i];
                    AddFiles(files);
                    bRes = true;
                }
            }
            return bRes;
        }

        #endregion Console run

        #region Processing
        static public void ProcessFiles()
        {
            // DoWork runs off the UI thread and is not joined here. Progress and abort go through
            // the static fields.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(DoWork));
            thread.Start();
        }

        /// <summary>
        /// Scans the files in list order, line by line, until the first line carrying an offset;
        /// bOk turning false ends both loops. That line sets DefaultUTC only if it is still -1, and
        /// its time, converted to DefaultUTC, names the default output. If no file has an offset,
        /// the name uses "notime". A file that fails to open is reported and the scan moves on.
        /// Callers must ensure _fileList is non-empty, since the first file is always read.
        /// </summary>
        static public void EstablishFirstUTC()
        {
            bool bOk = true;

            bool bOk2 = false;
            for (int i = 0; i < _fileList.Count && (bOk != false); i++)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(_fileList[i]))
                    {
                        int utc;
                        WriteInfo(string.Format("Reading {0} contents for UTC", _fileList[i]));
                        String line;

                        while ((line = sr.ReadLine()) != null && (bOk != false))
                        {
                            utc = GetTimeStampUTC(line);
                            if (utc != -1) // found the UTC timezone so stop the search
                            {
                                bOk = false;
                                if (DefaultUTC == -1) // UTC has not being set yet so use first UTC as the default UTC
                                    SetDefaultUTCTime(utc);
                                int restOfStringOffset = 0;
                                // The offset argument is required by the signature but is not used
                                // here.
                                Int64 timeUTC = TimeStampToInt64(line, utc, ref restOfStringOffset);
                                // The name always takes the first file's folder, even when the
                                // offset came from a later file.
                                SetDefaultOutputPath(_fileList[0], timeUTC); // the first file loaded will establish a default output name
                                bOk2 = true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    DisplayError(string.Format("Unable to open {0}, reason {1}", _fileList[i], e.ToString()));
                }
            }

            if (!bOk2) // no UTC using fist log
                SetDefaultOutputPath(_fileList[0], 0); // the first file loaded will establish a default output name
        }

        /// <summary>
        /// Order matters. InitLogHandling empties the list, and SetFileListFlagging builds the
        /// letter table that TSToFlags needs. Every file is then read into the sorted list, and
        /// SetListFlagging marks ties before DoOutput writes. A failing file is reported and
        /// skipped, and the other files still go in.
        /// </summary>
        static private void DoWork()
        {
            FileBeingProcessed = -1;
            bWritting = false;
            _bProcessContinue = true;

            InitLogHandling();

            SetFileListFlagging(); // set the file types flags only

            for (int i = 0; i < _fileList.Count && _bProcessContinue; i++)
            {
                // check for PCAP text file
                try
                {
                    FileBeingProcessed = i;

                    String fext = Path.GetExtension(_fileList[i]);
                    // The extension match ignores case. These files have their own block parser;
                    // all other files are read as plain text logs, one entry per line.
                    if (string.Compare(fext, ".PCAP_TXT", StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        ProcessPcapTextFile(_fileList[i], i);
                    }
                    else
                    {
                        using (StreamReader sr = new StreamReader(_fileList[i]))
                        {
                            WriteInfo(string.Format("Reading {0} contents", _fileList[i]));
                            String line;


                            // Stops mid-file as soon as an abort clears the flag; lines already
                            // added stay in the list.
                            while ((line = sr.ReadLine()) != null && _bProcessContinue)
                                AddLogLine(line, i);
                        }
                    }
                }
                catch (Exception e)
                {
                    DisplayError(string.Format("Exception generated while processing {0}, Exception {1}", _fileList[i], e.ToString()));
                }
            }

            FileBeingProcessed = -1;
            bWritting = true;
            WriteInfo("Doing flagging for files");
            // Must run after every file is in, because a tie can only be seen once all files'
            // entries sit next to each other.
            SetListFlagging();

            // Passing -1 for both bounds writes the full range.
            DoOutput(-1, -1);
        }

        /// <summary>
        /// Writes the merged list to OutputFile. A negative startTime or endTime means no bound on
        /// that side. Otherwise an entry is kept when its rounded time lies within the inclusive
        /// range, and entries without a time (rounded 0) are always kept. It ends by clearing
        /// _bProcessContinue and FileBeingProcessed, so the run counts as finished. Example:
        /// startTime 0 with endTime -1 keeps everything.
        /// </summary>
        static public void DoOutput(long startTime, long endTime)
        {
            if (_bProcessContinue == true)
            {
                int cnt = 0;
                // With no output path, nothing is written and the run ends without reporting "All
                // completed".
                if (OutputFile.Length == 0)
                {
                    FileBeingProcessed = -1;
                    _bProcessContinue = false;
                    return;
                }

                WriteInfo(string.Format("Writing records out to {0}", Path.GetFullPath(OutputFile)));

                // Shifts every stored time if DefaultUTC changed after the lines were read.
                RebaseLogsUTC(DefaultUTC); // adjust all the log entries UTC to output UTC

                try
                {
                    // FileMode.Create overwrites an existing output file.
                    using (StreamWriter streamWriter = new StreamWriter(new FileStream(OutputFile, FileMode.Create, FileAccess.ReadWrite)))
                    {
                        // Header lines use time 0, so they print the zero placeholder in the time
                        // column.
                        streamWriter.WriteLine(string.Format("{0}\t    \t************** TARDIS Combined Log File ****************", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t    \tAll times are relative to the {1} time zone", TSToString(0), UTCDefaultToString()));
                        streamWriter.WriteLine(string.Format("{0}\tT...\tType of file - e.g. Syslog, Debug, TraceLog, Driver", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t.F..\tFile Id - A,B,C,D ...", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t..X.\tX if timestamp was missing", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t...|\t| Same timestamp so true time order may not be correct", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t    \t********************************************************", TSToString(0)));
                        streamWriter.WriteLine(string.Format("{0}\t    \tFile list index:", TSToString(0)));

                        int i;
                        for (i = 0; i < _fileList.Count; i++)
                            streamWriter.WriteLine(string.Format("{0}\t{1}\t{2}", TSToString(0), TSToFlags(i * TimeNoFlags), _fileList[i]));

                        streamWriter.WriteLine(string.Format("{0}\t    \t********************************************************", TSToString(0)));

                        // Reuses the shared cursor, so no insertion may run while the output is
                        // written.
                        indexEntry = _logEntries.First;
                        int total = _logEntries.Count;
                        while (indexEntry != null && _bProcessContinue)
                        {
                            long rounded = indexEntry.Value.TimeStamp / TimeRounding * TimeRounding;
                            if (startTime < 0 || rounded >= startTime || rounded == 0)
                            {
                                if (endTime < 0 || rounded <= endTime || rounded == 0)
                                {
                                    // A message that already starts with a tab supplies its own
                                    // separator, so only one tab ends up between the flags and the
                                    // text.
                                    if (indexEntry.Value.LogMessage.StartsWith("\t"))
                                    {
                                        streamWriter.WriteLine(string.Format("{0}\t{1}{2}", TSToString(indexEntry.Value.TimeStamp), TSToFlags(indexEntry.Value.TimeStamp), indexEntry.Value.LogMessage));
                                    }
                                    else
                                    {
                                        streamWriter.WriteLine(string.Format("{0}\t{1}\t{2}", TSToString(indexEntry.Value.TimeStamp), TSToFlags(indexEntry.Value.TimeStamp), indexEntry.Value.LogMessage));
                                    }
                                }
                            }

                            indexEntry = indexEntry.Next;

                            cnt++;
                            // Percent of entries written so far, 0 to 100. total is at least 1
                            // whenever the loop body runs.
                            FileProcessPercent = cnt * fileListCount / total;
                        }
                        if (_bProcessContinue == false)
                            streamWriter.WriteLine(string.Format("{0}\t    \t*** TARDIS Processing Aborted ***", TSToString(0)));
                    }
                }
                catch (Exception e)
                {
                    DisplayError(string.Format("Unable to create {0}, reason {1}", OutputFile, e.ToString()));
                }
            }
            FileBeingProcessed = -1;
            _bProcessContinue = false;
            WriteInfo("All completed");
        }
        ///
        /// messaging system
        /// 
        static public void WriteInfo(string sString)
        {
            // In GUI mode, info messages are dropped; only console runs print them.
            if (bGuiBased == true)
            {
                return;
            }
            Console.WriteLine(sString);
        }

        static public void DisplayError(string sString)
        {
            if (bGuiBased == true)
            {
                // The button pressed is ignored; the caller carries on either way.
                MessageBox.Show(sString, "TARDIS Error", MessageBoxButtons.OKCancel, MessageBoxIcon.Error);
                return;
            }
            Console.WriteLine("Error: " + sString);
        }

        static private void RunTests()
        {
            string s0 = "2010-07-20 14:11:36.153\t+10:00\t*** Citect process is starting up ***";
            string s1 = "2010-07-14 18:23.50.463\t+10:00\t6096\t  0\tVerbose\t  CSAToPSI\t\tCSAUtils::TagValueGetType() - Invalid Argument or invalid type";
            string s2 = "8/22/2010 6:18:14 PM Warning: The Citect process (c1.io3) is not responding";
            string s3 = "Logging started at 30-MAR-2012 06:24:06.138 (UTC)";
            int roff = 0;

            long t = TimeStampToInt64(s0, -1, ref roff);
            t = TimeStampToInt64(s0, 600, ref roff);
            t = TimeStampToInt64(s0, 8 * 60, ref roff);
            t = TimeStampToInt64(s0, 11 * 60, ref roff);

            int utc = GetTimeStampUTC(s0);
            utc = GetTimeStampUTC(s1);
            utc = GetTimeStampUTC(s2);
            utc = GetTimeStampUTC(s3);
        }

        /// <summary>
        /// Resets per-run state and must run before the first AddToList. LastTime and MaxTime of -1
        /// send the first insertion down the tail path.
        /// </summary>
        static private void InitLogHandling()
        {
            _logEntries.Clear();

            LastTime = -1;
            MaxTime = -1;
            FirstTime = Int64.MaxValue;
            _lastLogEntryIndex = -1;
            LogUTCBase = DefaultUTC; // packet text entries are added without AddLogLine, which sets it too
            indexEntry = null;  // INDEX
        }

        /// <summary>
        /// Parses the line's timestamp, converted to DefaultUTC, and stores only the text after it.
        /// A line with no parseable time gets the previous entry's rounded time plus 1, which sets
        /// FlagNoTime and places it right after its predecessor. Example: previous rounded T, file
        /// 2, gives T + 1 + 8.
        /// </summary>
        static public void AddLogLine(string sLog, int nFileIndex)
        {
            Int64 TS;
            int RestOfStrLen = 0;

            TS = TimeStampToInt64(sLog, DefaultUTC, ref RestOfStrLen);
            LogUTCBase = DefaultUTC;
            // With LastTime still -1, (-1/1000)*1000 is 0, so an untimed first line gets rounded
            // time 0 and is treated as timeless in output and rebasing.
            if (TS == 0)
                TS = ((LastTime / TimeRounding) * TimeRounding) + 1;

            // Adding index*4 before insertion keeps the file index in the low digits above the two
            // flag bits.
            TS += nFileIndex * TimeNoFlags;

            _lastLogEntryIndex = AddToList(TS, sLog.Substring(RestOfStrLen));
        }

        /// <summary>
        /// Inserts after every entry whose rounded time is less than or equal, so equal times keep
        /// arrival order. It picks one of three paths: at or above MaxTime it appends to the tail;
        /// at or above LastTime it walks forward from the last inserted node; otherwise it walks
        /// from the head. Both walks stop before null, because a time below MaxTime guarantees a
        /// later node with a greater rounded time. It always returns 1.
        /// </summary>
        static public int AddToList(Int64 timeStamp, string sMessage)
        {
            // Only the rounded time orders entries, so the file index and flag digits never affect
            // position.
            long thisRounded = timeStamp / TimeRounding * TimeRounding;

            LogEntry infoE = new LogEntry(timeStamp, sMessage);

            // optimize for start or end entries
            if (thisRounded >= MaxTime)
            {
                indexEntry = _logEntries.Last;
                if (indexEntry == null)
                {
                    indexEntry = _logEntries.AddFirst(infoE);
                }
                else
                {
                    indexEntry = _logEntries.AddAfter(indexEntry, infoE);
                }
                count0++;
            }
            else if (thisRounded >= LastTime)
            {
                // search forwards
                do
                {
                    // The do-while skips the current node first; its rounded time equals LastTime,
                    // which is not above thisRounded. Example: rounded 10, 20, 30 with the cursor
                    // at 20; inserting 25 stops at 30 and goes before it.
                    indexEntry = indexEntry.Next;
                } while (thisRounded >= indexEntry.Value.TimeStamp / TimeRounding * TimeRounding);
                indexEntry = _logEntries.AddBefore(indexEntry, infoE);
            }
            else // start at the beggining
            {
                // A time below LastTime can lie before the cursor, so the search restarts from the
                // head.
                indexEntry = _logEntries.First;
                while (thisRounded >= indexEntry.Value.TimeStamp / TimeRounding * TimeRounding)
                {
                    indexEntry = indexEntry.Next;
                }
                indexEntry = _logEntries.AddBefore(indexEntry, infoE);
            }
            LastTime = thisRounded;
            MaxTime = Math.Max(MaxTime, LastTime);
            FirstTime = Math.Min(FirstTime, LastTime);
            return 1;
        }


        /// <summary>
        /// Walks the sorted list, grouping entries by rounded time. When a group reaches its first
        /// entry from a file other than the group's first file, all earlier group entries, that
        /// entry and every later entry in the group get FlagSameTime. Example: one time with files
        /// A, A, B, C flags all four; A, A flags none. Adding 2 leaves the rounded time and file
        /// index unchanged, since it stays below the stride of 4.
        /// </summary>
        static void SetListFlagging()
        {
            Int64 lastRounded = -1;
            int lastFileIndex = -1;

            bool bSameTS = false;

            LinkedListNode<LogEntry> sameTSList = null;

            indexEntry = _logEntries.First;

            while (indexEntry != null)
            {
                Int64 ts = indexEntry.Value.TimeStamp;
                long exact = ts / TimeNoFlags * TimeNoFlags;
                long rounded = ts / TimeRounding * TimeRounding;
                // Example: ts = T + 14 gives exact = T + 12 and index 3.
                int thisFileIndex = (int)((exact - rounded) / TimeNoFlags);

                if (lastRounded != rounded)
                {
                    lastRounded = rounded;
                    sameTSList = indexEntry;
                    lastFileIndex = thisFileIndex;
                    bSameTS = false;
                }
                else
                {
                    if (bSameTS == false && lastFileIndex != thisFileIndex)
                    {
                        // Marks from the group's first node up to, but not including, the current
                        // node; the current node is marked just below.
                        while (sameTSList != null && sameTSList != indexEntry)
                        {
                            sameTSList.Value.TimeStamp += FlagSameTime;
                            sameTSList = sameTSList.Next;
                        }
                        bSameTS = true;
                    }
                    if (bSameTS == true)
                    {
                        indexEntry.Value.TimeStamp += FlagSameTime;
                    }
                }

                indexEntry = indexEntry.Next;
            }
        }

        /// <summary>
        /// Shifts every timed entry by newUTC − LogUTCBase minutes and records the new base; it
        /// does nothing when the two are equal. Entries at or below TimeRounding (no time) are left
        /// alone. A minute is a whole multiple of 1000 ticks, so the file index and flag digits
        /// survive the shift. Example: base 600 and new 480 subtract 120 minutes.
        /// </summary>
        static public void RebaseLogsUTC(int newUTC)
        {
            if (newUTC != LogUTCBase)
            {
                indexEntry = _logEntries.First;

                while (indexEntry != null)
                {
                    if (indexEntry.Value.TimeStamp > TimeRounding)
                    {
                        int UTCdt = newUTC - LogUTCBase;
                        // ToBinary of this Unspecified-kind value is its tick count, so the packed
                        // digits come back unchanged.
                        DateTime dateTime = new DateTime(indexEntry.Value.TimeStamp);
                        TimeSpan timeSpan = new TimeSpan(0, 0, Math.Abs(UTCdt), 0);
                        if (UTCdt >= 0)
                            dateTime = dateTime.Add(timeSpan);
                        else
                            dateTime = dateTime.Subtract(timeSpan);
                        indexEntry.Value.TimeStamp = dateTime.ToBinary();
                    }
                    indexEntry = indexEntry.Next;
                }
                LogUTCBase = newUTC;
            }
        }

        /// <summary>
        /// Parses a text export of a packet capture. Lines collect into a block until one contains
        /// "Arrival Time:"; that line closes the previous block and supplies the time for the next
        /// one. Each closed block yields one summary entry (addresses, ports, TCP flags) plus one
        /// entry per line after its first "TypeID" line, all at the block's time. Times are taken
        /// as written, with no offset conversion, plus fileIndex*4.
        /// </summary>
        static private void ProcessPcapTextFile(string filePath, int fileIndex)
        {
            using (StreamReader sr = new StreamReader(filePath))
            {
                string sPayLoad = null;//holds each sub string seperated by "Frame xx"
                string sLine = null;
                Int64 thisTS = 0;

                // The loop ends only after a closing step leaves sPayLoad null (end of file) or
                // processing was aborted, so the last block is still flushed.
                while (true)
                {
                    sLine = sr.ReadLine();
                    if (sLine != null && _bProcessContinue && !sLine.Contains("Arrival Time:"))
                    {
                        sPayLoad += (sLine + "\r\n");
                    }
                    else
                    {
                        if (sPayLoad != null)
                        {
                            String log = null;
                            // Find IP Src and Dst
                            String regexp = @"Internet Protocol, Src: +\b(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})\b.*Dst: +\b(\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3})\b.*$";
                            // Source and destination must appear on the same line; the dotted
                            // groups are rebuilt into addresses.
                            Match match = Regex.Match(sPayLoad, regexp, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                            if (match.Success)
                            {
                                log += "Src IP: " + match.Groups[1].Value + "." + match.Groups[2].Value + "." + match.Groups[3].Value + "." + match.Groups[4].Value;
                                log += ", ";
                                log += "Dst IP: " + match.Groups[5].Value + "." + match.Groups[6].Value + "." + match.Groups[7].Value + "." + match.Groups[8].Value;

                            }
                            // Src Port
                            regexp = @"Source port+\b.*\b(\d{1,5})\b.*$";
                            // The greedy .* makes the capture the last standalone number of up to
                            // five digits on the first "Source port" line; the destination port
                            // below works the same way.
                            match = Regex.Match(sPayLoad, regexp, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                            if (match.Success)
                            {
                                log += ", ";
                                log += "Src Port: " + match.Groups[1].Value;
                            }
                            // Dst Port
                            regexp = @"Destination port+\b.*\b(\d{1,5})\b.*$";
                            match = Regex.Match(sPayLoad, regexp, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                            if (match.Success)
                            {
                                log += ", ";
                                log += "Dst Port: " + match.Groups[1].Value;
                            }
                            // TCP flags
                            regexp = @"Transmission Control Protocol.*(Flags.*)$";
                            // Singleline with a greedy .* makes the group start at the last
                            // "Flags" after the TCP header; the second match then keeps only that
                            // line.
                            match = Regex.Match(sPayLoad, regexp, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (match.Success)
                            {
                                String TCPheader = match.Groups[1].Value;
                                regexp = @"Flags.*$";
                                match = Regex.Match(TCPheader, regexp, RegexOptions.IgnoreCase | RegexOptions.Multiline);
                                if (match.Success)
                                {
                                    log += ", ";
                                    // A Multiline $ matches before \n, so the captured line can
                                    // end with \r, which is trimmed here.
                                    log += match.Groups[0].Value.TrimEnd('\r');
                                }
                            }
                            // schedule to output to combo log
                            if (log != null && thisTS != 0)
                                AddToList(thisTS, log);

                            // Get Packet
                            regexp = @"(TypeID.*)$";
                            // Singleline captures everything from the first "TypeID" to the end of
                            // the block.
                            match = Regex.Match(sPayLoad, regexp, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                            if (match.Success)
                            {
                                String sLine2 = null;
                                String packet = match.Groups[1].Value;

                                StringReader str2 = new StringReader(packet);
                                while ((sLine2 = str2.ReadLine()) != null)
                                {
                                    // A blank line ends the packet section.
                                    if (sLine2 == "") // break after reading last line
                                        break;

                                    // Lines carrying the "TypeID" label itself are left out; every
                                    // other line becomes its own entry at the block's time.
                                    if (!sLine2.Contains("TypeID"))
                                    {
                                        AddToList(thisTS, sLine2); // schedule to output to combo log
                                    }
                                }
                            }
                            // sLine here is the boundary line that ended the block, or null at end
                            // of file.
                            if (sLine != null)
                            {  // MMM dd, yyyy HH:mm:ss.fff
                                // MMM d,    yyyy HH:mm:ss.fff
                                regexp = @"(\w+)\s*(\d{1,2}),\s*(\d{4})\s*(\d{1,2}):(\d{1,2}):(\d{1,2}).(\d{3})";
                                // The matched text stops after three fractional digits. Example:
                                // "Jul 20, 2010 14:11:36.153", where TryParseExact also accepts a
                                // one-digit day.
                                match = Regex.Match(sLine, regexp, RegexOptions.Compiled | RegexOptions.CultureInvariant);
                                if (match.Success)
                                {
                                    DateTime dateTime;
                                    string[] formats = { "MMM dd, yyyy HH:mm:ss.fff", "MMM d, yyyy HH:mm:ss.fff" };
                                    if (DateTime.TryParseExact(match.Groups[0].Value, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dateTime))
                                    {
                                        // If parsing fails, thisTS keeps the previous block's
                                        // time.
                                        thisTS = dateTime.ToBinary();
                                        thisTS += fileIndex * TimeNoFlags;
                                    }
                                    else
                                    {
                                        DisplayError(string.Format("DateTime.TryParseExact Failed for {0}", match.Groups[0].Value));
                                    }
                                }
                                sLine = sLine + "\r\n";
                            }
                            // The boundary line opens the next block, so its text is parsed along
                            // with that block.
                            sPayLoad = sLine;    // fresh sLine that begins with "Frame nn: " will be captured in SPayLoad
                        }
                        if (sPayLoad == null || _bProcessContinue == false)
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Each path is made absolute. Zip archives are expanded instead of listed, and duplicates
        /// and names containing "ComboLog_" (the default output name) are skipped. After the batch,
        /// EstablishFirstUTC reruns over the whole list, which resets OutputFile to the default
        /// name.
        /// </summary>
        static public void AddFiles(string[] logFiles)
        {
            foreach (string file in logFiles)
            {
                string filename = Path.GetFullPath(file);
                WriteInfo(string.Format("Adding file {0}", filename));

                string fileExf = Path.GetExtension(filename);
                if (string.Compare(".ZIP", fileExf, StringComparison.InvariantCultureIgnoreCase) == 0)
                    AddZipFile(filename);
                else if (!_fileList.Contains(filename))
                {
                    if (!filename.Contains("ComboLog_"))
                        _fileList.Add(filename);
                }
            }
            // Skipped for an empty list, because EstablishFirstUTC reads the first entry
            // unconditionally.
            if (_fileList.Count > 0)
                EstablishFirstUTC();
            FileCount = _fileList.Count;
        }

        static public string[] GetFileList()
        {
            return _fileList.ToArray();
        }

        /// <summary>
        /// Replaces the list exactly as given, without the path expansion, filtering or
        /// EstablishFirstUTC that AddFiles applies.
        /// </summary>
        static public void SetFileList(String[] files)
        {
            _fileList.Clear();
            _fileList.AddRange(files);
            FileCount = _fileList.Count;
        }


        #endregion

        #region Properties
        static public int FileBeingProcessed
        {
            get { return fileBeingProcessed; }
            set { fileBeingProcessed = value; }
        }

        static public int FileCount
        {
            get { return fileCount; }
            set { fileCount = value; }
        }

        static public int FileProcessPercent
        {
            get { return fileProcessPercent; }
            set { fileProcessPercent = value; }
        }

        // Zip file handling
        static private void AddZipFile(string zipPath)
        {
            // Extracts each entry other than .INI, .DMP and folder entries into the temp folder
            // under its bare file name, then adds it through AddFiles. Nested zips therefore
            // expand too, and entries with the same name share one temp path. Any exception is
            // shown and stops the remaining entries.
            string[] files = new string[1];
            string tempDirPath = Path.GetTempPath();
            try
            {
                using (ZipStorer zip = ZipStorer.Open(zipPath, FileAccess.Read))
                {
                    List<ZipStorer.ZipFileEntry> fileList = zip.ReadCentralDir();
                    foreach (ZipStorer.ZipFileEntry entry in fileList)
                    {
                        string file_ext = Path.GetExtension(entry.FilenameInZip);
                        if (string.Compare(".INI", file_ext, StringComparison.InvariantCultureIgnoreCase) != 0 &&
                            string.Compare(".DMP", file_ext, StringComparison.InvariantCultureIgnoreCase) != 0 &&
                            Path.GetFileName(entry.FilenameInZip).Length > 0) // not a folder
                        {
                            files[0] = tempDirPath + Path.GetFileName(entry.FilenameInZip);
                            zip.ExtractFile(entry, files[0]);
                            AddFiles(files);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DisplayError(e.ToString());
            }
        }

        /// <summary>
        /// Builds "&lt;folder of seedPath&gt;\ComboLog_&lt;time&gt;.txt". Example: 2010-07-20
        /// 14:11:36 gives ComboLog_2010-07-20_141136.txt; a time of 0 gives ComboLog_notime.txt.
        /// </summary>
        static public void SetDefaultOutputPath(string seedPath, long firstTimeStamp)
        {
            FileInfo fi = new FileInfo(seedPath);
            long rounded = firstTimeStamp / TimeRounding * TimeRounding;

            string fileStr;
            if (rounded != 0)
            {
                DateTime ft = new DateTime(rounded);
                fileStr = ft.ToString("yyyy-MM-dd_HHmmss", CultureInfo.InvariantCulture);
            }
            else
            {
                fileStr = "notime";
            }

            fileStr = string.Format("{0}\\ComboLog_{1}.txt", fi.DirectoryName, fileStr);

            OutputFile = fileStr;
        }

        static public string OutputFile
        {
            get { return outputFile; }
            set { outputFile = value; }
        }

        /// <summary>
        /// The letter is the uppercased first character of the file name, except names starting
        /// with "DB" (case-sensitive) become 'C'. Example: "syslog.txt" gives 'S' and "DBLog.txt"
        /// gives 'C'. Must run before TSToFlags is called for any file index.
        /// </summary>
        public static void SetFileListFlagging()
        {
            fileListType = new char[_fileList.Count];
            for (int i = 0; i < _fileList.Count; i++)
            {
                FileInfo f1 = new FileInfo(_fileList[i]);
                char[] letter = f1.Name.ToCharArray(0, 1);
                if (f1.Name.StartsWith("DB", System.StringComparison.CurrentCulture))
                    letter[0] = 'C';
                fileListType[i] = char.ToUpper(letter[0]);
            }
        }

        /// <summary>
        /// Returns DateTime ticks, or 0 when no format matches or parsing fails. restOfStringOffset
        /// is where the text after the matched timestamp starts, so the caller can strip it. With a
        /// base offset (not -1), the time is shifted from the line's own offset to that base: for
        /// example a +08:00 line read against a +10:00 base (600) gains 120 minutes.
        /// </summary>
        static public Int64 TimeStampToInt64(string sInfo, int nUTCBase, ref int restOfStringOffset)
        {
            DateTime dateTime = new DateTime(0);
            int verifyUTC = 0;

            restOfStringOffset = 0;

            // When nUTCBase is -1, or the time has no offset, only the date and time are matched,
            // and no offset is read or applied.
            if (nUTCBase != -1)
                maTS = exTS.Match(sInfo);
            // exTS2 is used when no base is given or the line has no offset. Its match has no
            // groups 8 to 10, so the offset step below is skipped.
            if (nUTCBase == -1 || !maTS.Success)
                maTS = exTS2.Match(sInfo);
            if (maTS.Success)
            {
                try
                {
                    // 2010-06-22 11:07:40.537 +08:00
                    dateTime = new DateTime(Convert.ToInt32(maTS.Groups[1].Value), Convert.ToInt32(maTS.Groups[2].Value), Convert.ToInt32(maTS.Groups[3].Value), Convert.ToInt32(maTS.Groups[4].Value), Convert.ToInt32(maTS.Groups[5].Value), Convert.ToInt32(maTS.Groups[6].Value), Convert.ToInt32(maTS.Groups[7].Value));
                    if (nUTCBase != -1 && maTS.Groups[8].Success)
                    {
                        verifyUTC = Convert.ToInt32(maTS.Groups[9].Value);
                        verifyUTC *= 60;
                        verifyUTC += Convert.ToInt32(maTS.Groups[10].Value);
                        if (maTS.Groups[8].Value.Equals("-"))
                            verifyUTC *= -1;
                        // Example: a +10:00 line against base 480 gives verifyUTC 600, then 480 −
                        // 600 = −120, so 120 minutes are subtracted.
                        if (verifyUTC != nUTCBase)
                        {
                            verifyUTC = nUTCBase - verifyUTC;
                            TimeSpan timeSpan = new TimeSpan(0, 0, Math.Abs(verifyUTC), 0);
                            if (verifyUTC >= 0)
                                dateTime = dateTime.Add(timeSpan);
                            else
                                dateTime = dateTime.Subtract(timeSpan);
                        }
                    }
                }
                catch
                {
                    // Invalid fields, such as month 13, give 0, which callers treat as "no time";
                    // the text offset below is still set.
                    dateTime = new DateTime(0);
                }
                restOfStringOffset = maTS.Index + maTS.Length;
            }
            else if (sInfo.Contains("           Citect Diagnostics        "))
            {
                string dtstr;
                // Takes the text from a fixed position to the end and parses it with the current
                // culture. The offset stays 0, so the whole line is kept as the message.
                dtstr = sInfo.Substring(37);
                try
                {
                    dateTime = System.DateTime.Parse(dtstr);

                }
                catch
                {
                    dateTime = new DateTime(0);
                }
            }
            else
            {// might be sys log
                maTS = exTS3.Match(sInfo);
                if (maTS.Success)
                {
                    try
                    {
                        // 8/22/2010 6:18:14 PM
                        int hour = Convert.ToInt32(maTS.Groups[4].Value);
                        // 12 PM stays 12 and 12 AM becomes 0, so "6:18:14 PM" gives hour 18.
                        // Groups come in month, day, year order, and no offset conversion is
                        // applied.
                        if (maTS.Groups[7].Value.Equals("PM") && hour != 12)
                        {
                            hour += 12;
                        }
                        else if (hour == 12 && maTS.Groups[7].Value.Equals("AM"))
                            hour = 0;
                        dateTime = new DateTime(Convert.ToInt32(maTS.Groups[3].Value), Convert.ToInt32(maTS.Groups[1].Value), Convert.ToInt32(maTS.Groups[2].Value), hour, Convert.ToInt32(maTS.Groups[5].Value), Convert.ToInt32(maTS.Groups[6].Value));
                        restOfStringOffset = maTS.Index + maTS.Length;
                    }
                    catch
                    {
                        dateTime = new DateTime(0);
                    }
                }
                else
                {// might be ctedit log
                    // With the "Logging started at" prefix the offset stays 0, so the whole line
                    // is kept; a bare date leaves only the text after it. A failed exCS2 match has
                    // index and length 0, which also leaves the offset at 0.
                    maTS = exCS.Match(sInfo);
                    if (!maTS.Success)
                    {
                        maTS = exCS2.Match(sInfo);
                        restOfStringOffset = maTS.Index + maTS.Length;
                    }
                    else
                        restOfStringOffset = 0;

                    if (maTS.Success)
                    {
                        try
                        {
                            // 30-MAR-2012 06:24:06.138
                            int month = Convert.ToDateTime(maTS.Groups[2].Value + " 01, 1900", CultureInfo.InvariantCulture).Month;
                            dateTime = new DateTime(Convert.ToInt32(maTS.Groups[3].Value), month, Convert.ToInt32(maTS.Groups[1].Value), Convert.ToInt32(maTS.Groups[4].Value), Convert.ToInt32(maTS.Groups[5].Value), Convert.ToInt32(maTS.Groups[6].Value), Convert.ToInt32(maTS.Groups[7].Value));
                            if (nUTCBase != -1)
                            {
                                verifyUTC = 0; // ctedit logs are always UTC+0, new style logs have UTC timezone offset in file early lines
                                if (verifyUTC != nUTCBase)
                                {
                                    // Example: base 600 adds 600 minutes to a ctedit time.
                                    verifyUTC = nUTCBase - verifyUTC;
                                    TimeSpan timeSpan = new TimeSpan(0, 0, Math.Abs(verifyUTC), 0);
                                    if (verifyUTC >= 0)
                                        dateTime = dateTime.Add(timeSpan);
                                    else
                                        dateTime = dateTime.Subtract(timeSpan);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            dateTime = new DateTime(0);
                        }
                    }
                    else
                    {
                        dateTime = new DateTime(0);
                    }
                }
            }
            // For DateTime(0) this is 0, the value callers treat as "no time".
            return dateTime.ToBinary();
        }


        /// <summary>
        /// Returns the offset in minutes, or -1. It tries a full timestamp with an offset first,
        /// then a signed hh:mm anywhere in the line, and finally counts ctedit lines as 0. Example:
        /// "+10:00" gives 600 and "-05:30" gives -330; a line matching none of these gives -1.
        /// </summary>
        private static int GetTimeStampUTC(string sInfo)
        {
            int timeZoneDefault = -1;

            maUTC = exTSUTC.Match(sInfo);
            if (!maUTC.Success)
            {
                // This pattern needs no timestamp before the signed hh:mm.
                maUTC = exTSUTC2.Match(sInfo);
            }
            if (maUTC.Success)
            {
                timeZoneDefault = Convert.ToInt32(maUTC.Groups[2].Value);
                timeZoneDefault *= 60;
                timeZoneDefault += Convert.ToInt32(maUTC.Groups[3].Value);
                if (maUTC.Groups[1].Value.Equals("-"))
                    timeZoneDefault *= -1;
            }
            else
            {
                maUTC = exCS.Match(sInfo);
                if (maUTC.Success)
                {
                    timeZoneDefault = 0;
                }
                else
                {
                    maUTC = exCS2.Match(sInfo);
                    if (maUTC.Success)
                    {
                        timeZoneDefault = 0;
                    }
                }
            }
            return timeZoneDefault;
        }

        static public bool SetDefaultUTCTime(int nUTC)
        {
            DefaultUTC = nUTC;
            return true;
        }

        /// <summary>
        /// Uses the machine's offset at the current moment, so any daylight saving in effect now is
        /// included. Example: +09:30 sets DefaultUTC to 570 and returns "+09:30".
        /// </summary>
        static public string SetLocalTimeOffset()
        {
            string s2;

            TimeZone localZone = TimeZone.CurrentTimeZone;
            TimeSpan currentOffset = localZone.GetUtcOffset(DateTime.Now);
            DefaultUTC = (int)currentOffset.TotalMinutes;
            s2 = (DefaultUTC < 0) ? "-" : "+";
            // Hours and Minutes are negative for negative offsets, hence Abs once the sign has
            // been chosen.
            s2 += Math.Abs(currentOffset.Hours).ToString("D2") + ":" + Math.Abs(currentOffset.Minutes).ToString("D2");

            return s2;
        }

        /// <summary>
        /// Accepts any text GetTimeStampUTC understands; for example "+05:30" gives 330. On failure
        /// DefaultUTC is left unchanged and false is returned.
        /// </summary>
        static public bool SetDefaultUTCTime(string sUTC)
        {
            int utc = GetTimeStampUTC(sUTC);
            if (utc != -1)
            {
                DefaultUTC = utc;
                return true;
            }
            return false;
        }

        static public string UTCDefaultToString()
        {
            // Example: -330 gives "-05:30" and 600 gives "+10:00".
            return string.Format("{0}{1:00}:{2:00}", DefaultUTC < 0 ? "-" : "+", Math.Abs(DefaultUTC) / 60, Math.Abs(DefaultUTC) % 60);
        }

        /// <summary>
        /// Time 0, used by header lines and untimed first entries, prints the zero placeholder.
        /// </summary>
        static public string TSToString(long ts)
        {
            long rounded = ts / TimeRounding * TimeRounding; // TimeRounding = 1000, TimeNoFlags = 4
            if (rounded != 0)
            {
                DateTime dateTime = new DateTime(rounded);
                // The millisecond value is inserted into the custom format as literal digits, so
                // 153 ms prints ".153".
                return dateTime.ToString(string.Format("yyyy-MM-dd HH:mm:ss.{0:000}", dateTime.Millisecond), CultureInfo.InvariantCulture);
            }
            return "0000-00-00 00:00:00.000";
        }

        /// <summary>
        /// Decodes the low digits into four characters: file type letter, file id letter, X for no
        /// time and | for a cross-file tie. Example: T + 14 gives index 3 and bits 2, so it prints
        /// file 3's type, 'D', a space and '|'.
        /// </summary>
        static public string TSToFlags(long ts)
        {
            long exact = ts / TimeNoFlags * TimeNoFlags;

            long rounded = ts / TimeRounding * TimeRounding;
            int index = (int)((exact - rounded) / TimeNoFlags);
            int bits = (int)(ts - exact);

            char c;
            string res = "";

            // Indexed with the full file index, so fileListType must hold an entry for every file.
            c = fileListType[index];    // Type T File letter

            res += c;

            // Ids run A to Z, then a to z, and repeat after 52 files.
            index %= 52;
            if (index < 26)
                c = (char)('A' + index);
            else
                c = (char)('a' + index - 26);

            res += c;

            res += ((bits & FlagNoTime) != 0) ? 'X' : ' ';
            res += ((bits & FlagSameTime) != 0) ? '|' : ' ';

            return res;
        }

        #endregion
    }
}
