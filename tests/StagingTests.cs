/*
 * Tests for StageDistribution: it copies a sample project and loose VIs into an image directory,
 * returns path transforms, updates destination paths and logs messages. Further tests cover
 * stopping a run through a cancelled token or Abort, and the finalizer of an abandoned
 * LabVIEWLoggingSynchronizer. WriteProject lays out the project files on disk. Stage wraps the
 * call and fails the test on any reported error, while thrown exceptions pass through to the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using NationalInstruments.TestStand.Interop.AdapterAPI;
using Xunit;

namespace LVDistributionSupport.Tests
{
    public class StagingTests
    {
        [Fact]
        public void StagesTheProjectAndLooseVIsWithTheirLoggedMessages()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var projects = WriteProject(folder, out var looseVIs);
                var messages = new List<LdiLogMessage>();
                var stagingCalls = 0;
                // Handlers record every logged message and count how often staging is about to be
                // invoked.
                session.MessageLogged += (sender, e) => messages.Add(e.Message);
                session.BeforeCallingStageDistribution += (sender, e) => stagingCalls++;
                var imageDirectory = folder.File("image");

                Stage(session, projects, looseVIs, imageDirectory, CancellationToken.None,
                    out var pathTransformsByProject, out var dependentPackageNames);

                // The project lands at the image root and project items keep their folders.
                Assert.True(File.Exists(Path.Combine(imageDirectory, "Sample.lvproj")));
                Assert.True(File.Exists(Path.Combine(imageDirectory, "Helpers", "Helper.vi")));
                // The loose VI written at Loose/Loose.vi lands under SupportVIs, so its own folder
                // is not kept.
                Assert.True(File.Exists(Path.Combine(imageDirectory, "SupportVIs", "Loose.vi")));
                // Transforms are keyed by the project's source path, and the second transform
                // belongs to the second item, Helper.vi.
                var transforms = pathTransformsByProject[folder.File("Sample.lvproj")];
                Assert.Equal(2, transforms.Length);
                Assert.Equal(folder.File("Helpers/Helper.vi"), transforms[1].OriginalPath);
                Assert.Equal(Path.Combine(imageDirectory, "Helpers/Helper.vi"), transforms[1].NewPath);
                // Staging also fills DestinationRelativePath on the input objects, relative and
                // with forward slashes.
                Assert.Equal("Sample.lvproj", projects[0].DestinationRelativePath);
                Assert.Equal("Helpers/Helper.vi", projects[0].ProjectItems[1].DestinationRelativePath);
                Assert.Equal("SupportVIs/Loose.vi", looseVIs[0].DestinationRelativePath);
                Assert.Empty(dependentPackageNames);
                // Four messages are logged, and the third names the helper's source path.
                Assert.Equal(4, messages.Count);
                Assert.Contains(folder.File("Helpers/Helper.vi"), messages[2].Message);
                // The event fires once for the whole call.
                Assert.Equal(1, stagingCalls);
            }
        }

        [Fact]
        public void CancellingOrAbortingStopsStaging()
        {
            using (var folder = new TempFolder())
            using (var session = new LVDistributionInterface(new FileSystemAccessor(), null))
            {
                var projects = WriteProject(folder, out var looseVIs);

                // A token that is already cancelled throws before the image directory is created.
                Assert.Throws<OperationCanceledException>(() => Stage(session, projects, looseVIs,
                    folder.File("cancelled"), new CancellationToken(true), out _, out _));
                Assert.False(Directory.Exists(folder.File("cancelled")));

                // Aborting from the message handler stops staging at the first logged message,
                // before Main.vi is copied.
                EventHandler<MessageLoggedEventArgs> abort = (sender, e) => session.Abort();
                session.MessageLogged += abort;
                Assert.Throws<OperationCanceledException>(() => Stage(session, projects, looseVIs,
                    folder.File("aborted"), CancellationToken.None, out _, out _));
                Assert.False(File.Exists(folder.File("aborted/Main.vi")));

                // After an abort the same session must still stage normally once the handler is
                // removed.
                session.MessageLogged -= abort;
                Stage(session, projects, looseVIs, folder.File("again"), CancellationToken.None, out _, out _);
                Assert.True(File.Exists(folder.File("again/SupportVIs/Loose.vi")));
            }
        }

        [Fact]
        public void AnAbandonedSynchronizerMakesNoCallWhenFinalized()
        {
            using (var server = new LabVIEWLogHandlerServer())
            {
                // The synchronizer is created in another method so that no reference stays in this
                // frame and it becomes collectable.
                Abandon(server);
                using (new LabVIEWLoggingSynchronizer(server))
                {
                    // Collecting and waiting for finalizers runs the abandoned synchronizer's
                    // finalizer while a second one is still alive.
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                    // Wait returning false means the call was still blocked after 500 ms, so the
                    // finalizer must not have released it.
                    Assert.False(Task.Run(() => server.WaitForAllMessagesLogged()).Wait(500));
                }
            }
        }

        /// <summary>
        /// NoInlining stops the JIT from folding Abandon into its caller, where the new object
        /// could stay reachable until the end of the test.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Abandon(LabVIEWLogHandlerServer server)
        {
            new LabVIEWLoggingSynchronizer(server);
        }

        /// <summary>
        /// Writes the sample project, a loose VI under Loose, and Main.vi and Helpers/Helper.vi
        /// with placeholder text, then returns one project whose items are those two VIs in that
        /// order.
        /// </summary>
        private static LVProject[] WriteProject(TempFolder folder, out LVCodeFile[] looseVIs)
        {
            var projectPath = folder.Write("Sample.lvproj", TempFolder.SampleProject);
            looseVIs = new[] { new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, folder.Write("Loose/Loose.vi"), "", "") };
            return new[]
            {
                new LVProject(projectPath, "", new[]
                {
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, folder.Write("Main.vi"), "", "", "My Computer/Main.vi"),
                    new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, folder.Write("Helpers/Helper.vi"), "", "",
                        "My Computer/Helpers/Helper.vi")
                })
            };
        }

        private static void Stage(LVDistributionInterface session, LVProject[] projects, LVCodeFile[] looseVIs,
            string imageDirectory, CancellationToken cancellationToken,
            out Dictionary<string, PathTransform[]> pathTransformsByProject, out string[] dependentPackageNames)
        {
            // No top-level item paths are passed, and the image directory is the only build option
            // set.
            session.StageDistribution(projects, looseVIs, new TopLevelItemPath[0], new BuildOptions(imageDirectory, ""),
                cancellationToken, out pathTransformsByProject, out dependentPackageNames, out var errors);
            Assert.Empty(errors);
        }
    }
}
