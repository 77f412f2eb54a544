namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Verify;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.RuntimeCommon;
    using BridaNia.MetaModel.Enumerations;
    using ModelEnumerations = BridaNia.Model.Enumerations;
    using ImplementationEnumerations = BridaNia.Model.Implementation.Enumerations;
    using BridaNia.MetaModel.ModelFeatures;

    public sealed partial class EntityAttribute: IAttribute, BridaNia.Model.Types.IAttribute, BridaNia.Model.Data.IEntityAttribute {
        /// <summary>
        /// Local part of the object key that IsTenantIdAttribute compares against; an attribute
        /// with a local key carrying this part is skipped by CreateOrDeleteAutoIndices.
        /// </summary>
        private const uint TenantIdLocalKey = 363;

        /// <summary>
        /// Set only in OnAfterLoad, so it stays false for attributes created during the session;
        /// ShowWarningOnRename reads it.
        /// </summary>
        private bool wasLoaded;

        #region IAttribute Implementation

        /// <summary>
        /// The stored Length is read through AsIntegerLiteral; the setter stores the decimal text
        /// of the value, so 50 becomes "50", and null stays null.
        /// </summary>
        int? BridaNia.Model.Types.IAttribute.Length {
            get { return ModelExtensions.AsIntegerLiteral(Length); }
            set { SetLength(value?.ToString()); }
        }

        int? BridaNia.Model.Types.IAttribute.Decimals {
            get { return ModelExtensions.AsIntegerLiteral(Decimals); }
            set { SetDecimals(value?.ToString()); }
        }

        /// <summary>
        /// TryCast is given "DataType" as the property name; IEntityAttribute.DataType below uses
        /// the same setter, but its getter casts Type directly to IBasicType.
        /// </summary>
        BridaNia.Model.Types.ITypeSignature BridaNia.Model.Types.IAttribute.DataType {
            get { return Type; }
            set { Type = API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType"); }
        }

        BridaNia.Model.IExpression BridaNia.Model.Types.IAttribute.DefaultValue {
            get { return DefaultValue; }
        }

        void BridaNia.Model.Types.IAttribute.SetDefaultValue(string value) {
            SetDefaultValue(value);
        }

        string BridaNia.Model.Types.IAttribute.Description {
            get { return Description; }
            set { Description = value; }
        }

        bool BridaNia.Model.Types.IAttribute.IsMandatory {
            get { return IsMandatory; }
            set { IsMandatory = value; }
        }

        string BridaNia.Model.Types.IAttribute.Name {
            get { return Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// Each read builds a new wrapper around a function that returns Metadata, with an identity
        /// element conversion.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IAttribute.Metadata {
            get {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        /// <summary>
        /// ModelFactory.Create receives this attribute, null, the name and managedBy as its only
        /// extra argument.
        /// </summary>
        T BridaNia.Model.Types.IAttribute.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        BridaNia.Model.Types.IBasicType BridaNia.Model.Data.IEntityAttribute.DataType {
            get { return (BridaNia.Model.Types.IBasicType)Type; }
            set { Type = API.V1.ModelExtensions.TryCast<AbstractDatabaseType>(this, value, "DataType"); }
        }

        /// <summary>
        /// These casts keep the underlying number, so the public and implementation enums must
        /// number their members alike; the same holds for IsAutoNumber.
        /// </summary>
        ModelEnumerations.DeleteRule BridaNia.Model.Data.IEntityAttribute.DeleteRule {
            get { return (BridaNia.Model.Enumerations.DeleteRule)DeleteRule; }
            set { DeleteRule = (BridaNia.Model.Implementation.Enumerations.DeleteRule)value; }
        }

        ModelEnumerations.AutoNumber BridaNia.Model.Data.IEntityAttribute.IsAutoNumber {
            get { return (BridaNia.Model.Enumerations.AutoNumber)IsAutoNumber; }
            set { IsAutoNumber = (BridaNia.Model.Implementation.Enumerations.AutoNumber)value; }
        }

        string BridaNia.Model.Data.IEntityAttribute.Label {
            get { return Label; }
            set { Label = value; }
        }

        /// <summary>
        /// OriginalName is stored in DatabaseName.
        /// </summary>
        string BridaNia.Model.Data.IEntityAttribute.OriginalName {
            get { return DatabaseName; }
            set { DatabaseName = value; }
        }

        string BridaNia.Model.Data.IEntityAttribute.OriginalType {
            get { return OriginalType; }
            set { OriginalType = value; }
        }

        IEnumerable<string> BridaNia.Model.Data.IEntityAttribute.TextResourcesIds {
            get { return GetTextResourcesIds(); }
        }

        /// <summary>
        /// A missing TextResources yields an empty sequence, never null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IEntityAttribute.TextResources {
            get {
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        /// <summary>
        /// The public culture enum is turned into a CultureInfo before delegating.
        /// </summary>
        void BridaNia.Model.Data.IEntityAttribute.CreateOrUpdateTranslation(ModelEnumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(ModelEnumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void BridaNia.Model.Data.IEntityAttribute.SetTranslationBehavior(string id, ModelEnumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion IAttribute Implementation

        #region Verify

        /// <summary>
        /// Base checks run first; referredEntity is the entity that owns the identifier type this
        /// attribute points to.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            if (Type is EntityIdentifierType identifierType) {
                var referredEntity = identifierType.Parent;
                if (Parent.IsStaticEntity && !referredEntity.IsStaticEntity) {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_StaticAttrType, new[] { Name, referredEntity.Name }));
                }
                // A reference to a synthetic entity must use the Ignore delete rule; "process
                // entity" is passed as the last message argument.
                if (referredEntity.AbstractEntityKind.IsSyntheticEntityKind && DeleteRule != ImplementationEnumerations.DeleteRule.Ignore) {
                    addMessage(new VerifyMessage(this, DeleteRulePropertyDescriptor, VerifyMessageId.InvalidAttribute_BadReferenceToSyntheticEntity, new[] { Parent.Name, Name, referredEntity.Name, "process entity" }));
                }
                // A non-client entity may not hold an identifier of a client entity.
                if (!Parent.IsClientEntity && referredEntity.IsClientEntity) {
                    addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidAttribute_DatabaseUsingLocalStorageIdentifier, new[] { referredEntity.Name }));
                }
                // A self-reference only rejects the Delete rule; the remaining checks run only for
                // references to other entities with a rule other than Ignore.
                if (referredEntity == Parent) {
                    if (DeleteRule == ImplementationEnumerations.DeleteRule.Delete) {
                        addMessage(new VerifyMessage(this, DeleteRulePropertyDescriptor, VerifyMessageId.InvalidAttribute_BadDeleteRule, new[] { Name }));
                    }
                } else if (DeleteRule != ImplementationEnumerations.DeleteRule.Ignore) {
                    var referenceEntity = referredEntity as ReferenceEntity;
                    if (referenceEntity != null) {
                        // Extension references always fail here; hidden reference entities fail
                        // unless their parent is a service center reference.
                        if (referenceEntity.Parent.ReferenceKind == BridaNia.MetaModel.Enumerations.ReferenceKind.Extension) {
                            addMessage(new VerifyMessage(this, DeleteRulePropertyDescriptor, VerifyMessageId.InvalidAttribute_BadExternalRule, new[] { GetNameUsedInReference(null), referenceEntity.Name }));
                        } else if (referenceEntity.Hidden && !referenceEntity.Parent.IsServiceCenterReference) {
                            addMessage(new VerifyMessage(this, DeleteRulePropertyDescriptor, VerifyMessageId.InvalidAttribute_BadExternalEntIDRule, new[] { GetNameUsedInReference(null), referenceEntity.Name }));
                        }
                    }
                    // Hidden reference entities skip this check; otherwise some index of the
                    // parent must contain this attribute, except in a service center eSpace.
                    if (referenceEntity == null || !referenceEntity.Hidden) {
                        if (!OwnerESpace.IsServiceCenter && !Parent.EntityIndices.Any(index => index.IndexAttributes.Any(indexAttr => indexAttr.Attribute == this))) {
                            addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidAttribute_EntRefWithoutIdx, new[] { GetNameUsedInReference(null) }));
                        }
                    }
                }
            }
            // Client entity checks: the name ROWID in any letter case is rejected, and a
            // non-identifier attribute of a non-public entity is reported unused when no
            // non-disabled referer uses it.
            if (Parent.IsClientEntity) {
                if (Name.EqualsIgnoreCase("ROWID")) {
                    addMessage(new VerifyMessage(this, NamePropertyDescriptor, VerifyMessageId.InvalidAttribute_NameReservedInLocalStorage, new[] { Name }));
                }
                if (!IsIdentifierAttribute && !VerifyUtils.IsPublic(GetParent()) && !ModelExtensions.ReferersNotDisabled(this).Any(referer => ModelExtensions.IsBeingUsed(this, referer, this))) {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, new[] { AbstractObjectKind.DisplayName, DisplayName, GetParent().AbstractObjectKind.DisplayName, GetParent().DisplayName }));
                }
            }
        }

        #endregion Verify

        #region Refresh

        /// <summary>
        /// Returns false only when the referer is an index entry or a sample record value and the
        /// new parent is not this attribute's own entity; a new parent that is not an
        /// AbstractReferenceableEntity counts as another entity.
        /// </summary>
        internal override bool ShouldMoveReference(IReferer referer, IImportTarget newParent) {
            bool isIndexOrSampleReferer = referer is SampleRecordAttributeValue || referer is EntityIndexAttribute;
            bool isMovingToAnotherEntity = !(newParent is AbstractReferenceableEntity newEntity) || newEntity != Parent;
            return !(isIndexOrSampleReferer && isMovingToAnotherEntity);
        }

        /// <summary>
        /// The identifier type is the first EntityIdentifierType child of the parent; First throws
        /// if there is none.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (IsIdentifierAttribute && wasSet(TypePropertyMetadata)) {
                var identifierType = ModelExtensions.GetDirectChildrenOfType<EntityIdentifierType>(Parent).First();
                var expressionsToRebind = new HashSet<ParsedExpression>();
                foreach (AbstractObject referer in identifierType.Referers) {
                    referer.InvalidateSelfVerifyCache();
                    // An input parameter is not rebound itself; instead the verify caches of its
                    // own referers are cleared.
                    if (referer is IInputParameter) {
                        foreach (AbstractObject parameterReferer in referer.Referers) {
                            parameterReferer.InvalidateSelfVerifyCache();
                        }
                        continue;
                    }
                    // Expressions go into a set, so one reached twice is rebound once, and
                    // rebinding starts only after every referer has been visited.
                    if (referer is ParsedExpression expression) {
                        expressionsToRebind.Add(expression);
                    }
                }
                foreach (var expression in expressionsToRebind) {
                    expression.Rebind(null);
                }
            }
            if (wasSet(DeleteRulePropertyMetadata)) {
                // Auto indices follow a delete rule change only for a direct edit (default reason)
                // or for the root object of an import, marked by the "IsRootOfImport" data.
                if (reason == default(RefreshReason) || (reason == RefreshReason.ImportedObject && additionalDataGetter("IsRootOfImport") != null)) {
                    CreateOrDeleteAutoIndices(Type as EntityIdentifierType);
                }
            }
            if (wasSet(NamePropertyMetadata) && reason == default(RefreshReason)) {
                foreach (var index in Parent.EntityIndices.Where(idx => idx.AutoGenerated && idx.IndexAttributes.Select(ia => ia.Attribute).FirstIfSingleOrDefault() == this)) {
                    index.SetName("AutoIndex_" + Name);
                }
            }
        }

        private void CreateOrDeleteAutoIndices(EntityIdentifierType identifierType) {
            if (IsTenantIdAttribute) {
                return;
            }
            if (identifierType != null && DeleteRule != ImplementationEnumerations.DeleteRule.Ignore) {
                if (!Parent.EntityIndices.Any(index => index.IndexAttributes.Any(indexAttribute => indexAttribute.Attribute == this))) {
                    new EntityIndexAttribute(new EntityIndex((AbstractReferenceableEntity)Parent, "AutoIndex_" + Name) { AutoGenerated = true }, this);
                }
            } else if (Type != null) {
                // ToArray gives the loops snapshots to walk while entries are deleted.
                foreach (var index in Parent.EntityIndices.Where(idx => idx.AutoGenerated).ToArray()) {
                    foreach (var indexAttribute in index.IndexAttributes.ToArray()) {
                        if (indexAttribute.Attribute == this) {
                            indexAttribute.Delete();
                        }
                    }
                }
            }
        }

        protected override void OnTypeChanged(RefreshReason reason) {
            base.OnTypeChanged(reason);
            // Type changes for any other reason leave indices untouched here.
            if (reason == default(RefreshReason)) {
                CreateOrDeleteAutoIndices(Type as EntityIdentifierType);
            }
        }

        internal override void OnAfterRefererAdded(IReferer referer) {
            base.OnAfterRefererAdded(referer);
            // The unused-element check in InnerVerify depends on referers, so cached results are
            // cleared when referers change; the same applies on removal.
            InvalidateSelfVerifyCache();
        }

        internal override void OnAfterRefererRemoved(IReferer referer) {
            base.OnAfterRefererRemoved(referer);
            InvalidateSelfVerifyCache();
        }

        #endregion Refresh

        public override bool IsTenantIdAttribute {
            get { return Key.IsLocal && Key.LocalPart == (BridaNia.ObjectKeys.LocalKeyValue)TenantIdLocalKey; }
        }

        public bool IsSynthetic {
            get { return GetParent() is SyntheticEntity; }
        }

        public override bool IgnoreCanMoveCheck {
            get { return base.IgnoreCanMoveCheck || IsSynthetic; }
        }

        /// <summary>
        /// Synthetic attributes get None; attributes of static entities count as eSpace units; all
        /// others use their kind's class.
        /// </summary>
        public override SoftwareUnitClass SoftwareUnitClass {
            get {
                if (IsSynthetic) {
                    return SoftwareUnitClass.None;
                }
                if (Parent.IsStaticEntity) {
                    return SoftwareUnitClass.ESpace;
                } else {
                    return AbstractObjectKind.SoftwareUnitClass;
                }
            }
        }

        #region SaveOnNextLoad???

        internal override void OnAfterLoad() {
            base.OnAfterLoad();
            wasLoaded = true;
        }

        /// <summary>
        /// True only for attributes that passed through OnAfterLoad.
        /// </summary>
        public bool ShowWarningOnRename {
            get { return wasLoaded; }
        }

        #endregion SaveOnNextLoad???

        #region Utils

        /// <summary>
        /// When client entities are preferred and a linked client entity exists, the attribute
        /// points to that entity instead; setting Type to an identifier type makes InnerVerify
        /// treat the attribute as a reference.
        /// </summary>
        public void SetTypeToForeignKey(AbstractEntity referredEntity) {
            if (ModelExtensions.UseClientEntitiesPreferably(this) && referredEntity.LinkedClientEntity != null) {
                referredEntity = referredEntity.LinkedClientEntity;
            }
            Type = referredEntity.IdentifierType;
        }

        /// <summary>
        /// Every type is accepted unchanged.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type) {
            return type;
        }

        #endregion

        #region Import/Export

        internal override void FixOnImport(Importer importer, IImportTarget target) {
            base.FixOnImport(importer, target);
            // Both values are cleared after the base import fixes run.
            OriginalType = "";
            DatabaseName = "";
        }

        #endregion Import/Export

        #region Conversions

        /// <summary>
        /// Declares the conversion from this attribute's kind to the reference entity attribute
        /// kind through SourceKind and TargetKind.
        /// </summary>
        public sealed class FromEntityAttributeToReferenceEntityAttributeConversion : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromEntityAttributeToReferenceEntityAttributeConversion> {
            public override AbstractObjectKind SourceKind {
                get {
                    return AbstractEntityAttributeKind<Kind>.Instance;
                }
            }

            public override AbstractObjectKind TargetKind {
                get {
                    return AbstractEntityAttributeKind<ReferenceEntityAttribute.Kind>.Instance;
                }
            }
        }

        #endregion Conversions
    }
}
