/*
 * Keeps a client-side event's reference to its destination consistent through reference
 * replacement, cleanup, renames, merges and refresh after import or merge. It also exposes that
 * destination as the parameters provider for the event's arguments. When the destination cannot be
 * resolved, the lost target is kept in PreviousDestinationValue. Rebind and InnerRefreshState
 * later use it to reconnect by name, and UnboundReferencesNames reports it as an unbound name. The
 * property descriptor lists are built lazily into static fields shared by every instance of this
 * class.
 */
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Communication;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public static partial class NREvents
    {
        public abstract partial class AbstractClientSideEvent : AbstractObject, IClientSideEvent, IInputParametersConsumer
        {
            /// <summary>
            /// Built on first read of SpecificPropertyCollection and then reused; being static, it
            /// holds one list for all instances of this class.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Holds the inherited and specific descriptors combined; it is built once, under the
            /// lock in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> propertyCollection;
            #region Methods

            /// <summary>
            /// The destination is swapped only when the replaced object is the current destination.
            /// If newObject is not an IClientSideDestination, the as-cast yields null and the
            /// destination is cleared through SetDestination.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (_destination != null && previousObject == _destination.AsAbstractObject)
                {
                    IClientSideDestination newDestination = newObject as IClientSideDestination;
                    SetDestination(newDestination, SetReason.ReferenceReplaced);
                }
            }


            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                // The field is written directly instead of through SetDestination, and this
                // assertion ties that direct write to change tracking being off.
                DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
                if (_destination != null && previousObject == _destination.AsAbstractObject)
                {
                    _destination = null;
                }

            }


            /// <summary>
            /// Yields the base class references first, then the destination when one is set, so a
            /// destination-less event adds nothing.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject abstractObject in base.ReferedObjects)
                    {
                        yield return abstractObject;
                    }
                    if (_destination != null) yield return _destination.AsAbstractObject;
                }
            }
            #endregion

            #region IArgumentConsumer Members

            /// <summary>
            /// These synchronization hooks carry no state: the before-hook returns null and the
            /// after-hook ignores what it is given.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments() { return null; }
            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(object stateBeforeSynchronization) { }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments => Arguments.Cast<IArgument<IInputParameter>>();

            /// <summary>
            /// The destination acts as the parameters provider, so argument synchronization matches
            /// the arguments to the destination's input parameters; a null destination means no
            /// provider.
            /// </summary>
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider => Destination;

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.ParametersProviderPropertyDescriptor => DestinationPropertyDescriptor;

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue => PreviousDestinationValue;

            /// <summary>
            /// New arguments are created with this event as their owner.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument() => new Argument(this);

            #endregion

            #region IInputParametersConsumer Members

            IInputParametersProvider IInputParametersConsumer.ParametersProvider => Destination;

            #endregion

            #region IObjectWithUnboundDestination

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj) => Rebind(renamedObj);

            /// <summary>
            /// Returns false only when the renamed object matches the lost destination's previous
            /// name but cannot be bound; an unrelated rename returns true and changes nothing.
            /// Example: PreviousName "Home", and the renamed object is named "home"
            /// (case-insensitive match). It is a client-side destination whose reference name
            /// equals PreviousNameUsedInReference and it passes both validity checks. Destination
            /// becomes that object, the previous value is cleared, and the result is true. If the
            /// reference names differ, the result is false and the previous value is kept.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool retVal = true;
                // The name as seen from this event is compared below against the name recorded
                // when the reference was lost.
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string renamedObjName = renamedObj.AsAbstractObject.Name;

                if (PreviousDestinationValue != null && StringUtils.EqualsIgnoreCase(renamedObjName, PreviousDestinationValue.PreviousName))
                {
                    IClientSideDestination newDestination = renamedObj as IClientSideDestination;
                    if (newDestination == null)
                    {
                        retVal = false;
                    }
                    else
                    {
                        if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousDestinationValue.PreviousNameUsedInReference) &&
                            DestinationPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj))
                        {
                            Destination = newDestination;
                            PreviousDestinationValue = null;
                        }
                        else
                        {
                            retVal = false;
                        }
                    }
                }

                return retVal;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames => UnboundReferencesNames;
            /// <summary>
            /// Yields at most one name: the previous destination name, while the reference stays
            /// unresolved.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if (PreviousDestinationValue != null)
                        yield return PreviousDestinationValue.PreviousName;
                }
            }
            #endregion

            /// <summary>
            /// A property update is raised only for those of the two destination-related properties
            /// that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(DestinationPropertyMetadata))
                {
                    OnPropertyUpdate(DestinationPropertyMetadata);
                }
                if (wasSet(PreviousDestinationValuePropertyMetadata))
                {
                    OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                }
            }

            /// <summary>
            /// Merges the previous value before the destination, so that a foreign destination with
            /// no usable local counterpart can overwrite it with a fresh PreviousValue. Example:
            /// the foreign event points to a screen that maps to no local object. newDestination is
            /// null and PreviousDestinationValue records the foreign screen, so a later rename or
            /// refresh can rebind by name. Each skipped property is added to skippedProperties
            /// instead of being merged.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var foreignEvent = (AbstractClientSideEvent)Match.ForeignObject;
                if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata))
                {
                    skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
                }
                else
                {
                    SetPreviousDestinationValue(foreignEvent.PreviousDestinationValue, SetReason.Merge);
                }

                if (Match.SkipProperty(DestinationPropertyMetadata))
                {
                    skippedProperties.Add(DestinationPropertyMetadata);
                }
                else
                {
                    IClientSideDestination foreignDestination = foreignEvent.Destination;
                    // Maps the foreign destination to its matched local object; a null foreign
                    // destination stays null.
                    IClientSideDestination newDestination = foreignDestination == null ? null : (IClientSideDestination)MatchTree.ForeignToLocal(foreignDestination.AsAbstractObject);
                    // A matched local object that is a zombie is treated as having no counterpart.
                    if (newDestination != null && newDestination.AsAbstractObject.IsZombie)
                        newDestination = null;
                    if (newDestination == null && foreignDestination != null)
                    {
                        PreviousDestinationValue = new PreviousValue(this, foreignDestination);
                    }
                    SetDestination(newDestination, SetReason.Merge);
                }
            }

            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
                // Arguments are re-synchronized only when this refresh set the destination
                // property, which happens before the pending reference is resolved below.
                if (wasSet(DestinationPropertyMetadata))
                {
                    ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
                }

                // After an import or merge, a pending previous value is resolved. A valid current
                // destination simply drops it. Otherwise a lookup by the previous value is tried,
                // and a failed lookup registers the named reference with the owner eSpace so it
                // stays pending. Zombie events are skipped.
                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    if (PreviousDestinationValue != null && !IsZombie)
                    {
                        if (Destination != null)
                        {
                            if (DestinationPropertyDescriptor.IsValid(this, Destination))
                            {
                                PreviousDestinationValue = null;
                            }
                            else
                            {
                                Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue) as IClientSideDestination;
                                if (Destination == null)
                                {
                                    OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                                }
                                else
                                {
                                    PreviousDestinationValue = null;
                                }
                            }
                        }
                        else
                        {
                            Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue) as IClientSideDestination;
                            if (Destination == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                            }
                            else
                            {
                                PreviousDestinationValue = null;
                            }
                        }
                    }
                }

                if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                {
                    // Coercion runs last, after any rebinding attempt, and keeps the previous
                    // value.
                    DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // The list is created lazily without locking, and the first list assigned is
                    // the one returned afterwards.
                    return specificProperties ?? (specificProperties = new List<IPropertyDescriptor>() {
                              DestinationPropertyDescriptor,
                              new ChildrenWrapperPropertyDescriptor(CollectionIndex.Arguments, "Arguments"),
                              new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                          });
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object, so all instances share one build of
                    // propertyCollection. Nothing in this class fills inheritedProperties, so the
                    // result is the specific descriptors in the order set by
                    // CustomizePropertiesOrder.
                    lock (typeof(AbstractClientSideEvent))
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

            #region Model features protocol

            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // The usage is added when any metadata child's kind has a model feature other than
                // ElementsMetadata, including a null feature. Example: one child with a null
                // feature adds the usage. No children, or children that all report
                // ElementsMetadata, add nothing.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            #endregion

            /// <summary>
            /// Returns true whatever showHiddenProperties is.
            /// </summary>
            public virtual bool ContributesWithProperties(bool showHiddenProperties)
            {
                return true;
            }

            public IDestinationPropertyDescriptor DestinationProperty
            {
                get { return DestinationPropertyDescriptor; }
            }

            /// <summary>
            /// Reports no destination as disconnected.
            /// </summary>
            public bool IsDisconnected(IDestination destination)
            {
                return false;
            }

            /// <summary>
            /// A destination that is not client-side is rejected. A nested executable destination
            /// must be a direct child of the parent screen flow node; the as-cast gives null when
            /// the parent is not an AbstractWebInteractiveContentNode. A GoToWebDestination must
            /// sit in the same web flow as the parent node. Any other client-side destination is
            /// accepted. Example: a GoToWebDestination in flow A, while the parent node is in flow
            /// B, returns false.
            /// </summary>
            public static bool IsValidDestination(IDestination destination, IScreenFlowNode parentScreenFlowNode)
            {
                if (!(destination is IClientSideDestination))
                {
                    return false;
                }

                IExecutableWebDestinationWithNoOutputs nestedTargetNode = destination as IExecutableWebDestinationWithNoOutputs;
                if (nestedTargetNode != null)
                {
                    return nestedTargetNode.AsAbstractObject.GetParent() == parentScreenFlowNode as NRNodes.AbstractWebInteractiveContentNode;
                }

                Nodes.GoToWebDestination targetLink = destination as Nodes.GoToWebDestination;
                return targetLink == null || (NRFlows.WebFlow)targetLink.Parent == (NRFlows.WebFlow)parentScreenFlowNode.AsAbstractObject.GetParent();
            }

            public virtual bool IsValidDestination(IDestination destination)
            {
                // Validity is judged against the nearest screen flow node, which is this object or
                // one of its ancestors.
                IScreenFlowNode parent = this.FindParentOrSelf<IScreenFlowNode>();
                return IsValidDestination(destination, parent);
            }

            internal override string GetPropertyDisplayNameOverride(PropertyDescriptor prop)
            {
                // The destination property is labelled with the event's own DisplayName instead of
                // a generic name.
                if (prop == DestinationPropertyDescriptor.AsPropertyDescriptor)
                {
                    return DisplayName;
                }
                return base.GetPropertyDisplayNameOverride(prop);
            }

            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                // Deletion invalidates the navigation-link status of the nearest ancestor that
                // holds navigation links, so that status is recomputed without this event.
                this.FindParent<IScreenFlowNodeWithNavigationLinks>().InvalidateNavigationLinksStatus();
            }
        }
    }
}
