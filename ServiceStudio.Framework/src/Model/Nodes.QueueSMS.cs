/*
 * Holds a queued SMS node's own state: an MSISDN expression, a delivery report setting and a
 * priority. It exposes that state to the visitor, property-descriptor and validation machinery.
 * Each private Set method returns early on an equal value. Otherwise, under the write lock, it
 * records an undoable field change, assigns the field and raises a property update event.
 * Descriptor listing and lookup by name handle these three properties on top of the base class's,
 * and validation adds an MSISDN check after the base checks.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class QueueSMS : AbstractQueueSMSContentNode
        {
            /// <summary>
            /// In this class, the field is assigned only inside SetMSISDN, so every change made
            /// here is recorded for undo.
            /// </summary>
            private AbstractExpression _msisdn;
            private BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance _deliveryReport;
            private BridaNia.Model.Implementation.Enumerations.Priority _priority;
            /// <summary>
            /// Per-node cache of the full descriptor list; it stays null until Properties is first
            /// read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            public sealed override AbstractQueueSMSContentNodeKind AbstractQueueSMSContentNodeKind
            {
                get
                {
                    // Every QueueSMS node returns the same shared kind instance for QueueSMS.Kind.
                    return AbstractQueueSMSContentNodeKind<QueueSMS.Kind>.Instance;
                }
            }

            #region Private methods

            /// <summary>
            /// Unchanged values do nothing; a change records an undoable field change under the
            /// write lock before writing.
            /// </summary>
            private void SetMSISDN(ServiceStudio.Expressions.AbstractExpression value, ServiceStudio.Model.SetReason reason)
            {
                // When the value is equal, nothing happens: no lock is taken, no undo entry is
                // made and no event is raised.
                if (_msisdn != value)
                {
                    // The finally block releases the lock even if recording the change or raising
                    // the event throws.
                    EnterWriteLock();
                    try
                    {
                        // The change is recorded before the assignment, while the field still
                        // holds the old value.
                        Operations.CreateChangeField(this, _msisdnGetter, _msisdnSetter, MSISDNPropertyDescriptor.PropertyCSharpType);
                        _msisdn = value;

                        // The update event may be skipped for this value, unlike the other
                        // setters, which always raise it.
                        if (!SkipPropertyUpdate(value)) { OnPropertyUpdate(MSISDNPropertyMetadata); }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same steps as SetMSISDN, except that the property update event is always
            /// raised once the value has changed.
            /// </summary>
            private void SetDeliveryReport(BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance value, ServiceStudio.Model.SetReason reason)
            {
                // Enumeration values compare by value, so assigning the current setting again is a
                // no-op.
                if (_deliveryReport != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _deliveryReportGetter, _deliveryReportSetter, DeliveryReportPropertyDescriptor.PropertyCSharpType);
                        _deliveryReport = value;
                        OnPropertyUpdate(DeliveryReportPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Follows the same pattern as SetDeliveryReport, applied to the priority field.
            /// </summary>
            private void SetPriority(BridaNia.Model.Implementation.Enumerations.Priority value, ServiceStudio.Model.SetReason reason)
            {
                if (_priority != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _priorityGetter, _prioritySetter, PriorityPropertyDescriptor.PropertyCSharpType);
                        _priority = value;
                        OnPropertyUpdate(PriorityPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Private methods

            /// <summary>
            /// An enumeration value indicating if the SMS delivery report should be enabled or disabled for the SMS Content or it should inherit the ESpace SMS Provider Configuration.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReport
            {
                get
                {
                    return _deliveryReport;
                }
                set
                {
                    // Assignments through the public property pass PropertyChanged as the reason.
                    SetDeliveryReport(value, ServiceStudio.Model.SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// The priority to be applied when sending an SMS.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Priority Priority
            {
                get
                {
                    return _priority;
                }
                set
                {
                    // Assignments through the public property pass PropertyChanged as the reason.
                    SetPriority(value, ServiceStudio.Model.SetReason.PropertyChanged);
                }
            }

            #region Visit methods

            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch lets the visitor run its QueueSMS-specific overload.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's own OnEnter result is returned unchanged to the recursive
                // traversal.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Called as the recursive traversal leaves this node, pairing with
                // CallOnEnterOfVisitor.
                visitor.OnExit(this);
            }

            #endregion Visit methods

            #region Properties

            public sealed override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // ToArray materializes the joined sequence, so later reads return the stored
                    // array instead of re-running Concat.
                    if (properties == null)
                    {
                        // Built once per node: the base descriptors followed by MSISDN, delivery
                        // report and priority.
                        properties = base.Properties.Concat(new PropertyDescriptor[]{MSISDNPropertyDescriptor, DeliveryReportPropertyDescriptor, PriorityPropertyDescriptor}).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// Exact, case-sensitive name match on the three own properties; any other name goes to
            /// the base.
            /// </summary>
            public sealed override PropertyDescriptor GetPropertyByName(string name)
            {
                // String equality here is ordinal, so "msisdn" does not match a descriptor named
                // "MSISDN".
                if (name == MSISDNPropertyDescriptor.Name)
                {
                    return MSISDNPropertyDescriptor;
                }
                else if (name == DeliveryReportPropertyDescriptor.Name)
                {
                    return DeliveryReportPropertyDescriptor;
                }
                else if (name == PriorityPropertyDescriptor.Name)
                {
                    return PriorityPropertyDescriptor;
                }
                // Names not owned by this class, including null, are resolved by the base class.
                return base.GetPropertyByName(name);
            }

            #endregion Properties

            protected override void ValidateProperties(System.Action<VerifyMessage> addMessage)
            {
                // Base checks run first, so their messages come before the MSISDN message.
                base.ValidateProperties(addMessage);
                // Only MSISDN is checked here; delivery report and priority get no validation in
                // this override.
                MSISDNPropertyDescriptor.Validate(this, addMessage);
            }
        }
    }
}
