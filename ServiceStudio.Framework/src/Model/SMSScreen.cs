/*
 * Holds three editable settings of an SMS screen node: a frequent-destination flag, a
 * delivery-report setting and a priority. It exposes them to undo, change notification, visitors
 * and property lookup. Each public setter calls a private Set method. When the value differs, that
 * method takes the node's write lock, records an undo entry through the field's getter and setter,
 * stores the value, raises a property update and releases the lock in a finally block. Properties
 * appends the three descriptors to the base list and caches the result, and GetPropertyByName
 * checks these three names before deferring to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class SMSScreen : Nodes.AbstractNonQueueSMSContentNode, ServiceStudio.Model.Interfaces.ISMSDestinationWithUrl,
            ServiceStudio.Model.Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks {
            private bool _isFrequentDestination;
            private BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance _deliveryReport;
            private BridaNia.Model.Implementation.Enumerations.Priority _priority;
            /// <summary>
            /// Cache of the combined descriptor list; it stays null until Properties is first read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            void SetIsFrequentDestination(bool value, SetReason reason) {
                // An equal value returns at once, so reassigning the current value takes no lock,
                // records no undo step and raises no update.
                if (_isFrequentDestination != value) {
                    EnterWriteLock();
                    try {
                        // The undo entry is recorded before the assignment below, while the field
                        // still holds the previous value.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _isFrequentDestinationGetter, _isFrequentDestinationSetter,
                            IsFrequentDestinationPropertyDescriptor.PropertyCSharpType);
                        _isFrequentDestination = value;
                        OnPropertyUpdate(IsFrequentDestinationPropertyMetadata);
                    } finally {
                        // Runs even if undo recording or the update notification throws, so the
                        // write lock is released on every path out of the try block.
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same compare, lock, record-undo, assign and notify sequence as
            /// SetIsFrequentDestination, here for the delivery report.
            /// </summary>
            void SetDeliveryReport(BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance value, SetReason reason) {
                if (_deliveryReport != value) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _deliveryReportGetter, _deliveryReportSetter,
                            DeliveryReportPropertyDescriptor.PropertyCSharpType);
                        _deliveryReport = value;
                        OnPropertyUpdate(DeliveryReportPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same compare, lock, record-undo, assign and notify sequence, here for
            /// the priority.
            /// </summary>
            void SetPriority(BridaNia.Model.Implementation.Enumerations.Priority value, SetReason reason) {
                if (_priority != value) {
                    EnterWriteLock();
                    try {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _priorityGetter, _prioritySetter,
                            PriorityPropertyDescriptor.PropertyCSharpType);
                        _priority = value;
                        OnPropertyUpdate(PriorityPropertyMetadata);
                    } finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            ///   Specifies whether to treat the SMS destination as frequent.<para>Type: Boolean</para>
            /// </summary>
            public bool IsFrequentDestination {
                get {
                    return _isFrequentDestination;
                }
                set {
                    // Assigning the property goes through the Set method with
                    // SetReason.PropertyChanged, so a direct assignment is undoable and notifies
                    // listeners.
                    SetIsFrequentDestination(value, SetReason.PropertyChanged);
                }
            }
            public BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReport {
                get {
                    return _deliveryReport;
                }
                set {
                    SetDeliveryReport(value, SetReason.PropertyChanged);
                }
            }
            public BridaNia.Model.Implementation.Enumerations.Priority Priority {
                get {
                    return _priority;
                }
                set {
                    SetPriority(value, SetReason.PropertyChanged);
                }
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {
                // Double dispatch: this picks the visitor's overload for SMSScreen.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override global::ServiceStudio.Model.VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
                // Returns the visitor's OnEnter result for this node; CallOnExitOfVisitor below
                // supplies the matching OnExit call.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
                visitor.OnExit(this);
            }

            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    // The list is built once and stored as an array, so later reads return that
                    // same array without reading base.Properties again. Its order is the base
                    // descriptors first, then IsFrequentDestination, DeliveryReport and Priority.
                    if (properties == null) {
                        properties = base.Properties.Concat(new PropertyDescriptor[] {
                            IsFrequentDestinationPropertyDescriptor, DeliveryReportPropertyDescriptor, PriorityPropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name) {
                // Names are compared with string equality, which is case-sensitive. A name
                // matching one of these three is answered here before the base class sees it, and
                // any other name falls through to base.GetPropertyByName.
                if (name == IsFrequentDestinationPropertyDescriptor.Name) {
                    return IsFrequentDestinationPropertyDescriptor;
                }
                else if (name == DeliveryReportPropertyDescriptor.Name) {
                    return DeliveryReportPropertyDescriptor;
                }
                else if (name == PriorityPropertyDescriptor.Name) {
                    return PriorityPropertyDescriptor;
                }
                else {
                    return base.GetPropertyByName(name);
                }
            }

            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage) {
                // No checks are added for the three properties of this node; only base validation
                // runs.
                base.ValidateProperties(addMessage);
            }

        }
    }
}
