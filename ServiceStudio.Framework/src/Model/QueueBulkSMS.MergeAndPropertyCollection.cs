/*
 * Adds the merge, text-resource, scope and property-list behaviour of the bulk SMS queue node.
 * During a merge, each property is copied from the matched foreign node (Match.ForeignObject), and
 * references are mapped into the local tree through MatchTree.ForeignToLocal.
 * CallEventsForMergedProperties then raises update events for the properties the merge set. After
 * an import or merge, InnerRefreshState tries to rebind the MSISDN attribute from its stored
 * previous value. The static descriptor lists are built on first use and shared by every instance.
 */
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Expressions;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
    using ServiceStudio.Scope;
    using ServiceStudio.Commands;
    using BridaNia.Model.Implementation;

    public static partial class Nodes
    {
        public sealed partial class QueueBulkSMS : AbstractQueueSMSContentNode, IReferer
        {
            /// <summary>
            /// Runs after a merge has written values. wasSet reports which properties were actually
            /// assigned, so only those raise OnPropertyUpdate and skipped ones stay silent. The
            /// base call handles the inherited properties first.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(MSISDNListPropertyMetadata))
                {
                    OnPropertyUpdate(MSISDNListPropertyMetadata);
                }
                if (wasSet(MSISDNAttributeParentPropertyMetadata))
                {
                    OnPropertyUpdate(MSISDNAttributeParentPropertyMetadata);
                }
                if (wasSet(MSISDNAttributePropertyMetadata))
                {
                    OnPropertyUpdate(MSISDNAttributePropertyMetadata);
                }
                if (wasSet(PreviousMSISDNAttributeValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousMSISDNAttributeValuePropertyMetadata);
                }
                if (wasSet(DeliveryReportPropertyMetadata))
                {
                    OnPropertyUpdate(DeliveryReportPropertyMetadata);
                }
                if (wasSet(PriorityPropertyMetadata))
                {
                    OnPropertyUpdate(PriorityPropertyMetadata);
                }
            }

            #region Merge
            /// <summary>
            /// Copies this type's plain and reference properties from the foreign node. A property
            /// the match marks as skipped is added to skippedProperties instead of being copied, so
            /// the caller can see which values kept their local state.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var oldNode = (QueueBulkSMS)Match.ForeignObject;

                // The previous value is merged before MSISDNAttribute because the MSISDNAttribute
                // branch below may overwrite it with a fresh PreviousValue when the foreign
                // reference has no live local counterpart.
                if (Match.SkipProperty(PreviousMSISDNAttributeValuePropertyMetadata))
                    skippedProperties.Add(PreviousMSISDNAttributeValuePropertyMetadata);
                else
                    this.SetPreviousMSISDNAttributeValue(oldNode.PreviousMSISDNAttributeValue, SetReason.Merge);

                if (Match.SkipProperty(MSISDNAttributeParentPropertyMetadata))
                {
                    skippedProperties.Add(MSISDNAttributeParentPropertyMetadata);
                }
                else
                {
                    var mSISDNAttributeParent = oldNode.MSISDNAttributeParent;
                    // The foreign parent attribute is mapped to its local counterpart. A mapped
                    // result that is a zombie is treated as missing, so the node is set to null
                    // rather than pointing at it.
                    var coercedMSISDNAttributeParent = (mSISDNAttributeParent != null) ? (AbstractAttribute)MatchTree.ForeignToLocal(mSISDNAttributeParent) : null;
                    if ((coercedMSISDNAttributeParent != null) && (coercedMSISDNAttributeParent.IsZombie))
                    {
                        coercedMSISDNAttributeParent = null;
                    }
                    this.SetMSISDNAttributeParent(coercedMSISDNAttributeParent, SetReason.Merge);
                }

                if (Match.SkipProperty(MSISDNAttributePropertyMetadata))
                {
                    skippedProperties.Add(MSISDNAttributePropertyMetadata);
                }
                else
                {
                    var mSISDNAttribute = oldNode.MSISDNAttribute;
                    var coercedMSISDNAttribute = (mSISDNAttribute != null) ? (AbstractAttribute)MatchTree.ForeignToLocal(mSISDNAttribute) : null;
                    if ((coercedMSISDNAttribute != null) && (coercedMSISDNAttribute.IsZombie))
                    {
                        coercedMSISDNAttribute = null;
                    }
                    // The foreign node had an attribute, but it mapped to nothing local or to a
                    // zombie. Its name is kept in PreviousMSISDNAttributeValue so that
                    // InnerRefreshState can look it up again after the merge.
                    if ((coercedMSISDNAttribute == null) && (mSISDNAttribute != null))
                    {
                        IReferedByName _localRef = mSISDNAttribute;
                        PreviousMSISDNAttributeValue = new PreviousValue(this, _localRef);
                    }
                    this.SetMSISDNAttribute(coercedMSISDNAttribute, SetReason.Merge);
                }

                if (Match.SkipProperty(DeliveryReportPropertyMetadata))
                    skippedProperties.Add(DeliveryReportPropertyMetadata);
                else
                    this.SetDeliveryReport(oldNode.DeliveryReport, SetReason.Merge);
                if (Match.SkipProperty(PriorityPropertyMetadata))
                    skippedProperties.Add(PriorityPropertyMetadata);
                else
                    this.SetPriority(oldNode.Priority, SetReason.Merge);
            }

            /// <summary>
            /// Merges the MSISDNList expression apart from the plain properties. The skip check
            /// here also receives the foreign expression itself.
            /// </summary>
            internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeExpressionsAndSQLExpressions(skippedProperties);

                var oldNode = (QueueBulkSMS)Match.ForeignObject;

                if (Match.SkipProperty(MSISDNListPropertyMetadata, oldNode?.MSISDNList))
                    skippedProperties.Add(MSISDNListPropertyMetadata);
                else
                {
                    // The expression is rebuilt on this node, and the lambda maps each foreign
                    // object it refers to into the local tree.
                    AbstractExpression.SetExpression(this, MSISDNListPropertyDescriptor, oldNode.MSISDNList, (obj) => MatchTree.ForeignToLocal(obj));
                    if (oldNode.MSISDNList != null)
                    {
                        // The foreign expression's match is reused and pointed at the new local
                        // expression, so anything that later follows this match reaches the local
                        // copy.
                        MSISDNList.Match = oldNode.MSISDNList.Match;
                        MSISDNList.Match.LocalObject = MSISDNList;
                    }
                }
            }
            #endregion

            #region ApplyToTextResources
            internal override void ApplyToTextResources(VisitTextResource action)
            {
                base.ApplyToTextResources(action);
                // MSISDNList text resources are visited only when the expression exists and the
                // kind reports translation resources for the MSISDNList property.
                if ((MSISDNList != null) && (AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "MSISDNList", MSISDNList)))
                {
                    MSISDNList.ApplyToTextResources(action);
                }
            }
            #endregion
        }
    }

    partial class Nodes
    {
        public sealed partial class QueueBulkSMS
        {
            /// <summary>
            /// These three lists are static: they are built on first use and then shared by every
            /// QueueBulkSMS instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Wraps this node in its type-specific scope entry under the given parent and context.
            /// </summary>
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new QueueBulkSMSScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Factory override that supplies this node's type-specific scope cache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new QueueBulkSMSScopeCache(this);
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // After an import or merge, a stored previous value means the MSISDN attribute
                // reference may be unresolved. Zombie nodes skip the rebinding below.
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    if ((this.PreviousMSISDNAttributeValue != null) && (!this.IsZombie))
                    {
                        if (this.MSISDNAttribute != null)
                        {
                            // A present attribute that passes validation wins, and the stored name
                            // is dropped.
                            if (MSISDNAttributePropertyDescriptor.IsValid(this, this.MSISDNAttribute))
                            {
                                this.PreviousMSISDNAttributeValue = null;
                            }
                            else
                            {
                                // An invalid or missing attribute is looked up by the stored name.
                                // On success the name is cleared. On failure the name is kept and
                                // registered with the owning eSpace as a named reference.
                                this.MSISDNAttribute = MSISDNAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousMSISDNAttributeValue);
                                if (this.MSISDNAttribute == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousMSISDNAttributeValue);
                                }
                                else
                                {
                                    this.PreviousMSISDNAttributeValue = null;
                                }
                            }
                        }
                        else
                        {
                            this.MSISDNAttribute = MSISDNAttributePropertyDescriptor.GetValueByPreviousValue(this, this.PreviousMSISDNAttributeValue);
                            if (this.MSISDNAttribute == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousMSISDNAttributeValue);
                            }
                            else
                            {
                                this.PreviousMSISDNAttributeValue = null;
                            }
                        }
                    }
                    if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                    {
                        // On import and merge, the parent attribute is coerced before the
                        // attribute itself.
                        MSISDNAttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                    }
                }
                if ((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    MSISDNAttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            /// <summary>
            /// Lists the descriptors this type adds, in this order. PropertyCollection appends them
            /// after the inherited ones.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties is null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            MSISDNListPropertyDescriptor,
                            MSISDNAttributeParentPropertyDescriptor,
                            MSISDNAttributePropertyDescriptor,
                            LargeAccountPropertyDescriptor,
                            EncodingPropertyDescriptor,
                            PhoneSlotPropertyDescriptor,
                            BillingDescriptionPropertyDescriptor,
                            BillingCodePropertyDescriptor,
                            DeliveryReportPropertyDescriptor,
                            MaxLengthPropertyDescriptor,
                            PriorityPropertyDescriptor
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Builds the full list once under a lock on the type object, so concurrent first reads
            /// share a single list. Name and Description come first, then the specific descriptors.
            /// CustomizePropertiesOrder receives the combined list before it is cached and
            /// returned.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(QueueBulkSMS))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>
                            {
                                AbstractContentNode.NamePropertyDescriptor,
                                AbstractSMSContentNode.DescriptionPropertyDescriptor
                            };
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
        }
    }
}
