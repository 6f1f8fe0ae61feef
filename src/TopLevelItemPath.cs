/*
 * Data contract, passed to the staging VI, that pairs a top-level item's path with the root
 * directory it targets.
 */
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public class TopLevelItemPath
    {
        [DataMember] public string Path { get; set; }

        [DataMember] public string TargetRootDirectory { get; set; }

        public TopLevelItemPath(string path, string targetRootDirectory)
        {
            Path = path;
            TargetRootDirectory = targetRootDirectory;
        }
    }
}
