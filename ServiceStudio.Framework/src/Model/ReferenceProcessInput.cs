/*
 * Defines a reference process input variable that adds an OriginalKey object key to its abstract
 * process input base. The key moves through several paths. The constructor assigns it under the
 * write lock. The undo deserializer reads it back, binary and XML saving write it, attribute
 * loading restores it, and merge copies it from the matched foreign object. Descriptor lists are
 * static, built lazily and shared by every instance, while the Properties array is cached per
 * instance. When the compilation-interface hash is invalidated, the invalidation also reaches
 * synthetic input parameters bound to this input.
 */
using ServiceStudio.CopyPaste;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Merge;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using AbstractObject = ServiceStudio.Model.AbstractObject;
using IPropertyMetadata = BridaNia.MetaModel.IPropertyMetadata;
using Task = System.Threading.Tasks.Task;
using ServiceStudio.Model.Interfaces;
using System.Linq;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Undo.Operations;
using System.Threading.Tasks;
using ServiceStudio.Model;
using BridaNia.MetaModel.Enumerations;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceProcessInput : AbstractProcessInput, ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// Per-instance cache of base descriptors plus OriginalKey, filled on the first read of
            /// Properties.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Static lists shared by all instances of this type, each built once on first use.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Accessors for the raw backing field, shared by every instance, so a field-change
            /// undo record can read and restore the key without passing through the OriginalKey
            /// setter.
            /// </summary>
            private static System.Func<ServiceStudio.Model.Variables.ReferenceProcessInput, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = (obj) => obj._originalKey;
            private static System.Action<ServiceStudio.Model.Variables.ReferenceProcessInput, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
            /// <summary>
            /// The single metadata object for OriginalKey. It is the same instance passed to
            /// ShouldSerialize, GetKey, AddAttribute, SkipProperty, wasSet and OnPropertyUpdate
            /// below, so every channel agrees on which property it means.
            /// </summary>
            public static readonly PropertyMetadata OriginalKeyPropertyMetadata =
                new(
		            "OriginalKey",
		            "OriginalKey",
		            true,
		            string.Empty,
		            true,
		            false,
		            false,
		            false,
		            false,
		            false,
		            false,
		            true,
		            false,
		            false,
		            false,
		            false,
		            false,
		            true,
		            null);

            /// <summary>
            /// Binds the ObjectKey property type to the metadata above. Its accessors go through
            /// the OriginalKey property rather than the field, so edits made via the descriptor
            /// follow the normal setter path.
            /// </summary>
            public static readonly PropertyDescriptor<Variables.ReferenceProcessInput, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor =
                    new(
                        new PropertyDescriptorInfo(
                            BridaNia.MetaModel.Enumerations.PropertyType.ObjectKey,
                            "OriginalKey",
                            "OriginalKey",
                            null,
                            null,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            false,
                            _ => null,
                            null),
                        _ => OriginalKeyPropertyMetadata,
			            o => o.OriginalKey,
			            (o, val) => o.OriginalKey = val);
            /// <summary>
            /// Overload for a concrete ReferenceProcess parent; it only casts to the generic parent
            /// interface and delegates.
            /// </summary>
            public ReferenceProcessInput(ReferenceProcess parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceProcessInput>)parent, name, originalKey)
            {
            }

            [ModelAPIConstructor]
            public ReferenceProcessInput(ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceProcessInput> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject, name)
            {
                // The write lock spans both the key assignment and OnAfterInit, so initialization
                // completes as one locked step; finally releases it even if either throws.
                EnterWriteLock();
                try {
                    OriginalKey = originalKey;
                    OnAfterInit();
                } finally {
                    ExitWriteLock();
                }
            }
            /// <summary>
            /// Creates an instance from its object key alone, skipping the name, parent and
            /// OriginalKey setup done by the public constructors.
            /// </summary>
            private ReferenceProcessInput(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
            }
            [DebuggerNonUserCode]
	        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Double dispatch: passing this picks the visitor overload for this concrete type.
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
	        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            public ReferenceProcessInput(IUndoDeserializer reader) : base(reader)
            {
                // Reads the key after the base class has read its own state, the same
                // base-then-key order Serialize writes in.
                reader.Read(out _originalKey);
            }
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // The key is written only when the writer reports the property should be
                // serialized.
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                    writer.Write(_originalKey);
            }
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                // Unlike saving, loading assigns the field directly and unconditionally after the
                // base attributes, without an undo record or change event.
                _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
			}
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                    saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            }
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                // Base events fire first; an update for OriginalKey is raised only if the merge
                // actually set it.
                if (wasSet(OriginalKeyPropertyMetadata))
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
            }
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // The cast requires the matched foreign object to be this same type, otherwise it
                // throws InvalidCastException.
                var foreign = (Variables.ReferenceProcessInput)Match.ForeignObject;

                // A skipped property is recorded so the caller knows it was left unmerged;
                // otherwise the foreign key is copied with SetReason.Merge.
                if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
                   skippedProperties.Add(OriginalKeyPropertyMetadata);
                } else {
                   SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
				}
            }

            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // ToArray materializes the sequence once, so later reads return the same array
                    // instead of re-running Concat; with n base descriptors the result holds n +
                    // 1.
                    if (properties == null) {
                        properties = base.Properties.Concat(
                            OriginalKeyPropertyDescriptor).ToArray();
                    }
                    return properties!;
                }
            }
            public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                // OriginalKey is matched here first; every other name falls through to the base
                // lookup.
                if (name == OriginalKeyPropertyDescriptor.Name)
                    return OriginalKeyPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // The mandatory check for OriginalKey runs after the base validations and reports
                // through the same addMessage callback.
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            /// <summary>
            /// Returns the given type unchanged, so no type is filtered out.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type) =>
                type;
            public override sealed IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // The default-value collection is the only child collection reported.
                    yield return AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
			public sealed override AbstractType VariableType => Type;
			/// <summary>
			/// Type metadata is taken from AbstractConstantDBInputParameter, matching the Type
			/// descriptor listed in PropertyCollection.
			/// </summary>
			public sealed override PropertyMetadata VariableTypePropertyMetadata =>
				Variables.AbstractConstantDBInputParameter.TypePropertyMetadata;
			/// <summary>
			/// Never excluded from scope, whatever the context or the property being edited.
			/// </summary>
			protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) =>
                false;
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) =>
                new ReferenceProcessInputScopeEntry(parent, context, this);
            protected override ScopeCache CreateTopLevelScopeEntriesCache() =>
                new ReferenceProcessInputScopeCache(this);

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Lazily built list holding only OriginalKey; PropertyCollection appends it
                    // after the inherited descriptors.
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            OriginalKeyPropertyDescriptor
                        };
                    }
                    return specificProperties!;
                }
            }
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locking on the type object serializes first-time construction across all
                    // instances, so the shared lists are built only once.
                    lock (typeof(Variables.ReferenceProcessInput)) {
                        if (inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
			                    AbstractVariable.NamePropertyDescriptor,
				                Variables.AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor,
				                Variables.AbstractInputParameter.IsMandatoryPropertyDescriptor,
                                Variables.AbstractConstantDBInputParameter.DescriptionPropertyDescriptor,
				                Variables.AbstractConstantDBInputParameter.TypePropertyDescriptor
                            };
                        }
                        // Combined order is the inherited descriptors, then the specific ones,
                        // then CustomizePropertiesOrder. That gives five plus one, six entries,
                        // before reordering. The result is cached, so reordering happens only
                        // once.
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection!;
                    }
                }
            }
            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
                // Finds referring SyntheticInputParameter objects whose ConcreteInputParameter is
                // this input and invalidates their CompilationInterface hashes, so they recompute
                // along with this one.
                ReferersOfType<Variables.SyntheticInputParameter>()
					.Where((e) => e.ConcreteInputParameter == this)
					.Apply((o) => o.InvalidateHashes(HashType.CompilationInterface));
            }
        }
    }
}
