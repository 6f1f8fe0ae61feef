/*
 * Tests for opening an LVDistributionInterface session: what it reports about the installed
 * LabVIEW, how it rejects versions outside the supported range, and when the support library must
 * list every support VI. The version check is driven through the LABVIEW_VERSION environment
 * variable, which OpenWithVersion sets and then clears. The library test writes a copy of the
 * library into a temporary folder and points the session at it.
 */
using System;
using System.IO;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using Xunit;

namespace LVDistributionSupport.Tests
{
    public class SessionTests
    {
        [Fact]
        public void OpensASessionWithTheSupportLibraryBesideThePlugin()
        {
            // With no folder argument the session uses the support library found next to the
            // plugin.
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                Assert.Equal(2020, session.LabVIEWVersionYear);
                Assert.Equal("20.0.1f1 (64-bit)", session.LabVIEWVersionString);
                Assert.Equal(LVAppBitness.Bitness64, session.Bitness);
                Assert.True(session.ValidSession());
            }
        }

        [Fact]
        public void RejectsVersionsOutsideTheSupportedRange()
        {
            // Version 15.0 is below the minimum; 21.0 is above the range and is reported as year
            // 2021.
            Assert.Throws<MinimumLabVIEWVersionNotFoundException>(() => OpenWithVersion("15.0 (64-bit)"));
            var unsupported = Assert.Throws<UnsupportedLabVIEWVersionException>(() => OpenWithVersion("21.0 (64-bit)"));
            Assert.Equal(2021, unsupported.LabVIEWVersionYear);
        }

        [Fact]
        public void RequiresEverySupportVIUnlessCheckingTheVersionOnly()
        {
            using (var folder = new TempFolder())
            {
                // The library next to the test assembly is read as one VI name per line.
                var supportVIs = File.ReadAllLines(Path.Combine(
                    Path.GetDirectoryName(typeof(SessionTests).Assembly.Location), "2020", "ObnenoSupport.lvlibp"));
                // The copy goes under a "2020" subfolder, matching the detected version year, and
                // leaves out one VI.
                folder.Write(Path.Combine("2020", "ObnenoSupport.lvlibp"),
                    string.Join("\n", supportVIs.Where(vi => vi != "UpdateBuildSpecificationOutputPath.vi")));

                // Pointing the session at the incomplete copy must fail with DetailedException.
                Assert.Throws<DetailedException>(() => new LVDistributionInterface(new FileSystemAccessor(), null, folder.Path));
                // The same incomplete copy is accepted when the extra true argument is passed.
                using (var session = new LVDistributionInterface(new FileSystemAccessor(), null, folder.Path, true))
                {
                    Assert.True(session.ValidSession());
                }
            }
        }

        private static void OpenWithVersion(string version)
        {
            // The variable is process-wide, so it is cleared in finally to keep later tests on the
            // default version even when construction throws.
            Environment.SetEnvironmentVariable("LABVIEW_VERSION", version);
            try
            {
                // Dispose runs only if construction succeeded.
                new LVDistributionInterface(new FileSystemAccessor(), null).Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("LABVIEW_VERSION", null);
            }
        }
    }
}
