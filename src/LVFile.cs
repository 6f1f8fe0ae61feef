/*
 * Base class for serialized LabVIEW file descriptions, holding a source path and a destination
 * path relative to the target. Equality runs through the virtual EqualsDerived: each subclass
 * compares its own fields and then defers to this class, which compares the two paths. Both Equals
 * overloads and the == and != operators end up there. ToString returns the source path.
 */
using System;
using System.Runtime.Serialization;
using NationalInstruments.PackageBuilder.Engine;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{

   [DataContract]
   public abstract class LVFile
   {

      /// <summary>
      /// Source file path.
      /// </summary>
      [DataMember]
      public string SourcePath { get; private set; }
      /// <summary>
      /// Destination path.
      /// </summary>
      [DataMember]
      public string DestinationRelativePath { get; private set; }

      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="sourcePath"></param>
      /// <param name="destinationRelativePath"></param>
      protected LVFile(string sourcePath, string destinationRelativePath)
      {
         // Null paths are stored as empty strings, so comparisons and hashing see a string in
         // every constructed instance.
         SourcePath = sourcePath ?? String.Empty;
         DestinationRelativePath = destinationRelativePath ?? String.Empty;
      }

      protected virtual bool EqualsDerived(object otherFile)
      {
          var fileToCompare = otherFile as LVFile;

         // The as-cast turns any argument that is not an LVFile into null, and null compares
         // unequal.
         return ReferencesOrFieldsAreEqual(fileToCompare);
      }

      private bool ReferencesOrFieldsAreEqual(LVFile other)
      {
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         if (other is null)
         {
            return false;
         }

         return SourcePath.PathEquals(other.SourcePath)
                && DestinationRelativePath.PathEquals(other.DestinationRelativePath);
      }

      /// <inheritdoc />
      public bool Equals(LVFile other)
      {
         return EqualsDerived(other);
      }

      /// <inheritdoc />

      public override bool Equals(object obj)
      {
         return EqualsDerived(obj);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
         unchecked // Overflow is fine, just wrap
         {
            int hash = (int)2166136261;
            hash = (hash * 16777619) ^ (SourcePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(SourcePath) : 0);
            hash = (hash * 16777619) ^ (DestinationRelativePath != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(DestinationRelativePath) : 0);
            return hash;
         }
      }

      public static bool operator ==(LVFile left, LVFile right)
      {
         // Object.Equals treats two nulls as equal and one null as unequal before calling the
         // virtual Equals, so comparing a null LVFile with == does not throw.
         return Object.Equals(left, right);
      }

      public static bool operator !=(LVFile left, LVFile right)
      {
         return !Object.Equals(left, right);
      }

      public static bool operator ==(LVFile left, object right)
      {
         return Object.Equals(left, right);
      }

      public static bool operator !=(LVFile left, object right)
      {
         return !Object.Equals(left, right);
      }

      /// <inheritdoc />
      public override string ToString()
      {
         return SourcePath;
      }
   }
}
