/*
 * Defines ReferenceReferenceParameter, a reference parameter whose parent is a ReferenceWebBlock
 * and which adds one object-key property, OriginalKey. Writes through SetOriginalKey record an
 * undo change and raise an update. Binary and undo streams carry the key after the base data. XML
 * reads it in the critical-attribute pass and writes it back as an attribute. Merging copies it
 * from the matched foreign object unless it is skipped. The key is also exposed through Properties
 * and GetPropertyByName and validated as mandatory, and sealed overrides hook the type into
 * visitors and scope lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public sealed partial class ReferenceReferenceParameter : Variables.AbstractReferenceParameter, ServiceStudio.Model.Interfaces.ISignatureVisibleReferenceElement
        {
            /// <summary>
            /// Backing field for OriginalKey. It holds the type's default until the constructor,
            /// the undo reader or the XML loader fills it.
            /// </summary>
            private BridaNia.ObjectKeys.ObjectKey _originalKey;
            /// <summary>
            /// Per-instance cache of the full descriptor list; it stays null until Properties is
            /// first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// Every instance reports the same shared kind object,
            /// AbstractReferenceParameterKind&lt;Kind&gt;.Instance.
            /// </summary>
            public override sealed AbstractReferenceParameterKind AbstractReferenceParameterKind { get { return AbstractReferenceParameterKind<Kind>.Instance; } }

            /// <summary>
            /// Returns at once when the new value does not compare unequal by !=, so repeated
            /// writes create no undo step and no event. Otherwise, under the write lock, it calls
            /// CreateChangeField with the static getter and setter, then assigns the value and
            /// raises OnPropertyUpdate. The finally releases the lock even if a step throws.
            /// </summary>
            private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
            {
                if (this._originalKey != value)
                {
                    EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                        this._originalKey = value;
                        this.OnPropertyUpdate(OriginalKeyPropertyMetadata);
                    }
                    finally { ExitWriteLock(); }
                }
            }

            public BridaNia.ObjectKeys.ObjectKey OriginalKey
            {
                get { return _originalKey; }
                set { SetOriginalKey(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Hides the base Parent with a typed view. The cast throws InvalidCastException if the
            /// parent is not a ReferenceWebBlock, and a null parent yields null.
            /// </summary>
            public new ReferenceWebBlock Parent { get { return (ReferenceWebBlock)GetParent(); } }

            /// <summary>
            /// Hands the typed parent and this parameter to the action.
            /// </summary>
            public override sealed void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: calling Visit with this selects the visitor's overload for
            /// ReferenceReferenceParameter.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Selects the recursive visitor's OnEnter overload for this type and returns its
            /// result unchanged.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Selects the recursive visitor's OnExit overload for this type.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Built once per instance as the base properties followed by OriginalKey. ToArray
            /// stores a materialized copy, so later reads don't re-run the Concat.
            /// </summary>
            public override System.Collections.Generic.IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                        {
                            OriginalKeyPropertyDescriptor,
                        }).ToArray();
                    }
                    return this.properties;
                }
            }
            /// <summary>
            /// Matches OriginalKey by name before falling back to the base lookup. For example,
            /// "OriginalKey" returns OriginalKeyPropertyDescriptor without consulting the base.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == OriginalKeyPropertyDescriptor.Name) { return OriginalKeyPropertyDescriptor; }
                return base.GetPropertyByName(name);
            }
            /// <summary>
            /// Base validation messages come first, followed by any message ValidateMandatory
            /// reports for OriginalKey.
            /// </summary>
            protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            /// <summary>
            /// Returns the given type unchanged for every input, including null.
            /// </summary>
            public AbstractType FilterValidType(AbstractType type)
            {
                return type;
            }
        }

        public sealed partial class ReferenceReferenceParameter
        {
            /// <summary>
            /// Static list holding only the OriginalKey descriptor, built on first read and shared
            /// by all instances.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;

            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            (ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor)ReferenceReferenceParameter.OriginalKeyPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Direct field accessors with no lock or event; SetOriginalKey passes this pair to
            /// CreateChangeField.
            /// </summary>
            private static readonly Func<ReferenceReferenceParameter, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = (obj) => obj._originalKey;

            private static readonly Action<ReferenceReferenceParameter, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

            /// <summary>
            /// Both the metadata and the descriptor are assigned in the static constructor below.
            /// </summary>
            public static readonly ServiceStudio.Model.PropertyMetadata OriginalKeyPropertyMetadata;

            public static readonly ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceReferenceParameter, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor;

            /// <summary>
            /// Creates the metadata before the descriptor, though the descriptor only reaches the
            /// metadata through a lambda. The key's default-value lambda returns null.
            /// </summary>
            static ReferenceReferenceParameter()
            {
                OriginalKeyPropertyMetadata = new ServiceStudio.Model.PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
                OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceReferenceParameter, BridaNia.ObjectKeys.ObjectKey>(
                new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey,
                    name: nameof(OriginalKey),
                    displayName: "OriginalKey",
                    null,
                    default,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    defaultValue: (ServiceStudio.Model.Interfaces.IObject obj) => { return null; },
                    default
                ),
                (ReferenceReferenceParameter o) => OriginalKeyPropertyMetadata,
                (obj) => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val
            );
            }

            /// <summary>
            /// Overload for a ReferenceWebBlock parent: casts it to
            /// IParent&lt;ReferenceReferenceParameter&gt; and delegates.
            /// </summary>
            public ReferenceReferenceParameter(ReferenceWebBlock parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) :
                this((ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceReferenceParameter>)parent, name, originalKey)
            { }

            /// <summary>
            /// OriginalKey is assigned through the property, so SetOriginalKey runs and records an
            /// undo change and update, unless the value equals the field's default. This happens
            /// under the write lock and before OnAfterInit, so OnAfterInit already sees the key.
            /// </summary>
            [ServiceStudio.Model.ModelAPIConstructorAttribute]
            public ReferenceReferenceParameter(ServiceStudio.Model.Interfaces.IParent<Variables.ReferenceReferenceParameter> parent, string name, BridaNia.ObjectKeys.ObjectKey originalKey) :
                base((parent).AsAbstractObject, name)
            {
                EnterWriteLock();
                try
                {
                    OriginalKey = originalKey;
                    OnAfterInit();
                }
                finally { ExitWriteLock(); }
            }

            /// <summary>
            /// Key-only constructor: no parent, no OriginalKey assignment, no OnAfterInit and no
            /// lock.
            /// </summary>
            private ReferenceReferenceParameter(BridaNia.ObjectKeys.ObjectKey key) :
                base(key)
            { }

            /// <summary>
            /// Reads base data, then the key, matching the order Serialize writes them. The field
            /// is set directly, so no undo record or event is produced.
            /// </summary>
            public ReferenceReferenceParameter(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
                BridaNia.ObjectKeys.ObjectKey valueOriginalKey;
                reader.Read(out valueOriginalKey);
                _originalKey = valueOriginalKey;
            }

            /// <summary>
            /// The key follows base data and is written only when ShouldSerialize accepts its
            /// metadata.
            /// </summary>
            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) { writer.Write(this._originalKey); }
            }

            /// <summary>
            /// The key is loaded in the critical-attribute pass rather than in
            /// LoadPropertyAttributes, and is assigned directly with no undo record or event.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(ServiceStudio.Serialization.IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                this._originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
            }

            /// <summary>
            /// Writes the key as an attribute when ShouldSave allows, using the AddAttribute
            /// overload with a trailing true argument.
            /// </summary>
            public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) { saver.AddAttribute(OriginalKeyPropertyMetadata, this._originalKey, true); }
            }

            /// <summary>
            /// Raises the OriginalKey update only if wasSet reports it, after the base properties
            /// have been handled.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(OriginalKeyPropertyMetadata)) { this.OnPropertyUpdate(OriginalKeyPropertyMetadata); }
            }

            /// <summary>
            /// Either records OriginalKey as skipped or copies the foreign key through
            /// SetOriginalKey with SetReason.Merge. That setter adds an undo step and event only
            /// when the key actually differs.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast requires the matched foreign object to be a
                // ReferenceReferenceParameter; any other type throws InvalidCastException.
                Variables.ReferenceReferenceParameter foreignObject = (Variables.ReferenceReferenceParameter)(object)this.Match.ForeignObject;

                if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
                {
                    skippedProperties.Add(OriginalKeyPropertyMetadata);
                }
                else
                {
                    SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
                }
            }

            /// <summary>
            /// Reports Type as the variable type, with AbstractReferenceParameter's Type metadata.
            /// </summary>
            public override sealed AbstractType VariableType { get { return this.Type; } }
            public override sealed ServiceStudio.Model.PropertyMetadata VariableTypePropertyMetadata { get { return Variables.AbstractReferenceParameter.TypePropertyMetadata; } }

            /// <summary>
            /// Never excludes this parameter from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Wraps this parameter in its nested ReferenceReferenceParameterScopeEntry with the
            /// given parent entry and context.
            /// </summary>
            public override sealed ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                return new Variables.ReferenceReferenceParameter.ReferenceReferenceParameterScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope caching uses the nested ReferenceReferenceParameterScopeCache built
            /// around this instance.
            /// </summary>
            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new Variables.ReferenceReferenceParameter.ReferenceReferenceParameterScopeCache(this);
            }
        }
    }
}
