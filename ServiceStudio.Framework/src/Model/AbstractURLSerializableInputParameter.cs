/*
 * Holds the rename, merge and import logic for an input parameter whose type is an
 * AbstractURLSerializableType. While its type cannot be resolved, the parameter keeps the old type
 * name in PreviousTypeValue. Merge, import refresh and Rebind each use that record to reconnect
 * Type once a matching object turns up, and clear it when they succeed. Rebind and
 * UnboundReferencesNames expose the pending name to the owner's named-reference tracking. The
 * property-descriptor lists are static and shared by every instance of the class.
 */
#nullable disable
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Hashes;
using ServiceStudio.Merge;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq.Expressions;
using ServiceStudio.Import;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Model
{
    partial class Variables
    {
        public abstract partial class AbstractURLSerializableInputParameter : AbstractInputParameter, IObjectWithDescription
        {
            /// <summary>
            /// Shared by all instances and built on first access. PropertyCollection reads it, so
            /// it must be filled before that list is put together.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Cached full list: the inherited descriptors followed by the specific ones. It is
            /// built once, under the type lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override bool Rebind(IReferedByName renamedObj)
            {
                // The base result is kept unless the type-restore branch below decides otherwise.
                // Only a pending PreviousTypeValue can change it.
                var result = base.Rebind(renamedObj);
                var nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
                var renamedObjectName = ((IObject)renamedObj).AsAbstractObject.Name;
                // The name match ignores case. For example, a previous name of "Color" matches a
                // renamed object called "color".
                if (this.PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(renamedObjectName, this.PreviousTypeValue.PreviousName))
                {
                    AbstractURLSerializableType refValue = renamedObj as AbstractURLSerializableType;
                    if (refValue == null)
                    {
                        // The object that took the old name is not a URL-serializable type, so the
                        // reference cannot be restored from it.
                        result = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, this.PreviousTypeValue.PreviousNameUsedInReference) &&
                             TypePropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // The reference is restored only when the qualified reference name also
                        // matches and the type descriptor accepts the object. Clearing
                        // PreviousTypeValue then removes the name from
                        // InnerUnboundReferencesNames.
                        this.Type = refValue;
                        this.PreviousTypeValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }
                return result;
            }

            protected override IEnumerable<string> UnboundReferencesNames => base.UnboundReferencesNames.Concat(InnerUnboundReferencesNames);

            /// <summary>
            /// Yields at most one name: the type name still waiting to be resolved.
            /// </summary>
            private IEnumerable<string> InnerUnboundReferencesNames
            {
                get
                {
                    if (this.PreviousTypeValue != null)
                    {
                        yield return this.PreviousTypeValue.PreviousName;
                    }
                }
            }

            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                // Update events fire only for properties the merge actually set, in the order
                // description, type, previous type.
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(DescriptionPropertyMetadata))
                {
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }

                if (wasSet(TypePropertyMetadata))
                {
                    OnPropertyUpdate(TypePropertyMetadata);
                }

                if (wasSet(PreviousTypeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                // Match.ForeignObject is the other side of the merge. The cast assumes it is the
                // same kind of parameter.
                var foreign = (AbstractURLSerializableInputParameter)Match.ForeignObject;

                if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
                    skippedProperties.Add(PreviousTypeValuePropertyMetadata);
                else
                {
                    // PreviousTypeValue is copied before Type is merged, so the type branch below
                    // can replace it with a fresh record.
                    SetPreviousTypeValue(foreign.PreviousTypeValue, SetReason.Merge);
                }


                if (Match.SkipProperty(DescriptionPropertyMetadata))
                    skippedProperties.Add(DescriptionPropertyMetadata);
                else
                {
                    SetDescription(foreign.Description, SetReason.Merge);
                }

                if (Match.SkipProperty(TypePropertyMetadata))
                    skippedProperties.Add(TypePropertyMetadata);
                else
                {
                    var foreignValue = foreign.Type;
                    // The foreign type is mapped to its local counterpart. A foreign null stays
                    // null without a lookup.
                    var localValue = foreignValue == null ? null : (AbstractURLSerializableType)this.MatchTree.ForeignToLocal(foreignValue);
                    // A zombie match counts as no match, so the parameter does not point at a
                    // removed object.
                    if (localValue != null && localValue.IsZombie)
                        localValue = null;
                    if (localValue == null && foreignValue != null)
                    {
                        IReferedByName referedByName = foreignValue;
                        // There is no usable local type but the foreign side had one, so its name
                        // is kept. The import/merge refresh and Rebind can then reconnect it
                        // later.
                        PreviousTypeValue = new PreviousValue(this, referedByName);
                    }

                    SetType(localValue, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter = null)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Reconciliation runs only after import or merge, and only for a live parameter
                // that still has a pending previous type.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousTypeValue != null && !IsZombie)
                    {
                        if (Type != null)
                        {
                            // The current type is still acceptable, so the pending name is simply
                            // dropped.
                            if (TypePropertyDescriptor.IsValid(this, Type))
                            {
                                PreviousTypeValue = null;
                            }
                            else
                            {

                                // The type is looked up again by the remembered name. If nothing
                                // is found, the parameter is registered with its eSpace so that a
                                // later rename can call Rebind.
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
                            // Same lookup as above, for the case where no type is set at all.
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
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs after the reconciliation above, so it sees the type that has just been
                    // resolved.
                    TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata => DescriptionPropertyMetadata;

            string IObjectWithDescription.CompleteDescription => Description;

            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                // Only user edits on an editable parameter qualify, and never during load or
                // import. The feature flag decides whether IsImporting is also checked.
                if (reason != SetReason.Merge 
                    && reason == SetReason.PropertyChanged && !IsReadOnly
                    && (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting) 
                    && !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    // Picks a type that matches the new name. If filtering rejects every
                    // candidate, the current Type is kept.
                    var filteredType = FilterValidType(this.GetTypeBasedOnName<AbstractURLSerializableType>(oldName, newName));
                    Type = (AbstractURLSerializableType)filteredType ?? Type;
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection =>
                specificProperties ??= new List<IPropertyDescriptor>()
                {
                    DescriptionPropertyDescriptor,
                    TypePropertyDescriptor,
                    IsMandatoryPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                };

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock is on the type object, so concurrent callers build
                    // inheritedProperties and propertyCollection once and share the same list.
                    lock (typeof(AbstractURLSerializableInputParameter))
                    {

                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>()
                            {
                                AbstractInputParameter.NamePropertyDescriptor,
                                AbstractScopedVariableWithDefaultValue.DefaultValuePropertyDescriptor
                            };
                        }

                        if (propertyCollection == null)
                        {
                            // Inherited Name and DefaultValue come first, then the specific
                            // descriptors. CustomizePropertiesOrder then rearranges the cached
                            // list in place, once.
                            propertyCollection = [.. inheritedProperties, .. SpecificPropertyCollection];

                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
            {
                base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

                // Synthetic input parameters whose ConcreteInputParameter is this one get their
                // compilation-interface hash invalidated along with this parameter's.
                CollectionsExtensions.Apply(from e in ReferersOfType<Variables.SyntheticInputParameter>()
                   where e.ConcreteInputParameter == this
                   select e,
                (Variables.SyntheticInputParameter o) =>
                {
                    o.InvalidateHashes(HashType.CompilationInterface);
                });
            }

            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // The ElementsMetadata usage is reported once if any Metadata child's kind has a
                // null model feature or one other than ElementsMetadata.
                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
        }
    }
}
