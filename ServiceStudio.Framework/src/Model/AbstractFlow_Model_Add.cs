/*
 * Checks during flow verification that each node kind marked unique appears at most once among a
 * flow's enabled nodes. InnerVerify creates one verifier per pass and feeds it every node sorted
 * by key. For each unique kind, the first occurrence is remembered and the second produces one
 * TooManyNodes message. Subclasses can extend the per-node check and the before/after hooks.
 */
using System;
using ServiceStudio.Serialization;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using ServiceStudio.Hashes;
using ServiceStudio.CopyPaste;
using ServiceStudio.ModelFeatures;
using System.Diagnostics.Contracts;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model {
    using System.Linq.Expressions;
    using BridaNia.Model;
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using IObjectSignature = BridaNia.Model.IObjectSignature;
    using System.Collections.Concurrent;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.WeakReferences;
    public abstract partial class AbstractFlow : ServiceStudio.Model.AbstractObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectSignature {
		protected class NodeInFlowVerifier {
			protected HashSet<AbstractException> exceptions;
			/// <summary>
			/// Unique kinds already seen in this pass.
			/// </summary>
			protected HashSet<AbstractNodeKind> foundUniqueNodes;
			/// <summary>
			/// Unique kinds already reported, so each kind is reported once per pass however many
			/// extra copies exist.
			/// </summary>
			protected HashSet<AbstractNodeKind> addedFoundUniqueNodesMsg;
			protected Action<VerifyMessage> addMessage;
			protected AbstractFlow flow;
			/// <summary>
			/// Disabled nodes are skipped entirely, so a disabled duplicate of a unique node never
			/// triggers the message.
			/// </summary>
			internal void VerifyNode(AbstractNode node) {
				if (node.IsDisabled) {
					return;
				}
				InnerVerifyNode(node);
			}
			/// <summary>
			/// Example for a flow with three enabled Start nodes: the first is recorded, the second
			/// adds one message and marks the kind reported, and the third adds nothing.
			/// </summary>
			protected virtual void InnerVerifyNode(AbstractNode node) {
				if (node.AbstractNodeKind.IsUnique) {
					string nodeName = node.AbstractNodeKind.DisplayName;
					if (foundUniqueNodes.Contains(node.AbstractNodeKind) && !addedFoundUniqueNodesMsg.Contains(node.AbstractNodeKind)) {
						addMessage(new VerifyMessage(flow, VerifyMessageId.InvalidFlow_TooManyNodes, flow.AbstractFlowKind.DisplayName, nodeName, flow.DisplayName));
						addedFoundUniqueNodesMsg.Add(node.AbstractNodeKind);
					}
					else {
						foundUniqueNodes.Add(node.AbstractNodeKind);
					}
				}
			}

			public NodeInFlowVerifier(AbstractFlow flow, Action<VerifyMessage> addMessage) {
				this.exceptions = new HashSet<AbstractException>();
				this.foundUniqueNodes = new HashSet<AbstractNodeKind>();
				this.addedFoundUniqueNodesMsg = new HashSet<AbstractNodeKind>();
				this.addMessage = addMessage;
				this.flow = flow;
			}
            /// <summary>
            /// Empty hooks a subclass can override to set up or finish state around the node pass.
            /// </summary>
            public virtual void BeforeIteration() {}
            public virtual void AfterIteration() {}
		}
    }
}
