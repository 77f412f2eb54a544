/*
 * Implements the BridaNia decision-node signature for a Decision node by forwarding to the node's
 * own members and to its inner Flow. Nodes, local variables and their creation go to Flow,
 * connectors come from Links and InLinks, and metadata and translations go through ModelFactory
 * and the translation helpers. The name lives in _name and changes only through SetName. SetName
 * normalizes the value, applies clash handling for edits, records undo and raises the property
 * update under a write lock. The visitor methods dispatch to the typed overloads for Decision.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Processes;
    using BridaNia.Model.Processes.Nodes;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.API.V1;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Diagnostics = System.Diagnostics;
    using ModelExtensions = ServiceStudio.Model.API.V1.ModelExtensions;
    using Signature_BridaNiaModel_IDecisionNode = BridaNia.Model.Processes.Nodes.IDecisionNode;

    public static partial class ProcessNodes
    {
        /// <summary>
        /// Decision element
        /// </summary>
        public sealed partial class Decision : AbstractNamedProcessActivity, Signature_BridaNiaModel_IDecisionNode, INodeWithFlow
        {
            /// <summary>
            /// Backing field for Name; it is written only inside SetName(string, SetReason).
            /// </summary>
            private string _name;

            /// <summary>
            /// Each access builds a new sequence wrapper over the current Metadata.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Yields an empty sequence when there are no text resources.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            T IFlowNode.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);
            void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
            IEnumerable<IProcessConnector> IProcessNode.Connectors => Links.OfV1Type<IProcessConnector>();
            string IProcessNode.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
            IEnumerable<BridaNia.Model.Processes.IProcessConnector> IProcessNode.IncomingConnectors => InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();
            string IProcessNode.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
            DateTime IProcessNode.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
            string IProcessNode.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
            DateTime IProcessNode.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
            string Signature_BridaNiaModel_IDecisionNode.Description { get => Description; set => Description = value; }
            string Signature_BridaNiaModel_IDecisionNode.Label { get => Label; set => Label = value; }
            /// <summary>
            /// The interface setter goes through the public SetName, so it is treated as a user
            /// edit and gets clash handling.
            /// </summary>
            string Signature_BridaNiaModel_IDecisionNode.Name { get => Name; set => SetName(value); }
            string IProcessNodeSignature.CreatedBy => CreatedBy;
            string IProcessNodeSignature.LastMergedBy => LastMergedBy;
            DateTime IProcessNodeSignature.LastMergedDate => LastMergedDate;
            string IProcessNodeSignature.LastModifiedBy => LastModifiedBy;
            DateTime IProcessNodeSignature.LastModifiedDate => LastModifiedDate;
            /// <summary>
            /// Only the Flow nodes that are action nodes are exposed.
            /// </summary>
            IEnumerable<BridaNia.Model.Logic.Nodes.IActionNode> Signature_BridaNiaModel_IDecisionNode.Nodes => Flow.Nodes.OfType<BridaNia.Model.Logic.Nodes.IActionNode>();
            /// <summary>
            /// The node is created inside Flow with the converted key, then placed at the default
            /// position.
            /// </summary>
            T Signature_BridaNiaModel_IDecisionNode.CreateNode<T>(string name, IKey key) => ModelFactory.Create<T>(Flow, ToObjectKey(key), name).AtDefaultPosition();
            IEnumerable<ILocalVariable> Signature_BridaNiaModel_IDecisionNode.LocalVariables => Flow.LocalVariables;
            ILocalVariable Signature_BridaNiaModel_IDecisionNode.CreateLocalVariable(string name, IKey key) => new Variables.LocalVariable(Flow, ToObjectKey(key), name);
            /// <summary>
            /// V1 children are the base children followed by the children of Flow.
            /// </summary>
            internal override IEnumerable<BridaNia.Model.IObjectSignature> DirectV1Children => base.DirectV1Children.Concat<BridaNia.Model.IObjectSignature>(Flow.DirectV1Children);
            private void SetName(string value, SetReason reason)
            {
                // Normalization comes first, so the comparison below uses the normalized value.
                value = value.FixEmptyStringAndRemoveNewLines();

                // Only PropertyChanged edits pass through NameClash and take its result. Names set
                // by merge or other reasons are kept as given.
                if (reason == SetReason.PropertyChanged)
                    value = NameClash(this, value);

                // If the name is unchanged after normalization, nothing happens: no lock, no undo
                // entry and no event.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The before-change callback receives the old Name and the new value,
                        // unless the owning eSpace has set its skip flag.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }

                        // The undo record is created before _name is assigned, while the getter
                        // still returns the old name.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);

                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The write lock is released even if the callback, the undo step or the
                        // update event throws.
                        ExitWriteLock();
                    }
                }
            }

            public sealed override string Name
            {
                get
                {
                    return _name;
                }
            }

            public void SetName(string value)
            {
                // Public edits always use PropertyChanged, so they get clash handling.
                SetName(value, SetReason.PropertyChanged);
            }
            public override sealed ProcessNodes.AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind => AbstractNamedProcessActivityKind<Kind>.Instance;

            [Diagnostics.DebuggerNonUserCode]
            public override sealed void Accept(Visitor visitor)
            {
                // Double dispatch: the visitor's Decision overload is chosen at compile time from
                // the static type of this.
                visitor.Visit(this);
            }

            [Diagnostics.DebuggerNonUserCode]
            protected override sealed VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [Diagnostics.DebuggerNonUserCode]
            protected override sealed void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
