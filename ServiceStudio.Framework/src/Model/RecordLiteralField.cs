using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.API.V1;
using IRecordLiteralField = BridaNia.Model.IRecordLiteralField;
using IExpression = BridaNia.Model.IExpression;
using IMetadata = BridaNia.Model.IMetadata;
using ITextResource = BridaNia.Model.ITextResource;
using IAttributeSignature = BridaNia.Model.Types.IAttributeSignature;
namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a Record Field.
    /// </summary>
    public sealed partial class RecordLiteralField : AbstractObject, IRecordLiteralField, IIntermediateObject, IReferer
    {
        #region IRecordLiteralField explicit interface
        /// <summary>
        /// Writes through the same setter as the Attribute property, so undo, referer tracking and
        /// clearing of the previous name all still apply. TryCast converts the API attribute to the
        /// model type.
        /// </summary>
        IAttributeSignature IRecordLiteralField.Attribute
        {
            get { return Attribute; }
            set { Attribute = this.TryCast<AbstractAttribute>(value, "Attribute"); }
        }
        /// <summary>
        /// List the text resource ids.
        /// </summary>
        IEnumerable<string> IRecordLiteralField.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }
        IExpression IRecordLiteralField.Value
        {
            get
            {
                return Value;
            }
        }
        void IRecordLiteralField.SetValue(string value)
        {
            SetValue(value);
        }
        BridaNia.Model.ISequence<IMetadata> IRecordLiteralField.Metadata
        {
            get
            {
                return new ServiceStudio.Model.API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(()=>Metadata, c=>c);
            }
        }
        IEnumerable<ITextResource> IRecordLiteralField.TextResources
        {
            get
            {
                // Returns an empty sequence instead of null when the field has no text resources,
                // so callers can enumerate without checking.
                IEnumerable<ITextResource> textResources = this.TextResources?.Resources;
                return textResources ?? Enumerable.Empty<ITextResource>();
            }
        }
        T IRecordLiteralField.CreateMetadata<T>(string name, string managedBy)
        {
            return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
        }
        void IRecordLiteralField.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void IRecordLiteralField.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        #endregion

        #region IModelObject implementation
        /// <summary>Represents the AbstractObjectKind for objects of this class</summary>
        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get
            {
                return Kind.Instance;
            }
        }
        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get
            {
                return Kind.Instance;
            }
        }
        /// <summary>
        /// Represents the kind for the <see cref="RecordLiteralField" /> class
        /// </summary>
        public sealed class Kind : AbstractObjectKind<RecordLiteralField.Kind>, IIntermediateObjectKind
        {
            #region IIntermediateObjectKind implementation
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null;
            }
            bool IIntermediateObjectKind.GroupIsPartOfName
            {
                get
                {
                    return false;
                }
            }
            #endregion
            /// <summary>
            /// The tag name of the object of this kind
            /// </summary>
            public override string TagName
            {
                get
                {
                    return "RecordLiteralField";
                }
            }
            /// <summary>
            /// The display name for the kind
            /// </summary>
            public override string DisplayName
            {
                get
                {
                    return "Attribute";
                }
            }
            /// <summary>
            /// If true, instances of this type will not be listed in the AutoDoc
            /// </summary>
            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// Creates an object of this kind while loading
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RecordLiteralField(key);
            }
            /// <summary>
            /// Creates a temporary object of this kind during a merge
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new RecordLiteralField(key);
            }
            /// <summary>
            /// Verifies that a given parent kind is compatible with this type of object
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // A field can only live directly under a record literal expression, because Parent
                // casts to that type unconditionally.
                return BaseIsAllowedInKind(parentKind) && (parentKind == RecordLiteralExpression.Kind.Instance);
            }
            /// <summary>
            /// Indicates the software unit that belongs to this kind.
            /// </summary>
            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.EntityAttribute;
                }
            }
            /// <summary>
            /// Pairs of PropertyDescriptors and PropertiesMetadatas indicating which properties belong to this object kind.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // The order here sets the order of the properties, with Attribute first and
                    // Value second. PreviousAttributeValue is not listed, because it is kept as
                    // the shadow of Attribute through its descriptor.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttributePropertyDescriptor, AttributePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                }
            }
            /// <summary>
            /// Tuple of propertyname, isDefault and migration expression that indicate which properties were migrated to this object kind from previous versions.
            /// Note that properties that already existed in previous versions are not contained in this list.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }
            /// <summary>
            /// Pairs of CollectionMetadatas indicating which child collections belong to this object kind.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }
        #endregion

        #region Property RecordLiteralField.Attribute

        /// <summary>
        /// Represents the PropertyMetadata for the property Attribute
        /// </summary>
        public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata(
            "Attribute",
            "Attribute",
            false,
            String.Empty,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null
            );

        /// <summary>
        /// Represents the PropertyDescriptor for the property Attribute
        /// </summary>
        public static readonly RecordLiteralFieldAttributePropertyDescriptor AttributePropertyDescriptor = new RecordLiteralFieldAttributePropertyDescriptor(
            new PropertyDescriptorInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference,
                "Attribute",
                "Attribute",
                null,
                null,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                new Func<IObject, object>((IObject obj) => {
                    return null;}),
                default(BridaNia.MetaModel.ModelFeatures.ModelFeature)
            ),
            new Func<RecordLiteralField, PropertyMetadata>((o => AttributePropertyMetadata)),
            (RecordLiteralField obj) => obj.Attribute, (RecordLiteralField obj, AbstractAttribute val) => { obj.Attribute = val; },
            (RecordLiteralField obj) => obj.PreviousAttributeValue, (RecordLiteralField obj, PreviousValue val) => { obj.PreviousAttributeValue = val; }
        );

        #endregion

        #region Property RecordLiteralField.PreviousAttributeValue

        /// <summary>
        /// Represents the PropertyMetadata for the property PreviousAttributeValue
        /// </summary>
        public static readonly PropertyMetadata PreviousAttributeValuePropertyMetadata = new PropertyMetadata(
            "PreviousAttributeValue",
            "",
            false,
            String.Empty,
            true,
            false,
            false,
            false,
            true,
            false,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            true,
            null
            );

        /// <summary>
        /// Represents the PropertyDescriptor for the property PreviousAttributeValue
        /// </summary>
        public static readonly PropertyDescriptor PreviousAttributeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<RecordLiteralField>(
            new PropertyDescriptorInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue,
                "PreviousAttributeValue",
                "PreviousAttributeValue",
                null,
                null,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                new Func<IObject, object>((IObject obj) => {
                    return null;}),
                default(BridaNia.MetaModel.ModelFeatures.ModelFeature)
            ),
            new Func<RecordLiteralField, PropertyMetadata>((o => PreviousAttributeValuePropertyMetadata)),
            (RecordLiteralField obj) => obj.PreviousAttributeValue, AttributePropertyDescriptor);

        #endregion

        #region Property RecordLiteralField.Value

        /// <summary>
        /// Represents the PropertyMetadata for the property Value
        /// </summary>
        public static readonly PropertyMetadata ValuePropertyMetadata = new PropertyMetadata(
            "Value",
            "Value",
            false,
            String.Empty,
            true,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            false,
            null
            );

        /// <summary>
        /// Represents the PropertyDescriptor for the property Value
        /// </summary>
        public static readonly ExpressionPropertyDescriptor<RecordLiteralField> ValuePropertyDescriptor = new ExpressionPropertyDescriptor<RecordLiteralField>(
            new PropertyDescriptorInfo(
                BridaNia.MetaModel.Enumerations.PropertyType.ExpressionReference,
                "Value",
                "Value",
                null,
                null,
                false,
                false,
                false,
                true,
                true,
                true,
                false,
                new Func<IObject, object>((IObject obj) => {
                    return null;}),
                default(BridaNia.MetaModel.ModelFeatures.ModelFeature)
            ),
            new Func<RecordLiteralField, PropertyMetadata>((o => ValuePropertyMetadata)),
            (RecordLiteralField obj) => obj.Value, null, null, BridaNia.Model.Implementation.CollectionIndex.Value, ValuePropertyMetadata, false);

        #endregion
        /// <summary>
        /// Gets the name used for find usage.
        /// </summary>
        public string AttributeName
        {
            get
            {
                // Falls back to the remembered name while the reference is broken. When both the
                // attribute and PreviousAttributeValue are null, this dereferences null.
                return Attribute?.Name ?? PreviousAttributeValue.PreviousName;
            }
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Example output: "Name: \"abc\"". When Value is null, the null-conditional yields
            // null, and concatenation treats that as empty, so the text ends in ": ".
            return AttributeName + ": " + Value?.GetText();
        }

        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return IsUserVisible;
        }

        internal void HandleRecordTypeChange()
        {
            // Rebinds this field after the parent expression's type changes. A stored previous
            // name takes priority over the live attribute, because an unbound field has no
            // attribute to read a name from. A live attribute is only re-resolved when it no
            // longer belongs to the new type. Without a name to use, nothing is changed.
            string attrName = null;
            if(PreviousAttributeValue != null)
            {
               attrName = PreviousAttributeValue.PreviousName;
            }
            else if (Attribute != null && Attribute.GetParent() != Parent.ExpressionType)
            {
                attrName = Attribute.Name;
            }

            if (attrName != null)
            {
                // Looks for a same-named attribute in the parent's new record type, ignoring case,
                // so "Name" still binds to "name". When no match exists, the reason
                // ReferenceReplaced makes SetAttribute keep the old name as
                // PreviousAttributeValue, so the field stays visible as unbound rather than
                // silently losing its name.
                var result = (Parent.ExpressionType as AbstractRecord)?.GetAttributes().FirstOrDefault(a => StringUtils.EqualsIgnoreCase(a.Name, attrName));
                if (result != null)
                    Attribute = result;
                else
                    SetAttribute(null, SetReason.ReferenceReplaced);
            }
        }

        /// <inheritdoc/>
        public override bool IsValidValueForPropertyRebind(PropertyDescriptor prop, IReferedByName value)
        {
            if (prop == AttributePropertyDescriptor)
            {
                // An attribute can only be rebound if its parent is the parent expression's record
                // type. This stops a rename in an unrelated structure from capturing this field.
                return ((IModelObject)value).GetParent() == Parent.ExpressionType;
            }
            return base.IsValidValueForPropertyRebind(prop, value);
        }

        /// <summary>
        /// Returns true if the Attribute referenced by this field was deleted or if the reference to the Attribute is empty.
        /// </summary>
        public bool IsUnused
        {
            get
            {
                return Attribute == null;
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // then we delete the fields that have no values and no attribute reference
            if (IsUnused && Value == null)
            {
                Delete();
            }
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            // An unbound field reports only the "unused field" message. The base checks, such as
            // the mandatory-expression check, are skipped because they depend on an attribute.
            if (IsUnused)
            {
                // Quotes the value's text in the message, as in " 'x + 1'". This assumes Value is
                // set, which RefreshState arranges by deleting unbound fields whose value is null.
                string extraInformation = " '" + Value.GetText() + "'";
                RecordLiteralExpression recordExpression = Value as RecordLiteralExpression;
                if (recordExpression != null)
                {
                    // No extra information when none of the sub-fields is in use with an expression
                    if (recordExpression.Fields.All(f => f.IsUnused || f.Value == null))
                    {
                        extraInformation = "";
                    }
                }

                // The name used in the reference is passed along so the message can show the name
                // the field used to point to.
                addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.UnusedRecordLiteralField, extraInformation, PreviousAttributeValue.PreviousNameUsedInReference));
            }
            else
            {
                base.InnerVerify(addMessage);
            }
        }

        internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
        {
            if (prop == ValuePropertyDescriptor)
            {
                return IsVisibleInProperties;
            }
            return base.PropertyIsVisibleInProperties(prop);
        }

        /// <summary>
        /// false if this record field is a field of a singleton anonymous structure.
        /// </summary>
        public bool IsVisibleInProperties
        {
            get
            {
                AnonymousStructureAttribute anonStructAttribute = Attribute as AnonymousStructureAttribute;
                // Fields bound to the attribute of a singleton anonymous structure are hidden from
                // the properties panel. This is because the record stands for that single
                // attribute.
                return !(anonStructAttribute != null && anonStructAttribute.Parent.RecordForWhichThisIsTheSingletonAnonymousStructure != null);
            }
        }
        /// <inheritdoc/>
        public override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            if (exprProperty.AsPropertyDescriptor == ValuePropertyDescriptor)
            {
                // Only a bound attribute that is marked mandatory produces the required-expression
                // message. Unbound fields are covered by InnerVerify instead.
                if (Attribute != null && Attribute.IsMandatory)
                {
                    addMessage(new VerifyMessage(this, ValuePropertyDescriptor, VerifyMessageId.RecordLiteralFieldRequiredExpression, Attribute.DisplayName));
                }
            }
            else
            {
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
        }

        internal bool ContainsReferenceToObject(AbstractObject obj)
        {
            // Checks both the attribute link and anything referenced inside the value expression.
            // A null Value counts as "no reference".
            return Attribute == obj || (Value?.ContainsReferenceToObject(obj) ?? false);
        }

        protected override MergeId InnerGetMergeId()
        {
            // Bound fields take the attribute's merge id, so the same field on both sides of a
            // merge matches by attribute.
            if (Attribute != null)
            {
                return Attribute.GetMergeId();
            }
            /* When an attribute is removed from a structure, a new merge is triggered. If we have two fields with empty
            references in the same expression, we will not be able to match them with GetMergeId(), hence the need for an
            exception here. */
            return new MergeId(this, PreviousAttributeValue.PreviousName);
        }
    }
}
