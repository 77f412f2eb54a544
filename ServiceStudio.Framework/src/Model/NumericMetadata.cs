/*
 * Models a metadata entry whose payload is one nullable integer, listed alongside the name,
 * hidden, mandatory, managed-by, category and read-only properties. The public property, the
 * INumericMetadata interface, the property descriptor and merge all write through
 * SetMetadataValue. That method compares the values, takes the write lock, records an undo change
 * through raw field delegates, stores the value and raises a property update. Attribute loading,
 * the undo-deserializing constructor and the raw undo setter write the field directly and skip
 * that path, while binary and XML saving read the field and let the writer decide whether to emit
 * it. The nested Kind supplies the tag name, the ordered property pairs and the key-only factory
 * used by loader and merge, and every typed constructor forwards to one constructor that runs
 * OnAfterInit under the write lock.
 */
namespace ServiceStudio.Model
{

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Text.RegularExpressions;

    using BridaNia.Internal.Db;

    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;

    using ServiceStudio.ExpressionParser;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Merge;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;


    public sealed partial class NumericMetadata : AbstractMetadata, IMetadata, INumericMetadata
    {
        /// <summary>
        /// Backing store for the value, where null means no value. Only SetMetadataValue, the raw
        /// undo setter delegate, the undo-deserializing constructor and LoadPropertyAttributes
        /// assign it.
        /// </summary>
        private int? _metadataValue;

        /// <summary>
        /// Explicit implementation, so this sequence is seen only through an IMetadata reference.
        /// It exposes the Resources of the object's own TextResources member, which keeps its own
        /// type when reached through a NumericMetadata reference.
        /// </summary>
        System.Collections.Generic.IEnumerable<ITextResource> IMetadata.TextResources
        {
            get
            {
                // Returns an empty sequence instead of null when there are no text resources, so
                // callers can enumerate without a null check.
                return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            }
        }

        /// <summary>
        /// Reached only through an IMetadata reference. It changes nothing but the culture
        /// argument's type and passes the id and value unchanged to the instance overload.
        /// </summary>
        void IMetadata.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // The interface takes the model's culture type; it is converted before the instance
            // method is called.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        /// <summary>
        /// Forwards to a method with a different name, CreateOrUpdateTranslationBehavior, passing
        /// the same id and behavior; no argument is checked at this level.
        /// </summary>
        void IMetadata.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Explicit interface member that reads and writes the same value, so setting it through
        /// the interface also records undo and notifies.
        /// </summary>
        int? INumericMetadata.Value
        {
            get
            {
                // A plain field read with no lock, the same as reading the public property
                // directly.
                return this.MetadataValue;
            }
            set
            {
                // Assigning here runs the public setter, so it ends in SetMetadataValue with
                // SetReason.PropertyChanged, just like a direct assignment to MetadataValue.
                this.MetadataValue = value;
            }
        }

        /// <summary>
        /// Ties each instance to the Kind type below, which supplies the tag name, the ordered
        /// property pairs and the factory methods that loading and merge use to create bare
        /// instances.
        /// </summary>
        public sealed override AbstractMetadataKind AbstractMetadataKind
        {
            get
            {
                // A single shared kind object serves every instance of this type.
                return AbstractMetadataKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Single write path for the value, used by the public setter and by merge. The reason
        /// argument is not read in this body; both callers go through the same undo and notify
        /// steps.
        /// </summary>
        private void SetMetadataValue(int? value, SetReason reason)
        {
            #region run time test
            // Skips the write lock, the undo record and the change notification when the value is
            // unchanged, so setting the same value twice leaves no empty undo step and raises no
            // update event. Null equals null here, so clearing an already empty value is also a
            // no-op.
            if (_metadataValue != value)
            #endregion
            {
                // The comparison above reads the field before this lock is taken. A set that
                // changes nothing therefore returns without ever waiting for the lock.
                this.EnterWriteLock();
                try
                {
                    // The undo change is recorded before the field is overwritten, because the
                    // getter must capture the old value for undo to restore it. Swapping these two
                    // lines would record the new value as the old one.
                    Operations.CreateChangeField(this, _metadataValueGetter, _metadataValueSetter, MetadataValuePropertyDescriptor.PropertyCSharpType);
                    // Example: changing 5 to 7 first records an undo change while the getter still
                    // reads 5, and only then stores 7, so undo can put 5 back.
                    _metadataValue = value;
                    // The notification is raised while the write lock is still held and after the
                    // field holds the new value, so listeners read the updated value.
                    OnPropertyUpdate(MetadataValuePropertyMetadata);
                }
                finally
                {
                    // The lock is released in finally so that a throw from undo recording or a
                    // listener cannot leave the object locked.
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Public entry point for the value. Reading returns the field as is, and writing goes
        /// through SetMetadataValue. Assigning null clears the value, after which HasValue reports
        /// false.
        /// </summary>
        public int? MetadataValue
        {
            get
            {
                return _metadataValue;
            }
            set
            {
                // The interface setter and the descriptor's setter both arrive here. Merge skips
                // this property and calls SetMetadataValue directly with SetReason.Merge, so both
                // reasons share the same lock, undo and notify steps.
                SetMetadataValue(value, SetReason.PropertyChanged);
            }
        }
    }

    #region Static fields

    public sealed partial class NumericMetadata : AbstractMetadata, IMetadata, INumericMetadata
    {

        /// <summary>
        /// Raw field accessors handed to the undo operation. They bypass the setter, so restoring a
        /// value during undo does not record a second change or re-enter the lock.
        /// </summary>
        private static readonly Func<NumericMetadata, int?> _metadataValueGetter = obj => obj._metadataValue;
        /// <summary>
        /// Writing through this delegate assigns the field with no equality check, no lock and no
        /// property update. Those steps belong only to SetMetadataValue.
        /// </summary>
        private static readonly Action<NumericMetadata, int?> _metadataValueSetter = (obj, val) => { obj._metadataValue = val; };

        /// <summary>
        /// The XML attribute is named "Value" while the internal and descriptor name is
        /// "MetadataValue"; renaming either string changes the saved format or breaks lookup by
        /// name.
        /// </summary>
        public static readonly PropertyMetadata MetadataValuePropertyMetadata = new PropertyMetadata(
            "MetadataValue" /* internalName */,
            "Value" /* xmlName */,
            false /* subTag */,
            string.Empty /* serverName */,
            true /* newName */,
            false /* isDeprecated */,
            false /* isTexID */,
            false /* isReference */,
            false /* isStatic */,
            false /* isVisualStudioProperty */,
            false /* isOverride */,
            false /* isMasked */,
            false /* isOutput */,
            false /* isMandatory */,
            false /* isRequired */,
            false /* isHiddenReference */,
            false /* defaultBlank */,
            false,
            null /* deterministicRuntimeName */
        );

        /// <summary>
        /// The descriptor reads and writes through the public property, so edits made through it go
        /// through the equality check, undo and notification in the setter.
        /// </summary>
        public static readonly PropertyDescriptors.NullableIntegerPropertyDescriptor<NumericMetadata> MetadataValuePropertyDescriptor = new PropertyDescriptors.NullableIntegerPropertyDescriptor<NumericMetadata>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Regular, "MetadataValue" /* internalName */, "MetadataValue" /* name */, null /* subTag */, null /* description */, false /* isStatic */, false /* isReference */, false /* isDeprecated */, true /* hasSetter */, true /* hasGetter */, true /* isSerializable */, false /* isTranslatable */, delegate { return null; }, null /* modelFeature */), delegate(NumericMetadata o) { return MetadataValuePropertyMetadata; }, obj => obj.MetadataValue, (obj, val) => { obj.MetadataValue = val; });
     }

    #endregion

    #region Kind
    
    public sealed partial class NumericMetadata
    {
        /// <summary>
        /// Per-type descriptor, reached through AbstractMetadataKind&lt;Kind&gt;.Instance. It holds
        /// no fields of its own and only reports names, flags, the property pairs and the two
        /// bare-instance factories.
        /// </summary>
        public sealed class Kind : AbstractMetadataKind<Kind>
        {

            /// <summary>
            /// Tag name used for this kind. It is a fixed literal, so renaming the class would not
            /// change it.
            /// </summary>
            public override string TagName
            {
                get
                {
                    return "NumericMetadata";
                }
            }

            /// <summary>
            /// Display name is the same literal as the tag name, so both must be edited if the kind
            /// is ever shown under another name.
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    return "NumericMetadata";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    // Keeps this kind out of generated documentation.
                    return true;
                }
            }

            /// <summary>
            /// Loader and merge both build a bare instance from the key alone; the value is filled
            /// in later by loading or merging, not here.
            /// </summary>
            protected sealed override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Uses the private key-only constructor. Unlike the public constructors, this path
                // neither calls OnAfterInit nor takes the write lock, and the value field starts
                // as null.
                return new NumericMetadata(key);
            }

            /// <summary>
            /// Builds exactly the same bare instance as the loader path; the two factories differ
            /// only in which base hook calls them.
            /// </summary>
            protected sealed override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new NumericMetadata(key);
            }

            /// <summary>
            /// Reported as a software unit, with SoftwareUnitClass.Metadata below naming its class,
            /// so this kind is handled wherever software units of that class are.
            /// </summary>
            public override bool IsSoftwareUnit
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// The documentation name is the general word Metadata rather than the tag name
            /// NumericMetadata. This matters only where documentation is produced, and
            /// ExcludeFromAutoDoc above keeps this kind out of generated documentation.
            /// </summary>
            public override string DocName
            {
                get
                {
                    return "Metadata";
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get 
                {
                    return SoftwareUnitClass.Metadata;
                }
            }

            /// <summary>
            /// Yields seven descriptor and metadata pairs, and only the last, the value, is
            /// declared in this file. Each pair links the descriptor that reads or writes a
            /// property with the metadata that names it for serialization.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The order of the pairs is the property order for this kind: the shared
                    // metadata properties first, then the value last.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MetadataNamePropertyDescriptor, MetadataNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MandatoryPropertyDescriptor, MandatoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ManagedByPropertyDescriptor, ManagedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CategoryPropertyDescriptor, CategoryPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReadOnlyPropertyDescriptor, ReadOnlyPropertyMetadata);
                    // Links the descriptor named MetadataValue with the metadata whose XML name is
                    // Value, so code that walks these pairs gets both names of the one property
                    // together.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(NumericMetadata.MetadataValuePropertyDescriptor, NumericMetadata.MetadataValuePropertyMetadata);
    
                }
            }

            /// <summary>
            /// No runtime properties are declared: callers get an empty sequence, not null, and can
            /// enumerate it without a check.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Declares no child collections, so walking this kind's children yields nothing, again
            /// as an empty sequence rather than null.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    return Enumerable.Empty<CollectionMetadata>();
                }
            }

        }

    }

    #endregion

    #region Visitor methods
    
    public sealed partial class NumericMetadata
    {

        /// <summary>
        /// Double dispatch: because this is typed as NumericMetadata here, the compiler picks the
        /// visitor's Visit overload for this class rather than a base overload.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Entry hook for recursive visitors, again resolved by this static type. The visitor's
        /// result is returned unchanged to the caller.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }


        /// <summary>
        /// Exit counterpart of the entry hook. It also dispatches on NumericMetadata and returns
        /// nothing to the traversal.
        /// </summary>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
    }

    #endregion

    #region Statically dispatched methods
    
    public sealed partial class NumericMetadata
    {

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance and then reused; base properties come first and the
                // value descriptor is appended last. The check is not locked, so two threads may
                // both build the array, each with the same content.
                if (properties == null)
                    properties = base.Properties.Concat(MetadataValuePropertyDescriptor).ToArray();
                return properties;
            }
        }
    
        /// <summary>
        /// The match uses string equality, so it is exact and case-sensitive. Example:
        /// "metadataValue" differs in case and goes to the base lookup, and a null name also fails
        /// the comparison and is passed to the base.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // The value descriptor is matched by its name "MetadataValue"; any other name,
            // including the XML name "Value", falls through to the base lookup.
            if (name == NumericMetadata.MetadataValuePropertyDescriptor.Name)
                return NumericMetadata.MetadataValuePropertyDescriptor;
            else
            	return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds no checks of its own, so the value, whether null, zero or any other integer,
        /// produces no verify message here; only the base checks run.
        /// </summary>
        protected sealed override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

    }

    #endregion

    #region Constructors
    
    public sealed partial class NumericMetadata
    {
       /// <summary>
       /// Each typed overload casts its parent to IParent&lt;AbstractMetadata&gt; and chains to the
       /// general constructor. A null parent passes the cast as null, and a parent whose runtime
       /// type does not implement the interface would make the explicit cast throw
       /// InvalidCastException.
       /// </summary>
       public NumericMetadata(JavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(InteractionScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(RichJavaScript parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(EspaceConfigurations parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(WebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(InvisibleWebStyleSheet parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// Same forwarding as every other overload. The order of the overloads in this list has no
       /// effect, because the compiler selects one by the argument's static type.
       /// </summary>
       public NumericMetadata(ESpace parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(InitialMetadata parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ModelFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(TestCaseFolder parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(WebBlockCustomEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// The overloads for the Variables namespace parent types start here; each one chains to the
       /// same general constructor with the same three arguments.
       /// </summary>
       public NumericMetadata(Variables.AbstractGlobalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.AbstractGlobalClientVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.CustomRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ValidRuntimeProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.SyntheticInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.AbstractQueryParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.JSInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.JSOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.GenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.WebReferenceGenericInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.CustomActionInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.GenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.WebReferenceGenericOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.CustomActionOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.SerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.AbstractURLSerializableInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ConstantDBInputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ActivityOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ProcessInput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ProcessOutput parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.SerializableOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.LocalVariable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(DataSetImplicitParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(EntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(MetaEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomEntityAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SystemActionStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractReferenceableStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AnonymousStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AnonymousStructureAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// When a parent's type derives from more than one listed type, the compiler picks the most
       /// derived overload. All of them end in the same constructor, so the choice does not change
       /// the result.
       /// </summary>
       public NumericMetadata(AbstractReferenceableEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(MetaEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractReferenceableStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(MetaStaticRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SampleRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(EventFilter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(StaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(MetaStaticRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SampleRecordAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractReferenceableDatabaseView parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SystemStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SystemActionStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractReferenceableStructure parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(EntityIndex parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(EntityIndexAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(WebReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractWebReferenceExternalData parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(WebService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomClient parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomService parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Timer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Role parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SystemRole parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ESpaceSentinel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(PreviousScreen parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractException parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractQueryRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(QueryCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractQueryOrderItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractDataTable parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AttributeReference parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractTableOperation parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(DataSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(JoinCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Filter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AttributeSort parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CalculatedAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(GroupByAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AggregateAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(DetailsAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Image parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Locale parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(LocalizedImage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Resource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Script parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SMSPattern parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SMSPatternToken parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractFlow parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractElementActionSignature parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(WebReferenceMethod parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(RecordLiteralField parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ListLiteralItem parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Assignment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Argument parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(TypeConversion parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AttributeMapping parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AttributeMappingTarget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AttributeMappingSource parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(CustomEventHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SwitchCondition parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ExtendedProperty parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ExtendedEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Permission parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractLink parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ViewDataSourceDependency parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// The overloads for flow node types from the Nodes namespace follow. Nodes.SendEmail and
       /// NRNodes.SendEmail are distinct types and each needs its own overload.
       /// </summary>
       public NumericMetadata(Nodes.AbstractTerminalNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AbstractGoToDestinationNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AbstractQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.ApplicationPhone parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.WebEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.Start parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AbstractExecuteAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AttachEmailContent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.If parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.Switch parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.ForEach parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.Assign parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.QueueInteractiveSMS parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.ErrorHandler parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.AjaxRefresh parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.RefreshQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.RecordListToExcel parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.ExcelToRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.JSONSerialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.JSONDeserialize parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.Comment parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.WaitForMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.AbstractContentNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.JavascriptNode parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.FeedbackMessage parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.TriggerEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.SendEmail parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NRNodes.WebExternalSite parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(RecordListToExcelAttribute parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ProcessNodes.AbstractProcessActivity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractBuiltinWebWidgetEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(NREvents.AbstractClientSideEvent parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractNonReferenceWidget parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(SpecialListEntry parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractDatabaseType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ListType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(BasicTypes.Object parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(BasicTypes.UnknownRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(BasicTypes.UnknownList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(BasicTypes.UnknownRecordList parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractGenericType parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Nodes.DiagramEntity parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Variables.ScriptTaskOutputParameter parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptActionCallback parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptNodes.ExecuteScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptNodes.Validate parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptNodes.AbstractPointer parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptNodes.ClearPointers parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ScriptNodes.ExecuteTutorialBlock parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(BuiltinScriptAction parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ThemeValues parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(AbstractExternalAttributeValue parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(ExpectedRecord parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(TestNodes.AbstractAssert parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       public NumericMetadata(TestNodes.ExecuteQuery parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// Last typed overload. A caller whose parent is already typed as
       /// IParent&lt;AbstractMetadata&gt; bypasses this list and uses the general public
       /// constructor below directly.
       /// </summary>
       public NumericMetadata(NewRuntime.Theme parent, string metadataName, string managedBy) : this((IParent<AbstractMetadata>) parent, metadataName, managedBy) {}

       /// <summary>
       /// Every typed constructor above only casts its parent to this interface and forwards here,
       /// so the set of accepted parents is exactly the list of overloads. Adding a new parent type
       /// means adding a new overload.
       /// </summary>
       public NumericMetadata(IParent<AbstractMetadata> parent, string metadataName, string managedBy) : base(parent, metadataName, managedBy)
       {
          // Initialization hooks run under the write lock so no other thread sees the object half
          // set up.
          this.EnterWriteLock();
          try
          {
    
            // Runs after the base constructor has finished with the parent, name and managedBy,
            // and before the lock is released. The constructor itself does not set the value
            // field.
            OnAfterInit();
    
          } finally { this.ExitWriteLock(); }
       }

        /// <summary>
        /// Used only by the kind's factory methods; no init hook runs and no lock is taken, because
        /// the loader or merge populates the state afterwards.
        /// </summary>
        private NumericMetadata(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Internal overload that also takes an explicit ObjectKey. Apart from the key it repeats
        /// the public general constructor: base construction, then OnAfterInit under the write
        /// lock.
        /// </summary>
        [ModelAPIConstructor]
        internal NumericMetadata(IParent<AbstractMetadata> parent, ObjectKey key, string metadataName, string managedBy) : base(parent, key, metadataName, managedBy)
        {
            this.EnterWriteLock();
            try
            {

                // Same hook as the public constructor. The key passed to the base is the only
                // difference between the two paths.
                OnAfterInit();

            } finally { this.ExitWriteLock(); }
        }
        /// <summary>
        /// Must read the value in the same position the undo serializer wrote it, after the base
        /// state, or the fields after it would be misread.
        /// </summary>
        public NumericMetadata(IUndoDeserializer reader) : base(reader)
        {
            // Reads straight into the field, bypassing the setter. Restoring state from an undo
            // stream therefore creates no new undo change, takes no write lock and raises no
            // property update.
            reader.Read(out _metadataValue);
        }

    }

    #endregion

    #region Serialization
    
    public sealed partial class NumericMetadata
    {
    

        /// <summary>
        /// Writes the base state first and the value after it. Any reader of this stream has to
        /// follow the same order and apply the same ShouldSerialize decision.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The value is written only when the writer asks for it. A reader of this stream must
            // apply the same check, or the positions of later fields shift.
            if (writer.ShouldSerialize(MetadataValuePropertyMetadata))
            {
                writer.Write(_metadataValue);
            }
        }

        /// <summary>
        /// Looks up the attribute through MetadataValuePropertyMetadata, so the name read is its
        /// XML name Value, not MetadataValue; base attributes are read first.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Overwrites the field directly, with no undo record and no notification, as befits
            // loading; an absent attribute gives whatever the loader returns for a missing
            // nullable integer.
            _metadataValue = loader.GetNullableInteger (MetadataValuePropertyMetadata);
        }

        /// <summary>
        /// Mirrors LoadPropertyAttributes: the value is written under the XML name Value from the
        /// same metadata object, so a saved attribute loads back through GetNullableInteger.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The save decision belongs to the serializer, so a null or default value may be left
            // out of the XML entirely.
            if (saver.ShouldSave(this, MetadataValuePropertyMetadata))
            {
                saver.AddAttribute(MetadataValuePropertyMetadata, _metadataValue);
            }
        }



    }

    #endregion

    #region Undo

    public sealed partial class NumericMetadata
    {

        /// <summary>
        /// After a merge sets fields, the update event is raised only for properties that actually
        /// changed, so listeners are not notified of untouched values.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Base properties raise their update events first and the value last, so listeners see
            // the value's update after those for the inherited properties.
            base.CallEventsForMergedProperties(wasSet);
            // The predicate is asked once, for this metadata only. A true answer raises exactly
            // one update for the value, and a false answer raises none.
            if (wasSet(MetadataValuePropertyMetadata))
            {
                OnPropertyUpdate(MetadataValuePropertyMetadata);
            }
        }
    }

    #endregion

    #region Merge

    public sealed partial class NumericMetadata
    {

        /// <summary>
        /// Merges the base properties first and then decides, for the value alone, whether to take
        /// it from the matched foreign object or to report it as skipped.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The foreign object is cast to this type; a merge match whose foreign object is of
            // another type would throw here.
            var match = (NumericMetadata)Match.ForeignObject;
            // Skipped properties are collected for the caller instead of being merged, leaving the
            // local value unchanged.
            if (Match.SkipProperty(MetadataValuePropertyMetadata))
            {
                // The caller receives the skipped metadata through this shared set. Because it is
                // a HashSet, adding metadata that is already in it has no effect.
                skippedProperties.Add(MetadataValuePropertyMetadata);
            }
            else
            {
                // Goes through the same path as user edits, so a merged value is undoable and a
                // value equal to the local one is ignored.
                this.SetMetadataValue(match.MetadataValue, SetReason.Merge);
            }
        }

    }

    #endregion

    #region Scope

    public sealed partial class NumericMetadata
    {

        /// <summary>
        /// Builds a new scope entry on every call rather than reusing one. The entry wraps this
        /// object under the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new NumericMetadataScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Returns a new cache bound to this object. The cache adds only the base metadata's
        /// top-level entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new NumericMetadataScopeCache(this);
        }

        /// <summary>
        /// Its only additions to the base cache are a typed Owner and an AddEntries override that
        /// defers fully to the base.
        /// </summary>
        private sealed class NumericMetadataScopeCache : AbstractMetadataScopeCache
        {
            /// <summary>
            /// Hides the base owner with a typed view. The cast matches the constructor, which
            /// accepts only a NumericMetadata owner.
            /// </summary>
            private new NumericMetadata Owner
            {
                get
                {
                    return (NumericMetadata)this.owner;
                }
            }

            public NumericMetadataScopeCache(NumericMetadata owner) :
                base(owner)
            {
            }

            /// <summary>
            /// No entries are added beyond those of the base metadata, so the value itself is not
            /// in scope.
            /// </summary>
            protected sealed override void AddEntries()
            {
                base.AddEntries();
            }
        }


        /// <summary>
        /// Scope entry for this object. Beyond the base entry it adds nothing except a typed Owner,
        /// read from OwnerObject.
        /// </summary>
        private sealed class NumericMetadataScopeEntry : AbstractMetadataScopeEntry
        {
            private new NumericMetadata Owner
            {
                get 
                {
                    return (NumericMetadata)this.OwnerObject;
                }
            }

            public NumericMetadataScopeEntry(ScopeEntry parent, AbstractObject context, NumericMetadata owner) : base(parent, context, owner)
            {
            }
        }

    }

    #endregion

    #region Property collection
    
    public sealed partial class NumericMetadata
    {
        /// <summary>
        /// Holds the value descriptor alone; PropertyCollection places this list after the
        /// inherited descriptors when it builds the full list.
        /// </summary>
        protected sealed override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built lazily per instance and then shared; callers receive the same list, so
                // changes made to it persist.
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<IPropertyDescriptor> {
                        MetadataValuePropertyDescriptor};
                }
                return this.specificProperties;
            }
        }

        /// <summary>
        /// Combines inherited and specific descriptors into one cached list, inherited ones first,
        /// and then lets CustomizePropertiesOrder rearrange that list.
        /// </summary>
        protected sealed override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes this lazy build across all instances, not
                // only this one.
                lock (typeof(NumericMetadata))
                {
                    // The inherited list starts empty here, so unless it was filled elsewhere the
                    // collection holds only the value descriptor before reordering.
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }
                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<IPropertyDescriptor>();
                        this.propertyCollection.AddRange(this.inheritedProperties);
                        // SpecificPropertyCollection is read inside this lock and builds its own
                        // list if it is still null, so on this path the specific list is also
                        // created under the type lock.
                        this.propertyCollection.AddRange(this.SpecificPropertyCollection);
                        // Reordering runs once, when the list is first built; later calls return
                        // the cached order.
                        this.CustomizePropertiesOrder (this.propertyCollection);
                    }
                    // Returns the cached list itself, not a copy, and every later call on this
                    // instance returns the same list.
                    return this.propertyCollection;
                }
            }
        }

    }

    #endregion

    #region IHasValue
    public sealed partial class NumericMetadata
    {
        protected override bool HasValue
        {
            get
            {
                // A value counts as present only when non-null, so zero is a value but a cleared
                // entry is not.
                return MetadataValue != null;
            }
        }

        /// <summary>
        /// Points to the same descriptor that the Properties list uses. Generic value handling
        /// therefore reads and writes through the public property, including its equality check,
        /// undo and notification.
        /// </summary>
        protected sealed override PropertyDescriptor ValuePropertyDescriptor
        {
            get
            {
                return MetadataValuePropertyDescriptor;
            }
        }
    }

    #endregion

}
