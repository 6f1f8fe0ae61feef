using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Plugins.TestStand
{
   /// <summary>
   /// A distribution item of the host engine together with the data from the distribution
   /// configuration builder VIs.
   /// </summary>
   public interface ITestStandDistributionFileItem
   {
      IDistributionFileItem DistributionItem { get; }

      string DestinationRelativePath { get; }

      string NiPathName { get; }

      string OriginalNiPathName { get; }

      string SourceAbsolutePath { get; }

      ISourceItem SourceItem { get; }

      IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }
   }
}
