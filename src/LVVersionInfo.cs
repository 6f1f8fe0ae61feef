/*
 * One record returned by the version query VI, pairing a LabVIEW version number and bitness with
 * the VI paths they apply to.
 */
using System;
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   public class LVVersionInfo
   {
      [DataMember]
      public int Version { get; set; }
      [DataMember]
      public LVBitness Bitness { get; set; } 
      [DataMember]
      public string[] VIPaths { get; set; }
   }
}
