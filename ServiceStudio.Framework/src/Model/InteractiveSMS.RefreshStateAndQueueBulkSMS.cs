/*
 * Two partial node classes get their merge, refresh, property-list and setter logic here. In
 * InteractiveSMS, merging copies priority, delivery report and large account from the matched
 * foreign node. A large account that cannot be mapped into the local tree is kept as a
 * PreviousValue, which InnerRefreshState later resolves by name or registers with the owning
 * eSpace. QueueBulkSMS setters share one pattern: compare with the field, take the write lock,
 * call Operations.CreateChangeField while the old value is still stored, assign, update referer
 * links and named references, then raise OnPropertyUpdate. Both classes build their property
 * descriptor lists lazily and keep them cached.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using static BridaNia.Model.Implementation.CollectionIndex;

namespace ServiceStudio.Model;

public static partial class Nodes
{
    public sealed partial class InteractiveSMS
    {
        /// <summary>
        /// Static, so every InteractiveSMS shares one list; it is built on the first read of
        /// SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static cache of the descriptors inherited from the base node types; it is filled inside
        /// the type lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static cache holding the inherited descriptors followed by the specific ones, after
        /// CustomizePropertiesOrder has run on the combined list.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Properties that Match says to skip are added to skippedProperties; the rest are copied
        /// from the foreign node with SetReason.Merge. The large account runs last because its
        /// early return must not cut off the other properties.
        /// </summary>
        internal override void MergeRegularProperties( HashSet< PropertyMetadata > skippedProperties )
        {
            base.MergeRegularProperties( skippedProperties );

            // The cast assumes the matched foreign object is also an InteractiveSMS; with any
            // other type it throws InvalidCastException.
            Nodes.InteractiveSMS foreignObject = ( Nodes.InteractiveSMS )Match.ForeignObject;

            if ( Match.SkipProperty( PreviousLargeAccountValuePropertyMetadata ) )
            {
                skippedProperties.Add( PreviousLargeAccountValuePropertyMetadata );
            }
            else
                SetPreviousLargeAccountValue( foreignObject.PreviousLargeAccountValue, SetReason.Merge );

            if ( Match.SkipProperty( PriorityPropertyMetadata ) )
            {
                skippedProperties.Add( PriorityPropertyMetadata );
            }
            else
                SetPriority( foreignObject.Priority, SetReason.Merge );

            if ( Match.SkipProperty( DeliveryReportPropertyMetadata ) )
            {
                skippedProperties.Add( DeliveryReportPropertyMetadata );
            }
            else
                SetDeliveryReport( foreignObject.DeliveryReport, SetReason.Merge );

            if ( Match.SkipProperty( LargeAccountPropertyMetadata ) )
            {
                skippedProperties.Add( LargeAccountPropertyMetadata );
                // Returning here only skips the large account handling, because every other
                // property has already been handled above.
                return;
            }

            Nodes.ApplicationPhone foreignValue = foreignObject.LargeAccount;
            // A null foreign reference skips the ForeignToLocal lookup, so a cleared large account
            // merges as null.
            Nodes.ApplicationPhone localValue = foreignValue == null ? null : ( Nodes.ApplicationPhone )MatchTree.ForeignToLocal( foreignValue );
            
            if ( localValue != null && localValue.IsZombie )
                localValue = null; // a zombie cannot be referenced

            if ( localValue is null && foreignValue != null )
            {
                // Objects names can be changed at different times
                // Example: the user changes the name of the ApplicationPhone before the SMS.
                // In order to handle this situation and maintain the SMS pointing to the right object
                // we store the referenced object name as a previous value which will be handled
                // during the AfterMerge method.
                PreviousLargeAccountValue = new PreviousValue( this, foreignValue );
            }

            // Runs even when localValue is null. For example, if the foreign ApplicationPhone has
            // no local match, LargeAccount becomes null here and only the PreviousValue stored
            // above still identifies the target.
            SetLargeAccount( localValue, SetReason.Merge );
        }

        public override sealed ScopeEntry AsScopeEntry( ScopeEntry parent, AbstractObject context )
        {
            return new InteractiveSMSScopeEntry( parent, context, this );
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new InteractiveSMSScopeCache( this );
        }

        protected override void InnerRefreshState(
            RefreshReason reason,
            System.Func< PropertyMetadata, bool > wasSet,
            System.Func< string, ServiceStudio.Import.IImportAdditionalData > additionalDataGetter )
        {
            // Base refresh runs first so inherited state is settled before the large account is
            // repaired.
            base.InnerRefreshState( reason, wasSet, additionalDataGetter );

            // Repair only happens after an import or a merge, only while a previous value is
            // pending, and never on a zombie node.
            if ( ( reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject ) && PreviousLargeAccountValue != null && !IsZombie )
            {
                if ( LargeAccount is not null )
                {
                    // A current reference that still passes the descriptor check wins, and the
                    // pending previous value is dropped.
                    if ( LargeAccountPropertyDescriptor.IsValid( this, LargeAccount ) )
                    {
                        PreviousLargeAccountValue = null;
                    }
                    else
                    {
                        // The current reference is invalid, so the descriptor tries to find the
                        // target again from the stored previous value.
                        LargeAccount = LargeAccountPropertyDescriptor.GetValueByPreviousValue( this, PreviousLargeAccountValue );
                        if ( LargeAccount == null )
                        {
                            // Lookup failed, so the pending value is registered with the owning
                            // eSpace as a named reference and is not cleared.
                            OwnerESpace.RegisterNamedReference( this, PreviousLargeAccountValue );
                        }
                        else
                        {
                            PreviousLargeAccountValue = null;
                        }
                    }
                }
                else
                {
                    // Same lookup as above for the case where no large account is set, such as
                    // after the merge stored only a previous value.
                    LargeAccount = LargeAccountPropertyDescriptor.GetValueByPreviousValue( this, PreviousLargeAccountValue );
                    if ( LargeAccount == null )
                    {
                        OwnerESpace.RegisterNamedReference( this, PreviousLargeAccountValue );
                    }
                    else
                    {
                        PreviousLargeAccountValue = null;
                    }
                }
            }

            if ( reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject )
            {
                // Runs after every import or merge refresh, whether or not a previous value was
                // pending.
                LargeAccountPropertyDescriptor.CoerceValueAndKeepPrevious( this );
            }
        }

        protected override List< IPropertyDescriptor > SpecificPropertyCollection
        {
            get
            {
                // Built once, on first access, and then reused by every instance;
                // PropertyCollection reads this inside its lock.
                return specificProperties ??= new List< IPropertyDescriptor >
                {
                    PriorityPropertyDescriptor,
                    DeliveryReportPropertyDescriptor,
                    LargeAccountPropertyDescriptor
                };
            }
        }

        protected override List< IPropertyDescriptor > PropertyCollection
        {
            get
            {
                // Locking on the type object makes the lazy build of the shared static lists
                // happen on one thread at a time.
                lock ( typeof ( Nodes.InteractiveSMS ) )
                {
                    inheritedProperties ??= new List< IPropertyDescriptor >
                    {
                        AbstractContentNode.NamePropertyDescriptor,
                        AbstractSMSContentNode.DescriptionPropertyDescriptor,
                        EncodingPropertyDescriptor,
                        AbstractSMSContentNode.PhoneSlotPropertyDescriptor,
                        AbstractSMSContentNode.BillingDescriptionPropertyDescriptor,
                        AbstractSMSContentNode.BillingCodePropertyDescriptor,
                        MaxLengthPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor( BridaNia.Model.Implementation.CollectionIndex.SMSPatterns, "SMSPatterns" ),
                    };

                    if ( propertyCollection == null )
                    {
                        // Inherited descriptors come first, then the specific ones. For example, 8
                        // inherited plus 3 specific gives 11 entries, which
                        // CustomizePropertiesOrder may then reorder.
                        propertyCollection = ((IEnumerable< IPropertyDescriptor >)inheritedProperties).Concat( SpecificPropertyCollection ).ToList();
                        CustomizePropertiesOrder( propertyCollection );
                    }

                    return propertyCollection;
                }
            }
        }


        /// <summary>
        /// After the base invalidation, each CustomEventHandler referring to this node whose
        /// Handler is this node has its self-verify cache invalidated.
        /// </summary>
        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();

            /* Invalidate References */
            ReferersOfType< ServiceStudio.Model.CustomEventHandler >().Where( e => e.Handler == this ).Apply( o =>
                                {
                                    o.InvalidateSelfVerifyCache();
                                } );
        }
        /// <summary>
        /// Constant answers: the node is never a frequent destination and supplies no navigation
        /// label for any target.
        /// </summary>
        public bool IsFrequentDestination { get { return false; } }
        public string GetNavigationLinkLabel( AbstractNode targetNode )
        {
            return null;
        }
    }

    public sealed partial class QueueBulkSMS
    {
        /// <summary>
        /// Per-instance cache, unlike the static lists in InteractiveSMS; it is filled on the first
        /// read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        public sealed override AbstractQueueSMSContentNodeKind AbstractQueueSMSContentNodeKind
        {
            get
            {
                return Nodes.QueueBulkSMS.Kind.Instance;
            }
        }
        /// <summary>
        /// An unchanged value returns at once, so no lock is taken, no change is recorded and no
        /// update is raised.
        /// </summary>
        private void SetMSISDNList( ServiceStudio.Expressions.AbstractExpression value, SetReason reason )
        {
            if ( _msisdnList != value )
            {
                EnterWriteLock();
                try
                {
                    // Called before the assignment, so the change record is created while the
                    // field still holds the old expression.
                    Operations.CreateChangeField< Nodes.QueueBulkSMS, ServiceStudio.Expressions.AbstractExpression >( this, _msisdnListGetter, _msisdnListSetter, MSISDNListPropertyDescriptor.PropertyCSharpType );
                    _msisdnList = value;

                    // Unlike the other setters, the update notification here depends on
                    // SkipPropertyUpdate for the new value.
                    if ( !SkipPropertyUpdate( value ) )
                        OnPropertyUpdate( MSISDNListPropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the referer links in step: the new attribute gains this node as a referer before
        /// the old one loses it.
        /// </summary>
        private void SetMSISDNAttributeParent( ServiceStudio.Model.AbstractAttribute value, SetReason reason )
        {
            if ( _msisdnAttributeParent != value )
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _msisdnAttributeParent;
                    Operations.CreateChangeField< Nodes.QueueBulkSMS, ServiceStudio.Model.AbstractAttribute >( this, _msisdnAttributeParentGetter, _msisdnAttributeParentSetter, MSISDNAttributeParentPropertyDescriptor.PropertyCSharpType );
                    _msisdnAttributeParent = value;
                    if ( _msisdnAttributeParent != null ) _msisdnAttributeParent.AddReferer( this );
                    if ( oldValue != null ) oldValue.RemoveReferer( this );

                    OnPropertyUpdate( MSISDNAttributeParentPropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Besides swapping referers, this setter decides whether a PreviousValue must be kept for
        /// the attribute that was removed.
        /// </summary>
        private void SetMSISDNAttribute( ServiceStudio.Model.AbstractAttribute value, SetReason reason )
        {
            if ( _msisdnAttribute != value )
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _msisdnAttribute;
                    Operations.CreateChangeField< Nodes.QueueBulkSMS, ServiceStudio.Model.AbstractAttribute >( this, _msisdnAttributeGetter, _msisdnAttributeSetter, MSISDNAttributePropertyDescriptor.PropertyCSharpType );
                    _msisdnAttribute = value;
                    if ( _msisdnAttribute != null ) _msisdnAttribute.AddReferer( this );
                    if ( oldValue != null ) oldValue.RemoveReferer( this );
                    // For example, when the attribute is cleared with SetReason.ReferenceReplaced
                    // on a live node, the old attribute is kept as a PreviousValue. Clearing it
                    // with PropertyChanged leaves any pending previous value untouched. Any
                    // non-null value clears it.
                    if ( value == null )
                    {
                        if ( reason == SetReason.ReferenceReplaced && !IsZombie )
                            PreviousMSISDNAttributeValue = new PreviousValue( this, oldValue );
                    }
                    else PreviousMSISDNAttributeValue = null;

                    OnPropertyUpdate( MSISDNAttributePropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the owning eSpace's named-reference registration in step with this field: the old
        /// value is unregistered before the change and the new one registered after it.
        /// </summary>
        private void SetPreviousMSISDNAttributeValue( ServiceStudio.Model.PreviousValue value, SetReason reason )
        {
            if ( _previousMSISDNAttributeValue != value )
            {
                EnterWriteLock();
                try
                {
                    // Unregistering before the assignment uses the old value while it is still in
                    // the field.
                    if ( _previousMSISDNAttributeValue is not null )
                    {
                        OwnerESpace.UnregisterNamedReference( this, _previousMSISDNAttributeValue );
                    }

                    Operations.CreateChangeField< Nodes.QueueBulkSMS, ServiceStudio.Model.PreviousValue >( this, _previousMSISDNAttributeValueGetter, _previousMSISDNAttributeValueSetter, PreviousMSISDNAttributeValuePropertyDescriptor.PropertyCSharpType );
                    _previousMSISDNAttributeValue = value;

                    // A null value leaves nothing registered, so clearing the field also ends
                    // name-based tracking.
                    if ( _previousMSISDNAttributeValue is not null )
                    {
                        OwnerESpace.RegisterNamedReference( this, _previousMSISDNAttributeValue );
                    }
                    OnPropertyUpdate( PreviousMSISDNAttributeValuePropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Follows the common setter pattern with no referer bookkeeping, since the value is an
        /// enumeration.
        /// </summary>
        private void SetDeliveryReport( BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance value, SetReason reason )
        {
            if ( _deliveryReport != value )
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField< Nodes.QueueBulkSMS, BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance >( this, _deliveryReportGetter, _deliveryReportSetter, DeliveryReportPropertyDescriptor.PropertyCSharpType );
                    _deliveryReport = value;

                    OnPropertyUpdate( DeliveryReportPropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetDeliveryReport; the update is raised only when the priority actually
        /// changes.
        /// </summary>
        private void SetPriority( BridaNia.Model.Implementation.Enumerations.Priority value, SetReason reason )
        {
            if ( _priority != value )
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField< Nodes.QueueBulkSMS, BridaNia.Model.Implementation.Enumerations.Priority >( this, _priorityGetter, _prioritySetter, PriorityPropertyDescriptor.PropertyCSharpType );
                    _priority = value;

                    OnPropertyUpdate( PriorityPropertyMetadata );
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The public setters all pass SetReason.PropertyChanged. As a result, setting
        /// MSISDNAttribute to null through the property never creates a PreviousValue.
        /// </summary>
        public ServiceStudio.Model.AbstractAttribute MSISDNAttributeParent { get { return _msisdnAttributeParent; } set { SetMSISDNAttributeParent( value, SetReason.PropertyChanged ); } }
        public ServiceStudio.Model.AbstractAttribute MSISDNAttribute { get { return _msisdnAttribute; } set { SetMSISDNAttribute( value, SetReason.PropertyChanged ); } }
        /// <summary>
        /// Private setter: outside code can read the pending previous value but can only change it
        /// indirectly through SetMSISDNAttribute.
        /// </summary>
        public ServiceStudio.Model.PreviousValue PreviousMSISDNAttributeValue { get { return _previousMSISDNAttributeValue; } private set { SetPreviousMSISDNAttributeValue( value, SetReason.PropertyChanged ); } }
        public BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance DeliveryReport { get { return _deliveryReport; } set { SetDeliveryReport( value, SetReason.PropertyChanged ); } }
        public BridaNia.Model.Implementation.Enumerations.Priority Priority { get { return _priority; } set { SetPriority( value, SetReason.PropertyChanged ); } }

        /// <summary>
        /// Double dispatch: the visitor's overload for QueueBulkSMS is chosen at compile time from
        /// the static type of this.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public override sealed void Accept( Visitor visitor )
        {
            visitor.Visit( this );
        }

        /// <summary>
        /// Lets a recursive visitor decide, through the returned VisitorResult, how traversal
        /// continues into this node.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override sealed VisitorResult CallOnEnterOfVisitor( RecursiveVisitor visitor )
        {
            return visitor.OnEnter( this );
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected override sealed void CallOnExitOfVisitor( RecursiveVisitor visitor )
        {
            visitor.OnExit( this );
        }

        public override IEnumerable< ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor > Properties
        {
            get
            {
                // Built on first access as the base descriptors followed by the six local ones,
                // then reused for this instance.
                if ( properties == null )
                {
                    var localProperties = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]
                    {
                        MSISDNListPropertyDescriptor,
                        MSISDNAttributeParentPropertyDescriptor,
                        MSISDNAttributePropertyDescriptor,
                        PreviousMSISDNAttributeValuePropertyDescriptor,
                        DeliveryReportPropertyDescriptor,
                        PriorityPropertyDescriptor,
                    };

                    properties = base.Properties.Concat( localProperties ).ToArray();
                }

                return properties;
            }
        }

        /// <summary>
        /// Local names are checked first, so a local descriptor takes precedence over a base one
        /// with the same name; unknown names go to the base lookup.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName( string name )
        {
            if ( name == MSISDNListPropertyDescriptor.Name )
                return MSISDNListPropertyDescriptor;
            if ( name == MSISDNAttributeParentPropertyDescriptor.Name )
                return MSISDNAttributeParentPropertyDescriptor;
            if ( name == MSISDNAttributePropertyDescriptor.Name )
                return MSISDNAttributePropertyDescriptor;
            if ( name == PreviousMSISDNAttributeValuePropertyDescriptor.Name )
                return PreviousMSISDNAttributeValuePropertyDescriptor;
            if ( name == DeliveryReportPropertyDescriptor.Name )
                return DeliveryReportPropertyDescriptor;
            if ( name == PriorityPropertyDescriptor.Name )
                return PriorityPropertyDescriptor;

            return base.GetPropertyByName( name );
        }

        /// <summary>
        /// Base checks run first. Then the MSISDN list expression is validated and MSISDNAttribute
        /// is checked as mandatory; the other local properties get no extra checks here.
        /// </summary>
        protected override void ValidateProperties( System.Action< ServiceStudio.Verify.VerifyMessage > addMessage )
        {
            base.ValidateProperties( addMessage );
            MSISDNListPropertyDescriptor.Validate( this, addMessage );
            MSISDNAttributePropertyDescriptor.ValidateMandatory( this, addMessage );
        }
    }
}
