/*
 * Runs the AnalyzeDistribution.vi support VI over a set of LabVIEW projects and loose VIs with the
 * given build options, and gathers the messages it reports. Call packs the arguments into a
 * serialized input contract and invokes the VI through the LVSupportVI opened in the constructor.
 * It then appends the VI's errors and warnings to the caller's list. Dispose releases the VI.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal sealed class AnalyzeDistributionVI : System.IDisposable
   {
      [DataContract]
      private class Input_AnalyzeDistribution
      {
         [DataMember]
         public LVProject[] LVProjects { get; set; } = Array.Empty<LVProject>();
         [DataMember]
         public LVCodeFile[] LooseVIs = Array.Empty<LVCodeFile>();
         [DataMember]
         public BuildOptions BuildOptions { get; set; }
      }

      [DataContract]
      private class Output_AnalyzeDistribution
      {
         [DataMember]
         public string[] AnalysisErrorsAndWarnings { get; set; } = Array.Empty<string>();
      }

      internal const string VIName = "AnalyzeDistribution.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal AnalyzeDistributionVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal void Call(LVProject[] projects, LVCodeFile[] looseVIs, BuildOptions options, out List<string> errors)
      {
         errors = new List<string>();
         var input = new Input_AnalyzeDistribution();

         // This check runs before the VI call, so anything it adds to errors comes ahead of the
         // VI's own messages; the call still goes ahead afterwards.
         VICallHelper.ValidateProjectsSourcePathExists(projects, errors);
         input.LVProjects = projects;
         input.LooseVIs = looseVIs;
         input.BuildOptions = options;

         _lvSupportVI.Call(input, out Output_AnalyzeDistribution output);

         errors.AddRange(output.AnalysisErrorsAndWarnings);
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
