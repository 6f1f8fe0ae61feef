using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using System.Diagnostics;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Plugins.TestStand
{
   /// <summary>
   /// Implementation of ITestStandDistributionFileItem.
   /// </summary>
   [DebuggerDisplay("SourceAbsolutePath = {SourceAbsolutePath}")]
   public class TestStandDistributionFileItem : ITestStandDistributionFileItem
   {
      /// <summary>
      /// The LabVIEW DistributionItem
      /// </summary>
      public IDistributionFileItem DistributionItem { get; }

      /// <summary>
      /// Data from the TestStand Distribution Configuration Builder VIs.
      /// </summary>
      public string DestinationRelativePath { get; }

      /// <summary>
      /// Data from the TestStand Distribution Configuration Builder VIs.
      /// </summary>
      public string NiPathName { get; }

      /// <summary>
      /// Data from the TestStand Distribution Configuration Builder VIs.
      /// </summary>
      public string OriginalNiPathName { get; }

      /// <summary>
      /// Gets the source file path.
      /// </summary>
      /// <value>The source file path.</value>
      public string SourceAbsolutePath => DistributionItem.SourceAbsolutePath;

      /// <summary>
      /// The LabVIEW SourceItem.
      /// </summary>
      public ISourceItem SourceItem => DistributionItem.SourceItem;

      /// <summary>
      /// The LabVIEW Plugin configuration options.
      /// </summary>
      public IEnumerable<IConfigurationOption> PluginConfigurationOptions => DistributionItem.PluginConfigurationOptions;

      /// <summary>
      /// Initializes a new instance of the <see cref="TestStandDistributionFileItem" /> class.
      /// </summary>
      /// <param name="distributionItem">The LabVIEW distribution item.</param>
      /// <param name="destinationRelativePath">The destination relative path.</param>
      /// <param name="niPathName">Name of the NI path.</param>
      /// <param name="originalNiPathName">Original name of the NI path.</param>
      public TestStandDistributionFileItem(IDistributionFileItem distributionItem, string destinationRelativePath, string niPathName, string originalNiPathName)
      {
         // The item is stored as given, and SourceAbsolutePath, SourceItem and
         // PluginConfigurationOptions read through it on every access, so they reflect its current
         // state rather than a copy.
         DistributionItem = distributionItem;
         // The three path strings are kept exactly as passed; unlike LVFile, null is not turned
         // into an empty string here.
         DestinationRelativePath = destinationRelativePath;
         NiPathName = niPathName;
         OriginalNiPathName = originalNiPathName;
      }
   }
}
