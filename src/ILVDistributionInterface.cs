/*
 * Declares the session contract the host engine calls to build distributions of LV code. It
 * exposes read-only details of the running application and two events. Its operations list a
 * project's VIs, read file versions, analyze and stage a distribution, abort, and update a build
 * specification's output path. The caller in this document lists the VIs, then reads their
 * versions, then analyzes, then stages, reusing the listed files for the staged project.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The operations the host engine calls to build distributions of LV code.
    /// </summary>
    public interface ILVDistributionInterface
    {
        int LabVIEWVersionYear { get; }

        string LabVIEWVersionString { get; }

        string LabVIEWDirectory { get; }

        LVAppBitness Bitness { get; }

        IEnumerable<IEnumerable<string>> InitializationDetails { get; }

        LVInterop LabVIEWInterop { get; }

        event EventHandler<MessageLoggedEventArgs> MessageLogged;

        event EventHandler BeforeCallingStageDistribution;

        bool GetVIsInProject(string projectPath, out List<LVCodeFile> filesInProject, out List<string> errors);

        /// <summary>
        /// The tests expect false when any file is missing, while versionInfo is still filled for
        /// the files that exist.
        /// </summary>
        bool GetLVVersionForFiles(List<LVFile> unprocessedFiles, out List<LVVersionInfo> versionInfo, out List<string> errors);

        void AnalyzeDistribution(LVProject[] projects, LVCodeFile[] looseVIs, BuildOptions options, out List<string> errors);

        void StageDistribution(LVProject[] projects, LVCodeFile[] looseVIs, TopLevelItemPath[] allTopLevelItemPaths,
            BuildOptions options, CancellationToken cancellationToken,
            out Dictionary<string, PathTransform[]> pathTransformsByProject, out string[] dependentPackageNames,
            out List<string> errors);

        bool Abort();

        bool UpdateBuildSpecificationOutputPath(string lvProjectAbsolutePath, string buildSpecificationName,
            string updatedPplDestinationPath);

        bool ValidSession();
    }
}
