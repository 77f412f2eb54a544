#region Imports

using System.Linq;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Undo;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;

#endregion

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ValidRuntimeProperty : Variables.AbstractValidRuntimeProperty,
            IReferenceableElement, IParent<AbstractMetadata>
        {

        static ValidRuntimeProperty()
        {
        }

        /// <summary>
        /// Contains metadata about the abstract object kind
        /// </summary>
        public sealed partial class Kind : AbstractValidRuntimePropertyKind<Kind>
        {
            /// <summary>
            /// The kind exposes a single child collection, the Metadata one. AddChild and
            /// RemoveChild accept only AbstractMetadata as special children for the same reason.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ValidRuntimeProperty.MetadataCollectionMetadata;
                }
            }

            public Kind()
            {
            }
        }

        /// <summary>
        /// Registers the conversion of a runtime property into a reference runtime property. The
        /// source and target kinds below must stay paired, or the conversion will target the wrong
        /// element kind.
        /// </summary>
        public sealed class FromValidRuntimePropertyToReferenceValidRuntimePropertyConversion : global::ServiceStudio.Import.FromReferenceableElementToReferenceElementConversion<
            FromValidRuntimePropertyToReferenceValidRuntimePropertyConversion>
        {
            public override AbstractObjectKind SourceKind =>
                AbstractValidRuntimePropertyKind<ValidRuntimeProperty.Kind>.Instance;

            public override AbstractObjectKind TargetKind =>
                AbstractValidRuntimePropertyKind<ReferenceValidRuntimeProperty.Kind>.Instance;
        }


        private class ValidRuntimePropertyScopeCache : AbstractValidRuntimePropertyScopeCache
        {
            /// <summary>
            /// Hides the base Owner with a typed view. The cast holds because the only constructor
            /// takes a ValidRuntimeProperty.
            /// </summary>
            private new ValidRuntimeProperty Owner => (ValidRuntimeProperty)this.owner;

            public ValidRuntimePropertyScopeCache(ValidRuntimeProperty owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                // Adds no entries of its own, so the scope contents are exactly those of the base
                // cache.
                base.AddEntries();
            }
        }

        private class ValidRuntimePropertyScopeEntry : AbstractValidRuntimePropertyScopeEntry
        {
            private new ValidRuntimeProperty Owner => (ValidRuntimeProperty)this.OwnerObject;

            public ValidRuntimePropertyScopeEntry(ScopeEntry parent, AbstractObject context, ValidRuntimeProperty owner)
                : base(parent, context, owner)
            {
            }
        }

            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Every AbstractMetadata child belongs to the one Metadata collection, so the child
            /// argument is not inspected.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return this.Metadata;
            }
            /// <summary>
            /// Any kind derived from AbstractMetadataKind maps to the Metadata collection; every
            /// other kind is resolved by the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #region Serialization

            // ---------------------------------------
            // Accessors
            // ---------------------------------------
            private static readonly Func<Variables.ValidRuntimeProperty, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            /// <summary>
            /// Raw field accessors that read and write _metadata directly.
            /// </summary>
            private static readonly Action<Variables.ValidRuntimeProperty, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => {obj._metadata = val;};

            // ---------------------------------------
            // Metadata
            // ---------------------------------------
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata
            (
                BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null,
                "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false
            );

            /// <summary>
            /// Public entry point for a property owned by a web block; it forwards to the
            /// constructor that takes the generic parent interface.
            /// </summary>
            public ValidRuntimeProperty(Nodes.WebBlock parent, string name, AbstractConstantDBType type)
                : this((IParent<ValidRuntimeProperty>)parent, name, type)
            {
            }

            public ValidRuntimeProperty(IParent<ValidRuntimeProperty> parent, string name, AbstractConstantDBType type)
                : base(parent.AsAbstractObject, name, type)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    OnAfterInit();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Starts every keyed instance with an empty sequence, so Metadata is never null before
            /// children are added.
            /// </summary>
            private ValidRuntimeProperty(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Reads the fields in the order that Serialize writes them: first the base fields,
            /// then the metadata sequence.
            /// </summary>
            public ValidRuntimeProperty(IUndoDeserializer reader) : base(reader)
            {
                // The field is set to an empty sequence before the read, and set to one again if
                // the read leaves it null, so later Metadata.Count and Any calls never see null.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _metadata);
                if (_metadata == null)
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// The write order must match the undo-reader constructor: base data first, then
            /// Metadata. The collection is written only when the writer asks for it.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
            }

            /// <summary>
            /// Base children load first. Metadata children are loaded by collection index only when
            /// the loader selects this collection.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Metadata);
            }


            /// <summary>
            /// Passes Metadata.Count with the collection, and saves only when the saver selects it
            /// for this element.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

            #endregion // Serialization

            // <summary>Gets the type associated with this variable.</summary>
            // <returns>The <see cref="AbstractType"></see> for this variable.</returns>
            public sealed override AbstractType VariableType
            {
                // Exposes the stored Type as the variable type.
                get
                {
                    return Type;
                }
            }

            // <summary>
            // Gets the <see cref="PropertyMetadata"></see> associated with this variable when its type is defined or
            // changed.
            // </summary>
            // <returns>The <see cref="PropertyMetadata"></see> of the property that represents this variable's type.</returns>
            public sealed override PropertyMetadata VariableTypePropertyMetadata
            {
                // Type changes are tracked through the property metadata of the non-builtin
                // runtime property base, not through metadata declared here.
                get
                {
                    return Variables.AbstractNonBuiltinRuntimeProperty.TypePropertyMetadata;
                }
            }

            // <summary>Determines whether a variable is excluded from its scope associated model elements.</summary>
            // <param name="context">The ScopeContext which the variable is going to be included in a scope array</param>
            // <param name="propertyInEdition">
            // The <see cref="ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor"></see>
            // of the <see cref="AbstractProperty"></see> being edited in the Properties Tool
            // </param>
            // <returns>
            // True or False according to if the variable should be excluded or not from the scope calculation. It is
            // internally used to avoid recursivity problems in the scope calculation
            // </returns>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context,
                PropertyDescriptor propertyInEdition)
            {
                // This property is never excluded from scope, in any context.
                return false;
            }

            // <summary>
            // Creates a new <see cref="ServiceStudio.Scope.ScopeEntry"></see> object for this model element.
            // </summary>
            // <param name="parent">
            // The owner of this model element. Entries inside the entry being created are relative to the new
            // one
            // </param>
            // <param name="context">
            // The context object from where scope is being calculated. This can be used to restrict the scope
            // entry tree to the available depending on where usage is occurring.
            // </param>
            // <returns>A new ScopeEntry associated to this model</returns>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new ValidRuntimePropertyScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new ValidRuntimePropertyScopeCache(this);
            }

            /// <summary>
            /// Built on first access and then cached in specificProperties. It exposes the Metadata
            /// children as a single "Metadata" entry.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                                                {
                                                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata,
                                                                                          "Metadata")
                                                };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object, so every instance shares one lock while the two
                    // lists are built.
                    lock (typeof(ValidRuntimeProperty))
                    {
                        // The inherited descriptors are Name, Description and Type, in that order,
                        // before any specific ones.
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                                                      {
                                                          AbstractVariable.NamePropertyDescriptor,
                                                          AbstractVariableWithoutStorage.DescriptionPropertyDescriptor,
                                                          AbstractNonBuiltinRuntimeProperty.TypePropertyDescriptor
                                                      };
                        }

                        // Built once: the inherited descriptors, then the specific ones, then
                        // reordered by CustomizePropertiesOrder. Later calls return the same list.
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            // <summary>
            // Fills the ModelFeature addUsage funcion to inform the modules that own the Model features used directly by
            // this ModelElement
            // </summary>
            // <param name="addUsage">Funcion to be called to inform the Module that owns it that a certain feature is being used.</param>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                // Reports the base class usages first. ElementsMetadata is then reported once,
                // with no descriptor, if any metadata child has a null feature or a feature other
                // than ElementsMetadata. An empty Metadata collection reports nothing extra.
                base.InnerAddModelFeaturesUsages(addUsage);
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null
                                        || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
    }
}
