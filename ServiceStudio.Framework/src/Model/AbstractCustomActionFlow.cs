/*
 * Extends a standalone action flow with custom properties that are driven by a custom object
 * descriptor whenever GetCustomObjectDescriptor returns one. On refresh the descriptor is
 * consulted first: custom property verify caches are reset, custom properties are resynchronized
 * after import or merge, and set built-in properties are reported back to it, all before the base
 * refresh runs. Property reads and writes by name try the custom properties before the inherited
 * ones, and the default property comes from the descriptor's default name. Changes to the name or
 * to the custom properties collection invalidate cached verification and hashes on direct
 * children.
 */
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using Nodes = ServiceStudio.Model.Nodes;
using NRNodes = ServiceStudio.Model.NRNodes;
using ProcessNodes = ServiceStudio.Model.ProcessNodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractCustomActionFlow
            : AbstractStandaloneActionFlow
            , ICustomActionFlow
            , Interfaces.ICustomObject
            , IObjectWithWritableName
        #region IObjectWithDescription

            , IObjectWithDescription

        #endregion

        #region IObjectWithExtendedProperties

            , IObjectWithExtendedProperties

        #endregion
        {
            /// <summary>
            /// Built lazily per instance by SpecificPropertyCollection.
            /// </summary>
            private List<IPropertyDescriptor> specificProperties;
            /// <summary>
            /// Static and shared by every instance; created empty on first PropertyCollection
            /// access and copied ahead of the specific properties.
            /// </summary>
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Static combined list built once under the type lock; after the first build every
            /// instance gets this same list back.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Runs the descriptor-specific steps first, then the base refresh, then
            /// InnerAdditionalRefreshState, so the additional step always runs after both of the
            /// others.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                // With no descriptor none of the custom-property work happens, and only the base
                // and additional refresh steps run.
                if (GetCustomObjectDescriptor() != null)
                {
                    // When the descriptor reports dependent properties, every custom property
                    // drops its cached verify result, not only a changed one.
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }

                    // Resynchronization runs only for imported or merged objects; other refresh
                    // reasons keep the current custom property set.
                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    {
                        this.SynchronizeCustomProperties(true);
                    }

                    // Only built-in custom properties map onto a real property descriptor of this
                    // object.
                    foreach (var p in CustomProperties.Where(p => p.IsBuiltInProperty))
                    {
                        var descr = p.GetBuiltInPropertyRealDescriptor();

                        // A property is reported only when it has a real descriptor and wasSet
                        // returns true for its metadata; the descriptor receives the current value
                        // and the refresh reason converted to an update reason.
                        if (descr != null && wasSet(descr.GetMetadata(this)))
                            GetCustomObjectDescriptor().OnPropertyUpdate(this, p.Property, descr.GetValue(this), reason.ToUpdateReason());
                    }
                }

                // The base refresh runs only after the descriptor has been notified.
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                InnerAdditionalRefreshState(reason, wasSet, additionalDataGetter);
            }

            #region IObjectWithName

            bool IObjectWithWritableName.NameIsOptional
            {
                get
                {
                    return false;
                }
            }

            ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
            {
                get
                {
                    return NamePropertyDescriptor;
                }
            }

            #endregion

            #region IObjectWithDescription

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return DescriptionPropertyMetadata;
                }
            }

            string IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return Description;
                }
            }

            #endregion

        #region IObjectWithExtendedProperties Methods

            /// <summary>
            /// A custom property with the requested name shadows an inherited property of the same
            /// name; SingleOrDefault throws InvalidOperationException if two custom properties
            /// share that name.
            /// </summary>
            public override object GetPropertyValue(string propertyName)
            {
                CustomProperty property = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (property != null)
                    return property.EffectiveValue;
                return base.GetPropertyValue(propertyName);
            }

            /// <summary>
            /// Writes go to the custom property's EffectiveValue when the name matches, following
            /// the same shadowing and duplicate rule as GetPropertyValue.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object value)
            {
                CustomProperty property = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (property != null)
                    property.EffectiveValue = value;
                else
                    base.SetPropertyValue(propertyName, value);
            }

        #endregion

        #region Custom Action

            /// <summary>
            /// Null when there is no descriptor, or when no custom property has the name the
            /// descriptor gives as default.
            /// </summary>
            public CustomProperty DefaultCustomProperty
            {
                get
                {
                    return GetCustomObjectDescriptor() != null
                        ? CustomProperties.SingleOrDefault(p => p.Name == GetCustomObjectDescriptor().GetDefaultPropertyName(this))
                        : null;
                }
            }

        #endregion Custom Action

            /// <summary>
            /// Exposes the default custom property through its EffectiveValue descriptor, or null
            /// under the same conditions as DefaultCustomProperty.
            /// </summary>
            protected override PropertyDescriptor InnerDefaultProperty
            {
                get
                {
                    var defaultProperty = DefaultCustomProperty;
                    return defaultProperty != null ? defaultProperty.EffectiveValuePropertyDescriptor : null;
                }
            }

            /// <summary>
            /// Created once per instance: the name, description and implementation key descriptors,
            /// followed by wrappers for the four child collections in a fixed order.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (this.specificProperties == null)
                    {
                        this.specificProperties = new List<IPropertyDescriptor>
                        {
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            CustomObjectImplKeyPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.CustomProperties, "CustomProperties"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.InputParameters, "InputParameters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.OutputParameters, "OutputParameters"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.ExtendedProperties, "ExtendedProperties")
                        };
                    }

                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type serializes the first build across all instances, since
                    // both lists are static.
                    lock (typeof(AbstractCustomActionFlow))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();

                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            // The order is adjusted once, at build time; later reads return the
                            // stored order.
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Base invalidation runs first; the extra work then depends on which metadata changed,
            /// and any other metadata adds nothing.
            /// </summary>
            protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
            {
                base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

                // When the custom properties collection changes, each direct CustomProperty child
                // drops its cached verify result.
                if (metadata == CustomPropertiesCollectionMetadata)
                    this.GetDirectChildrenOfType<CustomProperty>().Apply(o => o.InvalidateSelfVerifyCache());
                else if (metadata == NamePropertyMetadata)
                {
                    // On rename, content nodes of both node families lose their Compilation,
                    // Debugger and CompilationInterface hashes, web screens and blocks lose
                    // Compilation and Debugger, and process activities lose only
                    // CompilationInterface; only direct children are touched.
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<Nodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.AbstractContentNode>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                    this.GetDirectChildrenOfType<NRNodes.WebScreen>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<NRNodes.WebBlock>().Apply(o => o.InvalidateHashes(HashType.Compilation | HashType.Debugger));
                    this.GetDirectChildrenOfType<ProcessNodes.AbstractProcessActivity>().Apply(o => o.InvalidateHashes(HashType.CompilationInterface));
                }
            }

            #region ICustomObject
            /// <summary>
            /// Explicit interface entry point that forwards to the protected virtual hook, so
            /// subclasses override AddModelFeaturesUsages rather than the interface member.
            /// </summary>
            void Interfaces.ICustomObject.AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage)
            {
                this.AddModelFeaturesUsages(addUsage);
            }

            /// <summary>
            /// By default no usages are reported.
            /// </summary>
            protected virtual void AddModelFeaturesUsages(Action<ModelFeature, Property> addUsage) { }
            #endregion //ICustomObject
        }
    }
}
