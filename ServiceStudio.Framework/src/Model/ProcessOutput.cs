/*
 * Gives the process output variable five tracking properties (created by, last modified by and
 * date, last merged by and date) plus a child collection of metadata elements, and carries them
 * through binary, XML and merge paths. The undo-stream constructor and Serialize handle the binary
 * form, LoadPropertyAttributes and SavePropertyAttributes the XML attributes, and
 * InnerLoadChildren and SaveChildren the metadata children. During a merge, MergeRegularProperties
 * copies the foreign values and CallEventsForMergedProperties then raises update events for those
 * reported as set. Property descriptor lists are built lazily into static fields shared by every
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.Model.Implementation;
using System.Diagnostics.CodeAnalysis;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

#pragma warning disable 618

namespace ServiceStudio.Model
{
  public static partial class Variables
  {


    public sealed partial class ProcessOutput : AbstractProcessOutput
    {
      /// <summary>
      /// Static caches shared by all ProcessOutput instances; each stays null until the first read
      /// of its collection property and is then reused unchanged.
      /// </summary>
      private static List<IPropertyDescriptor> specificProperties;
      private static List<IPropertyDescriptor> inheritedProperties;
      private static List<IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Rebuilds the object from an undo stream, reading the five tracking fields and then the
      /// metadata sequence after the base data, in the same order Serialize writes them.
      /// </summary>
      public ProcessOutput(IUndoDeserializer reader)
        : base(reader)
      {
        // Starts from an empty sequence, and resets to one below if the stream yields null, so
        // _metadata is not left null after construction.
        _metadata = Collections.EmptySequence<AbstractMetadata>();
        reader.Read(out _createdBy);
        reader.Read(out _lastModifiedBy);
        reader.Read(out _lastModifiedDate);
        reader.Read(out _lastMergedBy);
        reader.Read(out _lastMergedDate);
        reader.Read(out _metadata);
        if (_metadata == null)
        {
          _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
      }

      /// <summary>
      /// Writes the base data first, then each field only when the writer asks for that property;
      /// this order has to stay aligned with the undo-stream constructor.
      /// </summary>
      public override void Serialize(IBinarySerializer writer)
      {
        base.Serialize(writer);
        if (writer.ShouldSerialize(CreatedByPropertyMetadata))
        {
          writer.Write(_createdBy);
        }
        if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
        {
          writer.Write(_lastModifiedBy);
        }
        if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
        {
          writer.Write(_lastModifiedDate);
        }
        if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
        {
          writer.Write(_lastMergedBy);
        }
        if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
        {
          writer.Write(_lastMergedDate);
        }
        if (writer.ShouldSerialize(MetadataCollectionMetadata))
        {
          writer.Write(Metadata);
        }
      }

      /// <summary>
      /// Reads only the five scalar attributes from XML; metadata elements arrive as children in
      /// InnerLoadChildren, not here.
      /// </summary>
      public override void LoadPropertyAttributes(IObjectAttributeReader loader)
      {
        base.LoadPropertyAttributes(loader);
        _createdBy = loader.GetString(CreatedByPropertyMetadata);
        _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
        _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
        _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
        _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);

      }

      /// <summary>
      /// After the base attributes, adds each tracking field as an XML attribute only when the
      /// saver reports it should be saved for this object.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);
        if (saver.ShouldSave(this, CreatedByPropertyMetadata))
        {
          saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
        }
        if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
        {
          saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
        }
        if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
        {
          saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
        }
        if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
        {
          saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
        }
        if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
        {
          saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
        }
      }

      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        // Metadata is loaded through the children loader under CollectionIndex.Metadata, not as
        // attributes.
        if (loader.ShouldLoad(MetadataCollectionMetadata))
        {
          loader.LoadChildren(this, CollectionIndex.Metadata);
        }
      }

      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);
        
        // The metadata children are skipped entirely when the saver declines the metadata
        // collection; otherwise the sequence is passed together with its count.
        if (saver.ShouldSave(this, MetadataCollectionMetadata))
        {
          saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
      }

      /// <summary>
      /// After the base events, raises one OnPropertyUpdate for each tracking property that wasSet
      /// reports as changed by the merge; properties it does not report raise nothing.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);
        if (wasSet(CreatedByPropertyMetadata))
        {
          OnPropertyUpdate(CreatedByPropertyMetadata);
        }
        if (wasSet(LastModifiedByPropertyMetadata))
        {
          OnPropertyUpdate(LastModifiedByPropertyMetadata);
        }
        if (wasSet(LastModifiedDatePropertyMetadata))
        {
          OnPropertyUpdate(LastModifiedDatePropertyMetadata);
        }
        if (wasSet(LastMergedByPropertyMetadata))
        {
          OnPropertyUpdate(LastMergedByPropertyMetadata);
        }
        if (wasSet(LastMergedDatePropertyMetadata))
        {
          OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }
      }

      /// <summary>
      /// For each tracking property, either records it in skippedProperties when the match says to
      /// skip it, or copies the foreign object's value through its setter with SetReason.Merge. For
      /// example, if only LastMergedDate is skipped, four values are copied and the set gains that
      /// one entry.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);
        // The match's foreign object must be a ProcessOutput; any other type makes this cast throw
        // InvalidCastException before any tracking property is touched.
        Variables.ProcessOutput foreignObjectAsMe = (Variables.ProcessOutput)this.Match.ForeignObject;
        if (this.Match.SkipProperty(CreatedByPropertyMetadata))
        {
           skippedProperties.Add(CreatedByPropertyMetadata);
        }
        else
        {
          this.SetCreatedBy(foreignObjectAsMe.CreatedBy, SetReason.Merge);
        }
        if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
        {
           skippedProperties.Add(LastModifiedByPropertyMetadata);
        }
        else
        {
          this.SetLastModifiedBy(foreignObjectAsMe.LastModifiedBy, SetReason.Merge);
        }
        if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
        {
           skippedProperties.Add(LastModifiedDatePropertyMetadata);
        }
        else
        {
          this.SetLastModifiedDate(foreignObjectAsMe.LastModifiedDate, SetReason.Merge);
        }
        if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
        {
           skippedProperties.Add(LastMergedByPropertyMetadata);
        }
        else
        {
          this.SetLastMergedBy(foreignObjectAsMe.LastMergedBy, SetReason.Merge);
        }
        if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
        {
           skippedProperties.Add(LastMergedDatePropertyMetadata);
        }
        else
        {
          this.SetLastMergedDate(foreignObjectAsMe.LastMergedDate, SetReason.Merge);
        }
      }
      /// <summary>
      /// The variable's type is this output's own Type, paired with the TypePropertyMetadata
      /// declared on AbstractProcessOutput.
      /// </summary>
      public sealed override AbstractType VariableType => Type;
      public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractProcessOutput.TypePropertyMetadata;

      /// <summary>
      /// This override never excludes a process output from scope, whatever the context or the
      /// property being edited.
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) { return false; }
      /// <summary>
      /// Each call creates a new scope entry wrapping this output.
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new ProcessOutputScopeEntry(parent, context, this); }
      protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new ProcessOutputScopeCache(this); }

      /// <summary>
      /// Built once without locking: the five tracking descriptors plus a children wrapper exposing
      /// the Metadata collection, six entries in all.
      /// </summary>
      protected override List<IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new List<IPropertyDescriptor>
                                    {
                                      CreatedByPropertyDescriptor,
                                      LastModifiedByPropertyDescriptor,
                                      LastModifiedDatePropertyDescriptor,
                                      LastMergedByPropertyDescriptor,
                                      LastMergedDatePropertyDescriptor,
                                      new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                                    };
          }
          return specificProperties;
        }
      }

      protected override List<IPropertyDescriptor> PropertyCollection
      {
        get
        {

          // Locks on the type object so concurrent first reads build the shared lists only once;
          // later reads return the cached list under the same lock.
          lock (typeof(Variables.ProcessOutput))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new List<IPropertyDescriptor>
                                      {
                                        AbstractVariable.NamePropertyDescriptor,
                                        Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
                                        Variables.AbstractOutputParameter.DescriptionPropertyDescriptor,
                                        Variables.AbstractProcessOutput.TypePropertyDescriptor
                                      };
            }
            if (propertyCollection == null)
            {
              propertyCollection = new List<IPropertyDescriptor>();
              // Inherited descriptors go first, then the specific ones: 4 + 6 = 10 entries before
              // CustomizePropertiesOrder adjusts the order.
              propertyCollection.AddRange(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }


      /// <summary>
      /// Reports a use of the ElementsMetadata model feature when any metadata item's kind has no
      /// feature or a feature other than ElementsMetadata; an empty Metadata collection, or one
      /// where every item's kind is ElementsMetadata, adds nothing beyond the base usages.
      /// </summary>
      protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
      {
        base.InnerAddModelFeaturesUsages(addUsage);
        if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
        {
          addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }
      }

}

    
  }
}
