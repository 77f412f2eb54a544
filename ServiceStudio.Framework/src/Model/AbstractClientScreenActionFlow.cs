/*
 * Holds parts of three flow classes: client screen actions, which order their toolbox tools by a
 * fixed list and count as async only when the async override is set to yes; server screen actions,
 * which always report themselves as async; and system client actions, whose scope cache and scope
 * entry add nothing to their base classes. The members do not share state or depend on a call
 * order among themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Undo;
using Hashes = ServiceStudio.Hashes.HashType;

namespace ServiceStudio.Model
{
    using Action = global::ServiceStudio.Model.NRFlows.AbstractClientScreenActionFlowKind;
    using ExpKind = Expressions.AbstractExpressionKind;
    using ObjKind = ServiceStudio.Model.AbstractObjectKind;

    public static partial class NRFlows
    {
        public abstract partial class AbstractClientScreenActionFlow : Flows.AbstractScreenActionFlow,
            IClientActionFlow,
            IActionFlow,
            IObjectWithCustomLocalsScopeFolder,
            IReferedInScope,
            IReferedByName,
            IAsyncAction,
            IObjectWithCustomizableCollectionMetadataVisibility,
            IObjectWithCustomToolOrder, IAction
        {
            /// <summary>
            /// Sorts the given entries in place by their position in ToolsOrder. Array.IndexOf
            /// gives -1 for a kind not in ToolsOrder, so such kinds sort ahead of every listed one.
            /// For example, with ToolsOrder [A, B, C] and entries [C, X, A], the indexes are 2, -1
            /// and 0, giving X, A, C. List.Sort is not stable, so unlisted kinds have no fixed
            /// order among themselves.
            /// </summary>
            public void CustomizeToolsOrder(System.Collections.Generic.List<IDraggableKind> entries, Func<IDraggableKind, ObjKind> kindGetter)
            {
                entries.Sort((IDraggableKind elem1, IDraggableKind elem2) =>
                {
                    var index1 = System.Array.IndexOf(ToolsOrder, elem1);
                    var index2 = System.Array.IndexOf(ToolsOrder, elem2);
                    return index1 - index2;
                });
            }

            /// <summary>
            /// True only when IsAsyncOverride is exactly Yes; every other BooleanWithInheritance
            /// value yields false.
            /// </summary>
            bool IAsyncAction.IsAsyncByDefinition => (IsAsyncOverride == BooleanWithInheritance.Yes);

            /// <summary>
            /// Exposes the flow's own LocalVariables sequence through the IAction interface.
            /// </summary>
            ISSSequence<Variables.LocalVariable> IAction.LocalVariables => LocalVariables;
        }

        public abstract partial class AbstractServerScreenActionFlow : Flows.AbstractScreenActionFlow,
            IAsyncAction,
            Interfaces.IObject,
            IObjectWithCustomLocalsScopeFolder
        {
            #region sealed methods from AbstractScreenActionFlow
            /// <summary>
            /// Each concrete server screen action supplies its server-specific kind here.
            /// </summary>
            public abstract AbstractServerScreenActionFlowKind AbstractServerScreenActionFlowKind { get; }

            /// <summary>
            /// Sealed so the general screen-action kind always matches the server-specific kind and
            /// subclasses cannot set them apart.
            /// </summary>
            public sealed override Flows.AbstractScreenActionFlowKind AbstractScreenActionFlowKind => AbstractServerScreenActionFlowKind;
            #endregion

            #region constructor

            static AbstractServerScreenActionFlow()
            {
            }

            protected AbstractServerScreenActionFlow(AbstractObject parent, string name) : base(parent, name)
            {
                // The lock is released in the finally block, so it is freed even if the body
                // throws.
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            protected AbstractServerScreenActionFlow(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractServerScreenActionFlow(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name)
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

            protected AbstractServerScreenActionFlow(IUndoDeserializer reader) : base(reader)
            {
            }
            #endregion

            /// <summary>
            /// Returns false, meaning nothing is recomputed, because IsAsync below is the constant
            /// true.
            /// </summary>
            bool IAsyncAction.InvalidateIsAsync()
            {
                return false;
            }

            /// <summary>
            /// Every server screen action is async, whatever its contents.
            /// </summary>
            public bool IsAsync => true;

            bool IAsyncAction.IsAsyncByDefinition => IsAsync;
        }

        public abstract partial class AbstractSystemClientAction : Flows.AbstractSystemAction,
            IClientActionFlowWithChildJsController,
            IClientActionFlow,
            IReferer,
            BridaNia.Model.Logic.ISystemEvent
        {

            #region Classes

            protected class AbstractSystemClientActionScopeCache : AbstractSystemActionScopeCache
            {
                AbstractSystemClientAction Owner => (AbstractSystemClientAction)this.owner;
                public AbstractSystemClientActionScopeCache(AbstractSystemClientAction owner) : base(owner)
                {
                }

                /// <summary>
                /// Adds only the base class's entries and nothing specific to system client
                /// actions.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }

            protected class AbstractSystemClientActionScopeEntry : AbstractSystemActionScopeEntry
            {
                AbstractSystemClientAction Owner => (AbstractSystemClientAction)this.OwnerObject;

                public AbstractSystemClientActionScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractSystemClientAction owner) : base(parent, context, owner)
                {
                }
            }
            #endregion
        }
    }
}
