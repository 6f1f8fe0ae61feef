/*
 * Describes one LabVIEW code item, a VI or a class, that travels to and from the support VIs as
 * serialized data. It adds call type, class, project and calling-step details to the source and
 * destination paths of LVFile. The shorter constructors chain into the widest one, which turns
 * null strings into empty ones. Equality and hashing combine the base paths with the call type,
 * class path, project path, calling sequence path and step id. VIType, NewQualifiedName,
 * FrontPanelChecksum, IsExportedVi, PackedLibraryUrl and ViSourceChecksum take no part.
 */
using System;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.TestStand.Interop.AdapterAPI;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   [DataContract]
   public sealed class LVCodeFile : LVFile, IEquatable<LVCodeFile>
   {
      [DataMember]
      public LabVIEWCallTypes CallType { get; private set; }
      /// <summary>
      /// No constructor assigns VIType, NewQualifiedName, FrontPanelChecksum, PackedLibraryUrl or
      /// ViSourceChecksum, so besides their defaults they are filled by deserialization.
      /// </summary>
      [DataMember]
      public LabVIEWVITypes VIType { get; private set; }
      [DataMember]
      public string NewQualifiedName { get; private set; } = String.Empty;
      [DataMember]
      public string ClassPath { get; private set; }
      [DataMember]
      public int FrontPanelChecksum { get; private set; } = -1;
      [DataMember]
      public string PathInProject { get; private set; }
      [DataMember]
      public string CallingSequenceFilePath { get; private set; }
      [DataMember]
      public string CallingStepId { get; private set; }
      [DataMember]
      public bool IsExportedVi { get; private set; }
      [DataMember]
      public string PackedLibraryUrl { get; private set; } = String.Empty;
      [DataMember]
      public string ViSourceChecksum { get; private set; } = String.Empty;

      // Only For Unit Testing
      public LVCodeFile(LabVIEWCallTypes callType, string sourcePath, string classPath,
         string destinationRelativePath) : this(callType, sourcePath, classPath, destinationRelativePath, String.Empty, String.Empty, String.Empty, false)
      {

      }

      public LVCodeFile(LabVIEWCallTypes callType, string sourcePath, string classPath,
         string destinationRelativePath, string pathInProject) : this(callType, sourcePath, classPath, destinationRelativePath, pathInProject, String.Empty, String.Empty, false)
      {

      }

      public LVCodeFile(LabVIEWCallTypes callType, string sourcePath, string classPath,
         string destinationRelativePath, string pathInProject, 
         string callingSequenceFilePath, string callingStepId, bool isExportedVi) : base(sourcePath, destinationRelativePath)
      {
         CallType = callType;
         // Nulls become empty strings so that the PathEquals and OrdinalEquals calls in the
         // equality check have a non-null receiver for constructed instances.
         ClassPath = classPath ?? String.Empty;
         PathInProject = pathInProject ?? String.Empty;
         CallingSequenceFilePath = callingSequenceFilePath ?? String.Empty;
         CallingStepId = callingStepId ?? String.Empty;
         IsExportedVi = isExportedVi;
      }

      protected override bool EqualsDerived(object otherFile)
      {
         var otherLvCodeFile = otherFile as LVCodeFile;

         // This class's own fields are checked first; a null argument, or one that is not an
         // LVCodeFile, fails here because the as-cast yields null.
         if (!ReferencesOrFieldsAreEqual(otherLvCodeFile))
         {
            return false;
         }

         // Passing the original object on lets LVFile also compare the source and destination
         // paths.
         return base.EqualsDerived(otherFile);
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
         return EqualsDerived(obj);
      }

      /// <inheritdoc />
      public bool Equals(LVCodeFile other)
      {
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         // This goes through LVFile.Equals, which calls the virtual EqualsDerived, so it ends in
         // the same field-by-field check as the override above.
         return base.Equals(other);
      }

      private bool ReferencesOrFieldsAreEqual(LVCodeFile other)
      {
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         if (other is null)
         {
            return false;
         }
         if (CallType != other.CallType ||
              !ClassPath.PathEquals(other.ClassPath) ||
              !PathInProject.PathEquals(other.PathInProject) ||
              !CallingSequenceFilePath.PathEquals(other.CallingSequenceFilePath) ||
              !CallingStepId.OrdinalEquals(other.CallingStepId, false) 
         )
         {
            return false;
         }

         return true;
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
         unchecked // Overflow is fine, just wrap
         {
            int hash = (int)2166136261;
            // Each step multiplies the running value by a fixed multiplier and XORs in one field,
            // starting with the base class's path hash.
            hash = (hash * 16777619) ^ base.GetHashCode();
            hash = (hash * 16777619) ^ CallType.GetHashCode();
            hash = (hash * 16777619) ^ (ClassPath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(ClassPath) : 0);
            hash = (hash * 16777619) ^ (PathInProject != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(PathInProject) : 0);
            hash = (hash * 16777619) ^ (CallingSequenceFilePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(CallingSequenceFilePath) : 0);
            // The step id uses the default string hash, while the path fields above use a
            // case-insensitive one.
            hash = (hash * 16777619) ^ (CallingStepId != null ? CallingStepId.GetHashCode() : 0);
            return hash;
         }
      }
   }
}
