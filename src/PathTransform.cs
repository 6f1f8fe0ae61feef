/*
 * Data contract that pairs a file's original path with its new path, as returned by the staging
 * VI.
 */
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public class PathTransform
    {
        [DataMember] public string OriginalPath { get; set; }

        [DataMember] public string NewPath { get; set; }
    }
}
