/*
 * Holds a custom action flow's four child sequences (custom properties, input parameters, output
 * parameters and extended properties) and looks up its plugin descriptor on first use, caching it.
 * Name changes and collection updates are passed on to that descriptor, which decides whether
 * dependent children or properties must be verified again. Each collection setter registers a
 * field change through Operations.CreateChangeField before it swaps the stored sequence. During a
 * merge, each sequence's order is merged with the matching sequence on the foreign flow, and a
 * ChildMoved update is raised only when that order actually changed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using static ServiceStudio.Model.ModelExtensions;
using ServiceStudio.Merge;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Model
{
  public static partial class Flows
  {
    public abstract partial class AbstractCustomActionFlow : AbstractStandaloneActionFlow,
      PluginAPI.Model.Integration.ICustomActionFlow,
      PluginAPI.Model.ICustomObject,
      PluginAPI.Model.IModelObjectWithName,
      PluginAPI.DragDrop.IDraggableType,
      PluginAPI.Commands.ICustomCommandTarget,
      BridaNia.Model.IObjectSignature,
      PluginAPI.Model.IReferenceableObject,
      PluginAPI.Model.IModelObjectWithDescription,
      IInputParametersProvider,
      IReferedByName,
      IObject,
      ServiceStudio.Undo.ITrackableObject,
      ServiceStudio.Serialization.ISSSerializable,
      ServiceStudio.WeakReferences.IObjectWithIdentifier,
      ServiceStudio.Serialization.IXmlSerializable,
      ServiceStudio.Commands.ICommandTarget,
      ServiceStudio.Import.IImportTarget,
      ServiceStudio.CopyPaste.IPasteTarget,
      ServiceStudio.DragDrop.IDropTarget,
      ServiceStudio.DragDrop.IDraggableObject,
      ICustomObject,
      IObjectWithExtendedProperties,
      IObjectWithDescription,
      IObjectWithWritableName
    {
      /// <summary>
      /// Cached plugin descriptor; it stays null until GetCustomObjectDescriptor first finds an
      /// implementation for CustomObjectImplKey.
      /// </summary>
      private CustomObjectDescriptor customObjectDescriptor;
      /// <summary>
      /// Each sequence starts as an empty sequence, so the getters return a sequence even before
      /// anything is assigned.
      /// </summary>
      private ISSSequence<CustomProperty> _customProperties = Collections.EmptySequence<CustomProperty>();
      private ISSSequence<Variables.CustomActionInput> _inputParameters = Collections.EmptySequence<Variables.CustomActionInput>();
      private ISSSequence<Variables.CustomActionOutput> _outputParameters = Collections.EmptySequence<Variables.CustomActionOutput>();
      private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();
      #region IModelObject

      #endregion

      #region Model.Interfaces.ICustomObject

      #endregion

      #region Other methods

      #endregion

      #region Properties

      #endregion

      #region AbstractObject

      /// <summary>
      /// The three local descriptors are checked first, with ordinal string equality, so they take
      /// precedence over any base descriptor with the same name; any other name falls through to
      /// the base lookup.
      /// </summary>
      public override PropertyDescriptor GetPropertyByName(string name)
      {
        if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
        if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
        if (name == CustomObjectImplKeyPropertyDescriptor.Name) return CustomObjectImplKeyPropertyDescriptor;
        return base.GetPropertyByName(name);
      }
      #endregion

      public CustomObjectDescriptor GetCustomObjectDescriptor()
      {
        // The lookup is retried on every call while it returns null, so a plugin that becomes
        // available later is still found; once a descriptor is found, it is reused.
        if (customObjectDescriptor == null)
        {
          this.customObjectDescriptor = PluginProvider.GetImplementation(this.CustomObjectImplKey);
        }
        return this.customObjectDescriptor;
      }

      #region  Plugin

      protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
      {
        base.OnBeforeNameChange(oldName, newName, reason);

        // Renames that come from a merge are not reported to the plugin; every other reason is
        // reported after the base handler has run.
        if (this.GetCustomObjectDescriptor() != null && reason != SetReason.Merge)
        {
          this.GetCustomObjectDescriptor().OnBeforeNameChange((PluginAPI.Model.ICustomObject)this, oldName, newName);
        }
      }

      protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
      {
        base.OnAfterCollectionUpdate(collection, reason);
        // Objects created in the current command are skipped, so building a new object doesn't
        // trigger repeated cache invalidation.
        if (!this.CreatedDuringCurrentCommand)
        {
          if (this.GetCustomObjectDescriptor() != null)
          {
            // When the plugin declares dependent children, each direct child that is a custom
            // object and each of its custom properties has its self-verify cache cleared, so their
            // checks run again against the updated collection; other children are left alone.
            if (this.GetCustomObjectDescriptor().GetHasDependentChilds())
            {
              this.DirectChildren.OfType<ICustomObject>().Apply((ICustomObject child) =>
              {
                child.AsAbstractObject.InvalidateSelfVerifyCache();
                child.GetCustomProperties().Apply((ICustomProperty property) =>
                {
                  property.AsAbstractObject.InvalidateSelfVerifyCache();
                });
              });
            }
            // When the plugin declares dependent properties, this flow's own custom properties
            // have their verify caches cleared too; both flags can be set, and then both passes
            // run.
            if (this.GetCustomObjectDescriptor().GetHasDependentProperties())
            {
              this.CustomProperties.Apply((CustomProperty prop) =>
              {
                prop.InvalidateSelfVerifyCache();
              });
            }
          }
        }
      }
      #endregion

      #region Collections

      #region CustomProperties
      /// <summary>
      /// Gets the custom properties.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<CustomProperty> CustomProperties
      {
        get
        {
          return _customProperties;
        }

        private set
        {
          // Only a different reference counts as a change; assigning the same sequence instance
          // does nothing, while a new sequence with equal contents is still recorded.
          if (!object.ReferenceEquals(_customProperties, value))
          {
            // This runs before the assignment, while the getter still returns the old sequence.
            Operations.CreateChangeField(this, _customPropertiesGetter, _customPropertiesSetter);
            _customProperties = value;
          }
        }
      }
      #endregion

      #region InputParameters
      /// <summary>
      /// Gets the input parameters.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<Variables.CustomActionInput> InputParameters
      {
        get
        {
          return _inputParameters;
        }

        private set
        {
          if (!object.ReferenceEquals(_inputParameters, value))
          {
            Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
            _inputParameters = value;
          }
        }
      }
      #endregion

      #region OutputParameters
      /// <summary>
      /// Gets the output parameters.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<Variables.CustomActionOutput> OutputParameters
      {
        get
        {
          return _outputParameters;
        }

        private set
        {
          if (!object.ReferenceEquals(_outputParameters, value))
          {
            Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
            _outputParameters = value;
          }
        }
      }
      #endregion

      #region ExtendedProperties
      /// <summary>
      /// Gets the extended properties.
      /// This is a reference to an ISequence.
      /// </summary>
      public ISSSequence<ExtendedProperty> ExtendedProperties
      {
        get
        {
          return _extendedProperties;
        }

        private set
        {
          if (!object.ReferenceEquals(_extendedProperties, value))
          {
            Operations.CreateChangeField(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
            _extendedProperties = value;
          }
        }
      }
      #endregion
      #endregion

      /// <summary>
      /// The base class merges its own sequences first; the cast requires that the matched foreign
      /// object is also an AbstractCustomActionFlow.
      /// </summary>
      internal override void MergeSequencesOrder()
      {
        base.MergeSequencesOrder();

        var mergeCustomActionFlow = (AbstractCustomActionFlow)this.Match.ForeignObject;


        // Each collection follows the same steps: it is skipped if the match excludes it by
        // collection index or if it is null; otherwise MergeOrderWith reorders it against the
        // foreign sequence, and a ChildMoved update is raised only when that returns true.
        if (!this.Match.SkipProperty(CustomPropertiesCollectionMetadata.CollectionIndex))
        {
          if (this.CustomProperties != null)
          {
            if (this.CustomProperties.MergeOrderWith(mergeCustomActionFlow.CustomProperties))
            {
              this.OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        // Input parameters follow the same skip, null-check and reorder steps as custom
        // properties.
        if (!this.Match.SkipProperty(InputParametersCollectionMetadata.CollectionIndex))
        {
          if (this.InputParameters != null)
          {
            if (this.InputParameters.MergeOrderWith(mergeCustomActionFlow.InputParameters))
            {
              this.OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        // Output parameters are merged the same way, using their own collection index.
        if (!this.Match.SkipProperty(OutputParametersCollectionMetadata.CollectionIndex))
        {
          if (this.OutputParameters != null)
          {
            if (this.OutputParameters.MergeOrderWith(mergeCustomActionFlow.OutputParameters))
            {
              this.OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }

        // Extended properties come last; because each collection is checked on its own, a skipped
        // or unchanged one doesn't stop the others from being reordered.
        if (!this.Match.SkipProperty(ExtendedPropertiesCollectionMetadata.CollectionIndex))
        {
          if (this.ExtendedProperties != null)
          {
            if (this.ExtendedProperties.MergeOrderWith(mergeCustomActionFlow.ExtendedProperties))
            {
              this.OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
            }
          }
        }
      }
    }
  }
}
