/*
 * Defines the JSON deserialize model node's behavior around its target type: the type must be a
 * Record or Record List, checked during verification. When a user renames the node,
 * InnerOnBeforeNameChange may infer a new Type from the old and new names. When the Type property
 * is set during a full refresh, OnTypeChanged renames a default-named node after the type.
 * Suppressing the eSpace's before-name-change hook during that rename stops the two paths from
 * feeding each other. Property descriptor lists are cached in static fields shared by every
 * instance of the class.
 */
#nullable enable
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// Node of ServiceStudio.Model.Nodes.JSONDeserialize with ServiceStudio implementation.
        /// </summary>
        public sealed partial class JSONDeserialize :
            global::BridaNia.Model.Logic.Nodes.IJSONDeserializeNode, 
            Interfaces.IWatchable,
            Interfaces.IBreakpointable,
            Interfaces.IObjectWithTypeProperty,
            Interfaces.IObjectWithTypeDependentOnRecordDefinition
        {
            /// <summary>
            /// Static caches built on first access and then reused by every JSONDeserialize
            /// instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;

            #region Changed/ChangedIgnoreKeyFields        
   
            string Interfaces.IObjectWithDescription.CompleteDescription
            {
                get
                {
                    return Description;
                }
            }

            /// <summary>
            /// Merges never trigger type inference. Otherwise the Type is only re-derived for a
            /// user property change on a writable node whose Type property is itself writable, and
            /// never while loading or importing.
            /// </summary>
            protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
            {
                base.InnerOnBeforeNameChange(oldName, newName, reason);

                if (reason == SetReason.Merge)
                    return;

                var shouldExecuteDuringLoadOrImport = !IsLoadingOrImporting;

                // With this feature enabled, the node must also not be importing before the
                // name-based inference runs.
                if (FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter)
                    shouldExecuteDuringLoadOrImport  = !IsLoadingOrImporting && !IsImporting;

                if (reason == SetReason.PropertyChanged &&
                    !IsReadOnly && 
                    shouldExecuteDuringLoadOrImport && 
                    !PropertyIsReadOnly(TypePropertyDescriptor))
                {
                    // If the filtered guess is null, the current Type is kept, so an unrecognized
                    // name never clears an existing type.
                    Type = FilterValidType(this.GetTypeBasedOnName<AbstractType>(oldName, newName)) ?? Type;
                }
            }
            #endregion Changed/ChangedIgnoreKeyFields

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                        specificProperties = new List<IPropertyDescriptor>()
                                      {
                                          NamePropertyDescriptor,
                                          DescriptionPropertyDescriptor,
                                          JSONPropertyDescriptor,
                                          TypePropertyDescriptor,
                                          DateFormatPropertyDescriptor,
                                          new ChildrenWrapperPropertyDescriptor((global::BridaNia.Model.Implementation.CollectionIndex)398, "Metadata")
                                      };
                    return specificProperties;
                }
            }
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock keeps concurrent first accesses from building the shared list
                    // twice. The result is the inherited list, which is always empty here,
                    // followed by the specific descriptors, then reordered by
                    // CustomizePropertiesOrder.
                    lock (typeof(JSONDeserialize))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<IPropertyDescriptor>();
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
            #region AddModelFeaturesUsages
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor?> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // A single metadata child whose kind has no model feature, or a different one, is
                // enough to report ElementsMetadata usage once, with no property attached.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature is null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            #endregion

            public bool IsIndeedWatchable => true;

            private bool IsValidType(AbstractType type)
            {
                return type.UnderlyingType == TypeKind.Record ||
                       type.UnderlyingType == TypeKind.RecordList;
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // A null Type is not reported here; only a set Type that is not a record or record
                // list produces the message.
                if (Type != null && !IsValidType(Type))
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidParameter_NoBasicTypes, DisplayName));
            }   

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, ServiceStudio.Import.IImportAdditionalData> additionalDataGetter)
            { 
                base.RefreshState(reason, wasSet, additionalDataGetter);

                // Type handling reruns only on a full refresh in which the Type property was
                // actually set.
                if (reason == RefreshReason.RefreshAll && wasSet(TypePropertyMetadata))
                {
                    OnTypeChanged();
                }
                
            }

            private void OnTypeChanged()
            {
                // While the eSpace is upgrading, neither the view generation nor the name is
                // touched.
                if (OwnerESpace.IsUpgrading)
                    return;

                IncreaseChildCollectionsViewGeneration();
                
                // For example, a default-named node given a type shown as "Customer" is renamed
                // "JSONDeserializeCustomer".
                if (HasDefaultName() && _type != null)
                {
                    // The previous flag value is saved and restored in finally, so an exception
                    // during SetName cannot leave before-name-change handling disabled for the
                    // eSpace.
                    var state = OwnerESpace.SkipOnBeforeNameChange;
                    OwnerESpace.skipOnBeforeNameChange = true;
                    try
                    {
                        SetName($"JSONDeserialize{_type.DisplayName}");
                    }
                    finally
                    {
                        OwnerESpace.skipOnBeforeNameChange = state;
                    }
                }
            }
        }
    }
}
