/*
 * Lists the code files of a LabVIEW project by calling the GetDependenciesOfProject.vi support VI,
 * then turns each returned path into an LVCodeFile. Call first checks that the project file
 * exists. If it does not, the VI is not called, the list stays empty, and Call returns false with
 * a file-not-found error. Class files and other files are built with different call types.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.TestStand.Interop.AdapterAPI;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   internal sealed class GetVIsInProjectVI : IDisposable
   {
      [DataContract]
      private class Input_GetVIsInProject
      {
         [DataMember]
         public string ProjectPath { get; set; } = string.Empty;
      }

      [DataContract]
      private class Output_GetVIsInProject
      {
         [DataMember]
         public string[] VIPathsInProject { get; set; } = Array.Empty<string>();
         [DataMember]
         public string[] VISourcePaths { get; set; } = Array.Empty<string>();
      }

      internal const string VIName = "GetDependenciesOfProject.vi";

      private readonly LVInterop _lvInterop;
      private readonly LVSupportVI _lvSupportVI;

      internal GetVIsInProjectVI(string viPath, LVInterop lvInterop)
      {
         _lvInterop = lvInterop;
         _lvSupportVI = new LVSupportVI(viPath, _lvInterop);
      }

      internal bool Call(string projectPath, out List<LVCodeFile> filesInProject, out List<string> errors)
      {
         var success = true;
         filesInProject = new List<LVCodeFile>();

         var input = new Input_GetVIsInProject();
         errors = new List<string>();
         input.ProjectPath = projectPath;
         if (NiLongPathFile.Exists(projectPath))
         {
            _lvSupportVI.Call(input, out Output_GetVIsInProject output);
            // VISourcePaths and VIPathsInProject are read as parallel arrays: entry i of one
            // belongs with entry i of the other.
            for (int i = 0; i < output.VISourcePaths.Length; i++)
            {
               LVCodeFile thisViCodeFile;

               // A path whose extension matches .lvclass, such as Motor.lvclass, becomes a class
               // entry with that path as both source and ClassPath, and with an empty destination
               // path.
               if (NiLongPath.GetExtension(output.VISourcePaths[i]).OrdinalEquals(".lvclass", true))
               {
                  // LabVIEW Classes
                  thisViCodeFile = new LVCodeFile(LabVIEWCallTypes.eCallTypeLVClass, output.VISourcePaths[i],
                     output.VISourcePaths[i], String.Empty, output.VIPathsInProject[i]);
               }
               else
               {
                  // Any other file becomes a VI entry with an empty ClassPath and an empty
                  // destination path.
                  thisViCodeFile = new LVCodeFile(LabVIEWCallTypes.eCallTypeVI, output.VISourcePaths[i], String.Empty,
                     String.Empty, output.VIPathsInProject[i]);
               }

               filesInProject.Add(thisViCodeFile);
            }
         }
         else
         {
            success = false;
            errors.Add(MessageMetadata.FileNotFound.Message.FormatUserText(projectPath));
         }

         return success;
      }

      public void Dispose()
      {
         _lvSupportVI?.Dispose();
      }
   }
}
