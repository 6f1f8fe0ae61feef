/*
 * Holds the build settings that travel to the LabVIEW support VIs as a serialized member of the
 * analysis input. LabVIEW, packed library and optimization options sit in nested objects that are
 * created up front, so none of them is null unless a caller replaces it.
 */
using System;
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   public class BuildOptions
   {
      [DataMember]
      public LVOptions LVOptions { get; set; } = new LVOptions();
      [DataMember]
      public PPLOptions PplOptions { get; set; } = new PPLOptions();
      [DataMember]
      public LVOptimizations LVOptimizations { get; set; } = new LVOptimizations();
      [DataMember]
      public bool CheckForBrokenVis { get; set; }
      [DataMember]
      public bool RemoveBlockDiagrams { get; set; }
      [DataMember]
      public bool ApplyNewPassword { get; set; }
      [DataMember]
      public string NewPassword { get; set; } = string.Empty;
      [DataMember]
      public bool OutputPpls { get; set; }
      /// <summary>
      /// Defaults to a 64-bit build unless a caller clears it.
      /// </summary>
      [DataMember]
      public bool Is64Bit { get; set; } = true;
      [DataMember]
      public string ImageDirectory { get; set; } = string.Empty;
      [DataMember]
      public string ViDirectory { get; set; } = "SupportVIs";
      [DataMember]
      public string TargetRootDirectory { get; set; } = string.Empty;
      [DataMember]
      public string[] DirectoriesToExclude { get; set; } = Array.Empty<string>();

      //Only for unit testing
      public BuildOptions()
      {
      }

      /// <summary>
      /// Sets only the two directories; every other option keeps its initializer default, for
      /// example ViDirectory stays SupportVIs.
      /// </summary>
      public BuildOptions(string imageDirectory, string targetRootDirectory)
      {
         this.ImageDirectory = imageDirectory;
         this.TargetRootDirectory = targetRootDirectory;
      }
   }
}
