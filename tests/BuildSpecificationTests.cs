/*
 * Checks that updating a build specification writes the new destination into the named
 * specification of a sample project file, and that an unknown name throws an error that names it.
 */
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using Xunit;

namespace LVDistributionSupport.Tests
{
    public class BuildSpecificationTests
    {
        [Fact]
        public void UpdatesTheOutputPathOfANamedBuildSpecification()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var projectPath = folder.Write("Sample.lvproj", TempFolder.SampleProject);

                Assert.True(session.UpdateBuildSpecificationOutputPath(projectPath, "My PPL", "/builds/ppl"));

                // Reloads the project file from disk, so the assertion checks what was saved
                // rather than any session state; Single also fails if two items share the name.
                var specification = XDocument.Load(projectPath).Descendants("Item")
                    .Single(item => (string)item.Attribute("Name") == "My PPL");
                Assert.Equal("/builds/ppl", specification.Elements("Property")
                    .Single(property => (string)property.Attribute("Name") == "Bld_localDestDir").Value);

                // Reuses the same session after the successful call; only the presence of the
                // unknown name in the message is checked.
                var error = Assert.Throws<ViCallException>(() =>
                    session.UpdateBuildSpecificationOutputPath(projectPath, "Unknown PPL", "/builds/ppl"));
                Assert.Contains("Unknown PPL", error.Message);
            }
        }
    }
}
