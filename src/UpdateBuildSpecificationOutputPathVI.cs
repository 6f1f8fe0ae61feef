/*
 * Wraps the UpdateBuildSpecificationOutputPath support VI, which takes a project path, a build
 * specification name and a new packed-library destination path. Call packs these into a data
 * contract and runs the VI through LVSupportVI. The VI returns no data.
 */
using System;
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    internal sealed class UpdateBuildSpecificationOutputPathVI : IDisposable
    {
        internal const string VIName = "UpdateBuildSpecificationOutputPath.vi";

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lvSupportVI;

        internal UpdateBuildSpecificationOutputPathVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        internal bool Call(
            string projectToUpdateAbsolutePath, 
            string buildSpecificationName, 
            string updatedPplDestinationPath)
        {
            var input = new Input_UpdateBuildSpecificationOutputPathVI
            {
                BuildSpecificationName = buildSpecificationName,
                LVProjectAbsolutePath = projectToUpdateAbsolutePath,
                UpdatedPplDestinationPath = updatedPplDestinationPath
            };
  
            // The output contract has no members, so nothing is read back; a failure can surface
            // only as an exception from LVSupportVI.Call.
            _lvSupportVI.Call(input, out Output_UpdateBuildSpecificationOutputPathVI output);

            // Reached only when the call returned, so this method's result is always true.
            return true;
        }

        public void Dispose()
        {
            _lvSupportVI?.Dispose();
        }

        [DataContract]
        private class Input_UpdateBuildSpecificationOutputPathVI
        {
            [DataMember] public string LVProjectAbsolutePath { get; set; } = string.Empty;
            [DataMember] public string BuildSpecificationName { get; set; } = string.Empty;
            [DataMember] public string UpdatedPplDestinationPath { get; set; } = string.Empty;
        }

        [DataContract]
        private class Output_UpdateBuildSpecificationOutputPathVI
        {
        }
    }

}
