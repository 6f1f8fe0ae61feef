/*
 * Describes a LabVIEW project file and the code files it contains, serialized to and from the
 * support VIs. The items live in a private list that both the constructors and the deserialization
 * hook create, and ProjectItems hands out a fresh array copy on each read. Two projects are equal
 * when their base paths match and their items are equal in the same order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
   [DataContract]
   public sealed class LVProject : LVFile, IEquatable<LVProject>
   {
      private List<LVCodeFile> _projectItems;

      [DataMember]
      public LVCodeFile[] ProjectItems { get => _projectItems.ToArray();
         private set
         {
            // The setter replaces the contents rather than the list itself, so it relies on the
            // list already existing, which the deserializing hook ensures.
            _projectItems.Clear();
            _projectItems.AddRange(value);
         }
      }

      public LVProject(string sourcePath, string destinationRelativePath) : this(sourcePath, destinationRelativePath, null)
      {
      }

      public LVProject(string sourcePath, string destinationRelativePath, LVCodeFile[] projectItems) : base(sourcePath, destinationRelativePath)
      {
         Initialize();
         if (projectItems != null)
         {
            _projectItems.AddRange(projectItems);
         }
      }

      //When the object is a Deserialized from pass parameter (For TestStand) List is not initialized
      [OnDeserializing]
      private void SetValuesOnDeserializing(StreamingContext context)
      {
         // The serializer does not run constructors, so without this call the private setter of
         // ProjectItems would find no list.
         Initialize();
      }

      private void Initialize()
      {
         _projectItems = new List<LVCodeFile>();
      }

      public void AddProjectItem(LVCodeFile codeFile)
      {
         _projectItems.Add(codeFile);
      }

      public void AddProjectItems(IEnumerable<LVCodeFile> codeFile)
      {
         _projectItems.AddRange(codeFile);
      }

      private bool ReferencesOrFieldsAreEqual(LVProject other)
      {         
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         if (other is null)
         {
            return false;
         }

         // Order matters: items [a, b] and [b, a] have the same length but fail the element-wise
         // check below.
         if (ProjectItems.Length != other.ProjectItems.Length)
         {
            return false;
         }

         for (int i = 0; i < ProjectItems.Length; i++)
         {
            if (!ProjectItems[i].Equals(other.ProjectItems[i]))
            {
               return false;
            }
         }
         return true;
      }

      protected override bool EqualsDerived(object otherFile)
      {
         var otherLvProject = otherFile as LVProject;

         if (!ReferencesOrFieldsAreEqual(otherLvProject))
         {
            return false;
         }

         return base.EqualsDerived(otherFile);
      }

      /// <inheritdoc />
      public override bool Equals(object obj)
      {
         return EqualsDerived(obj);
      }

      /// <inheritdoc />
      public bool Equals(LVProject other)
      {
         if (ReferenceEquals(this, other))
         {
            return true;
         }
         return base.Equals(other);
      }

      /// <inheritdoc />
      public override int GetHashCode()
      {
         unchecked // Overflow is fine, just wrap
         {
            int hash = (int)2166136261;
            hash = (hash * 16777619) ^ base.GetHashCode();
            // Items are hashed in order, matching the order-sensitive equality.
            foreach (var projectFile in ProjectItems)
            {
               hash = (hash * 16777619) ^ projectFile.GetHashCode();
            }

            return hash;
         }
      }
   }
}
