/*
 * Wraps the SetObnenoMode.vi support VI with empty input and output contracts. The constructor
 * opens the VI through an LVSupportVI, each Call invokes it once with an empty input object, and
 * Dispose releases it.
 */
using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   /// <summary>
   /// Call to LabVIEW STF support to set OBNENO_MODE.lvlps in support of VIStreamAccess usage
   /// </summary>
   internal sealed class SetObnenoModeVI : System.IDisposable
   {
      [DataContract]
      class Input_SetObnenoModeVI
      {
      }

      [DataContract]
      class Output_SetObnenoModeVI
      {
      }

      internal const string VIName = "SetObnenoMode.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal SetObnenoModeVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal bool Call()
      {
         var input = new Input_SetObnenoModeVI();

         _lvSupportVI.Call(input, out Output_SetObnenoModeVI output);

         // Returns true whenever the call completes; a cancel or a VI failure is thrown from
         // LVSupportVI.Call rather than reported through this value.
         return true;
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
