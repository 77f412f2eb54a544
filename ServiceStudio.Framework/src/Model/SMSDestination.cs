/*
 * An SMS destination node holds a reference to an ISMSDestination target. When that reference is
 * cleared because the target was replaced, the node keeps the target's former name in a
 * PreviousValue so that it can still be named and resolved. Setting Destination goes through
 * SetDestination, which records a field change, moves referer registration from the old target to
 * the new one, and may create or clear PreviousDestinationValue. SetPreviousDestinationValue keeps
 * that value registered as a named reference with the owning ESpace. Name is taken from whichever
 * of the two is present, and the other members expose both properties to descriptors, verification
 * and visitors.
 */
#pragma warning disable 162

#nullable enable annotations

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Diagnostics;

using Microsoft.Win32;

using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation.Enumerations;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Exceptions;
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// A Destination of a SMS.
        /// </summary>
        public sealed partial class SMSDestination : Nodes.AbstractDestinationNode, IObjectWithPropertiesReferedByName, IReferer
        {
            /// <summary>
            /// Cache for Properties, built on its first read and returned from then on: the base
            /// descriptors followed by this node's two own descriptors.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;

            /// <summary>
            /// Returns the <code>AbstractDestinationNodeKind</code> of this object.
            /// </summary>
            public sealed override AbstractDestinationNodeKind AbstractDestinationNodeKind { get { return Nodes.AbstractDestinationNodeKind<Kind>.Instance; } }
            /// <summary>
            /// All work runs under the write lock. Assigning the same value returns before taking
            /// the lock, so no change record, referer update or notification happens.
            /// </summary>
            private void SetDestination(ServiceStudio.Model.Interfaces.ISMSDestination value, SetReason reason)
            {
                if (_destination != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The old target is kept so its referer link can be removed and, if it was
                        // replaced, its name can be remembered.
                        var oldValue = _destination;

                        // The change record is created before the assignment, while the getter
                        // still returns the old destination.
                        Operations.CreateChangeField<Nodes.SMSDestination, ServiceStudio.Model.Interfaces.ISMSDestination>(this, _destinationGetter, _destinationSetter, DestinationPropertyDescriptor.PropertyCSharpType);                    
                        _destination = value;
                        // The new target gets this node as a referer before the old target drops
                        // it.
                        if (_destination != null)
                            _destination.AsAbstractObject.AddReferer(this);

                        if (oldValue != null)
                            oldValue.AsAbstractObject.RemoveReferer(this);

                        // A PreviousValue is created only when the destination is cleared with
                        // reason ReferenceReplaced on a node that is not a zombie. The public
                        // setter passes PropertyChanged, so clearing through it leaves any
                        // existing PreviousDestinationValue as it is.
                        if (value is null)
                        {
                            if (reason == SetReason.ReferenceReplaced)
                            {
                                if (!IsZombie)
                                {
                                    // The old target, seen as an IReferedByName, seeds the
                                    // PreviousValue so its name outlives the cleared reference.
                                    IReferedByName namedReference = oldValue;
                                    PreviousDestinationValue = new PreviousValue(this, namedReference);
                                }
                            }
                        } 
                        else
                        {
                            // Any non-null destination drops the remembered name. Through the
                            // private setter, this also unregisters it from the ESpace.
                            PreviousDestinationValue = null;
                        }
                        // The notification comes only after the field, referers and remembered
                        // name are all updated.
                        OnPropertyUpdate(DestinationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps ESpace registration in step with the field: the outgoing value is unregistered
            /// before the change and the incoming one is registered after it. Same-value
            /// assignments do nothing.
            /// </summary>
            private void SetPreviousDestinationValue(PreviousValue value, SetReason reason)
            {
                if (_previousDestinationValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousDestinationValue != null)
                            OwnerESpace.UnregisterNamedReference(this, _previousDestinationValue);

                        Operations.CreateChangeField<Nodes.SMSDestination, PreviousValue>(this, _previousDestinationValueGetter, _previousDestinationValueSetter, PreviousDestinationValuePropertyDescriptor.PropertyCSharpType);                    
                        _previousDestinationValue = value;
                        if (_previousDestinationValue != null)
                            OwnerESpace.RegisterNamedReference(this, _previousDestinationValue);

                        OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>Gets or sets the value of the <code>Destination</code> property.</summary>
            public ServiceStudio.Model.Interfaces.ISMSDestination Destination { get => _destination; set { SetDestination(value, SetReason.PropertyChanged); } }

            /// <summary>Gets the value of the <code>PreviousDestinationValue</code> property.</summary>
            public PreviousValue PreviousDestinationValue { get => _previousDestinationValue; private set { SetPreviousDestinationValue(value, SetReason.PropertyChanged); } }

            /// <summary>Gets the name of this object to be used in references.</summary>
            public sealed override string Name 
            {
                // Names are chosen in order: first the live destination's name as seen from this
                // node, then the remembered name once the destination has been cleared after a
                // replacement, and last the base name.
                get
                {
                    if (Destination != null)
                        return Destination.AsAbstractObject.GetNameUsedInReference(this);
                    if (PreviousDestinationValue != null)
                        return PreviousDestinationValue.PreviousNameUsedInReference;
                    return base.Name;
                }
            }



            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only the Destination descriptor is reported as affecting the display name.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return DestinationPropertyDescriptor;
                }
            }


            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // ToArray makes the combined list concrete, so later reads do not
                        // enumerate base.Properties again.
                        properties = base.Properties.Concat(new PropertyDescriptor[] { 
                            DestinationPropertyDescriptor,
                            PreviousDestinationValuePropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// This node's two descriptors are matched by name first; any other name is passed to
            /// the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == DestinationPropertyDescriptor.Name)
                    return DestinationPropertyDescriptor;
                if (name == PreviousDestinationValuePropertyDescriptor.Name)
                    return PreviousDestinationValuePropertyDescriptor;
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Destination is mandatory, so verification reports a node that has no target.
                DestinationPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            /// <summary>
            /// Maps the requested type to the collections that can hold children of it, by exact
            /// type equality rather than assignability. For any type not listed, the method only
            /// calls CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(Argument))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // IIntermediateObject is the widest case, covering the metadata, arguments and
                    // links collections.
                    yield return AbstractTerminalNode.MetadataCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ArgumentsCollectionMetadata;
                }
                else
                {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }


        }
    }
}
