/*
 * Supplies the shared behaviour of lifecycle events that send control to a client action flow on
 * the same screen or block: a lazily built property list, a rule for valid destinations, and
 * scalability warnings raised during verification. InnerVerify asks
 * CallingActionWithScalabilityWarning for a single warning state. That method returns the stored
 * ScalabilityWarning only when the destination is a ClientScreenActionFlow.
 * CalculateScalabilityWarning derives a state from the destination flow's Assign nodes and from
 * the owning screen's data sources and variables. Four virtual switches, false by default, gate
 * each check. Changing Destination clears the stored warning through InnerOnPropertyUpdate.
 */
using System;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model {
    public static partial class NREvents {
        public abstract partial class AbstractLifecycleEvent {
            /// <summary>
            /// Holds the destination descriptor and the Arguments wrapper. It is static, so one
            /// list serves every instance, and it is built once under the type lock in
            /// PropertyCollection.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> inheritedProperties;
            /// <summary>
            /// Holds the full cached descriptor list: the inherited descriptors, then
            /// SpecificPropertyCollection, then whatever reordering CustomizePropertiesOrder
            /// applies. It stays null until the first read.
            /// </summary>
            private static System.Collections.Generic.List<IPropertyDescriptor> propertyCollection;

            #region Properties
            /// <summary>
            /// Locking on the type object makes the first build happen once, so concurrent readers
            /// cannot each create and publish a half-filled list. Both fields are static on this
            /// abstract class, so every instance of every subclass gets back the list built on the
            /// first read.
            /// </summary>
            protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractLifecycleEvent)) {

                        if (inheritedProperties == null) {
                            // Destination comes first, then the Arguments children shown through a
                            // wrapper descriptor. These lead the list ahead of the specific
                            // properties unless CustomizePropertiesOrder moves them.
                            inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor> { DestinationPropertyDescriptor, new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments")};
                        }

                        if (propertyCollection == null) {
                            propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }


            public override bool ContributesWithProperties(bool forceShowHiddenProperties) {
                bool result = base.ContributesWithProperties(forceShowHiddenProperties);
                // In the new runtime the event contributes properties only while it has a
                // destination or a remembered previous one. For example, base true with both
                // values null gives false. Outside the new runtime the base answer stands.
                if (OwnerESpace.IsNewRuntime) {
                    result &= Destination != null || PreviousDestinationValue != null;
                }
                return result;
            }
            #endregion //Properties

            #region API Method Implementation
            /// <summary>
            /// Accepts only a ClientScreenActionFlow whose parent is this event's nearest enclosing
            /// AbstractWebInteractiveContentNode. A null destination or any other type is rejected
            /// before the base rules run.
            /// </summary>
            public override bool IsValidDestination(ServiceStudio.Model.Interfaces.IDestination destination) {
                NRFlows.ClientScreenActionFlow actionFlow = destination as NRFlows.ClientScreenActionFlow;

                // can't be to a flow from another screen!
                if (actionFlow == null || actionFlow.Parent != this.FindParent<NRNodes.AbstractWebInteractiveContentNode>()) {
                    return false;
                }

                return base.IsValidDestination(destination);
            }
            #endregion //API Method Implementation

            /// <summary>
            /// The default supplies no comment text; overrides may return one.
            /// </summary>
            public virtual string GetEventCommentForClientAction() {
                return null;
            }

            #region InnerVerify
            /// <summary>
            /// Base checks run first. Then at most one scalability message is added, chosen by the
            /// branch whose switch is on and whose state matches. The state is a single value, so
            /// only one branch can match.
            /// </summary>
            internal override void InnerVerify(System.Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                base.InnerVerify(addMessage);

                // This is null when there is no destination. It is passed to each message as the
                // destination's display text.
                string destinationComment = Destination?.AsAbstractObject.DisplayName;
                BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning state = this.CallingActionWithScalabilityWarning();

                if (this.ShouldShowWarningsWhenAssigningModel && state == BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessModelData) {
                    // Only the model-assignment message also carries the parent's name.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.ClientActionWithModelAssignmentOnLifecycleEvent, destinationComment, this.GetParent().Name));
                } else if (this.ShouldShowWarningsWhenSettingVariablesUsedInScreenData && state == BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.SettingVariablesUsedInScreenData) {
                    addMessage(
                        new ServiceStudio.Verify.VerifyMessage(
                            this,
                            NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor,
                            ServiceStudio.Verify.VerifyMessageId.ClientActionWithVariablesUsedInScreenDataOnLifecycleEvent,
                            destinationComment
                        )
                    );
                } else if (this.ShouldShowWarningsWhenAccessingScreenData && state == BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessScreenData) {
                    addMessage(
                        new ServiceStudio.Verify.VerifyMessage(
                            this,
                            NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor,
                            ServiceStudio.Verify.VerifyMessageId.ClientActionWithScreenDataAccessesOnLifecycleEvent,
                            destinationComment
                        )
                    );
                } else if (this.ShouldAvoidSlowActionCalls && state == BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.SlowActionCall) {
                    // Blocks get their own message id. The parent kind's display name is
                    // lower-cased before it goes into the message text.
                    AbstractObject parent = this.GetParent();
                    ServiceStudio.Verify.VerifyMessageId messageId = parent is NRNodes.WebBlock ? ServiceStudio.Verify.VerifyMessageId.Block_ClientActionWithServerRequestsOnLifecycleEvent : ServiceStudio.Verify.VerifyMessageId.ClientActionWithServerRequestsOnLifecycleEvent;
                    addMessage(
                        new ServiceStudio.Verify.VerifyMessage(
                            this,
                            NREvents.AbstractClientSideEvent.DestinationPropertyDescriptor,
                            messageId,
                            destinationComment,
                            parent.AbstractObjectKind.DisplayName.ToLower()
                        )
                    );
                }
            }

            /// <summary>
            /// Returns NoScalabilityIssues when the destination is missing or is not a client
            /// screen action flow. The stored ScalabilityWarning is read only for those flows.
            /// </summary>
            BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning CallingActionWithScalabilityWarning() {

                if (!(Destination is NRFlows.ClientScreenActionFlow)) {
                    return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.NoScalabilityIssues;
                }

                return ScalabilityWarning;
            }

            /// <summary>
            /// Keeps the warning tied to the current destination. A Destination update invalidates
            /// the stored state so it no longer reflects the previous flow.
            /// </summary>
            protected override void InnerOnPropertyUpdate(PropertyMetadata metadata) {
                base.InnerOnPropertyUpdate(metadata);

                if(metadata == NREvents.AbstractClientSideEvent.DestinationPropertyMetadata) {
                    InvalidateScalabilityWarning();
                }
            }

            /// <summary>
            /// The four switches below all default to false. With all of them false,
            /// CalculateScalabilityWarning falls through every branch and returns
            /// NoScalabilityIssues, so subclasses override them to enable each check.
            /// </summary>
            protected virtual Boolean ShouldAvoidSlowActionCalls => false;

            protected virtual Boolean ShouldShowWarningsWhenAccessingScreenData => false;

            protected virtual Boolean ShouldShowWarningsWhenSettingVariablesUsedInScreenData => false;

            protected virtual Boolean ShouldShowWarningsWhenAssigningModel => false;

            /// <summary>
            /// The first hit wins, in this priority order: AccessModelData, then
            /// SettingVariablesUsedInScreenData, then AccessScreenData, then SlowActionCall.
            /// AccessModelData comes from a flow assign writing into a data source, a RefreshQuery
            /// binding, or an OnAfterFetch argument. SlowActionCall is reported for an async
            /// destination flow.
            /// </summary>
            BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning CalculateScalabilityWarning() {

                if ((Destination as NRFlows.ClientScreenActionFlow) is NRFlows.ClientScreenActionFlow action) {
                    // Looks for enabled Assign nodes whose target variable refers to an object
                    // that is, or sits inside, a WebScreenDataSet or DataScreenActionFlow.
                    // Assignments with a null variable are skipped.
                    if (this.ShouldShowWarningsWhenAssigningModel &&
                            action.Nodes.NotDisabled<AbstractNode>().OfType<Nodes.Assign>().Any(node => node.Assignments.Any(assignment => assignment.Variable is not null && assignment.Variable.ReferedObjects.Any(target => target.IsOrIsInside(obj => obj is NRNodes.WebScreenDataSet || obj is NRFlows.DataScreenActionFlow))))) {
                        return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessModelData;
                    } else {
                        // The data-related checks share the enumerables set up below, so those are
                        // set up only when at least one of these switches is on.
                        Boolean shouldBeChecked = this.ShouldShowWarningsWhenAssigningModel || this.ShouldShowWarningsWhenSettingVariablesUsedInScreenData || this.ShouldShowWarningsWhenAccessingScreenData;
                        if (shouldBeChecked) {

                            // Variables used in screen data (the ones that are in the inputs, or local variables (those come from decisions))
                            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus> screenData = action.Parent.ScreenDataSets.Cast<ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus>().Concat(action.Parent.DataActions.Cast<ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus>());
                            // Takes the inputs and local variables of the screen or block that
                            // owns the destination flow.
                            System.Collections.Generic.IEnumerable<AbstractVariable> variablesUsedInScreen = action.Parent.InputParameters.Cast<AbstractVariable>().Concat(action.Parent.LocalVariables);
                            // Collects what the query parameters of the screen's data sets are bound
                            // to (the objects their value expressions refer to); data actions hold
                            // no query parameters.
                            System.Collections.Generic.IEnumerable<AbstractObject> screenModelReferences = screenData.OfType<Nodes.AbstractDataSet>().SelectMany(dataSet => dataSet.ImplicitParameters ?? Enumerable.Empty<DataSetImplicitParameter>()).Where(parameter => parameter.Value != null).SelectMany(parameter => parameter.Value.ReferedObjects);

                            // Model references
                            if (this.ShouldShowWarningsWhenAssigningModel) {
                                // Keeps the objects each screen variable refers to, but only
                                // widgets, variables, data sets or data actions directly under the
                                // flow's parent. The query is lazy, so it is evaluated only by the
                                // OnAfterFetch argument check below.
                                System.Collections.Generic.IEnumerable<AbstractObject> variablesUsedInScreenModelReferences = variablesUsedInScreen.SelectMany(v => v.ReferedObjects.Where(r => this.CheckObjectBelongsToScreenModel(r)));
                                // Any data set parameter bound to a RefreshQuery counts as model
                                // access.
                                if (screenModelReferences.Any(r => r is ServiceStudio.Model.Nodes.RefreshQuery)) {
                                    return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessModelData;
                                }

                                // Maps each reference to its parent. Model access is flagged when
                                // that parent is an Argument that is, or sits inside, an
                                // OnAfterFetch event.
                                if (screenModelReferences.Concat(variablesUsedInScreenModelReferences).Select(r => r.GetParent()).OfType<Argument>().Any(arg => arg.IsOrIsInside(obj => obj is NREvents.OnAfterFetch))) {
                                    return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessModelData;
                                }
                            }

                            // True for an object that is one of this screen's data sets or data
                            // actions. Used through IsOrIsInside, so a referer anywhere inside
                            // such a source qualifies.
                            System.Predicate<AbstractObject> refererIsDataSource = obj => obj is ServiceStudio.Model.Interfaces.IViewDataSourceWithDataFetchStatus dataSource && screenData.Contains(dataSource);

                            // Variables being used in screen data
                            if (this.ShouldShowWarningsWhenSettingVariablesUsedInScreenData) {
                                // A variable triggers the warning only when two things hold: an
                                // enabled referer lies in a screen data source, and some Assign in
                                // the destination flow targets it. For example, an input used in a
                                // data set filter and assigned in the flow yields
                                // SettingVariablesUsedInScreenData.
                                foreach (AbstractVariable variable in variablesUsedInScreen) {
                                    if (variable.ReferersNotDisabled().Any(referer => referer.IsOrIsInside(refererIsDataSource)) && HasAssignNodesThatReferObj(variable)) {
                                        return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.SettingVariablesUsedInScreenData;
                                    }
                                }
                            }

                            // Any data set parameter that has a value counts as screen data
                            // access, whatever it refers to.
                            if (this.ShouldShowWarningsWhenAccessingScreenData && screenModelReferences.Any()) {
                                return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.AccessScreenData;
                            }
                        }

                        // Also reached when the data checks found nothing. An async flow is
                        // reported only when this switch is on.
                        if (this.ShouldAvoidSlowActionCalls && action.IsAsync) {
                            return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.SlowActionCall;
                        }
                    }
                }
                return BridaNia.Model.Implementation.Enumerations.ClientSideActionScalabilityWarning.NoScalabilityIssues;
            }

            /// <summary>
            /// Casts Destination without a check. This relies on CalculateScalabilityWarning, its
            /// only caller here, having already matched a ClientScreenActionFlow.
            /// </summary>
            private bool CheckObjectBelongsToScreenModel(AbstractObject obj) {
                NRFlows.ClientScreenActionFlow action = this.Destination as NRFlows.ClientScreenActionFlow;

                return (obj.GetParent() == action.Parent && (obj is AbstractWidget || obj is AbstractVariable || obj is NRNodes.WebScreenDataSet || obj is NRFlows.DataScreenActionFlow));
            }

            /// <summary>
            /// An Assign matches when its target variable's referred objects contain obj.
            /// </summary>
            private bool HasAssignNodesThatReferObj(AbstractObject obj) {
                NRFlows.ClientScreenActionFlow action = this.Destination as NRFlows.ClientScreenActionFlow;
                return action.Nodes.OfType<Nodes.Assign>().Any(assign => assign.Assignments.Any(assignment => (assignment.Variable != null && assignment.Variable.ReferedObjects.Contains(obj))));
            }

            #endregion //InnerVerify

            /// <summary>
            /// Name of the action to be used references on JavaScript.
            /// </summary>
            public string HandlerName {
                // Computed from DisplayName on each read, so renaming the event changes the
                // handler name.
                get {
                    return StringUtils.FixName(this.DisplayName, false);
                }
            }
        }
    }
}
