using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Drives the LV application that is started when this object is constructed.
    /// </summary>
    public sealed class LVInterop
    {
        private readonly LabVIEW.Application _application;

        public LVInterop()
        {
            _application = new LabVIEW.Application();
        }

        /// <summary>
        /// The version text, for example "20.0.1f1 (64-bit)".
        /// </summary>
        public string Version => _application.Version;

        /// <summary>
        /// 2000 plus the major version number, for example 2020 for "20.0.1f1".
        /// </summary>
        public int VersionYear => 2000 + int.Parse(Regex.Match(Version, @"^\d+").Value);

        public string LabVIEWDirectory => _application.ApplicationDirectory;

        public LVAppBitness Bitness => Version.Contains("(64-bit)") ? LVAppBitness.Bitness64 : LVAppBitness.Bitness32;

        public void SetGlobalBackwardCompatibleLoadEnabled(bool enabled)
        {
            _application.BackwardCompatibleLoadEnabled = enabled;
        }

        /// <summary>
        /// False once the application no longer answers.
        /// </summary>
        public bool ValidSession()
        {
            try
            {
                return _application.Version != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public VI OpenVI(string viPath)
        {
            return new VI(_application.GetVIReference(viPath));
        }

        /// <summary>
        /// Keys are "library file name:VI file name"; values are the paths inside the library.
        /// </summary>
        public Dictionary<string, string> GetPackedLibraryExportedFilePathsByQualifiedName(string packedLibraryPath)
        {
            var pplName = NiLongPath.GetFileName(packedLibraryPath);
            var exportedFilePathsByQualifiedName = new Dictionary<string, string>();
            foreach (var exportedFilePath in _application.GetPackedLibraryExports(packedLibraryPath))
            {
                exportedFilePathsByQualifiedName[pplName + ":" + NiLongPath.GetFileName(exportedFilePath)] = exportedFilePath;
            }

            return exportedFilePathsByQualifiedName;
        }
    }
}
