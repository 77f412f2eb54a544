/*
 * Declares parts of the send-email, start and switch node classes, and gives the send-email node's
 * scope entry a child sequence holding one runtime property named EmailId. Warning 0067 is muted
 * for everything below it, while warning 1591 is muted only between its disable and restore lines
 * around the class declarations.
 */
#pragma warning disable 0067

using global::ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Resources;
using System.Collections;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Model.Exceptions;
using BridaNia.Model.Implementation;
using System.Collections.Immutable;
using BridaNia.SOAP.Introspection;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
#pragma warning disable 1591
        public sealed partial class SendEmail : AbstractNode, global::ServiceStudio.Model.Interfaces.IReferedInScope, global::ServiceStudio.Model.Interfaces.IReferedByName, BridaNia.Model.Logic.Nodes.ISendEmailNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.SendEmail.Kind>
            {
            }

            private partial class SendEmailScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                /// <summary>
                /// Declared with new, so it hides the base Children: only callers that hold the
                /// entry as this type see the EmailId sequence, and calls through the base type get
                /// the base member.
                /// </summary>
                new public IEnumerable<ServiceStudio.Scope.ScopeEntry> Children
                {
                    // Because this is an iterator, nothing runs until enumeration. Each pass
                    // builds a fresh RuntimeProperty, so two passes yield two distinct objects.
                    get
                    {
                        {
                            // Wraps the owner's type lookup so the property receives a function
                            // rather than a type; the lookup runs with the entry's context only
                            // when RuntimeProperty calls it.
                            AbstractType EmailIdLocalType() { return Owner.GetEmailIdType(context); }

                            yield return new RuntimeProperty(this, context, "EmailId", false, EmailIdLocalType);
                        }
                    }
                }
            }
        }

        public sealed partial class Start : AbstractNode, BridaNia.Model.Logic.Nodes.IStartNode
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Start.Kind>
            {
            }
        }

        public sealed partial class Switch : AbstractNode, global::BridaNia.Model.Logic.Nodes.ISwitchNode, global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel
        {
            public sealed partial class Kind : AbstractNodeKind<Nodes.Switch.Kind>
            {
            }

            private partial class ConditionsSequence : ISequence<global::BridaNia.Model.Logic.Nodes.ISwitchCondition>, IEnumerable<global::BridaNia.Model.Logic.Nodes.ISwitchCondition>
            {
            }
        }
#pragma warning restore 1591
    }
}
