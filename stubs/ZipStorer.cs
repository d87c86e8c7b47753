// Stand-in for the ZipStorer class that Program.AddZipFile uses, which no registry here serves:
// only the members it calls, handing the work on to the framework's ZipArchive.
using System.Collections.Generic;

namespace System.IO.Compression
{
    public class ZipStorer : IDisposable
    {
        public class ZipFileEntry
        {
            public string FilenameInZip;
            internal ZipArchiveEntry Entry;
        }

        private ZipArchive archive;

        public static ZipStorer Open(string path, FileAccess access)
        {
            ZipStorer zip = new ZipStorer();
            zip.archive = new ZipArchive(new FileStream(path, FileMode.Open, access), ZipArchiveMode.Read);
            return zip;
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> entries = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
                entries.Add(new ZipFileEntry { FilenameInZip = entry.FullName, Entry = entry });
            return entries;
        }

        public void ExtractFile(ZipFileEntry entry, string path)
        {
            using (Stream input = entry.Entry.Open())
            using (FileStream output = File.Create(path))
                input.CopyTo(output);
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
