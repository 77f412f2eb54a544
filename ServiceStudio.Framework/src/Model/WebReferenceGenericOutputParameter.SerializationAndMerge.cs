/*
 * Adds XML persistence, merge handling, scope entries and a property list to an output parameter
 * that carries an original name, namespace and description, occurrence bounds, a nillable flag and
 * a Metadata child collection. The six plain properties are written as attributes, copied from the
 * matched foreign object during MergeRegularProperties, and raised as updates after a merge, in
 * the same order in all three methods. Metadata children are loaded and saved as child elements.
 * The static property list is cached under a lock on the type, and because
 * CustomizePropertiesOrder is overridden as empty, the list keeps the declaration order of
 * SpecificPropertyCollection.
 */
#nullable disable
namespace ServiceStudio.Model
{
  using BridaNia.RuntimeCommon;
  using ServiceStudio.CopyPaste;
  using ServiceStudio.DragDrop;
  using ServiceStudio.Expressions;
  using ServiceStudio.Import;
  using ServiceStudio.Merge;
  using ServiceStudio.Model.Interfaces;
  using ServiceStudio.ModelFeatures;
  using ServiceStudio.PluginAPI.Commands;
  using ServiceStudio.PluginAPI.DragDrop;
  using ServiceStudio.Scope;
  using ServiceStudio.Serialization;
  using ServiceStudio.Undo;
  using System;
  using System.Collections.Generic;
  using System.Linq;

  public static partial class Variables
  {
    public sealed partial class WebReferenceGenericOutputParameter : AbstractGenericOutputParameter,
      BridaNia.Model.IParameter,
      BridaNia.Model.IOutputParameter,
      Interfaces.IObjectWithOriginalName,
      Interfaces.IReadOnlyObjectWithMutableName,
      Interfaces.IObjectWithWritableName,
      Interfaces.IObjectWithOriginalNameSpace,
      Interfaces.IObjectWithOriginalDescription,
      Interfaces.IObjectWithDescription
    {
      /// <summary>
      /// Static caches that belong to this class alone. PropertyCollection fills them once under a
      /// lock on the type.
      /// </summary>
      private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
      private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
      /// <summary>
      /// Each attribute is written from its backing field only when the serializer's ShouldSave
      /// accepts that property, after the base attributes.
      /// </summary>
      public override void SavePropertyAttributes(IXmlSerializer saver)
      {
        base.SavePropertyAttributes(saver);

        if (saver.ShouldSave(this, OriginalDescriptionPropertyMetadata))
        {
          saver.AddAttribute(OriginalDescriptionPropertyMetadata, _originalDescription);
        }

        if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
        {
          saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
        }

        if (saver.ShouldSave(this, MinOccursPropertyMetadata))
        {
          saver.AddAttribute(MinOccursPropertyMetadata, _minOccurs);
        }

        if (saver.ShouldSave(this, MaxOccursPropertyMetadata))
        {
          saver.AddAttribute(MaxOccursPropertyMetadata, _maxOccurs);
        }

        if (saver.ShouldSave(this, NillablePropertyMetadata))
        {
          saver.AddAttribute(NillablePropertyMetadata, _nillable);
        }

        if (saver.ShouldSave(this, OriginalNameSpacePropertyMetadata))
        {
          saver.AddAttribute(OriginalNameSpacePropertyMetadata, _originalNameSpace);
        }
      }
      /// <summary>
      /// Loads the Metadata children into CollectionIndex.Metadata when the loader accepts that
      /// collection. SaveChildren is the counterpart that writes them.
      /// </summary>
      protected override void InnerLoadChildren(IXmlDeserializer loader)
      {
        base.InnerLoadChildren(loader);
        if (loader.ShouldLoad(MetadataCollectionMetadata))
        {
          loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
        }
      }
      public override void SaveChildren(IXmlSerializer saver)
      {
        base.SaveChildren(saver);

        if (saver.ShouldSave(this, MetadataCollectionMetadata))
        {
          // Passes Metadata.Count along with the collection being saved.
          saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }
      }

      /// <summary>
      /// Raises an update for each of the six properties that the merge reported as set, after the
      /// base events.
      /// </summary>
      protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
      {
        base.CallEventsForMergedProperties(wasSet);

        if (wasSet(OriginalDescriptionPropertyMetadata))
        {
          OnPropertyUpdate(OriginalDescriptionPropertyMetadata);
        }

        if (wasSet(OriginalNamePropertyMetadata))
        {
          OnPropertyUpdate(OriginalNamePropertyMetadata);
        }

        if (wasSet(MinOccursPropertyMetadata))
        {
          OnPropertyUpdate(MinOccursPropertyMetadata);
        }

        if (wasSet(MaxOccursPropertyMetadata))
        {
          OnPropertyUpdate(MaxOccursPropertyMetadata);
        }

        if (wasSet(NillablePropertyMetadata))
        {
          OnPropertyUpdate(NillablePropertyMetadata);
        }

        if (wasSet(OriginalNameSpacePropertyMetadata))
        {
          OnPropertyUpdate(OriginalNameSpacePropertyMetadata);
        }
      }

      /// <summary>
      /// For each property, the merge either records it in skippedProperties or copies the foreign
      /// object's value with SetReason.Merge. No property is both skipped and copied.
      /// </summary>
      internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
      {
        base.MergeRegularProperties(skippedProperties);

        var match = (WebReferenceGenericOutputParameter)(Match.ForeignObject);

        if (Match.SkipProperty(OriginalDescriptionPropertyMetadata))
        {
          skippedProperties.Add(OriginalDescriptionPropertyMetadata);
        }
        else
        {
          SetOriginalDescription(match.OriginalDescription, SetReason.Merge);
        }

        if (Match.SkipProperty(OriginalNamePropertyMetadata))
        {
          skippedProperties.Add(OriginalNamePropertyMetadata);
        }
        else
        {
          SetOriginalName(match.OriginalName, SetReason.Merge);
        }

        if (Match.SkipProperty(MinOccursPropertyMetadata))
        {
          skippedProperties.Add(MinOccursPropertyMetadata);
        }
        else
        {
          SetMinOccurs(match.MinOccurs, SetReason.Merge);
        }

        if (Match.SkipProperty(MaxOccursPropertyMetadata))
        {
          skippedProperties.Add(MaxOccursPropertyMetadata);
        }
        else
        {
          SetMaxOccurs(match.MaxOccurs, SetReason.Merge);
        }

        if (Match.SkipProperty(NillablePropertyMetadata))
        {
          skippedProperties.Add(NillablePropertyMetadata);
        }
        else
        {
          SetNillable(match.Nillable, SetReason.Merge);
        }

        if (Match.SkipProperty(OriginalNameSpacePropertyMetadata))
        {
          skippedProperties.Add(OriginalNameSpacePropertyMetadata);
        }
        else
        {
          SetOriginalNameSpace(match.OriginalNameSpace, SetReason.Merge);
        }
      }

      /// <summary>
      /// <see cref="AbstractVariable.VariableType"/>
      /// </summary>
      public sealed override ServiceStudio.Model.AbstractType VariableType
      {
        // The variable type is simply the parameter's Type.
        get
        {
          return Type;
        }
      }

      /// <summary>
      /// <see cref="AbstractVariable.VariableTypePropertyMetadata"/>
      /// </summary>
      public sealed override PropertyMetadata VariableTypePropertyMetadata
      {
        get
        {
          // Reports Type's metadata as the variable type's metadata, so a wasSet check on
          // VariableTypePropertyMetadata reacts to changes of Type.
          return Variables.AbstractGenericOutputParameter.TypePropertyMetadata;
        }
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.InnerExcludeFromScope"/>
      /// </summary>
      protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
      {
        // This parameter is never excluded from scope, whatever the context or the property being
        // edited.
        return false;
      }

      /// <summary>
      /// <see cref="ServiceStudio.Model.AbstractObject.AsScopeEntry"/>
      /// </summary>
      public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
      {
        // Each call returns a new scope entry bound to the given parent, context and this
        // parameter.
        return new WebReferenceGenericOutputParameterScopeEntry(parent, context, this);
      }

      protected override ScopeCache CreateTopLevelScopeEntriesCache()
      {
        return new WebReferenceGenericOutputParameterScopeCache(this);
      }

      #region IObjectWithDescription Members

      PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
      {
        get
        {
          return Variables.AbstractOutputParameter.DescriptionPropertyMetadata;
        }
      }

      /// <summary>
      /// If OriginalDescription is empty, Description is returned even when it is also empty. If
      /// Description is empty, OriginalDescription is returned. Otherwise both are joined by a
      /// newline: "A" and "B" give "A", a newline, then "B".
      /// </summary>
      string ServiceStudio.Model.Interfaces.IObjectWithDescription.CompleteDescription
      {
        get
        {
          if (StringUtils.IsEmpty(OriginalDescription))
          {
            return Description;
          }
          else if (StringUtils.IsEmpty(Description))
          {
            return OriginalDescription;
          }
          else
          {
            return OriginalDescription + Environment.NewLine + Description;
          }
        }
      }

      #endregion

      /// <summary>
      /// Built once, so the ChildrenWrapperPropertyDescriptor for Metadata is a single shared
      /// instance. This order is final, since this class's CustomizePropertiesOrder does nothing.
      /// </summary>
      protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
      {
        get
        {
          if (specificProperties == null)
          {
            specificProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
              Variables.AbstractOutputParameter.DescriptionPropertyDescriptor,
              Variables.AbstractGenericOutputParameter.TypePropertyDescriptor,
              OriginalNamePropertyDescriptor,
              Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
              OriginalDescriptionPropertyDescriptor,
              MinOccursPropertyDescriptor,
              MaxOccursPropertyDescriptor,
              NillablePropertyDescriptor,
              OriginalNameSpacePropertyDescriptor,
              new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
            };
          }
          return specificProperties;
        }
      }

      protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
      {
        get
        {
          // Builds the list as the Name descriptor followed by SpecificPropertyCollection, once
          // for all instances.
          lock (typeof(Variables.WebReferenceGenericOutputParameter))
          {
            if (inheritedProperties == null)
            {
              inheritedProperties = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> {
                ServiceStudio.Model.AbstractVariable.NamePropertyDescriptor
              };
            }

            if (propertyCollection == null)
            {
              propertyCollection = new System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>(inheritedProperties);
              propertyCollection.AddRange(SpecificPropertyCollection);
              CustomizePropertiesOrder(propertyCollection);
            }
            return propertyCollection;
          }
        }
      }

      protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
      {
        base.InnerAddModelFeaturesUsages(addUsage);
        if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
        {
          addUsage(ModelFeatures.ElementsMetadata, null);
        }
      }

      internal override string GetPropertyGroupOverride(PropertyDescriptors.PropertyDescriptor prop)
      {
        // Places the default value in the "Advanced" group. Every other property is grouped by the
        // base.
        if (prop == DefaultValuePropertyDescriptor)
        {
          return "Advanced";
        }

        return base.GetPropertyGroupOverride(prop);
      }

      /// <summary>
      /// Empty and does not call the base, so no base reordering applies and the default value
      /// stays after OriginalName, as declared.
      /// </summary>
      protected override void CustomizePropertiesOrder(System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> properties)
      {
      }
    }
  }
}
