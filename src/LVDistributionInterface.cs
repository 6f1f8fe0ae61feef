/*
 * Loads LabVIEW through an LVInterop session and rejects versions below 16.0. It then locates the
 * OBNENO support packed library for that LabVIEW year and wraps each support VI the library
 * exports in its own object. The public methods forward to those wrappers, so every call after
 * construction runs a VI inside the same LabVIEW session. Construction is timed in two steps,
 * recorded in _initializationDetails, and ends by calling the SetObnenoMode VI. StageDistribution
 * also opens a pipe log server, waits on exit for LabVIEW's log messages to finish, and links a
 * cancellation token to the abort VI.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine;


// Represents the OBNENO package building interface for LabVIEW


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    public sealed class LVDistributionInterface : ILVDistributionInterface, IDisposable
    {
        /// <summary>
        /// These four properties read straight from LabVIEWInterop, so they reflect the session
        /// created in the constructor.
        /// </summary>
        public int LabVIEWVersionYear => LabVIEWInterop.VersionYear;

        public string LabVIEWVersionString => LabVIEWInterop.Version;

        public string LabVIEWDirectory => LabVIEWInterop.LabVIEWDirectory;

        public LVAppBitness Bitness => LabVIEWInterop.Bitness;

        /// <summary>
        /// Holds only the construction steps whose time exceeded TimingDetailsContainer's minimum,
        /// so it can have fewer than two entries.
        /// </summary>
        public IEnumerable<IEnumerable<string>> InitializationDetails => _initializationDetails.Details;

        public LVInterop LabVIEWInterop { get; }

        /// <summary>
        /// StageDistribution passes the handlers subscribed when it starts to the log server, so a
        /// handler added during a staging run misses that run's messages.
        /// </summary>
        public event EventHandler<MessageLoggedEventArgs> MessageLogged;
        /// <summary>
        /// Handlers attach directly to the staging wrapper's event, not to a field of this object.
        /// </summary>
        public event EventHandler BeforeCallingStageDistribution
        {
            add => _stageDistributionVI.BeforeCalling += value;
            remove => _stageDistributionVI.BeforeCalling -= value;
        }
        
        /// <summary>
        /// Compared with the first dotted number found in LabVIEWVersionString during construction.
        /// </summary>
        private readonly System.Version _minimumLabVIEWVersion = new System.Version(16, 0);
        
        private readonly string _obnenoSupportPath;

        private readonly TimingDetailsContainer _initializationDetails = new TimingDetailsContainer();

        /// <summary>
        /// Maps "&lt;ppl file name&gt;:&lt;VI name&gt;" to the VI's path inside the packed library;
        /// every wrapper's VI path is looked up here.
        /// </summary>
        private readonly Dictionary<string, string> _exportedFilePathsByQualifiedName;

        private readonly GetVIsInProjectVI _getVIsInProjectVI;
        private readonly GetLVVersionForFilesVI _getLvVersionForFilesVI;
        private readonly AnalyzeDistributionVI _analyzeDistributionVI;
        private readonly StageDistributionVI _stageDistributionVI;
        private readonly AbortDistributionVI _abortDistributionVI;
        private readonly UpdateBuildSpecificationOutputPathVI _updateBuildSpecificationOutputPathVI;
        private readonly ResetAbortDistributionVI _resetAbortDistributionVI;
        private readonly SetObnenoModeVI _setObnenoModeVI;

        /// <summary>
        /// Set by Dispose(bool) so that repeated Dispose calls do nothing.
        /// </summary>
        private bool _disposed;

        public LVDistributionInterface(IFileSystemAccessor fileSystemAccessor,
            ILogger logger,
            string obnenoSupportDirectory = null,
            bool preVersionChecking = false)
        {
            // The version check runs before any support lookup, so an old LabVIEW throws
            // MinimumLabVIEWVersionNotFoundException and the first timing entry is never added.
            _initializationDetails.Restart();
            LabVIEWInterop = new LVInterop();
            ValidateMinimumLabVIEWVersion();
            _initializationDetails.Add("Initialize LabVIEW: ");

            _initializationDetails.Restart();
            // Set before the support library and its VIs are opened.
            LabVIEWInterop.SetGlobalBackwardCompatibleLoadEnabled(true);

            IObnenoSupportLocator obnenoSupportLocator = new ObnenoSupportLocator(fileSystemAccessor, logger, obnenoSupportDirectory);
            // The path is chosen by the LabVIEW year; obnenoSupportDirectory may be null, which
            // leaves the choice to the locator.
            _obnenoSupportPath = obnenoSupportLocator.GetObnenoSupportPath(LabVIEWVersionYear);

            // The packed library's file name is the prefix of every key in
            // _exportedFilePathsByQualifiedName.
            var pplName = NiLongPath.GetFileName(_obnenoSupportPath);

            _exportedFilePathsByQualifiedName =
                LabVIEWInterop.GetPackedLibraryExportedFilePathsByQualifiedName(_obnenoSupportPath);

            // Wrappers made before a failure are disposed, since no object reaches the caller.
            try
            {
                _getVIsInProjectVI = new GetVIsInProjectVI(GetPathForSupportVi(pplName, GetVIsInProjectVI.VIName),
                    LabVIEWInterop);
                _getLvVersionForFilesVI = new GetLVVersionForFilesVI(GetPathForSupportVi(pplName, GetLVVersionForFilesVI.VIName),
                    LabVIEWInterop);
                _analyzeDistributionVI = new AnalyzeDistributionVI(GetPathForSupportVi(pplName, AnalyzeDistributionVI.VIName),
                    LabVIEWInterop);
                _stageDistributionVI = new StageDistributionVI(GetPathForSupportVi(pplName, StageDistributionVI.VIName),
                    LabVIEWInterop);
                _abortDistributionVI = new AbortDistributionVI(GetPathForSupportVi(pplName, AbortDistributionVI.VIName),
                    LabVIEWInterop);
                _resetAbortDistributionVI = new ResetAbortDistributionVI(GetPathForSupportVi(pplName, ResetAbortDistributionVI.VIName),
                    LabVIEWInterop);
                _setObnenoModeVI =
                    new SetObnenoModeVI(GetPathForSupportVi(pplName, SetObnenoModeVI.VIName), LabVIEWInterop);

                // When preVersionChecking is true this wrapper stays null, so
                // UpdateBuildSpecificationOutputPath must not be called on that instance; Dispose
                // skips the null.
                if (!preVersionChecking)
                {
                    _updateBuildSpecificationOutputPathVI = new UpdateBuildSpecificationOutputPathVI(
                        GetPathForSupportVi(pplName, UpdateBuildSpecificationOutputPathVI.VIName),
                        LabVIEWInterop);
                }

                // Runs only after all the wrappers exist; if it throws, the catch below disposes
                // them.
                _setObnenoModeVI.Call();
            }
            catch
            {
                Dispose();
                throw;
            }

            _initializationDetails.Add("Initialize Package Builder support for LabVIEW: ");
        }

        /// <summary>
        /// Takes the first match of two or three dot-separated numbers. For example, "15.0.1" gives
        /// Version 15.0.1, which is below 16.0 and throws; "16.0" equals the minimum and passes.
        /// </summary>
        private void ValidateMinimumLabVIEWVersion()
        {
            var regex = new Regex(@"\d+\.\d+(\.\d+)?");
            var matches = regex.Match(LabVIEWVersionString);
            var actualVersion = new System.Version(matches.Value);
            if (actualVersion < _minimumLabVIEWVersion)
            {
                throw new MinimumLabVIEWVersionNotFoundException(_minimumLabVIEWVersion, actualVersion);
            }
        }

        /// <summary>
        /// Builds the qualified name (with pplName "x" it looks up "x:StageDistribution.vi") and
        /// joins the stored inner path onto the support path. A VI the library does not export
        /// raises DetailedException with UnableToLoadLabVIEW.
        /// </summary>
        private string GetPathForSupportVi(string pplName, string viName)
        {
            string qualifiedName = pplName + ":" + viName;
            if (!_exportedFilePathsByQualifiedName.ContainsKey(qualifiedName))
            {
                throw new
                    DetailedException(MessageMetadata.UnableToLoadLabVIEW);
            }

            string viInPplPath = _exportedFilePathsByQualifiedName[qualifiedName];
            return NiLongPath.Combine(_obnenoSupportPath, viInPplPath);
        }

        public bool GetVIsInProject(
            string projectPath,
            out List<LVCodeFile> filesInProject,
            out List<string> errors)
        {
            // The result and both out lists come straight from the wrapped VI call.
            return _getVIsInProjectVI.Call(projectPath, out filesInProject, out errors);
        }

        public bool GetLVVersionForFiles(
            List<LVFile> unprocessedFiles,
            out List<LVVersionInfo> versionInfo,
            out List<string> errors)
        {
            return _getLvVersionForFilesVI.Call(unprocessedFiles, out versionInfo, out errors);
        }

        public void AnalyzeDistribution(
            LVProject[] projects,
            LVCodeFile[] looseVIs,
            BuildOptions options,
            out List<string> errors)
        {
            // Errors are the only result; unlike StageDistribution, this sets up no log server or
            // cancellation.
            _analyzeDistributionVI.Call(projects, looseVIs, options, out errors);
        }

        public void StageDistribution(
            LVProject[] projects,
            LVCodeFile[] looseVIs,
            TopLevelItemPath[] allTopLevelItemPaths,
            BuildOptions options,
            CancellationToken cancellationToken,
            out Dictionary<string, PathTransform[]> pathTransformsByProject,
            out string[] dependentPackageNames,
            out List<string> errors)
        {
            // The nesting order matters. The server opens first, and the synchronizer resets the
            // completion signal before the VI runs. On leaving, the synchronizer sends
            // OperationComplete and waits while the server is still open, and the server closes
            // last.
            using (var server = new LabVIEWLogHandlerServer())
            {
                server.MessageLogged += MessageLogged;
                using (new LabVIEWLoggingSynchronizer(server))
                {
                    // Calls the reset-abort VI and links the token to the abort VI only for the
                    // duration of the staging call.
                    using (RegisterAbort(cancellationToken))
                    {
                        // The wrapper overwrites entries of projects and looseVIs in place with
                        // the entries the VI returns.
                        _stageDistributionVI.Call(projects, looseVIs, allTopLevelItemPaths, options, out pathTransformsByProject, out dependentPackageNames, out errors);
                    }
                }
            }
        }

        public bool Abort()
        {
            // Also triggered from a background task when the token passed to StageDistribution is
            // cancelled during staging.
            return _abortDistributionVI.Call();
        }

        public bool UpdateBuildSpecificationOutputPath(string lvProjectAbsolutePath, string buildSpecificationName,
            string updatedPplDestinationPath)
        {
            return _updateBuildSpecificationOutputPathVI.Call(lvProjectAbsolutePath, buildSpecificationName,
                updatedPplDestinationPath);
        }

        public bool ValidSession()
        {
            return LabVIEWInterop.ValidSession();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Free managed and unmanaged resources
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // The null checks cover a constructor that failed midway and the update wrapper
                // that preVersionChecking skips.
                _getVIsInProjectVI?.Dispose();
                _getLvVersionForFilesVI?.Dispose();
                _analyzeDistributionVI?.Dispose();
                _stageDistributionVI?.Dispose();
                _abortDistributionVI?.Dispose();
                _resetAbortDistributionVI?.Dispose();
                _setObnenoModeVI?.Dispose();
                _updateBuildSpecificationOutputPathVI?.Dispose();
            }

            _disposed = true;
        }

        private CancellationTokenRegistration RegisterAbort(CancellationToken cancellationToken)
        {
            _resetAbortDistributionVI.Call();
            // The caller disposes the registration when staging ends, so cancelling later aborts
            // nothing.
            var registration = cancellationToken.Register(() =>
            {
                // Call the abort via Task.Run because it will block
                // until the distribution VIs running on other threads complete and thus a long running operation.
                Task.Run(() => _abortDistributionVI.Call());

                // However we don't want to preclude any work on the build thread that doesn't have to stop, such
                // as the message handling thread in the case of OBNENO. 
            });
            // If the token was already cancelled, Register has just run the callback and queued
            // the abort; this call then throws, so the staging VI is never called.
            cancellationToken.ThrowIfCancellationRequested();
            return registration;
        }
    }
}
