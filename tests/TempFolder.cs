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
        /// A project with a VI at the top, a VI in a folder, a class and a packed library build
        /// specification.
        /// </summary>
        public const string SampleProject = @"<Project Type=""Project"">
  <Item Name=""My Computer"" Type=""My Computer"">
    <Item Name=""Main.vi"" Type=""VI"" URL=""Main.vi""/>
    <Item Name=""Helpers"" Type=""Folder"">
      <Item Name=""Helper.vi"" Type=""VI"" URL=""Helpers/Helper.vi""/>
    </Item>
    <Item Name=""Widget.lvclass"" Type=""LVClass"" URL=""Widget/Widget.lvclass""/>
    <Item Name=""Build Specifications"" Type=""Build"">
      <Item Name=""My PPL"" Type=""Packed Library""/>
    </Item>
  </Item>
</Project>";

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
