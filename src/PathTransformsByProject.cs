/*
 * Data contract grouping one project's path transforms; StageDistributionVI merges entries that
 * share a ProjectPath under one dictionary key.
 */
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    [DataContract]
    public class PathTransformsByProject
    {
        [DataMember] public string ProjectPath { get; set; }

        [DataMember] public PathTransform[] PathTransforms { get; set; }
    }
}
