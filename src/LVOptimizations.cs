/*
 * Groups the optimization switches sent with BuildOptions; projects are not merged by default,
 * while the other two switches start enabled.
 */
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   public class LVOptimizations
   {
      [DataMember]
      public bool MergeProjects { get; set; }
      [DataMember]
      public bool RemoveUnusedComponents { get; set; } = true;
      [DataMember]
      public bool SseOptimization { get; set; } = true;
   }
}
