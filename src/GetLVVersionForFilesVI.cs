/*
 * Asks the GetLVVersionsOfVIs.vi support VI for the LabVIEW version and bitness of a list of
 * files. Call drops files that are missing on disk and reports each one as a file-not-found error.
 * It sends the remaining paths to the VI through the LVSupportVI opened in the constructor and
 * returns the version records the VI sends back.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal sealed class GetLVVersionForFilesVI : System.IDisposable
   {
      [DataContract]
      private class Input_GetLVVersionForUnprocessedFiles
      {
         [DataMember]
         public string[] VIPaths = Array.Empty<string>();
      }

      [DataContract]
      private class Output_GetLVVersionForUnprocessedFiles
      {
         [DataMember]
         public LVVersionInfo[] VersionInfo = Array.Empty<LVVersionInfo>();
      }
      
      internal const string VIName = "GetLVVersionsOfVIs.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal GetLVVersionForFilesVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal bool Call(List<LVFile> unprocessedFiles, out List<LVVersionInfo> versionInfo, out List<string> errors)
      {
         var success = true;
         var input = new Input_GetLVVersionForUnprocessedFiles();
         errors = new List<string>();

         //Check if VI exists 
         var allPaths = new List<string>();
         // ReSharper disable once LoopCanBePartlyConvertedToQuery
         foreach (var unprocessedFile in unprocessedFiles)
         {
            var path = unprocessedFile.SourcePath;
            if (NiLongPathFile.Exists(path))
            {
               allPaths.Add(path);
            }
            else
            {
               // A missing file makes the result false but does not stop the VI call for the other
               // files; for example, three files with one missing send two paths to the VI and
               // return false with one error.
               success = false;
               errors.Add(MessageMetadata.FileNotFound.Message.FormatUserText(path));
            }
         }
         input.VIPaths = allPaths.ToArray();

         _lvSupportVI.Call(input, out Output_GetLVVersionForUnprocessedFiles output);
         // Copies the VI's records into a new list; each record carries its own VIPaths, so the
         // list is not indexed by input file.
         versionInfo = new List<LVVersionInfo>(output.VersionInfo);
         return success;
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
