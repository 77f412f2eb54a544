/*
 * Gives the model's local variable its XML save and load, reference tracking, merge, refresh,
 * scope and verification behaviour. The variable's Type is a reference to an AbstractType, backed
 * by a PreviousTypeValue record that keeps the referenced name whenever the type cannot be
 * resolved. Merge and import leave such a record behind, and InnerRefreshState then tries to
 * resolve it or registers it with the owner eSpace. A later rename hands the renamed object to
 * Rebind, which restores the link. Property descriptor lists are built lazily into static fields
 * that all instances share.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    using System.Xml.Schema;

    public static partial class Variables
    {
        [Skye(InstantiatedInCode = false)]
        public sealed partial class LocalVariable
        {
            /// <summary>
            /// Static caches shared by every LocalVariable instance; each is filled once on first
            /// read and never rebuilt.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;

            /// <summary>
            /// Calls the base first, then writes each own attribute only when saver.ShouldSave
            /// approves its metadata, so the saver decides which properties reach the file.
            /// </summary>
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
                }
                if (saver.ShouldSave(this, TypePropertyMetadata))
                {
                    // The reference is saved with both the Type and PreviousTypeValue metadata, so
                    // the saver has the unresolved-name metadata alongside the bound type.
                    saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, (_type == null) ? null : _type);
                }
                if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
                {
                    // The stored previous name is written only while no type is bound, so a
                    // resolved Type is not saved together with a stale name record from this
                    // branch.
                    if (_previousTypeValue != null && _type == null)
                    {
                        saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                    }
                }
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }
            }

            /// <summary>
            /// Loads the Metadata child collection, located by its CollectionIndex, after the base
            /// children, and only when the loader agrees to load it.
            /// </summary>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
                }
            }

            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // Writes the Metadata children together with their count, and only when the
                    // saver agrees to save that collection.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// Runs only when the object being replaced is the current type by reference identity;
            /// equal-but-distinct objects are ignored. The swap goes through SetType with
            /// ReferenceReplaced. Because of the as cast, a replacement that is not an AbstractType
            /// leaves Type null.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    AbstractType currentTypeValue = newObject as AbstractType;
                    SetType(currentTypeValue, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Asserts that the owner eSpace is not tracking changes, then clears the _type field
            /// directly instead of going through SetType. PreviousTypeValue is left as it was.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (_type != null && ReferenceEquals(previousObject, _type))
                {
                    _type = null;
                }
            }

            /// <summary>
            /// Yields the base class's referred objects first, then the bound type if there is one;
            /// with no type, only the base objects come out.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject child in base.ReferedObjects)
                    {
                        yield return child;
                    }
                    if (_type != null) yield return _type;
                }
            }


            /// <summary>
            /// Returns true when there is no pending previous value or the renamed object's name
            /// does not match it (case-insensitive), because there is nothing to rebind. On a name
            /// match it returns false if the object is not an AbstractType, or if the name used in
            /// the reference differs, or if the descriptor rejects it. Example: previous name
            /// "Customer", an AbstractType renamed to "customer" with a matching reference name and
            /// passing both checks becomes Type, and PreviousTypeValue is cleared.
            /// </summary>
            bool Model.Interfaces.IObjectWithPropertiesReferedByName.Rebind(Model.Interfaces.IReferedByName renamedObj)
            {
                bool result = true;
                string nameUsedInReference = ((Model.Interfaces.IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjectCurrentName = ((Model.Interfaces.IObject)renamedObj).AsAbstractObject.Name;
                if (PreviousTypeValue != null && renamedObjectCurrentName.EqualsIgnoreCase(PreviousTypeValue.PreviousName))
                {
                    AbstractType currentObjectToBeRebinded = renamedObj as AbstractType;
                    if (currentObjectToBeRebinded == null)
                    {
                        result = false;
                    }
                    else if (nameUsedInReference.EqualsIgnoreCase(PreviousTypeValue.PreviousNameUsedInReference) &&
                        TypePropertyDescriptor.IsValid(this,renamedObj) &&
                        IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        Type = currentObjectToBeRebinded;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }

                return result;
            }


            /// <summary>
            /// Yields at most one name: the previous type name still waiting to be rebound, or
            /// nothing once it is resolved.
            /// </summary>
            IEnumerable<string> Model.Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get
                {
                    if (PreviousTypeValue != null)
                    {
                        yield return PreviousTypeValue.PreviousName;
                    }
                }
            }


            /// <summary>
            /// After a merge, raises OnPropertyUpdate for each own property that wasSet reports as
            /// changed, after the base has raised events for its own properties.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
                if (wasSet(TypePropertyMetadata)) OnPropertyUpdate(TypePropertyMetadata);
                if (wasSet(PreviousTypeValuePropertyMetadata)) OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
                if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
                if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
                if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }

            /// <summary>
            /// Copies each property from the matched foreign LocalVariable with SetReason.Merge,
            /// unless MergeExtensions.SkipProperty says to keep it. Skipped properties are
            /// collected in skippedProperties.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignMe = (LocalVariable)Match.ForeignObject;
                // PreviousTypeValue has to be merged before Type. The Type block below may replace
                // it with a fresh record built from the foreign type, and copying the foreign
                // value afterwards would overwrite that record.
                if (MergeExtensions.SkipProperty(Match, PreviousTypeValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                }
                else
                {
                    SetPreviousTypeValue(foreignMe.PreviousTypeValue, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, DescriptionPropertyMetadata))
                {
                    skippedProperties.Add(DescriptionPropertyMetadata);
                }
                else
                {
                    SetDescription(foreignMe.Description, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, TypePropertyMetadata))
                {
                    skippedProperties.Add(TypePropertyMetadata);
                }
                else
                {
                    AbstractType foreignType = foreignMe.Type;
                    // Maps the foreign type to its local counterpart. A zombie match is treated as
                    // no match, so the variable is never bound to a zombie type.
                    AbstractType localType = (foreignType == null) ? null : (AbstractType)MatchTree.ForeignToLocal(foreignType);
                    if (localType != null && localType.IsZombie)
                    {
                        localType = null;
                    }
                    // Example: the foreign type has no live local counterpart. Its name is kept in
                    // a new PreviousValue, Type becomes null, and InnerRefreshState with
                    // MergedObject later tries to resolve that name.
                    if (localType == null && foreignType != null)
                    {
                        Model.Interfaces.IReferedByName reference = foreignType;
                        PreviousTypeValue = new PreviousValue(this, reference);
                    }
                    SetType(localType, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                }
                else
                {
                    SetCreatedBy(foreignMe.CreatedBy, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                }
                else
                {
                    SetLastModifiedBy(foreignMe.LastModifiedBy, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                }
                else
                {
                    SetLastModifiedDate(foreignMe.LastModifiedDate, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                }
                else
                {
                    SetLastMergedBy(foreignMe.LastMergedBy, SetReason.Merge);
                }
                if (MergeExtensions.SkipProperty(Match, LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                }
                else
                {
                    SetLastMergedDate(foreignMe.LastMergedDate, SetReason.Merge);
                }
            }



            /// <summary>
            /// Exposes the variable's type to the base variable logic; it is the same reference as
            /// Type and may be null.
            /// </summary>
            public sealed override AbstractType VariableType
            {
                get
                {
                    return this.Type;
                }
            }

            /// <summary>
            /// Tells the base class which metadata describes the variable's type, so shared logic
            /// can address the Type property.
            /// </summary>
            public sealed override PropertyMetadata VariableTypePropertyMetadata
            {
                get
                {
                    return TypePropertyMetadata;
                }
            }

            /// <summary>
            /// A local variable is never excluded from scope, whatever the context or the property
            /// being edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptors.PropertyDescriptor propertyInEdition)
            {
                return false;
            }

            /// <summary>
            /// Creates a new scope entry on each call rather than reusing one.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new LocalVariableScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new LocalVariableScopeCache(this);
            }

            /// <summary>
            /// Only import and merge refreshes do work here. A pending previous value on a live
            /// object is resolved: a valid bound Type just drops the record. Otherwise Type is
            /// looked up by the previous value. When the lookup succeeds the record is cleared;
            /// when it fails, the record is registered with the owner eSpace so a later rename can
            /// reach Rebind.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {
                                // An invalid bound type is replaced by the lookup result, so Type
                                // becomes null when nothing matches the previous value.
                                Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                                if (Type == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                                }
                                else
                                {
                                    PreviousTypeValue = null;
                                }
                            }
                        }
                        else
                        {
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                }

                // Coercion runs for every import or merge refresh, including zombie objects and
                // variables without a previous value, after the resolution above.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Lets description-aware code find this class's Description metadata through the
            /// interface.
            /// </summary>
            PropertyMetadata Model.Interfaces.IObjectWithDescription.DescriptionPropertyMetadata
            {
                get
                {
                    return DescriptionPropertyMetadata;
                }
            }

            /// <summary>
            /// The complete description is just Description, with nothing added.
            /// </summary>
            string Model.Interfaces.IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return this.Description;
                }
            }


            /// <summary>
            /// Never runs the type inference during a merge. With the feature flag on, importing is
            /// excluded on top of loading-or-importing. Inference needs a PropertyChanged reason,
            /// an editable object and an editable Type property.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);
                if (reason != SetReason.Merge)
                {
                    bool sequencedMember;
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter)
                    {
                        sequencedMember = !IsLoadingOrImporting && !IsImporting;
                    }
                    else
                        sequencedMember = !IsLoadingOrImporting;

                    if (reason == SetReason.PropertyChanged && !IsReadOnly && sequencedMember && !PropertyIsReadOnly(TypePropertyDescriptor))
                    {
                        // A name-derived type is used only if FilterValidType keeps it; when that
                        // yields null, the current Type is kept unchanged.
                        Type = FilterValidType(this.GetTypeBasedOnName<AbstractType>(oldName, newName)) ?? Type;
                    }
                }
            }

            /// <summary>
            /// Built on first read and shared by all instances. The last entry wraps the Metadata
            /// child collection, so it is listed with the other specific properties.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
                            DescriptionPropertyDescriptor,
                            TypePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, MetadataCollectionMetadata.Name)
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locks on the LocalVariable type so the shared lists are built once even with
            /// concurrent readers. Inherited Name and DefaultValue descriptors come first, then the
            /// specific ones. CustomizePropertiesOrder may then reorder the combined list.
            /// </summary>
            protected override System.Collections.Generic.List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(LocalVariable))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>() {
                                AbstractVariable.NamePropertyDescriptor,
                                AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor
                            };
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Reports the ElementsMetadata feature when any Metadata child's kind has no model
            /// feature or a different one. An empty Metadata collection reports nothing beyond the
            /// base usages.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (this.Metadata.Any(c => (c.AbstractObjectKind.ModelFeature == null) || (c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            /// <summary>
            /// Taken from the object kind, so all local variables share it.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return AbstractObjectKind.SoftwareUnitClass;
                }
            }

            /// <summary>
            /// Builds a variable with a caller-supplied key instead of a newly generated one.
            /// </summary>
            internal static LocalVariable CreateWithGivenKey(Model.Interfaces.IParent<Variables.LocalVariable> parent, ObjectKey key, string name)
            {
                return new LocalVariable(parent, key, name);
            }

            /// <summary>
            /// The unused-element check in InnerVerify depends on the referers, so adding one must
            /// invalidate the cached verification result.
            /// </summary>
            internal override void OnAfterRefererAdded(Model.Interfaces.IReferer referer)
            {
                base.OnAfterRefererAdded(referer);
                InvalidateSelfVerifyCache();
            }

            /// <summary>
            /// Removing a referer can make the variable unused, so the cached verification result
            /// is invalidated here too.
            /// </summary>
            internal override void OnAfterRefererRemoved(Model.Interfaces.IReferer referer)
            {
                base.OnAfterRefererRemoved(referer);
                InvalidateSelfVerifyCache();
            }

            /// <summary>
            /// Adds an unused-element message when no non-disabled referer remains. It also flags
            /// an anonymous-structure type that has an attribute of object type, reporting it
            /// against the Type property.
            /// </summary>
            internal override void InnerVerify(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if (!this.ReferersNotDisabled().Any())
                {
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, ServiceStudio.Verify.VerifyMessageId.UnusedElement, this.AbstractObjectKind.DisplayName, DisplayName, GetParent().AbstractObjectKind.DisplayName, GetParent().DisplayName));
                }
                AnonymousStructure variableType = Type as AnonymousStructure;
                if (variableType != null && AnonymousStructure.HasAttributeOfObjectType(variableType))
                {
                    addMessage(new ServiceStudio.Verify.VerifyMessage(
                        this,
                        TypePropertyDescriptor,
                        ServiceStudio.Verify.VerifyMessageId.InvalidAttribute_ObjectRecord,
                        Parent.AsAbstractObject.DisplayName,
                        this.Name
                    ));
                }
            }

            /// <summary>
            /// Plugins see the default TypeKind when no type is bound; otherwise they see the
            /// converted underlying kind.
            /// </summary>
            BridaNia.Model.Plugins.TypeKind PluginAPI.Model.ILocalVariable.Type
            {
                get { return Type == null ? default : Type.UnderlyingType.AsPlugInTypeKind(); }
            }

            /// <summary>
            /// The base checks run first; the extra type restriction applies only when the owner is
            /// an EmailScreen.
            /// </summary>
            internal override void VerifyVariableType(AbstractObject variableOwner, Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.VerifyVariableType(variableOwner, addMessage);
                if (variableOwner is NRNodes.EmailScreen)
                {
                    // Type is dereferenced here and in IsValidTypeForReactiveEmails, so a null
                    // type is skipped on this path.
                    if (Type != null && !IsValidTypeForReactiveEmails(Type))
                    {
                        addMessage(new ServiceStudio.Verify.VerifyMessage(
                            this,
                            TypePropertyDescriptor,
                            ServiceStudio.Verify.VerifyMessageId.EmailScreen_UnsupportedLocalVariableType,
                            Type.DisplayName
                            ));
                    }
                }
            }
            
            /// <summary>
            /// Decides only on UnderlyingType, so, for example, any Structure passes whatever its
            /// attributes hold. Any kind not listed in the cases returns false.
            /// </summary>
            private bool IsValidTypeForReactiveEmails(AbstractType type)
            {
                //Supported Types = Boolean, Text, Long Integer, Integer, Decimal, Date Time, Email Attachment, HTML File, Structures, User, Identifier
                switch (type.UnderlyingType)
                {
                    case global::BridaNia.RuntimeCommon.TypeKind.Boolean:
                    case global::BridaNia.RuntimeCommon.TypeKind.Text:
                    case global::BridaNia.RuntimeCommon.TypeKind.Integer:
                    case global::BridaNia.RuntimeCommon.TypeKind.LongInteger:
                    case global::BridaNia.RuntimeCommon.TypeKind.Decimal:
                    case global::BridaNia.RuntimeCommon.TypeKind.DateTime:                    
                    case global::BridaNia.RuntimeCommon.TypeKind.EmailAttachment:
                    case global::BridaNia.RuntimeCommon.TypeKind.FileHtml:
                    case global::BridaNia.RuntimeCommon.TypeKind.Structure:
                    case global::BridaNia.RuntimeCommon.TypeKind.ExternalUser:
                    case global::BridaNia.RuntimeCommon.TypeKind.Identifier:
                        return true;
                }

                return false;
            }
        }
    }
}
