/*
 * Holds the LabVIEW library exclusion and cleanup switches sent with BuildOptions. The three
 * library exclusions and RemoveUnneededVis start off. Removing unused project library members, and
 * modifying the project afterwards, start on.
 */
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   public class LVOptions
   {
      [DataMember]
      public bool ExcludeViLib { get; set; }
      [DataMember]
      public bool ExcludeInstrLib { get; set; }
      [DataMember]
      public bool ExcludeUserLib { get; set; }
      [DataMember]
      public bool RemoveUnneededVis { get; set; }
      [DataMember]
      public bool RemoveUnusedMembersOfProjectLibraries { get; set; } = true;
      [DataMember]
      public bool ModifyProjectAfterRemovingMembers { get; set; } = true;
   }
}
