/*
 * Exercises project listing, version reading and distribution analysis against files written to a
 * temporary folder. Each test uses its own session, and the using blocks dispose it. Each test
 * pairs present files with a missing one. It checks both the returned results and the exact error
 * text, which is built from the FileNotFound format and the missing path.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using NationalInstruments.TestStand.Interop.AdapterAPI;
using Xunit;

namespace LVDistributionSupport.Tests
{
    public class ProjectTests
    {
        [Fact]
        public void ListsTheVIsAndClassesInAProject()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var projectPath = folder.Write("Sample.lvproj", TempFolder.SampleProject);

                Assert.True(session.GetVIsInProject(projectPath, out var files, out var errors));

                var classPath = folder.File("Widget/Widget.lvclass");
                // The lists are compared element by element, so order and every constructor
                // argument matter; the class entry repeats its path as the third argument where
                // the VIs pass an empty string.
                Assert.Equal(new List<LVCodeFile>
                {
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, folder.File("Main.vi"), "", "", "My Computer/Main.vi"),
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, folder.File("Helpers/Helper.vi"), "", "",
                        "My Computer/Helpers/Helper.vi"),
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeLVClass, classPath, classPath, "", "My Computer/Widget.lvclass")
                }, files);
                Assert.Empty(errors);

                var missingPath = folder.File("Missing.lvproj");
                // A missing project makes the call return false with an empty list rather than
                // null, and exactly one error.
                Assert.False(session.GetVIsInProject(missingPath, out files, out errors));
                Assert.Empty(files);
                Assert.Equal(MessageMetadata.FileNotFound.Message.FormatUserText(missingPath), Assert.Single(errors));
            }
        }

        [Fact]
        public void ReadsTheVersionsOfTheFilesThatExist()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var first = folder.Write("First.vi");
                var second = folder.Write("Second.vi");
                var missing = folder.File("Missing.vi");
                // The missing file sits between the two existing ones, so the expected VIPaths of
                // first then second shows it is dropped without disturbing the others' order.
                var files = new List<LVFile>
                {
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, first, "", ""),
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, missing, "", ""),
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, second, "", "")
                };

                // One missing file makes the call return false, yet the version info for the
                // remaining files is still expected.
                Assert.False(session.GetLVVersionForFiles(files, out var versionInfo, out var errors));

                Assert.Equal(MessageMetadata.FileNotFound.Message.FormatUserText(missing), Assert.Single(errors));
                var info = Assert.Single(versionInfo);
                // Matches the version text the application reports when LABVIEW_VERSION is unset,
                // "20.0.1f1 (64-bit)": 2000 + 20 gives 2020, and "(64-bit)" gives Bitness64.
                Assert.Equal(2020, info.Version);
                Assert.Equal(LVBitness.Bitness64, info.Bitness);
                Assert.Equal(new[] { first, second }, info.VIPaths);
            }
        }

        [Fact]
        public void ReportsAMissingProjectBeforeTheAnalysisMessages()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var projectPath = folder.File("Missing.lvproj");
                var itemPath = folder.File("Missing.vi");
                var project = new LVProject(projectPath, "",
                    new[] { new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, itemPath, "", "") });

                // Neither the project nor its single item exists, so two errors are expected:
                // first the project's FileNotFound text, then an analysis message about the item.
                session.AnalyzeDistribution(new[] { project }, new LVCodeFile[0], new BuildOptions(), out var errors);

                Assert.Equal(2, errors.Count);
                Assert.Equal(MessageMetadata.FileNotFound.Message.FormatUserText(projectPath), errors[0]);
                // Only containment of the item path is checked, so the analysis message's wording
                // can change without breaking the test.
                Assert.Contains(itemPath, errors[1]);
            }
        }
    }
}
