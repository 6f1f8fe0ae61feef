/*
 * Wraps the StageDistribution support VI. It packs projects, loose VIs, top-level item paths and
 * build options into a data contract, runs the VI through LVSupportVI and unpacks the reply. The
 * reply gives the dependent package names and the path transforms, regrouped by project path. It
 * also gives replacement entries, which are written back into the caller's projects and looseVIs
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    internal sealed class StageDistributionVI : IDisposable
    {
        /// <summary>
        /// Handlers go straight to the underlying LVSupportVI's event.
        /// </summary>
        public event EventHandler BeforeCalling
        {
            add => _lvSupportVI.BeforeCalling += value;
            remove => _lvSupportVI.BeforeCalling -= value;
        }

        private readonly LVInterop _lvInterop;
        private readonly LVSupportVI _lvSupportVI;

        internal const string VIName = "StageDistribution.vi";

        internal StageDistributionVI(string viPath, LVInterop lvInterop)
        {
            _lvInterop = lvInterop;
            _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
        }

        internal void Call(LVProject[] projects, 
            LVCodeFile[] looseVIs, 
            TopLevelItemPath[] allTopLevelPaths, 
            BuildOptions options, 
            out Dictionary<string, PathTransform[]> pathTransformsByProject, 
            out string[] dependentPackageNames,
            out List<string> errors)
        {
            var input = new Input_StageDistribution();
            errors = new List<string>();

            // A missing source file only adds a message to errors; the VI is still called.
            VICallHelper.ValidateProjectsSourcePathExists(projects, errors);

            input.LVProjects = projects;      
            input.LooseVIs = looseVIs;
            input.BuildOptions = options;
            input.AllTopLevelItemPaths = allTopLevelPaths;
            _lvSupportVI.Call(input, out Output_StageDistribution output);

            dependentPackageNames = output.DependentPackageNames;

            // Flattens every project's transforms and groups them by ProjectPath, so duplicate
            // project entries merge, e.g. {A:[t1]}, {A:[t2]}, {B:[t3]} becomes A→[t1,t2], B→[t3].
            pathTransformsByProject = (from generatedFilesInProject in output.GeneratedFilesByProject
                    from pathTransform in generatedFilesInProject.PathTransforms
                    group pathTransform by generatedFilesInProject.ProjectPath)
                .ToDictionary(gf => gf.Key, gf => gf.ToArray());
            
            // Replaces the caller's entries by position, so output.LVProjects must hold at least
            // as many entries as projects; looseVIs below follows the same rule.
            for (int i = 0; i < projects.Length; i++)
            {
                projects[i] = output.LVProjects[i];
            }

            for (int i = 0; i < looseVIs.Length; i++)
            {
                looseVIs[i] = output.LooseVIs[i];
            }
        }


        public void Dispose()
        {
            _lvSupportVI?.Dispose();
        }

        [DataContract]
        private class Input_StageDistribution
        {
            [DataMember] public LVProject[] LVProjects { get; set; } = Array.Empty<LVProject>();
            [DataMember] public LVCodeFile[] LooseVIs { get; set; } = Array.Empty<LVCodeFile>();
            [DataMember] public BuildOptions BuildOptions { get; set; }
            [DataMember] public TopLevelItemPath[] AllTopLevelItemPaths { get; set; } = Array.Empty<TopLevelItemPath>();
        }

        [DataContract]
        private class Output_StageDistribution
        {
            [DataMember] public LVProject[] LVProjects { get; set; } = Array.Empty<LVProject>();
            [DataMember] public LVCodeFile[] LooseVIs = Array.Empty<LVCodeFile>();
            [DataMember] public string[] DependentPackageNames { get; set; }
            [DataMember] public PathTransformsByProject[] GeneratedFilesByProject { get; set; }


        }
    }
}
