using System.IO;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Looks for "year/ObnenoSupport.lvlibp" in the given directory, or, when none is given, in the
    /// folder holding this assembly.
    /// </summary>
    public sealed class ObnenoSupportLocator : IObnenoSupportLocator
    {
        private const string ObnenoSupportFileName = "ObnenoSupport.lvlibp";

        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly ILogger _logger;
        private readonly string _obnenoSupportDirectory;

        public ObnenoSupportLocator(IFileSystemAccessor fileSystemAccessor, ILogger logger, string obnenoSupportDirectory)
        {
            _fileSystemAccessor = fileSystemAccessor;
            _logger = logger;
            _obnenoSupportDirectory = obnenoSupportDirectory ??
                                      Path.GetDirectoryName(typeof(ObnenoSupportLocator).Assembly.Location);
        }

        /// <summary>
        /// Throws UnsupportedLabVIEWVersionException when no library exists for the year.
        /// </summary>
        public string GetObnenoSupportPath(int labVIEWVersionYear)
        {
            var path = NiLongPath.Combine(NiLongPath.Combine(_obnenoSupportDirectory, labVIEWVersionYear.ToString()),
                ObnenoSupportFileName);
            if (!_fileSystemAccessor.FileExists(path))
            {
                throw new UnsupportedLabVIEWVersionException(labVIEWVersionYear);
            }

            _logger?.LogInformation("Using the support library {0}".FormatUserText(path));
            return path;
        }
    }
}
