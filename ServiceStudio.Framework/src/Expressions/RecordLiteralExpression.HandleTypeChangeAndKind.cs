/*
 * Keeps a record literal's fields in step with its record type and supplies the model plumbing for
 * its single Fields child collection. When the expression type changes, HandleTypeChange either
 * stops early, deletes the literal, or reconciles the fields with the new record's attributes. In
 * that reconciliation, existing fields refresh their value types, missing attributes get new
 * fields, empty unused fields are removed, and the rest are reordered. InnerGetAtoms flattens the
 * literal into brace-delimited name:value atoms for LCS comparison. The Kind and conversion
 * classes describe the node to loading, merging and conversion, and the static constructor builds
 * the Fields metadata that saving, child lookup and visitor queries all share.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Merge.LCS;
using ServiceStudio.Model;
using static ServiceStudio.Model.EntityActions;
using static ServiceStudio.Model.GenericTypes;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using IExpression = BridaNia.Model.IExpression;
using CollectionMetadata = ServiceStudio.Model.CollectionMetadata;

namespace ServiceStudio.Expressions
{
    public sealed partial class RecordLiteralExpression : AbstractObjectExpression, IParent<RecordLiteralField>
    {
        protected override void HandleTypeChange()
        {
            if (ExpressionType == null)
            {
                // For performance reasons we do not need to handle this delete, since this literal will be deleted soon
                return;
            }

            if (ExpressionType is RecordGenericType)
            {
                // Do not handle type change in this case
                return;
            }

            AbstractRecord newAbstractRecordValue = ExpressionType as AbstractRecord;

            // A type that is neither a generic record nor an AbstractRecord cannot hold record
            // fields, so the whole literal is removed rather than reconciled.
            if (newAbstractRecordValue == null)
            {
                Delete();
                return;
            }

            // The calls run over a copied array, so enumeration does not walk the live Fields
            // sequence.
            Fields.ToArray().Apply(f => f.HandleRecordTypeChange());
            // The feature flag chooses between two paths. The flagged path builds the map with
            // SafeGetFieldsByAttribute and also deletes fields whose attributes are ignored. The
            // other path uses GetFieldsByAttribute, whose ToDictionary throws if two fields share
            // one attribute.
            var useSafeToDictionary = FeaturesProvider.Values.FixIdAttributeInEntityActions;
            var fieldsByAttribute = useSafeToDictionary ? SafeGetFieldsByAttribute() : GetFieldsByAttribute();
            var allAttributes = newAbstractRecordValue.GetAttributes();
            IEnumerable<AbstractAttribute> attributes;

            if (useSafeToDictionary)
            {
                // Both lists come from a single pass, so the included attributes keep the record's
                // own order, which later drives the field order.
                var (ignoredAttributes, includedAttributes) = FilterAttributes(allAttributes);
                UpdateFields(fieldsByAttribute, includedAttributes);
                DeleteIgnoredFields(fieldsByAttribute, ignoredAttributes);
                attributes = includedAttributes;
            }
            else
            {
                attributes = newAbstractRecordValue.GetAttributes().Where(a => !IgnoreAttribute(a)).ToArray();
                foreach (AbstractAttribute attr in attributes)
                {
                    if (fieldsByAttribute.TryGetValue(attr, out RecordLiteralField recordField))
                    {
                        recordField.Value?.UpdateExpressionType(false);
                    }
                    else
                    {
                        // Adding the new field to the map is required, because the ordering step
                        // below looks up every included attribute in it and would throw on a
                        // missing key.
                        recordField = new RecordLiteralField(this) { Attribute = attr };
                        fieldsByAttribute.Add(attr, recordField);
                    }
                }
            }

            // Delete all unused ones that are empty
            Fields.Where(f => f.IsUnused && f.Value == null).ToArray().Apply(f => f.Delete());

            // Sort unused fields by name
            var unusedFields = Fields.Where(f => f.IsUnused).OrderBy(f => f.PreviousAttributeValue.PreviousName);

            // Concat the known attributes with the unused ones which were sorted
            IEnumerable<RecordLiteralField> orderedFields = attributes.Select(attr => fieldsByAttribute[attr]).Concat(unusedFields);
            // The bound fields come first in attribute order, followed by unused fields sorted by
            // previous name. For example, attributes A, B, C with unused fields previously named
            // "Zeta" and "Alpha" give A, B, C, Alpha, Zeta. unusedFields is lazy and is evaluated
            // here, after the empty unused fields were deleted.
            Fields.SetOrderTo(orderedFields);
        }

        /// <summary>
        /// Fields with a null Attribute, which are unused fields, are left out, so only bound
        /// fields are keyed.
        /// </summary>
        private Dictionary<AbstractAttribute, RecordLiteralField> GetFieldsByAttribute()
        {
            return Fields.Where(f => f.Attribute != null).ToDictionary(f => f.Attribute, f => f);
        }

        /// <summary>
        /// Each attribute lands in exactly one result. Ignored ones go into a set for lookup, and
        /// included ones go into a list that preserves input order.
        /// </summary>
        private (HashSet<AbstractAttribute> ignoredAttributes, List<AbstractAttribute> includedAttributes) FilterAttributes(IEnumerable<AbstractAttribute> attributes)
        {
            HashSet<AbstractAttribute> ignoredAttributes = new HashSet<AbstractAttribute>();
            List<AbstractAttribute> includedAttributes = new List<AbstractAttribute>();
            foreach (AbstractAttribute attr in attributes)
            {
                if (IgnoreAttribute(attr))
                {
                    ignoredAttributes.Add(attr);
                }
                else
                {
                    includedAttributes.Add(attr);
                }
            }

            return (ignoredAttributes, includedAttributes);
        }

        /// <summary>
        /// The caller's dictionary is mutated in place. Afterwards it holds a field for every
        /// included attribute, which the final reordering in HandleTypeChange depends on.
        /// </summary>
        private void UpdateFields(Dictionary<AbstractAttribute, RecordLiteralField> fieldsByAttribute, IEnumerable<AbstractAttribute> includedAttributes)
        {
            foreach (AbstractAttribute attr in includedAttributes)
            {
                if (fieldsByAttribute.TryGetValue(attr, out var recordField))
                {
                    recordField.Value?.UpdateExpressionType(false);
                }
                else
                {
                    recordField = CreateRecordLiteralField(this, attr);
                    fieldsByAttribute.Add(attr, recordField);
                }
            }
        }

        /// <summary>
        /// Produces "{", then for each field its name, ":" and the value's atoms, with "," between
        /// fields, then "}". For example, a field Name with a value and an unused field once named
        /// Age with no value yield {, Name, :, value atoms, ",", Age, :, }.
        /// </summary>
        protected override IEnumerable<LCSAtom> InnerGetAtoms(LCSStringMinimumDetailLevel detailLevel)
        {
            yield return new LCSAtom("{", '{');

            for (int i = 0; i < Fields.Count; i++)
            {
                if (i != 0)
                {
                    yield return new LCSAtom(",", ',');
                }

                var field = Fields[i];

                if (field.Attribute == null)
                {
                    // Unused fields have no attribute, so the stored previous name serves as both
                    // the text and the atom's second argument.
                    yield return new LCSAtom(field.PreviousAttributeValue.PreviousName, field.PreviousAttributeValue.PreviousName);
                }
                else
                {
                    yield return new LCSAtom(field.Attribute.DisplayName, field.Attribute);
                }

                yield return new LCSAtom(":", ':');

                // A field without a value contributes only its name and colon.
                if (field.Value != null)
                {
                    foreach (var atom in field.Value.GetAtoms(detailLevel))
                    {
                        yield return atom;
                    }
                }
            }

            yield return new LCSAtom("}", '}');
        }

        // Kind initializer

        public sealed partial class Kind : AbstractObjectExpressionKind<RecordLiteralExpression.Kind>
        {
            public override string TagName
            {
                get { return "RecordLiteralExpression"; }
            }

            public override string DisplayName
            {
                get { return "Record"; }
            }

            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Loading and merging both create a bare instance from the key alone.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RecordLiteralExpression(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RecordLiteralExpression(key);
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.RecordLiteralExpression; }
            }

            /// <summary>
            /// Fields is the only child collection this kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return FieldsCollectionMetadata;
                }
            }
        }


        public sealed partial class FromRecordLiteralExpressionToReferenceExpressionConversion : FromReferenceableElementToReferenceElementConversion<FromRecordLiteralExpressionToReferenceExpressionConversion>
        {
            /// <summary>
            /// Declares the conversion from this literal kind to the reference expression kind
            /// through the shared singleton kind instances.
            /// </summary>
            public override AbstractObjectKind SourceKind
            {
                get { return AbstractObjectExpressionKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractExpressionKind<ReferenceExpression.Kind>.Instance; }
            }
        }


        // Fields

        private ISSSequence<RecordLiteralField> _fields = Collections.EmptySequence<RecordLiteralField>();
        /// <summary>
        /// Assigned once in the static constructor and shared by every instance.
        /// </summary>
        internal static readonly CollectionMetadata FieldsCollectionMetadata;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;



        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        /// <summary>
        /// For the three listed interface types, this yields the Fields metadata and stops. Any
        /// other type yields nothing and only runs the check. As an iterator, that check happens
        /// only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// The answers match the non-direct variant because fields are direct children of this
        /// literal.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return FieldsCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Fields accepts only the RecordLiteralField kind, compared by reference to its singleton
        /// instance, and then only if that kind allows this parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Fields: return ReferenceEquals(childKind, AbstractObjectKind<RecordLiteralField.Kind>.Instance) && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the backing sequence directly for Fields, whatever skipUnloadedObjects says.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Fields: return _fields;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Fields: return Fields.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// A change inside a field is first reported as an update of the Fields collection and then
        /// passed to OnAfterChildUpdated.
        /// </summary>
        void IParent<RecordLiteralField>.OnChildUpdate(RecordLiteralField child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(FieldsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<RecordLiteralField>.GetChildCollectionMetadata(RecordLiteralField child)
        {
            return FieldsCollectionMetadata;
        }

        ISSCollection<RecordLiteralField> IParent<RecordLiteralField>.GetChildCollection(RecordLiteralField child)
        {
            return Fields;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, AbstractObjectKind<RecordLiteralField.Kind>.Instance)) return FieldsCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        // Getters and Setters for Fields

        static RecordLiteralExpression()
        {
            // These delegates give typed read and write access to the _fields backing sequence.
            _fieldsGetter = obj => obj._fields;
            _fieldsSetter = (obj, val) => obj._fields = val;

            // Built in the static constructor so the metadata exists before any instance or kind
            // refers to it. It ties CollectionIndex.Fields to RecordLiteralField.Kind.
            FieldsCollectionMetadata = new CollectionMetadata(CollectionIndex.Fields, null, false, false, true, false, false, false, false, null, "All", false, typeof(RecordLiteralField.Kind), false, false, false, false, true, false, false, false, false, false);
        }

        /// <summary>
        /// Base children are written first, then the fields, and the fields only when the saver
        /// accepts this collection. Fields.Count is passed along with the sequence.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, FieldsCollectionMetadata))
                saver.SaveChildren<RecordLiteralField>(this, FieldsCollectionMetadata, Fields, Fields.Count);
        }

        private partial class RecordLiteralExpressionScopeCache : AbstractObjectExpressionScopeCache
        {
            /// <summary>
            /// Casts the base owner back to the literal type.
            /// </summary>
            private RecordLiteralExpression Owner
            { get { return (RecordLiteralExpression)owner; } }

            public RecordLiteralExpressionScopeCache(RecordLiteralExpression owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond those of the base cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries(); 
            }
        }


        private partial class RecordLiteralExpressionScopeEntry : AbstractObjectExpressionScopeEntry
        {
            /// <summary>
            /// Casts the base owner object back to the literal type.
            /// </summary>
            private RecordLiteralExpression Owner
            { get { return (RecordLiteralExpression)OwnerObject; } }

            public RecordLiteralExpressionScopeEntry(ScopeEntry parent, AbstractObject context, RecordLiteralExpression owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}
