/*
 * Describes a terminal flow node that points at a destination, which a derived class returns from
 * GetDestination. Whenever a destination is set, the icon, display name and reference names are
 * taken from it; otherwise the node falls back to its own icon and name, or to "(Undefined)".
 * Valid destinations are checked against the enclosing screen flow through the node kind.
 * Verification flags a destination that the parent node is not linked to. The IFlowNode members
 * adapt metadata, text resources and translations to the model API, while the by-name rebinding
 * and IReferer members throw InvalidOperationException whenever they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Logic;

namespace ServiceStudio.Model
{
    using BridaNia.ObjectKeys;
    using static Metadata;
    using System.Collections.Immutable;
    using Commands;
    using Model;

    public static partial class Nodes
    {
        /// <summary>
        /// IFlowNode implementation
        /// </summary>
        public abstract partial class AbstractDestinationNode : AbstractTerminalNode, BridaNia.Model.IFlowNode, IObjectWithDestinationProperty, IObjectWithPropertiesReferedByName, IReferer
        {
            #region Metadata

            BridaNia.Model.ISequence<IMetadata> BridaNia.Model.IFlowNode.Metadata {
                // The sequence reads Metadata through a delegate each time and passes each element
                // through unchanged.
                get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            private IEnumerable<AbstractMetadata> IterateMetadata()
            {
                return this.Metadata;
            }
            #endregion

            #region TextResources

            IEnumerable<ITextResource> BridaNia.Model.IFlowNode.TextResources {
                // A node with no TextResources yields an empty sequence instead of null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            #endregion

            #region ITextResourceHolder Members

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                // The new metadata is created under this node with managedBy passed as the sole
                // creation argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture value is converted to a CultureInfo before delegating to the
                // node's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
        }

        /// <summary>
        /// AbstractTerminalNode Virtual methods
        /// </summary>
        public abstract partial class AbstractDestinationNode
        {
            /// <summary>
            /// The destination this node points at, or null when none is set.
            /// </summary>
            public abstract ServiceStudio.Model.Interfaces.IDestination GetDestination();

            #region AbstractTerminalNode Members

            /// <summary>
            /// AbstractTerminalNode Implementation
            /// </summary>
            public abstract AbstractDestinationNodeKind AbstractDestinationNodeKind { get; }

            /// <summary>
            /// Sealed so the terminal kind is always the destination kind supplied by the concrete
            /// class.
            /// </summary>
            public sealed override AbstractTerminalNodeKind AbstractTerminalNodeKind { get { return AbstractDestinationNodeKind; } }
            #endregion
        }

        /// <summary>
        /// Constructors
        /// </summary>
        public abstract partial class AbstractDestinationNode
        {
            #region Constructors

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(AbstractEntity parent)
                : this((IParent<AbstractNode>)parent)
            { }

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(AbstractFlow parent)
                : this((IParent<AbstractNode>)parent)
            { }

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(NRNodes.AbstractWebInteractiveContentNode parent)
                : this((IParent<AbstractNode>)parent)
            { }

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(IParent<AbstractNode> parent)
                : base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(ObjectKey key)
                : base(key)
            { }

            /// <summary>
            /// Constructors
            /// </summary>
            protected internal AbstractDestinationNode(IParent<AbstractNode> parent, ObjectKey key)
                : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Constructors
            /// </summary>
            protected AbstractDestinationNode(IUndoDeserializer reader)
                : base(reader)
            { }

            #endregion
        }

        /// <summary>
        /// AbstractTerminalNode Overrides
        /// </summary>
        public abstract partial class AbstractDestinationNode
        {
            #region AbstractNode Overrides

            /// <summary>
            /// With a destination, the node shows the destination's own icon with a destination
            /// overlay; without one, the base icon is used.
            /// </summary>
            public override Icon Icon { get { return GetDestination() == null ? base.Icon : GetDestination().AsAbstractObject.Icon.WithOverlay("ServiceStudio.Framework/Images/DestinationOverlay.ico"); } }
            #endregion
            #region IDestinationTarget Overrides

            public abstract IDestinationPropertyDescriptor DestinationProperty { get; }

            public bool IsValidDestination(IDestination destination)
            {
                // The enclosing screen flow is looked up from the parent upward; a node outside
                // any screen flow never accepts a destination.
                var flow = this.Parent.AsAbstractObject.FindParentOrSelf<Flows.AbstractScreenFlow>();
                return flow != null && this.AbstractDestinationNodeKind.IsValidDestination(destination, flow);
            }

            #endregion
            #region IReferer Members

            public override string GetNameUsedInReference(AbstractObject referer)
            {
                // A set destination is named as the screen flow helper names it for this referer;
                // otherwise the node's own Name is used.
                if(GetDestination() != null)
                {
                    return Flows.AbstractScreenFlow.GetNameUsedInReference(GetDestination(), referer);
                }
                return Name;
            }

            public override string GetDisplayNameUsedInReference(AbstractObject referer)
            {
                if (GetDestination() != null)
                {
                    // The destination is cast to IReferedByName, which throws if it does not
                    // implement that interface.
                    return Flows.AbstractScreenFlow.GetDisplayNameUsedInReference((IReferedByName)this.GetDestination(), referer);
                }
                return this.DisplayName;
            }

            #endregion

            #region IObjectWithPropertiesReferedByName Members
            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                // These by-name rebinding members throw on every call, so callers must not reach
                // this type through this interface.
                get { throw new InvalidOperationException(); }
            }

            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target)
            {
                throw new InvalidOperationException();
            }
            #endregion

            #region IReferer Members

            IEnumerable<AbstractObject> IReferer.ReferedObjects
            {
                // The IReferer members below likewise throw on every call.
                get { throw new InvalidOperationException(); }
            }

            void IReferer.ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                throw new InvalidOperationException();
            }

            void IReferer.CleanupReferences(AbstractObject previousObject)
            {
                throw new InvalidOperationException();
            }

            #endregion

            #region Properties

            public override string DisplayName
            {
                get
                {
                    var destination = GetDestination();
                    if (destination == null)
                    {
                        // A node with no destination displays as "(Undefined)".
                        return "(Undefined)";
                    }

                    // The destination property descriptor formats the destination's text for this
                    // node.
                    return DestinationProperty.AsPropertyDescriptor.GetStringRepresentation(this, destination, false);
                }
            }

            /// <summary>
            /// Check if the destination state / (PopUp or > Flow) are connected to the node's link
            /// </summary>
            public bool IsDisconnected(IDestination destination)
            {
                // Callers must pass a destination; this is checked only as a debug assertion.
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeSet(destination);

                // Disconnected means all four hold: the parent's parent is a node, the destination
                // is not that node, the destination is not a frequent destination, and none of
                // that node's links targets it. For example, a destination the node has no link to
                // is disconnected, but the node itself or a frequent destination never is.
                if (this.Parent.GetParent() is INode nodeParent &&
                    !ReferenceEquals(destination, nodeParent) &&
                    !destination.IsFrequentDestination &&
                    !nodeParent.AsAbstractNode.Links.Any(link => ReferenceEquals(link.TargetNode, destination)))
                {
                    return true;
                }
                return false;
            }
            #endregion

            /// <summary>
            /// Verifies node in model validation
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                // A node without a destination is not checked for disconnection here.
                var destination = GetDestination();
                if (destination != null && IsDisconnected(destination))
                {
                    // The message names the destination and the enclosing node, each with its
                    // kind.
                    addMessage(new VerifyMessage(this, VerifyMessageId.DisconnectedDestination, destination.DisplayNameWithKind(), Parent.AsAbstractObject.GetParent().DisplayNameWithKind()));
                }
            }
        }
    }
}
