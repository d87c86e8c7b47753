using System;
using System.IO;
using System.Linq;

namespace Tardis.Tests
{
    // A fresh folder for each test's log files and output.
    public abstract class TempFolder : IDisposable
    {
        protected readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "tardis-" + Guid.NewGuid().ToString("N"))).FullName;

        public virtual void Dispose()
        {
            Directory.Delete(dir, true);
        }

        protected string Write(string name, params string[] lines)
        {
            string path = Path.Combine(dir, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, lines);
            return path;
        }

        // The merged lines of an output file, without the header and the file list index.
        protected static string[] Body(string output)
        {
            return File.ReadAllLines(output).SkipWhile(l => !l.EndsWith("File list index:")).Skip(1).SkipWhile(l => !l.EndsWith("*****")).Skip(1).ToArray();
        }
    }
}
