/*
 * Unit tests that pin down value rules of the LabVIEW distribution types: how the TestStand file
 * item wraps a distribution item, how code files and projects compare, how the version exceptions
 * serialize, how log messages format and which timing steps are kept. Each test builds its objects
 * directly and asserts on them. The private DistributionFileItem stub and the RoundTrip helper are
 * the only pieces the tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using NationalInstruments.PackageBuilder.Plugins.TestStand;
using NationalInstruments.TestStand.InterProcessCommunication.Common.LogMessages;
using NationalInstruments.TestStand.Interop.AdapterAPI;
using Xunit;

namespace LVDistributionSupport.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// Minimal IDistributionFileItem whose source path is settable, so a test can change it
        /// after wrapping; it has no source item and no configuration options.
        /// </summary>
        private sealed class DistributionFileItem : IDistributionFileItem
        {
            public string SourceAbsolutePath { get; set; }

            public ISourceItem SourceItem => null;

            public IEnumerable<IConfigurationOption> PluginConfigurationOptions => new IConfigurationOption[0];
        }

        [Fact]
        public void FileItemKeepsItsPathsAndFollowsTheDistributionItem()
        {
            var item = new DistributionFileItem { SourceAbsolutePath = "/source/a.vi" };
            // The three strings are expected back, in order, as destination path, NI path name and
            // original NI path name.
            ITestStandDistributionFileItem fileItem =
                new TestStandDistributionFileItem(item, "dest/a.vi", "NI:a.vi", "NI:original.vi");

            Assert.Equal("dest/a.vi", fileItem.DestinationRelativePath);
            Assert.Equal("NI:a.vi", fileItem.NiPathName);
            Assert.Equal("NI:original.vi", fileItem.OriginalNiPathName);
            // Moving the wrapped item afterwards must show through, so the wrapper is expected to
            // read the source path from the item on each access.
            item.SourceAbsolutePath = "/moved/a.vi";
            Assert.Equal("/moved/a.vi", fileItem.SourceAbsolutePath);
        }

        [Fact]
        public void FilesCompareTheirPathsIgnoringCase()
        {
            // Local factory that varies only path and step id, so each assert isolates one of
            // those two fields.
            LVCodeFile CodeFile(string path, string stepId) => new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, path, "",
                "dest", "My Computer/a.vi", "seq.seq", stepId, false);

            // Paths that differ only in case are expected to be equal.
            Assert.Equal(CodeFile("/a/B.vi", "step"), CodeFile("/A/b.VI", "step"));
            // The step id, unlike the path, is compared with case.
            Assert.NotEqual(CodeFile("/a/b.vi", "step"), CodeFile("/a/b.vi", "STEP"));
            // Both class entries differ only in case; Single passes only if their hash codes agree
            // too, or the set would keep both.
            Assert.Single(new HashSet<LVCodeFile>
            {
                new LVCodeFile(LabVIEWCallTypes.eCallTypeLVClass, "/a/W.lvclass", "/a/W.lvclass", "", "My Computer/W.lvclass"),
                new LVCodeFile(LabVIEWCallTypes.eCallTypeLVClass, "/A/w.LVCLASS", "/A/w.LVCLASS", "", "my computer/w.LVCLASS")
            });
            // Same path but a different call type must not be equal.
            Assert.False(new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, "/a.vi", "", "") ==
                         new LVCodeFile(LabVIEWCallTypes.eCallTypeLVClass, "/a.vi", "", ""));
        }

        [Fact]
        public void ProjectsCompareTheirItemsInOrder()
        {
            var first = new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, "/p/a.vi", "", "");
            var second = new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, "/p/b.vi", "", "");

            // The project path is compared ignoring case, and the items are the same instances in
            // the same order.
            Assert.True(new LVProject("/p/P.lvproj", "", new[] { first, second }) ==
                        new LVProject("/P/p.LVPROJ", "", new[] { first, second }));
            // Swapping the two items makes the projects unequal, so item order counts.
            Assert.False(new LVProject("/p/p.lvproj", "", new[] { first, second }) ==
                         new LVProject("/p/p.lvproj", "", new[] { second, first }));
            // A code file and a project with the same path must not be equal.
            Assert.False(new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, "/p/p.lvproj", "", "") ==
                         new LVProject("/p/p.lvproj", ""));
            // A null on either side gives false rather than throwing.
            Assert.False(new LVProject("/p/p.lvproj", "") == null);
            Assert.False(null == new LVProject("/p/p.lvproj", ""));
            // Two nulls typed as LVFile must compare equal.
            Assert.True((LVFile)null == null);
        }

        [Fact]
        public void VersionExceptionsKeepTheirVersionsWhenSerialized()
        {
            // Both versions must survive the round trip, so the exception has to carry them
            // through serialization.
            var minimum = RoundTrip(new MinimumLabVIEWVersionNotFoundException(new Version(16, 0), new Version(15, 0)));
            Assert.Equal(new Version(16, 0), minimum.MinimumVersion);
            Assert.Equal(new Version(15, 0), minimum.FoundVersion);
            Assert.Equal(2021, RoundTrip(new UnsupportedLabVIEWVersionException(2021)).LabVIEWVersionYear);
        }

        [Fact]
        public void LogMessagesPutTheirDetailsOnASecondLine()
        {
            // With no details the text is level, code and message joined by single spaces.
            Assert.Equal("Error 5 failed", new LdiLogMessage(LogLevel.Error, 5, "failed").ToString());
            // Details text is appended after a newline.
            Assert.Equal("Warning 7 slow\nat step 2",
                new LdiLogMessage(LogLevel.Warning, 7, "slow", new LdiLogDetails { Text = "at step 2" }).ToString());
        }

        [Fact]
        public void TimingRecordsOnlyStepsLongerThanAHundredthOfASecond()
        {
            var timing = new TimingDetailsContainer();
            timing.Restart();
            // Sleeping 50 ms puts the first step above the threshold; the second Add follows its
            // Restart at once and is dropped.
            Thread.Sleep(50);
            timing.Add("Slow: ");
            timing.Restart();
            timing.Add("Fast: ");

            // Each detail is a sequence of the label followed by the elapsed time.
            var detail = Assert.Single(timing.Details).ToArray();
            Assert.Equal("Slow: ", detail[0]);
            // Elapsed time is written in seconds with two decimals, e.g. "0.05 s"; the leading 0
            // also requires the step to be under one second.
            Assert.Matches(new Regex(@"^0\.\d\d s$"), detail[1]);
        }

        /// <summary>
        /// Writes the object to a memory stream with BinaryFormatter and reads a new instance back
        /// as T.
        /// </summary>
        private static T RoundTrip<T>(T exception)
        {
            using (var stream = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(stream, exception);
                // Serialize leaves the stream at its end, so it is rewound before reading.
                stream.Position = 0;
                return (T)formatter.Deserialize(stream);
            }
        }
    }
}
