/*
 * Keeps a refresh-query node's target, arguments and paging values consistent as the model is
 * refreshed, imported, verified and deleted. On import or merge, InnerRefreshState looks up an
 * invalid or missing target again from its stored previous value and registers a named reference
 * when that fails. RefreshState then copies max records, argument values and start index from a
 * newly set query target. Property descriptor lists are built lazily into static fields shared by
 * every instance. Refreshing and deleting both make a parent async action recompute its async
 * state.
 */
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;

using ModelTypes = BridaNia.Model.Logic.Nodes;
using XmlNames = BridaNia.Internal.Db;
using XmlValues = BridaNia.Internal.Db;
using System;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Internal.Db;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.ModelFeatures;
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        public sealed partial class RefreshQuery
        {
            /// <summary>
            /// Built on first use by SpecificPropertyCollection and then reused. It is static, so
            /// all RefreshQuery instances share one list.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// The combined, reordered descriptor list. It is built once inside
            /// PropertyCollection's lock and returned to every caller after that.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                // When the target was set, the argument children are synchronized against the
                // target as input parameters.
                if (wasSet(TargetPropertyMetadata))
                {
                    ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
                }

                // Only imported or merged objects try to recover their target. Nothing happens
                // when there is no stored previous value or the node is a zombie.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousTargetValue != null && !IsZombie)
                    {
                        if (Target != null)
                        {
                            // A target that fails the descriptor's validity check is treated like
                            // a missing one. It is looked up again from PreviousTargetValue.
                            if (!TargetPropertyDescriptor.IsValid(this, Target))
                            {
                                Target = TargetPropertyDescriptor.GetValueByPreviousValue(this, PreviousTargetValue);
                                if (Target == null)
                                {
                                    // The lookup failed, so the eSpace records this node as a
                                    // named reference to the previous value. PreviousTargetValue
                                    // is kept rather than cleared.
                                    OwnerESpace.RegisterNamedReference(this, PreviousTargetValue);
                                }
                                else
                                {
                                    // A resolved target makes the stored fallback unnecessary.
                                    // Clearing it means later imports or merges skip this recovery
                                    // block.
                                    PreviousTargetValue = null;
                                }
                            }
                            else
                            {
                                // The existing target is valid, so only the stale previous value
                                // is dropped.
                                PreviousTargetValue = null;
                            }
                        }
                        else
                        {
                            // There is no target at all, so the same lookup and registration path
                            // as the invalid case is used.
                            Target = TargetPropertyDescriptor.GetValueByPreviousValue(this, PreviousTargetValue);
                            if (Target == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTargetValue);
                            }
                            else
                            {
                                PreviousTargetValue = null;
                            }
                        }
                    }                    
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Runs for every import or merge, even when the recovery block above was
                    // skipped for a zombie or an empty previous value.
                    TargetPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {


                        // This is the default order. PropertyCollection later passes the list
                        // through CustomizePropertiesOrder to reposition start index and max
                        // records.
                        specificProperties = new List<IPropertyDescriptor>
                            {
                                TargetPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                                MaxRecordsPropertyDescriptor,
                                StartIndexPropertyDescriptor,
                                new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                            };

                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // The lock on the type serializes building the shared list.
                    // inheritedProperties is created empty here, so the combined list holds only
                    // the specific descriptors in their customized order.
                    lock (typeof(RefreshQuery))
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
                // The start index feature is reported only when its value would be written to the
                // OML.
                if (BaseXmlSerializer.ValueIsSavedInOml(_startIndex))
                {
                    addUsage(ModelFeatures.ModelFeatures.AggregateStartIndex, StartIndexPropertyDescriptor);
                }

                // True when at least one metadata child has no model feature or one other than
                // ElementsMetadata. An empty Metadata collection reports nothing, because Any
                // returns false.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }

            }

            internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
            {
                // Max records is hidden from the properties panel in reactive eSpaces. Every other
                // property defers to the base rule.
                if (prop == MaxRecordsPropertyDescriptor)
                {
                    return !OwnerESpace.IsReactiveEspace;
                }

                return base.PropertyIsVisibleInProperties(prop);
            }

            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
            {
                ReorderUtils.ReorderStartIndexAndMaxRecords(properties, StartIndexPropertyDescriptor, MaxRecordsPropertyDescriptor);
            }

            public override global::ServiceStudio.Model.Icon Icon
            {
                get
                {
                    // The checks run in order, so an AdvancedQuery target gets its own icon before
                    // the general target-kind icon is considered. With no target, the base icon is
                    // used.
                    if (this.Target is AdvancedQuery)
                    {
                        return "ServiceStudio.Framework/Images/RefreshAdvancedQuery.ico".ToIcon();

                    }
                    else if (this.Target is NRFlows.DataScreenActionFlow)
                    {
                        return "ServiceStudio.Framework/Images/DataActionRefresh.ico".ToIcon();
                    }
                    else if (this.Target != null)
                    {
                        // The target is cast to IObject so the node kind can pick an icon for the
                        // target's abstract object.
                        return this.AbstractObjectKind.GetIconForObject(((IObject)Target).AsAbstractObject, false);
                    }
                    return base.Icon;
                }
            }

            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet,
                Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);
                if (wasSet(TargetPropertyMetadata))
                {
                    // Whenever the target is set, OnAfterFetch nodes that refer to the parent drop
                    // their cached self-verification, so the next verification recomputes it.
                    foreach (global::ServiceStudio.Model.NREvents.OnAfterFetch fetch in this.GetParent().ReferersOfType<global::ServiceStudio.Model.NREvents.OnAfterFetch>())
                    {
                        fetch.InvalidateSelfVerifyCache();
                    }

                    AbstractQuery abstractQuery = this.Target as AbstractQuery;

                    if (abstractQuery != null)
                    {
                        //MaxRecords
                        if (this.MaxRecords == null && this.Arguments.All(arg => arg.Parameter != null && arg.Value == null))
                        {
                            // Defaults are copied only when this node has no max records and every
                            // argument has a parameter but no value. With zero arguments, All
                            // returns true. For example, two arguments with parameters and null
                            // values qualify, but one argument with a value blocks the copy.
                            if (abstractQuery.MaxRecords != null)
                            {
                                MaxRecordsPropertyDescriptor.SetValue(this, abstractQuery.MaxRecords);
                            }
                            foreach (var queryArg in abstractQuery.GetArguments())
                            {
                                if (queryArg.Value != null && queryArg.Parameter != null)
                                {
                                    // Single finds the one argument bound to the query argument's
                                    // parameter. It throws if there is no such argument or more
                                    // than one.
                                    Argument.ValuePropertyDescriptor.SetValue(this.Arguments.Single(arg => arg.Parameter == queryArg.Parameter), queryArg.Value);
                                }
                            }
                        }

                        // A web screen data set overwrites start index and max records
                        // unconditionally, including any max records just copied above.
                        if (abstractQuery is NRNodes.WebScreenDataSet abstractQuerynr)
                        {
                            //Start Index and Max Records
                            StartIndexPropertyDescriptor.SetValue(this, abstractQuerynr.StartIndex);
                            MaxRecordsPropertyDescriptor.SetValue(this, abstractQuerynr.MaxRecords);
                        }
                    }
                    else
                    {
                        // A target that is not an AbstractQuery, including null, clears both
                        // paging values.
                        this.SetStartIndex(null);
                        this.SetMaxRecords(null);
                    }
                }

                // Runs on every refresh, not only when the target was set.
                InvalidateDependentCaches();
            }

            private void InvalidateDependentCaches()
            {
                //We need to invalidate "IsAsyncRefreshQuery" within the parent ServerAction
                if (this.Parent is IAsyncAction parentAsync)
                {
                    // The parent async action must recompute its async state, because this node's
                    // refresh can change it.
                    parentAsync.RecursivelyInvalidateIsAsync();
                }
            }

            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                // A web screen data set target requires max records. A missing value raises the
                // required-property message, which names the property by its display name.
                if (this.Target is NRNodes.WebScreenDataSet && this.MaxRecords == null)
                {
                    addMessage(new VerifyMessage(this, MaxRecordsPropertyDescriptor, VerifyMessageId.RequiredPropertyValue_Property,
                        new string[] { MaxRecordsPropertyDescriptor.GetDisplayName(this) }));
                }
            }

            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                // Deleting the node also makes the parent async action recompute its async state.
                InvalidateDependentCaches();
            }

            internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
            {
                if (prop == MaxRecordsPropertyDescriptor)
                {
                    // Max records is user-visible only for query targets. Start index is never
                    // shown.
                    return this.Target is AbstractQuery;
                }
                if (prop == StartIndexPropertyDescriptor)
                {
                    return false;
                }
                return base.PropertyIsUserVisible(prop);
            }

            internal override void FixOnImport(Importer importer, IImportTarget target)
            {
                base.FixOnImport(importer, target);

                // Importing into an eSpace that is not new-runtime discards any start index.
                if (!OwnerESpace.IsNewRuntime)
                {
                    this.SetStartIndex(null);
                }
            }
        }
    }
}
