/*
 * Defines scope caches and scope entries for client and server screen action flows. Each adds a
 * typed Owner accessor and otherwise passes its work to the screen action flow base classes. Both
 * AddEntries overrides call the base and add nothing, so client and server flows get the same
 * entries as any screen action flow. The file also declares empty Kind classes for two flows, and
 * the IsAsync fields of client exception handling flows.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using static ServiceStudio.Model.ExtendedProperties;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using Enumerations = BridaNia.Model.Implementation.Enumerations;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;
using ScopeEntry = ServiceStudio.Scope.ScopeEntry;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public abstract partial class AbstractClientScreenActionFlow : Flows.AbstractScreenActionFlow, IClientActionFlow
        {
            // This class describes the scope of a Client Screen Action
            protected class AbstractClientScreenActionFlowScopeCache : AbstractScreenActionFlowScopeCache
            {
                /// <summary>
                /// Casts the base owner to the client type. The constructor only accepts an
                /// AbstractClientScreenActionFlow, so the cast matches the value passed to base.
                /// </summary>
                private AbstractClientScreenActionFlow Owner => ((AbstractClientScreenActionFlow)owner);

                public AbstractClientScreenActionFlowScopeCache(AbstractClientScreenActionFlow owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    // Keeps every entry the screen action flow scope defines; no client-specific
                    // entries are added after it.
                    base.AddEntries();
                }
            }

            protected class AbstractClientScreenActionFlowScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                /// <summary>
                /// Reads OwnerObject from the base entry and casts it to the client flow type; any
                /// other type would throw InvalidCastException.
                /// </summary>
                private AbstractClientScreenActionFlow Owner => ((AbstractClientScreenActionFlow)OwnerObject);

                /// <summary>
                /// The typed owner parameter limits this entry to client screen action flows, while
                /// the parent and context pass through unchanged.
                /// </summary>
                public AbstractClientScreenActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractClientScreenActionFlow owner)
                    : base(parent, context, owner) { }
            }
        }

        public abstract partial class AbstractServerScreenActionFlow : Flows.AbstractScreenActionFlow, IAsyncAction
        {
            // This class describes the scope of a Server Screen Action
            protected class AbstractServerScreenActionFlowScopeCache : AbstractScreenActionFlowScopeCache
            {
                /// <summary>
                /// Same cast as the client cache, here to the server flow type that the constructor
                /// requires.
                /// </summary>
                private AbstractServerScreenActionFlow Owner => ((AbstractServerScreenActionFlow)owner);

                public AbstractServerScreenActionFlowScopeCache(AbstractServerScreenActionFlow owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    // As on the client side, the server scope holds exactly the base entries.
                    base.AddEntries();
                }
            }

            protected class AbstractServerScreenActionFlowScopeEntry : AbstractScreenActionFlowScopeEntry
            {
                /// <summary>
                /// Casts OwnerObject to the server flow type; any other type would throw
                /// InvalidCastException.
                /// </summary>
                private AbstractServerScreenActionFlow Owner => ((AbstractServerScreenActionFlow)OwnerObject);

                /// <summary>
                /// Restricts the owner to server screen action flows; the parent and context reach
                /// the base unchanged.
                /// </summary>
                public AbstractServerScreenActionFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractServerScreenActionFlow owner)
                    : base(parent, context, owner) { }
            }
        }

        public sealed partial class ClientActionFlow : NRFlows.AbstractClientActionFlow
        {
            public new sealed partial class Kind : AbstractClientActionFlowKind<Kind>
            {
            }
        }

        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow
        {
            public new sealed partial class Kind : AbstractClientScreenActionFlowKind<Kind>
            {
            }
        }

        public abstract partial class AbstractClientExceptionHandlingFlow : Flows.AbstractExceptionHandlingFlow
        {
            #region IsAsync

            private bool _isAsync;

            /// <summary>
            /// A new flow gets IsAsyncOverrideDefaultValue from InitializeDefaultValues, so it
            /// matches a flow whose override was never written.
            /// </summary>
            private Enumerations.BooleanWithInheritance _isAsyncOverride;

            private bool _isAsyncValueIsValid;

            #endregion
        }
    }
}
