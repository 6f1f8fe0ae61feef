using System;
using System.IO;

namespace LVDistributionSupport.Tests
{
    /// <summary>
    /// A folder under the temporary directory, deleted on Dispose.
    /// </summary>
    internal sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// The example's sample project: a VI at the top, a VI in a folder, a class and a packed
        /// library build specification "My PPL".
        /// </summary>
        public static readonly string SampleProject = System.IO.File.ReadAllText(System.IO.Path.Combine(
            System.IO.Path.GetDirectoryName(typeof(TempFolder).Assembly.Location), "Sample.lvproj"));

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), System.IO.Path.GetRandomFileName());

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
        }

        public string File(string relativePath) => System.IO.Path.Combine(Path, relativePath);

        public string Write(string relativePath, string text = "placeholder")
        {
            var path = File(relativePath);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
