/*
 * Defines two model elements: a parameter of an advanced SQL query that adds an ExpandInline flag,
 * and a module-level client variable that holds a serializable data type, a model folder and a
 * remembered previous type. Each stored property follows one pattern. A private Set method skips
 * unchanged values and takes the write lock, records an undo change before overwriting the field,
 * keeps referer links on referenced objects in step, and finally raises OnPropertyUpdate. Public
 * properties, explicit model-API members, property descriptors and merge all funnel into those Set
 * methods. Serialization, XML loading and undo restore read and write the backing fields directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{

public static partial class Variables
{
    public sealed partial class AdvancedQueryParameter : Variables.AbstractQueryParameter, BridaNia.Model.IParameter, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.IParameterSignature, BridaNia.Model.IInputParameter, BridaNia.Model.IInputParameterSignature, BridaNia.Model.Logic.ISQLInputParameter
    {
        /// <summary>
        /// Per-instance cache of the full descriptor list; it stays null until Properties is first
        /// read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every AdvancedQueryParameter: the descriptors declared by this
        /// class alone, the descriptors taken from base classes, and their combined, ordered list
        /// built by PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Converts the API culture value to a CultureInfo before handing off to the model's own
        /// translation store.
        /// </summary>
        void BridaNia.Model.Logic.ISQLInputParameter.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.Logic.ISQLInputParameter.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The signature members expose the parameter's type, name and mandatory flag as read-only
        /// views of the class's own properties.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature BridaNia.Model.IParameterSignature.DataType =>
        	Type;

        string BridaNia.Model.IParameterSignature.Name =>
        	Name;

        bool BridaNia.Model.IInputParameterSignature.IsMandatory =>
        	IsMandatory;

        /// <summary>
        /// A SQL input parameter carries no default expression, so this is always null.
        /// </summary>
        BridaNia.Model.IExpression BridaNia.Model.IInputParameterSignature.DefaultValue =>
        	null;

        /// <summary>
        /// Reading IsMandatory through the API works, but writing it always throws
        /// InvalidOperationException, as does SetDefaultValue below, so API callers cannot change
        /// either for this parameter kind.
        /// </summary>
        bool BridaNia.Model.IInputParameter.IsMandatory
        {
            get =>
            	IsMandatory;
            set
            {
                throw new System.InvalidOperationException("It is not possible to set the IsMandatory property of a SQL input parameter");
            }
        }

        void BridaNia.Model.IInputParameter.SetDefaultValue(string value)
        {
            throw new System.InvalidOperationException("It is not possible to set the default value of a SQL input parameter");
        }

        string BridaNia.Model.IInputParameter.Description
        {
            get =>
            	Description;
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Returns one shared kind instance for every object of this class, so kind checks can
        /// compare by reference.
        /// </summary>
        public sealed override Variables.AbstractQueryParameterKind AbstractQueryParameterKind =>
        	Variables.AbstractQueryParameterKind<Variables.AdvancedQueryParameter.Kind>.Instance;

        private void SetExpandInline(bool value, SetReason reason)
        {
            // An unchanged value returns at once, so a repeated write creates no undo entry and
            // raises no update event.
            if (_expandInline != value)
            {
                EnterWriteLock();
                try
                {
                    // The change record is created while the old value is still in the field; only
                    // then is the field overwritten and the update event raised.
                    ServiceStudio.Undo.Operations.CreateChangeField<Variables.AdvancedQueryParameter, bool>(this, _expandInlineGetter, _expandInlineSetter, ExpandInlinePropertyDescriptor.PropertyCSharpType);
                    _expandInline = value;
                    OnPropertyUpdate(ExpandInlinePropertyMetadata);
                }
                finally
                {
                    // Runs even if recording the change or the update event throws, so the write
                    // lock is never left held.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Every write, including the one made through ExpandInlinePropertyDescriptor, goes through
        /// SetExpandInline with PropertyChanged.
        /// </summary>
        public bool ExpandInline
        {
            get =>
            	_expandInline;
            set
            {
                SetExpandInline(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// GetParent's result is cast directly, so a parent of any other type raises
        /// InvalidCastException here.
        /// </summary>
        public Nodes.AdvancedQuery Parent =>
        	(Nodes.AdvancedQuery)GetParent();

        /// <summary>
        /// Lets a parent-dependent action run with this parameter typed as AdvancedQueryParameter
        /// and its AdvancedQuery parent.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) =>
        	action.Execute<Variables.AdvancedQueryParameter>(Parent, this);

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the overload of Visit chosen at compile time is the
            // AdvancedQueryParameter one.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance from the base descriptors followed by ExpandInline;
                // ToArray materializes it, so later reads do not re-run Concat.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{ExpandInlinePropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Only ExpandInline is resolved here; every other name, unknown ones included, falls
            // through to the base lookup.
            if (name == ExpandInlinePropertyDescriptor.Name)
                return ExpandInlinePropertyDescriptor;
            else
                return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds no checks of its own; the ExpandInline rule is checked in InnerVerify instead.
        /// </summary>
        protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Accepts every type unchanged, null included, whereas ClientVariable.FilterValidType
        /// narrows to serializable types.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // For the intermediate-object interface the only candidate is the Metadata collection.
            // For any other type argument the sequence is empty, after
            // CheckIfTypeIsInTypesForESpaceElementSelector; as this is an iterator, that check
            // runs only when the result is enumerated, not when the method is called.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return Variables.AbstractQueryParameter.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Gives the same answer as the indirect lookup above, since the metadata collection is
            // the only one that holds intermediate objects.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return Variables.AbstractQueryParameter.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Yields three collections in a fixed order: text resources, metadata, then test
                // values.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Variables.AbstractQueryParameter.MetadataCollectionMetadata;
                yield return Variables.AbstractQueryParameter.TestValueCollectionMetadata;
            }
        }

        /// <summary>
        /// Static accessors on the raw field, handed to the undo change record; they touch
        /// _expandInline itself, not the ExpandInline property.
        /// </summary>
        private static readonly System.Func<Variables.AdvancedQueryParameter, bool> _expandInlineGetter =
            new System.Func<Variables.AdvancedQueryParameter, bool>(obj => obj._expandInline);

        private static readonly System.Action<Variables.AdvancedQueryParameter, bool> _expandInlineSetter = 
            new System.Action<Variables.AdvancedQueryParameter, bool>((obj, val) => obj._expandInline = val);

        /// <summary>
        /// Identity of the ExpandInline property, used for update events, serialization checks,
        /// merge skipping and dependent invalidation.
        /// </summary>
        private static readonly PropertyMetadata ExpandInlinePropertyMetadata = 
            new PropertyMetadata("ExpandInline", "ExpandInline", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        private static readonly ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<Variables.AdvancedQueryParameter> ExpandInlinePropertyDescriptor;

        /// <summary>
        /// Static field initializers run before this body, so ExpandInlinePropertyMetadata is
        /// already assigned when the descriptor captures it. The descriptor's getter and setter go
        /// through the public ExpandInline property, so edits made through the descriptor reach
        /// SetExpandInline, and its default-value callback always yields false.
        /// </summary>
        static AdvancedQueryParameter()
        {
            ExpandInlinePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AdvancedQueryParameter>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Boolean, "ExpandInline", "Expand Inline", null, null, false, false, false, true, true, false, false, _ => false, null), obj => ExpandInlinePropertyMetadata, obj => obj.ExpandInline, (obj, val) => obj.ExpandInline = val);
        }

        /// <summary>
        /// The cast picks the IParent overload below, so both public constructors share one
        /// initialization path.
        /// </summary>
        public AdvancedQueryParameter(Nodes.AdvancedQuery parent, string name) :
        	this((ServiceStudio.Model.Interfaces.IParent<Variables.AdvancedQueryParameter>)parent, name)
        {
        }

        public AdvancedQueryParameter(ServiceStudio.Model.Interfaces.IParent<Variables.AdvancedQueryParameter> parent, string name) :
        	base(parent.AsAbstractObject, name)
        {
            // OnAfterInit runs under the write lock after the base constructor has attached the
            // object to its parent and name.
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
        /// Key-only constructor: unlike the parent-taking constructors it does not call
        /// OnAfterInit.
        /// </summary>
        private AdvancedQueryParameter(BridaNia.ObjectKeys.ObjectKey key) :
        	base(key)
        {
        }

        /// <summary>
        /// Same as the public parent constructor but keeps a caller-supplied object key instead of
        /// one chosen by the base class.
        /// </summary>
        [ModelAPIConstructor]
        internal AdvancedQueryParameter(ServiceStudio.Model.Interfaces.IParent<Variables.AdvancedQueryParameter> parent, BridaNia.ObjectKeys.ObjectKey key, string name) :
        	base(parent.AsAbstractObject, key, name)
        {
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

        public AdvancedQueryParameter(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
        {
            // The flag is read right after the base fields, matching the order in which Serialize
            // writes it after base.Serialize.
            reader.Read(out _expandInline);
        }

        public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
        {
            base.Serialize(writer);
            // The flag is written only when the serializer asks for this property; otherwise it is
            // left out of the stream.
            if (writer.ShouldSerialize(ExpandInlinePropertyMetadata))
            {
                writer.Write(_expandInline);
            }
        }

        public override void LoadPropertyAttributes(ServiceStudio.Serialization.IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Takes whatever GetBoolean yields for the attribute; there is no separate fallback in
            // this method.
            _expandInline = loader.GetBoolean(ExpandInlinePropertyMetadata);
        }

        public override void SavePropertyAttributes(ServiceStudio.Serialization.IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The attribute is written only when ShouldSave accepts it for this object, so the XML
            // may omit it.
            if (saver.ShouldSave(this, ExpandInlinePropertyMetadata))
            {
                saver.AddAttribute(ExpandInlinePropertyMetadata, _expandInline);
            }
        }

        protected override void CallEventsForMergedProperties(System.Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, only properties the merge actually set raise update events;
            // ExpandInline is checked after the base properties.
            if (wasSet(ExpandInlinePropertyMetadata))
            {
                OnPropertyUpdate(ExpandInlinePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Match.ForeignObject is cast directly, so the matched object must be an
            // AdvancedQueryParameter or this throws.
            Variables.AdvancedQueryParameter matchVariable = (Variables.AdvancedQueryParameter)Match.ForeignObject;
            // A skipped property is added to skippedProperties for the caller; otherwise the
            // foreign value is copied with SetReason.Merge, which still goes through the no-op
            // check and undo record.
            if (Match.SkipProperty(ExpandInlinePropertyMetadata))
            {
                skippedProperties.Add(ExpandInlinePropertyMetadata);
            }
            else
            {
                SetExpandInline(matchVariable.ExpandInline, SetReason.Merge);
            }
        }

        /// <summary>
        /// The variable's type is the Type property declared on AbstractQueryParameter, reported
        /// with that class's metadata.
        /// </summary>
        public sealed override AbstractType VariableType =>
        	Type;

        public sealed override PropertyMetadata VariableTypePropertyMetadata =>
        	Variables.AbstractQueryParameter.TypePropertyMetadata;

        /// <summary>
        /// Scope entries and the top-level scope cache use classes specific to this parameter.
        /// </summary>
        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context) =>
        	new Variables.AdvancedQueryParameter.AdvancedQueryParameterScopeEntry(parent, context, this);

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache() =>
        	new Variables.AdvancedQueryParameter.AdvancedQueryParameterScopeCache(this);

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built lazily on first read and then shared by every instance; it holds only
                // ExpandInline.
                if (specificProperties == null)
                {
                    specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
                    	{
                    		ExpandInlinePropertyDescriptor
                    	};
                }
                return specificProperties;
            }
        }

        protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type object serializes the first build, so one list is created
                // and then returned to every caller.
                lock (typeof(Variables.AdvancedQueryParameter))
                {
                    if (inheritedProperties == null)
                    {
                        // Inherited descriptors come first, in the order name, description, type,
                        // test value.
                        inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>()
                    	{
                    		AbstractVariable.NamePropertyDescriptor,
                    		Variables.AbstractQueryParameter.DescriptionPropertyDescriptor,
                    		Variables.AbstractQueryParameter.TypePropertyDescriptor,
                    		Variables.AbstractQueryParameter.TestValuePropertyDescriptor
                    	};
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        // Appends ExpandInline after the inherited descriptors.
                        // CustomizePropertiesOrder is then applied once to the combined list
                        // before caching, so any ordering it makes is kept for all later reads.
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            // When this parameter's compilation-interface hash changes, each
            // SyntheticInputParameter whose ConcreteInputParameter is this one also drops its
            // compilation-interface hash.
            this.ReferersOfType<Variables.SyntheticInputParameter>().Where(e => e.ConcreteInputParameter == (Variables.AdvancedQueryParameter)this).Apply(o => o.InvalidateHashes(ServiceStudio.Hashes.HashType.CompilationInterface));
        }

        protected override void InvalidateDependentsOnPropertyOrCollectionChange(ServiceStudio.Model.Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            // Only an ExpandInline change makes each Argument bound to this parameter discard its
            // cached self-verification, so those arguments are checked again.
            if (metadata == ExpandInlinePropertyMetadata)
            {
                this.ReferersOfType<ServiceStudio.Model.Argument>().Where(e => e.Parameter == (Variables.AdvancedQueryParameter)this).Apply(o => o.InvalidateSelfVerifyCache());
            }
        }

        internal override void InnerVerify(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // Reports an unused parameter only when the parent's SQL is a parsed expression that
            // does not refer to it through a non-disabled reference; if the SQL is unparsed or
            // null, no message is added.
            if (Parent.SQL != null && Parent.SQL is ServiceStudio.SQLExpressions.ParsedSQLExpression && !this.ReferersNotDisabled().Contains(Parent.SQL))
            {
                addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.UnusedElement, AbstractObjectKind.DisplayName, DisplayName, Parent.AbstractObjectKind.GetDisplayName(Parent), Parent.DisplayName));
            }
            if (ExpandInline)
            {
                // Inline expansion requires a Text type. A null Type makes the left side null,
                // which differs from the Text kind instance, so a parameter with no type and
                // ExpandInline set also gets this message.
                if (Type?.AbstractTypeKind != AbstractConstantDBTypeKind<BasicTypes.Text.Kind>.Instance)
                {
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this,
                    	ExpandInlinePropertyDescriptor,
                    	ServiceStudio.Verify.VerifyMessageId.InvalidQueryParam_InlineNotText
                    ));
                }
            }
        }
    }

    public sealed partial class ClientVariable : Variables.AbstractGlobalClientVariable, BridaNia.Model.Data.IClientVariable, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObjectWithTypeProperty, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IWatchable, ServiceStudio.PluginAPI.IClientVariable, ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.IClientVariable>
    {
        /// <summary>
        /// The variable's data type; each non-null value has this variable registered as a referer
        /// while it is set.
        /// </summary>
        private AbstractSerializableType _type;
        /// <summary>
        /// Remembers the old type as a named reference after that type was replaced by null; while
        /// set it is registered with OwnerESpace.
        /// </summary>
        private PreviousValue _previousTypeValue;
        /// <summary>
        /// Model folder the variable is filed under; like _type, it has this variable as a referer
        /// while set.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Per-instance cache of the full descriptor list, built on first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        string BridaNia.Model.Data.IClientVariable.CreatedBy
        {
            get =>
            	CreatedBy;
            set
            {
                CreatedBy = value;
            }
        }

        BridaNia.Model.Types.ITypeSignature BridaNia.Model.Data.IClientVariable.DataType
        {
            get =>
            	Type;
            set
            {
                // TryCast receives the property name "DataType", which it can use when the given
                // signature is not an AbstractSerializableType.
                Type = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractSerializableType>(this, value, "DataType");
            }
        }

        BridaNia.Model.IExpression BridaNia.Model.Data.IClientVariable.DefaultValue =>
        	DefaultValue;

        void BridaNia.Model.Data.IClientVariable.SetDefaultValue(string value)
        {
            SetDefaultValue(value);
        }

        string BridaNia.Model.Data.IClientVariable.Description
        {
            get =>
            	Description;
            set
            {
                Description = value;
            }
        }

        BridaNia.Model.IFolder BridaNia.Model.Data.IClientVariable.Folder
        {
            get =>
            	(BridaNia.Model.IFolder)Folder;
            set
            {
                // The folder from the API is converted with TryCast, and the result is stored
                // through the Folder property, so it reaches SetFolder.
                Folder = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder");
            }
        }

        string BridaNia.Model.Data.IClientVariable.LastMergedBy
        {
            get =>
            	LastMergedBy;
            set
            {
                LastMergedBy = value;
            }
        }

        System.DateTime BridaNia.Model.Data.IClientVariable.LastMergedDate
        {
            get =>
            	LastMergedDate;
            set
            {
                LastMergedDate = value;
            }
        }

        string BridaNia.Model.Data.IClientVariable.LastModifiedBy
        {
            get =>
            	LastModifiedBy;
            set
            {
                LastModifiedBy = value;
            }
        }

        System.DateTime BridaNia.Model.Data.IClientVariable.LastModifiedDate
        {
            get =>
            	LastModifiedDate;
            set
            {
                LastModifiedDate = value;
            }
        }

        string BridaNia.Model.Data.IClientVariable.Name
        {
            get =>
            	Name;
            set
            {
                // Renames go through SetName, not a plain field write.
                SetName(value);
            }
        }

        System.Collections.Generic.IEnumerable<string> BridaNia.Model.Data.IClientVariable.TextResourcesIds =>
        	GetTextResourcesIds();

        /// <summary>
        /// The metadata collection is supplied through a lambda instead of being read here; each
        /// item is handed over unchanged by the c =&gt; c converter.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Data.IClientVariable.Metadata =>
        	new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);

        System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IClientVariable.TextResources
        {
            get
            {
                // With no text resources object this yields an empty sequence, never null.
                var result = TextResources?.Resources;
                return result ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        /// <summary>
        /// The new metadata object is created with this variable as its owner and null as the
        /// second argument.
        /// </summary>
        T BridaNia.Model.Data.IClientVariable.CreateMetadata<T>(string name, string managedBy) =>
        	ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);

        void BridaNia.Model.Data.IClientVariable.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.Data.IClientVariable.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Returns one shared kind instance for every client variable.
        /// </summary>
        public sealed override Variables.AbstractGlobalClientVariableKind AbstractGlobalClientVariableKind =>
        	Variables.AbstractGlobalClientVariableKind<Variables.ClientVariable.Kind>.Instance;

        private void SetType(Model.AbstractSerializableType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    // Type-change handlers are computed from the old and new types before anything
                    // changes, and are run only after the update event.
                    IEnumerable<System.Action> abstractTypeHandlers = AbstractType.HandleTypeChange(this, _type, value);
                    Model.AbstractSerializableType old = _type;
                    ServiceStudio.Undo.Operations.CreateChangeField<Variables.ClientVariable, AbstractSerializableType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    // The new type gains this variable as a referer before the old one loses it.
                    if (_type != null)
                    {
                        _type.AddReferer(this);
                    }
                    if (old != null)
                    {
                        old.RemoveReferer(this);
                    }
                    // Setting null because a referenced type was replaced (and the variable is not
                    // a zombie) keeps the old type as PreviousTypeValue. Any non-null type clears
                    // it, and a null set for any other reason leaves it as it was.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            ServiceStudio.Model.Interfaces.IReferedByName _tempOld = old;
                            PreviousTypeValue = new ServiceStudio.Model.PreviousValue(this, _tempOld);
                        }
                    }
                    else
                    {
                        PreviousTypeValue = null;
                    }
                    OnPropertyUpdate(TypePropertyMetadata);
                    // The handlers may be null, in which case none run.
                    abstractTypeHandlers?.Apply(x => x());
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The old previous value is unregistered from the module before the change is
                    // recorded, and the new one registered after it is stored, so only the current
                    // value stays registered.
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                    }
                    ServiceStudio.Undo.Operations.CreateChangeField<Variables.ClientVariable, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTypeValue = value;
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                    }
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetFolder(Model.AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Only direct property edits are validated; merge or reference replacement
                    // store the value as given. Because value is passed by ref, the validator can
                    // replace it, and the replacement is what gets stored.
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);
                    Model.AbstractModelFolder old = _folder;
                    ServiceStudio.Undo.Operations.CreateChangeField<Variables.ClientVariable, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }
                    if (old != null)
                    {
                        old.RemoveReferer(this);
                    }
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Model.AbstractSerializableType Type
        {
            get =>
            	_type;
            set
            {
                SetType(value, SetReason.PropertyChanged);
            }
        }

        public Model.PreviousValue PreviousTypeValue
        {
            get =>
            	_previousTypeValue;
            // The private setter means PreviousTypeValue changes only from within SetType or the
            // undo accessors.
            private set
            {
                SetPreviousTypeValue(value, SetReason.PropertyChanged);
            }
        }

        public Model.AbstractModelFolder Folder
        {
            get =>
            	_folder;
            set
            {
                SetFolder(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Client variables never need this.
        /// </summary>
        public override bool Requires1CP =>
        	false;

        /// <summary>
        /// Places the variable under the "Client" scope group when scope entries are built.
        /// </summary>
        public override string ParentAggregatorScopeEntry =>
        	"Client";

        /// <summary>
        /// GetParent's result is cast directly to ESpace, so any other parent raises
        /// InvalidCastException.
        /// </summary>
        public ESpace Parent =>
        	(ESpace)GetParent();

        public sealed override void Execute(ParentDependentAction action) =>
        	action.Execute<Variables.ClientVariable>(Parent, this);

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch to the ClientVariable overload of Visit.
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    // Built once per instance: the base descriptors, then type, previous type
                    // value and folder, materialized with ToArray.
                    properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{TypePropertyDescriptor,
                    	PreviousTypeValuePropertyDescriptor,
                    	FolderPropertyDescriptor}).ToArray();
                }
                return properties;
            }
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            // Checks the three descriptors declared here, then falls back to the base lookup for
            // any other name.
            if (name == TypePropertyDescriptor.Name)
                return TypePropertyDescriptor;
            else if (name == PreviousTypeValuePropertyDescriptor.Name)
                return PreviousTypeValuePropertyDescriptor;
            else if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;
            else
                return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The mandatory-type check always runs; the full type validation runs only for
            // variables visible to the user.
            TypePropertyDescriptor.ValidateMandatory(this, addMessage);
            if (IsUserVisible)
            {
                TypePropertyDescriptor.Validate(this, addMessage, true);
            }
        }

        ServiceStudio.Model.PropertyDescriptors.ITypePropertyDescriptor ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyDescriptor =>
        	TypePropertyDescriptor;

        PropertyMetadata ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.TypePropertyMetadata =>
        	TypePropertyMetadata;

        AbstractType ServiceStudio.Model.Interfaces.IObjectWithTypeProperty.Type
        {
            get =>
            	Type;
            set
            {
                // This is a direct cast, so a type that is not an AbstractSerializableType raises
                // InvalidCastException, unlike the DataType API setter, which uses TryCast.
                Type = (ServiceStudio.Model.AbstractSerializableType)value;
            }
        }

        public AbstractType FilterValidType(AbstractType type)
        {
            // Narrows to serializable types; any other type, or null, yields null.
            return type as ServiceStudio.Model.AbstractSerializableType;
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // For the intermediate-object interface only the Metadata collection can hold such
            // children; other type arguments yield nothing after the selector check, which runs on
            // enumeration.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return Variables.AbstractGlobalClientVariable.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return Variables.AbstractGlobalClientVariable.MetadataCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Yields three collections in a fixed order: text resources, metadata, then
                // default value.
                yield return AbstractObject.TextResourcesCollectionMetadata;
                yield return Variables.AbstractGlobalClientVariable.MetadataCollectionMetadata;
                yield return Variables.AbstractGlobalClientVariable.DefaultValueCollectionMetadata;
            }
        }

        /// <summary>
        /// When no type is chosen, the default is the Text type of the owning module.
        /// </summary>
        public Model.AbstractSerializableType TypeDefaultValue =>
        	BasicTypes.GetTextType(OwnerESpace);
    }
}

}
