#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using static ServiceStudio.Undo.Operations;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Implementation.Signatures;
using BridaNia.Model.Types;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using Implementation = BridaNia.Model.Implementation;
#endregion

#pragma warning disable 1591  // disable warnings on XML comments not present


namespace ServiceStudio.Model
{
    // this is a pseudo-generated entity (a TypeClass)
    public sealed partial class AnonymousStructure : AbstractRecord // XMLKinds: (T):cck/core.new_or_reuse_anonymous_structure (T):cck/external.new_or_reuse_anonymous_structure 
         , BridaNia.Model.Types.IAnonymousStructure
         , BridaNia.Model.Types.IType
         , BridaNia.Model.Types.IRecordType
         , BridaNia.Model.Types.IRecordTypeSignature
         , IAnonymousType
         , ILCSAtomSequence
         , IStructureType
         , IModelObjectWithName
         , ISignatureVisibleReferenceElement
         , IParent<AnonymousStructureAttribute>
         , IParent<AbstractMetadata>
    {
        private ISSCollection<AnonymousStructureAttribute> _attributes;
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private static readonly Func<AnonymousStructure, ISSCollection<AnonymousStructureAttribute>> _attributesGetter;
        private static readonly Func<AnonymousStructure, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<AnonymousStructure, ISSCollection<AnonymousStructureAttribute>> _attributesSetter;
        private static readonly Action<AnonymousStructure, ISSSequence<AbstractMetadata>> _metadataSetter;
        public static readonly CollectionMetadata AttributesCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IAnonymousStructure Members

        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IAnonymousStructure.Attributes
        {
            get { return Attributes; }
        }

        #endregion IAnonymousStructure Members

        /////////////////////////////////////////////
        // Changes in Attributes should be reflected like this:
        // - add the changed Attributes properties to Spec in AnonymousStructureAttribute.GetConstructionSpec()
        // and
        // - replace the constructor parameter in AnonymousStructureAttribute.AnonymousStructureAttribute(...)
        // and make sure the outputs from IGetAttributeData are correct
        /////////////////////////////////////////////

        // NOTE: can't use IObjectWithMetadata.GetAllMetadata for the declared type, since
        // name generation depends on property setting, which involves the possibility of calling GetOrCreate
        // and that requires this...
        internal static bool HasAttributeOfObjectType(AnonymousStructure structure)
        {
            // The attribute types are compared directly with the Object basic type of the owning
            // ESpace, without going through the metadata lookup mentioned above.
            return structure.Attributes.Any(a => a.Type == BasicTypes.GetObjectType(structure.OwnerESpace));
        }

        #region IType Members

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                    () => Metadata,
                    c => c);
            }
        }

        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        #endregion IType Members

        #region IRecordType Members

        IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttribute>(); }
        }

        #endregion IRecordType Members

        #region IRecordTypeSignature Members

        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
        }

        #endregion

        /// <summary>
        /// A process-wide counter. Every constructor takes the next value as its SerialNumber.
        /// </summary>
        internal static int NextSerialNumber = 0;
        internal int SerialNumber { get; private set; }

        internal AnonymousStructure(ESpace parent, BridaNia.ObjectKeys.ObjectKey key, BridaNia.ObjectKeys.ObjectKey listKey)
            : base(parent, key)
        {    // <PROTECTED> additional constructor code (including parameters if necessary)...
            // Every constructor takes a fresh serial number, whether the object was created,
            // loaded or deserialized.
            this.SerialNumber = NextSerialNumber++;
            // </PROTECTED>

            // initialize collections
            this._attributes = Collections.EmptyCollection<AnonymousStructureAttribute>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            ListKey = listKey;
            OnAfterInit();
        }

        /// <summary>
        /// Key of the list type built over this anonymous structure.
        /// </summary>
        internal BridaNia.ObjectKeys.ObjectKey ListKey { get; private set; }


        //==============================================================================

        public override bool SkipNameClashing
        {
            // System structures skip name-clash checks, validation and child validation.
            get { return FromSystemStructure || base.SkipNameClashing; }
        }

        public override bool SkipValidation
        {
            get { return FromSystemStructure || base.SkipValidation; }
        }


        public override bool SkipChildrenValidation
        {
            get { return FromSystemStructure || base.SkipChildrenValidation; }
        }


        CompoundTypeKind IAnonymousType.Kind
        {
            get { return CompoundTypeKind.AnonymousStructure; }
        }

        /// <seealso cref="IAnonymousType.Name"/>
        public override string Name
        {
            get
            {
                // The name is derived and never stored. Attributes Id and Name give "Id, Name
                // Record".
                return GetAnonymousStructureNameFor(AttributeNames);
            }
        }

        private string AttributeNames
        {
            get
            {
                // Names are sorted so that insertion order does not change the name. For example,
                // attributes Name and Id give "Id, Name".
                return Attributes
                    .Select(attr => attr.Name)
                    .OrderBy(name => name)
                    .StrCat(", ");

            }
        }

        // ======================================================================
        /// <seealso cref="IAnonymousType.Name"/>
        public override string ShortDisplayName
        {
            get
            {
                return AttributeNames; 
            }
        }

        // ======================================================================

        internal override void RefreshTypes()
        {
            base.RefreshTypes();

            // A structure that needs compound types gets its list type created on demand here if
            // it has none yet.
            if (NeedsCompoundTypes && ListType == null)
            {
                OwnerESpace.GetListType(this);
            }
        }

        public override IEnumerable<AbstractAttribute> GetAttributes()
        {
            return from AnonymousStructureAttribute a in Attributes
                   orderby a.DisplayName
                   select (AbstractAttribute)a;
        }

        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// Set while this type hands its references over to a similar one, so lookups skip it.
        /// </summary>
        public bool IsBeingReplaced { get; private set; }

        public void ReplaceBySimilarType(IAnonymousType similarType, bool duringCloneOrImport)
        {
            ReplaceBySimilarType((AnonymousStructure)similarType, duringCloneOrImport);
        }

        private void ReplaceBySimilarType(AnonymousStructure similarAnonymousStructure, bool duringCloneOrImport)
        {
            // A structure that is already a zombie has nothing left to hand over, so replacing it
            // again does nothing.
            if (IsZombie)
            {
                return;
            }

            // Replacement is only valid between structures with the same content identity; the
            // check stops here if the two UniqueIds differ.
            UniqueId.MustBeEqualTo(similarAnonymousStructure.UniqueId);

            // Raised before references are moved so that code reacting to the rewrite can tell
            // this structure is on its way out.
            IsBeingReplaced = true;

            // The pairs are collected up front so that every attribute is matched before any
            // reference is moved or anything is deleted.
            var attributeReplacements = new Dictionary<AnonymousStructureAttribute, AnonymousStructureAttribute>();

            foreach (AnonymousStructureAttribute attr in Attributes)
            {
                // Single requires exactly one counterpart per attribute. A missing match or two
                // matches by name configuration throws before any reference has been rewritten.
                AnonymousStructureAttribute similarAttr = similarAnonymousStructure.Attributes.Single(otherAttr => otherAttr.HasSameNameConfiguration(attr));
                attributeReplacements.Add(attr, similarAttr);
            }

            // Handle the structure itself and the deletion prepearations
            this.ReplaceAllReferencesForTypeUnification(similarAnonymousStructure, duringCloneOrImport);
            
            // Handle the ListType and the deletion prepearations
            if (ListType != null)
            {
                // The list of this structure is redirected to the list of the similar structure
                // before it is deleted. Otherwise its referers would be left pointing at a deleted
                // list.
                ListType.ReplaceAllReferencesForTypeUnification(similarAnonymousStructure.ListType,
                                                                duringCloneOrImport);
                ListType.Delete();
            }
                        
            // Handle the attributes and the deletion prepearations
            foreach (KeyValuePair<AnonymousStructureAttribute, AnonymousStructureAttribute> pair in attributeReplacements)
            {
                // Attribute referers are moved only after the structure and its list, using the
                // pairs matched above.
                pair.Key.ReplaceAllReferences(pair.Value, duringCloneOrImport);
            }
                        

            // Deletion comes last, once nothing should refer to this structure, its list or its
            // attributes.
            Delete();
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);

            // UniqueId is derived from the attributes, so any change to a child collection must
            // drop the cached value.
            InvalidateUniqueId();

            if (collection.Index == CollectionIndex.Attributes)
            {
                // An empty structure skips renaming. Renaming is also skipped while any attribute
                // has neither a type nor a previous type, because OnAfterNameChange throws on such
                // an attribute.
                if (Attributes.Any())
                {
                // Ensure name is regenerated.
                    // First, let's see if all attributes have been set. Adding an attribute without its type will cause
                    // an exception on the OnAfterNameChange call!
                    if (Attributes.All(attr => attr.Type != null || attr.PreviousTypeValue != null))
                {
                // Ensure that the name is recalculated, because the UniqueId has changed
                OnAfterNameChange();
            }
        }
            }
        }

        /// <summary>
        /// The Name of the structure and of its list is built from the attributes. Objects typed
        /// with either must recheck themselves when the attributes or the id change.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            if (metadata == AttributesCollectionMetadata
                || metadata == AbstractType.UniqueIdPropertyMetadata)
            {
                ReferersOfType<IObjectWithTypeProperty>().Where(obj => obj.Type == this)
                    .Apply(obj => obj.Object.InvalidateSelfVerifyCache());

                // Also invalidate lists of this structure, because their name also depends on the attributes
                if (this.ListType != null)
                {
                    this.ListType.ReferersOfType<IObjectWithTypeProperty>().Where(obj => obj.Type == this.ListType)
                        .Apply(obj => obj.Object.InvalidateSelfVerifyCache());
                }
            }
        }

        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            base.InvalidateDependentsOnRefererAddedOrRemoved();

            // Adding or removing a referer can change whether the record this structure wraps
            // still needs its compound types, so that record must reverify.
            var record = this.RecordForWhichThisIsTheSingletonAnonymousStructure;
            if (record != null)
            {
                record.InvalidateSelfVerifyCache();
            }
        }

        /// <summary>
        /// Deletable only when nothing refers to the structure or to any of its attributes, it is
        /// not a system structure, and it is not the singleton wrapper of a record that still needs
        /// compound types.
        /// </summary>
        public bool CanBeDeleted
        {
            get
            {
                if (HasReferers)
                {
                    return false;
                }

                if (FromSystemStructure)
                {
                    return false;
                }

                if (Attributes.Any(attribute => attribute.HasReferers))
                {
                    return false;
                }

                var structure = RecordForWhichThisIsTheSingletonAnonymousStructure;

                return structure == null || !structure.NeedsCompoundTypes;
            }
        }

        /// <summary>
        /// The structure is not changed in place. A field spec is rebuilt per attribute with the
        /// translated type, and the ESpace returns a matching structure, either one it already has
        /// or a new one.
        /// </summary>
        public override AbstractRecord GetRecordWithRecordReplaced(AbstractNamedRecord from, AbstractNamedRecord to)
        {
            List<AnonymousStructureAttribute.Spec> attrSpecs = new List<AnonymousStructureAttribute.Spec>();

            foreach (AnonymousStructureAttribute oldAttr in Attributes)
            {
                // try to get new attribute type
                AbstractType translatedType = oldAttr.GetTypeWithRecordReplaced(from, to);

                // use info from old attribute + the new type for building a new structure
                AnonymousStructureAttribute.Spec attrSpec = AnonymousStructureAttribute.GetFieldSpec(Parent, oldAttr.CustomNameIsSuffix, oldAttr.CustomName, translatedType, oldAttr.PreviousTypeValue);

                attrSpecs.Add(attrSpec);
            }

            return Parent.GetAnonymousStructure(attrSpecs);
        }

        /// <summary>
        /// Identity follows content. Each check below returns early, and the order matters: zombie,
        /// then empty, then an unresolved member type, then undefined types during load, then the
        /// real hash of the field specs.
        /// </summary>
        protected override Guid CalculateUniqueId()
        {
            if (IsZombie)
            {
                return UndefinedUniqueId;
            }

            // An empty structure gets InvalidUniqueId. ValidateTypeDefinition relies on that value
            // to report the missing attributes.
            if (Collections.IsEmpty(Attributes))
            {
                // Any AnonymousStructure with no attributes is invalid.
                return InvalidUniqueId;
            }

            // If any type is null that type will be represented by the Undefined record
            if (Attributes.Select(attr => attr.Type).OfType<ISignatureVisibleReferenceElement>().Any(r => r.OriginalKey == BridaNia.ObjectKeys.ObjectKey.Dummy))
            {
                return UndefinedUniqueId;
            }

            var fieldSpecs = from attr in Attributes select attr.GetFieldSpec();

            // While loading or importing, member types may not have resolved yet. An undefined
            // field type makes the whole id undefined until they have.
            if (OwnerESpace.IsLoadingOrImporting)
            {
                if (fieldSpecs.Any(fs => fs.TypeGuid == UndefinedUniqueId))
                {
                    return UndefinedUniqueId;
                }
            }

            // The spec is built from every field's spec, so two structures with the same fields
            // resolve to the same id.
            AnonymousStructureSpec spec = new AnonymousStructureSpec(from AnonymousStructureSpec.Field fs in fieldSpecs select fs);

            return spec.GetUniqueIdentifier();
        }

        protected override MergeId InnerGetMergeId()
        {
            // Attribute merge ids are sorted, so two structures with the same fields in a
            // different order get the same merge id.
            return new MergeId(this, (from attr in Attributes select attr.GetMergeId()).OrderBy(id => id)); // sorted so the order of attributes does not matter
        }

        #region ISignatureVisibleReferenceElement Members

        /// <summary>
        /// An "intermediate" structure or record may be partially built with elements
        /// whose OriginalKey property contains a dummy key value.
        /// This indicates those intermediate objects may not know its final keys yet
        /// and cannot be used until its all build, even if the UniqueId is being calculated.
        /// If any type is null that type will be represented by the Undefined record
        /// </summary>
        BridaNia.ObjectKeys.ObjectKey ISignatureVisibleReferenceElement.OriginalKey
        {
            // The key is derived from UniqueId each time it is read, so it changes whenever the
            // content changes. It cannot be assigned.
            get { return BridaNia.ObjectKeys.ObjectKey.NewKey(UniqueId); }
            set { throw new InvalidOperationException(); }
        }

        /// <seealso cref="AbstractRecord.RecordListType"/>
        internal override ListType Deprecated_RecordListType
        {
            get { return ListType; }
        }

        #endregion

        #region VerificationProperties

        internal override IEnumerable<VerifyMessage> GetMandatoryMessagesForReferer(IReferer referer,
                                                                                    PropertyDescriptor property)
        {
            // Attributes with no current or previous type are skipped. Attributes sharing a type
            // contribute that type's messages only once.
            return Attributes
                .Where(attr => attr.Type != null || attr.PreviousTypeValue != null)
                .Distinct(attr => (object)attr.Type ?? attr.PreviousTypeValue)
                .OrderBy(attr => attr)
                .SelectMany(attr => attr.GetMandatoryMessagesForReferer(referer, property));
        }

        #endregion


        internal static bool IsAnonymousStructureName(string name)
        {
            // This is a suffix test only, so any name ending in " Record" passes, including the
            // name of a named record.
            return name.EndsWith(" Record");
        }

        internal static string GetAttributeNames(string anonStructName)
        {
            // Drops the 7-character " Record" suffix. "Id, Name Record" gives "Id, Name".
            return StringUtils.RightCut(anonStructName, " Record".Length);
        }

        [DoNotObfuscate]
        internal static string GetAnonymousStructureNameFor(string attributesInfo)
        {
            return attributesInfo + " Record";
        }

        public ListType ListType
        {
            get
            {
                return OwnerESpace.ListTypes.FirstOrDefault(l => l.ElementType == this);
            } 
        }

        /// <remarks>
        /// 
        /// Please refer to the following documents for more explanations about this mehtod:
        ///  - "CreateNewListWithRecord()" on the file "ListsEventHandler.cs"
        ///  - "GetRecordListWithElementsOf()" on the file "ESpace.cs".
        /// </remarks>
        [DoNotObfuscate]
        public AbstractNamedRecord RecordForWhichThisIsTheSingletonAnonymousStructure
        {
            [DoNotObfuscate]
            get
            {
                // Only a structure with exactly one attribute, where that attribute keeps its
                // default calculated name and is typed with a named record, counts as the wrapper
                // of that record. In every other case this returns null.
                var singleAttribute = Attributes.FirstIfSingleOrDefault();

                return ((singleAttribute != null) && singleAttribute.HasDefaultCalculatedName())
                           ? singleAttribute.Type as AbstractNamedRecord
                           : null;
            }
        }

        public IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            // Atoms follow the same sort by name as the generated Name. Each atom except the last
            // carries a trailing ", ". For example, A, B and C give "A, ", "B, " and "C".
            var attributes = Attributes.OrderBy(a => a.Name).ToArray();
            var atoms = new LCSAtom[attributes.Length];

            for (int i = 0; i < attributes.Length; i++)
            {
                var attr = attributes[i];
                var attrText = attr.DisplayName + (i == attributes.Length - 1 ? "" : ", ");

                atoms[i] = new LCSAtom(attrText, attr);
            }

            return atoms;
        }

        #region IModelObjectWithName Members

        string IModelObjectWithName.Name
        {
            get
            {
                return this.Name;
            }
            set
            {
                // The name comes from the attributes, so setting it through this interface always
                // throws.
                throw new NotSupportedException("Name in AnonymousStructures cannot be set.");
            }
        }


        #endregion

        #region IStructureType Members

        IEnumerable<IStructureField> IStructureType.Fields
        {
            get { return Attributes.Cast<IStructureField>(); }
        }

        bool IStructureType.IsAnonymous
        {
            get { return true; }
        }

        IStructureField IStructureType.Identifier
        {
            get { return null; }
        }

        /// <summary>
        /// Defines a label for User Interface Components
        /// </summary>
        IStructureField IStructureType.LabelOrFirstAttribute
        {
            get { return null; }
        }

        // cannot be changed
        bool IStructureType.ExposeCreateAndChangeActions
        {
            get { return false; }
        }


        #endregion

        public override void ValidateTypeDefinition(Interfaces.IObject obj, PropertyDescriptor prop, Action<VerifyMessage> addMessage, bool recursive)
        {
            // InvalidUniqueId comes only from an empty attribute collection. A single message is
            // enough, and the base checks are skipped.
            if (UniqueId == AbstractType.InvalidUniqueId)
            {      // can only happen with Anonymous records
                VerifyMessage message = new VerifyMessage(obj, prop, VerifyMessageId.InvalidAnonymousStructure_NoAttr);
                addMessage(message);
                // no need to add more, so just finish here
                return;
            }

            base.ValidateTypeDefinition(obj, prop, addMessage, recursive);

            if (recursive)
            {
                // Attributes are validated in name order, so messages come out in a stable order.
                Attributes
                    .OrderBy(a => a.Name)
                    .Apply(a => a.ValidateTypeDefinition(obj, prop, addMessage, recursive));
            }
        }

        bool IStructureType.IsStaticEntity { get { return false; } }

        internal override bool CanFallbackToMatchByKey
        {
            get { return false; }
        }

        string IStructureType.Icon
        {
            get { return null; }
        }

        public override void LoadChildren(IXmlDeserializer loader)
        {
            // ReSharper disable once InconsistentlySynchronizedField
            UniqueIdIsValid = true;
            // UniqueIdIsValid is held true only while the children load, and set back to false
            // once they are in.
            base.LoadChildren(loader);
            UniqueIdIsValid = false;
        }

        // AUTO-GENERATED Model from meta-model
        // ======================================================================
        // CUSTOM SECTION: Implemented methods/properties/nested types in partial class
        // ======================================================================

        #region <CommonCode>

        private class AnonymousStructureScopeEntry : AbstractRecordScopeEntry
        {
            protected override bool ShouldOrderAttributesByName
            {
                get
                {
                    return true;
                }
            }

            private AnonymousStructure Owner
            {
                get { return (AnonymousStructure)OwnerObject; }
            }

            public AnonymousStructureScopeEntry(ScopeEntry parent, AbstractObject context, AnonymousStructure owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion <CommonCode>

        ////////////////////////
        #region Implementation

        override public AbstractRecordKind AbstractRecordKind { get { return AbstractRecordKind<Kind>.Instance; } }
        
        [DebuggerNonUserCode] override public bool IsUserVisible { get { return false; } }
        [DebuggerNonUserCode] /* final */ sealed override public string DisplayName { get { return !Name.IsEmpty() ? Name.IsEmpty() ? null : Name.RemoveNewLines() : base.DisplayName; } }

        public ESpace Parent { get { return (ESpace)GetParent(); } }

        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute<AnonymousStructure>(Parent, this);
        }

        [DebuggerNonUserCode] public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode] protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode] protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        [DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IDataSourceAttribute)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferedByName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return AttributesCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode] public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IDataSourceAttribute)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IIntermediateObject)) { yield return MetadataCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(IReferedByName)) { yield return AttributesCollectionMetadata; yield break; }
            if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) { yield return AttributesCollectionMetadata; yield break; }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The attributes (if any) of this structure.
        /// </summary>
        [DebuggerNonUserCode] new public ISSCollection<AnonymousStructureAttribute> Attributes { get { return _attributes; } private set { if (!ReferenceEquals(_attributes, value)) { Operations.CreateChangeField(this, _attributesGetter, _attributesSetter); _attributes = value; } } }
        /// <summary>
        /// The compiler metadata (if any) of the record.
        /// </summary>
        [DebuggerNonUserCode] new public ISSSequence<AbstractMetadata> Metadata { get { return _metadata; } private set { if (!ReferenceEquals(_metadata, value)) { Operations.CreateChangeField(this, _metadataGetter, _metadataSetter); _metadata = value; } } }
        /// <summary>
        /// Metadata order is merged only when the match does not skip that collection. Sequence
        /// numbers are refreshed only when the order actually changed.
        /// </summary>
        override internal void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var typedMatch = ((AnonymousStructure)Match.ForeignObject);
            if (!this.Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null)
                {
                    if (this.Metadata.MergeOrderWith(typedMatch.Metadata))
                    {
                        // Update Children sequence number after reordering
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
        }

        #pragma warning disable 162 // disable warning on "unreachable code" (some expressions will always return)
        #region Children 

        /// <summary>
        /// Returns an enumerable of child collections that compose this model entity.
        /// Note that known extensions collections are included.
        /// </summary>
        /// <returns>Returns an Enumerable.</returns>
        [DebuggerNonUserCode] override public /* final */ IEnumerable<CollectionMetadata> ChildCollections { get { yield return AttributesCollectionMetadata; yield return MetadataCollectionMetadata; } }
        #pragma warning restore 
        [DebuggerNonUserCode] override public bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                // Attributes
                case CollectionIndex.Attributes:
                    return ReferenceEquals(childKind, AbstractAttributeKind<AnonymousStructureAttribute.Kind>.Instance) && childKind.IsAllowedIn(this);
                // Metadata
                case CollectionIndex.Metadata:
                    return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        [DebuggerNonUserCode] override protected ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                // Attributes
                case CollectionIndex.Attributes:
                    return _attributes;
                // Metadata
                case CollectionIndex.Metadata:
                    return _metadata;
             default:
                 return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        // Important: This method assumes that the child collection is empty and that it wasn't read-only before
        //            It's the responsibility of the overrider to make these checks.
        [DebuggerNonUserCode] override internal void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Attributes:
                    // The collection must still be the read-only empty placeholder. Under the
                    // feature flag, this is required only for collections that cannot contain
                    // system objects.
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                    _attributes.IsReadOnly.MustBeTrue();
                    }
                    else if (!collectionIndex.MayContainSystemObjects())
                        {
                        _attributes.IsReadOnly.MustBeTrue();
                    }

                    // System children already present are copied into the new collection, and its
                    // capacity is enlarged by their count so the loaded children also fit.
                    if (_attributes.IsEmpty())
                    {
                        _attributes = Collections.CreateSSCollection<AnonymousStructureAttribute>(this, AttributesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Handle special case of built-in elements.
                        _attributes.All(x => x.FromSystemStructure).MustBeTrue();

                        ISSCollection<AnonymousStructureAttribute> builtInChildren = _attributes;
                        _attributes = Collections.CreateSSCollection<AnonymousStructureAttribute>(this, AttributesCollectionMetadata, capacity + builtInChildren.Count);
                        _attributes.AddAll(builtInChildren);
                    }
                    break;
                case CollectionIndex.Metadata:
                    if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                    _metadata.IsReadOnly.MustBeTrue();
                    }
                    else if (!collectionIndex.MayContainSystemObjects())
                        {
                        _metadata.IsReadOnly.MustBeTrue();
                    }

                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Handle special case of built-in elements.
                         _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                        ISSSequence<AbstractMetadata> builtInChildren = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + builtInChildren.Count);
                        _metadata.AddAll(builtInChildren);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        [DebuggerNonUserCode] public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Attributes:
                    return Attributes.IsEmpty();
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #endregion

        #region Attributes management
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the element isn't already inserted (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AnonymousStructureAttribute>.AddChild(AnonymousStructureAttribute child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // Replaces the shared empty placeholder with a real collection on first add,
                // before the child is inserted.
                Attributes = Collections.Initialize<AnonymousStructureAttribute>(Attributes, this, AttributesCollectionMetadata, null);
                Attributes.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the element exist (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AnonymousStructureAttribute>.RemoveChild(AnonymousStructureAttribute child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                Attributes.Remove(child).AndCheckResult();
            });

            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the child exists (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AnonymousStructureAttribute>.OnChildUpdate(AnonymousStructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        /// <remarks>
        /// This method is a helper to call from generic code. Users of the ModelFactory should use the correct direct parent (IParent{Kind})
        ///  instead of casting to IParent{AbstractMetadata}
        /// This method does not perform any validation, so it assumes that the child does belong to this object (it will fail).
        ///  Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] CollectionMetadata IParent<AnonymousStructureAttribute>.GetChildCollectionMetadata(AnonymousStructureAttribute child)
        {
            return AttributesCollectionMetadata;
        }
        /// <remarks>
        /// This method is a helper to call from generic code. Users of the ModelFactory should use the correct direct parent (IParent{Kind})
        ///  instead of casting to IParent{AbstractMetadata}
        /// This method does not perform any validation, so it assumes that the child does belong to this object (it will fail).
        ///  Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] ISSCollection<AnonymousStructureAttribute> IParent<AnonymousStructureAttribute>.GetChildCollection(AnonymousStructureAttribute child)
        {
            return Attributes;
        }

        #endregion
        #region Metadata management
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the element isn't already inserted (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the element exist (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the position the
            // child held.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                Metadata.RemoveAt(indexInParent);
            });

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }
        /// <remarks>
        /// This method does not perform any validation, so it assumes that the child exists (it will fail).
        /// Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }
        /// <remarks>
        /// This method is a helper to call from generic code. Users of the ModelFactory should use the correct direct parent (IParent{Kind})
        ///  instead of casting to IParent{AbstractMetadata}
        /// This method does not perform any validation, so it assumes that the child does belong to this object (it will fail).
        ///  Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        /// <remarks>
        /// This method is a helper to call from generic code. Users of the ModelFactory should use the correct direct parent (IParent{Kind})
        ///  instead of casting to IParent{AbstractMetadata}
        /// This method does not perform any validation, so it assumes that the child does belong to this object (it will fail).
        ///  Make sure it's verified before being called
        /// </remarks>
        [DebuggerNonUserCode] ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }
        #endregion
        /// <summary>
        /// Returns the collection metadata associated to the provided child model kind.
        /// </summary>
        /// <param name="kind"> An instance of a concrete Model Kind</param>
        /// <returns>Returns the collection metadata. In multilanguage elements this may depend on the language enabled on the eSpace</returns>
        [DebuggerNonUserCode] override public CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, AbstractAttributeKind<AnonymousStructureAttribute.Kind>.Instance)) { return AttributesCollectionMetadata; }
            if (kind is AbstractMetadataKind) { return MetadataCollectionMetadata; }
            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion Children

        ////////////////////////
        // CONSTRUCTORS / CREATION / FACTORIES
        ////////////////////////
        static AnonymousStructure() { _attributesGetter = (AnonymousStructure obj) => obj._attributes; _attributesSetter = (AnonymousStructure obj, ISSCollection<AnonymousStructureAttribute> val) => { obj._attributes = val; }; _metadataGetter = (AnonymousStructure obj) => obj._metadata; _metadataSetter = (AnonymousStructure obj, ISSSequence<AbstractMetadata> val) => { obj._metadata = val; }; AttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.Attributes, "Attributes", true, false, false, false, true, true, false, null, "All", false, typeof(AnonymousStructureAttribute.Kind), false, false, false, true, false, true, false, false, false, false); MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false); }
        public AnonymousStructure( ESpace parent) : this(parent as IParent<AnonymousStructure>) { }
        public AnonymousStructure(IParent<AnonymousStructure> parent) : base(parent.AsAbstractObject)
        {
            this.SerialNumber = NextSerialNumber++;
            this._attributes = Collections.EmptyCollection<AnonymousStructureAttribute>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            OnAfterInit();
        }
        private AnonymousStructure( BridaNia.ObjectKeys.ObjectKey key) : base(key /* must always add to differentiate from other constructors */)
        {
            this.SerialNumber = NextSerialNumber++;
            this._attributes = Collections.EmptyCollection<AnonymousStructureAttribute>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region Kind

        public sealed class Kind : AbstractRecordKind<Kind>
        {
            #region AbstractObjectKind members

            /// <summary>
            /// Unique string identifying the kind. This string should be fixed in each release.
            /// </summary>
            [DebuggerNonUserCode] public override string TagName { get { return "AnonymousStructure"; } }
            /// <summary>
            /// User friendly string that identifies the type of object, e.g: "Entity", "Web Block".
            /// </summary>
            [DebuggerNonUserCode] public override string DisplayName { get { return "Record"; } }
            /// <summary>
            /// All object kinds that were introduced and then deprecated will return True.
            /// This is used to determine whether a given object is compatible or not with the current version
            /// of Service Studio.
            /// This property also excludes the kind from being sent in the usage report in order to replace it with the
            /// IsAnonymousStructure property of the AbstractType kind.
            /// </summary>
            [DebuggerNonUserCode] public override bool ExcludeFromAutoDoc { get { return true; } }
            [DebuggerNonUserCode] protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new AnonymousStructure(key);
            }

            [DebuggerNonUserCode] override protected AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new AnonymousStructure(key);
            }

            // allow to be child of ESpace element
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Only an ESpace can be the parent.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<ESpace.Kind>.Instance);
            }

            public override bool IsShownInESpaceTree { get { return false; } }

            /// <seealso cref="AbstractObjectKind.DocName"/>
            [DebuggerNonUserCode] override public string DocName { get { return "RecordType"; } }

            /// <seealso cref="AbstractObjectKind.DocSummary"/>
            [DebuggerNonUserCode] override public bool DocSummary { get { return true; } }

            ///<seealso cref="AbstractObjectKind.SoftwareUnitClass"/>
            override public BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { [DebuggerNonUserCode] get { return BridaNia.Model.Implementation.SoftwareUnitClass.AnonymousStructureElement; } }

            #region Model Serialization

            /// <summary>
            /// Contains all properties that a model object has, including those that are inherited.
            /// Properties with a null getter or setter should not show up in the sequence.
            /// This is needed when importing properties, as it maps properties by getters.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Only UniqueId and IsDisabled are exposed as properties. The Name is derived
                    // and has no stored property.
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(UniqueIdPropertyDescriptor, UniqueIdPropertyMetadata);
                    yield return BridaNia.RuntimeCommon.Pair.Create<PropertyDescriptor, PropertyMetadata>(IsDisabledPropertyDescriptor, IsDisabledPropertyMetadata);
                }
            }

            /// <summary>
            /// Contains all properties that are defined only by this entity.
            /// </summary>
            public override IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>(); } }

            /// <summary>
            /// Contains the children (in the tree) of a model object.
            /// </summary>
            override public IEnumerable<CollectionMetadata> Children
            {
                [DebuggerNonUserCode]
                get
                {
                    yield return AnonymousStructure.AttributesCollectionMetadata;
                    yield return AnonymousStructure.MetadataCollectionMetadata;
                }
            }

            #endregion Model Serialization

            #endregion AbstractObjectKind members
        }

        #endregion



        #region Constructors and Serialization

        /// <summary>
        /// Called by the ModelFactory when creating a model object (via merge).
        /// Attention: This method is also used via reflection.
        /// </summary>

        //////////////////////////
        // BINARY DESERIALIZATION
        //////////////////////////     
        public AnonymousStructure(IUndoDeserializer reader) : base(reader) /* derived */
        {
            this.SerialNumber = NextSerialNumber++;
            this._attributes = Collections.EmptyCollection<AnonymousStructureAttribute>();
            this._metadata = Collections.EmptySequence<AbstractMetadata>();

            // SECTION: Deserialization of Correspondent Attributes of XML ElementType:Element
            ////////////////////////
            reader.Read(out _attributes);
            ////////////////////////
            // SECTION: Deserialization of Correspondent Attributes of XML ElementType:Element
            ////////////////////////
            reader.Read(out _metadata);
            // (XMLKind)AnonymousStructure

            if (_attributes == null)
            {
                _attributes = Collections.EmptyCollection<AnonymousStructureAttribute>();
            }
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        //////////////////////////
        // BINARY SERIALIZATION
        //////////////////////////
        override public void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(AttributesCollectionMetadata))
            {
                writer.Write(Attributes); // ClosedCollection
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                 writer.Write(Metadata); // ClosedCollection
            }
        }
    
        override protected void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Children
            if (loader.ShouldLoad(AttributesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Attributes);
            }

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }
      
        //////////////////////////
        // XML SAVING, EXPORTING AND MERGING
        //////////////////////////
        #pragma warning disable 108   // allow to hide inherited members
        override public void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, AttributesCollectionMetadata))
            {
                // Attributes are saved sorted by name, so the saved output does not depend on
                // insertion order.
                saver.SaveChildren(this, AttributesCollectionMetadata, Attributes.OrderBy(o => o.Name), Attributes.Count);
            }

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                 // Metadata is a sequence, and it is saved in its own order.
                 saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #pragma warning restore 108

        #endregion
        #pragma warning restore 1591

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new AnonymousStructureScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new AnonymousStructureScopeCache(this);
        }

        #region Properties Management

        #region (class) AnonymousStructureScopeCache

        private class AnonymousStructureScopeCache : AbstractRecordScopeCache
        {
            private AnonymousStructure Owner
            {
                get
                {
                    return (AnonymousStructure)owner;
                }
            }

            public AnonymousStructureScopeCache(AnonymousStructure owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        // XML Properties
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// Contains the properties specific to this kind
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                return specificProperties = specificProperties ?? new List<IPropertyDescriptor>()
                {
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, "Attributes")
                    , new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                };
            }
        }

        /// <summary>
        /// Contains the properties that are part of the inserted model (in the tree)
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // A lock on the type guards the one-time lazy build of the shared property lists.
                lock (typeof(AnonymousStructure))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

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

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Any metadata child whose kind has no model feature, or a feature other than
            // ElementsMetadata, is reported as a usage of ElementsMetadata.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion Properties Management
    }
}
