/*
 * Holds the packed library build settings sent inside BuildOptions. The output name defaults to
 * PackedLibrary.lvlibp, and the descriptive metadata strings start empty. The switches for source
 * inclusion, debugging, version independence and which dependencies to include or exclude all
 * start off.
 */
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   public class PPLOptions
   {
      [DataMember]
      public string PplName { get; set; } = "PackedLibrary.lvlibp";
      [DataMember]
      public string PplSourceTargetRoot { get; set; } = string.Empty;
      [DataMember]
      public string PplProductCacheName { get; set; } = string.Empty;
      [DataMember]
      public string PplLegalCopyright { get; set; } = string.Empty;
      [DataMember]
      public string PplCompanyName { get; set; } = string.Empty;
      [DataMember]
      public string PplInternalName { get; set; } = string.Empty;
      [DataMember]
      public string PplDescription { get; set; } = string.Empty;
      [DataMember]
      public bool PplIncludeSource { get; set; }
      [DataMember]
      public bool MakeDebuggablePpl { get; set; }
      [DataMember]
      public bool SetPplVersionIndependent { get; set; }
      [DataMember]
      public bool PplDist_IncludeViLib { get; set; }
      [DataMember]
      public bool PplDist_IncludeInstrLib { get; set; }
      [DataMember]
      public bool PplDist_IncludeUserLib { get; set; }
      [DataMember]
      public bool PplExcludeDependentSharedLibraries { get; set; }
      [DataMember]
      public bool PplExcludeDependentPackedLibraries { get; set; }
   }
}
