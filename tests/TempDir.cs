using System;
using System.IO;

namespace Tests
{
    /// <summary>
    /// A fresh folder under the system's temp folder, deleted with its contents on Dispose.
    /// </summary>
    class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TempDir()
        {
            Directory.CreateDirectory(Path);
        }

        public string File(string name, string text = "")
        {
            string file = System.IO.Path.Combine(Path, name);
            System.IO.File.WriteAllText(file, text);
            return file;
        }

        public void Dispose()
        {
            if (Directory.Exists(Path)) Directory.Delete(Path, true);
        }
    }
}
