/*
 * Wraps the AbortDistribution.vi support VI, which takes and returns no data. The constructor
 * opens it through an LVSupportVI, Call sends an empty input object and discards the empty output,
 * and Dispose releases the VI.
 */
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal sealed class AbortDistributionVI : System.IDisposable
   {
      [DataContract]
      class Input_AbortDistribution
      {
      }

      [DataContract]
      class Output_AbortDistribution
      {
      }

      internal const string VIName = "AbortDistribution.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal AbortDistributionVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal bool Call()
      {
         var input = new Input_AbortDistribution();

         _lvSupportVI.Call(input, out Output_AbortDistribution output);

         // Reports true whenever the call returns; a cancel or a VI failure reaches the caller as
         // an exception thrown from LVSupportVI.Call.
         return true;
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
