/*
 * Checks, before a VI call, that each project's source file exists, and reports problems as
 * messages rather than exceptions.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    internal static class VICallHelper
    {
        public static void ValidateProjectsSourcePathExists(LVProject[] projects, List<string> errors)
        {
            foreach (LVProject project in projects)
            {
                var sourcePath = project.SourcePath;
                if (!NiLongPathFile.Exists(sourcePath))
                {
                    // Each missing path adds one formatted FileNotFound message; errors is
                    // appended to, never cleared.
                    errors.Add(MessageMetadata.FileNotFound.Message.FormatUserText(sourcePath));
                }
            }
        }
    }
}
