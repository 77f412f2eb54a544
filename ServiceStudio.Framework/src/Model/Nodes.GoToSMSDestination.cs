/*
 * Defines two partial model node types. GoToSMSDestination holds a nullable reference to an SMS
 * destination with a URL, together with a PreviousValue that keeps the target's name while the
 * reference is unresolved. The node saves and loads both in binary and XML form, merges them,
 * rebinds by name when a target is renamed, and tries to resolve the reference after an import or
 * merge. The InteractiveSMS part adds setters for priority, delivery report and large account.
 * Each setter changes state under the write lock, calls Operations.CreateChangeField before
 * assigning, and raises a property update afterwards. The LargeAccount setter also keeps referer
 * links and the space's named-reference registry in step.
 */
#pragma warning disable 162

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ServiceStudio.Model;
using ServiceStudio.Undo;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.UserSettings;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model;
using static BridaNia.Model.Service;



#nullable enable

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class GoToSMSDestination : AbstractGoToDestinationNode, Interfaces.ISMSDestination, Interfaces.IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Static descriptor lists shared by every instance and built on first use by
            /// SpecificPropertyCollection and PropertyCollection.
            /// </summary>
            private static List<PropertyDescriptors.IPropertyDescriptor> specificProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
            private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Static delegates that read and write the backing fields directly, so callers holding
            /// them bypass the Destination and PreviousDestinationValue property setters.
            /// </summary>
            private static readonly Func<GoToSMSDestination, Interfaces.ISMSDestinationWithUrl?> _destinationGetter = (obj) => obj._destination;
            private static readonly Action<GoToSMSDestination, Interfaces.ISMSDestinationWithUrl?> _destinationSetter = (obj, val) => obj._destination = val;
            private static readonly Func<GoToSMSDestination, PreviousValue?> _previousDestinationValueGetter = (obj) => obj._previousDestinationValue;
            private static readonly Action<GoToSMSDestination, PreviousValue?> _previousDestinationValueSetter = (obj, val) => obj._previousDestinationValue = val;
        /// <summary>
        /// Metadata key for the stored fallback name of Destination. Serialize,
        /// SavePropertyAttributes, the merge code and the merge event code all test against this
        /// key.
        /// </summary>
        public static readonly PropertyMetadata PreviousDestinationValuePropertyMetadata = new PropertyMetadata("PreviousDestinationValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);

        /// <summary>
        /// Metadata key for Destination itself, checked by binary and XML saving, merge skipping
        /// and merge events.
        /// </summary>
        public static readonly PropertyMetadata DestinationPropertyMetadata = new PropertyMetadata("Destination", "Destination", false, String.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);

#region Properties Metadata
#endregion
#region Properties Descriptors
        /// <summary>
        /// The accessors passed here go through the Destination and PreviousDestinationValue
        /// properties, not the fields. This pairing lets IsValid, GetValueByPreviousValue and
        /// CoerceValueAndKeepPrevious reach both values from the descriptor alone.
        /// </summary>
        public static readonly PropertyDescriptors.DestinationPropertyDescriptor<GoToSMSDestination, Interfaces.ISMSDestinationWithUrl?> DestinationPropertyDescriptor = new PropertyDescriptors.DestinationPropertyDescriptor<GoToSMSDestination, Interfaces.ISMSDestinationWithUrl?>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Reference, "Destination", "Destination", "ServiceStudio.Framework/Images/SMSLink.ico", null, false, false, false, true, true, false, false, ((Interfaces.IObject obj) => null), null), ((GoToSMSDestination o) => DestinationPropertyMetadata), (obj) => obj.Destination, (obj, val) => obj.Destination = val, (obj) => obj.PreviousDestinationValue, (obj, val) => obj.PreviousDestinationValue = val);

        /// <summary>
        /// Takes DestinationPropertyDescriptor as an argument. Static initializers run in textual
        /// order, so that field must stay declared above this one, or null would be passed here.
        /// </summary>
        public static readonly PropertyDescriptors.PreviousValuePropertyDescriptor<GoToSMSDestination> PreviousDestinationValuePropertyDescriptor = new PropertyDescriptors.PreviousValuePropertyDescriptor<GoToSMSDestination>(new PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.PreviousValue, "PreviousDestinationValue", "PreviousDestinationValue", null, null, true, false, false, false, false, false, false, ((Interfaces.IObject obj) => null), null), ((GoToSMSDestination o) => PreviousDestinationValuePropertyMetadata), (obj) => obj.PreviousDestinationValue, DestinationPropertyDescriptor);
#endregion

        /// <summary>
        /// These typed constructors only cast the parent and forward to the common constructor, so
        /// every accepted parent kind takes the same initialization path.
        /// </summary>
        public GoToSMSDestination(AbstractEntity parent) : this((Interfaces.IParent<AbstractNode>)parent) {}
        public GoToSMSDestination(AbstractFlow parent) : this((Interfaces.IParent<AbstractNode>)parent) {}
        public GoToSMSDestination(NRNodes.AbstractWebInteractiveContentNode parent) : this((Interfaces.IParent<AbstractNode>)parent) {}

        /// <summary>
        /// Creates a new node under a parent and runs OnAfterInit while holding the write lock.
        /// </summary>
        public GoToSMSDestination(Interfaces.IParent<AbstractNode> parent)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                // The finally block releases the lock even if OnAfterInit throws.
                this.OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor that does no initialization of its own: it neither runs OnAfterInit
        /// nor takes the lock.
        /// </summary>
        private GoToSMSDestination(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Same setup as the parent-only constructor, but with an explicit object key supplied by
        /// the caller.
        /// </summary>
        [ModelAPIConstructor]
        internal GoToSMSDestination(Interfaces.IParent<AbstractNode> parent, ObjectKey key)
            : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                this.OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used for reading from a stream (Undo) or in case of copy/paste (ISSSerializable).
        /// </summary>
        /// <param name="reader">The reader to be used for deserialization.</param>
        public GoToSMSDestination(IUndoDeserializer reader)
            : base(reader)
        {
            // The base constructor consumes its own part of the stream first. These two reads then
            // take the destination and previous value in the same order that Serialize writes
            // them.
            reader.Read(out _destination!);
            reader.Read(out _previousDestinationValue);
        }

        public override void Serialize(IBinarySerializer writer)
        {
            // Base state is written first, matching the order in which the deserializing
            // constructor reads.
            base.Serialize(writer);
            // Each field is written only when the writer selects its metadata.
            if (writer.ShouldSerialize(DestinationPropertyMetadata))
                writer.Write(_destination!);
            if (writer.ShouldSerialize(PreviousDestinationValuePropertyMetadata))
                writer.Write(_previousDestinationValue);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The reference is loaded with this node as referer. The fallback name is loaded
            // independently, so both can be non-null after loading.
            _destination = loader.LoadReference<Interfaces.ISMSDestinationWithUrl>(this, DestinationPropertyMetadata);
            _previousDestinationValue = loader.GetPreviousValue(PreviousDestinationValuePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The reference is saved together with its previous-value metadata. If no destination
            // is set, null is passed.
            if (saver.ShouldSave(this, DestinationPropertyMetadata))
                saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, _destination == null ? null : _destination.AsAbstractObject);
            // The fallback name is written as an attribute only while no destination is bound. For
            // example, with Destination null and a previous name kept, the attribute is written;
            // once a destination is set, nothing is written for it.
            if (saver.ShouldSave(this, PreviousDestinationValuePropertyMetadata))
                if (_previousDestinationValue != null && _destination == null)
                    saver.AddAttribute(PreviousDestinationValuePropertyMetadata, _previousDestinationValue);
        }

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            // The cast to object makes this an identity comparison between the replaced object and
            // the current target.
            if (_destination != null && (object)previousObject == _destination.AsAbstractObject)
            {
                // The "as" cast yields null when the new object is not an SMS destination with
                // URL. The reference is then cleared, with ReferenceReplaced passed as the reason.
                Interfaces.ISMSDestinationWithUrl? destination = newObject as Interfaces.ISMSDestinationWithUrl;
                SetDestination(destination, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // The field below is cleared directly, with no change record and no property update.
            // The assertion requires this to happen only while change tracking is off.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_destination != null && (object)previousObject == _destination.AsAbstractObject)
            {
                _destination = null;
            }
        }

        /// <summary>
        /// Yields every reference from the base, then the destination when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject item in base.ReferedObjects)
                {
                    yield return item;
                }
                if (_destination != null)
                {
                    yield return _destination.AsAbstractObject;
                }
            }
        }

        /// <summary>
        /// Returns true when this node has nothing to rebind to the renamed object. It returns
        /// false when the new name matches the stored previous name but the object cannot be bound.
        /// </summary>
        bool Interfaces.IObjectWithPropertiesReferedByName.Rebind(Interfaces.IReferedByName renamedObj)
        {
            bool result = true;
            // The old name is the name used in reference from this node's point of view. The new
            // name is the object's current Name.
            string previousRefName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string newRefName = renamedObj.AsAbstractObject.Name;
#pragma warning disable 163
            // Rebinding is tried only if a previous value exists and the new name equals its
            // PreviousName, ignoring case. For example, a stored name "Welcome" matches a new name
            // "welcome".
            if (PreviousDestinationValue != null && newRefName.EqualsIgnoreCase(PreviousDestinationValue.PreviousName))
            {
                // A name match on an object that is not an SMS destination with URL counts as a
                // failure, not as a skip.
                if (renamedObj is not Interfaces.ISMSDestinationWithUrl reference)
                {
                    result = false;
                }
                else if (
                  previousRefName.EqualsIgnoreCase(PreviousDestinationValue.PreviousNameUsedInReference) &&
                    DestinationPropertyDescriptor.IsValid(this, renamedObj) == true && IsValidValueForPropertyRebind(DestinationPropertyDescriptor,renamedObj) == true)
                {
                    // The binding is set first and the fallback name is cleared after it, so the
                    // node never ends up with neither.
                    Destination = reference;
                    PreviousDestinationValue = null;
                }
                else result = false;
            }
#pragma warning restore 163
            return result;
        }

        IEnumerable<string> Interfaces.IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get
            {
#pragma warning disable 163
                // Yields at most one name: the stored previous name while the reference is
                // unresolved.
                if (PreviousDestinationValue != null)
                    yield return PreviousDestinationValue.PreviousName;
#pragma warning restore 163
            }
        }

#region / Merge



        /// <summary>
        /// After the base events, raises one property update for each of the two properties the
        /// merge actually set.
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

        /// <param name="skippedProperties">The list of properties that where not merged.</param>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata>? skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // Requires Match to be set. The other side of the match is read through its
            // ForeignObject.
            var localMatch = (GoToSMSDestination)Match!.ForeignObject;
            // Skipped properties are added to skippedProperties, which must then be non-null. The
            // previous value is merged before Destination, so the code below can replace it.
            if (Match.SkipProperty(PreviousDestinationValuePropertyMetadata)) skippedProperties!.Add(PreviousDestinationValuePropertyMetadata);
            else SetPreviousDestinationValue(localMatch.PreviousDestinationValue, SetReason.Merge);
            if (Match.SkipProperty(DestinationPropertyMetadata)) skippedProperties!.Add(DestinationPropertyMetadata);
            else
            {
                var destination = localMatch.Destination;
                // The other side's destination is mapped to its local counterpart. With no
                // destination there, the result is null.
                var destinationToSet = destination == null ? null : (Interfaces.ISMSDestinationWithUrl?)MatchTree!.ForeignToLocal(destination.AsAbstractObject);
                // A mapped object marked as zombie is treated as if no local counterpart existed.
                if (destinationToSet != null && destinationToSet.AsAbstractObject.IsZombie) destinationToSet = null;
                // If the other side had a destination but no usable local one exists, a fresh
                // PreviousValue is built from that destination. It overrides the value merged
                // above, so the name survives for later resolution.
                if (destinationToSet == null && destination != null)
                {
                   PreviousDestinationValue = new PreviousValue(this, destination);
                }
                SetDestination(destinationToSet, SetReason.Merge);
            }
        }
        /// <summary>
        /// Wraps this node in its own scope entry type for the given parent and context.
        /// </summary>
        public sealed override ScopeEntry? AsScopeEntry(ScopeEntry? parent, AbstractObject context)
        {
            return new GoToSMSDestinationScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies a scope cache specific to this node type.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new GoToSMSDestinationScopeCache(this);
        }

        /// <summary>
        /// After an import or merge, tries to turn a stored fallback name into a real destination.
        /// A node that is a zombie or has no previous value is left alone.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData?> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (PreviousDestinationValue != null && !IsZombie)
                {
                    // If the bound destination is still valid, the fallback name is simply
                    // dropped.
                    if (Destination != null)
                    {
                        if (DestinationPropertyDescriptor.IsValid(this, Destination) == false)
                        {
                            // If the bound destination is no longer valid, a target is looked up
                            // from the previous value. When none is found, the previous value is
                            // registered with the space as a named reference; when one is found,
                            // the previous value is cleared.
                            Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
                            if (Destination == null) OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                            else PreviousDestinationValue = null;
                        }
                        else PreviousDestinationValue = null;
                    }
                    else
                    {
                        // With no destination bound, the same lookup-or-register step is applied.
                        Destination = DestinationPropertyDescriptor.GetValueByPreviousValue(this, PreviousDestinationValue);
                        if (Destination == null) OwnerESpace.RegisterNamedReference(this, PreviousDestinationValue);
                        else PreviousDestinationValue = null;
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Coercion runs after the resolution above, for the same two reasons.
                DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
#endregion

        #region Property Collection
        /// <summary>
        /// Lazily builds the list of properties specific to this type, which holds only the
        /// Destination descriptor.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                    {
                        DestinationPropertyDescriptor,
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Builds the combined list once, under a lock on the type. Inherited descriptors come
        /// first and specific ones after, then CustomizePropertiesOrder reorders the list.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(GoToSMSDestination))
                {
                    if (inheritedProperties == null)
                    {
                        // This type adds no inherited descriptors, so the inherited list starts
                        // empty.
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor> { };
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
        #endregion

        protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
        {
            base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
            // Clears the verify cache of each CustomEventHandler that refers to this node and uses
            // it as its Handler.
            ReferersOfType<CustomEventHandler>().Where(e => e.Handler == this).Apply(o => o.InvalidateSelfVerifyCache());
        }

        /// <summary>
        /// The base-level accessors for a generic URL destination return null and ignore writes.
        /// This node's target is reachable only through its SMS-typed Destination property.
        /// </summary>
        public override Interfaces.IDestinationWithUrl? GetDestination()
        {
            return null;
        }

        public override void SetDestination(Interfaces.IDestinationWithUrl? value)
        {
        }

        public override PropertyDescriptors.IDestinationPropertyDescriptor? DestinationProperty
        {
            get { return null; }
        }
    }

    public sealed partial class InteractiveSMS : AbstractNonQueueSMSContentNode, Interfaces.ISMSDestination, Interfaces.IServerScreenFlowNodeWithLabeledNavigationLinks
    {
        /// <summary>
        /// Returns the singleton kind object for this node type.
        /// </summary>
        public sealed override Nodes.AbstractNonQueueSMSContentNodeKind AbstractNonQueueSMSContentNodeKind
        {
            get
            {
                return Nodes.AbstractNonQueueSMSContentNodeKind<Kind>.Instance;
            }
        }

        #region SetStatement Properties
        /// <summary>
        /// Does nothing when the value is unchanged. Otherwise it records the change, assigns the
        /// new value and raises the update, all under the write lock.
        /// </summary>
        private void SetPriority(BridaNia.Model.Implementation.Enumerations.Priority value, SetReason reason)
        {
            if (_priority != value)
            {
                EnterWriteLock();
                try
                {
                    // Runs before the assignment, so any read through the getter passed to it
                    // still sees the old value.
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

        /// <summary>
        /// Same pattern as SetPriority, applied to the delivery report setting.
        /// </summary>
        private void SetDeliveryReport(BridaNia.Model.Implementation.Enumerations.SMSDeliveryReportWithInheritance value, SetReason reason)
        {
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
        /// Besides recording the change, moves the referer link from the old phone to the new one
        /// and maintains the fallback name for LargeAccount.
        /// </summary>
        private void SetLargeAccount(ApplicationPhone? value, SetReason reason)
        {
            if (_largeAccount != value)
            {
                EnterWriteLock();
                try
                {
                    // The old target is kept so its referer link can be removed after the new one
                    // is added.
                    ApplicationPhone? previousRefencedObject = _largeAccount;
                    Operations.CreateChangeField(this, _largeAccountGetter, _largeAccountSetter, LargeAccountPropertyDescriptor.PropertyCSharpType);
                    _largeAccount = value;
                    if (_largeAccount != null)
                    {
                        _largeAccount.AddReferer(this);
                    }
                    if (previousRefencedObject != null)
                    {
                        previousRefencedObject.RemoveReferer(this);
                    }
                    if (value == null)
                    {
                        // A value cleared because of reference replacement keeps the old target as
                        // PreviousLargeAccountValue, unless this node is a zombie. A value cleared
                        // through the LargeAccount property keeps nothing. Since the value changed
                        // and is now null, the old target here cannot be null.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            PreviousLargeAccountValue = new PreviousValue(this, previousRefencedObject!);
                        }
                    }
                    else
                        PreviousLargeAccountValue = null;

                    OnPropertyUpdate(LargeAccountPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the space's named-reference registry in step with the field: the old value is
        /// unregistered before the change is recorded, and the new value is registered after
        /// assignment.
        /// </summary>
        private void SetPreviousLargeAccountValue(PreviousValue? value, SetReason reason)
        {
            if (_previousLargeAccountValue != value)
            {
                EnterWriteLock();
                try
                {
                    if(_previousLargeAccountValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousLargeAccountValue);
                    }
                    Operations.CreateChangeField(this, _previousLargeAccountValueGetter, _previousLargeAccountValueSetter, PreviousLargeAccountValuePropertyDescriptor.PropertyCSharpType);
                    _previousLargeAccountValue = value;
                    if(_previousLargeAccountValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousLargeAccountValue);
                    }
                    OnPropertyUpdate(PreviousLargeAccountValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        public ApplicationPhone? LargeAccount
        {
            get
            {
                return _largeAccount;
            }
            set
            {
                // Writes through this property use PropertyChanged as the reason, so clearing
                // LargeAccount here never creates a fallback name.
                SetLargeAccount(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region Public Properties
        #endregion

        /// <summary>
        /// Double dispatch: the call picks the visitor overload for InteractiveSMS.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Cached per instance and built on first read, as the base properties followed by this
        /// type's four descriptors.
        /// </summary>
        private ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]? properties;
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                    {
                        PriorityPropertyDescriptor,
                        DeliveryReportPropertyDescriptor,
                        LargeAccountPropertyDescriptor,
                        PreviousLargeAccountValuePropertyDescriptor ,
                        
                    }).ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// Matches names exactly, with case-sensitive comparison. Any name not handled here is
        /// looked up in the base.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor? GetPropertyByName(string name)
        {
            if (name == PriorityPropertyDescriptor.Name)
                return PriorityPropertyDescriptor;
            if (name == DeliveryReportPropertyDescriptor.Name)
                return DeliveryReportPropertyDescriptor;
            if (name == LargeAccountPropertyDescriptor.Name)
                return LargeAccountPropertyDescriptor;
            if (name == PreviousLargeAccountValuePropertyDescriptor.Name)
                return PreviousLargeAccountValuePropertyDescriptor;

            return base.GetPropertyByName(name);
        }
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // After the base checks, adds a message when the mandatory LargeAccount property is
            // missing.
            LargeAccountPropertyDescriptor.ValidateMandatory(this, addMessage);
        }
    }
}
}
