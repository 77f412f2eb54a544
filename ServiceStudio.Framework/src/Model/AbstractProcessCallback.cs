/*
 * Forms the base for callbacks whose parent is a Process, exposing them through the ICallback
 * interface. Most ICallback members forward to the flow's own properties and methods. The sequence
 * properties wrap live collections, and the create methods build new model objects parented to
 * this flow with a converted key. CreateStandardNodesWithException gives subclasses a default
 * graph: start, a decision, an end, and a branch that raises the abort exception. Execute hands
 * the typed Process parent and this flow to a ParentDependentAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.Nodes;
using ICallback = BridaNia.Model.Logic.ICallback;
using SequenceOfPublicObjects = BridaNia.Model.ISequence<BridaNia.Model.ILocalVariable>;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public abstract partial class AbstractProcessCallback : AbstractStandaloneActionFlow, ICallback
        {
            #region Interface BridaNia.Model.Logic.ICallback

            /// <summary>
            /// These audit properties read and write the flow's own fields with no conversion.
            /// </summary>
            string ICallback.CreatedBy { get { return CreatedBy; } set { CreatedBy = value; } }
            string ICallback.LastMergedBy { get { return LastMergedBy; } set { LastMergedBy = value; } }
            DateTime ICallback.LastMergedDate { get { return LastMergedDate; } set { LastMergedDate = value; } }
            string ICallback.LastModifiedBy { get { return LastModifiedBy; } set { LastModifiedBy = value; } }
            DateTime ICallback.LastModifiedDate { get { return LastModifiedDate; } set { LastModifiedDate = value; } }
            IEnumerable<string> ICallback.TextResourcesIds { get { return GetTextResourcesIds(); } }

            /// <summary>
            /// The delegate reads LocalVariables each time the sequence is used, so the wrapper
            /// tracks later changes; c =&gt; c maps each model variable to itself as the interface
            /// type.
            /// </summary>
            SequenceOfPublicObjects ICallback.LocalVariables => new SequenceOfModelObjects<BridaNia.Model.ILocalVariable, LocalVariable>(() => LocalVariables, c => c);

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> ICallback.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            IEnumerable<IActionNode> ICallback.Nodes => Nodes.OfType<IActionNode>();
            /// <summary>
            /// A null TextResources yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> ICallback.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            BridaNia.Model.ILocalVariable ICallback.CreateLocalVariable(string name, BridaNia.Model.IKey key)
            {
                // The cast to IParent<LocalVariable> throws InvalidCastException if the concrete
                // subclass does not implement that interface.
                return new LocalVariable((IParent<LocalVariable>)this, ToObjectKey(key), name);
            }

            T ICallback.CreateMetadata<T>(string name, string managedBy)
            {
                // Metadata is created with a null key, unlike nodes, which take the caller's key.
                return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            T ICallback.CreateNode<T>(string name, BridaNia.Model.IKey key)
            {
                // AtDefaultPosition is applied after the factory creates the node, so nodes
                // created through this interface get a canvas position.
                return Model.API.ModelFactory.Create<T>(this, ToObjectKey(key), name).AtDefaultPosition();
            }

            void BridaNia.Model.Logic.ICallback.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.Logic.ICallback.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion


            /// <summary>
            /// Builds the default graph. Start links to If, and If links both to End and to a
            /// RaiseError node. Start, If and End share X = 3196 at increasing Y values, and the
            /// RaiseError sits to the right of If at the same Y of 3460.
            /// </summary>
            protected void CreateStandardNodesWithException()
            {
                Start start = new Start(this) { X = 3196, Y = 800 };
                If ifNode = new If(this) { X = 3196, Y = 3460 };
                End end = new End(this) { X = 3196, Y = 5120 };
                // The exception is looked up in the owning eSpace's system exceptions by fixed key
                // and cast to IUserRaisableException, so the cast throws if that entry is a
                // different type.
                RaiseError raiseAbortActivityChangeException = new RaiseError(this) { Exception = (IUserRaisableException)OwnerESpace.SystemExceptions[FixedKeys.AbortActivityChangeException], X = 5856, Y = 3460 };

                // The message is an expression, so the text is wrapped in quotes as a string
                // literal; a DisplayName of Approve gives the expression "Abort Approve" including
                // its quotes.
                raiseAbortActivityChangeException.SetMessage("\"Abort " + DisplayName + "\"");

                start.LinkTo(ifNode);
                // The If gets two outgoing links, one to End and one to the RaiseError node, in
                // that order.
                ifNode.LinkTo(end);
                ifNode.LinkTo(raiseAbortActivityChangeException);
            }

            #region AbstractFlow Implementation

            public abstract AbstractProcessCallbackKind AbstractProcessCallbackKind { get; }

            public sealed override AbstractStandaloneActionFlowKind AbstractStandaloneActionFlowKind { get { return AbstractProcessCallbackKind; } }
            /// <summary>
            /// The cast throws InvalidCastException if the parent is not a Process.
            /// </summary>
            public Process Parent { get { return (Process)GetParent(); } }

            public sealed override void Execute(ParentDependentAction action)
            {
                // The action receives the typed parent along with this flow.
                action.Execute(Parent, this);
            }

            #endregion

            #region Constructor

            /// <summary>
            /// Routes a Process parent through the IParent&lt;AbstractProcessCallback&gt;
            /// constructor, so Process must implement that interface or the cast throws.
            /// </summary>
            protected AbstractProcessCallback(Process parent)
                : this((IParent<AbstractProcessCallback>)parent)
            {

            }

            protected AbstractProcessCallback(IParent<AbstractProcessCallback> parent)
                : base(parent.AsAbstractObject)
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
            /// The key-only constructor passes straight to the base and does not take the write
            /// lock.
            /// </summary>
            protected AbstractProcessCallback(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {

            }

            protected internal AbstractProcessCallback(IParent<AbstractProcessCallback> parent, BridaNia.ObjectKeys.ObjectKey key)
                : base(parent.AsAbstractObject, key)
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

            //Needed for UndoSystem
            protected AbstractProcessCallback(IUndoDeserializer reader)
                : base(reader)
            {
            }

            #endregion
        }
    }
}
