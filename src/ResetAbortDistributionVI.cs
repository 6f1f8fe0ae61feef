/*
 * Wraps the ResetAbortDistribution.vi support VI, which takes and returns no data. The constructor
 * opens it through an LVSupportVI, Call sends an empty input object and discards the empty output,
 * and Dispose releases the VI.
 */
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal sealed class ResetAbortDistributionVI : System.IDisposable
   {
      [DataContract]
      class Input_ResetAbortDistribution
      {
      }

      [DataContract]
      class Output_ResetAbortDistribution
      {
      }

      internal const string VIName = "ResetAbortDistribution.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal ResetAbortDistributionVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal bool Call()
      {
         var input = new Input_ResetAbortDistribution();

         _lvSupportVI.Call(input, out Output_ResetAbortDistribution output);

         // Returns true whenever the call completes; a cancel or a VI error reaches the caller as
         // an exception from LVSupportVI.Call.
         return true;
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
